/*
 * Prepares, runs the bookkeeping for, and finishes the playback of one task file, as one part of a
 * partial executor class whose other parts run the commands. Before play,
 * SetPropertiesBeforeTaskPlay registers the stop and pause hotkeys, records and then forces the
 * Caps Lock and Num Lock states, applies stealth and input blocking, and starts the duration
 * timer. After play, PropertiesAfterTaskPlay formats the elapsed time, writes run time and status
 * into the task, archives it and undoes those settings. A run-suite child shares stop, pause,
 * speed and browser settings with its MyParent executor. Repeat timing, the exit code and task
 * status text are computed from counters that the run updates.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Data;
using TA.PlayerControls;
using Automation.PlayerCommon;
using Automation.Common;
using System.Threading;
using TA.Player.Workflow;
using Automation.Core.TaskModel;
using Automation.Core.TaskModel.VariableModel;
using Automation.Core.Shared.Enums;
using TA.Player;
using System.ServiceProcess;
using Microsoft.Win32;
using TA;
using Scripting;
using PlayModel;

namespace TA.Player
{
    /// <summary>
    /// This class explorer the task using executor
    /// </summary>
    public partial class ConcreteTaskExecutor : TaskExecutor
    {
        private PlayCommand currentCommand;
        private Request requestHandler;
        private Response responseHandler;
        private bool containChild;
        private bool stateFlag;
        private bool? isRunWithSimilarWindows;
        private string errorTextBuffer;
        /// <summary>
        /// Both command indexes and the mark index start at -1 in the constructor, so a real index
        /// is zero or more.
        /// </summary>
        private int currentCmdIndex;
        private int lastCmdIndex;
        private bool isSkippingBlock;
        private Stack<CommandStep> callStack;
        private List<char> charBuffer;
        private int lastMarkIndex;
        private List<string> stringBuffer;
        private FrmWorkflowPreview workflowPreview;
        private VisualLogBuilder playerWindow;
        private TestLogReport testLogReport;
        /// <summary>
        /// These checkpoint counters are public so that callers outside this part can add to them
        /// and read them.
        /// </summary>
        public int TotalPassCheckPoint;
        public int TotalFailCheckPoint;
        private string checkPointNote;
        private string lastErrorLine;
        public string CheckPointErrorText;
        public DataTable ObjectPropertiesTbl;
        public string SMARTTip;
        public int CmdLineNo;
        private double elapsedMilliseconds;
        private double totalDelayMilliseconds;
        private string[] browserSplitCache;
        public RunSuiteExecutor runSuiteObject;
        public string Warning;
        public int TotalWarning;
        public string[] RepeatBrowsersArray;
        public bool IsVariableFound;

        /// <summary>
        /// The custom accessors store handlers in the private delegate field, so this class can
        /// call requestHandler directly, which a field-like event's outer callers cannot.
        /// </summary>
        public event Request P_Request
        {
            add
            {
                requestHandler += value;
            }

            remove
            {
                requestHandler -= value;
            }
        }

        /// <summary>
        /// Same pattern as P_Request: the handlers go into responseHandler, which this class calls.
        /// </summary>
        public event Response P_Response
        {
            add
            {
                responseHandler += value;
            }

            remove
            {
                responseHandler -= value;
            }
        }

        /// <summary>
        /// Link to a nested executor started by this one; the reverse link is MyParent.
        /// </summary>
        private ConcreteTaskExecutor myChild;

        /// <summary>
        /// Child 
        /// </summary>
        public ConcreteTaskExecutor MyChild
        {
            get
            {
                return myChild;
            }

            set
            {
                myChild = value;
            }
        }


        /// <summary>
        /// Run-suite children read and write shared state through this link: speed in
        /// SyncSpeedWithParent, stop and pause flags in HotkeyFired and PauseFired, and browser
        /// type in SetRepeatPropertiesIfIsFromRunSuiteD.
        /// </summary>
        private ConcreteTaskExecutor myParent;

        /// <summary>
        /// Parent
        /// </summary>
        public ConcreteTaskExecutor MyParent
        {
            get
            {
                return myParent;
            }

            set
            {
                myParent = value;
            }
        }

        public bool ContainChild
        {
            get
            {
                return containChild;
            }

            set
            {
                containChild = value;
            }
        }

        private string myStatus;



        public string MyStatus
        {
            get
            {
                return myStatus;
            }

            set
            {
                myStatus = value;
            }
        }


        private int helpIndex;

        public int HelpIndex
        {
            get
            {
                return helpIndex;
            }

            set
            {
                helpIndex = value;
            }
        }


        /// <summary>
        /// Default constructor.
        /// </summary>
        public ConcreteTaskExecutor()
        {
            // -1 marks "no command reached yet" for the index fields.
            currentCmdIndex = -1;
            lastCmdIndex = -1;
            lastMarkIndex = -1;
            MyStatus = null;
            ApplicationPath = Routines.GetApplicationPath();
            IsFromRunTask = false;
            IsPropertyPlayAndUpdate = true;
            // The executor subscribes its own handlers to its own events, so every instance raises
            // and handles requests and responses without outside wiring.
            P_Request += new Request(PerformRequest);
            P_Response += new Response(RequestedResponse);
        }


        /// <summary>
        /// This function is mainly used for executing auto login cmd
        /// </summary>
        public void UpdateTaskPropertiesForAutoLogin()
        {
            // A task blocked by auto login is counted as one failure and marked not played, and
            // its status is then built from those counters.
            TaskFail++;
            TaskResult = Localization.TANotPlayed;
            SetTaskStatus();
            SavePropertiesToTask();
            ArchiveTaskFile(TaskFilePath);
        }

        /// <summary>
        /// Identifies whether thetask is script or not
        /// </summary>
        /// <returns></returns>
        public bool IsScriptExt()
        {
            // The result is also stored in IsScript, so callers that read the property later see
            // the value of the last call.
            if (Path.GetExtension(TaskFilePath).EndsWith(Strings.TST_Extension) || Path.GetExtension(TaskFilePath).EndsWith(ExtensionMethods.GetAllFileFilters()))
            {
                IsScript = true;               
            }
            else
            {
                IsScript = false;            
            }
            return IsScript;
        }

        /// <summary>
        /// Find Task Priority.
        /// </summary>
        public string FindTaskPriority()
        {
            // The return value is an error message; an empty string means the priority was read,
            // or that the extension matched neither task kind.
            string errorMessage = string.Empty;
            try
            {
                // Script files carry no priority data, so they get Normal priority without opening
                // anything.
                if (IsScriptExt())
                {
                    TaskPriority = 0;
                    TaskPriorityString = "Normal";
                    TotalLines = 0;
                    TaskName = Path.GetFileName(TaskFilePath);
                }
                else
                {
                    TotalLines = 0;
                    TaskName = Path.GetFileName(TaskFilePath);
                    // The companion data file's path is the task path with the task extension
                    // replaced; priority is read only when that file exists.
                    string dataFileName = TaskFilePath.Replace(CommonMethods.TaskFileExtension, EnvironmentVariables.EXT_TASK_RES_FILE);
                    if (File.Exists(dataFileName))
                    {
                        Task task = null;
                        string extension = Path.GetExtension(TaskFilePath).ToLower();
                        if (extension == EnvironmentVariables.EXT_CASE)
                        {
                            // A case-extension file opens as a test case and marks the executor as
                            // a workflow; SavePropertiesToTask later reopens the file with the
                            // same type.
                            task = new Task(this.TaskFilePath, string.Empty, TaskTypes.TestCase, TaskOpenModes.TaskInformation);
                            IsWorkFlow = true;
                        }
                        else if (extension == EnvironmentVariables.EXT_TASKFILE)
                        {
                            task = new Task(this.TaskFilePath, string.Empty, TaskTypes.WorkSpace, TaskOpenModes.TaskInformation);
                        }
                        if (Path.GetExtension(TaskFilePath).ToLower() == EnvironmentVariables.EXT_TASKFILE)
                        {
                            // The workspace opened above for the same extension is closed before
                            // the task replaces it.
                            task.Close();
                            task = new Task(this.TaskFilePath, string.Empty, TaskTypes.Task, TaskOpenModes.TaskInformation);

                        }
                        // Any other extension leaves task null and returns the still empty
                        // message, with TaskPriority unchanged.
                        if (task == null)
                        {
                            return errorMessage;
                        }
                        errorMessage = task.LastErrorMessage;
                        if (errorMessage.Equals(string.Empty))
                        {
                            // Priority codes map 0 to Normal, 1 to Below Normal and 2 to Above
                            // Normal; any other value keeps the previous TaskPriorityString.
                            TaskPriority = task.Properties.PriorityType;
                            switch (TaskPriority)
                            {
                                case 0:
                                    TaskPriorityString = "Normal";
                                    break;

                                case 1:
                                    TaskPriorityString = "Below Normal";
                                    break;

                                case 2:
                                    TaskPriorityString = "Above Normal";
                                    break;
                            }
                        }
                        task.Close();
                    }
                    else
                    {
                        TaskPriorityString = "Normal";
                        errorMessage = "Could not find the .td file.";
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage =ex.Message;
                // 3 lies outside the 0 to 2 codes read from a task, so it marks that reading the
                // priority failed.
                TaskPriority = 3;
                Log.Write(Log.Modules.PlayerControl, Log.LogTypes.Error, "Error in FindTaskPriority", string.Empty, ex);
            }
            return errorMessage;
        }

        /// <summary>
        /// This function is to set task source such as .pus or .tgr or .sch
        /// </summary>
        public void SetTaskSoruce()
        {
            // Enum.Parse throws ArgumentException when TaskSource is not the name of a
            // PlayerSource member, so TaskSource must hold such a name, for example "sch", which
            // gives "Scheduler".
            switch ((CommonMethods.PlayerSource)Enum.Parse(typeof(CommonMethods.PlayerSource), TaskSource))
            {
                case CommonMethods.PlayerSource.pus:
                    TaskSourceString = "Test Run";
                    break;
                case CommonMethods.PlayerSource.cmd:
                    TaskSourceString = "Command Line";
                    break;
                case CommonMethods.PlayerSource.edi:
                    TaskSourceString = "Edit Task";
                    break;
                case CommonMethods.PlayerSource.htk:
                    TaskSourceString = "Hot Key";
                    break;
                case CommonMethods.PlayerSource.mui:
                    TaskSourceString = "Manualy";
                    break;
                case CommonMethods.PlayerSource.psh:
                    TaskSourceString = "Run Task";
                    break;
                case CommonMethods.PlayerSource.sch:
                    TaskSourceString = "Scheduler";
                    break;
                case CommonMethods.PlayerSource.tgr:
                    TaskSourceString = "Trigger Task";
                    break;
                case CommonMethods.PlayerSource.act:
                    TaskSourceString = "ActiveX";
                    break;
            }
        }



        /// <summary>
        /// This function is to set Repeat properties when if it is player UI from .pus
        /// </summary>
        private void SetRepeatPropertiesIfIsFromRunSuiteD()
        {
            // Repeat and speed settings come from the task file only for a normal play; a play
            // started through Run Task keeps the values its caller set.
            if (IsFromRunTask == false)
            {
                RepeatType = Convert.ToInt32(MyTask.Properties.RepeatType);
                Times = Convert.ToString(MyTask.Properties.RepeatTimes);
                TimeBetRepeat = MyTask.Properties.RepeatInterval;
                IsRepeatOnError = MyTask.Properties.IsRepeatOnError;
                Speed = MyTask.Properties.ReplaySpeedType;
                if (IsRunSuite)
                {
                    UponErrorContinue = MyTask.Properties.IsRunWithSimilerWindows;
                }
                PlayWithCbs = Convert.ToBoolean(MyTask.Properties.PlayBrowsers);
                // An existing browser list is kept only while cross-browser play is on; otherwise
                // the task's own list replaces it.
                if (string.IsNullOrEmpty(RepeatBrowsers) || PlayWithCbs == false)
                {
                    RepeatBrowsers = MyTask.Properties.RepeatBrowsers;
                }
                if (MyParent != null)
                {
                    // A parent playing across browsers forces its current browser onto the child,
                    // so the child repeats in the same browser.
                    if (MyParent.PlayWithCbs == true)
                    {
                        RepeatBrowsers = MyParent.PlayBrowserType.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Checks speed value with parent's speed value
        /// If it is less than parent's speed then set with parent value.
        /// </summary>
        private void SyncSpeedWithParent()
        {
            // MyParent must be set whenever IsFromRunSuite is true. Speed only rises: a parent at
            // 3 lifts a child at 1 to 3, while a child at 4 keeps 4.
            if (IsFromRunSuite == true)
            {
                if (MyParent.Speed > Speed)
                {
                    Speed = MyParent.Speed;
                }
            }
        }

        /// <summary>
        /// check whether repeatBrowser is empty or not starts with ":"
        /// </summary>
        private void InitRepeatBrowsers()
        {
            // An empty or null list becomes ":", so Split gives two empty entries instead of
            // failing or giving no entries.
            if (string.IsNullOrEmpty(RepeatBrowsers))
            {
                RepeatBrowsers = RepeatBrowsers + ":";
            }
            RepeatBrowsersArray = RepeatBrowsers.Split(':');
        }

        /// <summary>
        /// Sets the Capslock and Numlock Key.
        /// </summary>
        public void SetStopAndPauseTaskKey()
        {
            // Hotkeys are registered only for a standalone play without the license flag; a run
            // suite does not register its own here.
            if (CommonMethods.IsMTPLicON == false)
            {
                if (IsRunSuite == false)
                {
                    FStopKey = new frmstopkey();
                    FStopKey.RegisterStopAndPauseTaskHotKey(this);
                }
            }
        }

        public void ResetStopAndPauseTaskey()
        {
            try
            {
                if (CommonMethods.IsMTPLicON == false)
                {
                    if (IsRunSuite == false)
                    {
                        // When called off the hotkey form's thread, the method calls itself again
                        // on that form's UI thread through Invoke, and the second call takes the
                        // else branch.
                        if (FStopKey.InvokeRequired)
                        {
                            // If required, we use the Invoke method to return control to the UI thread
                            ResetHotkeyHandler d = new ResetHotkeyHandler(ResetStopAndPauseTaskey);
                            FStopKey.Invoke(d);
                        }
                        else if (FStopKey != null)
                        {
                            // Unregistering before Close frees the hotkeys; Dispose then releases
                            // the form, so a later play must create a new one in
                            // SetStopAndPauseTaskKey.
                            FStopKey.UnRegisterStopAndPauseTaskHotKey();
                            FStopKey.Close();
                            FStopKey.Dispose();
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Called when hotkey is fired.
        /// </summary>
        public void HotkeyFired()
        {
            // The stop flag is copied to the parent so the suite that started this child also
            // stops, and the hotkeys are removed so a second press does nothing here.
            IsStopHotKeyFired = true;
            if (IsFromRunSuite)
            {
                MyParent.IsStopHotKeyFired = this.IsStopHotKeyFired;
            }
            ResetStopAndPauseTaskey();
        }

        /// <summary>
        /// called when task playing is paused
        /// </summary>
        public void PauseFired()
        {
            // The pause is shared with a run-suite parent as the stop flag is in HotkeyFired.
            IsPausePlay = true;
            if (IsFromRunSuite)
            {
                MyParent.IsPausePlay = IsPausePlay;
            }
            // Under auto login a pause also locks or logs off the machine as GlobalVariables says;
            // the flag is then cleared so this happens only once.
            if (CommonMethods.IsFromAutologin == true)
            {
                AutoLogin.DoLockorLogOffMachine(GlobalVariables.LogOfforLocked);
                CommonMethods.IsFromAutologin = false;
            }
        }

        /// <summary>
        /// Stores the current state of caps lock and num lock before player playback
        /// </summary>
        public void GetCapsLockNumLockStatus()
        {
            // The flags are only ever set to true here, so they keep any earlier true value;
            // RestoreCapsLockNumLock later reads them to return the keys to this state.
            if (NativeMethods.GetKeyState((int)Keys.CapsLock) == 1)
            {
                PlayTimeCapsLock = true;
            }
            if (NativeMethods.GetKeyState((int)Keys.NumLock) == 1)
            {
                PlayTimeNumLock = true;
            }
        }

        public List<string> GetDynamicValueofListVariable(string listVariableName, out string containError)
        {
            // Every variable is scanned with no early exit, so a later matching dynamic list
            // variable replaces the result of an earlier one; with no match the empty list is
            // returned.
            List<string> array = new List<string>();
            containError = String.Empty;
            foreach (IVariable var in MyTask.Variables)
            {
                string strType = var.ValueType.ToString().ToLower().Trim();
                switch (strType)
                {
                    case "dynamic":
                        {
                            if (var.Name.Equals(listVariableName))
                            {
                                if (var.Type.ToString().Equals("list"))
                                {
                                    // The variable's value is a file path whose contents become
                                    // the list; if the reader returns null, array stays null and
                                    // is returned unless a later match replaces it.
                                    if (File.Exists(var.Value.ToString()))
                                    {
                                        array = new ListVariable().ReadFromFileVariable(var.Value.ToString(), var.Name);
                                        if (array == null)
                                        {
                                            // The message drops the first and last characters of
                                            // the variable name before showing it.
                                            containError = "List Variable Error: Unexpected error while populating list variable" +
                                                var.Name.Substring(1, var.Name.Length - 2) + ".List name file is " +
                                                var.Value + ".Please contact Testing Anywhere support.";
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        containError = "List Variable Error: Unexpected error while populating list variable" +
                                                var.Name.Substring(1, var.Name.Length - 2) + ".List name file is " +
                                                var.Value + " . File is not exist.Please contact Testing Anywhere support.";
                                        continue;
                                    }
                                }
                            }
                        }
                        continue;
                    default:
                        continue;
                }
            }
            return array;
        }

        /// <summary>
        /// Sets the Capslock and Numlock Key.
        /// </summary>
        public void SetCapsLockNumLock()
        {
            // Each key is toggled only when its current state differs from the task setting, so a
            // key already in the wanted state is not touched.
            short capsStatus = NativeMethods.GetKeyState((int)Keys.CapsLock);
            if (MyTask.Properties.IsCapsLockOn == true && capsStatus == 0)
            {
                ToggleKey((int)Keys.Capital);
            }
            else if (MyTask.Properties.IsCapsLockOn == false && capsStatus == 1)
            {
                ToggleKey((int)Keys.Capital);
            }
            capsStatus = NativeMethods.GetKeyState((int)Keys.NumLock);
            if (MyTask.Properties.IsNumLockOn == true && capsStatus == 0)
            {
                ToggleKey((int)Keys.NumLock);
            }
            else if (MyTask.Properties.IsNumLockOn == false && capsStatus == 1)
            {
                ToggleKey((int)Keys.NumLock);
            }
        }

        /// <summary>
        /// This function is used to toggle key its execute keybd_event(byte bVk, byte bScan, uint dwFlags, uint dwExtraInfo) function.
        /// </summary>
        public void ToggleKey(byte key)
        {
            // A key-down followed by a key-up event makes one keystroke, which flips the lock key
            // once.
            NativeMethods.keybd_event(key, 0x45, 0, 0);
            NativeMethods.keybd_event(key, 0x45, (uint)NativeMethods.KeyeventKeys.KEYEVENTF_KEYUP, 0);
        }

        /// <summary>
        /// Restores the current state of caps lock and num lock to what it was before player playback
        /// </summary>
        public void RestoreCapsLockNumLock()
        {
            // Same compare-then-toggle pattern as SetCapsLockNumLock, but the targets are the
            // states saved by GetCapsLockNumLockStatus before play.
            short capsStatus = NativeMethods.GetKeyState((int)Keys.CapsLock);
            if (PlayTimeCapsLock == true && capsStatus == 0)
            {
                ToggleKey((int)Keys.Capital);
            }
            if (PlayTimeCapsLock == false && capsStatus == 1)
            {
                ToggleKey((int)Keys.Capital);

            }
            capsStatus = NativeMethods.GetKeyState((int)Keys.NumLock);
            if (PlayTimeNumLock == true && capsStatus == 0)
            {
                ToggleKey((int)Keys.NumLock);
            }

            if (PlayTimeNumLock == false && capsStatus == 1)
            {
                ToggleKey((int)Keys.NumLock);
            }
        }

        /// <summary>
        /// Set the given advance settings.
        /// </summary>
        public void SetAdvanceSettings()
        {
            Log.Write(Log.Modules.PlayerControl, Log.LogTypes.Debug,
                "01221212 SetAdvanceSettings: ", CommonMethods.IsFromAutologin + "   " +
                MyTask.Properties.IsStealthMode +
                MyTask.Properties.IsBlockKeystroke);
            // IsStealthMode is only set to true here and never cleared, so a value set earlier
            // stays in force.
            if (MyTask.Properties.IsStealthMode)
            {
                this.IsStealthMode = true;
            }
            if (MyTask.Properties.IsBlockKeystroke == true)
            {
                // BlockInput(1) stops keyboard and mouse input until RestoreAdvanceSettings calls
                // BlockInput(0).
                NativeMethods.BlockInput(1);
            }
        }

        /// <summary>
        /// Restore Advanced Settings
        /// </summary>
        public void RestoreAdvanceSettings()
        {
            if (IsStealthMode)
            {
                // Windows collected during a stealth play are made visible again from both
                // collections.
                CommonMethods.SetVisibleTransparentWindow(ref PlayTimeWindowDict);
                CommonMethods.SetVisibleTransparentWindow(ref StealthHandleCollection);
            }
            if (IsFromRunTask == false && MyTask.Properties.IsBlockKeystroke == true)
            {
                NativeMethods.BlockInput(0);
            }
        }

        /// <summary>
        /// Set the properties as per the records
        /// </summary>
        public void SetPropertiesBeforeTaskPlay(string filePath)
        {
            // Key states are read before they are forced, which lets RestoreCapsLockNumLock return
            // the user's own settings; the tick count is taken last, so setup time is not counted
            // in the run duration.
            SetStopAndPauseTaskKey();
            if (CommonMethods.IsMTPLicON == false)
            {
                GetCapsLockNumLockStatus();
                SetCapsLockNumLock();
            }
            SetAdvanceSettings();
            TaskDurationStart = NativeMethods.GetTickCount();
        }


        /// <summary>
        /// Set the properties after task is play
        /// </summary>
        public void PropertiesAfterTaskPlay(string filePath)
        {
            try
            {
                // SetDuration measures from TaskDurationStart, so SetPropertiesBeforeTaskPlay must
                // have run first.
                string duration = SetDuration();
                MyTask.Properties.RunDuration = duration;
                SetLastRunTime();
                MyTask.Properties.LastRunTime = CommonMethods.FormateDateTime(LastRunTime, '/', ':');
                MyTask.Properties.Status = TaskStatus.ToString();
                // Archiving stores the properties set just above in the task file.
                ArchiveTaskFile(filePath);
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.PlayerControl, Log.LogTypes.Error, "Error in PropertiesAfterTaskPlay", string.Empty, ex);
            }
            finally
            {
                // Settings are restored even when the archive fails, so stealth windows are shown
                // again and input is unblocked.
                RestoreAdvanceSettings();
            }
        }

        /// <summary>
        /// This function is used set task properties(mainly lastrun,status) to updated with player UI
        /// </summary>
        private void SavePropertiesToTask()
        {
            // In an SDI player the task file is reopened as a test case or a task to match
            // IsWorkFlow, and its last run time and status are saved to it.
            if (IsPropertyPlayAndUpdate == true && Routines.PlayerType == Routines.PlayerTypes.SDI)
            {
                Task task =IsWorkFlow?new Task(this.TaskFilePath, string.Empty, TaskTypes.TestCase, TaskOpenModes.TaskInformation):
                    new Task(this.TaskFilePath, string.Empty, TaskTypes.Task, TaskOpenModes.TaskInformation);
                try
                {
                    SetTaskStatus();
                    SetLastRunTime();
                    task.Properties.LastRunTime = CommonMethods.FormateDateTime(LastRunTime, '/', ':');
                    task.Properties.Status = TaskStatus.ToString();
                    task.SaveProperties();
                }
                catch (Exception ex)
                {
                    Log.Write(Log.Modules.PlayerControl, Log.LogTypes.Error, "Error in SetTaskPropertyAtTaskPlay", string.Empty, ex);
                }
                finally
                {
                    // The task is closed in finally, so the file is released even when saving
                    // throws.
                    task.Close();
                }
            }
            else if (Routines.PlayerType != Routines.PlayerTypes.SDI)
            {

                try
                {
                    // Other player types update properties only for an executable inside the base
                    // task folder, keyed by the path after that folder. For example, base "Tasks"
                    // and path "Tasks\Sub\a" give the key "Sub\a", with the +1 skipping the
                    // separator.
                    bool isFromWorkspacePath = CommonMethods.ExeFilePath.Contains(CommonMethods.BaseTaskFolder);
                    if (isFromWorkspacePath == true)
                    {
                        String taskName = CommonMethods.ExeFilePath.Substring(CommonMethods.ExeFilePath.IndexOf(CommonMethods.BaseTaskFolder) + CommonMethods.BaseTaskFolder.Length + 1);
                        SetTaskStatus();
                        Property property = new Property(taskName, CommonMethods.ExeFilePath);
                        // The entry loaded by LoadEntry replaces the Property built on the line
                        // above, so both attributes are written through the loaded entry.
                        property = Property.LoadEntry(taskName, true);
                        SetLastRunTime();
                        string lastRunTime = CommonMethods.FormateDateTime(LastRunTime, '/', ':');

                        property.UpdateSingleAttribute(taskName, Property.Attributes.LastRunTime, lastRunTime);
                        property.UpdateSingleAttribute(taskName, Property.Attributes.Status, TaskStatus.ToString());
                    }
                }
                catch (Exception ex)
                {
                    Log.Write(Log.Modules.PlayerControl, Log.LogTypes.Error, "Error in SetTaskPropertyAtTaskPlay", string.Empty, ex);
                }
            }
        }


        /// <summary>
        /// Set the last run time
        /// </summary>
        public void SetLastRunTime()
        {
            // Callers set this value just before formatting it, so the saved time is the time of
            // saving, not of the play's start.
            LastRunTime = DateTime.Now;
        }

        /// <summary>
        /// Set the duration of the happened task player 
        /// </summary>
        /// <returns></returns>
        public string SetDuration()
        {
            StringBuilder duration;
            string hours;
            string minutes;
            string seconds;

            TaskDurationStop = NativeMethods.GetTickCount();
            duration = new StringBuilder();
            hours = string.Empty; minutes = string.Empty;
            seconds = string.Empty;

            // Each part is zero-padded to two digits. For 3725000 ms, Hours 1, Minutes 2 and
            // Seconds 5 give "01:02:05". Hours is the TimeSpan hours component, so it stays within
            // 0 to 23.
            hours = TimeSpan.FromMilliseconds(TaskDurationStop - TaskDurationStart).Hours.ToString();
            if (Convert.ToInt32(hours) < 10)
            {
                duration.Append("0" + hours);
            }
            else
            {
                duration.Append(hours);
            }
            duration.Append(":");
            minutes = TimeSpan.FromMilliseconds(TaskDurationStop - TaskDurationStart).Minutes.ToString();
            if (Convert.ToInt32(minutes) < 10)
            {
                duration.Append("0" + minutes);
            }
            else
            {
                duration.Append(minutes);
            }
            duration.Append(":");
            seconds = TimeSpan.FromMilliseconds(TaskDurationStop - TaskDurationStart).Seconds.ToString();
            if (Convert.ToInt32(seconds) < 10)
            {
                duration.Append("0" + seconds);
            }
            else
            {
                duration.Append(seconds);
            }
            return duration.ToString();
        }

        /// <summary>
        /// This function return totaly number of milliseconds of the task is enumerated as hh:mm:ss format.       
        /// </summary>
        public long GetTotalRepeatTimeInMilliSec()
        {
            string[] intervals;
            double hours = 0;
            double minutes = 0;
            double seconds = 0;
            // Times must hold three colon-separated numbers, hours, minutes and seconds. For
            // example "01:30:15" gives 3600000 + 1800000 + 15000 = 5415000 ms.
            intervals = this.Times.Split(':');
            hours = Convert.ToDouble(intervals[0]);
            minutes = Convert.ToDouble(intervals[1]);
            seconds = Convert.ToDouble(intervals[2]);

            hours = TimeSpan.FromHours(hours).TotalMilliseconds;
            minutes = TimeSpan.FromMinutes(minutes).TotalMilliseconds;
            seconds = TimeSpan.FromSeconds(seconds).TotalMilliseconds;

            return (long)(hours + minutes + seconds);
        }

        /// <summary>
        /// Used to wait between repeat times.
        /// </summary>
        public void WaitForTimeBetweenRepeat()
        {
            // TimeBetRepeat holds minutes and seconds split by a colon, and either part may be
            // empty and counts as 0. For example "2:30" waits 150000 ms.
            if (this.TimeBetRepeat != String.Empty)
            {
                string[] intervals = TimeBetRepeat.Split(':');
                double minutes = 0;
                double seconds = 0;

                if (!string.IsNullOrEmpty(intervals[0]))
                {
                    minutes = Convert.ToDouble(intervals[0]);
                }
                if (!string.IsNullOrEmpty(intervals[1]))
                {
                    seconds = Convert.ToDouble(intervals[1]);
                }
                minutes = TimeSpan.FromMinutes(minutes).TotalMilliseconds;
                seconds = TimeSpan.FromSeconds(seconds).TotalMilliseconds;
                uint start = NativeMethods.GetTickCount();
                // The wait polls every millisecond and pumps messages, so the UI stays responsive
                // and stop, abort and pause are noticed within about one tick.
                while (NativeMethods.GetTickCount() < start + (minutes + seconds))
                {
                    Thread.Sleep(1);
                    if (IsStopHotKeyFired == true)
                    {
                        // A stop hotkey only ends the wait, while a suite abort returns at once;
                        // both leave the method at this point.
                        break;
                    }
                    if (IsRunsuiteAborted == true)
                    {
                        return;
                    }
                    if (IsThreadSuspended == true)
                    {
                        // After a pause the start is reset, so the full interval is waited again
                        // after resuming, not only what remained.
                        IsNextCmdOccur = true;
                        WaitThread();
                        start = NativeMethods.GetTickCount();
                        Application.DoEvents();
                        if (IsStopHotKeyFired == true)
                        {
                            return;
                        }
                    }
                    Application.DoEvents();
                }
                return;
            }
        }

        /// <summary>
        /// Used to set the upon error stop check.
        /// </summary>
        public bool CheckErrorAndUponErrorStop()
        {
            bool flag = false;
            // The result is true only when repeat-on-error is off, error handling is off and
            // TaskErrorText holds text. If repeat-on-error is on, the result is always false.
            if (IsRepeatOnError == true || IsErrorHandling == false)
            {
                if (!string.IsNullOrEmpty(TaskErrorText))
                {
                    flag = !IsRepeatOnError;
                }
            }
            return flag;
        }

        /// <summary>
        /// This function is used to set TaskStatus when task is played
        /// </summary>
        public void SetTaskStatus()
        {
            // A single run without cross-browser play reports only success or failure, with
            // success whenever TaskComplete is not zero. Repeated runs report counts, for example
            // "3" + succeeded text + "1" + failed text.
            if (RepeatType == 0 && PlayWithCbs == false)
            {
                TaskStatus = new StringBuilder();
                TaskStatus.Append(TaskComplete != 0 ? Strings.GetTASucceeded() : Strings.GetTAFailed());
            }
            else
            {
                TaskStatus = new StringBuilder();
                TaskStatus.Append(Convert.ToString(TaskComplete));
                TaskStatus.Append(Strings.GetTASucceeded());
                TaskStatus.Append(Convert.ToString(TaskFail));
                TaskStatus.Append(Strings.GetTAFailed());
            }
        }

        public void SetExitcode()
        {
            // The process exit code is 0 only when no run failed; a single failure among any
            // number of successes gives 1.
            if (TaskFail == 0)
            {
                Program.ExitCode = 0;
            }
            else
            {
                Program.ExitCode = 1;
            }
        }
    }
}
