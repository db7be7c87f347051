using System;
using System.Reflection;

namespace Automation.ObjectModel
{
    /// <summary>
    /// Attach to an enum member to give it the display string that StringEnum reads back.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class StringValueAttribute : Attribute
    {
        private readonly string stringValue;

        public StringValueAttribute(string value)
        {
            stringValue = value;
        }

        /// <summary>
        /// Holds the string value
        /// </summary>
        public string Value
        {
            get { return stringValue; }
        }
    }

    /// <summary>
    /// Converts between enum members and their display strings, as shown in the property grid and
    /// stored in recordings.
    /// </summary>
    public static class StringEnum
    {
        /// <summary>
        /// Gets the display string of an enum member: its StringValue, or its name when it has
        /// none.
        /// </summary>
        /// <param name="value">Enum member</param>
        /// <returns>Display string</returns>
        public static string GetStringValue(Enum value)
        {
            FieldInfo fi = value.GetType().GetField(value.ToString());
            if (fi != null)
            {
                StringValueAttribute[] attrs = fi.GetCustomAttributes(typeof(StringValueAttribute), false) as StringValueAttribute[];
                if (attrs != null && attrs.Length > 0)
                {
                    return attrs[0].Value;
                }
            }
            return value.ToString();
        }

        /// <summary>
        /// Gets the enum member whose display string is the given text.
        /// </summary>
        /// <param name="stringValue">Display string</param>
        /// <param name="enumType">Enum type to look in</param>
        /// <returns>The enum member, boxed</returns>
        /// <exception cref="ArgumentException">No member of enumType has that display string.</exception>
        public static object GetEnumByStringvalue(string stringValue, Type enumType)
        {
            foreach (Enum member in Enum.GetValues(enumType))
            {
                if (GetStringValue(member) == stringValue)
                {
                    return member;
                }
            }
            throw new ArgumentException("No " + enumType.Name + " member has the string value '" + stringValue + "'.");
        }
    }
}
