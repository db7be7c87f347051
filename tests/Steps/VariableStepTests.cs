/*
 * Plays tasks made only of variable steps and reads several variables at once through
 * FindVariableValue, which takes names joined by | and returns their values joined the same way.
 */
using System;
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
        [Fact]
        public void SetTakesALiteralAnotherVariableAndASystemVariableAndClearEmptiesTheSystemVariable()
        {
            // Cleared starts as x, so its empty result shows both that clearing returnvalue after
            // it held 42 left it empty and that the copy overwrote x.
            string task = WriteTask("task",
                Variable("Msg", "") + Variable("Other", "from other") + Variable("Copy", "") +
                Variable("Sys", "") + Variable("Cleared", "x"),
                SetStep("$Msg$", "hello"),
                SetStep("$Copy$", "$Other$"),
                SetStep("$returnvalue$", "42"),
                SetStep("$Sys$", "$returnvalue$"),
                Step(Constants.SE_Variable, "223166", "223240", "returnvalue"),
                SetStep("$Cleared$", "$returnvalue$"));

            ConcreteTaskExecutor executor = Play(task);

            Assert.Equal(string.Empty, executor.TaskErrorText);
            Assert.Equal("hello|from other|42|", executor.FindVariableValue("$Msg$|$Copy$|$Sys$|$Cleared$"));
        }

        [Fact]
        public void TextAroundReferencesResolvesAndArithmeticAndDateOffsetsAreWorkedOut()
        {
            // Empty also starts as x, so its empty result shows that an empty source is stored
            // rather than skipped.
            ConcreteTaskExecutor executor = Play(WriteTask("task",
                Variable("Other", "O") + Variable("Around", "") + Variable("Unknown", "") + Variable("Empty", "x") +
                Variable("Plain", "") + Variable("Token", "") + Variable("Offset", ""),
                SetStep("$Around$", "a $Other$ b"),
                SetStep("$Unknown$", "$nosuch$"),
                SetStep("$Empty$", string.Empty),
                SetStep("$Plain$", "7/2"),
                // 223804 to 223828 are the hidden tokens; a source still holding one of theirs
                // once resolved is stored as it is.
                SetStep("$Token$", "223804+1"),
                SetStep("$Offset$", "$Date$+1")));

            Assert.Equal(string.Empty, executor.TaskErrorText);
            // Expected in order: a reference resolves inside text, an unknown reference stays as
            // written, 7/2 is worked out as 3.5, and $Date$+1 gives tomorrow's short date.
            Assert.Equal("a O b|$nosuch$||3.5|223804+1|" + DateTime.Now.AddDays(1).ToShortDateString(),
                executor.FindVariableValue("$Around$|$Unknown$|$Empty$|$Plain$|$Token$|$Offset$"));
        }
    }
}
