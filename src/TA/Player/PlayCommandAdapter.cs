namespace TA.Player
{
    /// <summary>
    /// If and Else If: the condition decides whether the block's steps play. This player
    /// evaluates no conditions, so the step reports that it is not available.
    /// </summary>
    public class PlayCommandAdapter : NotAvailableCommand
    {
        /// <summary>
        /// True when the condition held; no condition is evaluated, so never.
        /// </summary>
        public bool IsCheckPointPassed()
        {
            return false;
        }
    }
}
