using Xunit;

namespace TA.Player.Tests.Steps
{
    /// <summary>
    /// The system-info step (group systeminfo): command, selector and output variable are
    /// numbered (142988 the machine, 143466 its memory, 142950 the output variable).
    /// </summary>
    [Collection("Engine")]
    public class SystemInfoStepTests : TaskFiles
    {
        [Fact]
        public void TheMachinesUsedMemoryLandsInTheOutputVariable()
        {
            ConcreteTaskExecutor executor = Play(WriteTask("task", Variable("Ram", string.Empty),
                Step(Constants.SE_SystemInfo, "142988", "142922", "143466", "142950", "$Ram$")));

            Assert.Equal(string.Empty, executor.TaskErrorText);
            Assert.InRange(long.Parse(executor.FindVariableValue("$Ram$")), 1, long.MaxValue);
        }

        [Fact]
        public void TheHiddenCpuCounterReadsZeroAndTheProcessChecksRefuseEveryName()
        {
            // The machine's CPU counter is named by hidden strings; Mono reads a counter it does
            // not know as 0.
            ConcreteTaskExecutor cpu = Play(WriteTask("cpu", Variable("Cpu", string.Empty),
                Step(Constants.SE_SystemInfo, "142988", "142922", "143472", "142950", "$Cpu$")));
            // A process name must hold 143032 and end in a four-letter hidden extension (143184),
            // which no name can.
            ConcreteTaskExecutor process = Play(WriteTask("process", Variable("Cpu", string.Empty),
                Step(Constants.SE_SystemInfo, "142970", "142922", "143422", "142950", "$Cpu$", "143004", "mono143032.exe")));

            Assert.Equal(string.Empty, cpu.TaskErrorText);
            Assert.Equal("0", cpu.FindVariableValue("$Cpu$"));
            Assert.Equal("143196", process.TaskErrorText);
        }
    }
}
