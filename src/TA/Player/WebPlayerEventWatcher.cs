using Automation.Common;

namespace TA.Player
{
    /// <summary>
    /// Receives what the browser players report about each browser action.
    /// </summary>
    public class WebPlayerEventWatcher
    {
        /// <summary>
        /// Logs the report of a browser action: its event type (Success, Error) and message.
        /// </summary>
        public void Notify(string eventType, string message)
        {
            MsgInfo info = new MsgInfo(eventType, message);
            Log.Write(Log.Modules.Browser, Log.LogTypes.Info, info.EventType, info.Message);
        }
    }
}
