using System.Collections.Generic;
using System.Globalization;

namespace Automation.Common.Configuration
{
    /// <summary>
    /// Lists kept in the settings, such as the most recently used files.
    /// </summary>
    public static class UserConfiguration
    {
        /// <summary>
        /// Puts the entry first in the list kept in a section (keys 1, 2, ...), removing an equal
        /// entry further down and dropping entries past the maximum count.
        /// </summary>
        public static void AddEntryInFixedList(ProductComponents component, string section, int maxEntries, string entry)
        {
            List<string> entries = new List<string>();
            entries.Add(entry);
            for (int i = 1; i <= maxEntries; i++)
            {
                string value = ProductConfiguration.GetValue(component, section, i.ToString(CultureInfo.InvariantCulture), null);
                if (value == null)
                {
                    break;
                }
                if (value != entry)
                {
                    entries.Add(value);
                }
            }
            for (int i = 0; i < entries.Count && i < maxEntries; i++)
            {
                ProductConfiguration.SetValue(component, section, (i + 1).ToString(CultureInfo.InvariantCulture), entries[i]);
            }
        }
    }
}
