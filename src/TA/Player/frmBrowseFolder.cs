using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using Payload.Core;

namespace TA.Player
{
    public partial class frmBrowseFolder : Form
    {
        #region Member Variables
        private readonly string _initPath;
        private readonly bool _isImageToReturn;
        private readonly int _isFalse = 1;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor for frmBrowseFolder
        /// -----------------------------------------------------------------------------
        /// Project           : Automation
        /// Class             : frmBrowseFolder
        /// Description       : This Constructor function will initialize values. 
        /// -----------------------------------------------------------------------------
        /// </summary>
        public frmBrowseFolder()
        {
            // Runs before InitializeComponent so anything it sets up is in place before the
            // controls are built.
            AppBootstrap.Initializer.Initialize();
            _initPath = string.Empty;
            InitializeComponent();
        }
        #endregion


        #region Public Properties

        /// <summary>
        /// Set only when OK passes validation, and trimmed there; it stays null after Cancel or a
        /// rejected OK.
        /// </summary>
        public string ReturnFolderPath { get; set; }
        /// <summary>
        /// Filled only while closing, and only when _isImageToReturn is set.
        /// </summary>
        public Image ReturnImg { get; set; }
        #endregion

        /// <summary>
        /// frmBrowseFolder_Load
        /// ------------------------------------------------------------
        /// Project           : Automation
        /// Class             : frmBrowseFolder
        /// Description       : This function will be called on form load.
        /// ------------------------------------------------------------
        /// </summary>
        /// <param name="sender">Sender of this event handler</param>
        /// <param name="e">Additional information about the event</param>
        private void frmBrowseFolder_Load(object sender, EventArgs e)
        {
            // The caption shows _initPath, which the constructor sets to an empty string, so this
            // overwrites the title set in InitializeComponent.
            this.Text = _initPath;
            Icon = Automation.Common.Routines.GetWindowIcon();
        }

        /// <summary>
        /// ButtonOK_Click
        /// -------------------------------------------------------------
        /// Project          : Automation
        /// Class            : frmBrowseFolder
        /// Description      : This function will  be called when OK button is clicked.
        /// -------------------------------------------------------------
        /// </summary>
        /// <param name="sender">Sender of this event handler</param>
        /// <param name="e">Additional information about the event</param> 
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // If this check fails, the click is ignored and the dialog stays open with no message.
            if (PayloadLoader.ValidateStage(1444))
            {
                // A null or empty selection is rejected here. Whitespace-only paths reach the
                // branches below.
                if (string.IsNullOrEmpty(BrowseControl.SelectedPath))
                {
                    CommonMethods.ShowMessage(PayloadLoader.LoadConfigString(135054));
                    // Each rejection reactivates the form and refocuses the browse control so the
                    // user can pick again without clicking back in.
                    Activate();
                    BrowseControl.Focus();
                }
                else
                {
                    var aPath = BrowseControl.SelectedPath;
                    // A whitespace-only path gets a folder-name or file-name prompt, depending on
                    // which text the message label holds.
                    if (string.IsNullOrEmpty(aPath.Trim()) && labelBrowseFolderMessage.Text.Contains(PayloadLoader.LoadConfigString(135100)))
                    {
                        CommonMethods.ShowMessage(TA.Player.Properties.GlobalResources.PromptFolderInvalidFolderName);
                        Activate();
                        BrowseControl.Focus();
                    }
                    else if (string.IsNullOrEmpty(aPath.Trim()) && labelBrowseFolderMessage.Text.Contains(PayloadLoader.LoadConfigString(135130)))
                    {
                        CommonMethods.ShowMessage(TA.Player.Properties.GlobalResources.PromptFileInvalidFileName);
                        Activate();
                        BrowseControl.Focus();
                    }
                    else
                    {
                        // The stored path is trimmed, so leading and trailing spaces around the
                        // selection never reach the caller.
                        ReturnFolderPath = aPath.Trim();
                        // Set before Close so the caller of ShowDialog sees OK rather than the
                        // Cancel result a plain close gives.
                        DialogResult = DialogResult.OK;
                        Close();
                    }
                }
            }
        }

        /// <summary>
        /// ButtonClose_Click
        /// ------------------------------------------------------
        /// Project           : Automation
        /// Class             : frmBrowseFolder
        /// Description       : This function will be called when Close button is clickd.
        /// ------------------------------------------------------
        /// </summary>
        /// <param name="sender">Sender of this event handler</param>
        /// <param name="e">Additional information about the event</param>
        private void buttonClose_Click(object sender, EventArgs e)
        {
            // Leaves DialogResult and ReturnFolderPath untouched, so the caller sees a non-OK
            // result and a null path.
            Close();
        }


        /// <summary>
        /// Form_Closing
        /// ------------------------------------------------
        /// Project          : Automation
        /// Class            : frmBrowseFolder
        /// Description      : This function will be called when form is closing.
        /// ------------------------------------------------
        /// </summary>
        /// <param name="sender">Sender of this event handler</param>
        /// <param name="e">Additional information about the event</param>
        private void frmBrowseFolder_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs on every close path: OK, Cancel and the window's own close button.
            if (_isImageToReturn)
            {
                SnapImage snap = new SnapImage();
                // Captures whatever window is in the foreground at that moment, which is not
                // necessarily this form.
                IntPtr mainHandle = NativeMethods.GetForegroundWindowHandle();
                ReturnImg = snap.CaptureWindow(mainHandle);
            }
        }

        /// <summary>
        /// frmBrowseFolder_Activated
        /// ---------------------------------------------
        /// Project          : Automation
        /// Class            : frmBrowseFolder
        /// Description      : This function will be called whern form is being activated.
        /// ---------------------------------------------
        /// </summary>
        /// <param name="sender">Sender of this event handler</param>
        /// <param name="e">Additional information about the event</param> 
        private void frmBrowseFolder_Activated(object sender, EventArgs e)
        {
            AvatarRuns.WindowActivator ctrl = new AvatarRuns.WindowActivator();
            // Activated fires again after each Activate() call in the OK handler, so this runs
            // once per rejected attempt as well.
            ctrl.ActivateWindow(Handle);
        }
    }
}
