/*
 * Shows a fixed dialog with a message, a two-option radio group and an OK button, then hands the
 * selection back to the caller through ReturnChoice. The caption and the snap flag are kept in
 * fields by the constructor and applied later: the Load handler sets the title and the FormClosing
 * handler optionally captures the active window into ReturnImg. The designer defaults already
 * select one option, so a choice exists even if the user closes the form without pressing OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TA.Player;
using Automation;
using Automation.Common;
using System.ComponentModel;
using TA.PlayerControls;
using Payload.Core;

namespace TA.Player
{
    /// <summary>
    /// This is the form for the yes/no input form
    /// </summary>
    public class frmYesNo : Form
    {
        /// <summary>
        /// Applied as the window title on Load, replacing the title set in InitializeComponent.
        /// </summary>
        private readonly string _DialogCaption;
        /// <summary>
        /// When false, which the plain constructor leaves, no capture is taken and ReturnImg stays
        /// null.
        /// </summary>
        private readonly bool _LoggingSnap;
        private IContainer components;
        private AAPanel aaPanel2;
        private PictureBox pbIcon;
        private AALabel lblText;
        private AALabel lblMessage;
        private AARadioButton rdoYesNo;
        private AACommandButton cmdOk;
        private AALineControl aaLineControl1;

        /// <summary>
        /// Indicates the user's choice
        /// </summary>
        public string ReturnChoice { get; set; }

        /// <summary>
        /// Image returned from the snap
        /// </summary>
        public Image ReturnImg { get; set; }

        /// <summary>
        /// Plain constructor
        /// </summary>
        public frmYesNo()
        {
            // An empty caption here means Load clears the designer title.
            _DialogCaption = string.Empty;
            InitializeComponent();
        }

        /// <summary>
        /// Pramatrised constructor
        /// </summary>
        /// <param name="caption">Dialog caption to display</param>
        /// <param name="message">The text to display in the dialog</param>
        /// <param name="hasSnap">Is snao needed</param>
        public frmYesNo(string caption, string message, bool hasSnap)
        {
            _DialogCaption = string.Empty;
            InitializeComponent();
            // A readonly field may be assigned more than once inside a constructor, so this
            // overwrites the empty value set above.
            _DialogCaption = caption;
            _LoggingSnap = hasSnap;
            // Seeds the result with the radio group's default selection, so closing the form
            // without clicking OK still returns a value.
            ReturnChoice = rdoYesNo.SelectedValue;
            lblMessage.Text = message;
            // Calling both Focus and Select makes OK the initial active control, so Enter can
            // confirm at once.
            cmdOk.Focus();
            cmdOk.Select();
        }

        /// <summary>
        /// Called when the OK button is clicked
        /// </summary>
        /// <param name="a">An object reference provided by the system</param>
        /// <param name="b">An eventargs object provided by the system</param>
        private void cmdOk_OnButtonClick(object a, EventArgs b)
        {
            // Reads the selection at click time, replacing the default seeded in the constructor.
            ReturnChoice = rdoYesNo.SelectedValue;
            Close();
        }

        /// <summary>
        /// Called when the form is loaded
        /// </summary>
        /// <param name="sender">An object reference provided by the system</param>
        /// <param name="e">An eventargs object provided by the system</param>
        private void frmYesNo_Load(object sender, EventArgs e)
        {
            Text = _DialogCaption;
            Icon = Routines.GetWindowIcon();
        }

        /// <summary>
        /// Called when this form is close
        /// </summary>
        /// <param name="sender">An object reference provided by the system</param>
        /// <param name="e">A FormClosingEventArgs object provided by the system</param>
        private void frmYesNo_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs while the dialog is still on screen, so the active window of this thread can be
            // captured before it disappears.
            if (_LoggingSnap)
            {
                SnapImage s = new SnapImage();
                IntPtr handle = NativeMethods.GetActiveWindow();
                ReturnImg = s.CaptureWindow(handle);
            }
        }

        /// <summary>
        /// Called when the form becomes active for showing
        /// </summary>
        /// <param name="sender">An object reference provided by the system</param>
        /// <param name="e">An eventargs object provided by the system</param>
        private void frmYesNo_Activated(object sender, EventArgs e)
        {
            // Runs on every activation, pushing this form's handle to the front again.
            AvatarRuns.WindowActivator h = new AvatarRuns.WindowActivator();
            h.SetActiveWindow(Handle);
        }

        /// <summary>
        /// Releases the resources used by the form
        /// </summary>
        /// <param name="disposing">True when managed resources should be released</param>
        protected override void Dispose(bool disposing)
        {
            // Only the managed components are released here; the base call handles the window
            // itself.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the controls of the form
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmYesNo));
            aaPanel2 = new AAPanel();
            lblText = new AALabel();
            lblMessage = new AALabel();
            pbIcon = new PictureBox();
            rdoYesNo = new AARadioButton();
            aaLineControl1 = new AALineControl();
            cmdOk = new AACommandButton();
            aaPanel2.SuspendLayout();
            ((ISupportInitialize)pbIcon).BeginInit();
            SuspendLayout();
            //
            // aaPanel2
            //
            aaPanel2.BackColor = Color.FromArgb(210, 210, 190);
            aaPanel2.Controls.Add(aaLineControl1);
            aaPanel2.Controls.Add(rdoYesNo);
            aaPanel2.Controls.Add(pbIcon);
            aaPanel2.Controls.Add(lblMessage);
            aaPanel2.Controls.Add(lblText);
            aaPanel2.InnerPanelColor = Color.FromArgb(238, 238, 230);
            aaPanel2.IsRoundedPanel = true;
            aaPanel2.Location = new Point(3, 3);
            aaPanel2.Name = PayloadLoader.LoadConfigString(14454);
            aaPanel2.OuterBorderColor = Color.FromArgb(190, 190, 160);
            aaPanel2.Size = new Size(366, 103);
            aaPanel2.TabIndex = 1;
            aaPanel2.XPosition = 3;
            aaPanel2.YPosition = 3;
            //
            // lblText
            //
            lblText.AutoSize = true;
            lblText.BackColor = Color.FromArgb(238, 238, 230);
            lblText.DoNotChangeFont = false;
            lblText.Font = new Font(PayloadLoader.LoadConfigString(14476), 8f, FontStyle.Bold);
            lblText.ForeColor = Color.Black;
            lblText.Location = new Point(71, 48);
            lblText.Name = PayloadLoader.LoadConfigString(14490);
            lblText.Size = new Size(80, 14);
            lblText.TabIndex = 2;
            lblText.Text = PayloadLoader.LoadConfigString(14510);
            //
            // lblMessage
            //
            lblMessage.BackColor = Color.FromArgb(238, 238, 230);
            lblMessage.DoNotChangeFont = false;
            lblMessage.Font = new Font(PayloadLoader.LoadConfigString(14540), 8f);
            lblMessage.ForeColor = Color.Black;
            lblMessage.Location = new Point(69, 12);
            lblMessage.Name = PayloadLoader.LoadConfigString(14554);
            lblMessage.Size = new Size(274, 36);
            lblMessage.TabIndex = 38;
            lblMessage.Text = PayloadLoader.LoadConfigString(14578);
            //
            // pbIcon
            //
            pbIcon.BackColor = Color.FromArgb(238, 238, 230);
            pbIcon.BackgroundImageLayout = ImageLayout.None;
            pbIcon.Image = TA.Player.Properties.Resources.questionmark;
            pbIcon.InitialImage = TA.Player.Properties.Resources.questionmark;
            pbIcon.Location = new Point(13, 12);
            pbIcon.Name = PayloadLoader.LoadConfigString(14596);
            pbIcon.Size = new Size(36, 35);
            pbIcon.TabIndex = 39;
            pbIcon.TabStop = false;
            //
            // rdoYesNo
            //
            rdoYesNo.BackColor = Color.FromArgb(238, 238, 230);
            rdoYesNo.Font = new Font(PayloadLoader.LoadConfigString(14622), 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            rdoYesNo.Location = new Point(72, 72);
            rdoYesNo.Name = PayloadLoader.LoadConfigString(14636);
            rdoYesNo.RadioButtonFont = null;
            rdoYesNo.SelectedItem = PayloadLoader.LoadConfigString(14658);
            rdoYesNo.SelectedItemIndex = 2;
            rdoYesNo.SelectedValue = PayloadLoader.LoadConfigString(14686);
            rdoYesNo.SetRadioCaption = new string[]
            {
                PayloadLoader.LoadConfigString(14694),
                PayloadLoader.LoadConfigString(14704)
            };
            rdoYesNo.SetTotalColumns = 2;
            rdoYesNo.Size = new Size(164, 21);
            rdoYesNo.TabIndex = 41;
            rdoYesNo.TotalRadioButtons = 2;
            //
            // aaLineControl1
            //
            aaLineControl1.BackColor = Color.FromArgb(238, 238, 230);
            aaLineControl1.Location = new Point(75, 69);
            aaLineControl1.Name = PayloadLoader.LoadConfigString(14712);
            aaLineControl1.Size = new Size(265, 3);
            aaLineControl1.TabIndex = 42;
            //
            // cmdOk
            //
            cmdOk.BackColor = Color.FromArgb(210, 210, 190);
            cmdOk.ButtonBackGroundImage = (Image)resources.GetObject(PayloadLoader.LoadConfigString(14744));
            cmdOk.ButtonDisableImage = (Image)resources.GetObject(PayloadLoader.LoadConfigString(14802));
            cmdOk.ButtonEnabled = true;
            cmdOk.ButtonText = PayloadLoader.LoadConfigString(14854);
            cmdOk.ButtonTextFont = null;
            cmdOk.Cursor = Cursors.Hand;
            cmdOk.IsDefault = false;
            cmdOk.Location = new Point(148, 108);
            cmdOk.MousePointer = AACommandButton.MouseSymbol.Hand;
            cmdOk.Name = PayloadLoader.LoadConfigString(14862);
            cmdOk.Size = new Size(61, 26);
            cmdOk.TabIndex = 2;
            cmdOk.Text = PayloadLoader.LoadConfigString(14876);
            cmdOk.ToolTip = TA.Player.Properties.GlobalResources.BlankClipboard;
            cmdOk.UseVisualStyleBackColor = false;
            cmdOk.OnButtonClick += new EventHandler(cmdOk_OnButtonClick);
            //
            // frmYesNo
            //
            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.FromArgb(210, 210, 190);
            ClientSize = new Size(372, 140);
            Controls.Add(cmdOk);
            Controls.Add(aaPanel2);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = PayloadLoader.LoadConfigString(14884);
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = PayloadLoader.LoadConfigString(14904);
            TopMost = true;
            Activated += new EventHandler(frmYesNo_Activated);
            FormClosing += new FormClosingEventHandler(frmYesNo_FormClosing);
            Load += new EventHandler(frmYesNo_Load);
            aaPanel2.ResumeLayout(false);
            aaPanel2.PerformLayout();
            ((ISupportInitialize)pbIcon).EndInit();
            ResumeLayout(false);
        }
    }
}
