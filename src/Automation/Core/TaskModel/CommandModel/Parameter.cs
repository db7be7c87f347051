using System.Xml.Serialization;

namespace Automation.Core.TaskModel.CommandModel
{
    /// <summary>
    /// A command parameter as written in the task file: a name and its value as text, or a grid
    /// of rows of cells.
    /// </summary>
    public class Parameter
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlText]
        public string Value { get; set; }

        [XmlArray("Grid")]
        [XmlArrayItem("Row")]
        [XmlArrayItem("Cell", NestingLevel = 1)]
        public string[][] Grid { get; set; }
    }
}
