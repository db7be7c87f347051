using System.Xml.Serialization;

namespace Automation.Core.TaskModel.CommandModel
{
    /// <summary>
    /// A command parameter as written in the task file: a name and its value as text.
    /// </summary>
    public class Parameter
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlText]
        public string Value { get; set; }
    }
}
