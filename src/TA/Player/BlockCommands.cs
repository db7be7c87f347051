using Automation.Core.TaskModel.CommandModel;

namespace TA.Player
{
    // The steps that mark where a block begins or ends. The executor keeps the block's state when
    // it resolves them, so playing one has nothing more to do.

    /// <summary>
    /// Else.
    /// </summary>
    public class BranchEndCommand : PlayCommand
    {
        public override string ReadAndPlayCommand(ICommand command)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// End If.
    /// </summary>
    public class BreakLoopCommand : PlayCommand
    {
        public override string ReadAndPlayCommand(ICommand command)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Begins an error-handling block: an error in a step before its end is recorded and play
    /// goes on after the end.
    /// </summary>
    public class ErrorHandlingStart : PlayCommand
    {
        public override string ReadAndPlayCommand(ICommand command)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Ends an error-handling block.
    /// </summary>
    public class ErrorHandlingEnd : PlayCommand
    {
        public override string ReadAndPlayCommand(ICommand command)
        {
            return string.Empty;
        }
    }
}
