/*
 * Plays web steps and drives BrowserPlayer directly on a machine where no browser is registered
 * and no extension answers, so each path ends in the error it reports. WebStep serializes an
 * AAHtmlControl and embeds it, XML-escaped, as the EventData of a web player command, which
 * PlayTask or ResolveCommand then plays. The nested Browser subclass lets a test choose the
 * executable name the player looks for and exposes the protected URL qualifier.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using Automation.Common;
using TA.EditorX.UI.WebAutomation.CommonFiles;
using Xunit;

namespace TA.Player.Tests.HostSteps
{
    /// <summary>
    /// The web step and the browser player it hands its recorded action to. This machine has no
    /// registered browser and no browser extension.
    /// </summary>
    [Collection("Engine")]
    public class BrowserStepTests : TaskFiles
    {
        /// <summary>
        /// A browser player of a browser whose executable is the given process name.
        /// </summary>
        private class Browser : BrowserPlayer
        {
            /// <summary>
            /// Name and extension name are the values the expected error messages quote;
            /// BrowserExeName decides which running process, if any, counts as the browser.
            /// </summary>
            public Browser(string exeName)
            {
                BrowserExeName = exeName;
                BrowserName = "Probe";
                BrowserExtName = "probe extension";
                WebEventWatchOfIEPlayer = new WebPlayerEventWatcher();
            }

            public string FullyQualified(string url)
            {
                return GetFullyQualifiedUri(url);
            }
        }

        private static string WebStep(WebAutomationHTMLCommands command)
        {
            // Escape is needed because the serialized control is itself XML and would otherwise be
            // parsed as child elements of EventData.
            string control = new SerializeDeserialize().SerializeHTMLObject(new AAHtmlControl { CommandIndex = (int)command, PageURL = "127.0.0.1/start" });
            return "<Command Group=\"" + Constants.SE_WebPlayerStep + "\" Name=\"web\" Disabled=\"false\" AllowSnap=\"false\" ProductType=\"\"><EventData>" +
                System.Security.SecurityElement.Escape(control) + "</EventData></Command>";
        }

        [Theory]
        [InlineData(Routines.BrowserType.Internet_Explorer, "The browser Internet Explorer was not found.")]
        [InlineData(Routines.BrowserType.None, "The browser Internet Explorer was not found.")]
        [InlineData(Routines.BrowserType.Chrome, "The extension Google Chrome extension of the browser Google Chrome was not found.")]
        public void AnOpenBrowserStepReportsTheBrowserOfTheTaskNotOpened(Routines.BrowserType browser, string error)
        {
            // RepeatBrowsers in the task's settings selects the browser; None ends in the Internet
            // Explorer message, as its expected error shows.
            ConcreteTaskExecutor executor = PlayTask("<RepeatBrowsers>" + (int)browser + "</RepeatBrowsers>", WebStep(WebAutomationHTMLCommands.OpenBrowser));

            Assert.Equal(error, executor.TaskErrorText);
            Assert.Equal(1, Program.ExitCode);
            Assert.Empty(Process.GetProcessesByName("iexplore"));
            Assert.Empty(Process.GetProcessesByName("chrome"));
            // The run's web player leaves the pool with the run.
            Assert.False(executor.GObjPool.ContainsKey<WebPlayer>(Routines.ObjectName.PlayerObject.ToString()));
        }

        [Fact]
        public void TheWebStepsOfARunShareOnePlayerSoACloseStepClosesTheBrowserAnEarlierStepTracked()
        {
            // Steps are resolved and played one by one instead of through PlayTask so the same
            // executor, and the player it keeps between steps, can be inspected after each step.
            ConcreteTaskExecutor executor = new ConcreteTaskExecutor();
            executor.MyTask = new Automation.Core.TaskModel.Task(WriteTask("web", string.Empty, WebStep(WebAutomationHTMLCommands.OpenBrowser),
                WebStep(WebAutomationHTMLCommands.CloseBrowser)), Automation.Core.TaskModel.TaskTypes.Task);
            MethodInfo resolve = typeof(ConcreteTaskExecutor).GetMethod("ResolveCommand", BindingFlags.NonPublic | BindingFlags.Instance);
            Func<int, PlayCommand> play = index =>
            {
                // As the play loop resolves and plays a step.
                object[] arguments = { null, executor.MyTask.Commands[index], null };
                PlayCommand step = (PlayCommand)resolve.Invoke(executor, arguments);
                step.SetTask(executor);
                step.ReadAndPlayCommand(executor.MyTask.Commands[index]);
                return step;
            };

            PlayCommand open = play(0);
            // browserCommand is a private field of WebPlayer, read by reflection to reach the
            // BrowserPlayer the open step created.
            BrowserPlayer player = ((IEAutomation.IEPlayerCommand)typeof(WebPlayer).GetField("browserCommand", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(open)).Player;
            // No browser opens here: this entry stands for the window the open step tracks.
            player.ArrBrowserPlayer.Add("4242-1", player);

            // The close step resolves to the same object as the open step, and playing it empties
            // ArrBrowserPlayer, removing the entry added above.
            Assert.Same(open, play(1));
            Assert.Empty(player.ArrBrowserPlayer);
        }

        [Fact]
        public void ABrowserThatIsNotRunningIsStartedFromItsRegisteredPathAndNoneIsRegisteredHere()
        {
            // A process name that nothing runs makes the player look for the browser's registered
            // path, which is absent, so retVal carries BrowserNotFound and HelpIndex is not the
            // 5571 the extension error sets in the next test.
            Browser player = new Browser("no-such-browser") { CmdTask = new ConcreteTaskExecutor() };

            player.RunCommand(new AAHtmlControl { CommandIndex = (int)WebAutomationHTMLCommands.OpenBrowser, PageURL = "127.0.0.1" });

            Assert.Equal(CommonMethods.GetErrorMessage(CommonMethods.ErrorCode.BrowserNotFound, "Probe", "probe extension"), player.retVal);
            Assert.NotEqual(5571, player.CmdTask.HelpIndex);
        }

        [Fact]
        public void ARunningBrowserIsAskedForItsWindowThroughTheExtension()
        {
            // This test's own process stands for the running browser; the extension is absent.
            Browser player = new Browser(Process.GetCurrentProcess().ProcessName) { CmdTask = new ConcreteTaskExecutor() };

            // Naming the current process makes the browser count as running; IsURLChecked with an
            // existing-page URL sends the request through the extension, whose absence gives
            // ExtentionNotFound, HelpIndex 5571 and no tracked window.
            player.RunCommand(new AAHtmlControl { CommandIndex = (int)WebAutomationHTMLCommands.OpenBrowser, PageURL = "127.0.0.1", IsURLChecked = true, PageURLForOpenExisting = "127.0.0.1/x" });

            Assert.Equal(CommonMethods.GetErrorMessage(CommonMethods.ErrorCode.ExtentionNotFound, "Probe", "probe extension"), player.retVal);
            Assert.Equal(5571, player.CmdTask.HelpIndex);
            Assert.Empty(player.ArrBrowserPlayer);
        }

        [Theory]
        [InlineData("127.0.0.1/page", "http://127.0.0.1/page")]
        [InlineData("http://127.0.0.1", "http://127.0.0.1")]
        [InlineData("https://127.0.0.1", "https://127.0.0.1")]
        public void AnAddressWithoutItsSchemeGetsHttp(string url, string expected)
        {
            Assert.Equal(expected, new Browser("none").FullyQualified(url));
        }
    }
}
