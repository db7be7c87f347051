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
        private bool isMatched;
        private bool stopOnMismatch;

        public override string ReadAndPlayCommand(ICommand command)
        {
            return string.Format(GlobalResources.CmdNotAvailableInCurrProduct, CmdTask.ActionName, CmdTask.CurrentCertType);
        }

        public bool IsMatched()
        {
            return isMatched;
        }

        public bool StopOnMismatch()
        {
            return stopOnMismatch;
        }
    }
}
