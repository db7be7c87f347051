using System;
using Automation.Common;
using Automation.Core.TaskModel.CommandModel;
using IEAutomation;
using TA.EditorX.UI.WebAutomation.CommonFiles;

namespace TA.Player
{
    /// <summary>
    /// The web step: its recorded browser action (an AAHtmlControl serialized in the step's
    /// event data) is played by the player of the browser the run plays in: Chrome, otherwise
    /// Internet Explorer. The run's web steps share one WebPlayer (pooled by the executor), and
    /// so one browser player and the browsers it tracks.
    /// </summary>
    public class WebPlayer : PlayCommand
    {
        private WebPlayerEventWatcher eventWatcher = new WebPlayerEventWatcher();
        private IEPlayerCommand browserCommand;

        public override string ReadAndPlayCommand(ICommand command)
        {
            try
            {
                AAHtmlControl control = (AAHtmlControl)new SerializeDeserialize().DeserializeHTMLObject(command.EventData);
                if (browserCommand == null)
                {
                    browserCommand = new IEPlayerCommand(eventWatcher);
                    browserCommand.TaskExecutor = CmdTask;
                    if (CmdTask.PlayBrowserType == (int)Routines.BrowserType.Chrome)
                    {
                        browserCommand.Player = new ChromePlayer();
                        browserCommand.Player.WebEventWatchOfIEPlayer = eventWatcher;
                        browserCommand.Player.ObjPlayer = browserCommand.Player;
                    }
                    browserCommand.Player.CmdTask = CmdTask;
                }
                return browserCommand.PerformAction(control);
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.Browser, Log.LogTypes.Error, "Error in web step", ex.Message, ex);
                return ex.Message;
            }
        }

        /// <summary>
        /// Sets the state of the web steps' run-time window; this player keeps no such window,
        /// so there is nothing to show or hide.
        /// </summary>
        public void ShowHideRunTimeForm(int state)
        {
        }
    }
}
