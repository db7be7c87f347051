using System.Xml.Serialization;

namespace Automation.Core.TaskModel.WindowModel
{
    /// <summary>
    /// A window as written in the task file, under its indicator id.
    /// </summary>
    public class WindowEntry
    {
        [XmlAttribute]
        public int Id { get; set; }

        [XmlAttribute]
        public string Title { get; set; }

        [XmlAttribute]
        public string ApplicationPath { get; set; }
    }
}
