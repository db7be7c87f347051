/*
 * Locks a one-step task with a password, plays it and answers the login box it shows, once with a
 * wrong password and once with the right one.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TA.Player.Properties;
using TA.Player.Tests.Screens;
using TA.PlayerControls;
using Xunit;

namespace TA.Player.Tests.Rules
{
    /// <summary>
    /// A task with a password asks for it before it plays.
    /// </summary>
    [Collection("Engine")]
    public class LoginTests : RuleTasks
    {
        private readonly string log;
        private readonly string task;

        public LoginTests()
        {
            log = PathOf("run.log");
            task = WriteTask("locked", string.Empty, LogStep(log, "played"));
            // Inserting the Password element right after the opening Task tag locks the task file
            // that WriteTask wrote.
            File.WriteAllText(task, File.ReadAllText(task).Replace("<Task>", "<Task><Password>secret</Password>"));
        }

        /// <summary>
        /// Plays the task and answers its login box with the password.
        /// </summary>
        private ConcreteTaskExecutor PlayWithPassword(string password)
        {
            // The task plays on its own thread, so the test can wait for the login box and answer
            // it while the task waits.
            WrapObject wrapped = Wrap(task);
            wrapped.TaskThread.Start();
            frmLoginBox box = WaitForWindow<frmLoginBox>();
            // The text box and the accept button are used on the box's UI thread through Invoke.
            box.Invoke((Action)(() =>
            {
                ScreenRunner.Find<AATextBox>(box).Text = password;
                box.AcceptButton.PerformClick();
            }));
            // Waits at most 20 s for the task thread to end after the box has been answered.
            Assert.True(wrapped.TaskThread.Join(20000));
            return wrapped.TaskObject;
        }

        [Fact]
        public void TheRightPasswordPlaysTheTaskAndAWrongOneDoesNot()
        {
            ConcreteTaskExecutor refused = PlayWithPassword("guess");
            Assert.Equal(GlobalResources.PlayerUserLoginBoxSubmitFailed, refused.TaskErrorText);
            // No log file shows that the refused task never reached its step.
            Assert.False(File.Exists(log));

            // The same task file is played again. The log is first written here, so it holds
            // exactly one line.
            ConcreteTaskExecutor played = PlayWithPassword("secret");
            Assert.Equal(string.Empty, played.TaskErrorText);
            Assert.Equal(new[] { "played" }, File.ReadAllLines(log));
        }
    }
}
