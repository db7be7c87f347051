using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Automation.Common;
using Xunit;

namespace TA.Player.Tests.Rules
{
    /// <summary>
    /// Pause, resume and stop: the requests passed down the parent/child chain of a task playing
    /// another, the pause and resume steps, and the stop hot key's method.
    /// </summary>
    [Collection("Engine")]
    public class RequestTests : RuleTasks
    {
        private string Log
        {
            get { return PathOf("run.log"); }
        }

        /// <summary>
        /// A parent task whose Play Task step plays a child that logs "child 1", shows a message
        /// for 30 s and logs "child 2"; then the parent logs "parent". The step names the child
        /// under the task folder, which the normal player finds under the application path.
        /// Returns once the child's message shows.
        /// </summary>
        private WrapObject StartParentAndChild(out MessageCommand message)
        {
            Routines.PlayerType = Routines.PlayerTypes.NormalPlayer;
            WriteTask("child", string.Empty, LogStep(Log, "child 1"),
                Step(Constants.SE_MessageDialog, "message", "260912", "Playing", "260930", "Child", "260948", "30"),
                LogStep(Log, "child 2"));
            string parent = WriteTask("parent", string.Empty,
                Step(Constants.SE_TaskControl, Constants.CN_PlayTask, "89836", Path.Combine("tasks", CommonMethods.BaseTaskFolder, "child.tsk")),
                LogStep(Log, "parent"));
            WrapObject task = Wrap(parent);
            task.TaskThread.Start();
            message = WaitForWindow<MessageCommand>();
            return task;
        }

        /// <summary>
        /// Closes the message a moment later, while the request waits for the child to reach the
        /// end of its step.
        /// </summary>
        private static void CloseSoon(Form message)
        {
            new Thread(() =>
            {
                Thread.Sleep(3000);
                message.Invoke((Action)message.Close);
            }).Start();
        }

        [Fact]
        public void APauseAndResumeOfTheParentReachTheChildAndThenThePlayGoesOn()
        {
            MessageCommand message;
            WrapObject task = StartParentAndChild(out message);
            ConcreteTaskExecutor parent = task.TaskObject;

            CloseSoon(message);
            parent.FireRequestEvent(CommonMethods.TaskAction.Pausing.ToString());
            Assert.Equal(CommonMethods.TaskStatus.Paused.ToString(), parent.MyChild.MyStatus);
            Assert.Equal(CommonMethods.TaskStatus.Paused.ToString(), parent.MyStatus);
            Assert.True(parent.IsThreadSuspended);
            Thread.Sleep(500);
            Assert.Equal(1, Lines(Log));

            parent.FireRequestEvent(CommonMethods.TaskAction.Resuming.ToString());
            Assert.Equal(CommonMethods.TaskStatus.Resume.ToString(), parent.MyStatus);
            Assert.True(task.TaskThread.Join(20000));
            Assert.Equal(new[] { "child 1", "child 2", "parent" }, File.ReadAllLines(Log));
        }

        [Fact]
        public void AStopOfTheParentStopsTheChildAndThePlayOfTheParent()
        {
            MessageCommand message;
            WrapObject task = StartParentAndChild(out message);
            ConcreteTaskExecutor child = task.TaskObject.MyChild;

            CloseSoon(message);
            task.TaskObject.FireRequestEvent(CommonMethods.TaskAction.Aborting.ToString());

            Assert.True(task.TaskThread.Join(20000));
            Assert.Equal(CommonMethods.TaskStatus.Completed.ToString(), child.MyStatus);
            Assert.True(task.TaskObject.IsStopHotKeyFired);
            Assert.Equal(new[] { "child 1" }, File.ReadAllLines(Log));
        }

        [Fact]
        public void APauseStepHoldsThePlayUntilItsMessageIsClosedAndAResumeStepPlaysOn()
        {
            WrapObject task = Wrap(WriteTask("pausing", string.Empty, LogStep(Log, "a"), Step(Constants.SE_TaskControl, Constants.CN_Pause),
                LogStep(Log, "b"), Step(Constants.SE_TaskControl, Constants.CN_Resume), LogStep(Log, "c")));
            task.TaskThread.Start();

            Form message = null;
            Assert.True(WaitFor(() => (message = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == CommonMethods.ProductTitle && f.IsHandleCreated)) != null));
            Thread.Sleep(300);
            Assert.Equal(1, Lines(Log));
            message.Invoke((Action)message.Close);

            Assert.True(task.TaskThread.Join(20000));
            Assert.Equal(new[] { "a", "b", "c" }, File.ReadAllLines(Log));
            Assert.Equal(Strings.GetTASucceeded(), task.TaskObject.TaskStatus.ToString());
        }

        [Fact]
        public void TheStopHotKeyEndsATaskThatRepeatsForever()
        {
            WrapObject task = Wrap(WriteTaskWithProperties("forever", string.Empty, "<RepeatType>2</RepeatType>", LogStep(Log, "run")));
            task.TaskThread.Start();
            Assert.True(WaitFor(() => Lines(Log) > 1));

            task.TaskObject.HotkeyFired();

            Assert.True(task.TaskThread.Join(20000));
            Assert.Equal(task.TaskObject.TaskComplete + task.TaskObject.TaskFail, Lines(Log));
            Assert.Equal(task.TaskObject.TaskComplete + Strings.GetTASucceeded() + task.TaskObject.TaskFail + Strings.GetTAFailed(), task.TaskObject.TaskStatus.ToString());
        }
    }
}
