using System.IO;
using Xunit;

namespace TA.Player.Tests.Steps
{
    /// <summary>
    /// Steps that do nothing: the no-op step, and the process-output step, whose own command
    /// and parameter names are written as literals no task file can hold.
    /// </summary>
    [Collection("Engine")]
    public class NoOpStepTests : TaskFiles
    {
        [Fact]
        public void NoOpAndProcessOutputStepsPassAndPlayGoesOn()
        {
            string log = PathOf("run.log");
            ConcreteTaskExecutor executor = Play(WriteTask("task", Variable("Out", "unchanged"),
                Step(Constants.SE_NoOp, "noop"),
                Step(Constants.SE_ProcessOutput, "processoutput", "filepath", PathOf("script.vbs"), "outputvariable", "$Out$"),
                LogStep(log, "$Out$", false)));

            Assert.Equal(string.Empty, executor.TaskErrorText);
            Assert.Equal("unchanged", File.ReadAllText(log).Trim());
            Assert.Equal(0, Program.ExitCode);
        }
    }
}
