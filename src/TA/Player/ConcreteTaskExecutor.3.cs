/*
 * In Player mode, reports a failed task to the user. It first ends an autologin session, then
 * shows an error dialog whose content depends on the player type. For normal execution, the dialog
 * also carries the task result, a caption and a priority, and the image it returns is saved as the
 * task's snapshot. The file also resets the per-run execution state and waits until a time-stamped
 * image path under a LocalTemp copy of the task folder is free.
 */
namespace TA.Player
{
    using App.MessageDialogs;
    using Automation;
    using Automation.Common;
    using Automation.Core;
    using Automation.PlayerCommon;
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Responsible for executing the given test case.
    /// </summary>
    public partial class ConcreteTaskExecutor : TaskExecutor
    {
        #region Methods

        #region Public

        #region Overridden Member(s)

        /// <summary>
        /// Shows the error occured while execution.
        /// </summary>
        /// <token>TA07.260510.003.TK</token>
        /// <token>TA07.260510.004.TK</token>
        /// <token>TA07.260510.005.TK</token>
        /// <token>TA07.260510.006.TK</token>
        /// <SOD>true</SOD>
        /// <EIMPA>true</EIMPA>
        /// <EIMSWFC>false</EIMSWFC>
        /// <EIMUDE>false</EIMUDE>
        /// <EIMUOPD>false</EIMUOPD>
        private void ShowTaskFailureException(bool closeInnerProcesses = false, bool disableCloseInnerProcessButton = false)
        {
            // Outside Player mode nothing is shown, saved or logged off.
            if (AppInfo.ApplicationMode == AppModes.Player)
            {
                if (CommonMethods.IsFromAutologin)
                {
                    AutoLogin.DoLockorLogOffMachine(Automation.PlayerCommon.GlobalVariables.LogOfforLocked);
                    // Clearing the flag after locking or logging off keeps a later failure in the
                    // same process from doing it again.
                    CommonMethods.IsFromAutologin = false;
                }
                // Other player types get only the error text, with no result, caption, priority or
                // snapshot.
                if (Routines.PlayerType != Routines.PlayerTypes.NormalExecution)
                {
                    using (MessageDialogCommand frmError = new MessageDialogCommand(TaskErrorText, false))
                    {
                        frmError.ShowMessage();
                    }
                }
                else if (Routines.PlayerType == Routines.PlayerTypes.NormalExecution)
                {
                    MessageDialogCommand fmError;
                    if (IsFromRunSuite)
                    {
                        // Suite runs pass the parent's UponErrorContinue value to the dialog,
                        // while standalone runs pass false.
                        fmError = new MessageDialogCommand(TaskErrorText + Environment.NewLine + Environment.NewLine + TaskResult, MyParent.UponErrorContinue);
                    }
                    else
                    {
                        fmError = new MessageDialogCommand(TaskErrorText + Environment.NewLine + Environment.NewLine + TaskResult, false);
                    }
                    // The caption and priority come from the SMART tip and HelpIndex, which
                    // InitializeState resets to empty and -1.
                    fmError.SetCaption(TaskSMARTTip);
                    fmError.SetPriority(HelpIndex);
                    // The dialog returns the image that is then written as the task's snapshot;
                    // the dialog is disposed only after the save, or when showing or saving fails.
                    try
                    {
                        Image bg = fmError.ShowTimedMessage(closeInnerProcesses, disableCloseInnerProcessButton);
                        SaveSnapImageToFile(bg);
                    }
                    finally
                    {
                        fmError.Dispose();
                    }
                }
            }
        }
        #endregion

        #endregion

        #region Private

        #region Methods

        /// <summary>
        /// Initializes the class members.
        /// </summary>
        private void InitializeState()
        {
            // Each collection is replaced with a new instance rather than cleared in place, so
            // nothing from an earlier run carries over.
            GlobalVars = new List<PlayVariable>();

            GlobalSysVars = new PlaySystemVariable();

            StackErrorHandling = new Stack<ErrorHandlingStart>();

            PlayTimeWindowDict = new Dictionary<String, Automation.Core.TaskModel.WindowModel.WindowStructure>();

            checkPointNote = string.Empty;

            // This nullable flag goes back to null, not to a true or false answer.
            isRunWithSimilarWindows = null;

            CheckPointErrorText = string.Empty;

            // The checkpoint and warning counters restart at zero for each run.
            TotalPassCheckPoint = 0;
            TotalFailCheckPoint = 0;

            SMARTTip = String.Empty;

            HelpIndex = -1;

            Warning = string.Empty;

            TotalWarning = 0;

            ErrorText = string.Empty;
        }

        #endregion

        private string GetTimestampText()
        {
            // DateTime.Now is formatted with the current culture's default date and time pattern.
            return String.Format("Please see snapshot here: {0}", DateTime.Now);
        }

        /// <summary>
        /// Saves screenshot to location where suite is executing
        /// </summary>
        /// <token>OSD.130212.001.TK</token>
        /// <SOD>true</SOD>
        /// <OHF>true</OHF>
        /// <EIMPA>true</EIMPA>
        /// <EIMSWFC>false</EIMSWFC>
        /// <EIMUDE>false</EIMUDE>
        /// <EIMOPSF>true</EIMOPSF>
        /// <EIMUOPD>false</EIMUOPD>
        private void WaitUntilFileNameFree()
        {
            if (AppInfo.ApplicationMode == AppModes.Player)
            {
                try
                {
                    // The name has one-second resolution, so two images taken in the same second
                    // map to the same path.
                    string dateOnly = DateTime.Now.ToString("yyyyMMdd");
                    string timeOnly = DateTime.Now.ToString("HHmmss");
                    // Every occurrence of ApplicationPath is rewritten, so with ApplicationPath
                    // "C:\App", "C:\App\Tasks" becomes "C:\App\LocalTemp\Tasks". A path that does
                    // not contain ApplicationPath stays unchanged.
                    string dirPath = TaskFilePath.Replace(ApplicationPath, ApplicationPath + "\\LocalTemp");
                    string filePath = System.IO.Path.Combine(dirPath, dateOnly + "_" + timeOnly + Routines.ImageFileExtension);
                    // The loop polls every half second and rebuilds the name from the current
                    // clock, so it usually ends once the second rolls over.
                    while (System.IO.File.Exists(filePath))
                    {
                        System.Threading.Thread.Sleep(500);
                        // Pumping Windows messages keeps the UI responsive while this thread
                        // sleeps.
                        Application.DoEvents();
                        dateOnly = DateTime.Now.ToString("yyyyMMdd");
                        timeOnly = DateTime.Now.ToString("HHmmss");
                        filePath = System.IO.Path.Combine(dirPath, dateOnly + "_" + timeOnly + Routines.ImageFileExtension);
                    }
                }
                catch
                {
                }
            }
        }

        #endregion

        #endregion
    }
}
