using Automation.Core.TaskModel.CommandModel;
using TA.Player.Properties;

namespace TA.Player
{
    /// <summary>
    /// If and Else If: the condition decides whether the block's steps play. This player
    /// evaluates no conditions, so the step reports that it is not available.
    /// </summary>
    public class PlayCommandAdapter : PlayCommand
    {
        public override string ReadAndPlayCommand(ICommand command)
        {
            return string.Format(GlobalResources.CmdNotAvailableInCurrProduct, CmdTask.ActionName, CmdTask.CurrentCertType);
        }

        /// <summary>
        /// True when the condition held; no condition is evaluated, so never.
        /// </summary>
        public bool IsCheckPointPassed()
        {
            return false;
        }
    }
}
