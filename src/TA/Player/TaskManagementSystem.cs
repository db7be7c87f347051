/*
 * Schedules task playback on the calling thread. StartTaskManagement polls every 50 ms, moving
 * argument strings from the shared Program._arrivalTask queue into a priority-ordered waiting
 * list, removing running tasks whose threads have ended, and then starting, swapping or resuming
 * tasks. Each task is a WrapObject that moves between the running, waiting and suspended lists.
 * Its thread plays the task while its progress control sits in the shared progress form. The
 * suspend state is built over the suspended list and must exist before StartWaitingTasks runs,
 * which is why it is created first.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Automation.Common;
using TaskSuspension;

namespace TA.Player
{
    /// <summary>
    /// Plays the queued tasks: those given at start and those the request server receives. Up
    /// to the licensed number run at once, by priority; a waiting task of higher priority
    /// suspends a running one until it is done.
    /// </summary>
    public class TaskManagementSystem
    {
        #region Fields

        /// <summary>
        /// Tasks whose thread has been started and not yet seen as ended; the start and resume
        /// steps in StartWaitingTasks check its size against CommonMethods.Licence before adding.
        /// </summary>
        private List<WrapObject> runningTasks = new List<WrapObject>();
        /// <summary>
        /// Index 0 is the next task to start; TakeArrivedTasks inserts in that order and
        /// StartWaitingTasks takes from the front.
        /// </summary>
        private List<WrapObject> waitingTasks = new List<WrapObject>();
        /// <summary>
        /// Filled through suspendState; StartWaitingTasks resumes from its front.
        /// </summary>
        private List<WrapObject> suspendedTasks = new List<WrapObject>();
        private TaskStateEvent suspendState;
        private frmTaskProgress progressForm;

        #endregion Fields

        /// <summary>
        /// Runs until no task is queued, waiting, running or suspended.
        /// </summary>
        public void StartTaskManagement()
        {
            // Receives the suspended list by reference, and StartWaitingTasks calls it on every
            // pass.
            suspendState = new SuspendTaskState(ref suspendedTasks);
            progressForm = new frmTaskProgress(false);
            frmTaskProgress.ShowInactiveTopmost(progressForm);
            try
            {
                // An exception from any step leaves the loop; it is logged and the form is still
                // closed below.
                do
                {
                    TakeArrivedTasks();
                    FinishEndedTasks();
                    StartWaitingTasks();
                    // The loop runs on the form's thread, so DoEvents is what lets the progress
                    // form repaint and deliver the pause and stop button clicks.
                    Application.DoEvents();
                    Thread.Sleep(50);
                }
                while (runningTasks.Count + waitingTasks.Count + suspendedTasks.Count > 0 || Program._arrivalTask.Count > 0);
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.Task, Log.LogTypes.Error, "Error in task management", string.Empty, ex);
            }
            progressForm.Close();
            progressForm.Dispose();
        }

        /// <summary>
        /// Wraps each arrived argument and puts it in the waiting list after the tasks of the same
        /// or higher priority. A task that cannot be played is counted failed.
        /// </summary>
        private void TakeArrivedTasks()
        {
            List<string> arrived;
            // The lock is held only for the copy and clear, so wrapping the tasks runs outside it.
            lock (Program._arrivalTask)
            {
                arrived = new List<string>(Program._arrivalTask);
                Program._arrivalTask.Clear();
            }
            foreach (string argument in arrived)
            {
                WrapObject task = new WrapObject().GetWraperObject(argument);
                if (task == null)
                {
                    continue;
                }
                // A task whose status text contains Failed is counted as a failure, gets its exit
                // code set and is never queued.
                if (task.TaskObject.TaskStatus.ToString().Contains(CommonMethods.TaskStatus.Failed.ToString()))
                {
                    Log.Write(Log.Modules.Task, Log.LogTypes.Error, "Task not played", task.TaskObject.TaskErrorText);
                    task.TaskObject.TaskFail++;
                    task.TaskObject.SetExitcode();
                    continue;
                }
                // TaskPriority 1 maps to BelowNormal, 2 to AboveNormal and anything else to
                // Normal. StartWaitingTasks compares the stored int, so AboveNormal (3) beats
                // Normal (2).
                switch (task.TaskObject.TaskPriority)
                {
                    case 1:
                        task.ThreadPriority = (int)ThreadPriority.BelowNormal;
                        break;
                    case 2:
                        task.ThreadPriority = (int)ThreadPriority.AboveNormal;
                        break;
                    default:
                        task.ThreadPriority = (int)ThreadPriority.Normal;
                        break;
                }
                task.TaskThread.Priority = (ThreadPriority)task.ThreadPriority;
                // The apartment state must be set before the thread starts, which happens later in
                // StartTask.
                task.TaskThread.SetApartmentState(ApartmentState.STA);
                task.ProgressControl.Text = task.TaskObject.TaskName;
                // The buttons only raise a request on the task; pause or resume is chosen from
                // IsThreadSuspended at click time.
                task.ProgressControl.btnPauseResume.Click += delegate
                {
                    task.TaskObject.FireRequestEvent(task.TaskObject.IsThreadSuspended ? CommonMethods.TaskAction.Resuming.ToString() : CommonMethods.TaskAction.Pausing.ToString());
                };
                task.ProgressControl.btnStop.Click += delegate
                {
                    task.TaskObject.FireRequestEvent(CommonMethods.TaskAction.Aborting.ToString());
                };
                // Skips each task that compares greater than the new one and inserts before the
                // first that does not. With comparisons of 1, 1, 0 the task goes at index 2, so
                // ties keep arrival order.
                int index = 0;
                while (index < waitingTasks.Count && ((IComparable<WrapObject>)waitingTasks[index]).CompareTo(task) > 0)
                {
                    index++;
                }
                waitingTasks.Insert(index, task);
            }
        }

        /// <summary>
        /// Removes the running tasks whose thread has ended and shows their result.
        /// </summary>
        private void FinishEndedTasks()
        {
            // Walks backwards so RemoveAt does not shift tasks not yet visited.
            for (int i = runningTasks.Count - 1; i >= 0; i--)
            {
                WrapObject task = runningTasks[i];
                if (!task.TaskThread.IsAlive)
                {
                    // The final status is read before Dispose.
                    task.ProgressControl.TaskStatus = task.FindTaskStatus();
                    progressForm.Controls.Remove(task.ProgressControl);
                    runningTasks.RemoveAt(i);
                    task.Dispose();
                }
            }
        }

        /// <summary>
        /// Fills the free places with waiting tasks, suspends a running task for a waiting one of
        /// higher priority, and resumes a suspended task when nothing else waits.
        /// </summary>
        private void StartWaitingTasks()
        {
            // Fills free places from the front of the waiting list, up to CommonMethods.Licence.
            while (waitingTasks.Count > 0 && runningTasks.Count < CommonMethods.Licence)
            {
                WrapObject task = waitingTasks[0];
                waitingTasks.RemoveAt(0);
                runningTasks.Add(task);
                StartTask(task);
            }
            // Reached with the places full or nothing waiting. It makes at most one swap per pass,
            // against the first running task that is marked Suspending or has a lower thread
            // priority than the head waiting task.
            for (int i = 0; i < runningTasks.Count && waitingTasks.Count > 0; i++)
            {
                if (runningTasks[i].TaskAction == CommonMethods.TaskAction.Suspending.ToString()
                    || waitingTasks[0].ThreadPriority > runningTasks[i].ThreadPriority)
                {
                    // The head is captured before Execute, which receives the lists by reference
                    // and may change them; it is started only when Execute returns true.
                    WrapObject next = waitingTasks[0];
                    if (suspendState.Execute(ref runningTasks, ref waitingTasks, i))
                    {
                        StartTask(next);
                    }
                    break;
                }
            }
            // A suspended task comes back only when nothing waits and a place is free, taking the
            // front of the suspended list.
            if (waitingTasks.Count == 0 && suspendedTasks.Count > 0 && runningTasks.Count < CommonMethods.Licence)
            {
                WrapObject task = suspendedTasks[0];
                suspendedTasks.RemoveAt(0);
                runningTasks.Add(task);
                task.TaskObject.IsThreadSuspended = false;
                task.TaskObject.PulseThread();
                task.ProgressControl.TaskStatus = CommonMethods.TaskStatus.Resume.ToString();
                task.ProgressControl.btnPauseResume.Enabled = true;
            }
        }

        /// <summary>
        /// Sets the last task source and shows the control before starting the thread. A Thread can
        /// be started only once, so each task must pass through here once.
        /// </summary>
        private void StartTask(WrapObject task)
        {
            CommonMethods.LastTaskSource = task.TaskObject.TaskSource;
            progressForm.Controls.Add(task.ProgressControl);
            task.TaskThread.Start();
        }
    }
}
