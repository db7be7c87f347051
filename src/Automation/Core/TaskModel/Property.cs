using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Automation.Common;

namespace Automation.Core.TaskModel
{
    /// <summary>
    /// The property store: the properties of files that play without a .td of their own (scripts,
    /// task executables), one entry per file under its name (a path relative to the application
    /// path or the task folder), all in Properties.xml in the application path.
    /// </summary>
    public class Property
    {
        /// <summary>
        /// The attributes a run writes back.
        /// </summary>
        public enum Attributes
        {
            LastRunTime,
            Status
        }

        public Property()
        {
        }

        public Property(string name, string filePath)
        {
            Name = name;
            FilePath = filePath;
        }

        [XmlAttribute]
        public string Name { get; set; }

        public string FilePath { get; set; }

        /// <summary>How the file repeats (<see cref="Automation.Core.Shared.Enums.TaskRepeatKind"/>).</summary>
        public int RepeatMode { get; set; }

        public string RepeatTimes { get; set; }

        /// <summary>The pause between repeats, "minutes:seconds".</summary>
        public string TimeBetRepsInterval { get; set; }

        public bool IsUponErrorContinue { get; set; }

        public bool IsSendEmail { get; set; }

        public string Description { get; set; }

        public string Email { get; set; }

        public string LastRunTime { get; set; }

        public string Status { get; set; }

        private static string StorePath
        {
            get { return Path.Combine(Routines.GetApplicationPath(), "Properties.xml"); }
        }

        private static XmlSerializer Serializer
        {
            get { return new XmlSerializer(typeof(List<Property>), new XmlRootAttribute("Properties")); }
        }

        /// <summary>
        /// Gives the entry with that name, or a new entry with no settings when the store has none.
        /// Entries of scripts and of task executables are found the same way.
        /// </summary>
        public static Property LoadEntry(string name, bool isTaskExe)
        {
            return ReadStore().Find(e => e.Name == name) ?? new Property(name, string.Empty);
        }

        /// <summary>
        /// Writes one attribute of the named entry to the store, adding the entry when there is
        /// none.
        /// </summary>
        public void UpdateSingleAttribute(string name, Attributes attribute, string value)
        {
            List<Property> entries = ReadStore();
            Property entry = entries.Find(e => e.Name == name);
            if (entry == null)
            {
                entry = new Property(name, FilePath);
                entries.Add(entry);
            }
            switch (attribute)
            {
                case Attributes.LastRunTime:
                    entry.LastRunTime = value;
                    break;
                case Attributes.Status:
                    entry.Status = value;
                    break;
            }
            using (FileStream stream = File.Create(StorePath))
            {
                Serializer.Serialize(stream, entries);
            }
        }

        private static List<Property> ReadStore()
        {
            if (!File.Exists(StorePath))
            {
                return new List<Property>();
            }
            using (FileStream stream = File.OpenRead(StorePath))
            {
                return (List<Property>)Serializer.Deserialize(stream);
            }
        }
    }
}
