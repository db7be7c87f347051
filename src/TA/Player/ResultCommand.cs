using Automation.Core.TaskModel.CommandModel;
using TA.Player.Properties;

namespace TA.Player
{
    /// <summary>
    /// A condition check whose result counts toward the run's match status. This player
    /// evaluates no conditions, so the step reports that it is not available.
    /// </summary>
    public class ResultCommand : PlayCommand
    {
        public override string ReadAndPlayCommand(ICommand command)
        {
            return string.Format(GlobalResources.CmdNotAvailableInCurrProduct, CmdTask.ActionName, CmdTask.CurrentCertType);
        }

        /// <summary>
        /// True when the condition held; no condition is evaluated, so never.
        /// </summary>
        public bool IsMatched()
        {
            return false;
        }

        /// <summary>
        /// True when a mismatch stops the run; no step asks for that here.
        /// </summary>
        public bool StopOnMismatch()
        {
            return false;
        }
    }
}
