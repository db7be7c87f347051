using System;
using System.Collections.Generic;
using System.IO;

namespace Automation.Common.Configuration
{
    /// <summary>
    /// The components whose settings are kept apart; each has its own settings file.
    /// </summary>
    public enum ProductComponents
    {
        ComponentPlayer,
        Framework,
        MTE,
        Player,
        PLAYER,
        RuntimeConfigFile,
        SAAA,
        User
    }

    /// <summary>
    /// Settings of the program: one plain text file per component beside the program, named
    /// after it in lower case (<c>player.ini</c>, <c>user.ini</c>, ...; Player and PLAYER share
    /// one), made of <c>[section]</c> lines followed by <c>key=value</c> lines. A file is
    /// created on its first write; a missing file, section or key gives the default the caller
    /// passes.
    /// </summary>
    public static class ProductConfiguration
    {
        private static readonly object fileLock = new object();

        /// <summary>
        /// Reads the value of a key in a section of the component's settings.
        /// </summary>
        public static string GetValue(ProductComponents component, string section, string key, string defaultValue)
        {
            lock (fileLock)
            {
                List<string> lines = ReadLines(component);
                int index = FindKey(lines, section, key);
                if (index < 0)
                {
                    return defaultValue;
                }
                return lines[index].Substring(lines[index].IndexOf('=') + 1);
            }
        }

        /// <summary>
        /// Writes the value of a key in a section of the component's settings, adding the section
        /// and the key when they are not there yet.
        /// </summary>
        public static void SetValue(ProductComponents component, string section, string key, string value)
        {
            lock (fileLock)
            {
                List<string> lines = ReadLines(component);
                int index = FindKey(lines, section, key);
                if (index >= 0)
                {
                    lines[index] = key + "=" + value;
                }
                else
                {
                    lines.Insert(EndOfSection(lines, section), key + "=" + value);
                }
                File.WriteAllLines(GetFilePath(component), lines.ToArray());
            }
        }

        private static string GetFilePath(ProductComponents component)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, component.ToString().ToLowerInvariant() + ".ini");
        }

        private static List<string> ReadLines(ProductComponents component)
        {
            string path = GetFilePath(component);
            return File.Exists(path) ? new List<string>(File.ReadAllLines(path)) : new List<string>();
        }

        private static bool IsSectionLine(string line)
        {
            return line.StartsWith("[") && line.EndsWith("]");
        }

        private static int FindSection(List<string> lines, string section)
        {
            return lines.IndexOf("[" + section + "]");
        }

        private static int FindKey(List<string> lines, string section, string key)
        {
            int start = FindSection(lines, section);
            for (int i = start + 1; start >= 0 && i < lines.Count && !IsSectionLine(lines[i]); i++)
            {
                if (lines[i].StartsWith(key + "="))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// The index just after the last line of the section; the section is added at the end of
        /// the file when it is not there.
        /// </summary>
        private static int EndOfSection(List<string> lines, string section)
        {
            int start = FindSection(lines, section);
            if (start < 0)
            {
                lines.Add("[" + section + "]");
                return lines.Count;
            }
            int i = start + 1;
            while (i < lines.Count && !IsSectionLine(lines[i]))
            {
                i++;
            }
            return i;
        }
    }
}
