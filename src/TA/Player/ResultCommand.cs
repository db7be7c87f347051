namespace TA.Player
{
    /// <summary>
    /// A condition check whose result counts toward the run's match status. This player
    /// evaluates no conditions, so the step reports that it is not available.
    /// </summary>
    public class ResultCommand : NotAvailableCommand
    {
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
