using Automation.Core.TaskModel.CommandModel;
using TA.Player.Properties;

namespace TA.Player
{
    // Steps this player does not carry: each reports "command not available" and the task stops
    // there.

    public class LoopCommand : PlayCommand
    {
        public override string ReadAndPlayCommand(ICommand command)
        {
            return string.Format(GlobalResources.CmdNotAvailableInCurrProduct, CmdTask.ActionName, CmdTask.CurrentCertType);
        }
    }

    public class DelayCommand : PlayCommand
    {
        public override string ReadAndPlayCommand(ICommand command)
        {
            return string.Format(GlobalResources.CmdNotAvailableInCurrProduct, CmdTask.ActionName, CmdTask.CurrentCertType);
        }
    }

    public class MouseClickCommand : PlayCommand
    {
        public override string ReadAndPlayCommand(ICommand command)
        {
            return string.Format(GlobalResources.CmdNotAvailableInCurrProduct, CmdTask.ActionName, CmdTask.CurrentCertType);
        }
    }

    public class ScreenCaptureCommand : PlayCommand
    {
        public override string ReadAndPlayCommand(ICommand command)
        {
            return string.Format(GlobalResources.CmdNotAvailableInCurrProduct, CmdTask.ActionName, CmdTask.CurrentCertType);
        }
    }

    public class RegionSelectCommand : PlayCommand
    {
        public override string ReadAndPlayCommand(ICommand command)
        {
            return string.Format(GlobalResources.CmdNotAvailableInCurrProduct, CmdTask.ActionName, CmdTask.CurrentCertType);
        }
    }


    public class ExitTaskCommand : PlayCommand
    {
        public override string ReadAndPlayCommand(ICommand command)
        {
            return string.Format(GlobalResources.CmdNotAvailableInCurrProduct, CmdTask.ActionName, CmdTask.CurrentCertType);
        }
    }

    public class LogMessageCommand : PlayCommand
    {
        public override string ReadAndPlayCommand(ICommand command)
        {
            return string.Format(GlobalResources.CmdNotAvailableInCurrProduct, CmdTask.ActionName, CmdTask.CurrentCertType);
        }
    }

    public class ResetStateCommand : PlayCommand
    {
        public override string ReadAndPlayCommand(ICommand command)
        {
            return string.Format(GlobalResources.CmdNotAvailableInCurrProduct, CmdTask.ActionName, CmdTask.CurrentCertType);
        }
    }

    public class SwitchCaseCommand : PlayCommand
    {
        public override string ReadAndPlayCommand(ICommand command)
        {
            return string.Format(GlobalResources.CmdNotAvailableInCurrProduct, CmdTask.ActionName, CmdTask.CurrentCertType);
        }
    }

    public class PooledPlayer : PlayCommand
    {
        public override string ReadAndPlayCommand(ICommand command)
        {
            return string.Format(GlobalResources.CmdNotAvailableInCurrProduct, CmdTask.ActionName, CmdTask.CurrentCertType);
        }
    }

    public class FileOperationCommand : PlayCommand
    {
        public override string ReadAndPlayCommand(ICommand command)
        {
            return string.Format(GlobalResources.CmdNotAvailableInCurrProduct, CmdTask.ActionName, CmdTask.CurrentCertType);
        }
    }

    public class ClickActionCommand : PlayCommand
    {
        public override string ReadAndPlayCommand(ICommand command)
        {
            return string.Format(GlobalResources.CmdNotAvailableInCurrProduct, CmdTask.ActionName, CmdTask.CurrentCertType);
        }
    }

    public class DragCommand : PlayCommand
    {
        public override string ReadAndPlayCommand(ICommand command)
        {
            return string.Format(GlobalResources.CmdNotAvailableInCurrProduct, CmdTask.ActionName, CmdTask.CurrentCertType);
        }
    }

    public class ScrollCommand : PlayCommand
    {
        public override string ReadAndPlayCommand(ICommand command)
        {
            return string.Format(GlobalResources.CmdNotAvailableInCurrProduct, CmdTask.ActionName, CmdTask.CurrentCertType);
        }
    }

    public class Xmlcommand : PlayCommand
    {
        public override string ReadAndPlayCommand(ICommand command)
        {
            return string.Format(GlobalResources.CmdNotAvailableInCurrProduct, CmdTask.ActionName, CmdTask.CurrentCertType);
        }
    }

    public class TimerCommand : PlayCommand
    {
        public override string ReadAndPlayCommand(ICommand command)
        {
            return string.Format(GlobalResources.CmdNotAvailableInCurrProduct, CmdTask.ActionName, CmdTask.CurrentCertType);
        }
    }

    public class ProcessCommand : PlayCommand
    {
        public override string ReadAndPlayCommand(ICommand command)
        {
            return string.Format(GlobalResources.CmdNotAvailableInCurrProduct, CmdTask.ActionName, CmdTask.CurrentCertType);
        }
    }

    public class HttpRequestCommand : PlayCommand
    {
        public override string ReadAndPlayCommand(ICommand command)
        {
            return string.Format(GlobalResources.CmdNotAvailableInCurrProduct, CmdTask.ActionName, CmdTask.CurrentCertType);
        }
    }

    public class MailCommand : PlayCommand
    {
        public override string ReadAndPlayCommand(ICommand command)
        {
            return string.Format(GlobalResources.CmdNotAvailableInCurrProduct, CmdTask.ActionName, CmdTask.CurrentCertType);
        }
    }

    public class DatabaseQueryCommand : PlayCommand
    {
        public override string ReadAndPlayCommand(ICommand command)
        {
            return string.Format(GlobalResources.CmdNotAvailableInCurrProduct, CmdTask.ActionName, CmdTask.CurrentCertType);
        }
    }

    public class ExcelCommand : PlayCommand
    {
        public override string ReadAndPlayCommand(ICommand command)
        {
            return string.Format(GlobalResources.CmdNotAvailableInCurrProduct, CmdTask.ActionName, CmdTask.CurrentCertType);
        }
    }

    public class SapCommand : PlayCommand
    {
        public override string ReadAndPlayCommand(ICommand command)
        {
            return string.Format(GlobalResources.CmdNotAvailableInCurrProduct, CmdTask.ActionName, CmdTask.CurrentCertType);
        }
    }

    public class ImageRecognition : PlayCommand
    {
        public override string ReadAndPlayCommand(ICommand command)
        {
            return string.Format(GlobalResources.CmdNotAvailableInCurrProduct, CmdTask.ActionName, CmdTask.CurrentCertType);
        }
    }

    public class PoolItem : PlayCommand
    {
        public override string ReadAndPlayCommand(ICommand command)
        {
            return string.Format(GlobalResources.CmdNotAvailableInCurrProduct, CmdTask.ActionName, CmdTask.CurrentCertType);
        }
    }

    public class TerminalEmulator : PlayCommand
    {
        public override string ReadAndPlayCommand(ICommand command)
        {
            return string.Format(GlobalResources.CmdNotAvailableInCurrProduct, CmdTask.ActionName, CmdTask.CurrentCertType);
        }
    }
}
