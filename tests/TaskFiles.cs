using System;
using System.IO;
using Automation.Common;
using Xunit;

namespace TA.Player.Tests
{
    /// <summary>
    /// A test's task folder (the application path while the test runs), the task files written
    /// into it and their play the way the task manager plays a task, behind the licence.
    /// </summary>
    public abstract class TaskFiles : IDisposable
    {
        protected readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        protected TaskFiles()
        {
            Directory.CreateDirectory(folder);
            Routines.CustomApplicationPath = folder;
            Routines.PlayerType = Routines.PlayerTypes.TaskAgent;
            Program.ExitCode = 0;
        }

        public void Dispose()
        {
            Routines.CustomApplicationPath = null;
            Routines.PlayerType = Routines.PlayerTypes.TAPlayer;
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// A file in the task folder.
        /// </summary>
        protected string PathOf(string file)
        {
            return Path.Combine(folder, file);
        }

        /// <summary>
        /// One step: its group, name and parameters (name, value, name, value...).
        /// </summary>
        protected static string Step(string group, string name, params string[] parameters)
        {
            string xml = "<Command Group=\"" + group + "\" Name=\"" + name + "\" Disabled=\"false\" AllowSnap=\"false\" ProductType=\"\">";
            for (int i = 0; i + 1 < parameters.Length; i += 2)
            {
                xml += "<Parameter Name=\"" + parameters[i] + "\">" + System.Security.SecurityElement.Escape(parameters[i + 1]) + "</Parameter>";
            }
            return xml + "</Command>";
        }

        /// <summary>
        /// Writes task.tsk with the steps, a string variable $Msg$ and one window (indicator 1,
        /// "Untitled - Notepad"), and task.td with the given properties (the browsers to play in
        /// when none are given), and plays the task.
        /// </summary>
        protected ConcreteTaskExecutor PlayTask(string properties, params string[] steps)
        {
            string path = Path.Combine(folder, "task.tsk");
            File.WriteAllText(path, "<Task><Commands>" + string.Join("", steps) + "</Commands><Variables>" +
                "<Variable Name=\"$Msg$\" Type=\"string\" ValueType=\"text\"></Variable></Variables>" +
                "<Windows><Window Id=\"1\" Title=\"Untitled - Notepad\" ApplicationPath=\"C:\\Windows\\notepad.exe\" /></Windows></Task>");
            File.WriteAllText(Path.Combine(folder, "task.td"), "<Properties>" + (properties ?? "<RepeatBrowsers>0</RepeatBrowsers>") + "</Properties>");

            return Play(path);
        }

        /// <summary>
        /// A string variable of text value, named without its delimiters.
        /// </summary>
        protected static string Variable(string name, string value)
        {
            return "<Variable Name=\"$" + name + "$\" Type=\"string\" ValueType=\"text\">" + System.Security.SecurityElement.Escape(value) + "</Variable>";
        }

        /// <summary>
        /// Writes name.tsk with the steps and variables and an empty name.td; gives its path.
        /// </summary>
        protected string WriteTask(string name, string variables, params string[] steps)
        {
            string path = Path.Combine(folder, name + ".tsk");
            File.WriteAllText(path, "<Task><Commands>" + string.Join("", steps) + "</Commands><Variables>" + variables + "</Variables></Task>");
            File.WriteAllText(Path.Combine(folder, name + ".td"), "<Properties />");
            return path;
        }

        /// <summary>
        /// Plays a task file; prepare sets on the executor what a command line would.
        /// </summary>
        protected static ConcreteTaskExecutor Play(string path, Action<ConcreteTaskExecutor> prepare = null)
        {
            ConcreteTaskExecutor executor = new ConcreteTaskExecutor();
            executor.SetCommandLinePropertyToTask(new CommandLineProperty { FilePath = path });
            Assert.Equal(string.Empty, executor.FindTaskPriority());
            executor.SetTaskSoruce();
            if (prepare != null)
            {
                prepare(executor);
            }
            WrapObject task = new WrapObject(executor);
            task.TaskThread.Start();
            task.TaskThread.Join();
            return executor;
        }
    }
}
