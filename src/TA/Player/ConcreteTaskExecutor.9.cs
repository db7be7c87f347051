/*
 * Walks forward through the task's command list from a given index, keeping the block-nesting
 * counters, the call stack of command steps and the error count up to date for each enabled
 * command, and stops at the first enabled learning-group command reached once the error count has
 * dropped by exactly one. The remaining methods write one system-log status for the current task
 * file. Each picks a suite status when IsFromRunSuite is set and a single-run status otherwise.
 */
using Automation.Common;
using Automation.Core;
using Automation.Core.TaskModel.CommandModel;
using Automation.PlayerCommon;
using Cybele.TNBridge;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;
using TA.AATMSIntegration;
using TA.Player.Properties;
using TA.PlayerControls;
using TA.Player.Workflow;
using PlayModel;
using Excel = Microsoft.Office.Interop.Excel;
using System.Xml.Serialization;


namespace TA.Player
{
    /// <summary>
    /// This class takes care of each action of the command.
    /// </summary>
    public partial class ConcreteTaskExecutor : TaskExecutor
    {
        /// <summary>
        /// Advances _cmdIndex through MyTask.Commands and leaves it pointing at the learning
        /// command that ended the scan, so the caller resumes there. Disabled commands only move
        /// the index; they change no counter and cannot end the loop. The only exit is the learning
        /// check, and nothing stops the index at the end of the list.
        /// </summary>
        private void RunCommandGroup(ref int _cmdIndex)
        {
            string cmdGroup;
            bool IsValidation = false;
            bool IsInsideBlock = false;
            ICommand ObjICommandValidation;
            bool IsDisable = false;
            // Baseline for the stop test: with ErrorCnt 2 on entry, one REPEATSTART makes it 1,
            // and the next enabled learning command ends the loop because 2 - 1 == 1.
            int exErrorCount = ErrorCnt;
            do
            {
                ObjICommandValidation = MyTask.Commands[_cmdIndex];
                cmdGroup = ObjICommandValidation.Group.ToLower();
                IsDisable = ObjICommandValidation.IsDisabled;
                // Incremented before the command is handled, so the final decrement after the loop
                // is needed to land on the command that stopped it.
                _cmdIndex++;
                if (!IsDisable)
                {
                    switch (cmdGroup)
                    {
                        case CommonConstants.IFCOMMAND:
                            // An IF lowers lastCmdIndex, and the block commands below raise it
                            // again. From 0, an IF gives -1 and the following THEN brings it back
                            // to 0.
                            lastCmdIndex--;
                            if (!RunFromStepTrue)
                            {
                                // Only an IF met outside any block seen so far in this scan sets
                                // this flag.
                                if (!IsInsideBlock)
                                {
                                    edvsTKeq5q = true;
                                }

                                if (callStack != null && callStack.Count >= 1)
                                {
                                    // A nested IF pops the last pushed step into currentCommand
                                    // and calls EndIfCommand on it before the new block starts.
                                    if (IsInsideBlock == true)
                                    {
                                        currentCommand = callStack.Pop();
                                        if (currentCommand != null)
                                        {
                                            ((CommandStep)currentCommand).EndIfCommand();
                                        }
                                    }
                                }
                            }
                            IsInsideBlock = true;
                            break;
                        case CommonConstants.THENCOMMAND:
                        case CommonConstants.ELSECOMMAND:
                        case CommonConstants.ELSEIFCOMMAND:
                        case CommonConstants.ENDIFCOMMAND:
                        case CommonConstants.FOREACH:
                        case CommonConstants.WHILE:
                            lastCmdIndex++;
                            // No push happens in run-from-step mode or while the counter is still
                            // negative.
                            if ((RunFromStepTrue) || (lastCmdIndex <= -1))
                            {
                                break;
                            }
                            // The stack is created lazily here even when the next check then skips
                            // the push.
                            if (callStack == null) callStack = new Stack<CommandStep>();
                            // A push needs lastCmdIndex of at least 1. At 0 the stack exists but
                            // stays empty.
                            if (lastCmdIndex < 1)
                            {
                                break;
                            }
                            if (callStack != null) callStack.Push((CommandStep)currentCommand);
                            IsInsideBlock = true;
                            break;
                        case CommonConstants.REPEATSTART:
                            // REPEATSTART and REPEATEND move ErrorCnt in opposite directions, so a
                            // matched pair leaves it unchanged and cannot end the scan.
                            ErrorCnt--;
                            break;
                        case CommonConstants.REPEATEND:
                            ErrorCnt++;
                            break;
                        case CommonConstants.ARRAYADDITION:
                        case CommonConstants.ARRAYDECLARATION:
                        case CommonConstants.ARRAYINSERT:
                        case CommonConstants.ARRAYREMOVE:
                        case CommonConstants.ARRAYSHUFFLE:
                            // Every array command raises both currentCmdIndex and lastMarkIndex,
                            // keeping them level until an ARRAYEND.
                            currentCmdIndex++;
                            checkToggles(ref ecrsCPREgq, 'F', currentCmdIndex);
                            lastMarkIndex++;
                            break;
                        case CommonConstants.ARRAYEND:
                            // checkToggles runs and lastMarkIndex drops only when the counters match.
                            // currentCmdIndex always drops.
                            if (currentCmdIndex == lastMarkIndex)
                            {
                                // Example: with both counters at 3, checkToggles runs with 3, then
                                // lastMarkIndex becomes 2 and currentCmdIndex becomes 2.
                                checkToggles(ref ecrsCPREgq, 'F', currentCmdIndex);
                                lastMarkIndex--;
                            }
                            currentCmdIndex--;
                            break;
                        default:
                            break;
                    }
                    // IsDisable is already false inside this branch, so the stop depends only on
                    // the group and on ErrorCnt being exactly one below its entry value.
                    if ((cmdGroup == CommonConstants.LEARNING) && (exErrorCount - 1 == ErrorCnt) && (IsDisable == false))
                    {
                        IsValidation = true;
                    }
                }
            } while (!IsValidation);
            _cmdIndex--;
        }

        /// <summary>
        /// Writes the command stopped status to the system log.
        /// </summary>
        private void WriteRunStatusThreeLog()
        {
            // The enum name has its underscores turned into spaces for the status text, while the
            // numeric value of the same member is logged as the code.
            string status = ((Automation.Common.SystemLog.RunStatus)(Automation.Common.SystemLog.RunStatus.Command_Stopped)).ToString().Replace('_', ' ');
            SetValuesToWriteSysLog(MyTask.FilePath, string.Empty, status, Convert.ToInt32(Automation.Common.SystemLog.RunStatus.Command_Stopped));
        }

        private void WriteSuiteStatusSixLog()
        {
            // The text comes from RunSuiteTestStatus and the number from RunStatus, with
            // underscores turned into spaces as above.
            string status = Automation.Common.SystemLog.RunSuiteTestStatus.Post_Test_Success.ToString().Replace('_', ' ');
            SetValuesToWriteSysLog(MyTask.FilePath, string.Empty, status, Convert.ToInt32(Automation.Common.SystemLog.RunStatus.Post_Success));

        }

        private void WriteSuiteStatusFourLog()
        {
            // Unlike the two writers above, this text keeps its underscores. The same holds for
            // the success writer below.
            string status = Automation.Common.SystemLog.RunSuiteTestStatus.Run_Suite_Failed.ToString();
            SetValuesToWriteSysLog(MyTask.FilePath, string.Empty, status, Convert.ToInt32(Automation.Common.SystemLog.RunStatus.Run_Suite_Failed));
        }

        private void WriteSuiteStatusFiveLog()
        {
            string status = Automation.Common.SystemLog.RunSuiteTestStatus.Run_Suite_Success.ToString();
            SetValuesToWriteSysLog(MyTask.FilePath, string.Empty, status, Convert.ToInt32(Automation.Common.SystemLog.RunStatus.Run_Suite_Success));
        }

        /// <summary>
        /// In a suite run this logs post-test success; in a single run it logs the command-stopped
        /// status.
        /// </summary>
        private void WriteCompletionLog()
        {
            if (IsFromRunSuite)
            {
                WriteSuiteStatusSixLog();
            }
            else
            {
                WriteRunStatusThreeLog();
            }
        }

        /// <summary>
        /// In a suite run this logs suite failure; in a single run it logs Started.
        /// </summary>
        private void WriteStatusOneOrFourLog()
        {
            if (IsFromRunSuite)
            {
                WriteSuiteStatusFourLog();
            }
            else
            {
                SetValuesToWriteSysLog(MyTask.FilePath, string.Empty, Automation.Common.SystemLog.RunStatus.Started.ToString(), Convert.ToInt32(Automation.Common.SystemLog.RunStatus.Started));

            }
        }

        /// <summary>
        /// In a suite run this logs suite success; in a single run it logs Running.
        /// </summary>
        private void WriteStatusTwoOrFiveLog()
        {
            if (IsFromRunSuite)
            {
                WriteSuiteStatusFiveLog();
            }
            else
            {
                SetValuesToWriteSysLog(MyTask.FilePath, string.Empty, Automation.Common.SystemLog.RunStatus.Running.ToString(), Convert.ToInt32(Automation.Common.SystemLog.RunStatus.Running));
            }
        }

        private delegate void ResetHotkeyHandler();
    }
}
