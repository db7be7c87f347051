using Automation.Core.TaskModel.CommandModel;

namespace TA.Player
{
    /// <summary>
    /// Clears a pause asked earlier in the task.
    /// </summary>
    public class ResumeHandler : PlayCommand
    {
        public override string ReadAndPlayCommand(ICommand command)
        {
            CmdTask.IsPausePlay = false;
            CmdTask.IsThreadSuspended = false;
            return string.Empty;
        }
    }
}
