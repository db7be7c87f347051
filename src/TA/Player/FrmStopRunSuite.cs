/*
 * Modal confirmation asking whether to stop a suite run: "Stop It" closes with DialogResult.Yes,
 * while "Don't Stop" or closing the window shown by ShowDialog ends as DialogResult.Abort, so
 * callers need only tell Yes from Abort.
 */
namespace TA.Player
{
    using Automation.Common;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using TA.PlayerControls;
    using TA.Player.Properties;

    public class FrmStopRunSuite : Form
    {
        private IContainer components;
        private AAPanel m_BasePanel;
        private AACommandButton m_CmdNotNow;
        private AACommandButton m_CmdYes;
        private AALabel m_TitleLabel;
        private PictureBox pictureBox1;

        public FrmStopRunSuite()
        {
            this.InitializeComponent();
            base.Icon = Routines.GetWindowIcon();
        }

        private void cmdYes_OnButtonClick(object sender, EventArgs e)
        {
            base.DialogResult = System.Windows.Forms.DialogResult.Yes;
            base.Close();
        }


        /// <summary>
        /// Uses Abort rather than Cancel so this button reports the same result as closing the
        /// window.
        /// </summary>
        private void m_CmdNotNow_OnButtonClick(object sender, EventArgs e)
        {
            base.DialogResult = System.Windows.Forms.DialogResult.Abort;
            base.Close();
        }

        /// <summary>
        /// Closing a modal form without a button leaves DialogResult as Cancel; rewriting it to
        /// Abort folds that path into the "Don't Stop" result.
        /// </summary>
        private void m_StopRunSuiteForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (base.DialogResult == DialogResult.Cancel)
            {
                base.DialogResult = DialogResult.Abort;
            }
        }



        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_CmdNotNow = new AACommandButton();
            this.m_CmdYes = new AACommandButton();
            this.m_BasePanel = new AAPanel();
            this.pictureBox1 = new PictureBox();
            this.m_TitleLabel = new AALabel();
            this.m_BasePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            base.SuspendLayout();
            this.m_CmdNotNow.BackColor = Color.FromArgb(210, 210, 190);
            this.m_CmdNotNow.ButtonBackGroundImage = null;
            this.m_CmdNotNow.ButtonDisableImage = null;
            this.m_CmdNotNow.ButtonEnabled = true;
            this.m_CmdNotNow.ButtonText = Resources.Cancel;
            this.m_CmdNotNow.ButtonTextFont = null;
            this.m_CmdNotNow.Cursor = Cursors.Default;
            this.m_CmdNotNow.IsDefault = false;
            this.m_CmdNotNow.Location = new Point(0x9d, 0x45);
            this.m_CmdNotNow.MousePointer = AACommandButton.MouseSymbol.Default;
            this.m_CmdNotNow.Name = "m_CmdNotNow";
            this.m_CmdNotNow.Size = new Size(0x78, 0x16);
            this.m_CmdNotNow.TabIndex = 2;
            this.m_CmdNotNow.Text = "Don't Stop";
            this.m_CmdNotNow.ToolTip = GlobalResources.BlankClipboard;
            this.m_CmdNotNow.UseVisualStyleBackColor = false;
            this.m_CmdNotNow.OnButtonClick += new EventHandler(this.m_CmdNotNow_OnButtonClick);
            this.m_CmdYes.BackColor = Color.FromArgb(210, 210, 190);
            this.m_CmdYes.ButtonBackGroundImage = null;
            this.m_CmdYes.ButtonDisableImage = null;
            this.m_CmdYes.ButtonEnabled = true;
            this.m_CmdYes.ButtonText = "Stop It";
            this.m_CmdYes.ButtonTextFont = null;
            this.m_CmdYes.Cursor = Cursors.Default;
            this.m_CmdYes.IsDefault = false;
            this.m_CmdYes.Location = new Point(0x18, 0x45);
            this.m_CmdYes.MousePointer = AACommandButton.MouseSymbol.Default;
            this.m_CmdYes.Name = "m_CmdYes";
            this.m_CmdYes.Size = new Size(0x7d, 0x16);
            this.m_CmdYes.TabIndex = 1;
            this.m_CmdYes.Text = "Stop It";
            this.m_CmdYes.ToolTip = GlobalResources.BlankClipboard;
            this.m_CmdYes.UseVisualStyleBackColor = false;
            this.m_CmdYes.OnButtonClick += new EventHandler(this.cmdYes_OnButtonClick);
            this.m_BasePanel.BackColor = Color.FromArgb(210, 210, 190);
            this.m_BasePanel.Controls.Add(this.m_TitleLabel);
            this.m_BasePanel.Controls.Add(this.pictureBox1);
            this.m_BasePanel.InnerPanelColor = Color.FromArgb(0xee, 0xee, 230);
            this.m_BasePanel.IsRoundedPanel = true;
            this.m_BasePanel.Location = new Point(7, 7);
            this.m_BasePanel.Name = "m_BasePanel";
            this.m_BasePanel.OuterBorderColor = Color.FromArgb(0xbe, 0xbe, 160);
            this.m_BasePanel.Size = new Size(0x11d, 0x39);
            this.m_BasePanel.TabIndex = 0;
            this.m_BasePanel.XPosition = 3;
            this.m_BasePanel.YPosition = 3;
            this.pictureBox1.BackColor = Color.FromArgb(0xee, 0xee, 230);
            this.pictureBox1.BackgroundImage = Resources.questionmark;
            this.pictureBox1.BackgroundImageLayout = ImageLayout.Center;
            this.pictureBox1.Location = new Point(0x12, 0x0c);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(0x25, 0x23);
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            this.m_TitleLabel.AutoSize = true;
            this.m_TitleLabel.BackColor = Color.FromArgb(0xee, 0xee, 230);
            this.m_TitleLabel.DoNotChangeFont = true;
            this.m_TitleLabel.Font = new Font("Microsoft Sans Serif", 8.25f);
            this.m_TitleLabel.ForeColor = Color.Black;
            this.m_TitleLabel.Location = new Point(0x4b, 20);
            this.m_TitleLabel.Name = "m_TitleLabel";
            this.m_TitleLabel.Size = new Size(0x95, 13);
            this.m_TitleLabel.TabIndex = 0;
            this.m_TitleLabel.Text = "Do you want to stop Suite Run?";
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(210, 210, 190);
            base.ClientSize = new Size(0x12d, 0x61);
            base.Controls.Add(this.m_CmdNotNow);
            base.Controls.Add(this.m_CmdYes);
            base.Controls.Add(this.m_BasePanel);
            base.FormBorderStyle = FormBorderStyle.FixedSingle;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "FrmStopRunSuite";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Suite Running";
            base.FormClosing += new FormClosingEventHandler(this.m_StopRunSuiteForm_FormClosing);
            this.m_BasePanel.ResumeLayout(false);
            this.m_BasePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            base.ResumeLayout(false);
        }
    }
}
