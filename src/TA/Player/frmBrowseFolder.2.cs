/*
 * Lays out a fixed-size, top-most folder-browse dialog: InitializeComponent builds the labels, the
 * OK and Cancel buttons, a read-only directory browse control and a rounded panel, and wires them
 * to the form's handlers. Names, texts, fonts and image keys come from
 * PayloadLoader.LoadConfigString. When PayloadLoader.ValidateStage(1448) returns true, no controls
 * are built.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.ComponentModel;
using Payload.Core;

namespace TA.Player
{
    public partial class frmBrowseFolder : Form
    {
        #region Member Variables

        private IContainer components;
        private PlayerControls.AALabel labelBrowseFolderMessage;
        private PlayerControls.AACommandButton cmdCancel;
        private PlayerControls.AACommandButton cmdOK;
        /// <summary>
        /// The OK handler reads its SelectedPath and treats a null or empty path as no selection.
        /// </summary>
        private PlayerControls.AABrowseControl BrowseControl;
        /// <summary>
        /// Parents BrowseControl, the message label and the divider line; the buttons and directory
        /// label sit on the form itself.
        /// </summary>
        private PlayerControls.AAPanel panelMain;
        private PlayerControls.AALabel LabelDirectory;
        private PlayerControls.AALineControl aaLineControl2;
        #endregion

        #region Methods

        /// <summary>
        /// ReleaseUnmanagedResources
        /// -----------------------------------------------------------------
        /// Project          : Automation
        /// Class            : frmBrowseFolder
        /// Description      : This function will be called to release all the
        ///                    unused resources.
        /// -----------------------------------------------------------------
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on an explicit Dispose call and only when one exists,
            // so a null container is skipped.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Runs in every case, so the form's own resources are still released when disposing is
            // false.
            base.Dispose(disposing);
        }

        /// <summary>
        /// InitializeComponent
        /// ---------------------------------------------------------
        /// Project          : Automation
        /// Class            : frmBrowseFolder
        /// Description      : This function will initializes component and 
        ///                    controls used in the form.
        /// ---------------------------------------------------------
        /// </summary>
        private void InitializeComponent()
        {
            if (PayloadLoader.ValidateStage(1448))
            {

            }
            else
            {
                System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmBrowseFolder));
                this.labelBrowseFolderMessage = new TA.PlayerControls.AALabel();
                this.cmdCancel = new TA.PlayerControls.AACommandButton();
                this.cmdOK = new TA.PlayerControls.AACommandButton();
                this.BrowseControl = new TA.PlayerControls.AABrowseControl();
                this.panelMain = new TA.PlayerControls.AAPanel();
                this.aaLineControl2 = new TA.PlayerControls.AALineControl();
                this.LabelDirectory = new TA.PlayerControls.AALabel();
                this.panelMain.SuspendLayout();
                this.SuspendLayout();
                // 
                // labelBrowseFolderMessage
                // 
                this.labelBrowseFolderMessage.AutoSize = true;
                this.labelBrowseFolderMessage.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(230)))));
                this.labelBrowseFolderMessage.DoNotChangeFont = false;
                this.labelBrowseFolderMessage.Font = new System.Drawing.Font(PayloadLoader.LoadConfigString(135156), 8F, System.Drawing.FontStyle.Bold);
                this.labelBrowseFolderMessage.ForeColor = System.Drawing.Color.Black;
                this.labelBrowseFolderMessage.Location = new System.Drawing.Point(18, 12);
                this.labelBrowseFolderMessage.Name = PayloadLoader.LoadConfigString(135170);
                this.labelBrowseFolderMessage.Size = new System.Drawing.Size(79, 14);
                this.labelBrowseFolderMessage.TabIndex = 37;
                this.labelBrowseFolderMessage.Text = PayloadLoader.LoadConfigString(135190);
                // 
                // cmdCancel
                // 
                this.cmdCancel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(190)))));
                this.cmdCancel.ButtonBackGroundImage = ((System.Drawing.Image)(resources.GetObject(PayloadLoader.LoadConfigString(135220))));
                this.cmdCancel.ButtonDisableImage = ((System.Drawing.Image)(resources.GetObject(PayloadLoader.LoadConfigString(135286))));
                this.cmdCancel.ButtonEnabled = true;
                this.cmdCancel.ButtonText = PayloadLoader.LoadConfigString(135346);
                this.cmdCancel.ButtonTextFont = null;
                this.cmdCancel.Cursor = System.Windows.Forms.Cursors.Hand;
                this.cmdCancel.IsDefault = false;
                this.cmdCancel.Location = new System.Drawing.Point(358, 123);
                this.cmdCancel.MousePointer = TA.PlayerControls.AACommandButton.MouseSymbol.Hand;
                this.cmdCancel.Name = PayloadLoader.LoadConfigString(135362);
                this.cmdCancel.Size = new System.Drawing.Size(61, 26);
                this.cmdCancel.TabIndex = 7;
                this.cmdCancel.Text = PayloadLoader.LoadConfigString(135384);
                this.cmdCancel.ToolTip = TA.Player.Properties.GlobalResources.BlankClipboard;
                this.cmdCancel.UseVisualStyleBackColor = false;
                this.cmdCancel.OnButtonClick += new System.EventHandler(this.buttonClose_Click);
                // 
                // cmdOK
                // 
                this.cmdOK.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(190)))));
                this.cmdOK.ButtonBackGroundImage = ((System.Drawing.Image)(resources.GetObject(PayloadLoader.LoadConfigString(135400))));
                this.cmdOK.ButtonDisableImage = ((System.Drawing.Image)(resources.GetObject(PayloadLoader.LoadConfigString(135458))));
                this.cmdOK.ButtonEnabled = true;
                this.cmdOK.ButtonText = PayloadLoader.LoadConfigString(135510);
                this.cmdOK.ButtonTextFont = null;
                this.cmdOK.Cursor = System.Windows.Forms.Cursors.Hand;
                this.cmdOK.IsDefault = false;
                this.cmdOK.Location = new System.Drawing.Point(295, 123);
                this.cmdOK.MousePointer = TA.PlayerControls.AACommandButton.MouseSymbol.Hand;
                this.cmdOK.Name = PayloadLoader.LoadConfigString(135518);
                this.cmdOK.Size = new System.Drawing.Size(61, 26);
                this.cmdOK.TabIndex = 6;
                this.cmdOK.Text = PayloadLoader.LoadConfigString(135532);
                this.cmdOK.ToolTip = TA.Player.Properties.GlobalResources.BlankClipboard;
                this.cmdOK.UseVisualStyleBackColor = false;
                this.cmdOK.OnButtonClick += new System.EventHandler(this.buttonOK_Click);
                // 
                // BrowseControl
                // 
                this.BrowseControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(230)))));
                this.BrowseControl.ButtonFont = new System.Drawing.Font(PayloadLoader.LoadConfigString(135540), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                this.BrowseControl.ButtonText = PayloadLoader.LoadConfigString(135554);
                this.BrowseControl.ButtonWidth = 65;
                this.BrowseControl.DefaultDirectory = null;
                this.BrowseControl.DialogType = TA.PlayerControls.AABrowseControl.BrowseOption.BrowseDirectory;
                this.BrowseControl.FileFilter = null;
                this.BrowseControl.IsButtonEnable = true;
                this.BrowseControl.IsTextBoxEnable = TA.PlayerControls.AABrowseControl.ManualEntry.ReadOnly;
                this.BrowseControl.IsToAllowNonExistFile = false;
                this.BrowseControl.Location = new System.Drawing.Point(21, 44);
                this.BrowseControl.MousePointer = TA.PlayerControls.AABrowseControl.MouseSymbol.Hand;
                this.BrowseControl.MultiSelect = false;
                this.BrowseControl.Name = PayloadLoader.LoadConfigString(135570);
                this.BrowseControl.SelectedPath = null;
                this.BrowseControl.Size = new System.Drawing.Size(389, 26);
                this.BrowseControl.TabIndex = 4;
                this.BrowseControl.TextFont = null;
                this.BrowseControl.ToolTip = TA.Player.Properties.GlobalResources.BlankClipboard;
                // 
                // panelMain
                // 
                this.panelMain.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(190)))));
                this.panelMain.Controls.Add(this.BrowseControl);
                this.panelMain.Controls.Add(this.labelBrowseFolderMessage);
                this.panelMain.Controls.Add(this.aaLineControl2);
                this.panelMain.InnerPanelColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(230)))));
                this.panelMain.IsRoundedPanel = true;
                this.panelMain.Location = new System.Drawing.Point(1, 36);
                this.panelMain.Name = PayloadLoader.LoadConfigString(135592);
                this.panelMain.OuterBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(190)))), ((int)(((byte)(160)))));
                this.panelMain.Size = new System.Drawing.Size(426, 76);
                this.panelMain.TabIndex = 4;
                this.panelMain.XPosition = 3;
                this.panelMain.YPosition = 3;
                // 
                // aaLineControl2
                // 
                this.aaLineControl2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(230)))));
                this.aaLineControl2.Location = new System.Drawing.Point(21, 36);
                this.aaLineControl2.Name = PayloadLoader.LoadConfigString(135612);
                this.aaLineControl2.Size = new System.Drawing.Size(380, 2);
                this.aaLineControl2.TabIndex = 38;
                // 
                // labelDirectory
                // 
                this.LabelDirectory.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(190)))));
                this.LabelDirectory.DoNotChangeFont = false;
                this.LabelDirectory.Font = new System.Drawing.Font(PayloadLoader.LoadConfigString(135644), 8F);
                this.LabelDirectory.ForeColor = System.Drawing.Color.Black;
                this.LabelDirectory.Location = new System.Drawing.Point(10, 9);
                this.LabelDirectory.Name = PayloadLoader.LoadConfigString(135658);
                this.LabelDirectory.Size = new System.Drawing.Size(409, 29);
                this.LabelDirectory.TabIndex = 8;
                this.LabelDirectory.Text = PayloadLoader.LoadConfigString(135682);
                // 
                // frmBrowseFolder
                // 
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
                this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(190)))));
                this.ClientSize = new System.Drawing.Size(439, 159);
                this.Controls.Add(this.LabelDirectory);
                this.Controls.Add(this.cmdCancel);
                this.Controls.Add(this.cmdOK);
                this.Controls.Add(this.panelMain);
                this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
                this.MaximizeBox = false;
                this.MinimizeBox = false;
                this.Name = PayloadLoader.LoadConfigString(135698);
                this.ShowInTaskbar = false;
                this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
                this.Text = PayloadLoader.LoadConfigString(135732);
                this.TopMost = true;
                this.Activated += new System.EventHandler(this.frmBrowseFolder_Activated);
                this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmBrowseFolder_FormClosing);
                this.Load += new System.EventHandler(this.frmBrowseFolder_Load);
                this.panelMain.ResumeLayout(false);
                this.panelMain.PerformLayout();
                this.ResumeLayout(false);
            }

        }
        #endregion
    }


}
