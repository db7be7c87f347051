/*
 * Plays window and mouse-wheel steps on a host with no windows and checks the error text each
 * leaves and Program.ExitCode. Resize and Scroll build step XML from attribute name and value
 * pairs through the inherited Step helper. In the tasks played here window identifier 1 names the
 * Untitled - Notepad window, so a window step that passes its own checks ends in NotepadNotFound,
 * while an identifier the task lacks gives the same message without a title. Input checks run
 * before any window or wheel is touched, so bad values show up as their own messages.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using Automation.Common;
using TA.Player.Properties;
using TA.Recorder.Standard;
using Xunit;

namespace TA.Player.Tests.HostSteps
{
    /// <summary>
    /// The window and mouse-wheel steps played in a task on this machine's Win32 stand-in, which
    /// has no windows.
    /// </summary>
    [Collection("Engine")]
    public class WindowAndMouseStepTests : TaskFiles
    {
        /// <summary>
        /// The message a step on window 1 gives when the window is sought and not found: its title
        /// framed by the two error constants.
        /// </summary>
        private const string NotepadNotFound = Constants.ERR_WIN_NOT_FOUND + "Untitled - Notepad" + Constants.ERR_WINDOW_NOT_FOUND;

        private static string Resize(string x, string y, string height, string width)
        {
            // Coordinates are passed as raw strings so the step's own format check sees them
            // exactly as written.
            return Step(Constants.SE_Window, CommonConstants.RESIZEWINDOW, CommonConstants.WINDOW_IDENTIFIER, "1",
                CommonConstants.X_COORDINATE, x, CommonConstants.Y_COORDINATE, y, CommonConstants.WINDOW_HEIGHT, height, CommonConstants.WINDOW_WIDTH, width);
        }

        private static string Scroll(string macro, string delay, string iterations)
        {
            // Macro is either empty or a serialized List<MouseEvent>; delay and iterations stay
            // strings so the step's validation sees them as written.
            return Step(Constants.SE_FlowControl, MousewheelXml.MouseScroll.ToString(), MousewheelXml.MouseWheels.ToString(), macro,
                MousewheelXml.Delay.ToString(), delay, MousewheelXml.Scroll.ToString(), "1", MousewheelXml.Iterations.ToString(), iterations);
        }

        [Fact]
        public void AWindowStepReportsItsWindowNotFound()
        {
            ConcreteTaskExecutor executor = PlayTask(null, Step(Constants.SE_Window, CommonConstants.MINIMIZEWINDOW, CommonConstants.WINDOW_IDENTIFIER, "1"));

            Assert.Equal(NotepadNotFound, executor.TaskErrorText);
            Assert.Equal(1, Program.ExitCode);
        }

        [Fact]
        public void AStepNamingAWindowTheTaskDoesNotHoldReportsItNotFound()
        {
            ConcreteTaskExecutor executor = PlayTask(null, Step(Constants.SE_Window, CommonConstants.MINIMIZEWINDOW, CommonConstants.WINDOW_IDENTIFIER, "7"));

            Assert.Equal(Constants.ERR_WIN_NOT_FOUND + Constants.ERR_WINDOW_NOT_FOUND, executor.TaskErrorText);
        }

        [Fact]
        public void TheAllWindowsActionGoesThroughTheRunningProcessesWindows()
        {
            // No process here has a window handle, so nothing is restored and the step passes.
            ConcreteTaskExecutor executor = PlayTask(null, Step(Constants.SE_Window, CommonConstants.CALLEXCECUTABLE, CommonConstants.WINDOW_IDENTIFIER, GlobalResources.Host_Disk));

            Assert.Equal(string.Empty, executor.TaskErrorText);
            Assert.Equal(0, Program.ExitCode);
        }

        [Theory]
        [InlineData("12345", "0", "600", "800")]
        [InlineData("100", "", "600", "800")]
        [InlineData("100", "50", "60.5", "800")]
        [InlineData("100", "50", "600", "+-800")]
        public void ResizingWithACoordinateOutOfFormIsRefusedBeforeAnyWindowIsSought(string x, string y, string height, string width)
        {
            // Each row has one value out of form: a five-digit X, an empty Y, a decimal height or
            // a width with two signs; the check comes before any window lookup, so the error is
            // InvalidCoordinate, not NotepadNotFound.
            Assert.Equal(GlobalResources.InvalidCoordinate, PlayTask(null, Resize(x, y, height, width)).TaskErrorText);
        }

        [Fact]
        public void ResizingWithSignedOrPaddedCoordinatesGoesOnToSeekTheWindow()
        {
            // One leading sign and leading zeros pass the format check, so the step reaches the
            // window lookup and fails only there.
            Assert.Equal(NotepadNotFound, PlayTask(null, Resize("+120", "-5", "0042", "9999")).TaskErrorText);
        }

        [Fact]
        public void AMouseWheelStepScrollsAndReportsNoError()
        {
            // The wheel's host takes the input and gives no answer.
            ConcreteTaskExecutor executor = PlayTask(null, Scroll("", "10", "2"));

            Assert.Equal(string.Empty, executor.TaskErrorText);
            Assert.Equal(0, Program.ExitCode);
        }

        [Theory]
        [InlineData("-100", "2", "Delay value is not valid")]
        [InlineData("$Msg$", "2", "Delay value is not valid")]
        [InlineData("100", "2a", "Number of iterations is not valid")]
        public void MouseWheelDelayAndIterationsMustBeWholeNumbersAfterVariablesAreResolved(string delay, string iterations, string error)
        {
            // VariableStep runs first so $Msg$ is replaced before the check; its value hello is no
            // whole number, and neither is -100.
            Assert.Equal(error, PlayTask(null, VariableStep, Scroll("", delay, iterations)).TaskErrorText);
        }

        [Fact]
        public void ADelayOfDigitsAndSpacesThatIsNoNumberIsTheStepsError()
        {
            // "1 0" passes the digits-and-spaces check; reading it as a number fails.
            Assert.Equal(Assert.Throws<FormatException>(() => Convert.ToInt32("1 0")).Message, PlayTask(null, Scroll("", "1 0", "2")).TaskErrorText);
        }

        [Theory]
        [InlineData("0", 3000, 15000)]
        [InlineData("2", 0, 2500)]
        public void AMacroReplaysItsEventsAfterTheirRecordedWaitsUnlessPlayedFastest(string speed, int atLeast, int below)
        {
            // Two wheel turns recorded 1.5 s apart each; the step's own delay (20 s) is not used.
            List<MouseEvent> macro = new List<MouseEvent>();
            for (int i = 0; i < 2; i++)
            {
                MouseEvent wheel = new MouseEvent { MacroEventType = MacroEventType.MouseWheel, TimeSinceLastEvent = 1500 };
                wheel.MouseData.Delta = 120;
                macro.Add(wheel);
            }
            StringWriter xml = new StringWriter();
            // The macro is handed over in the form the step reads back: the XML of a
            // List<MouseEvent>.
            new XmlSerializer(typeof(List<MouseEvent>)).Serialize(xml, macro);

            Stopwatch watch = Stopwatch.StartNew();
            // ReplaySpeedType 0 waits out each 1500 ms gap, at least 3000 ms for two events; 2
            // skips the waits and stays under 2500 ms. Both upper bounds show the step's delay of
            // 20000 is not applied.
            ConcreteTaskExecutor executor = PlayTask("<RepeatBrowsers>0</RepeatBrowsers><ReplaySpeedType>" + speed + "</ReplaySpeedType>", Scroll(xml.ToString(), "20000", "1"));
            watch.Stop();

            Assert.Equal(string.Empty, executor.TaskErrorText);
            Assert.InRange(watch.ElapsedMilliseconds, atLeast, below);
        }
    }
}
