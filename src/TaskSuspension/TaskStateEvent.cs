using System.Collections.Generic;
using TA.Player;

namespace TaskSuspension
{
    /// <summary>
    /// A move of tasks between the task manager's running, waiting and suspended lists.
    /// </summary>
    internal abstract class TaskStateEvent
    {
        /// <summary>
        /// Moves the running task at index; true when the lists changed.
        /// </summary>
        public abstract bool Execute(ref List<WrapObject> runningTasks, ref List<WrapObject> waitingTasks, int index);
    }
}
