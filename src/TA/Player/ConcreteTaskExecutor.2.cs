/*
 * Runs a task file in the player and records how the run ended. ExecuteTask is the main path: it
 * opens the file as a workflow, run suite or process according to its extension, and asks for a
 * login when the task needs one. It then repeats the run as the repeat mode says, once per entry
 * of RepeatBrowsersArray on each pass, and afterwards saves properties, status, the recent-file
 * list and an optional email. When IsScript is set, ExecuteScript takes its place and runs the
 * same repeat modes through ProcessOutputCommand. WaitThread and PulseThread pause and resume the
 * run through Monitor on Signal, and ArchiveTaskFile appends a text summary for starter licenses
 * through WriteRunReport.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using Automation.Common;
using Automation.Common.Configuration;
using Automation.Core.Shared.Enums;
using Automation.Core.TaskModel;
using Automation.PlayerCommon;
using TA.Player;
using Automation.Common.SystemLog;
using FileCommands;

namespace TA.Player
{
    /// <summary>
    ///     Class represents implementation of abstract interface of ITaskExecutor
    ///     responsible for execution of a task
    /// </summary>
    public partial class ConcreteTaskExecutor : TaskExecutor
    {
        /// <summary>
        /// Add necessary information to end of task execution details file
        /// </summary>
        private void ArchiveTaskFile(string fileFullPath)
        {
            // Acts only for a FreeStarter license running as TaskAgent, and only when the task
            // path contains ApplicationPath; in every other case the method writes nothing.
            if (Routines.LicenseType == LicenseTypes.FreeStarter)
            {
                // Starter mode logs should be written to different file 
                if (Routines.PlayerType == Routines.PlayerTypes.TaskAgent)
                {
                    bool isApplicationPathAlreadyExist = false;
                    isApplicationPathAlreadyExist = fileFullPath.Contains(ApplicationPath);
                    if (isApplicationPathAlreadyExist)
                    {
                        // Skips ApplicationPath, the product folder name and one separator after
                        // each. With an ApplicationPath of 10 characters and a ProductName of 4,
                        // startIndex is 10+1+4+1 = 16, so the rest is the task's path relative to
                        // the product folder.
                        int startIndex = ApplicationPath.Length + 1 + CommonMethods.ProductName.Length + 1;
                        string filePath = fileFullPath.Substring(startIndex);
                        // Handling the exceptions like eg. FunctionName0000000000.process
                        string extension = Path.GetExtension(filePath);
                        // The extension is lowercased before the three comparisons below. A file
                        // whose extension matches none of them keeps its own name and extension in
                        // the log folder.
                        extension = extension.ToLower();
                        bool isProcessTask = (extension.CompareTo(CommonMethods.TaskFileExtension) == 0)
                                             || (extension.CompareTo(Properties.GlobalResources.ProcessExtension) == 0)
                                             || (extension.CompareTo(Properties.GlobalResources.BPExtension) == 0);
                        if (isProcessTask)
                        {
                            // Strips the file's own extension, whichever of the three it is.
                            filePath = filePath.Substring(0, filePath.Length - extension.Length);
                            filePath += Properties.GlobalResources.StarterLogFileExtension;
                        }
                        // The log path is ApplicationPath, then the run-task, starter-extension
                        // and starter-log folder resources, then the relative path. The parts are
                        // joined with no separator added, so the separators must come from the
                        // resource values themselves.
                        StringBuilder tempBuilder = new StringBuilder();
                        tempBuilder.Append(ApplicationPath);
                        tempBuilder.Append(Properties.GlobalResources.RunTaskFolder);
                        tempBuilder.Append(Properties.GlobalResources.StarterExtensionPath);
                        tempBuilder.Append(Properties.GlobalResources.StarterLogFolder);
                        tempBuilder.Append(filePath);
                        string selectedFileFullPath = tempBuilder.ToString();

                        // The directory is created only when the file is missing and its folder is
                        // missing too; an existing log file is appended to, not replaced.
                        if ((!File.Exists(selectedFileFullPath))
                            && (!Directory.Exists(Path.GetDirectoryName(selectedFileFullPath))))
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(selectedFileFullPath));
                        }
                        // The summary is written to the derived log path, while fileFullPath, the
                        // original task path, goes into the report's name line.
                        WriteRunReport(selectedFileFullPath, fileFullPath);
                    }
                }
            }
        }

        /// <summary>
        /// Appends a block to filePath in UTF-16 (Encoding.Unicode), one File.AppendAllText call
        /// per line, so the file is created on first use. The order is a blank line, the header,
        /// the suite or task name, last run time, status, browsers, repeat text, result, an error
        /// line only when the result is not Pass, and the footer.
        /// </summary>
        private void WriteRunReport(string filePath, string fileFullPath)
        {
            StringBuilder anyFileSummary = new StringBuilder();
            Encoding encode = Encoding.Unicode;
            File.AppendAllText(filePath, Environment.NewLine, encode);
            anyFileSummary = anyFileSummary.Append(Properties.GlobalResources.CalulateTaskMetricHeaderNameSummary);
            anyFileSummary.Append(Environment.NewLine);
            File.AppendAllText(filePath, anyFileSummary.ToString(), encode);

            //Write new values to targeted file
            anyFileSummary = new StringBuilder();
            // IsRunSuite picks the label only; the value after it is always the full task path
            // passed in.
            if (IsRunSuite)
            {
                anyFileSummary.Append(Properties.GlobalResources.RunSuiteName);
            }
            else
            {
                anyFileSummary.Append(Properties.GlobalResources.TaskName);
            }
            anyFileSummary.Append(fileFullPath);
            anyFileSummary.Append(Environment.NewLine);
            File.AppendAllText(filePath, anyFileSummary.ToString(), encode);

            anyFileSummary = new StringBuilder();
            anyFileSummary.Append(Properties.GlobalResources.LastRunTimeText);
            anyFileSummary.Append(LastRunTime);
            anyFileSummary.Append(Environment.NewLine);
            File.AppendAllText(filePath, anyFileSummary.ToString(), encode);

            anyFileSummary = new StringBuilder();
            anyFileSummary.Append(Properties.GlobalResources.StatusText);
            anyFileSummary.Append(TaskStatus.ToString());
            anyFileSummary.Append(Environment.NewLine);
            File.AppendAllText(filePath, anyFileSummary.ToString(), encode);

            anyFileSummary = new StringBuilder();
            anyFileSummary.Append(Properties.GlobalResources.BrowserText);
            // GetRepeatBrowserNames returns an empty string when an entry can't be converted, so a
            // bad browser list gives an empty browser line and does not stop the report.
            anyFileSummary.Append(GetRepeatBrowserNames());
            anyFileSummary.Append(Environment.NewLine);
            File.AppendAllText(filePath, anyFileSummary.ToString(), encode);

            anyFileSummary = new StringBuilder();
            anyFileSummary.Append(Properties.GlobalResources.RepeatOperationText);
            // errorTextBuffer holds the repeat-mode description set when the repeat switch starts,
            // such as the count followed by the RepeatSteps text.
            anyFileSummary.Append(errorTextBuffer);
            anyFileSummary.Append(Environment.NewLine);
            File.AppendAllText(filePath, anyFileSummary.ToString(), encode);

            anyFileSummary = new StringBuilder();
            anyFileSummary.Append(Properties.GlobalResources.ResultText);
            // An empty result is replaced in the TaskResult field itself, not just in the output.
            // Later readers, such as the Pass comparison below and the notification emails, then
            // see ResultUnknown.
            if (String.IsNullOrEmpty(TaskResult))
            {
                TaskResult = Properties.GlobalResources.ResultUnknown;
            }
            anyFileSummary.Append(TaskResult);
            anyFileSummary.Append(Environment.NewLine);
            File.AppendAllText(filePath, anyFileSummary.ToString(), encode);

            // CompareTo is exact against the Pass resource, so ResultUnknown or any other text
            // adds the error-description line with TaskErrorText.
            if (TaskResult.CompareTo(Properties.GlobalResources.Pass) != 0)
            {
                anyFileSummary = new StringBuilder();
                anyFileSummary.Append(Properties.GlobalResources.ErrorDescText);
                anyFileSummary.Append(TaskErrorText);
                anyFileSummary.Append(Environment.NewLine);
                File.AppendAllText(filePath, anyFileSummary.ToString(), encode);
            }

            anyFileSummary = new StringBuilder();
 anyFileSummary = anyFileSummary.Append(Properties.GlobalResources.TaskExecutionDetailsFooter);
            anyFileSummary.Append(Environment.NewLine);
            File.AppendAllText(filePath, anyFileSummary.ToString(), encode);
        }
        /// <summary>
        /// Turns each non-empty entry of RepeatBrowsersArray, parsed as an int, into a name through
        /// GetPlayBrowserType. The names are joined with the Comma resource, and any trailing comma
        /// characters are trimmed.
        /// </summary>
        private string GetRepeatBrowserNames()
        {
            try
            {
                StringBuilder tempBuilder = new StringBuilder();
                for(int i = 0; i< RepeatBrowsersArray.Length; i++) 
                {
                    if(!string.IsNullOrEmpty(RepeatBrowsersArray[i]))
                    {
                        // A non-numeric entry makes Convert.ToInt32 throw, and the catch below
                        // then returns an empty string for the whole list, not just a shorter one.
                        tempBuilder.Append( GetPlayBrowserType(Convert.ToInt32(RepeatBrowsersArray[i])));
                        // The comma depends on the index, not on what follows, so an empty last
                        // entry leaves a trailing comma, e.g. "A,B," for {"1","2",""}, which is
                        // trimmed below.
                        if (i != (RepeatBrowsersArray.Length-1))
                        {
                            tempBuilder.Append(Properties.GlobalResources.Comma);
                        }
                    }

                }
                return tempBuilder.ToString().TrimEnd(Properties.GlobalResources.Comma.ToCharArray());
            }
            catch(Exception) 
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// This method makes other thread to wait on this lock (see Monitor.wait)    
        /// </summary>
        public void WaitThread()
        {
            // Blocks the calling thread while IsThreadSuspended is true. The flag is checked in a
            // loop after each wake-up, so a Pulse that leaves IsThreadSuspended set sends the
            // thread straight back to waiting. Another thread must clear the flag before calling
            // PulseThread.
            lock (Signal)                    // thread acquires the lock
            {
                ResetStopAndPauseTaskey();
                // For a run started from a run suite, the parent's flag is mirrored so the suite
                // sees the same paused state.
                if(IsFromRunSuite)
                {
                    //Same boolean paused value should update in Runsuite also 
                    MyParent.IsThreadSuspended = IsThreadSuspended;
                }
                while (IsThreadSuspended)      // condition indicating we should wait
                    Monitor.Wait(Signal);        // thread releases lock until it reacquires it
                                                 // when its timed wait passes or it receives a Pulse()
            }
        }

        /// <summary>
        /// This method will end a waiting state on the thread and allow it to resume processing   
        /// </summary>
        public void PulseThread()
        {
            // Wakes one thread waiting on Signal in WaitThread, after restoring the stop and pause
            // keys and clearing IsNextCmdOccur here and in the parent suite. Because it takes the
            // same lock, the pulse can't be sent between the waiter's flag check and its
            // Monitor.Wait.
            lock (Signal)                    // thread acquires the lock
            {
                SetStopAndPauseTaskKey();
                IsNextCmdOccur = false;
                if (IsFromRunSuite)
                {
                    MyParent.IsNextCmdOccur = IsNextCmdOccur;
                }
                Monitor.Pulse(Signal);           // pulse a signal
            }
        }

        /// <summary>
        /// Same as PulseThread() but leaves the stop and pause keys alone: it only clears
        /// IsNextCmdOccur, mirrors it to the parent suite and pulses one waiter. The bool argument
        /// is not read.
        /// </summary>
        public void PulseThread(bool test)
        {
            lock (Signal)
            {
                IsNextCmdOccur = false;
                if (IsFromRunSuite)
                {
                    MyParent.IsNextCmdOccur = IsNextCmdOccur;
                }
                Monitor.Pulse(Signal);
            }
        }

        public void ExecuteScript()
        {
            // Script path, used when IsScript is set; it does nothing for a FreeStarter license.
            // Repeat settings come from the task's property entry, not from MyTask, and each pass
            // is one ExecuteScriptCommand call with no per-browser loop.
            if (Routines.LicenseType != LicenseTypes.FreeStarter)
            {
                try
                {
                    int i = 0;
                    Property taskProperty = new Property();
                    taskProperty = Property.LoadEntry(Automation.Common.Routines.ConvertToRelativePath(TaskFilePath), false);
                    TotalLines = 0;
                    // RepeatMode and RepeatTimes come straight from the property entry. A
                    // RepeatMode that matches no TaskRepeatKind reaches the default branch and
                    // only shows a message; status and last run time are still written after the
                    // switch.
                    RepeatType = Convert.ToInt32(taskProperty.RepeatMode);
                    Times = Convert.ToString(taskProperty.RepeatTimes);
                    TimeBetRepeat = taskProperty.TimeBetRepsInterval;
                    IsRepeatOnError = taskProperty.IsUponErrorContinue;

                    switch (RepeatType)
                    {
                        case (int)TaskRepeatKind.ConstantFirstStep:
                            errorTextBuffer = Properties.GlobalResources.NoRepeatSteps;
                            ExecuteScriptCommand();
                            break;

                        case (int)TaskRepeatKind.Counter:
                            errorTextBuffer = Times + Properties.GlobalResources.RepeatSteps;
                            // Wait between passes only, never after the last one: with Times "3"
                            // the script runs three times and waits twice. A hot key or a failing
                            // CheckErrorAndUponErrorStop ends the loop early.
                            int numberOfTimes = Convert.ToInt32(Times);
                            for (i = 0; i < numberOfTimes; i++)
                            {
                                //If hot key is fired break the execution of repeat
                                if (IsStopHotKeyFired) break;
                                ExecuteScriptCommand();
                                if (CheckErrorAndUponErrorStop()) break;
                                // IsStopPlay is cleared after each pass, so the loop condition in
                                // the other modes only sees a stop set during the wait that
                                // follows.
                                IsStopPlay = false;

                                //idle time should be added between repeats.
                                if (i != (numberOfTimes - 1))
                                {
                                    WaitForTimeBetweenRepeat();
                                }
                            }
                            break;
                        case (int)TaskRepeatKind.Forever:
                            errorTextBuffer = Properties.GlobalResources.StepsUntilStopped;
                            //play until the stop button is pressed or next command is coming
                            while (!IsStopPlay)
                            {
                                //If hot key is fired break the execution of repeat
                                if (IsStopHotKeyFired) break;
                                ExecuteScriptCommand();
                                i++;
                                if (CheckErrorAndUponErrorStop()) break;
                                IsStopPlay = false;

                                //idle time should be added between repeats.
                                if (!IsStopHotKeyFired)
                                {
                                    WaitForTimeBetweenRepeat();
                                }
                            }
                            break;
                        case (int)TaskRepeatKind.UntilTime:
                            errorTextBuffer = Times + Properties.GlobalResources.StepsForTime;
                            bool noTimeRemaining = true;

                            // The difference of two NativeMethods.endtX1yie() readings is compared
                            // with GetTotalRepeatTimeInMilliSec after each pass, so the last pass
                            // may overrun the limit. With a limit of 60000 and about 25000 per
                            // pass including the wait, the checks see 25000, 50000 and 75000, and
                            // the third pass is the last.
                            long startCount = NativeMethods.endtX1yie();
                            long totalRepeatTimeInMSec = GetTotalRepeatTimeInMilliSec();

                            //play until the stop button is pressed or next command is coming
                            while (noTimeRemaining && !IsStopPlay)
                            {
                                //If hot key is fired break the execution of repeat
                                if (IsStopHotKeyFired) break;
                                ExecuteScriptCommand();
                                i++;

                                long endCount = NativeMethods.endtX1yie();
                                long totalCountingTime = endCount - startCount;
                                // Elapsed time is checked before the error check, and the wait is
                                // skipped once the time is used up, so the loop ends with no idle
                                // delay.
                                if (totalCountingTime >= totalRepeatTimeInMSec)
                                {
                                    noTimeRemaining = false;
                                }
                                if (CheckErrorAndUponErrorStop()) break;
                                IsStopPlay = false;

                                //idle time should be added between repeats.
                                if (noTimeRemaining)
                                {
                                    WaitForTimeBetweenRepeat();
                                }
                            }
                            break;
                        default:
                            CommonMethods.ShowMessage(Properties.GlobalResources.RepeatTaskMessage + RepeatType +
                                                      Properties.GlobalResources.RepeatTaskTypeNotExist);
                            break;
                    }

                    // Status and last run time are set before the email so the message carries
                    // this run's values, and both are then written back into the task's property
                    // entry.
                    SetTaskStatus();
                    SetLastRunTime();
                    if (taskProperty.IsSendEmail)
                    {
                        CommandLineProperty cmdProperty = new CommandLineProperty();
                        cmdProperty.FilePath = TaskFilePath;
                        cmdProperty.LastRunTime = CommonMethods.FormateDateTime(LastRunTime, '/', ':');
                        cmdProperty.Status = TaskStatus.ToString();
						// Defaults the result as WriteRunReport does, again storing ResultUnknown
						// in the field.
						if (String.IsNullOrEmpty(TaskResult))
						{
							TaskResult = Properties.GlobalResources.ResultUnknown;
						}
                        cmdProperty.Result = TaskResult;
                        cmdProperty.ErrorText = TaskErrorText;
                        cmdProperty.RepeatType = taskProperty.RepeatMode;
                        cmdProperty.RepeatTimes = Times;
                        cmdProperty.Description = taskProperty.Description;
                        cmdProperty.ToEmailIds = taskProperty.Email;
                        cmdProperty.SendNotificationMail();
                    }

                    //save the last updated time
                    taskProperty.UpdateSingleAttribute(Automation.Common.Routines.ConvertToRelativePath(TaskFilePath), Property.Attributes.LastRunTime,
                                                       CommonMethods.FormateDateTime(LastRunTime, '/', ':'));
                    //to save requirement status
                    taskProperty.UpdateSingleAttribute(Automation.Common.Routines.ConvertToRelativePath(TaskFilePath), Property.Attributes.Status,
                                                       TaskStatus.ToString());

                    // IsStopTaskReady is set on both the success and the exception path, so
                    // anything watching it learns the run is over either way.
                    IsStopTaskReady = true;
                }
                catch (Exception ex)
                {
                    IsStopTaskReady = true;
                    TaskErrorText = Properties.GlobalResources.TaskExecutionFailed;
                    Log.Write(Log.Modules.ConcreteTaskExec, Log.LogTypes.Error, Properties.GlobalResources.InErrorExecution, TaskErrorText, ex);
                }
            }
        }

        // Method to execute a single scrip line
        public void ExecuteScriptCommand()
        {
            // Runs the task file through ProcessOutputCommand and then counts and logs the pass as
            // Pass. If RunProcess throws, neither TaskComplete nor the system log is updated, and
            // the exception goes to the caller's catch in ExecuteScript.
            ProcessOutputCommand tempObj = new ProcessOutputCommand();
            tempObj.SetFilePath(TaskFilePath);
            tempObj.RunProcess();
            TaskComplete++; //incrementing each time             
            SetValuesToWriteSysLogScriptRun(TaskFilePath, RunStatus.Pass.ToString(), (int)RunStatus.Pass);
        }

        // Write the SystemLog
        public void SetValuesToWriteSysLogScriptRun(string FullPath, string Desc, int status)
        {
            // Writes one Play entry to the system log, skipped for FreeStarter licenses. The
            // description is the main type, the run marker, Desc and the display path, joined by
            // the log's comma text. Failures are logged to the general log and not rethrown, so a
            // logging error never stops a run.
            if (Routines.LicenseType != LicenseTypes.FreeStarter)
            {
                try
                {
                    LogXml playLog = new LogXml();
                    string logDesc = string.Empty;
                    string runLogFileDisPath = string.Empty;
                    playLog.SetDateTime();
                    playLog.SysLogSubC = Convert.ToInt32(SysLogSubCat.Play);
                    // SetFileNameAndPath must run first: it fills FileRelPath, whose extension
                    // picks the main type on the next line.
                    runLogFileDisPath = playLog.SetFileNameAndPath(FullPath, string.Empty);
                    string mainType = playLog.SetSysLogMainType(Path.GetExtension(playLog.FileRelPath).Trim().ToLower());
                    logDesc = mainType + playLog.RunC + playLog.CommaC + Desc + playLog.CommaC + runLogFileDisPath;
                    playLog.Description = logDesc;
                    playLog.Status = status;
                    playLog.WriteToSystemLog();
                }
                catch (Exception ex)
                {
                    Log.Write(Log.Modules.General, Log.LogTypes.Error,
                              Properties.GlobalResources.SystemLogError, string.Empty, ex);
                }
            }
        }

        /// <summary>
        ///     Executes the file
        /// </summary>
        public override void ExecuteTask()
        {
            // A FreeStarter license returns at once without running anything. Script tasks go to
            // ExecuteScript, which sets IsStopTaskReady itself.
            if (Routines.LicenseType == LicenseTypes.FreeStarter)
            {
                return;
            }
            if (IsScript)
            {
                ExecuteScript();
                return;
            }
            try
            {
                int i = 0;
                int j = 0;
                int k = 0;
                int l = 0;
                int m = 0;

                // Start time is taken in UTC with '-' date and ':' time separators.
                PushedTaskStartTime = CommonMethods.FormateDateTime(DateTime.UtcNow, '-', ':');

                // validate the file type
                if (Path.GetExtension(TaskFilePath).Equals(CommonMethods.WorkFlowFileExtension, StringComparison.CurrentCultureIgnoreCase))
                {
                    // Workflow and run-suite files are recognised by extension, ignoring case.
                    // Every other extension is opened as a Process in AllForRun mode.
                    MyTask = new Task(TaskFilePath, TaskTypes.WorkFlow);
                    IsWorkFlow = true;
                }
                else if (Path.GetExtension(TaskFilePath).Equals(CommonMethods.RunSuiteFileExtension, StringComparison.CurrentCultureIgnoreCase))
                 {
                    MyTask = new Task(TaskFilePath, TaskTypes.RunSuite);
                    // runSuiteObject is created only here, so it exists only when the file is a
                    // run suite, and only the RunSuite branches below use it.
                    runSuiteObject = new RunSuiteExecutor();
                    IsRunSuite = true;
                }
                else
                {
                    MyTask = new Task(TaskFilePath, string.Empty, TaskTypes.Process, TaskOpenModes.AllForRun);
                }

                // check for user account
                if (MyTask.IsPasswordRequired(PasswordOptions.Objects))
                {
                     frmLoginBox frmLogin = new frmLoginBox(MyTask);
                    frmLogin.FilePath = TaskFilePath;
                    frmLoginBox loginBox = frmLogin;
                    loginBox.StartPosition = FormStartPosition.CenterScreen;
                    loginBox.ShowInTaskbar = false;
                    if (loginBox.ShowDialog() == DialogResult.OK)
                    {
                        // User clicked login in the dialog box so check the password and continue
                        MyTask = loginBox.Task;
                        if (MyTask.LastErrorMessage.Trim().Length > 0)
                        {
                            Log.Write(Log.Modules.General, Log.LogTypes.Info, Properties.GlobalResources.InvalidCredentials, MyTask.LastErrorMessage);

                            MyTask.Close();
                            // Add error message for email notification
                            TaskErrorText = Properties.GlobalResources.PlayerUserLoginBoxSubmitFailed;
                            IsStopTaskReady = true;
                            return;
                        }
                    }
                    else
                    {
                        // User clicked Cancel in the dialog box
                        MyTask.Close();
                        // Add error message for email notification
                        TaskErrorText = Properties.GlobalResources.UserCancelled;
                        IsStopTaskReady = true;
                        return;
                    }
                }

                // If there is no error while loading
                if (MyTask.LastErrorMessage.Trim().Length != 0)
                {
                    CommonMethods.ShowMessage(MyTask.LastErrorMessage);
                    TaskErrorText = MyTask.LastErrorMessage;
                }


                if (!IsWorkFlow)
                {
                    // Workflows leave TotalLines unchanged; only processes and run suites count
                    // their commands.
                    TotalLines = MyTask.Commands.Count;
                }

                // The property setup runs before the override below, so without play-and-update
                // the single pass and no-repeat-on-error settings win over whatever the task's
                // properties set.
                SetPropertyList();
                SetPropertiesBeforeTaskPlay(TaskFilePath);

                if (!IsPropertyPlayAndUpdate)
                {
                    RepeatType = (int)TaskRepeatKind.ConstantFirstStep;
                    IsRepeatOnError = false;
                }

                SyncSpeedWithParent();

                InitRepeatBrowsers();
                
                switch (RepeatType)
                {
                    // One pass per browser entry. RunFromStepLine is reset after the first pass,
                    // so only that pass starts from the requested step, and a debug play stops
                    // after the first browser.
                    case (int)TaskRepeatKind.ConstantFirstStep:
                        errorTextBuffer = Properties.GlobalResources.NoRepeatSteps;
                        for (i = 0; i < RepeatBrowsersArray.Length; i++)
                        {
                            if (IsStopHotKeyFired) break;
                            InitializeState();
                            // Each browser entry is parsed with Convert.ToInt32. A non-numeric or
                            // empty string throws, and the run ends through the outer catch.
                            PlayBrowserType = Convert.ToInt32(RepeatBrowsersArray[i]);

                            AssignVarCmdLineStr();
                            AssignCmdVar();
                            if (MyTask.TaskType == TaskTypes.WorkFlow)
                            {
                                RunWorkflowPreview();
                            }
                            else if (MyTask.TaskType == TaskTypes.RunSuite)
                            {
                               runSuiteObject.ExecuteRunSuite(this);
                            }
                            else
                            {
                                ExecuteProcess();
                            }

                            IsStopPlay = false;
                            RunFromStepLine = 0;
                            if (IsDebugPlay)
                               break;
                        }

                        SavePropertiesToTask();

                        break;

                    // Each repeat runs every browser entry in turn. An error stop inside the
                    // browser loop ends only that loop, and the second CheckErrorAndUponErrorStop
                    // after it decides whether the repeats go on.
                    case (int)TaskRepeatKind.Counter:
                        errorTextBuffer = Times + Properties.GlobalResources.RepeatSteps;
                        int numberOfTimes = Convert.ToInt32(Times);
                        for (i = 0; i < numberOfTimes; i++)
                        {

                            if (IsStopHotKeyFired) break;
                            for (j = 0; j < RepeatBrowsersArray.Length; j++)
                            {
                                if (IsStopHotKeyFired) break;
                                InitializeState();
                                PlayBrowserType = Convert.ToInt32(RepeatBrowsersArray[j]);

                                AssignVarCmdLineStr();
                                AssignCmdVar();
                                if (MyTask.TaskType == TaskTypes.WorkFlow)
                                {
                                    RunWorkflowPreview();
                                }
                                else if (MyTask.TaskType == TaskTypes.RunSuite)
                                {
                                    // An aborted run suite skips its remaining browsers for this
                                    // pass, but the repeat loop itself goes on.
                                    if (IsRunsuiteAborted) break;
                                    runSuiteObject.ExecuteRunSuite(this);
                                }
                                else
                                {
                                    ExecuteProcess();
                                }

                                if (CheckErrorAndUponErrorStop()) break;
                                IsStopPlay = false;
                            }

                            // Abort the task and runsuite execution if condition is false
                            if (CheckErrorAndUponErrorStop()) break;
                          
                            // As in ExecuteScript, there is a wait between repeats but none after
                            // the last; with Times "2" there are two passes over all browsers and
                            // one wait.
                            if (i != (numberOfTimes-1))
                            {
                                WaitForTimeBetweenRepeat();
                            }
                            // Properties are saved after every repeat, not only at the end, so
                            // values changed by a pass carry into the next one.
                            SavePropertiesToTask();
                            // To fix the Memory issue
                            Application.DoEvents();

                        }

                        break;
                    // Ends when IsStopPlay is set before the condition is checked again, when the
                    // hot key fires, or on an error stop. IsStopPlay is cleared after each
                    // browser, so only a stop raised during the wait or after the browser loop
                    // ends the repeats here.
                    case (int)TaskRepeatKind.Forever:
                        errorTextBuffer = Properties.GlobalResources.StepsUntilStopped;
                        //play until the stop button is pressed or next command is coming
                        while (!IsStopPlay)
                        {
                            //If hot key is fired break the execution of repeat
                            if (IsStopHotKeyFired) break;
                            for (k = 0; k < RepeatBrowsersArray.Length; k++)
                            {
                                if (IsStopHotKeyFired) break;
                                InitializeState();
                                PlayBrowserType = Convert.ToInt32(RepeatBrowsersArray[k]);
                                AssignVarCmdLineStr();
                                AssignCmdVar();

                                if (MyTask.TaskType == TaskTypes.WorkFlow)
                                {
                                    RunWorkflowPreview();
                                }
                                else if (MyTask.TaskType == TaskTypes.RunSuite)
                                {
                                    if (IsRunsuiteAborted) break;
                                    runSuiteObject.ExecuteRunSuite(this);
                                }
                                else
                                {
                                    ExecuteProcess();
                                }

                                if (CheckErrorAndUponErrorStop()) break;
                                IsStopPlay = false;
                            }

                            m++;
                            if (CheckErrorAndUponErrorStop()) break;
                            //idle time should be added between repeats.
                            if (!IsStopHotKeyFired)
                            {
                                WaitForTimeBetweenRepeat();
                            }
                            SavePropertiesToTask();

                            // To fix the Memory issue
                            Application.DoEvents();
                           
                        }
                        break;
                    case (int)TaskRepeatKind.UntilTime:
                        errorTextBuffer = Times + Properties.GlobalResources.StepsForTime;
                        bool noTimeRemaining = true;

                        // Same timing rule as in ExecuteScript: elapsed time from endtX1yie is
                        // checked after a full pass over the browsers, and the wait is skipped
                        // once the limit in milliseconds is reached.
                        long startCount = NativeMethods.endtX1yie();
                        long totalRepeatTimeInMSec = GetTotalRepeatTimeInMilliSec();

                        //play until the stop button is pressed or next command is coming
                        while (noTimeRemaining && !IsStopPlay)
                        {
                            //If hot key is fired break the execution of repeat
                            if (IsStopHotKeyFired) break;
                            for (l = 0; l < RepeatBrowsersArray.Length; l++)
                            {
                                if (IsStopHotKeyFired) break;
                                InitializeState();
                                PlayBrowserType = Convert.ToInt32(RepeatBrowsersArray[l]);
                                AssignVarCmdLineStr();
                                AssignCmdVar();

                                InitializeState();
                                AssignVarCmdLineStr();
                                AssignCmdVar();

                                if (MyTask.TaskType == TaskTypes.WorkFlow)
                                {
                                    RunWorkflowPreview();
                                }
                                else if (MyTask.TaskType == TaskTypes.RunSuite)
                                {
                                    if (IsRunsuiteAborted) break;
                                    runSuiteObject.ExecuteRunSuite(this);
                                }
                                else
                                {
                                    ExecuteProcess();
                                }

                                if (CheckErrorAndUponErrorStop()) break;
                                IsStopPlay = false;
                            }

                            m++;
                            long endCount = NativeMethods.endtX1yie();
                            long totalCountingTime = endCount - startCount;
                            if (totalCountingTime >= totalRepeatTimeInMSec)
                            {
                                noTimeRemaining = false;
                            }
                            if (CheckErrorAndUponErrorStop()) break;
                            if (noTimeRemaining)
                            {
                                WaitForTimeBetweenRepeat();
                            }

                            SavePropertiesToTask();

                            // To fix the Memory issue
                            Application.DoEvents();
                        }
                        break;
                    default:
                        CommonMethods.ShowMessage(Properties.GlobalResources.RepeatTaskMessage + RepeatType +
                                                  Properties.GlobalResources.RepeatTaskTypeNotExist);
                        break;
                }

                // GetWord is freed only when the player is not running as TaskAgent.
                if (Routines.PlayerType != Routines.PlayerTypes.TaskAgent)
                {
                    AppIntegration_GetWord.FreeGetWord();
                }

                // Only TaskAgent runs whose source is neither psh nor pus add the task to the
                // recent-files list, which is capped at the MRUMaxFiles resource.
                if (Routines.PlayerType == Routines.PlayerTypes.TaskAgent && TaskSource != CommonMethods.PlayerSource.psh.ToString() &&
                    TaskSource != CommonMethods.PlayerSource.pus.ToString())
                {
					UserConfiguration.AddEntryInFixedList(ProductComponents.MTE, Properties.GlobalResources.MRUSectionName, int.Parse(Properties.GlobalResources.MRUMaxFiles), Automation.Common.Routines.ConvertToRelativePath(MyTask.FilePath));
                }

                // Workflows are saved to their own path before closing.
                if (MyTask.TaskType == TaskTypes.WorkFlow)
                {
                    MyTask.Save(TaskFilePath);
                }
                MyTask.Close();


                // The task is reopened in UIandCommands mode after the close, and the later
                // property save and notification read this new instance. IsWorkFlow picks
                // WorkFlow; every other kind is reopened as Process.
                MyTask = IsWorkFlow ? new Task(TaskFilePath, string.Empty, TaskTypes.WorkFlow, TaskOpenModes.UIandCommands) : new Task(TaskFilePath, string.Empty, TaskTypes.Process, TaskOpenModes.UIandCommands);


                if (IsPropertyPlayAndUpdate && (Routines.PlayerType == Routines.PlayerTypes.TaskAgent))
                {
                    SetTaskStatus();
                    PropertiesAfterTaskPlay(TaskFilePath);
                }

                // Write to Task Exe report
                if (Routines.PlayerType != Routines.PlayerTypes.TaskAgent)
                {
                    try
                    {
                        // Applies only when ExeFilePath contains BaseTaskFolder. The path after
                        // that folder and one separator becomes the property key: for
                        // "D:\Base\Tasks\a.x" with BaseTaskFolder "Base", the index is 3, plus 4
                        // plus 1 gives 8, and the key is "Tasks\a.x".
                        bool TaskExecutionResReq = CommonMethods.ExeFilePath.Contains(
                        CommonMethods.BaseTaskFolder);
                        if (TaskExecutionResReq)
                        {
                            string FileFullPath = CommonMethods.ExeFilePath.Substring(
                            CommonMethods.ExeFilePath.IndexOf(CommonMethods.BaseTaskFolder) +
                            CommonMethods.BaseTaskFolder.Length + 1);
                            // Calucate LastRunTime and if need to be updated PropertyType file.
                            SetTaskStatus();
                            Property property = new Property(FileFullPath, CommonMethods.ExeFilePath);
                            property = Property.LoadEntry(FileFullPath, true);
                            SetLastRunTime();
                            string lastRunTimeSet = CommonMethods.FormateDateTime(LastRunTime, '/', ':');
                            property.UpdateSingleAttribute(FileFullPath, Property.Attributes.LastRunTime,
                            lastRunTimeSet);
                            property.UpdateSingleAttribute(FileFullPath, Property.Attributes.Status,
                            TaskStatus.ToString());
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failing to update the property file is logged only; the run still goes
                        // on to save properties and set the exit code.
                        Log.Write(Log.Modules.ConcreteTaskExec, Log.LogTypes.Error,
                                  Properties.GlobalResources.FailedToWriteInTaskExeResult, TaskErrorText, ex);

                    }
                }

                // To save the property file with new values
                if (IsPropertyPlayAndUpdate)
                {
                    // Stop and pause keys are reset before the notification email, which is sent
                    // only with play-and-update and when the task asks for it.
                    ResetStopAndPauseTaskey();
                    if (MyTask.Properties.IsNotifyEMail)
                    {
                        SendRunNotificationEmail();
                    }
                }
                // Saves and closes the instance reopened above; the one used during the run was
                // closed already.
                MyTask.SaveProperties();
                MyTask.Close();

				if (!CommonMethods.IsMTPLicON)
				{
					RestoreCapsLockNumLock();
				}
                // IsStopTaskReady is set just before the exit code, on the success path and in the
                // catch, so watchers of the flag see completion on both paths.
                IsStopTaskReady = true;
                SetExitcode();

            }
            // Exception values
            catch (Exception ex)
            {
                // Any exception marks the task done with the TaskExecutionFailed text and closes
                // MyTask if one was created; the exit code is not set on this path.
                IsStopTaskReady = true;
                TaskErrorText = Properties.GlobalResources.TaskExecutionFailed;
                Log.Write(Log.Modules.ConcreteTaskExec, Log.LogTypes.Error, Properties.GlobalResources.InErrorExecution, TaskErrorText, ex);
                if (MyTask != null)
                {
                    MyTask.Close();
                }
            }
        }

        /// <summary>
        /// Set Command line variables to MyTask
        /// </summary>
        /// <param name="cmdProperty"></param>
        public void SetCommandLinePropertyToTask(CommandLineProperty cmdProperty)
        {
            // Copies the command-line options into the executor before a run. An empty Source
            // defaults to cmd, and that default is also written back into the caller's cmdProperty
            // object.
            TaskFilePath = cmdProperty.FilePath;
            if (string.IsNullOrEmpty(cmdProperty.Source))
            {
                cmdProperty.Source = CommonMethods.PlayerSource.cmd.ToString();
            }
            TaskSource = cmdProperty.Source;
            IsDebugPlay = cmdProperty.IsDebugPlay;
            IsPropertyPlayAndUpdate = cmdProperty.IsPropertyPlayAndUpdate;
            RunFromStepLine = cmdProperty.RunFromStepLine;
            TriggerValue = cmdProperty.TriggerValue;
            PushTaskAction = cmdProperty.TaskAction;
            VarCmdLineStr = cmdProperty.VarCmdLine;
            //if RepeatBrowsers values is available means override with new values. 
            if (!string.IsNullOrEmpty(cmdProperty.RepeatBrowsers))
            {
                RepeatBrowsers = cmdProperty.RepeatBrowsers;
            }
        }

        /// <summary>
        /// Send email notification
        /// </summary>
        private void SendRunNotificationEmail()
        {
            // Builds the notification from the reopened MyTask's properties and the run's current
            // fields. It differs from the email in ExecuteScript by using the RepeatType field and
            // by passing the parent's UponErrorContinue when there is a parent. Skipped for
            // FreeStarter licenses.
            if (Routines.LicenseType != LicenseTypes.FreeStarter)
            {
                CommandLineProperty cmdProperty = new CommandLineProperty();
                cmdProperty.FilePath = TaskFilePath;
                cmdProperty.LastRunTime = CommonMethods.FormateDateTime(LastRunTime, '/', ':');
                cmdProperty.Status = TaskStatus.ToString();
				// As in WriteRunReport, an empty result is stored as ResultUnknown in the field
				// before it is sent.
				if (String.IsNullOrEmpty(TaskResult))
				{
					TaskResult = Properties.GlobalResources.ResultUnknown;
				}
                cmdProperty.Result = TaskResult;
                cmdProperty.ErrorText = TaskErrorText;
                cmdProperty.RepeatType = RepeatType;
                cmdProperty.RepeatTimes = Times;
                cmdProperty.Description = MyTask.Properties.Description;
                cmdProperty.ToEmailIds = MyTask.Properties.Email;
                if (MyParent != null)
                {
                    cmdProperty.UponErrorCnt = MyParent.UponErrorContinue;
                }
                cmdProperty.SendNotificationMail();
            }
        }
    }
}
