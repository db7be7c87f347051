using System.IO;
using Automation.Core.TaskModel;

namespace TA.Player.Tests.Rules
{
    /// <summary>
    /// Task files for the playback-rule tests (see TaskFiles): their .td properties and the lines
    /// their log-to-file steps wrote.
    /// </summary>
    public abstract class RuleTasks : TaskFiles
    {
        protected static TaskProperties PropertiesOf(string taskPath)
        {
            return new Task(taskPath, string.Empty, TaskTypes.Task, TaskOpenModes.TaskInformation).Properties;
        }

        protected static int Lines(string file)
        {
            return File.Exists(file) ? File.ReadAllLines(file).Length : 0;
        }
    }
}
