/*
 * Suspends the running task at a given index and moves it to a shared suspended list. The
 * thread-suspended flag is always set first. If the task has not yet reached its next command, it
 * only shows a Suspending action, disables its buttons and returns false. Otherwise it moves into
 * the suspended list with reset UI, leaves the running list, and the first waiting task takes its
 * place.
 */
using System;
using System.Collections.Generic;
using Automation.Common;
using TA.Player;

namespace TaskSuspension
{
    internal class SuspendTaskState : TaskStateEvent
    {
        /// <summary>
        /// The caller's list reference is kept, so tasks added in Execute appear in that same list.
        /// </summary>
        public SuspendTaskState(ref List<TA.Player.WrapObject> suspendedTasks)
        {
            this.suspendedTasks = suspendedTasks;
        }

        /// <summary>
        /// Returns true only when the task has left the running list; false means suspension is
        /// still pending or an exception was logged.
        /// </summary>
        public override bool Execute(ref List<TA.Player.WrapObject> runningTasks, ref List<TA.Player.WrapObject> waitingTasks, int index)
        {
            bool result;
            try
            {
                lock (runningTasks)
                {
                    // The flag is set before the check below on every call, whichever branch
                    // follows.
                    runningTasks[index].TaskObject.IsThreadSuspended = true;
                }
                if (!runningTasks[index].TaskObject.IsNextCmdOccur)
                {
                    runningTasks[index].TaskAction = CommonMethods.TaskAction.Suspending.ToString();
                    runningTasks[index].ProgressControl.TaskAction = runningTasks[index].TaskAction;
                    runningTasks[index].ProgressControl.btnPauseResume.Enabled = false;
                    runningTasks[index].ProgressControl.btnStop.Enabled = false;
                    result = false;
                }
                else
                {
                    lock (this.suspendedTasks)
                    {
                        this.suspendedTasks.Add(runningTasks[index]);
                        // After Add the task is the last element, so Count - 1 addresses it.
                        this.suspendedTasks[this.suspendedTasks.Count - 1].ProgressControl.TaskStatus = CommonMethods.TaskStatus.Suspended.ToString();
                        this.suspendedTasks[this.suspendedTasks.Count - 1].ProgressControl.btnPauseResume.Enabled = false;
                        this.suspendedTasks[this.suspendedTasks.Count - 1].ProgressControl.btnStop.Enabled = true;
                        this.suspendedTasks[this.suspendedTasks.Count - 1].ProgressControl.TaskAction = string.Empty;
                        this.suspendedTasks[this.suspendedTasks.Count - 1].TaskAction = string.Empty;
                    }
                    lock (runningTasks)
                    {
                        // Later running tasks shift down one place; with three running and index
                        // 0, the former index 1 becomes 0.
                        runningTasks.RemoveAt(index);
                        // The first waiting task, if any, takes the freed running slot. It is
                        // removed from the waiting list only after it has been added here.
                        if (waitingTasks.Count > 0)
                        {
                            runningTasks.Add(waitingTasks[0]);
                            runningTasks[runningTasks.Count - 1].ProgressControl.btnPauseResume.Enabled = true;
                        }
                    }
                    lock (waitingTasks)
                    {
                        // Count is checked again because the earlier check ran under a different
                        // lock.
                        if (waitingTasks.Count > 0)
                            waitingTasks.RemoveAt(0);
                    }
                    result = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and reported as false.
                Log.Write(Log.Modules.Task, Log.LogTypes.Error, "Error in TaskMove State EventTrigger", "", ex);
                result = false;
            }
            return result;
        }

        private List<TA.Player.WrapObject> suspendedTasks;
    }
}
