using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Automation.Common;
using SystemCommands;
using Xunit;

namespace TA.Player.Tests.Steps
{
    /// <summary>
    /// Steps that open a window while the task plays on its own thread: the message dialog and
    /// the system command's countdown. The test finds the window and works it.
    /// </summary>
    [Collection("Engine")]
    public class DialogStepTests : TaskFiles
    {
        private ConcreteTaskExecutor played;

        private Thread Start(string task, Action<ConcreteTaskExecutor> prepare = null)
        {
            Thread play = new Thread(() => played = Play(task, prepare));
            play.Start();
            return play;
        }

        [Fact]
        public void TheMessageBoxShowsTitleAndMessageAndClosesAfterItsDuration()
        {
            Routines.PlayerType = Routines.PlayerTypes.Local;
            Thread play = Start(WriteTask("task", Variable("Msg", "Hello"),
                Step(Constants.SE_MessageDialog, "message", "260912", "$Msg$ there", "260930", "Title", "260948", "2")),
                executor => executor.HasSnap = true);

            MessageCommand box = WaitForWindow<MessageCommand>();
            string shown = (string)box.Invoke((Func<string>)(() => box.Text + "|" + box.Controls.Find("rtxtMessageContents", true)[0].Text));

            Assert.True(play.Join(15000));
            Assert.Equal("Title|Hello there", shown);
            Assert.Equal(string.Empty, played.TaskErrorText);
            // The snapshot asked for is the playback window's picture; this desktop has no such
            // window (the Win32 stand-in finds none), so there is no picture to save.
            Assert.False(Directory.Exists(PathOf(ApplicationConstants.SnapPointFolder)));
        }

        [Fact]
        public void TheCountdownRunsTheActionOnOkAndNothingOnCancelAndPlayGoesOn()
        {
            // Nothing on this machine answers to the Windows tools' names, so no action can act.
            string[] tools = { "shutdown.exe", "rundll32.exe" };
            Assert.DoesNotContain(Environment.GetEnvironmentVariable("PATH").Split(Path.PathSeparator).Concat(new[] { Environment.CurrentDirectory })
                .Where(Directory.Exists).SelectMany(Directory.GetFiles), file => tools.Contains(Path.GetFileName(file).ToLower()));
            string log = PathOf("run.log");
            Thread play = Start(WriteTask("task", string.Empty, Step(Constants.SE_WS, " Shutdown "), Step(Constants.SE_WS, "LOCK"),
                LogStep(log, "after", false)));

            FrmSystemCommand shutdown = WaitForWindow<FrmSystemCommand>();
            shutdown.Invoke((Action)(() => shutdown.CancelButton.PerformClick()));
            FrmSystemCommand lockNow = WaitForWindow(shutdown);
            lockNow.Invoke((Action)(() => ((IButtonControl)lockNow.Controls.Find("cmdOK", true)[0]).PerformClick()));

            Assert.True(play.Join(15000));
            Assert.Equal(string.Empty, played.TaskErrorText);
            Assert.True(File.Exists(log));
            // The lock tool is missing here: the step says so in the log.
            string playbackLog = File.ReadAllText(Log.LogFilePath);
            Assert.Contains("the system command lock failed", playbackLog);
            Assert.DoesNotContain("the system command shutdown failed", playbackLog);
        }

        [Fact]
        public void ShutDownRunsTheShutdownToolToShutDown()
        {
            // A SHUTDOWN.EXE of the test's own, first on the search path, writes down its arguments.
            File.WriteAllText(PathOf("SHUTDOWN.EXE"), "#!/bin/sh\necho \"$@\" >\"" + PathOf("arguments") + "\"\n");
            System.Diagnostics.Process.Start("chmod", "+x " + PathOf("SHUTDOWN.EXE")).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", folder + Path.PathSeparator + path);
            try
            {
                Thread play = Start(WriteTask("task", string.Empty, Step(Constants.SE_WS, "shutdown")));
                FrmSystemCommand shutdown = WaitForWindow<FrmSystemCommand>();
                shutdown.Invoke((Action)(() => ((IButtonControl)shutdown.Controls.Find("cmdOK", true)[0]).PerformClick()));
                Assert.True(play.Join(15000));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }

            Assert.Equal("-S -F -T 00", File.ReadAllText(PathOf("arguments")).Trim());
        }
    }
}
