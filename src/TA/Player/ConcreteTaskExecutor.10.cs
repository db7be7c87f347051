using System;
using System.Collections.Generic;
using Automation.Common;
using Automation.Core.Shared.Enums;
using Automation.Core.TaskModel;
using Automation.Core.TaskModel.CommandModel;
using Automation.Core.TaskModel.VariableModel;
using PlayModel;
using TA.Player.PlayerUtilities;
using TA.Player.Properties;

namespace TA.Player
{
    /// <summary>
    /// The executor members the other partials call: the run-task constructor, playing the
    /// commands, variables, error routing and the end-of-play results.
    /// </summary>
    public partial class ConcreteTaskExecutor : TaskExecutor
    {
        #region Fields

        /// <summary>
        /// Name/value pairs handed over by a parent Play Task step: name, value, name, value...
        /// </summary>
        private string[] passedVariables;

        /// <summary>
        /// Variable values given on the command line, applied after the task's own variables.
        /// </summary>
        private Dictionary<string, string> commandLineVariables = new Dictionary<string, string>();

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Executor for a task played by a Play Task step: the repeat settings come from the step
        /// instead of the task file.
        /// </summary>
        public ConcreteTaskExecutor(int repeatType, string repeatTimes, string repeatSpec, bool isRepeatOnError,
            int replaySpeedType, bool isErrorHandlingOn, string[] passedVariables, bool isStealthMode)
            : this()
        {
            RepeatType = repeatType;
            Times = repeatTimes;
            TimeBetRepeat = repeatSpec;
            IsRepeatOnError = isRepeatOnError;
            Speed = replaySpeedType;
            IsFromRunTask = true;
            IsFromRunTaskErrorOn = isErrorHandlingOn;
            IsStealthMode = isStealthMode;
            this.passedVariables = passedVariables;
        }

        #endregion Constructors

        #region Play

        /// <summary>
        /// Plays the task's commands once.
        /// </summary>
        private void ExecuteProcess()
        {
            PlayTaskCommands();
        }

        /// <summary>
        /// Takes the task file's repeat, speed and browser settings.
        /// </summary>
        private void SetPropertyList()
        {
            SetRepeatPropertiesIfIsFromRunSuiteD();
        }

        /// <summary>
        /// A command can be played when it names no product type, or one the product's
        /// certificate covers.
        /// </summary>
        private bool IsCommandAvailable(string productType)
        {
            CertificateTypes certificateType;
            if (string.IsNullOrEmpty(productType))
            {
                return true;
            }
            return Enum.TryParse(productType, true, out certificateType) && CheckCertType(certificateType);
        }

        /// <summary>
        /// True while an error-handling block is open.
        /// </summary>
        public bool IsErrorhandlingOn()
        {
            return ErrorCnt > 0 && StackErrorHandling != null && StackErrorHandling.Count > 0;
        }

        private string PlayCheckPoint(ref int lastMark, ref int currentMark, ref List<char> marks, ref PlayCommand playCommand, ref int index)
        {
            return JumpToForwardToggles(ref lastMark, ref currentMark, ref marks, ref playCommand, ref index);
        }

        private string PlayContentCheckPoint(ref int lastMark, ref int currentMark, ref List<char> marks, ref PlayCommand playCommand, ref int index)
        {
            return LoopProcessing(ref lastMark, ref currentMark, ref marks, ref playCommand, ref index);
        }

        /// <summary>
        /// A loop with no iterations left goes on after its end.
        /// </summary>
        private void EndLoop(ref int index)
        {
            ToggleProcess(ref index);
        }

        /// <summary>
        /// Leaving a loop early goes on after its end.
        /// </summary>
        private void SetLoopStorage(ref int index)
        {
            ToggleProcess(ref index);
        }

        #endregion Play

        #region Variables

        /// <summary>
        /// Reads the command line's variable values, given as name=value pairs separated by ';'.
        /// </summary>
        private void AssignVarCmdLineStr()
        {
            commandLineVariables = new Dictionary<string, string>();
            if (string.IsNullOrEmpty(VarCmdLineStr))
            {
                return;
            }
            foreach (string pair in VarCmdLineStr.Split(';'))
            {
                int index = pair.IndexOf('=');
                if (index > 0)
                {
                    commandLineVariables[pair.Substring(0, index).Trim()] = pair.Substring(index + 1);
                }
            }
        }

        /// <summary>
        /// Makes the play-time variables from the task's variables, then sets the values given on
        /// the command line and by a parent task.
        /// </summary>
        private void AssignCmdVar()
        {
            foreach (IVariable variable in MyTask.Variables)
            {
                PlayVariable playVariable = new PlayVariable();
                // The task file writes the name with its delimiters, $name$.
                playVariable.VariableName = variable.Name.Substring(1, variable.Name.Length - 2);
                playVariable.VariableType = variable.Type;
                string option = variable.ValueType;
                string value = variable.Value ?? string.Empty;
                switch (playVariable.VariableType.ToLower())
                {
                    case Constants.StringVarTypeValue:
                        playVariable.IsValueType = option.ToLower().Equals(Constants.TextValue);
                        playVariable.VarString = new StringVariable();
                        playVariable.VarString.VariableOption = option;
                        playVariable.VarString.VariableValue = value;
                        playVariable.VarString.FileName = value;
                        playVariable.VarString.ColumnName = variable.ColumnName;
                        playVariable.VarString.ConnectionString = variable.ConnectionString;
                        playVariable.VarString.QueryString = value;
                        break;
                    case Constants.ListVarTypeValue:
                        playVariable.IsValueType = option.ToLower().Equals(Constants.CustomValue);
                        playVariable.VarList = new ListVariable();
                        playVariable.VarList.VariableOption = option;
                        if (playVariable.IsValueType)
                        {
                            playVariable.VarList.VariableValue = new List<string>(value.Split(','));
                        }
                        else if (option.ToLower().Equals(Constants.ExcelDataTable) || option.ToLower().Equals(Constants.DatabaseDataTable))
                        {
                            // Loaded on first use (GetVariableValue).
                            playVariable.VarList.DataTableVariable = NewDataTableVariable(option, value, variable.ConnectionString);
                        }
                        else
                        {
                            string error;
                            playVariable.VarList.VariableValue = GetDynamicValueofListVariable(variable.Name, out error);
                            if (!string.IsNullOrEmpty(error))
                            {
                                Log.Write(Log.Modules.PlayerExecutor, Log.LogTypes.Error, error, variable.Value);
                            }
                        }
                        break;
                    case Constants.RandomVarTypeValue:
                        playVariable.VarRandom = new RandomVariable();
                        playVariable.VarRandom.VariableOption = option;
                        break;
                    case Constants.DataTableVarTypeValue:
                        playVariable.IsValueType = true;
                        playVariable.VarDataTable = NewDataTableVariable(option, value, variable.ConnectionString);
                        break;
                }
                GlobalVars.Add(playVariable);
            }

            foreach (KeyValuePair<string, string> pair in commandLineVariables)
            {
                SetVariableValue(Constants.StartVariableChar + pair.Key + Constants.StartVariableChar, pair.Value);
            }
            if (passedVariables != null)
            {
                for (int i = 0; i + 1 < passedVariables.Length && passedVariables[i] != null; i += 2)
                {
                    SetVariableValue(passedVariables[i], passedVariables[i + 1]);
                }
            }
        }

        /// <summary>
        /// The source of a table or list variable: the file in the value, or the query in the
        /// value with its connection string.
        /// </summary>
        private static DataTableVariable NewDataTableVariable(string option, string value, string connectionString)
        {
            DataTableVariable table = new DataTableVariable();
            table.VariableOption = option;
            table.FilePath = value;
            table.SqlQuery = value;
            table.ConnString = connectionString;
            return table;
        }

        /// <summary>
        /// Resolves the variables used inside the (row)(column) part of a data-table reference.
        /// </summary>
        private string ParseArrayName(string arrayName)
        {
            int braceIndex = arrayName.IndexOf(Constants.OpenBraceChar);
            if (braceIndex == -1)
            {
                return arrayName;
            }
            return arrayName.Substring(0, braceIndex) + FindVariableValue(arrayName.Substring(braceIndex));
        }

        #endregion Variables

        #region Errors

        /// <summary>
        /// Records a step error that stops the task.
        /// </summary>
        private void ReportError(string errorText, string lineNumber)
        {
            WriteAuditTrailError(errorText, lineNumber);
        }

        /// <summary>
        /// Records a loop error that stops the task.
        /// </summary>
        private void ThrowErrorMsgForCatch(string errorText, string lineNumber)
        {
            ReportError(errorText, lineNumber);
        }

        /// <summary>
        /// A step error inside an error-handling block: the error is recorded and play goes on
        /// after the block's end.
        /// </summary>
        private void HandleError(string errorText, ref int index)
        {
            IsErrorHandling = true;
            IsErrorOcurred = true;
            isInLoopErrorHandling = lastCmdIndex > -1;
            ErrorHandler(errorText, ref index);
        }

        private void SkipErrorHandlingLogic(string errorText, ref int index)
        {
            HandleError(errorText, ref index);
        }

        /// <summary>
        /// Closes the If blocks that end inside the rest of the error-handling block, which is
        /// skipped.
        /// </summary>
        private void IfConditionHolderStack()
        {
            int depth = 0;
            int end = FindErrorHandlingEnd(CmdLineNo);
            for (int i = CmdLineNo + 1; i < end; i++)
            {
                string group = MyTask.Commands[i].Group.ToLower();
                if (MyTask.Commands[i].IsDisabled)
                {
                    continue;
                }
                if (group == Constants.SE_IfCommand || group == Constants.SE_IfXMLCommand || group == Constants.SE_IfImageRecognitionCommand
                    || group == Constants.SE_IfExcelCommand || group == Constants.SE_IfConditionCommand)
                {
                    depth++;
                }
                else if (group == Constants.SE_EndIfCommand)
                {
                    if (depth > 0)
                    {
                        depth--;
                    }
                    else
                    {
                        if (currentCmdIndex == lastMarkIndex)
                        {
                            checkToggles(ref ecrsCPREgq, 'F', currentCmdIndex);
                            lastMarkIndex--;
                        }
                        currentCmdIndex--;
                    }
                }
            }
        }

        /// <summary>
        /// Moves to the step before the end of the open error-handling block, so that the end is
        /// played next.
        /// </summary>
        private void ExitTask(ref int index)
        {
            index = FindErrorHandlingEnd(index) - 1;
        }

        /// <summary>
        /// Index of the end of the error-handling block holding the step at index, or the number
        /// of commands when it has none.
        /// </summary>
        private int FindErrorHandlingEnd(int index)
        {
            int depth = 0;
            for (int i = index + 1; i < MyTask.Commands.Count; i++)
            {
                string group = MyTask.Commands[i].Group.ToLower();
                if (group == Constants.SE_ErrorHandlingStart)
                {
                    depth++;
                }
                else if (group == Constants.SE_ErrorHandlingEnd)
                {
                    if (depth == 0)
                    {
                        return i;
                    }
                    depth--;
                }
            }
            return MyTask.Commands.Count;
        }

        private void ShowTaskErrorDialog(bool closeInnerProcesses, bool disableCloseInnerProcessButton)
        {
            ShowTaskFailureException(closeInnerProcesses, disableCloseInnerProcessButton);
        }

        #endregion Errors

        #region Results

        /// <summary>
        /// Play stops: the last step's snapshot is taken when asked and the error is shown as the
        /// settings say.
        /// </summary>
        private void FinishPlay(bool takeSnap)
        {
            if (takeSnap && !IsSnapTaken)
            {
                TakeSnapPoint();
            }
            IsSnapTaken = false;
            HandleTaskError(true);
        }

        private void ShowCompletedResult()
        {
            TaskResult = GlobalResources.Pass;
        }

        private void ShowFailedResult()
        {
            if (string.IsNullOrEmpty(TaskResult))
            {
                TaskResult = GlobalResources.ResultUnknown;
            }
        }

        private void ShowMismatchResult()
        {
            ShowFailedResult();
        }

        private void WriteDurationReport(double totalRunTime, double delayTime)
        {
            WriteRoiLog(totalRunTime, delayTime);
        }

        /// <summary>
        /// Closes the connections the pooled steps hold.
        /// </summary>
        private void ReleaseConnections()
        {
            GObjPool.TerminalEmulatorDispose<PlayCommand>();
        }

        #endregion Results

        #region Debug client

        /// <summary>
        /// Tells the editor's debugger which line plays; -1 when play ends. No debugger connects
        /// to this player, so there is no one to tell.
        /// </summary>
        private void UpdateDebugClient(int index, bool isFinished)
        {
        }

        /// <summary>
        /// With the editor's debugger connected, play stops before the given line until it steps
        /// on. No debugger connects to this player, so play goes on.
        /// </summary>
        private void MakeCommandCallDecision(int index, bool isPause)
        {
        }

        #endregion Debug client
    }
}
