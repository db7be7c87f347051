/*
 * Counts down once per second on a form timer, showing which system action is about to run, and
 * runs it when the count reaches zero or OK is clicked. The command name given at construction
 * drives both the message text and the SystemCommandPlayer method called. A run ends with
 * DialogResult.OK whether the action succeeded or not, with any failure written to the log; Cancel
 * stops the timer and closes with DialogResult.Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Automation.Common;
using TA.PlayerControls;

namespace SystemCommands
{
    /// <summary>
    /// The countdown before a system command: shows which action will run (shut down, restart,
    /// log off or lock) and the seconds left. At zero or on OK the action runs through
    /// SystemCommandPlayer and the form closes with OK; Cancel closes it without acting.
    /// </summary>
    internal class FrmSystemCommand : Form
    {
        #region Command names
        /// <summary>
        /// The system commands' names, as SystemCommandPlayer passes them (trimmed, lower case).
        /// </summary>
        internal const string ShutDownName = "shutdown";
        /// <summary>
        /// ShowCountdown and RunCommand compare against these exact strings; any other name is
        /// shown as "run &lt;name&gt;" and runs nothing.
        /// </summary>
        internal const string RestartName = "restart";
        internal const string LogOffName = "logoff";
        internal const string LockName = "lock";
        #endregion

        private readonly string _commandName;
        private int _secondsLeft;
        private IContainer components;
        private Timer timerCountdown;
        private AAPanel pnlMain;
        private AALabel lblMessage;
        private AACommandButton cmdOK;
        private AACommandButton cmdCancel;

        /// <summary>
        /// Starts the countdown for the named command.
        /// </summary>
        /// <param name="commandName">shutdown, restart, logoff or lock</param>
        /// <param name="seconds">Seconds before the command runs</param>
        public FrmSystemCommand(string commandName, int seconds)
        {
            // The controls must exist before ShowCountdown writes the label and the timer is
            // started.
            InitializeComponent();
            Icon = Routines.GetWindowIcon();
            _commandName = commandName;
            _secondsLeft = seconds;
            ShowCountdown();
            timerCountdown.Start();
        }

        private void ShowCountdown()
        {
            string action;
            switch (_commandName)
            {
                case ShutDownName: action = "shut down"; break;
                case RestartName: action = "restart"; break;
                case LogOffName: action = "log off"; break;
                case LockName: action = "lock"; break;
                default: action = "run " + _commandName; break;
            }
            lblMessage.Text = string.Format("The computer will {0} in {1} seconds.", action, _secondsLeft);
        }

        private void timerCountdown_Tick(object sender, EventArgs e)
        {
            // With 3 seconds the label reads 3, then 2 and 1 after the first two ticks, and the
            // third tick reaches 0 and runs the command; a start of 0 or 1 runs it on the first
            // tick.
            _secondsLeft--;
            if (_secondsLeft > 0)
            {
                ShowCountdown();
            }
            else
            {
                RunCommand();
            }
        }

        /// <summary>
        /// Runs the action; its error (the tool's error output, or why it could not start) is
        /// logged, since the form's caller waits only for it to close.
        /// </summary>
        private void RunCommand()
        {
            // Stopping first keeps a later tick from running the command a second time after OK
            // was clicked.
            timerCountdown.Stop();
            SystemCommandPlayer player = new SystemCommandPlayer();
            string error;
            try
            {
                switch (_commandName)
                {
                    case ShutDownName: error = player.ShutDownSystem(); break;
                    case RestartName: error = player.RunSecondaryTool(); break;
                    case LogOffName: error = player.RunTertiaryTool(); break;
                    case LockName: error = player.RunQuaternaryTool(); break;
                    // An unknown name gives an empty error, so nothing is logged.
                    default: error = string.Empty; break;
                }
            }
            catch (Exception ex)
            {
                // An exception becomes the error text, so the form still closes and the failure is
                // logged.
                error = ex.Message;
            }
            if (error.Length > 0)
            {
                Log.Write(Log.Modules.Player, Log.LogTypes.Error, "SystemCommands/FrmSystemCommand.cs RunCommand(): the system command " + _commandName + " failed.", error);
            }
            // The caller sees OK even when the action failed.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void cmdOK_OnButtonClick(object sender, EventArgs e)
        {
            RunCommand();
        }

        private void cmdCancel_OnButtonClick(object sender, EventArgs e)
        {
            timerCountdown.Stop();
            DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the countdown timer, so disposing it also frees the timer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            components = new Container();
            timerCountdown = new Timer(components);
            pnlMain = new AAPanel();
            lblMessage = new AALabel();
            cmdOK = new AACommandButton();
            cmdCancel = new AACommandButton();
            pnlMain.SuspendLayout();
            SuspendLayout();
            //
            // timerCountdown
            //
            timerCountdown.Interval = 1000;
            timerCountdown.Tick += new EventHandler(timerCountdown_Tick);
            //
            // pnlMain
            //
            pnlMain.BackColor = Color.FromArgb(210, 210, 190);
            pnlMain.Controls.Add(lblMessage);
            pnlMain.InnerPanelColor = Color.FromArgb(238, 238, 230);
            pnlMain.IsRoundedPanel = true;
            pnlMain.Location = new Point(7, 7);
            pnlMain.Name = "pnlMain";
            pnlMain.OuterBorderColor = Color.FromArgb(190, 190, 160);
            pnlMain.Size = new Size(300, 57);
            pnlMain.TabIndex = 0;
            pnlMain.XPosition = 3;
            pnlMain.YPosition = 3;
            //
            // lblMessage
            //
            lblMessage.BackColor = Color.FromArgb(238, 238, 230);
            lblMessage.DoNotChangeFont = true;
            lblMessage.Font = new Font("Microsoft Sans Serif", 8.25f);
            lblMessage.ForeColor = Color.Black;
            lblMessage.Location = new Point(15, 20);
            lblMessage.Name = "lblMessage";
            lblMessage.Size = new Size(270, 17);
            lblMessage.TabIndex = 0;
            //
            // cmdOK
            //
            cmdOK.BackColor = Color.FromArgb(210, 210, 190);
            cmdOK.ButtonText = "OK";
            cmdOK.Location = new Point(90, 70);
            cmdOK.MousePointer = AACommandButton.MouseSymbol.Hand;
            cmdOK.Name = "cmdOK";
            cmdOK.Size = new Size(65, 23);
            cmdOK.TabIndex = 1;
            cmdOK.UseVisualStyleBackColor = false;
            cmdOK.OnButtonClick += new EventHandler(cmdOK_OnButtonClick);
            //
            // cmdCancel
            //
            cmdCancel.BackColor = Color.FromArgb(210, 210, 190);
            cmdCancel.ButtonText = "Cancel";
            cmdCancel.Location = new Point(160, 70);
            cmdCancel.MousePointer = AACommandButton.MouseSymbol.Hand;
            cmdCancel.Name = "cmdCancel";
            cmdCancel.Size = new Size(65, 23);
            cmdCancel.TabIndex = 2;
            cmdCancel.UseVisualStyleBackColor = false;
            cmdCancel.OnButtonClick += new EventHandler(cmdCancel_OnButtonClick);
            //
            // FrmSystemCommand
            //
            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.FromArgb(210, 210, 190);
            CancelButton = cmdCancel;
            ClientSize = new Size(314, 100);
            Controls.Add(cmdCancel);
            Controls.Add(cmdOK);
            Controls.Add(pnlMain);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FrmSystemCommand";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "System Command";
            TopMost = true;
            pnlMain.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
