using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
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

        public virtual void Dispose()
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
        /// A variable step that sets the variable to the value: a literal, another variable or a
        /// system variable (group variable; result and source are parameters 223260 and 223280).
        /// </summary>
        protected static string SetStep(string result, string source)
        {
            return Step(Constants.SE_Variable, "223202", "223260", result, "223280", source);
        }

        /// <summary>
        /// A variable step that puts "hello" in $Msg$.
        /// </summary>
        protected static readonly string VariableStep = SetStep("$Msg$", "hello");

        /// <summary>
        /// A log-to-file step (group string; file, text, append, timestamp and encoding index are
        /// parameters 9624 to 9694).
        /// </summary>
        protected static string LogStep(string file, string text, bool append = true, bool timestamp = false, int encoding = 0)
        {
            return Step(Constants.SE_string, "Log to file", "9624", file, "9644", text, "9656", append.ToString(),
                "9672", timestamp.ToString(), "9694", encoding.ToString());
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
            return WriteTaskWithProperties(name, variables, string.Empty, steps);
        }

        /// <summary>
        /// Writes name.tsk with the steps and variables and name.td with the properties given as
        /// XML elements; gives its path.
        /// </summary>
        protected string WriteTaskWithProperties(string name, string variables, string properties, params string[] steps)
        {
            string path = Path.Combine(folder, name + ".tsk");
            File.WriteAllText(path, "<Task><Commands>" + string.Join("", steps) + "</Commands><Variables>" + variables + "</Variables></Task>");
            File.WriteAllText(Path.Combine(folder, name + ".td"), "<Properties>" + properties + "</Properties>");
            return path;
        }

        /// <summary>
        /// The step as the player reads it from a task file that holds only that step.
        /// </summary>
        protected Automation.Core.TaskModel.CommandModel.ICommand ReadStep(string step)
        {
            return new Automation.Core.TaskModel.Task(WriteTask("step", string.Empty, step), Automation.Core.TaskModel.TaskTypes.Task).Commands[0];
        }

        /// <summary>
        /// A task file wrapped as the task manager wraps it, its thread not started; prepare sets
        /// on the executor what a command line would.
        /// </summary>
        protected static WrapObject Wrap(string path, Action<ConcreteTaskExecutor> prepare = null)
        {
            ConcreteTaskExecutor executor = new ConcreteTaskExecutor();
            executor.SetCommandLinePropertyToTask(new CommandLineProperty { FilePath = path });
            Assert.Equal(string.Empty, executor.FindTaskPriority());
            executor.SetTaskSoruce();
            if (prepare != null)
            {
                prepare(executor);
            }
            return new WrapObject(executor);
        }

        /// <summary>
        /// Plays a task file; prepare sets on the executor what a command line would.
        /// </summary>
        protected static ConcreteTaskExecutor Play(string path, Action<ConcreteTaskExecutor> prepare = null)
        {
            WrapObject task = Wrap(path, prepare);
            task.TaskThread.Start();
            task.TaskThread.Join();
            return task.TaskObject;
        }

        /// <summary>
        /// Waits up to 30 s for the condition. A window list changed by a task's thread while the
        /// condition reads it is read again.
        /// </summary>
        protected static bool WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            while (true)
            {
                try
                {
                    if (condition())
                    {
                        return true;
                    }
                }
                catch (InvalidOperationException)
                {
                }
                if (DateTime.Now > end)
                {
                    return false;
                }
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Waits for an open window of the type, other than the one given, whose handle is made.
        /// </summary>
        protected static T WaitForWindow<T>(T other = null) where T : Form
        {
            T form = null;
            Assert.True(WaitFor(() => (form = Application.OpenForms.OfType<T>().FirstOrDefault(open => open != other && open.IsHandleCreated)) != null),
                typeof(T).Name + " was not shown.");
            return form;
        }
    }
}
