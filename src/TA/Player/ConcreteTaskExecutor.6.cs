/*
 * Helpers for the executor that plays a task's command list. When a command fails, its 1-based
 * line and message are stored as system variables, copied into the task result and the task is
 * exited. When a block is skipped, a forward walk over the commands tracks nesting depth in
 * lastCmdIndex, a stack of entered commands, ErrorCnt and per-level 'F'/'P'/'T' marks in
 * ecrsCPREgq. Two gate methods later read those marks, together with currentCmdIndex and
 * lastMarkIndex, to decide whether a command is played. A separate check compares certificate
 * tiers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Automation.Common;
using Automation.Core.Shared.Enums;
using Automation.PlayerCommon;
using TA.PlayerControls;
using System.Security;
using Microsoft.JScript;
using System.Web;
using System.CodeDom.Compiler;
using System.Security.Cryptography;
using Microsoft.Office.Interop.Excel;
using System.Security.Principal;
using PlayModel;

namespace TA.Player
{
    public partial class ConcreteTaskExecutor : TaskExecutor
    {
        #region Private Methods
        /// <summary>
        /// Returns true when the current tier covers the requested one. Free covers every tier, and
        /// each paid tier covers itself and those below it. For example, with CurrentCertType Gold,
        /// a request for Silver or Gold gives true and Platinum gives false. Any current tier not
        /// listed falls to the default and gives false.
        /// </summary>
        private bool CheckCertType(CertificateTypes items)
        {
            bool eligibility = false;
            switch (CurrentCertType)
            {
                case CertificateTypes.Free:
                    eligibility = true;
                    break;
                case CertificateTypes.Diamond:
                    switch (items)
                    {
                        case CertificateTypes.Silver:
                        case CertificateTypes.Gold:
                        case CertificateTypes.Platinum:
                        case CertificateTypes.Diamond:
                            eligibility = true;
                            break;
                    }
                    break;
                case CertificateTypes.Platinum:
                    switch (items)
                    {
                        case CertificateTypes.Silver:
                        case CertificateTypes.Gold:
                        case CertificateTypes.Platinum:
                            eligibility = true;
                            break;
                    }
                    break;
                case CertificateTypes.Gold:
                    switch (items)
                    {
                        case CertificateTypes.Silver:
                        case CertificateTypes.Gold:
                            eligibility = true;
                            break;
                    }
                    break;
                case CertificateTypes.Silver:
                    switch (items)
                    {
                        case CertificateTypes.Silver:
                            eligibility = true;
                            break;
                    }
                    break;
                default:
                    break;
            }
            return eligibility;
        }

        private void ErrorHandler(String msg, ref int i)
        {
            // Outside interactive play this message is ignored entirely, so no variables are set
            // and the task keeps running.
            if (msg.Equals("ChkIfErrorExists") && Routines.PlayerType != Routines.PlayerTypes.Interactive)
                return;
            // The command index is zero-based but users see 1-based lines, so i = 4 is reported as
            // "5".
            String result = (i + 1).ToString();

            // These variables are set before the audit step, so they still hold the error even
            // when WriteAuditTrailError returns early.
            GlobalSysVars.SetSystemVariable("ErrorLineNoDesc", result);
            GlobalSysVars.SetSystemVariable("ErrorDesc", msg);

            WriteAuditTrailError(msg, result);

            // The condition-holder step runs before ExitTask, which takes i by ref and may move
            // the caller's position.
            IfConditionHolderStack();
            ExitTask(ref i);
        }

        private void WriteAuditTrailError(String errMsg, string strLineNo)
        {
            // Outside interactive play this message leaves TaskResult and the error text
            // unchanged, although ErrorHandler has already set the system variables.
            if (errMsg.Equals("DeleteProjectFilesFolderException") && Routines.PlayerType != Routines.PlayerTypes.Interactive)
                return;

            // Formats the shared error template with the 1-based line number and the task name.
            TaskResult = String.Format(CommonMethods.ErrorResult, strLineNo, TaskName);
            TaskErrorText = ErrorText = errMsg;
            TaskSMARTTip = SMARTTip;
        }

        /// <summary>
        /// Checks the toggle values to process the task file .
        /// </summary>
        /// <param name="i">Index of the command.</param>
        private void ToggleProcess(ref int i)
        {
            // Holds the current command's group, lowercased, so both the map lookup and the end
            // check compare lowercase text.
            String strToggleString;
            //checks if the command count is complete or not
            int toggleIndex = lastCmdIndex;
            // True when the current command is disabled. A disabled command neither changes any
            // counter nor can end the walk.
            bool isToggleJumpNoFront;
            bool isExecuted = false;
            // With no matching enabled end tag the walk stops at the last command, so play ends
            // there.
            while (!isExecuted && i < MyTask.Commands.Count - 1)
            {
                // Moving i before reading means the command at the starting index is never
                // examined. When the walk ends, i points at the command that stopped it.
                i++;

                strToggleString = MyTask.Commands[i].Group.ToLower();
                //condition to check if toggle is disabled
                isToggleJumpNoFront = MyTask.Commands[i].IsDisabled;
                if (!isToggleJumpNoFront)
                {
                    if ((strToggleString = strToggleString.ToLower()) != null)
                    {
                        // The group-to-case map is built once and shared through fj, so later
                        // calls only do the lookup. Groups that are not in the map fall through
                        // and change nothing.
                        if (ActionCodeMap.fj == null)
                        {
                            Dictionary<string, int> dictionary = new Dictionary<string, int>(15);
                            dictionary.Add(Payload.Core.PayloadLoader.LoadConfigString(41712), 0);
                            dictionary.Add(Payload.Core.PayloadLoader.LoadConfigString(41730), 1);
                            dictionary.Add(Payload.Core.PayloadLoader.LoadConfigString(41742), 2);
                            dictionary.Add(Payload.Core.PayloadLoader.LoadConfigString(41774), 3);
                            dictionary.Add(Payload.Core.PayloadLoader.LoadConfigString(41830), 4);
                            dictionary.Add(Payload.Core.PayloadLoader.LoadConfigString(41888), 5);
                            dictionary.Add(Payload.Core.PayloadLoader.LoadConfigString(41952), 6);
                            dictionary.Add(Payload.Core.PayloadLoader.LoadConfigString(42006), 7);
                            dictionary.Add(Payload.Core.PayloadLoader.LoadConfigString(42042), 8);
                            dictionary.Add(Payload.Core.PayloadLoader.LoadConfigString(42072), 9);
                            dictionary.Add(Payload.Core.PayloadLoader.LoadConfigString(42080), 10);
                            dictionary.Add(Payload.Core.PayloadLoader.LoadConfigString(42112), 11);
                            dictionary.Add(Payload.Core.PayloadLoader.LoadConfigString(42146), 12);
                            dictionary.Add(Payload.Core.PayloadLoader.LoadConfigString(42186), 13);
                            dictionary.Add(Payload.Core.PayloadLoader.LoadConfigString(42216), 14);
                            ActionCodeMap.fj = dictionary;
                        }
                        int toggleAlpha;
                        if (ActionCodeMap.fj.TryGetValue(strToggleString, out toggleAlpha))
                        {
                            switch (toggleAlpha)
                            {
                                // Leaves one nesting level. Until depth is back to one below the
                                // starting level, the command saved on entry is popped, restored
                                // as currentCommand and cleaned up.
                                case 0:
                                    lastCmdIndex--;
                                    if (callStack != null && toggleIndex - 1 != lastCmdIndex)
                                    {
                                        if (callStack.Count >= 1)
                                        {
                                            currentCommand = callStack.Pop();
                                            ((CommandStep)currentCommand).CleanUp();
                                        }
                                    }
                                    break;
                                // Enters one nesting level. From depth 1 upward the command that
                                // was current is pushed, so a matching case 0 can restore it
                                // later.
                                case 1:
                                case 2:
                                case 3:
                                case 4:
                                case 5:
                                case 6:
                                    lastCmdIndex++;
                                    if (lastCmdIndex > -1)
                                    {
                                        if (callStack == null)
                                            callStack = new Stack<CommandStep>();

                                        if (lastCmdIndex >= 1 && callStack != null)
                                            callStack.Push((CommandStep)currentCommand);
                                    }
                                    break;
                                case 7:
                                    ErrorCnt--;
                                    break;
                                case 8:
                                    ErrorCnt++;
                                    break;
                                // Opens a new mark level. The next slot in ecrsCPREgq is set to
                                // 'F' and lastMarkIndex moves with currentCmdIndex.
                                case 9:
                                case 10:
                                case 11:
                                case 12:
                                case 13:
                                    currentCmdIndex++;
                                    checkToggles(ref ecrsCPREgq, 'F', currentCmdIndex);
                                    lastMarkIndex++;
                                    break;
                                // Closes a mark level. The slot is reset to 'F' and lastMarkIndex
                                // drops only when this level is the newest marked one.
                                case 14:
                                    if (currentCmdIndex == lastMarkIndex)
                                    {
                                        checkToggles(ref ecrsCPREgq, 'F', currentCmdIndex);
                                        lastMarkIndex--;
                                    }

                                    currentCmdIndex--;
                                    break;
                            }
                        }
                    }
                }
                //condition to check if we have reached the end tag and also not disabled
                if (strToggleString == Payload.Core.PayloadLoader.LoadConfigString(42230) && (toggleIndex - 1 == lastCmdIndex) && !isToggleJumpNoFront)
                {
                    isExecuted = true;
                }
            }
        }

        /// <summary>
        /// Plays the command at idx only when ii is exactly one past lastMarkIndex, for example ii
        /// 3 with lastMarkIndex 2. Otherwise it returns an empty string.
        /// </summary>
        private string LoopProcessing(ref int iii, ref int ii, ref List<Char> li, ref PlayCommand playCmd, ref int idx)
        {
            string strMsg = string.Empty;
            // With a valid iii, the marks come from ecrsCPREgq rather than li. Slot ii must be 'F'
            // and slot iii must not be 'T'.
            if (iii >= 0)
            {
                if ((ii - lastMarkIndex) == 1 && (ecrsCPREgq[ii].CompareTo('F') == 0) && (ecrsCPREgq[iii].CompareTo('T') != 0))
                {
                    strMsg = playCmd.ReadAndPlayCommand(MyTask.Commands[idx]);
                }
            }
            else
            {
                // With no valid iii, the mark at the current level in li decides, and it must be
                // 'F'.
                if ((li[currentCmdIndex].CompareTo('F') == 0) && (ii - lastMarkIndex) == 1)
                {
                    strMsg = playCmd.ReadAndPlayCommand(MyTask.Commands[idx]);
                }
            }

            return strMsg;
        }

        /// <summary>
        /// Identifies the forward toggle to execute the commands.
        /// </summary>
        /// <param name="iii">index of list of toggles.</param>
        /// <param name="ii">index of list of toggleList.</param>
        /// <param name="playCmd">Object of PlayCommand Class.</param>
        /// <param name="idx">index of the command.</param>
        private string JumpToForwardToggles(ref int iii, ref int ii, ref List<Char> li, ref PlayCommand playCmd, ref int idx)
        {
            string strMsg = string.Empty;
            //condition to check for playback is completed or not
            if (iii != -1)
            {
                if ((ii - 1) == iii)
                {
                    if (li[iii].CompareTo('P') == 0)
                    {
                        strMsg = playCmd.ReadAndPlayCommand(MyTask.Commands[idx]);
                    }
                }
            }
            else if (ii == 0)
            {
                // With no parent level, only the first level, ii 0, plays. Any other ii returns an
                // empty string.
                strMsg = playCmd.ReadAndPlayCommand(MyTask.Commands[idx]);
            }
            return strMsg;
        }

        /// <summary>
        /// adds the characters in array
        /// </summary>
        /// <param name="list">List of toggle characters.</param>
        /// <param name="Character">Character to store.</param>
        /// <param name="listIndex">Position of the character in the list.</param>
        private void checkToggles(ref List<Char> list, char Character, int listIndex)
        {
            try
            {
                // A null list becomes a new one-element list, so the character lands at index 0
                // whatever listIndex is.
                if (list == null)
                {
                    list = new List<char>() { Character };
                }
                else
                {
                    // An index equal to Count grows the list by one and the assignment below
                    // rewrites the same slot. An index further past the end still throws after the
                    // append. The exception is logged and leaves the extra element in place.
                    if (listIndex >= list.Count)
                    {
                        list.Add(Character);
                    }
                    list[listIndex] = Character;
                }
            }
            catch (Exception exc)
            {
                Log.Write(Log.Modules.PlayerCore, Log.LogTypes.Exception, Payload.Core.PayloadLoader.LoadConfigString(42248), string.Empty, exc);
            }
        }

        /// <summary>
        /// Creates a key-stroke helper and asks it to release keys.
        /// </summary>
        private void KeysStrokes()
        {
            KeysStrokeEvent keysstokes = new KeysStrokeEvent();
            keysstokes.ReleaseKeys();
        }

        #endregion Private Methods
    }
}
