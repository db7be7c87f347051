/*
 * Tests for a parent task whose run-task step names a child task file. Each test writes the tasks
 * into the test folder, plays the parent, and checks the log both tasks write, the error text left
 * on the parent executor and the parent's child fields afterwards. RunTask builds the step and
 * UnderProduct builds the path it is given; the player type set before each play decides how that
 * path is looked up.
 */
using System.IO;
using Automation.Common;
using TA.Player.Properties;
using Xunit;

namespace TA.Player.Tests.Steps
{
    /// <summary>
    /// The run-task step (group taskcontrol, name playtask): its file parameter is 89836. The
    /// normal player looks the file up under the application path, after the product's folder.
    /// </summary>
    [Collection("Engine")]
    public class PlayTaskStepTests : TaskFiles
    {
        /// <summary>
        /// Only the file varies between tests; the other three parameters are held at fixed values.
        /// </summary>
        private static string RunTask(string file)
        {
            return Step(Constants.SE_TaskControl, Constants.CN_PlayTask, "89836", file, "89860", "0", "89874", string.Empty, "89884", "0");
        }

        /// <summary>
        /// The second test's missing-file error names the file in the test folder, not this path,
        /// so the normal player maps this path onto the application path.
        /// </summary>
        private static string UnderProduct(string file)
        {
            return Path.Combine(Path.GetTempPath(), CommonMethods.BaseTaskFolder, file);
        }

        [Fact]
        public void TheChildTaskPlaysWithItsOwnExecutorAndThenTheParentGoesOn()
        {
            // The base constructor sets the task-agent player, and this test needs the normal
            // player's lookup of the child file.
            Routines.PlayerType = Routines.PlayerTypes.NormalPlayer;
            string log = PathOf("run.log");
            // The child's last step is one the player cannot run, so the child ends with an error.
            WriteTask("child", string.Empty, LogStep(log, "child"), Step(Constants.SE_FileSystem, "step"));
            ConcreteTaskExecutor parent = Play(WriteTask("parent", string.Empty,
                LogStep(log, "parent"), RunTask(UnderProduct("child.tsk")), LogStep(log, "parent again")));

            // The child's error (a step not available) stays with the child's executor.
            Assert.Equal(string.Empty, parent.TaskErrorText);
            Assert.Equal(new[] { "parent", "child", "parent again" }, File.ReadAllLines(log));
            // Once the child has finished, the parent keeps no child.
            Assert.False(parent.ContainChild);
            Assert.Null(parent.MyChild);
        }

        [Fact]
        public void AMissingTaskFileAndATaskThatNamesItselfStopTheTask()
        {
            Routines.PlayerType = Routines.PlayerTypes.NormalPlayer;
            ConcreteTaskExecutor missing = Play(WriteTask("missing", string.Empty, RunTask(UnderProduct("none.tsk"))));
            string self = PathOf("self.tsk");
            ConcreteTaskExecutor itself = Play(WriteTask("self", string.Empty, RunTask(UnderProduct("self.tsk"))));

            Assert.Equal(string.Format(GlobalResources.RunTaskFileNotFound, PathOf("none.tsk")), missing.TaskErrorText);
            // The self-naming error holds the task's path twice, with fixed strings around it.
            Assert.Equal("90248" + self + "90294" + self + "90356", itself.TaskErrorText);
        }

        [Fact]
        public void OutsideTheNormalPlayerTheFileIsJoinedToTheApplicationPathByAHiddenSeparatorAndNotFound()
        {
            // This test keeps the task-agent player set by the base constructor, so the path it
            // passes is joined to the folder as shown and is not found.
            WriteTask("child", string.Empty);
            ConcreteTaskExecutor parent = Play(WriteTask("parent", string.Empty, RunTask(PathOf("child.tsk"))));

            Assert.Equal(string.Format(GlobalResources.RunTaskFileNotFound, folder + "90104child.tsk"), parent.TaskErrorText);
        }
    }
}
