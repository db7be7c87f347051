using System.Collections.Generic;
using System.Xml.Serialization;
using Automation.Core.TaskModel.CommandModel;
using Automation.Core.TaskModel.VariableModel;
using Automation.Core.TaskModel.WindowModel;

namespace Automation.Core.TaskModel
{
    /// <summary>
    /// The content of a .tsk file: the password, if the task has one, the commands, the
    /// variables and the windows.
    /// </summary>
    [XmlRoot("Task")]
    public class TaskFile
    {
        public TaskFile()
        {
            Commands = new List<Command>();
            Variables = new List<Variable>();
            Windows = new WindowCollection();
        }

        public string Password { get; set; }

        public List<Command> Commands { get; set; }

        public List<Variable> Variables { get; set; }

        public WindowCollection Windows { get; set; }
    }
}
