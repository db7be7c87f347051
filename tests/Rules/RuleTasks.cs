using System;
using System.IO;
using System.Threading;
using Automation.Common;
using Automation.Core.TaskModel;

namespace TA.Player.Tests.Rules
{
    /// <summary>
    /// Task files for the playback-rule tests, written to a folder of their own that is the
    /// application path, and played as the task manager plays them: the executor takes the
    /// command line's task and the wrapper's thread plays it.
    /// </summary>
    public abstract class RuleTasks : IDisposable
    {
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        protected RuleTasks()
        {
            Directory.CreateDirectory(Folder);
            Routines.CustomApplicationPath = Folder;
            Routines.PlayerType = Routines.PlayerTypes.TaskAgent;
            Program.ExitCode = 0;
        }

        public virtual void Dispose()
        {
            Routines.CustomApplicationPath = null;
            Routines.PlayerType = Routines.PlayerTypes.TAPlayer;
            Directory.Delete(Folder, true);
        }

        /// <summary>
        /// A log-to-file step appending the text as a line of the file.
        /// </summary>
        protected static string LogStep(string file, string text)
        {
            return "<Command Group=\"string\" Name=\"Log to file\" Disabled=\"false\" AllowSnap=\"false\" ProductType=\"\">" +
                "<Parameter Name=\"9624\">" + file + "</Parameter><Parameter Name=\"9644\">" + text + "</Parameter>" +
                "<Parameter Name=\"9656\">True</Parameter><Parameter Name=\"9672\">False</Parameter><Parameter Name=\"9694\">0</Parameter></Command>";
        }

        /// <summary>
        /// A step of the given group and name with no parameters.
        /// </summary>
        protected static string Step(string group, string name = "step")
        {
            return "<Command Group=\"" + group + "\" Name=\"" + name + "\" Disabled=\"false\" AllowSnap=\"false\" ProductType=\"\" />";
        }

        /// <summary>
        /// Writes name.tsk with the steps and name.td with the properties given as XML elements.
        /// </summary>
        protected string WriteTask(string name, string properties, params string[] steps)
        {
            string path = Path.Combine(Folder, name + ".tsk");
            File.WriteAllText(path, "<Task><Commands>" + string.Join("", steps) + "</Commands></Task>");
            File.WriteAllText(Path.ChangeExtension(path, ".td"), "<Properties>" + properties + "</Properties>");
            return path;
        }

        protected static TaskProperties PropertiesOf(string taskPath)
        {
            return new Task(taskPath, string.Empty, TaskTypes.Task, TaskOpenModes.TaskInformation).Properties;
        }

        protected static int Lines(string file)
        {
            return File.Exists(file) ? File.ReadAllLines(file).Length : 0;
        }

        /// <summary>
        /// The task wrapped as the task manager wraps it, its thread not started.
        /// </summary>
        protected static WrapObject Wrap(string taskPath)
        {
            ConcreteTaskExecutor executor = new ConcreteTaskExecutor();
            executor.SetCommandLinePropertyToTask(new CommandLineProperty { FilePath = taskPath });
            executor.FindTaskPriority();
            executor.SetTaskSoruce();
            return new WrapObject(executor);
        }

        protected static ConcreteTaskExecutor Play(string taskPath)
        {
            WrapObject task = Wrap(taskPath);
            task.TaskThread.Start();
            task.TaskThread.Join();
            return task.TaskObject;
        }

        /// <summary>
        /// Waits up to 20 s for the condition.
        /// </summary>
        protected static bool WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                Thread.Sleep(20);
            }
            return true;
        }
    }
}
