/*
 * Plays whole tasks through the engine and checks what a run leaves behind: the file a log step
 * writes, the status and last run time saved back into the task, the executor's error text and
 * Program.ExitCode. The inherited helpers write a task file from step XML and play it, and PathOf
 * places files in the test's folder. Private members such as Program.Main and
 * ConcreteTaskExecutor.ResolveCommand are reached by reflection. The Engine collection keeps these
 * tests from running in parallel with the other classes that share Program's static state, such as
 * _arrivalTask, ExitCode and ServerStarted.
 */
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
    public class EngineTests : TaskFiles
    {
        /// <summary>
        /// Target of the log steps below, read back afterwards to check exactly what the step
        /// wrote.
        /// </summary>
        private string LogFile
        {
            get { return PathOf("run.log"); }
        }

        [Fact]
        public void StartingIsRefusedByTheLicence()
        {
            // Main is non-public and static, so it is found by reflection; Invoke wraps whatever
            // Main throws in a TargetInvocationException, which is why the LicenseException is
            // checked as the inner exception.
            MethodInfo main = typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            TargetInvocationException thrown = Assert.Throws<TargetInvocationException>(() => main.Invoke(null, new object[] { new string[] { "task.tsk" } }));
            Assert.IsType<LicenseException>(thrown.InnerException);
        }

        [Fact]
        public void ATaskPlaysAndRecordsItsRun()
        {
            // The single expected line "Run of hello" shows that VariableStep gives Msg the value
            // hello and that the log step resolves $Msg$ before it writes.
            ConcreteTaskExecutor executor = PlayTask(null, VariableStep, LogStep(LogFile, "Run of $Msg$", false));

            Assert.Equal("Run of hello" + Environment.NewLine, File.ReadAllText(LogFile));
            // Reopening the task file in TaskInformation mode reads back what the run saved: the
            // succeeded status and a non-empty last run time.
            TaskProperties properties = new Task(executor.TaskFilePath, string.Empty, TaskTypes.Task, TaskOpenModes.TaskInformation).Properties;
            Assert.Equal(Strings.GetTASucceeded(), properties.Status);
            Assert.False(string.IsNullOrEmpty(properties.LastRunTime));
            Assert.Equal(0, Program.ExitCode);
        }

        [Fact]
        public void AnErrorInsideAnErrorHandlingBlockIsRecordedAndPlayGoesOnAfterTheBlock()
        {
            // The FileSystem steps are not available in the current product; inside the
            // ErrorHandlingStart/End block that error is kept as TaskErrorText, yet play resumes
            // after the block, so the variable and log steps still run, the log file exists and
            // ExitCode stays 0.
            ConcreteTaskExecutor executor = PlayTask(null, Step(Constants.SE_ErrorHandlingStart, "step"), Step(Constants.SE_FileSystem, "step"),
                Step(Constants.SE_FileSystem, "step"), Step(Constants.SE_ErrorHandlingEnd, "step"), VariableStep, LogStep(LogFile, "Run of $Msg$", false));

            Assert.True(File.Exists(LogFile));
            Assert.Equal(string.Format(GlobalResources.CmdNotAvailableInCurrProduct, Routines.GetActionName(Constants.SE_FileSystem, "step"), executor.CurrentCertType), executor.TaskErrorText);
            Assert.Equal(1, executor.TaskComplete);
            Assert.Equal(0, Program.ExitCode);
        }

        [Fact]
        public void ResolveCommandPicksTheClassOfTheGroup()
        {
            // The stack is set before any resolve because the error-handling group is among those
            // resolved below; ErrorCnt reaching 1 afterwards counts that one resolve.
            ConcreteTaskExecutor executor = new ConcreteTaskExecutor();
            executor.StackErrorHandling = new Stack<ErrorHandlingStart>();
            MethodInfo resolve = typeof(ConcreteTaskExecutor).GetMethod("ResolveCommand", BindingFlags.NonPublic | BindingFlags.Instance);
            Func<string, string, Type> resolved = (group, name) =>
            {
                // ResolveCommand gets a Command built only from group and name; its first and
                // third arguments are left null.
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
            // A group no case matches yields null rather than an exception.
            Assert.Null(resolved("no such group", "x"));
        }

        [Fact]
        public void TheTaskManagerTakesAQueuedTaskAndReturnsWhenTheQueueIsDone()
        {
            // The command-line switches are hidden, so a queued argument names no task: it is
            // counted failed.
            lock (Program._arrivalTask)
            {
                Program._arrivalTask.Add(WriteTask("task", Variable("Msg", string.Empty), VariableStep));
            }
            // StartTaskManagement runs on its own thread and must return by itself once the queue
            // is empty; Join's 30 s limit turns a hang into a failure instead of a stuck run.
            Thread manager = new Thread(new TaskManagementSystem().StartTaskManagement);
            manager.Start();

            Assert.True(manager.Join(30000));
            Assert.Empty(Program._arrivalTask);
            Assert.Equal(1, Program.ExitCode);
        }

        [Fact]
        public void ASecondServerFindsThePortTakenAndTheClientsTextReachesTheQueue()
        {
            // The first server runs on a background thread so it cannot keep the test process
            // alive; the loop waits until it has raised ServerStarted to 1.
            Thread first = new Thread(new Server().Start) { IsBackground = true };
            first.Start();
            while (Program.ServerStarted == 0)
            {
                Thread.Sleep(10);
            }
            Assert.Equal(1, Program.ServerStarted);

            // The second Start runs on the test thread and returns after finding the port taken,
            // still counting itself, so ServerStarted becomes 2.
            new Server().Start();
            Assert.Equal(2, Program.ServerStarted);

            // The text is queued by the first server; the queue is cleared under its lock so later
            // tests start with it empty.
            AsynchronousClient.StartClient("handed over");
            lock (Program._arrivalTask)
            {
                Assert.Contains("handed over", Program._arrivalTask);
                Program._arrivalTask.Clear();
            }
        }
    }
}
