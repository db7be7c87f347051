using Automation.Common;
using Xunit;

namespace TA.Player.Tests.Steps
{
    /// <summary>
    /// The variable step (group variable): set and clear, by their numbered names.
    /// </summary>
    [Collection("Engine")]
    public class VariableStepTests : TaskFiles
    {
        private static string Set(string result, string source)
        {
            return Step(Constants.SE_Variable, "223202", "223260", result, "223280", source);
        }

        [Fact]
        public void SetTakesALiteralAnotherVariableAndASystemVariableAndClearEmptiesTheSystemVariable()
        {
            string task = WriteTask("task",
                Variable("Msg", "") + Variable("Other", "from other") + Variable("Copy", "") +
                Variable("Sys", "") + Variable("Cleared", "x"),
                Set("$Msg$", "hello"),
                Set("$Copy$", "$Other$"),
                Set("$returnvalue$", "42"),
                Set("$Sys$", "$returnvalue$"),
                Step(Constants.SE_Variable, "223166", "223240", "returnvalue"),
                Set("$Cleared$", "$returnvalue$"));

            ConcreteTaskExecutor executor = Play(task);

            Assert.Equal(string.Empty, executor.TaskErrorText);
            Assert.Equal("hello|from other|42|", executor.FindVariableValue("$Msg$|$Copy$|$Sys$|$Cleared$"));
        }

        [Fact]
        public void TextAroundReferencesResolvesAndOnlyASourceHoldingAHiddenTokenIsEvaluated()
        {
            ConcreteTaskExecutor executor = Play(WriteTask("task",
                Variable("Other", "O") + Variable("Around", "") + Variable("Unknown", "") + Variable("Empty", "x") +
                Variable("Plain", "") + Variable("Token", "") + Variable("Offset", ""),
                Set("$Around$", "a $Other$ b"),
                Set("$Unknown$", "$nosuch$"),
                Set("$Empty$", string.Empty),
                Set("$Plain$", "7/2"),
                // 223804 to 223828 are the hidden tokens that let arithmetic and date offsets be
                // worked out (through the JScript replacement); a number of theirs is one here.
                Set("$Token$", "223804+1"),
                Set("$Offset$", "$Date$+1")));

            Assert.Equal(string.Empty, executor.TaskErrorText);
            Assert.Equal("a O b|$nosuch$||7/2|223805|+1", executor.FindVariableValue("$Around$|$Unknown$|$Empty$|$Plain$|$Token$|$Offset$"));
        }
    }
}
