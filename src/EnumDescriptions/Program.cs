/*
 * Attaches a text to enum members and reads it back through reflection: GetDescription finds the
 * member's field, takes the first attached EnumDescriptionAttribute and can fill its format items
 * with one argument.
 */
namespace EnumDescriptions
{
    using System;
    using System.Reflection;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    internal class EnumDescriptionAttribute : Attribute
    {
        private string text;

        public EnumDescriptionAttribute(string text)
        {
            this.text = text;
        }

        public string GetText()
        {
            return this.text;
        }

        public static string GetDescription(Enum value, string argument = null) 
        {
            string text1 = null;
            Type type1 = value.GetType();
            // Looks the field up by the value's name, so an undefined number such as 5 finds no
            // field and null is returned.
            FieldInfo info1 = type1.GetField(value.ToString());
            if (info1 == null)
            {
                return text1;
            }
            EnumDescriptionAttribute[] attributes = info1.GetCustomAttributes(typeof(EnumDescriptionAttribute), false) as EnumDescriptionAttribute[];
            if (attributes.Length > 0)
            {
                text1 = attributes[0].GetText();
                // Without an argument the text is returned as stored, so its braces are left as
                // they are.
                if (!string.IsNullOrEmpty(argument))
                {
                    text1 = string.Format(text1, argument);
                }
            }
            return text1;
        }
    }
}
