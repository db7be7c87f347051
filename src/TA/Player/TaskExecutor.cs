using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Automation.Common;
using Automation.Core.Shared.Enums;
using Automation.Core.TaskModel;
using Automation.Core.TaskModel.WindowModel;

namespace TA.Player
{
    /// <summary>
    /// Raised down the parent/child executor chain to pause, resume or abort a task.
    /// </summary>
    public delegate void Request(object sender, string request);

    /// <summary>
    /// Raised back up the executor chain once a request has been handled.
    /// </summary>
    public delegate void Response(object sender);

    /// <summary>
    /// The state of one task run shared by the executor partials: what is played, how it is
    /// repeated, the flow-control flags and the results.
    /// </summary>
    public abstract class TaskExecutor
    {
        #region Task

        public string TaskFilePath;
        public string TaskName;
        public string TaskSource;
        public string TaskSourceString;
        public string ApplicationPath;
        public string TaskPriorityString;
        public int TaskPriority;
        public int TotalLines;
        public Task MyTask;
        public bool IsScript;
        public bool IsWorkFlow;
        public bool IsRunSuite;
        public bool IsFromRunSuite;
        public bool IsFromRunTask;
        public bool IsFromRunTaskErrorOn;
        public bool IsRunsuiteAborted;

        #endregion Task

        #region Results

        public StringBuilder TaskStatus = new StringBuilder();
        public string TaskErrorText = string.Empty;
        public string TaskResult = string.Empty;
        public string TaskSMARTTip = string.Empty;
        public string ErrorText = string.Empty;
        public string PushedTaskStartTime;
        public int TaskComplete;
        public int TaskFail;
        public DateTime LastRunTime;
        public uint TaskDurationStart;
        public uint TaskDurationStop;

        #endregion Results

        #region Repeat and browsers

        public int RepeatType;
        public string Times = string.Empty;
        public string TimeBetRepeat = string.Empty;
        public bool IsRepeatOnError;
        public int Speed;
        public bool UponErrorContinue;
        public bool PlayWithCbs;
        public string RepeatBrowsers;
        public int PlayBrowserType;

        #endregion Repeat and browsers

        #region Command line

        public bool IsDebugPlay;
        public bool IsPropertyPlayAndUpdate;
        public int RunFromStepLine;
        public bool RunFromStepTrue;
        public string TriggerValue;
        public string PushTaskAction;
        public string VarCmdLineStr;

        #endregion Command line

        #region Flow control

        public bool IsStopPlay;
        public bool IsStopHotKeyFired;
        public bool IsStopTaskReady;
        public bool IsPausePlay;
        public bool IsThreadSuspended;
        public bool IsNextCmdOccur;
        public bool IsRunTimeWindow;
        public object Signal = new object();
        public frmstopkey FStopKey;

        #endregion Flow control

        #region Error handling

        public int ErrorCnt;
        public bool IsErrorHandling;
        public bool IsErrorOcurred;
        public bool IsTaskStatusInErrHandling;
        public Stack<ErrorHandlingStart> StackErrorHandling;
        public bool isInLoopErrorHandling;
        public bool isIgnoreErrorMessage;

        #endregion Error handling

        #region Run-time data

        public List<PlayVariable> GlobalVars = new List<PlayVariable>();
        public PlaySystemVariable GlobalSysVars = new PlaySystemVariable();
        public Dictionary<string, WindowStructure> PlayTimeWindowDict = new Dictionary<string, WindowStructure>();
        public List<IntPtr> StealthHandleCollection = new List<IntPtr>();
        public bool IsStealthMode;
        public bool IsWallpaperActivate;
        public bool PlayTimeCapsLock;
        public bool PlayTimeNumLock;
        public GenericObjectPool GObjPool = new GenericObjectPool();
        public DataSet DsDatabase = new DataSet();
        public DataSet DsExcel = new DataSet();
        public DataSet DsReadTextCsv = new DataSet();
        public DataSet DsXml = new DataSet();

        /// <summary>
        /// One mark per open If or checkpoint block: 'F' not passed, 'P' passed, 'T' taken.
        /// </summary>
        public List<char> ecrsCPREgq = new List<char>();

        /// <summary>
        /// Set when skipping to the end of a block reaches an If inside it.
        /// </summary>
        public bool edvsTKeq5q;

        /// <summary>
        /// Variables watched by the debug client.
        /// </summary>
        public List<string> evmsE4OiUR = new List<string>();

        #endregion Run-time data

        #region Snapshots and logging

        public bool HasSnap;
        public bool IsSnapTaken;
        public bool IsVisualLogEnable;
        public string SnapPointImagePath;
        public string ActionName;
        public DebugPlayClient DebugPlayClient = new DebugPlayClient();

        #endregion Snapshots and logging

        #region Licence

        public CertificateTypes CurrentCertType = Routines.GetCertificateType();
        public bool IsTrialVersion;

        #endregion Licence

        /// <summary>
        /// Plays the task.
        /// </summary>
        public abstract void ExecuteTask();
    }
}
