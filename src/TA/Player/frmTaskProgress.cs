using System.Windows.Forms;
using TA.Player.Properties;

namespace TA.Player
{
    /// <summary>
    /// The player's small window: the launch notice at start, then the progress lines of the
    /// tasks being played.
    /// </summary>
    public class frmTaskProgress : Form
    {
        /// <summary>
        /// isLaunching: the window announces the player's start.
        /// </summary>
        public frmTaskProgress(bool isLaunching)
        {
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Width = 320;
            Height = isLaunching ? 60 : 160;
            AutoScroll = true;
        }

        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        /// <summary>
        /// Shows the window on top of the others without taking the focus.
        /// </summary>
        public static void ShowInactiveTopmost(Form frm)
        {
            frm.TopMost = true;
            frm.Show();
        }

        /// <summary>
        /// The launch notice of a player licensed for several tasks at once.
        /// </summary>
        public void SetMTPLoding()
        {
            Text = GlobalResources._LaunchingTestCenterAgent;
        }
    }
}
