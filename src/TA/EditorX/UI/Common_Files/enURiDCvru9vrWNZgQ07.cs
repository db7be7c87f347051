using System;
using System.Reflection;
using Automation;

namespace TA.EditorX.UI.Common_Files
{
    /// <summary>
    /// Attach to enum members to give each one a display string read back by PdfStringEnum.
    /// </summary>
    public class PDFStringValue : Attribute
    {
        private readonly string stringValue;

        public PDFStringValue(string value)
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

    public static class PdfStringEnum
    {
        /// <summary>
        /// Gets the string value assigned to the enum member.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static string GetStringValue(Enum value)
        {
            // Stays null when the member has no PDFStringValue, so callers must handle a null
            // result.
            string output = null;
            Type type = value.GetType();

            //Look for our 'PDFStringValue' 
            //in the field's custom attributes
            FieldInfo fi = type.GetField(value.ToString());
            PDFStringValue[] attrs = fi.GetCustomAttributes(typeof(PDFStringValue), false) as PDFStringValue[];
            if (attrs != null && attrs.Length > 0)
            {
                // Only the first attribute is used if several are present.
                output = attrs[0].Value;
            }

            return output;
        }
    }

}
