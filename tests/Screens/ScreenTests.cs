/*
 * Opens each player dialog modally through ScreenRunner.Show, which runs the test's action on a
 * timer once the form is shown and closes every open window when the time limit ends, then checks
 * the DialogResult or the values the dialog leaves behind. Controls are reached by name with
 * Controls.Find, or by type with ScreenRunner.Find, which returns the first match in a depth-first
 * walk of the control tree. The error-box test cannot hand a form to ShowDialog, because
 * ShowTimedMessage opens its own box, so it polls Application.OpenForms with its own timer.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using App.MessageDialogs;
using Automation.Common;
using Automation.Core.TaskModel;
using SystemCommands;
using TA.PlayerControls;
using Xunit;

namespace TA.Player.Tests.Screens
{
    public class ScreenTests
    {
        [Fact]
        public void StopRunSuiteAnswersYesToStopAndAbortToDontStop()
        {
            using (FrmStopRunSuite form = new FrmStopRunSuite())
            {
                // Find searches all children and returns an array, so a missing control name fails
                // here with an index error rather than further on.
                Button stop = (Button)form.Controls.Find("m_CmdYes", true)[0];
                // ShowDialog returns the DialogResult that the button's click sets. A click that
                // did not close the form would leave the 15 s limit timer to close it, which gives
                // Cancel and fails the check.
                Assert.Equal(DialogResult.Yes, ScreenRunner.Show(form, stop.PerformClick));
            }
            // A fresh form is built for the second answer because the using block disposes the
            // first one.
            using (FrmStopRunSuite form = new FrmStopRunSuite())
            {
                Button dontStop = (Button)form.Controls.Find("m_CmdNotNow", true)[0];
                Assert.Equal(DialogResult.Abort, ScreenRunner.Show(form, dontStop.PerformClick));
            }
        }

        [Fact]
        public void LoginBoxOpensAProtectedTaskWithItsPasswordAndHandsBackTheRefusalOfAnother()
        {
            // The folder name is fixed, so CreateDirectory finds it already there on later runs,
            // and both WriteAllText calls overwrite the files from the last run.
            string folder = Path.Combine(Path.GetTempPath(), "ta-screens-login");
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, "locked.tsk");
            File.WriteAllText(path, "<Task><Password>secret</Password></Task>");
            // ChangeExtension puts the properties file beside the task under the same base name,
            // here locked.td.
            File.WriteAllText(Path.ChangeExtension(path, ".td"), "<Properties />");
            Task locked = new Task(path, string.Empty, TaskTypes.Process, TaskOpenModes.AllForRun);
            // This precondition makes sure that a later failure points at the login box and not at
            // the task file.
            Assert.True(locked.IsPasswordRequired(PasswordOptions.Objects));

            // The retry on a wrong password compares with a hidden string, so under the stand-in
            // the box closes with OK and the caller sees the refusal in LastErrorMessage.
            foreach (string password in new[] { "secret", "guess" })
            {
                // Each password gets a new box; FilePath is set by the initializer after the
                // constructor has run.
                using (frmLoginBox box = new frmLoginBox(locked) { FilePath = path })
                {
                    // The password goes into the first AATextBox found in the depth-first walk.
                    ScreenRunner.Find<AATextBox>(box).Text = password;
                    Assert.Equal(DialogResult.OK, ScreenRunner.Show(box, box.AcceptButton.PerformClick));
                    // For "secret" the expected value is false, so LastErrorMessage must be empty;
                    // for "guess" it is true, so a message must be there. The test reads box.Task,
                    // the task the box hands back.
                    Assert.Equal(password == "guess", box.Task.LastErrorMessage.Length > 0);
                }
            }

            // An empty password is refused with a message and the box stays open for Cancel.
            using (frmLoginBox box = new frmLoginBox(locked) { FilePath = path })
            {
                bool stayedOpen = false;
                DialogResult result = ScreenRunner.Show(box, () =>
                {
                    // A message shown modally from the click keeps PerformClick from returning
                    // until that message closes, so the timer that closes every window but the box
                    // is started before the click.
                    ScreenRunner.CloseOthersSoon(box);
                    box.AcceptButton.PerformClick();
                    // Visible is read after the refusal's message has been closed and before
                    // Cancel, which records that OK alone did not close the box.
                    stayedOpen = box.Visible;
                    box.CancelButton.PerformClick();
                });
                Assert.True(stayedOpen);
                Assert.Equal(DialogResult.Cancel, result);
                // After Cancel the box still holds the very task object it was given.
                Assert.Same(locked, box.Task);
            }
        }

        [Fact]
        public void YesNoReturnsTheCheckedCaptionOnOkAndTheDefaultWhenClosed()
        {
            using (frmYesNo form = new frmYesNo("Question", "Go on?", false))
            {
                ScreenRunner.Show(form, () =>
                {
                    ((RadioButton)ScreenRunner.Find<AARadioButton>(form).Controls[0]).PerformClick();
                    // The first AACommandButton in the tree is the one clicked to accept the
                    // checked choice.
                    ScreenRunner.Find<AACommandButton>(form).PerformClick();
                });
                // After the click, ReturnChoice holds the checked option's caption string.
                Assert.Equal("14694", form.ReturnChoice);
            }
            using (frmYesNo form = new frmYesNo("Question", "Go on?", false))
            {
                // Closing the form without a click tests what ReturnChoice holds when no choice
                // was accepted.
                ScreenRunner.Show(form, form.Close);
                Assert.Equal("14686", form.ReturnChoice);
            }
        }

        [Fact]
        public void MessageBoxClosesItselfWhenItsDurationEnds()
        {
            Stopwatch watch = Stopwatch.StartNew();
            // The 1 is taken as the box's duration. The lower bound of 900 ms shows that the box
            // stayed open past the 300 ms step, whose action here does nothing.
            using (MessageCommand box = new MessageCommand("Title", "Message", 1, false, false, false, string.Empty, 0))
            {
                ScreenRunner.Show(box, () => { });
                Assert.InRange(watch.ElapsedMilliseconds, 900, 20000);
            }
        }

        [Fact]
        public void TheErrorBoxShowsTheTasksTipAndItsHelpLink()
        {
            // As the executor shows a failed step: the tip as caption, the help index as priority.
            MessageDialogCommand error = new MessageDialogCommand("Step 1 failed", false);
            error.SetCaption("Check the window's title.");
            error.SetPriority(5571);
            string seen = null;
            // The assert after the call needs seen to be set, so the test relies on
            // ShowTimedMessage not returning until its box closes. The look timer, started first,
            // ticks inside that box's message loop.
            using (Timer look = new Timer { Interval = 300 })
            {
                look.Tick += (s, e) =>
                {
                    // Until the box exists and is visible, each tick finds nothing and waits for
                    // the next one.
                    MessageCommand box = Application.OpenForms.OfType<MessageCommand>().FirstOrDefault();
                    if (box != null && box.Visible)
                    {
                        // The timer stops before the reads so that no later tick looks at a box
                        // that is closing.
                        look.Stop();
                        // Three fields are joined with spaces: whether the tips panel is visible,
                        // the tip text, and whether the help label is visible.
                        seen = box.Controls.Find("pnltips", true)[0].Visible + " " + box.Controls.Find("rtbsmarttip", true)[0].Text + " " + box.Controls.Find("lblHelp", true)[0].Visible;
                        // Closing the box lets ShowTimedMessage return to the test.
                        box.Close();
                    }
                };
                look.Start();
                error.ShowTimedMessage(false, false);
            }

            Assert.Equal("True Check the window's title. True", seen);
        }

        [Fact]
        public void ATaskManagerLineShowsTheTasksNameBesideItsStatus()
        {
            using (frmTaskProgress form = new frmTaskProgress(false))
            {
                // As the task manager fills a queued task's line.
                UserControlTaskProgress line = new UserControlTaskProgress { Text = "nightly", TaskStatus = "Running" };
                // The line is added to the form so that it is created and laid out when the form
                // is shown.
                form.Controls.Add(line);
                string[] shown = null;
                ScreenRunner.Show(form, () =>
                {
                    // Only labels that are visible and have a width count, in control-tree order,
                    // so the status label is expected before the name label.
                    shown = ScreenRunner.All(line).OfType<Label>().Where(label => label.Visible && label.Width > 0).Select(label => label.Text).ToArray();
                    form.Close();
                });
                Assert.Equal(new[] { "Running", "nightly" }, shown);
            }
        }

        [Fact]
        public void SystemCommandRunsItsActionAtZeroAndNothingOnCancel()
        {
            // Lock, whose Windows tool this machine lacks: the countdown ends, the action fails
            // and says why in the log.
            using (FrmSystemCommand form = new FrmSystemCommand(FrmSystemCommand.LockName, 1))
            {
                // With a countdown of 1 and an empty action, only the countdown can end the
                // dialog, and it closes with OK.
                Assert.Equal(DialogResult.OK, ScreenRunner.Show(form, () => { }));
                Assert.Contains("the system command lock failed", File.ReadAllText(Log.LogFilePath));
            }
            // A countdown of 30 cannot run out before the Cancel click that comes at the 300 ms
            // step, so only Cancel can close this dialog.
            using (FrmSystemCommand form = new FrmSystemCommand(FrmSystemCommand.ShutDownName, 30))
            {
                Assert.Equal(DialogResult.Cancel, ScreenRunner.Show(form, form.CancelButton.PerformClick));
            }
        }

        [Fact]
        public void BrowseFolderGivesNoPathOnCancel()
        {
            using (frmBrowseFolder form = new frmBrowseFolder())
            {
                bool stayedOpen = false;
                DialogResult result = ScreenRunner.Show(form, () =>
                {
                    // A real path is put in the browse control so that OK is not refused for a
                    // blank selection.
                    ScreenRunner.Find<AABrowseControl>(form).SelectedPath = Path.GetTempPath();
                    // OK is checked behind a hidden stage, which the stand-in never validates.
                    ((Button)form.Controls.Find("135518", true)[0]).PerformClick();
                    // This records that the OK click left the form open.
                    stayedOpen = form.Visible;
                    ((Button)form.Controls.Find("135362", true)[0]).PerformClick();
                });
                Assert.True(stayedOpen);
                Assert.Equal(DialogResult.Cancel, result);
                // After Cancel no folder path is handed back, even though one was selected.
                Assert.Null(form.ReturnFolderPath);
            }
        }
    }
}
