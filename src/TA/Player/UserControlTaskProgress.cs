using System;
using System.Windows.Forms;

namespace TA.Player
{
    /// <summary>
    /// One task's line in the task manager's window: its name, status and the pause/resume and
    /// stop buttons.
    /// </summary>
    public class UserControlTaskProgress : UserControl
    {
        public Button btnPauseResume;
        public Button btnStop;
        private Label lblName;
        private Label lblStatus;
        private string taskAction;

        public UserControlTaskProgress()
        {
            lblName = new Label();
            lblName.AutoSize = true;
            lblName.Dock = DockStyle.Left;
            lblStatus = new Label();
            lblStatus.Dock = DockStyle.Fill;
            btnPauseResume = new Button();
            btnPauseResume.Text = "Pause";
            btnPauseResume.Dock = DockStyle.Right;
            btnStop = new Button();
            btnStop.Text = "Stop";
            btnStop.Dock = DockStyle.Right;
            Controls.Add(lblStatus);
            Controls.Add(btnPauseResume);
            Controls.Add(btnStop);
            Controls.Add(lblName);
            Dock = DockStyle.Top;
            Height = 30;
        }

        /// <summary>
        /// The control's text is the task's name, shown before its status.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            lblName.Text = Text;
        }

        /// <summary>
        /// The move the task manager has asked of the task, such as Suspending.
        /// </summary>
        public string TaskAction
        {
            get { return taskAction; }
            set { taskAction = value; }
        }

        /// <summary>
        /// The status shown beside the task's name.
        /// </summary>
        public string TaskStatus
        {
            get { return lblStatus.Text; }
            set { lblStatus.Text = value; }
        }
    }
}
