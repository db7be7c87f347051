/*
 * Plays small tasks whose steps fail and checks what the engine records for each failure: the log
 * lines written, the error text, the result naming the failing line and task file, the status and
 * the process exit code. Each test writes a task with the RuleTasks helpers, plays it to the end
 * and then inspects the returned executor.
 */
using System.IO;
using Automation.Common;
using TA.Player.Properties;
using Xunit;

namespace TA.Player.Tests.Rules
{
    /// <summary>
    /// A step error inside an error-handling block and outside one.
    /// </summary>
    [Collection("Engine")]
    public class ErrorTests : RuleTasks
    {
        [Fact]
        public void AnErrorInABlockSkipsToItsEndAndAnErrorOutsideStopsTheTaskAsFailedAtItsLine()
        {
            string log = PathOf("run.log");
            string failing = Step(Constants.SE_FileSystem, "step");
            string task = WriteTask("errors", string.Empty, Step(Constants.SE_ErrorHandlingStart, "step"), LogStep(log, "a"), failing, LogStep(log, "skipped"),
                Step(Constants.SE_ErrorHandlingEnd, "step"), LogStep(log, "b"), failing, LogStep(log, "never"));

            ConcreteTaskExecutor executor = Play(task);

            string line;
            Assert.True(executor.GlobalSysVars.IfSystemVariableGetValue("ErrorLineNoDesc", out line));
            Assert.Equal("3", line);
            Assert.Equal(new[] { "a", "b" }, File.ReadAllLines(log));
            // The file-system step is refused as not available in the current product, so the
            // expected text is built from the executor's action name and certificate type.
            Assert.Equal(string.Format(GlobalResources.CmdNotAvailableInCurrProduct, executor.ActionName, executor.CurrentCertType), executor.TaskErrorText);
            Assert.Equal(string.Format(CommonMethods.ErrorResult, "7", "errors.tsk"), executor.TaskResult);
            Assert.Equal(Strings.GetTAFailed(), PropertiesOf(task).Status);
            Assert.Equal(1, Program.ExitCode);
        }
    
        [Fact]
        public void AStepThatCannotBePlayedStopsTheTaskAsFailedAtItsLine()
        {
            string log = PathOf("run.log");
            ConcreteTaskExecutor executor = Play(WriteTask("unknown", string.Empty, LogStep(log, "a"), Step("no such group", "step"), LogStep(log, "b")));

            Assert.Equal(new[] { "a" }, File.ReadAllLines(log));
            // Only the presence of some error text is checked here, not its wording.
            Assert.NotEqual(string.Empty, executor.TaskErrorText);
            Assert.Equal(string.Format(CommonMethods.ErrorResult, "2", "unknown.tsk"), executor.TaskResult);
            Assert.Equal(Strings.GetTAFailed(), executor.TaskStatus.ToString());
            Assert.Equal(1, Program.ExitCode);
        }

        [Fact]
        public void AStepThatFailsWhilePlayingStopsTheTaskAsFailedAtItsLine()
        {
            string log = PathOf("run.log");
            // A run-task step whose speed is given by name, not by its number, cannot read it.
            string runTask = Step(Constants.SE_TaskControl, Constants.CN_PlayTask, "89836", PathOf("child.tsk"), "89860", "Normal");
            ConcreteTaskExecutor executor = Play(WriteTask("speed", string.Empty, LogStep(log, "a"), runTask, LogStep(log, "b")));

            Assert.Equal(new[] { "a" }, File.ReadAllLines(log));
            // The error text is the runtime's format-error message, so the step failed while it
            // was being played rather than when it was read.
            Assert.Equal("Input string was not in a correct format.", executor.TaskErrorText);
            Assert.Equal(string.Format(CommonMethods.ErrorResult, "2", "speed.tsk"), executor.TaskResult);
            Assert.Equal(1, Program.ExitCode);
        }
    }
}
