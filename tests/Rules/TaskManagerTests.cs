using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Automation.Common;
using TaskSuspension;
using Xunit;

namespace TA.Player.Tests.Rules
{
    /// <summary>
    /// The task manager's moves: a waiting task of higher priority, read from its .td, suspends
    /// the running one (SuspendTaskState) and the suspended one goes on when it is done. The
    /// manager's own queue takes tasks only from a command line, whose switches are hidden, so
    /// the moves are made here as the manager makes them.
    /// </summary>
    [Collection("Engine")]
    public class TaskManagerTests : RuleTasks
    {
        [Fact]
        public void AHigherPriorityTaskSuspendsTheRunningOneUntilItIsDone()
        {
            string log = PathOf("run.log");
            WrapObject low = Wrap(WriteTaskWithProperties("low", string.Empty, "<PriorityType>1</PriorityType>", LogStep(log, "low 1"),
                Step(Constants.SE_MessageDialog, "message", "260912", "Playing", "260930", "Low", "260948", "30"),
                LogStep(log, "low 2")));
            WrapObject high = Wrap(WriteTaskWithProperties("high", string.Empty, "<PriorityType>2</PriorityType>", LogStep(log, "high")));
            Assert.Equal("Below Normal", low.TaskObject.TaskPriorityString);
            Assert.Equal("Above Normal", high.TaskObject.TaskPriorityString);
            low.ThreadPriority = (int)ThreadPriority.BelowNormal;
            high.ThreadPriority = (int)ThreadPriority.AboveNormal;

            List<WrapObject> running = new List<WrapObject> { low };
            List<WrapObject> waiting = new List<WrapObject> { high };
            List<WrapObject> suspended = new List<WrapObject>();
            SuspendTaskState suspend = new SuspendTaskState(ref suspended);
            low.TaskThread.Start();
            MessageCommand message = WaitForWindow<MessageCommand>();

            // Mid-step the task is only marked suspending; at the end of the step it moves.
            Assert.False(suspend.Execute(ref running, ref waiting, 0));
            Assert.Equal(CommonMethods.TaskAction.Suspending.ToString(), low.ProgressControl.TaskAction);
            message.Invoke((Action)message.Close);
            Assert.True(WaitFor(() => suspend.Execute(ref running, ref waiting, 0)));
            Assert.Equal(new[] { high }, running);
            Assert.Empty(waiting);
            Assert.Equal(new[] { low }, suspended);
            Assert.Equal(CommonMethods.TaskStatus.Suspended.ToString(), low.ProgressControl.TaskStatus);

            high.TaskThread.Start();
            Assert.True(high.TaskThread.Join(20000));
            low.TaskObject.IsThreadSuspended = false;
            low.TaskObject.PulseThread();
            Assert.True(low.TaskThread.Join(20000));

            Assert.Equal(new[] { "low 1", "high", "low 2" }, File.ReadAllLines(log));
            Assert.Equal(CommonMethods.TaskStatus.Passed.ToString(), low.FindTaskStatus());
            Assert.Equal(CommonMethods.TaskStatus.Passed.ToString(), high.FindTaskStatus());
        }

        [Fact]
        public void ATaskSuspendedWhileNoneWaitsLeavesTheRunningListAndGoesOnWhenResumed()
        {
            string log = PathOf("run.log");
            WrapObject task = Wrap(WriteTask("task", string.Empty, LogStep(log, "1"),
                Step(Constants.SE_MessageDialog, "message", "260912", "Playing", "260930", "Task", "260948", "30"),
                LogStep(log, "2")));
            List<WrapObject> running = new List<WrapObject> { task };
            List<WrapObject> waiting = new List<WrapObject>();
            List<WrapObject> suspended = new List<WrapObject>();
            SuspendTaskState suspend = new SuspendTaskState(ref suspended);
            task.TaskThread.Start();
            MessageCommand message = WaitForWindow<MessageCommand>();

            Assert.False(suspend.Execute(ref running, ref waiting, 0));
            message.Invoke((Action)message.Close);
            Assert.True(WaitFor(() => task.TaskObject.IsNextCmdOccur));
            Assert.True(suspend.Execute(ref running, ref waiting, 0));
            Assert.Empty(running);
            Assert.Equal(new[] { task }, suspended);

            task.TaskObject.IsThreadSuspended = false;
            task.TaskObject.PulseThread();
            Assert.True(task.TaskThread.Join(20000));
            Assert.Equal(new[] { "1", "2" }, File.ReadAllLines(log));
        }
    }
}
