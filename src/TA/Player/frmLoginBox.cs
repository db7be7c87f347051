/*
 * Asks for a password to open the task file at FilePath and reports the outcome through
 * DialogResult. OK, or Return in the password box, builds a read-write APPMAP Task from FilePath
 * and the typed text. It then closes with OK unless that task's error message matches a configured
 * rejection string. Empty or rejected input keeps the dialog open with a message; Cancel closes
 * it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Automation.Core.TaskModel;
using Automation.Common;
using System.Security.Principal;
using System.DirectoryServices;
using System.IO;
using Automation.Core.Shared.Enums;

namespace TA.Player
{
	public class frmLoginBox : Form
	{
		private System.ComponentModel.IContainer components;
		private TA.PlayerControls.AATextBox txtLogIn;
		private System.Windows.Forms.Panel pnlPassword;
		private TA.PlayerControls.AALabel lblPassword;
		private System.Windows.Forms.Panel pnlButtons;
		private TA.PlayerControls.AACommandButton cmdCancel;
		private TA.PlayerControls.AACommandButton cmdOK;
		private System.Windows.Forms.TableLayoutPanel tlpLayout;
		private System.Windows.Forms.Label lblAlert;
		private System.Windows.Forms.Label lblSystem;
		private TA.PlayerControls.AAPanel pnlMain;

        private string m_password; // Temp password string
        /// <summary>
        /// Starts as the constructor's task and is replaced on every non-empty OK attempt,
        /// including rejected ones.
        /// </summary>
        private Task m_task; // Imported Task

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support
		/// </summary>
		private void InitializeComponent()
		{
			this.pnlButtons = new System.Windows.Forms.Panel();
			this.cmdCancel = new TA.PlayerControls.AACommandButton();
			this.cmdOK = new TA.PlayerControls.AACommandButton();
			this.pnlMain = new TA.PlayerControls.AAPanel();
			this.tlpLayout = new System.Windows.Forms.TableLayoutPanel();
			this.pnlPassword = new System.Windows.Forms.Panel();
			this.lblPassword = new TA.PlayerControls.AALabel();
			this.txtLogIn = new TA.PlayerControls.AATextBox();
			this.lblAlert = new System.Windows.Forms.Label();
			this.lblSystem = new System.Windows.Forms.Label();
			this.pnlButtons.SuspendLayout();
			this.pnlMain.SuspendLayout();
			this.tlpLayout.SuspendLayout();
			this.pnlPassword.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlButtons
			// 
			this.pnlButtons.Controls.Add(this.cmdCancel);
			this.pnlButtons.Controls.Add(this.cmdOK);
			this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlButtons.Location = new System.Drawing.Point(5, 82);
			this.pnlButtons.Name = Payload.Core.PayloadLoader.LoadConfigString(66340);
			this.pnlButtons.Size = new System.Drawing.Size(258, 24);
			this.pnlButtons.TabIndex = 7;
			// 
			// cmdCancel
			// 
			this.cmdCancel.BackColor = System.Drawing.Color.FromArgb(210, 210, 190);
			this.cmdCancel.ButtonBackGroundImage = null;
			this.cmdCancel.ButtonDisableImage = null;
			this.cmdCancel.ButtonEnabled = true;
			this.cmdCancel.ButtonText = Payload.Core.PayloadLoader.LoadConfigString(66356);
			this.cmdCancel.ButtonTextFont = null;
			this.cmdCancel.Cursor = System.Windows.Forms.Cursors.Hand;
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.IsDefault = false;
			this.cmdCancel.Location = new System.Drawing.Point(126, 1);
			this.cmdCancel.MousePointer = TA.PlayerControls.AACommandButton.MouseSymbol.Hand;
			this.cmdCancel.Name = Payload.Core.PayloadLoader.LoadConfigString(66372);
			this.cmdCancel.Size = new System.Drawing.Size(62, 21);
			this.cmdCancel.TabIndex = 1;
			this.cmdCancel.Text = Payload.Core.PayloadLoader.LoadConfigString(66394);
			this.cmdCancel.ToolTip = "";
			this.cmdCancel.UseVisualStyleBackColor = false;
			this.cmdCancel.OnButtonClick += new System.EventHandler(this.cmdCancel_Click);
			// 
			// cmdOK
			// 
			this.cmdOK.BackColor = System.Drawing.Color.FromArgb(210, 210, 190);
			this.cmdOK.ButtonBackGroundImage = null;
			this.cmdOK.ButtonDisableImage = null;
			this.cmdOK.ButtonEnabled = true;
			this.cmdOK.ButtonText = Payload.Core.PayloadLoader.LoadConfigString(66410);
			this.cmdOK.ButtonTextFont = null;
			this.cmdOK.Cursor = System.Windows.Forms.Cursors.Hand;
			this.cmdOK.IsDefault = true;
			this.cmdOK.Location = new System.Drawing.Point(64, 1);
			this.cmdOK.MousePointer = TA.PlayerControls.AACommandButton.MouseSymbol.Hand;
			this.cmdOK.Name = Payload.Core.PayloadLoader.LoadConfigString(66418);
			this.cmdOK.Size = new System.Drawing.Size(56, 21);
			this.cmdOK.TabIndex = 0;
			this.cmdOK.Text = Payload.Core.PayloadLoader.LoadConfigString(66432);
			this.cmdOK.ToolTip = "";
			this.cmdOK.UseVisualStyleBackColor = false;
			this.cmdOK.OnButtonClick += new System.EventHandler(this.cmdOK_Click);
			// 
			// pnlMain
			// 
			this.pnlMain.AutoSize = true;
			this.pnlMain.BackColor = System.Drawing.Color.FromArgb(210, 210, 190);
			this.pnlMain.Controls.Add(this.tlpLayout);
			this.pnlMain.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlMain.InnerPanelColor = System.Drawing.Color.FromArgb(238, 238, 230);
			this.pnlMain.IsRoundedPanel = true;
			this.pnlMain.Location = new System.Drawing.Point(5, 5);
			this.pnlMain.Name = Payload.Core.PayloadLoader.LoadConfigString(66440);
			this.pnlMain.OuterBorderColor = System.Drawing.Color.FromArgb(190, 190, 160);
			this.pnlMain.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
			this.pnlMain.Size = new System.Drawing.Size(258, 78);
			this.pnlMain.TabIndex = 6;
			this.pnlMain.XPosition = 3;
			this.pnlMain.YPosition = 3;
			// 
			// tlpLayout
			// 
			this.tlpLayout.AutoSize = true;
			this.tlpLayout.BackColor = System.Drawing.Color.Transparent;
			this.tlpLayout.ColumnCount = 1;
			this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 248F));
			this.tlpLayout.Controls.Add(this.pnlPassword, 0, 2);
			this.tlpLayout.Controls.Add(this.lblAlert, 0, 0);
			this.tlpLayout.Controls.Add(this.lblSystem, 0, 1);
			this.tlpLayout.Cursor = System.Windows.Forms.Cursors.Default;
			this.tlpLayout.Dock = System.Windows.Forms.DockStyle.Top;
			this.tlpLayout.Location = new System.Drawing.Point(10, 0);
			this.tlpLayout.Name = Payload.Core.PayloadLoader.LoadConfigString(66460);
			this.tlpLayout.Padding = new System.Windows.Forms.Padding(0, 13, 0, 0);
			this.tlpLayout.RowCount = 3;
			this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tlpLayout.Size = new System.Drawing.Size(248, 78);
			this.tlpLayout.TabIndex = 3;
			// 
			// pnlPassword
			// 
			this.pnlPassword.Controls.Add(this.lblPassword);
			this.pnlPassword.Controls.Add(this.txtLogIn);
			this.pnlPassword.Location = new System.Drawing.Point(3, 42);
			this.pnlPassword.Name = Payload.Core.PayloadLoader.LoadConfigString(66498);
			this.pnlPassword.Padding = new System.Windows.Forms.Padding(1, 0, 0, 0);
			this.pnlPassword.Size = new System.Drawing.Size(232, 33);
			this.pnlPassword.TabIndex = 4;
			// 
			// lblPassword
			// 
			this.lblPassword.AutoSize = true;
			this.lblPassword.BackColor = System.Drawing.Color.FromArgb(238, 238, 230);
			this.lblPassword.DoNotChangeFont = false;
			this.lblPassword.Font = new System.Drawing.Font(Payload.Core.PayloadLoader.LoadConfigString(66514), 8F);
			this.lblPassword.ForeColor = System.Drawing.Color.Black;
			this.lblPassword.Location = new System.Drawing.Point(4, 6);
			this.lblPassword.Name = Payload.Core.PayloadLoader.LoadConfigString(66528);
			this.lblPassword.Size = new System.Drawing.Size(60, 14);
			this.lblPassword.TabIndex = 40;
			this.lblPassword.Text = Payload.Core.PayloadLoader.LoadConfigString(66554);
			// 
			// txtLogIn
			// 
			this.txtLogIn.BackColor = System.Drawing.Color.White;
			this.txtLogIn.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtLogIn.DoNotChangeFont = false;
			this.txtLogIn.EnableF2Support = true;
			this.txtLogIn.F2Form = null;
			this.txtLogIn.Font = new System.Drawing.Font(Payload.Core.PayloadLoader.LoadConfigString(66578), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtLogIn.ForeColor = System.Drawing.Color.Black;
			this.txtLogIn.Location = new System.Drawing.Point(83, 4);
			this.txtLogIn.MaxLength = 50;
			this.txtLogIn.Name = Payload.Core.PayloadLoader.LoadConfigString(66622);
			this.txtLogIn.PasswordChar = '*';
			this.txtLogIn.Size = new System.Drawing.Size(141, 20);
			this.txtLogIn.TabIndex = 41;
			this.txtLogIn.ToolTip = "";
			this.txtLogIn.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmLoginBox_KeyUp);
			// 
			// lblAlert
			// 
			this.lblAlert.AutoSize = true;
			this.lblAlert.Location = new System.Drawing.Point(3, 13);
			this.lblAlert.Name = Payload.Core.PayloadLoader.LoadConfigString(66648);
			this.lblAlert.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
			this.lblAlert.Size = new System.Drawing.Size(37, 13);
			this.lblAlert.TabIndex = 2;
			this.lblAlert.Text = Payload.Core.PayloadLoader.LoadConfigString(66676);
			// 
			// lblSystem
			// 
			this.lblSystem.AutoSize = true;
			this.lblSystem.Location = new System.Drawing.Point(3, 26);
			this.lblSystem.Name = Payload.Core.PayloadLoader.LoadConfigString(66692);
			this.lblSystem.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
			this.lblSystem.Size = new System.Drawing.Size(37, 13);
			this.lblSystem.TabIndex = 0;
			this.lblSystem.Text = Payload.Core.PayloadLoader.LoadConfigString(66710);
			// 
			// frmLoginBox
			// 
			this.AcceptButton = this.cmdOK;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.AutoSize = true;
			this.BackColor = System.Drawing.Color.FromArgb(210, 210, 190);
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new System.Drawing.Size(268, 111);
			this.Controls.Add(this.pnlButtons);
			this.Controls.Add(this.pnlMain);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = Payload.Core.PayloadLoader.LoadConfigString(66726);
			this.Padding = new System.Windows.Forms.Padding(5);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = Payload.Core.PayloadLoader.LoadConfigString(66752);
			this.Load += new System.EventHandler(this.frmLoginBox_Load);
			this.pnlButtons.ResumeLayout(false);
			this.pnlMain.ResumeLayout(false);
			this.pnlMain.PerformLayout();
			this.tlpLayout.ResumeLayout(false);
			this.tlpLayout.PerformLayout();
			this.pnlPassword.ResumeLayout(false);
			this.pnlPassword.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		/// <summary>
		/// Setter and getter function to set or obtain setings of imported task name
		/// </summary>
		public Task Task
		{
			get { return m_task; }
			set { m_task = value; }
		}

        /// <summary>
        /// Read in Load for the alert text and in cmdOK_Click to open the task, so set it before
        /// showing the form.
        /// </summary>
        private string m_filePath;// path of the file.
		/// <summary>
		/// Setter and getter function to set or obtain filepath
		/// </summary>
		public string FilePath
		{
			get { return m_filePath; }
			set { m_filePath = value; }
		}

		#region Constructor

		/// <summary>
		/// Initializes Components of the GUI
		/// </summary>
		public frmLoginBox(Task task)
		{
			InitializeComponent();
			this.Icon = Routines.GetWindowIcon();
			Task = task;
		}
		#endregion

		#region Event handelers
		/// <summary>
		/// Key up handler; does nothing
		/// </summary>
		/// <param name="sender">Object</param>
		/// <param name="e">KeyEvent arguments</param>
		private void LvListView_KeyUp(Object sender, KeyEventArgs e)
		{
		}

		/// <summary>
		/// Executed when "OK" command button is clicked
		/// </summary>
		/// <param name="sender">Object</param>
		/// <param name="e">Event arguments</param>
		private void cmdOK_Click(object sender, EventArgs e)
		{
			// Copy the password to the temp variable				
			m_password = txtLogIn.Text;

			//Check for valid password.
            if (m_password != String.Empty)//Detects empty string have
            {
				// Assigned before the check, so after a rejected attempt Task holds the failed
				// task rather than the earlier one.
				Task = new Task(FilePath, m_password, TaskTypes.APPMAP, TaskOpenModes.READWRITE);

				// Both sides are lower-cased and the message is trimmed, so only a
				// case-insensitive match with the configured string counts as rejection; any other
				// message, empty included, is accepted.
				if (Task.LastErrorMessage.Trim().ToLower() != Payload.Core.PayloadLoader.LoadConfigString(66784).ToLower())
				{
					this.DialogResult = DialogResult.OK;
					Close();
				}
				else
				{
					MessageBox.Show(Payload.Core.PayloadLoader.LoadConfigString(66876), CommonMethods.ProductTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
					// Selecting the rejected text lets the next keystroke replace it.
					txtLogIn.SelectAll();
					txtLogIn.Focus();
				}
			}
			else
			{
				// Empty input never builds a Task; the dialog stays open.
				MessageBox.Show(Payload.Core.PayloadLoader.LoadConfigString(66948), CommonMethods.ProductTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// Executed when "Cancel" command button is clicked
		/// </summary>
		/// <param name="sender">Object</param>
		/// <param name="e">Event arguments</param>
		private void cmdCancel_Click(object sender, EventArgs e)
		{
			m_password = string.Empty;
			// Setting DialogResult makes a modal ShowDialog return Cancel.
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// Executed when a key is pressed in the password text box
		/// </summary>
		/// <param name="sender">Object</param>
		/// <param name="e">Event arguments</param>
		private void frmLoginBox_KeyUp(object sender, KeyEventArgs e)
		{
			// Wired to the password box's KeyDown, not KeyUp; Return runs the same path as
			// clicking OK.
			if (e.KeyCode == Keys.Return)
			{
				cmdOK_Click(sender, e);
			}
		}

		/// <summary>
		/// Executed when the form is loaded
		/// </summary>
		/// <param name="sender">Object</param>
		/// <param name="e">Event arguments</param>
		private void frmLoginBox_Load(object sender, EventArgs e)
		{   this.Activate();
            // Only the file name is shown: a FilePath of dir\a.map shows a.map between the two
            // messages.
            this.lblAlert.Text = CommonMethods.LoginMessage + System.IO.Path.GetFileName(FilePath) + CommonMethods.LoginMessage1;           
           
			// Blank lines before and after pad the admin message within its auto-sized row.
			this.lblSystem.Text=System.Environment.NewLine+CommonMethods.AdminMessage+System.Environment.NewLine + System.Environment.NewLine;
		}
		#endregion
	}
}
