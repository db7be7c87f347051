using System.Windows.Forms;
using Automation.Common;
using Automation.Core.TaskModel.CommandModel;

namespace TA.Player
{
    /// <summary>
    /// Pauses the task: as a step it asks the executor to pause; the pause itself is a message
    /// the user closes to go on.
    /// </summary>
    public class PauseHandler : PlayCommand
    {
        public override string ReadAndPlayCommand(ICommand command)
        {
            CmdTask.IsPausePlay = true;
            CmdTask.IsThreadSuspended = true;
            return string.Empty;
        }

        /// <summary>
        /// Shows the pause message and returns when the user closes it.
        /// </summary>
        public void Start()
        {
            MessageBox.Show("The task is paused. Click OK to resume.", CommonMethods.ProductTitle);
        }

        /// <summary>
        /// Shows the pause message for a pause asked between a step's actions.
        /// </summary>
        public void SetMessageTitle()
        {
            Start();
        }
    }
}
