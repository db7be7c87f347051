using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading;
using Automation.Common;
using Automation.Core.TaskModel;
using Automation.Core.TaskModel.CommandModel;
using TA.Player.Properties;
using Xunit;

namespace TA.Player.Tests.Engine
{
    /// <summary>
    /// The playback engine behind the licence: the executor playing a task from its files, the
    /// task manager, the request server and the command factory.
    /// </summary>
    [Collection("Engine")]
    public class EngineTests : IDisposable
    {
        // A variable step puts "hello" in $Msg$; a log-to-file step writes "Run of $Msg$".
        private const string VariableStep =
@"<Command Group=""variable"" Name=""223202"" Disabled=""false"" AllowSnap=""false"" ProductType="""">
      <Parameter Name=""223260"">$Msg$</Parameter>
      <Parameter Name=""223280"">hello</Parameter>
    </Command>";

        private const string LogStep =
@"<Command Group=""string"" Name=""Log to file"" Disabled=""false"" AllowSnap=""false"" ProductType="""">
      <Parameter Name=""9624"">{0}</Parameter>
      <Parameter Name=""9644"">Run of $Msg$</Parameter>
      <Parameter Name=""9656"">False</Parameter>
      <Parameter Name=""9672"">False</Parameter>
      <Parameter Name=""9694"">0</Parameter>
    </Command>";

        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly string logFile;

        public EngineTests()
        {
            Directory.CreateDirectory(folder);
            logFile = Path.Combine(folder, "run.log");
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

        private string WriteTask(params string[] steps)
        {
            string path = Path.Combine(folder, "task.tsk");
            File.WriteAllText(path, "<Task><Commands>" + string.Join("", steps) +
                "</Commands><Variables><Variable Name=\"$Msg$\" Type=\"string\" ValueType=\"text\"></Variable></Variables></Task>");
            File.WriteAllText(Path.Combine(folder, "task.td"), "<Properties><RepeatBrowsers>0</RepeatBrowsers></Properties>");
            return path;
        }

        private static string Step(string group)
        {
            return "<Command Group=\"" + group + "\" Name=\"step\" Disabled=\"false\" AllowSnap=\"false\" ProductType=\"\" />";
        }

        /// <summary>
        /// What the task manager does for one task: the executor takes the command line's task,
        /// and the wrapper's thread plays it.
        /// </summary>
        private ConcreteTaskExecutor Play(string taskPath)
        {
            ConcreteTaskExecutor executor = new ConcreteTaskExecutor();
            executor.SetCommandLinePropertyToTask(new CommandLineProperty { FilePath = taskPath });
            Assert.Equal(string.Empty, executor.FindTaskPriority());
            executor.SetTaskSoruce();
            WrapObject task = new WrapObject(executor);
            task.TaskThread.Start();
            task.TaskThread.Join();
            return executor;
        }

        [Fact]
        public void StartingIsRefusedByTheLicence()
        {
            MethodInfo main = typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            TargetInvocationException thrown = Assert.Throws<TargetInvocationException>(() => main.Invoke(null, new object[] { new string[] { "task.tsk" } }));
            Assert.IsType<LicenseException>(thrown.InnerException);
        }

        [Fact]
        public void ATaskPlaysAndRecordsItsRun()
        {
            ConcreteTaskExecutor executor = Play(WriteTask(VariableStep, string.Format(LogStep, logFile)));

            Assert.Equal("Run of hello" + Environment.NewLine, File.ReadAllText(logFile));
            TaskProperties properties = new Task(executor.TaskFilePath, string.Empty, TaskTypes.Task, TaskOpenModes.TaskInformation).Properties;
            Assert.Equal(Strings.GetTASucceeded(), properties.Status);
            Assert.False(string.IsNullOrEmpty(properties.LastRunTime));
            Assert.Equal(0, Program.ExitCode);
        }

        [Fact]
        public void AStepNotAvailableStopsTheTaskWithItsMessage()
        {
            ConcreteTaskExecutor executor = Play(WriteTask(Step(Constants.SE_FileSystem), string.Format(LogStep, logFile)));

            Assert.Equal(string.Format(GlobalResources.CmdNotAvailableInCurrProduct, executor.ActionName, executor.CurrentCertType), executor.TaskErrorText);
            Assert.False(File.Exists(logFile));
            Assert.Equal(Strings.GetTAFailed(), new Task(executor.TaskFilePath, string.Empty, TaskTypes.Task, TaskOpenModes.TaskInformation).Properties.Status);
            Assert.Equal(1, Program.ExitCode);
        }

        [Fact]
        public void AnErrorInsideAnErrorHandlingBlockIsRecordedAndPlayGoesOnAfterTheBlock()
        {
            ConcreteTaskExecutor executor = Play(WriteTask(Step(Constants.SE_ErrorHandlingStart), Step(Constants.SE_FileSystem),
                Step(Constants.SE_FileSystem), Step(Constants.SE_ErrorHandlingEnd), VariableStep, string.Format(LogStep, logFile)));

            Assert.True(File.Exists(logFile));
            Assert.Equal(string.Format(GlobalResources.CmdNotAvailableInCurrProduct, Routines.GetActionName(Constants.SE_FileSystem, "step"), executor.CurrentCertType), executor.TaskErrorText);
            Assert.Equal(1, executor.TaskComplete);
            Assert.Equal(0, Program.ExitCode);
        }

        [Fact]
        public void RepeatedRunsCountSuccessesAndFailuresAndAnyFailureGivesExitCodeOne()
        {
            ConcreteTaskExecutor executor = new ConcreteTaskExecutor { RepeatType = 1, TaskComplete = 2, TaskFail = 1 };
            executor.SetTaskStatus();
            executor.SetExitcode();

            Assert.Equal("2" + Strings.GetTASucceeded() + "1" + Strings.GetTAFailed(), executor.TaskStatus.ToString());
            Assert.Equal(1, Program.ExitCode);
        }

        [Fact]
        public void ResolveCommandPicksTheClassOfTheGroup()
        {
            ConcreteTaskExecutor executor = new ConcreteTaskExecutor();
            executor.StackErrorHandling = new Stack<ErrorHandlingStart>();
            MethodInfo resolve = typeof(ConcreteTaskExecutor).GetMethod("ResolveCommand", BindingFlags.NonPublic | BindingFlags.Instance);
            Func<string, string, Type> resolved = (group, name) =>
            {
                object[] arguments = { null, new Command { Group = group, Name = name }, null };
                object playCommand = resolve.Invoke(executor, arguments);
                return playCommand == null ? null : playCommand.GetType();
            };

            Assert.Equal("VariablePlayCommand", resolved(Constants.SE_Variable, "x").Name);
            Assert.Equal("LogToFileCommand", resolved("String", "x").Name);
            Assert.Equal("PlayCommandHandlers.PlayTaskCommand", resolved(Constants.SE_TaskControl, Constants.CN_PlayTask).FullName);
            Assert.Equal("KeyCommands.WindowCommand", resolved(Constants.SE_Window, "x").FullName);
            Assert.Equal(typeof(ErrorHandlingStart), resolved(Constants.SE_ErrorHandlingStart, "x"));
            Assert.Equal(1, executor.ErrorCnt);
            Assert.Null(resolved("no such group", "x"));
        }

        [Fact]
        public void TheTaskManagerTakesAQueuedTaskAndReturnsWhenTheQueueIsDone()
        {
            // The command-line switches are hidden, so a queued argument names no task: it is
            // counted failed.
            lock (Program._arrivalTask)
            {
                Program._arrivalTask.Add(WriteTask(VariableStep));
            }
            Thread manager = new Thread(new TaskManagementSystem().StartTaskManagement);
            manager.Start();

            Assert.True(manager.Join(30000));
            Assert.Empty(Program._arrivalTask);
            Assert.Equal(1, Program.ExitCode);
        }

        [Fact]
        public void ASecondServerFindsThePortTakenAndTheClientsTextReachesTheQueue()
        {
            Thread first = new Thread(new Server().Start) { IsBackground = true };
            first.Start();
            while (Program.ServerStarted == 0)
            {
                Thread.Sleep(10);
            }
            Assert.Equal(1, Program.ServerStarted);

            new Server().Start();
            Assert.Equal(2, Program.ServerStarted);

            AsynchronousClient.StartClient("handed over");
            lock (Program._arrivalTask)
            {
                Assert.Contains("handed over", Program._arrivalTask);
                Program._arrivalTask.Clear();
            }
        }
    }
}
