/*
 * Gives every step type this player cannot carry one shared behaviour: playing it returns a
 * formatted message instead of doing the step's work. Each class below inherits ReadAndPlayCommand
 * unchanged from the abstract base and adds no members of its own, so these types differ only by
 * name.
 */
using Automation.Core.TaskModel.CommandModel;
using TA.Player.Properties;

namespace TA.Player
{
    /// <summary>
    /// A step this player does not carry: it reports "command not available" and the task stops
    /// there. The steps below derive from it, as do the missing classes whose other members the
    /// program calls.
    /// </summary>
    public abstract class NotAvailableCommand : PlayCommand
    {
        /// <summary>
        /// The command argument is never read, so the text depends only on the running task's state
        /// in CmdTask. A non-empty return is the step's error text, as when Snmp returns an
        /// exception's message.
        /// </summary>
        public override string ReadAndPlayCommand(ICommand command)
        {
            // {0} takes the step's action name and {1} the licence's certificate type, so the
            // message names both.
            return string.Format(GlobalResources.CmdNotAvailableInCurrProduct, CmdTask.ActionName, CmdTask.CurrentCertType);
        }
    }

    /// <summary>
    /// Flow steps such as this one, ExitTaskCommand and SwitchCaseCommand get no special handling
    /// and return the same message as the rest.
    /// </summary>
    public class LoopCommand : NotAvailableCommand
    {
    }

    public class DelayCommand : NotAvailableCommand
    {
    }

    public class MouseClickCommand : NotAvailableCommand
    {
    }

    public class ScreenCaptureCommand : NotAvailableCommand
    {
    }

    public class RegionSelectCommand : NotAvailableCommand
    {
    }

    public class ExitTaskCommand : NotAvailableCommand
    {
    }

    public class LogMessageCommand : NotAvailableCommand
    {
    }

    public class ResetStateCommand : NotAvailableCommand
    {
    }

    public class SwitchCaseCommand : NotAvailableCommand
    {
    }

    public class PooledPlayer : NotAvailableCommand
    {
    }

    public class FileOperationCommand : NotAvailableCommand
    {
    }

    public class ClickActionCommand : NotAvailableCommand
    {
    }

    public class DragCommand : NotAvailableCommand
    {
    }

    public class ScrollCommand : NotAvailableCommand
    {
    }

    public class Xmlcommand : NotAvailableCommand
    {
    }

    public class TimerCommand : NotAvailableCommand
    {
    }

    public class ProcessCommand : NotAvailableCommand
    {
    }

    public class HttpRequestCommand : NotAvailableCommand
    {
    }

    public class MailCommand : NotAvailableCommand
    {
    }

    public class DatabaseQueryCommand : NotAvailableCommand
    {
    }

    public class ExcelCommand : NotAvailableCommand
    {
    }

    public class SapCommand : NotAvailableCommand
    {
    }

    public class ImageRecognition : NotAvailableCommand
    {
    }

    public class PoolItem : NotAvailableCommand
    {
    }

    public class TerminalEmulator : NotAvailableCommand
    {
    }
}
