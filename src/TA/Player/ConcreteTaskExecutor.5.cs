/*
 * Adds more of ConcreteTaskExecutor's playback duties. It turns numeric browser codes into display
 * strings and fills, writes and clears one per-command row of the test log report. When a test
 * runs inside a run suite, it folds that test's outcome into the suite's report and can hand the
 * log to the test management integration dialog. Pause, resume and abort requests travel down the
 * parent/child executor chain, and responses travel back up. It decides whether the command at an
 * index triggers MakeCommandCallDecision, and it moves the command index through call-stack
 * frames, catch loops and error stops. It also runs a workflow preview on a separate STA thread
 * and writes system and ROI log entries.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Automation.Common;
using Automation.Common.Configuration;
using Automation.Common.ROI;
using Automation.Common.Security;
using Automation.Common.SystemLog;
using Automation.ObjectModel;
using Cybele.TNBridge;
using Microsoft.JScript;
using MicrosoftHTML = mshtml;
using TA.AATMSIntegration.AAHPQCIntegration;
using TA.PlayerControls;
using TA.Player.Properties;
using TA.Player.Workflow;
using BrowserType = Automation.Common.Routines.BrowserType;
using PlayModel;

namespace TA.Player
{
    public partial class ConcreteTaskExecutor : TaskExecutor
    {
        /// <summary>
        /// Returns the display name for a numeric browser code: the enum's string value for
        /// Internet Explorer, Firefox or Chrome, the run-suite label for None during a suite run,
        /// and otherwise the default set on the next line.
        /// </summary>
        public string GetPlayBrowserType(int PlayBrowserType)
        {
            string strBrowType = MessageData.RemarkIE;
            try
            {
                // Enum.Parse on a numeric string also accepts numbers that no member defines, so
                // an unknown code matches no case and leaves the default unchanged instead of
                // throwing.
                switch ((BrowserType)Enum.Parse(typeof(BrowserType), PlayBrowserType.ToString()))
                {
                    case BrowserType.Internet_Explorer:
                    case BrowserType.Mozilla_Firefox:
                    case BrowserType.Chrome:
                        strBrowType = StringEnum.GetStringValue((BrowserType)Enum.Parse(typeof(BrowserType), PlayBrowserType.ToString()));
                        break;
                    case BrowserType.None:
                        // For None outside a suite run, the IE label stays as the result.
                        if (IsRunSuite)
                        {
                            strBrowType = MessageData.RunSuite;
                        }
                        break;

                }
            }
            catch (Exception ex)
            {
                // A parse or lookup failure is logged, and the default label is still returned.
                Log.Write(Log.Modules.PlayerExecutor,
                    Log.LogTypes.Error,
                    MessageData.TestBrowserTypeGettingError,
                    string.Empty,
                    ex);
            }
            return strBrowType;
        }
        /// <summary>
        /// Same mapping as GetPlayBrowserType, but any code other than the three browsers, None
        /// included, yields an empty string.
        /// </summary>
        public string GetPlayBrowserTypeVar(int PlayBrowserType)
        {
            string strBrowType = string.Empty;
            try
            {
                switch ((BrowserType)Enum.Parse(typeof(BrowserType), PlayBrowserType.ToString()))
                {
                    case BrowserType.Internet_Explorer:
                    case BrowserType.Mozilla_Firefox:
                    case BrowserType.Chrome:
                        strBrowType = StringEnum.GetStringValue((BrowserType)Enum.Parse(typeof(BrowserType), PlayBrowserType.ToString()));
                        break;

                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.PlayerExecutor,
                    Log.LogTypes.Error,
                    MessageData.TestBrowserTypeGettingError,
                    string.Empty,
                    ex);
            }
            return strBrowType;
        }

        /// <summary>
        /// Gets the event data for the command at index. Run-suite events keep the raw text, and
        /// all other events go through FindVariableValue to resolve variables. If resolution
        /// throws, the raw event data is used.
        /// </summary>
        private String GetCommandEventData(string EventType, int index)
        {
            try
            {
                if (EventType.Equals(GlobalResources.RunSuiteName))
                {
                    return MyTask.Commands[index].EventData;
                }
                else
                {
                    return FindVariableValue(MyTask.Commands[index].EventData);
                }
            }
            catch (ConcreteTaskExecutorCustomException ex)
            {
                return MyTask.Commands[index].EventData;
            }
            catch (Exception ex)
            {
                return MyTask.Commands[index].EventData;
            }


        }
        /// <summary>
        /// Fills and commits the test log row for the command at index, then clears the row fields.
        /// It does nothing during performance tests or when IsPropertyPlayAndUpdate is false.
        /// </summary>
        private void UpdateTestLogForCommand(string EventType, bool IsPerformed, int index, string CheckpointMsg)
        {
            if (GlobalSysVars.DoPerfTest)
                return;
            if (IsPropertyPlayAndUpdate)
            {
                // AppLaunch commands stamp a start time here, and that value is only kept if the
                // row below is committed before the clear.
                if (EventType.Equals(GlobalIdentity.AppLaunch))
                {
                    testLogReport.CmdStartTime = GetTimestampText();
                }
                // Do not add disabled commands to TestLog report
                if (!MyTask.Commands[index].IsDisabled && IsPerformed != false || EventType.Equals(GlobalIdentity.DefineApp))
                {
                    // The outer condition is true when the command is enabled and performed, or
                    // when the event is DefineApp. Because && binds before ||, DefineApp rows are
                    // written even for disabled commands.
                    if (IsPropertyPlayAndUpdate)
                    {
                        testLogReport.TestLogCmdLineNo = (index + 1).ToString();
                        testLogReport.CmdEventData = GetCommandEventData(EventType, index);
                        testLogReport.CmdGroup = MyTask.Commands[index].Group;
                        testLogReport.CmdName = MyTask.Commands[index].Name;
                        testLogReport.CmdEndTime = GetTimestampText();
                        testLogReport.CmdWarning = Warning;
                        testLogReport.SMARTTip = SMARTTip;
                        // A non-empty checkpoint error text or caller message marks the row
                        // Failed. CheckPointErrorText wins when both are set: with text "X" and
                        // message "Y", the row records "X".
                        if (!string.IsNullOrEmpty(CheckPointErrorText) || !string.IsNullOrEmpty(CheckpointMsg))
                        {
                            // Browser-group commands are still recorded as Completed with no
                            // error, even when a checkpoint message is present.
                            if (!MyTask.Commands[index].Group.Equals(GlobalResources.Browser))
                            {
                                testLogReport.CmdStatus = MessageData.Failed;
                                testLogReport.CmdErrror = !string.IsNullOrEmpty(CheckPointErrorText) ? CheckPointErrorText:
                                    !string.IsNullOrEmpty(CheckpointMsg)? CheckpointMsg : string.Empty;
                                // The object properties table is attached only to failed rows,
                                // unlike WriteCommandStatusLog, which always attaches it.
                                testLogReport.ObjectPropertiesTable = ObjectPropertiesTbl;
                            }
                            else // for Browser OpenScript
                            {
                                testLogReport.CmdStatus = MessageData.Completed;
                                testLogReport.CmdErrror = string.Empty;
                            }
                        }
                        else
                        {
                            testLogReport.CmdStatus = MessageData.Completed;
                            testLogReport.CmdErrror = string.Empty;
                        }
                        testLogReport.SetTestLogCommandData();
                    }
                }

                // The clear runs whether or not a row was committed, so stale fields such as an
                // AppLaunch start time never carry into the next command's row.
                ClearTestLogCommandData();
            }
        }

        /// <summary>
        /// Writes a test log row with a status and error chosen by the caller, instead of deriving
        /// them from checkpoint state. Like UpdateTestLogForCommand, it is skipped during
        /// performance tests and clears the row afterwards.
        /// </summary>
        private void WriteCommandStatusLog(int index, string err, string status)
        {
            if (GlobalSysVars.DoPerfTest)
                return;
            if (IsPropertyPlayAndUpdate)
            {
                if (IsPropertyPlayAndUpdate)
                {
                    testLogReport.TestLogCmdLineNo = (index + 1).ToString();
                }

                // An empty event type is passed, so the run-suite comparison in
                // GetCommandEventData decides whether variables are resolved.
                testLogReport.CmdEventData = GetCommandEventData(string.Empty, index);

                testLogReport.CmdGroup = MyTask.Commands[index].Group;
                testLogReport.CmdName = MyTask.Commands[index].Name;
                testLogReport.CmdEndTime = GetTimestampText();
                testLogReport.CmdStatus = status;
                testLogReport.CmdErrror = err;
                testLogReport.SMARTTip = SMARTTip;
                testLogReport.ObjectPropertiesTable = ObjectPropertiesTbl;
                testLogReport.SetTestLogCommandData();
                ClearTestLogCommandData();
            }
        }

        /// <summary>
        /// Resets every per-command field of testLogReport so each row starts empty. The properties
        /// table becomes null rather than an empty table.
        /// </summary>
        private void ClearTestLogCommandData()
        {
            testLogReport.CmdName = string.Empty;
            testLogReport.CmdGroup = string.Empty;
            testLogReport.CmdEventData = string.Empty;
            testLogReport.CmdEndTime = string.Empty;
            testLogReport.CmdStartTime = string.Empty;
            testLogReport.CmdErrror = string.Empty;
            testLogReport.TestLogCmdLineNo = string.Empty;
            testLogReport.RecordedImageName = string.Empty;
            testLogReport.RuntimeImageName = string.Empty;
            testLogReport.CmdStatus = string.Empty;
            testLogReport.ObjectPropertiesTable = null;
            testLogReport.SMARTTip = string.Empty;
        }

        /// <summary>
        /// Only for tests launched from a run suite, this adds the finished test to the suite
        /// report held by the parent executor.
        /// </summary>
        private void UpdateRunSuiteReport()
        {

            if (IsFromRunSuite)
            {
                // Any status other than Test_Passed counts as a failure. When the checkpoint
                // failure count converts to more than zero, the test is also counted under
                // TestFailedCP. With CpFailed "2", both TestFailedCP and TestFailed rise by one.
                if (testLogReport.TestStatus == GlobalIdentity.Test_Passed)
                {
                    MyParent.runSuiteObject.runSuiteLogReportObj.TestPassed++;
                }
                else
                {
                    // Count Checkpoint failures
                    if (System.Convert.ToInt32(testLogReport.CpFailed) > 0)
                    {
                        MyParent.runSuiteObject.runSuiteLogReportObj.TestFailedCP++;
                    }
                    MyParent.runSuiteObject.runSuiteLogReportObj.TestFailed++;
                }

                // Resets the suite report's per-test fields before they are filled, so
                // AddTestLogData records only this test's values.
                MyParent.runSuiteObject.runSuiteLogReportObj.ResetRunSuitTestLogData();
                // Test and log paths are stored relative, through Routines.ConvertToRelativePath.
                MyParent.runSuiteObject.runSuiteLogReportObj.TestFilePath = Routines.ConvertToRelativePath(TaskFilePath);
                MyParent.runSuiteObject.runSuiteLogReportObj.TestLogFilePath = Routines.ConvertToRelativePath(testLogReport.TestLogName);
                MyParent.runSuiteObject.runSuiteLogReportObj.TestStartTime = testLogReport.TestStartTime;
                MyParent.runSuiteObject.runSuiteLogReportObj.TestEndTime = testLogReport.TestEndTime;
                MyParent.runSuiteObject.runSuiteLogReportObj.TestStatus = testLogReport.TestStatus;
                MyParent.runSuiteObject.runSuiteLogReportObj.TestError = TaskErrorText;
                MyParent.runSuiteObject.runSuiteLogReportObj.TestCPPassed = System.Convert.ToInt32(testLogReport.CpPassed);
                MyParent.runSuiteObject.runSuiteLogReportObj.TestCPFailed = System.Convert.ToInt32(testLogReport.CpFailed);
                MyParent.runSuiteObject.runSuiteLogReportObj.TestSource = testLogReport.TestSource;
                MyParent.runSuiteObject.runSuiteLogReportObj.TestPlayBrowserType = testLogReport.PlayBrowserType;
                MyParent.runSuiteObject.runSuiteLogReportObj.AddTestLogData();

                // Results are pushed only when the suite's PushUpdate setting equals the YES label
                // text.
                if (MyParent.runSuiteObject.PushUpdate.Equals(GlobalResources.YESLabelText))
                    PushResultsToHpqc();
            }
        }



        /// <summary>
        /// Sends the test log to the test management integration. It runs only when the plugin flag
        /// is set and the suite has a linked test name.
        /// </summary>
        private void PushResultsToHpqc()
        {
            if (!GlobalSysVars.HPQC_ReqdPluginEnabled)
                return;
            try
            {
                if (!string.IsNullOrEmpty(MyParent.runSuiteObject.LikedTestName))
                {
                    AAHPQCIntegration hpqc = new AAHPQCIntegration();
                    string hostname = CommonMethods.ReadConfigurationSettings(ProductComponents.Framework,
                        GlobalResources.TestManagementSectionName, CommonMethods.CongfigurationSettings.HostName.ToString(), string.Empty);
                    // The port falls back to MessageData.DefaultHPQCPort when the setting is
                    // absent, while host, user and password fall back to empty strings.
                    string port = CommonMethods.ReadConfigurationSettings(ProductComponents.Framework,
                        GlobalResources.TestManagementSectionName, CommonMethods.CongfigurationSettings.PortNumber.ToString(), MessageData.DefaultHPQCPort);
                    string usrname = CommonMethods.ReadConfigurationSettings(ProductComponents.Framework,
                        GlobalResources.TestManagementSectionName, CommonMethods.CongfigurationSettings.UserNam.ToString(), string.Empty);
                    // Get encrypted password from configuration file.
                    string pwd = CommonMethods.ReadConfigurationSettings(ProductComponents.Framework,
                        GlobalResources.TestManagementSectionName, CommonMethods.CongfigurationSettings.Passwd.ToString(), string.Empty);
                    // The stored password is decrypted with SecurityMethods before it is added to
                    // the credentials.
                    SecurityMethods objEncrypt = new SecurityMethods();
                    string decryptedPWD = objEncrypt.DecryptString(pwd, MessageData.Password);

                    hpqc.Credentials.Add(QCCredentials.HostName.ToString(), hostname);
                    hpqc.Credentials.Add(QCCredentials.Port.ToString(), port);
                    hpqc.Credentials.Add(QCCredentials.Username.ToString(), usrname);
                    hpqc.Credentials.Add(QCCredentials.Password.ToString(), decryptedPWD);

                    hpqc.LinkedTestPath = MyParent.runSuiteObject.LikedTestName;
                    hpqc.LinkedTestSetPath = MyParent.runSuiteObject.MyRunSuite.TestSet;
                    // The connection settings are validated against the suite's domain and project
                    // before the dialog is created.
                    hpqc.ValidateHPQCSettings(MyParent.runSuiteObject.MyRunSuite.DomainName,
                        MyParent.runSuiteObject.MyRunSuite.ProjectName);

                    // The dialog receives the integration object and the log file name, and it is
                    // shown and then disposed straight after Show returns.
                    FrmHPQCTrapper myDialog = new FrmHPQCTrapper();
                    myDialog.hpqc = hpqc;
                    myDialog.TestLogFile = testLogReport.TestLogName;
                    myDialog.Show();
                    myDialog.Dispose();
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Passes the action string to the run suite object's PerformEvents.
        /// </summary>
        public void FireRunSuiteRequestEvent(string action)
        {
            runSuiteObject.PerformEvents(action);
        }

        /// <summary>
        /// Handles a pause, resume or abort request for the executor that raised it. Nothing
        /// happens while remote debugging is on. An executor with no child acts on the request
        /// itself. One with a child records the request and passes it down.
        /// </summary>
        public void PerformRequest(object sender, string Request)
        {


            if (!GlobalSysVars.RemoteDebug)
            {

                try
                {
                    if (sender is ConcreteTaskExecutor)
                    {
                        ConcreteTaskExecutor c2 = (ConcreteTaskExecutor)sender;
                        if (c2.containChild.Equals(false))
                        {
                            if (Request.Equals(CommonMethods.TaskAction.Pausing.ToString()))
                            {
                                // Pausing sets the suspended flag, then pumps Windows messages
                                // until IsNextCmdOccur turns true, so the status is reported as
                                // Paused only after that flag is set.
                                c2.IsThreadSuspended = true;
                                while (c2.IsNextCmdOccur.Equals(false))
                                {
                                    Application.DoEvents();
                                }
                                Request = CommonMethods.TaskStatus.Paused.ToString();

                            }
                            else if (Request.Equals(CommonMethods.TaskAction.Resuming.ToString()))
                            {
                                // Resuming clears the suspended flag and pulses the thread so a
                                // waiting execution thread can continue.
                                c2.IsThreadSuspended = false;
                                c2.PulseThread();
                                Request = CommonMethods.TaskStatus.Resume.ToString();
                            }
                            else if (Request.Equals(CommonMethods.TaskAction.Aborting.ToString()))
                            {
                                // Aborting clears suspension and sets the stop flag before
                                // pulsing, so a paused thread wakes up and sees the stop. The
                                // handler then waits for IsStopTaskReady before reporting
                                // Completed.
                                c2.IsThreadSuspended = false;
                                c2.IsStopHotKeyFired = true;
                                c2.PulseThread();
                                while (c2.IsStopTaskReady.Equals(false))
                                {
                                    Application.DoEvents();
                                }
                                Request = CommonMethods.TaskStatus.Completed.ToString();
                            }
                            // Requests other than the three actions reach this line unchanged and
                            // become the status as they are. The parent is then notified through
                            // FireResponseEvent.
                            c2.MyStatus = Request;
                            c2.MyParent.FireResponseEvent();

                        }
                        else
                        {
                            // A parent stores the raw request as its status. On abort it also sets
                            // its own stop flag, so it stops as well as its child.
                            c2.MyStatus = Request;
                            if (Request.Equals(CommonMethods.TaskAction.Aborting.ToString()))
                            {
                                c2.IsStopHotKeyFired = true;
                            }
                            // Forwarding through the child's FireRequestEvent repeats this
                            // handling one level down, until the executor without a child acts on
                            // the request.
                            c2.MyChild.FireRequestEvent(Request);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Write(Log.Modules.PlayerExecutor,
                        Log.LogTypes.Error,
                        MessageData.RequestsHandlingError,
                        string.Empty,
                        ex);

                }

            }
        }

        /// <summary>
        /// Carries a child's response up the chain. The top task, which has no parent but does have
        /// a child, copies the child's status and suspended state and marks itself at a command
        /// boundary, so it stays suspended only while the child is.
        /// Any other task passes the response to its parent. A task with neither parent nor child
        /// would hit a null MyParent here, and that exception is logged.
        /// </summary>
        public void RequestedResponse(object sender)
        {

            try
            {
                if (sender is ConcreteTaskExecutor && !sender.Equals(null))
                {
                    ConcreteTaskExecutor c2 = (ConcreteTaskExecutor)sender;
                    if (c2.MyParent == null && c2.MyChild != null)
                    {
                        c2.IsThreadSuspended = c2.MyChild.IsThreadSuspended;
                        c2.MyStatus = c2.MyChild.MyStatus;
                        // Setting IsNextCmdOccur here lets the top task's own pause wait in
                        // PerformRequest finish once the child has answered.
                        c2.IsNextCmdOccur = true;
                    }
                    else
                    {
                        c2.MyParent.FireResponseEvent();
                    }

                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.PlayerExecutor,
                    Log.LogTypes.Error,
                    MessageData.ResponseHandlingError,
                    string.Empty,
                    ex);
            }
        }

        /// <summary>
        /// Raises the request to whatever handler is attached to requestHandler, passing this
        /// executor as the sender.
        /// </summary>
        public void FireRequestEvent(String Request)
        {
            requestHandler(this, Request);
        }

        /// <summary>
        /// Raises the response to whatever handler is attached to responseHandler, passing this
        /// executor as the sender.
        /// </summary>
        public void FireResponseEvent()
        {
            responseHandler(this);
        }


        /// <summary>
        /// Decides whether the command at index leads to MakeCommandCallDecision, and returns true
        /// only when it was called with a real index. The decision uses the command's group, its
        /// disabled flag, lastMarkIndex, currentCmdIndex and the characters stored in ecrsCPREgq.
        /// </summary>
        private bool ProcessCommandAt(int index)
        {
            bool IsCallNextCommand = false;

            // For the last command, a disabled, ControlFlow or empty-group command calls
            // MakeCommandCallDecision with -1 and returns false. Any other last command uses its
            // own index and returns true. With 5 commands, index 4 takes this path.
            if (index == MyTask.Commands.Count - 1)
            {
                if (MyTask.Commands[index].IsDisabled || MyTask.Commands[index].Group.ToLower() == CommandGroupEnum.ControlFlow.ToString().ToLower() || MyTask.Commands[index].Group.ToLower() == string.Empty)
                {
                    MakeCommandCallDecision(-1, true);
                }
                else
                {
                    MakeCommandCallDecision(index, true);
                    IsCallNextCommand = true;
                }
            }
            else
            {

                // The empty block returns false for any in-range command that has a non-empty
                // group and is either disabled or outside ControlFlow. Other commands reach the
                // switch on their lowercased group.
                if (index < MyTask.Commands.Count && (MyTask.Commands[index].IsDisabled || MyTask.Commands[index].Group.ToLower() != CommandGroupEnum.ControlFlow.ToString().ToLower()) && MyTask.Commands[index].Group.ToLower() != string.Empty)
                {
                }
                else
                {
                    switch (MyTask.Commands[index].Group.ToLower())
                    {
                        case "compositecommand":
                        case "database":
                        case "client":
                        case "excel":
                        case "outlook":
                        case "webservice":
                            // When a mark exists, the call happens only if the current command
                            // directly follows the mark and the mark's character is 'P'. This
                            // branch passes CmdLineNo rather than index. For example,
                            // lastMarkIndex 3 and currentCmdIndex 4 check ecrsCPREgq[3].
                            if (lastMarkIndex != -1)
                            {
                                if ((currentCmdIndex - 1).Equals(lastMarkIndex))
                                {
                                    if (ecrsCPREgq[lastMarkIndex].CompareTo('P').Equals(0))
                                    {
                                        MakeCommandCallDecision(CmdLineNo, true);
                                        IsCallNextCommand = true;
                                    }
                                }
                            }
                            else if (currentCmdIndex.Equals(-1))
                            {
                                MakeCommandCallDecision(index, true);
                                IsCallNextCommand = true;
                            }
                            break;
                        case "condition":
                        case "do":
                        case "elseif":
                        case "loop":
                        case "repeatuntil":
                        case "while":
                            // With a mark, the command must directly follow it and its own
                            // character must be 'F'. The call is then made unless the mark's
                            // character is 'T'.
                            if (lastMarkIndex >= 0)
                            {
                                if (currentCmdIndex - lastMarkIndex == 1)
                                {
                                    char c2 = ecrsCPREgq[currentCmdIndex];
                                    if (c2.CompareTo('F').Equals(0))
                                    {
                                        char c1 = ecrsCPREgq[lastMarkIndex];
                                        if (c1.CompareTo('T').Equals(0))
                                        {
                                            // No Call
                                        }
                                        else
                                        {
                                            MakeCommandCallDecision(index, true);
                                            IsCallNextCommand = true;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // With a negative mark, the same adjacency and 'F' test apply
                                // without checking the mark's character. If lastMarkIndex is -1,
                                // currentCmdIndex must be 0.
                                if (currentCmdIndex - lastMarkIndex == 1)
                                {
                                    char c2 = ecrsCPREgq[currentCmdIndex];
                                    if (c2.CompareTo('F').Equals(0))
                                    {
                                        MakeCommandCallDecision(index, true);
                                        IsCallNextCommand = true;
                                    }
                                }
                            }
                            break;

                        default:
                            // When currentCmdIndex is set, the call needs currentCmdIndex to equal
                            // lastMarkIndex, the character there to be 'P', and a group that is
                            // neither ErrorHandling nor empty.
                            if (currentCmdIndex != -1)
                            {
                                if (currentCmdIndex == lastMarkIndex)
                                {
                                    if (ecrsCPREgq[currentCmdIndex].CompareTo('P').Equals(0) && MyTask.Commands[index].Group.ToLower() != CommandGroupEnum.ErrorHandling.ToString().ToLower() && MyTask.Commands[index].Group.ToLower() != string.Empty)
                                    {
                                        MakeCommandCallDecision(index, true);
                                        IsCallNextCommand = true;
                                    }
                                }
                                else
                                {
                                    //No Call
                                }
                            }
                            else
                            {
                                // When currentCmdIndex is -1, every group except ErrorHandling and
                                // empty triggers the call.
                                if (!(MyTask.Commands[index].Group.ToLower() == CommandGroupEnum.ErrorHandling.ToString().ToLower() || MyTask.Commands[index].Group.ToLower() == string.Empty))
                                {
                                    MakeCommandCallDecision(index, true);
                                    IsCallNextCommand = true;
                                }
                            }
                            break;
                    }

                }
            }

            return IsCallNextCommand;
        }


        /// <summary>
        /// Leaves the current frame when this executor has a child, and it may replace both index
        /// and PlayCmd through the ref parameters.
        /// </summary>
        private void ReturnFromFrame(ref int index, ref PlayCommand PlayCmd)
        {
            if (containChild)
            {
                // A command whose MyCommandExecutionType is 11 hands control on through
                // TransferControl before the frame is unwound.
                if (((CommandStep)PlayCmd).MyCommandExecutionType().Equals(11))
                {
                    GObjPool.ContainsKey<PoolItem>("TaskExec");
                    ((CommandStep)PlayCmd).TransferControl();
                }

                // With a call stack, loop storage is saved and the previous command is popped if
                // any remain. The popped step then runs PopStackToStack.
                if (callStack != null)
                {
                    SetLoopStorage(ref index);

                    if (callStack.Count >= 1)
                    {
                        PlayCmd = (PlayCommand)callStack.Pop();
                        ((CommandStep)PlayCmd).PopStackToStack();
                    }
                }
                else
                {
                    // Without a call stack, the current loop name system variable is cleared and
                    // block skipping ends.
                    SetLoopStorage(ref index);
                    GlobalSysVars.SetSystemVariable("$CurrentLoopName$", string.Empty);
                    isSkippingBlock = false;
                }
            }
        }

        /// <summary>
        /// Either continues inside an active error handler or stops playback. Skipping needs at
        /// least one counted error and a non-empty error-handling stack. Otherwise play stops and
        /// the error is raised with a 1-based line number, so index 4 reports line "5".
        /// </summary>
        private void HandleStopOnError(string ErrCommandLine, ref int index, ref string cmdLineNo)
        {
            if (ErrorCnt > 0 && StackErrorHandling != null && StackErrorHandling.Count > 0)
            {
                SkipErrorHandlingLogic(ErrCommandLine, ref index);
            }
            else
            {
                IsErrorHandling = false;
                IsStopPlay = true;
                cmdLineNo = (index + 1).ToString();
                ThrowErrorMsgForCatch(ErrCommandLine, cmdLineNo);
            }

        }

        /// <summary>
        /// Moves to the next command after a step. A non-empty error first goes through
        /// HandleStopOnError. Next, a catch loop that is still in range jumps index back to the
        /// index from HandleCatchLoopCountAndReturnIndex, a call stack pops the previous command,
        /// and otherwise the step's loop counter is increased.
        /// </summary>
        private void AdvanceToNextCommand(ref string err, ref int index, ref string cmdLineNo, ref PlayCommand PlayCmd)
        {
            if (!string.IsNullOrEmpty(err))
            {
                HandleStopOnError(err, ref index, ref cmdLineNo);
                // The catch-loop jump happens while HandleErrorCatchLoopCount is at most
                // ReturnSkipCounter. If the target command has an object name parameter,
                // IsSnapTaken is set.
                if (((CommandStep)PlayCmd).HandleErrorCatchLoopCount() <= ((CommandStep)PlayCmd).ReturnSkipCounter())
                {
                    index = ((CommandStep)PlayCmd).HandleCatchLoopCountAndReturnIndex();
                    isSkippingBlock = false;
                    if (MyTask.Commands[index].GetParameter(MessageData.ObjectName) != null)
                    {
                        IsSnapTaken = true;
                    }
                }
                else if (callStack != null)
                {
                    // On the error path the popped command is not given PopStackToStack, unlike
                    // the success path below.
                    SetLoopStorage(ref index);
                    if (callStack.Count >= 1)
                    {
                        PlayCmd = (PlayCommand)callStack.Pop();
                    }
                }
                else // No Loop Skipping Case
                {
                    ((CommandStep)PlayCmd).IncreaseLoopStepCounter();
                    isSkippingBlock = false;
                }

            }
            else
            {
                // The success path uses the same three-way choice, and it saves loop storage
                // before both the pop and the counter step.
                if (((CommandStep)PlayCmd).HandleErrorCatchLoopCount() <= ((CommandStep)PlayCmd).ReturnSkipCounter())
                {
                    index = ((CommandStep)PlayCmd).HandleCatchLoopCountAndReturnIndex();
                    isSkippingBlock = false;
                    if (MyTask.Commands[index].GetParameter(MessageData.ObjectName) != null)
                    {
                        IsSnapTaken = true;
                    }
                }
                else if (callStack != null)
                {
                    SetLoopStorage(ref index);
                    if (callStack.Count >= 1)
                    {
                        PlayCmd = (PlayCommand)callStack.Pop();
                        ((CommandStep)PlayCmd).PopStackToStack();
                    }
                }
                else // No Loop Skipping Case
                {
                    SetLoopStorage(ref index);
                    ((CommandStep)PlayCmd).IncreaseLoopStepCounter();
                    isSkippingBlock = false;
                }
            }

        }

        /// <summary>
        /// Runs a workflow preview on a separate thread while the UI thread keeps pumping messages.
        /// It then replaces the diagram command in the task and records success in the system and
        /// ROI logs.
        /// </summary>
        private void RunWorkflowPreview()
        {
            try
            {
                Thread thread;


                WorkflowRunner ewfr = new WorkflowRunner();
                // The runner is given this executor. Its done flag, return value and error are
                // reset before the thread starts, so the wait loop only ends when this run sets
                // the flag.
                ewfr.dj = this;
                ewfr.wfRunCommandDone = false;
                ewfr.retValue = string.Empty;
                ewfr.error = string.Empty;
                // ShowUI comes from the runtime window setting, and MessageData.ManagedReportView
                // is the default.
                ewfr.ShowUI = CommonMethods.ReadConfigurationSettings(ProductComponents.Framework, GlobalResources.ViewSectionName, CommonMethods.CongfigurationSettings.RuntimeWin.ToString(), MessageData.ManagedReportView);
                isIgnoreErrorMessage = true;
                thread = new Thread(ewfr.ScanWFRun);
                // The worker thread is set to a single-threaded apartment, which Windows Forms and
                // COM components on that thread need.
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                // The wait loop calls Application.DoEvents so the UI thread keeps handling
                // messages until the runner sets wfRunCommandDone.
                while (!ewfr.wfRunCommandDone)
                {
                    Application.DoEvents();
                    Application.DoEvents();
                }

                // The old diagram command is removed before SetDiagram's result is added, so the
                // task's command list ends with a single new diagram entry.
                workflowPreview.RemoveDiagramCommand();
                MyTask.Commands.Add(workflowPreview.SetDiagram());
                SetValuesToWriteSysLog(MyTask.FilePath, string.Empty, RunStatus.Success.ToString(), System.Convert.ToInt32(RunStatus.Success));
                WriteRoiLog(MyTask.FilePath);
                TaskComplete++;
            }
            catch (Exception ex)
            {
                // A failure on this thread counts toward TaskFail, writes a failure system log
                // entry and logs the exception.
                TaskFail++;
                SetValuesToWriteSysLog(MyTask.FilePath, string.Empty, RunStatus.Failure.ToString(), System.Convert.ToInt32(RunStatus.Failure));
                Log.Write(Log.Modules.PlayerExecutor,
                    Log.LogTypes.Error,
                    ex.Message,
                    string.Empty,
                    ex);
            }
        }

        /// <summary>
        /// Builds and writes one system log entry for a play run. The description joins the file
        /// type derived from the extension, the run marker, Desc, and then either the suite suffix
        /// or the file path. Any exception is logged instead of thrown.
        /// </summary>
        public void SetValuesToWriteSysLog(string FullPath, string RelPath, string Desc, int status)
        {
            try
            {
                LogXml objLogXml = new LogXml();
                string LogDescription = string.Empty;
                objLogXml.SetDateTime();
                objLogXml.SysLogSubC = System.Convert.ToInt32(SysLogSubCat.PlayModule);
                string filePath = objLogXml.SetFileNameAndPath(FullPath, RelPath);
                // The main type comes from the trimmed, lowercased extension of the relative path
                // that SetFileNameAndPath stored.
                string mainType = objLogXml.SetSysLogMainType(Path.GetExtension(objLogXml.FileRelPath).Trim().ToLower());

                if (IsFromRunSuite)  // Set RunSuite to LogXml object
                {
                    string NPath = MyParent.TaskFilePath;
                    string relPath = Routines.ConvertToRelativePath(NPath);
                    Application.DoEvents();
                    objLogXml.SuiteName = relPath;
                    int Length = relPath.Length;
                    // The suffix is the parent suite's relative path from the run-suite marker to
                    // the end. If the marker starts at position 7 of a 20-character path, the last
                    // 13 characters are used. If the marker is missing, IndexOf returns -1,
                    // Substring throws, and the error is logged.
                    int startIndex = relPath.IndexOf(MessageData.RunSuiteDotProvider);
                    string sufix = relPath.Substring(startIndex, (Length - startIndex));
                    LogDescription = mainType + objLogXml.RunC + objLogXml.CommaC + Desc + objLogXml.CommaC + objLogXml.RunSuiteC + sufix;
                }
                else
                {
                    LogDescription = mainType + objLogXml.RunC + objLogXml.CommaC + Desc + objLogXml.CommaC + filePath;
                }

                objLogXml.Description = LogDescription;
                objLogXml.Status = status;

                objLogXml.WriteToSystemLog();
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.PlayerExecutor,
                    Log.LogTypes.Error,
                    MessageData.SysLogWriteError,
                    string.Empty,
                    ex);
            }
        }

        /// <summary>
        /// Writes one ROI log record for a completed task. It uses the relative task path, the
        /// execution-completed status, the fixed time-saved-per-completion value as the ROI, and an
        /// empty rename name.
        /// </summary>
        private void WriteRoiLog(string strROITaskPath)
        {
            ROILogClass roiLog = new ROILogClass(new TaskROIProperty()
            {
                taskName = Routines.ConvertToRelativePath(strROITaskPath),
                taskStatus = TaskStatusEnum.ExecutionCompleted,
                taskRoi = System.Convert.ToDouble(ROIConstant.TimeSavedPerCompletion),
                renameTaskName = string.Empty
            });
            roiLog.WriteToRoiLogFile();
        }
    }
}
