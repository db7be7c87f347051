using TA.Player;

namespace PlayModel
{
    /// <summary>
    /// A loop step: the executor starts it at its line, asks for each next iteration and jumps
    /// back to the start line while iterations remain. This player runs no loops, so the step
    /// reports that it is not available and its loop has no iterations.
    /// </summary>
    public class CommandStep : NotAvailableCommand
    {
        private int startLine = -1;
        private int currentIteration;
        private int skipCounter;

        /// <summary>
        /// The kind of loop; 0 for none.
        /// </summary>
        public int GetStepKind()
        {
            return 0;
        }

        /// <summary>
        /// The kind of step the loop runs, 11 for a task run inside the loop; 0 for none.
        /// </summary>
        public int MyCommandExecutionType()
        {
            return 0;
        }

        public void StartAt(int line)
        {
            startLine = line;
            currentIteration = 0;
        }

        public int GetStartLine()
        {
            return startLine;
        }

        /// <summary>
        /// Moves to the next iteration; gives an error text, or "".
        /// </summary>
        public string NextIteration()
        {
            currentIteration++;
            return string.Empty;
        }

        public int GetCurrentIteration()
        {
            return currentIteration;
        }

        /// <summary>
        /// The loop has no iterations.
        /// </summary>
        public int GetIterationTotal()
        {
            return 0;
        }

        /// <summary>
        /// Iterations the loop's error handling has taken.
        /// </summary>
        public int HandleErrorCatchLoopCount()
        {
            return currentIteration;
        }

        /// <summary>
        /// Iterations that may be taken before the loop is left: of none, those skipped are
        /// taken off.
        /// </summary>
        public int ReturnSkipCounter()
        {
            return -skipCounter;
        }

        /// <summary>
        /// Counts the iteration and gives the line to go back to.
        /// </summary>
        public int HandleCatchLoopCountAndReturnIndex()
        {
            currentIteration++;
            return startLine;
        }

        public void IncreaseLoopStepCounter()
        {
            skipCounter++;
        }

        /// <summary>
        /// Goes on with this loop after an inner loop has ended.
        /// </summary>
        public void Resume()
        {
        }

        /// <summary>
        /// Goes on with this loop after leaving an inner one early.
        /// </summary>
        public void PopStackToStack()
        {
            Resume();
        }

        /// <summary>
        /// Hands control back from a task run inside the loop.
        /// </summary>
        public void TransferControl()
        {
            Finish();
        }

        /// <summary>
        /// Ends the loop: the count passes the total of none, so no iterations remain.
        /// </summary>
        public void Finish()
        {
            currentIteration = 1;
        }

        public void Close()
        {
            Finish();
        }

        public void CleanUp()
        {
            Finish();
        }

        /// <summary>
        /// An If inside the loop has been skipped to its end.
        /// </summary>
        public void EndIfCommand()
        {
        }
    }
}
