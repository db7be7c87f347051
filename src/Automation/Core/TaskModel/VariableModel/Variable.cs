/*
 * Each member maps to an XML attribute except Value, which is the element's text, so a file-backed
 * variable keeps its path as text and its column as an attribute.
 */
using System.Xml.Serialization;

namespace Automation.Core.TaskModel.VariableModel
{
    /// <summary>
    /// A variable as written in the task file.
    /// </summary>
    public class Variable : IVariable
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Type { get; set; }

        [XmlAttribute]
        public string ValueType { get; set; }

        [XmlText]
        public string Value { get; set; }

        [XmlAttribute]
        public string ColumnName { get; set; }

        [XmlAttribute]
        public string ConnectionString { get; set; }
    }
}
