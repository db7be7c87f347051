using BrowserCommands;
using TA.Player;
using Accessibility;

namespace IEAutomation
{
    /// <summary>
    /// The player is given TaskExecutor while that field still holds its null default, because the
    /// base class never assigns it.
    /// </summary>
    class IEPlayerCommand : BrowserCommands.BrowserCommandBase
    {
        //constructor that initializes various variables
        public IEPlayerCommand(TA.Player.WebPlayerEventWatcher eventWatcher)
        {
            //create the object of the IE player, BrowserPlayerPlugin.BrowserExtensionPlayer
            Player = new BrowserPlayerPlugin.BrowserExtensionPlayer();
            //intialize the object
            Player.ArrBrowserPlayer.Clear();
            //intialize the object
            Player.ArrBrowserIndex = -1;
            //intialize the object
            Player.WebEventWatchOfIEPlayer = eventWatcher;
            //intialize the object
            Player.ObjPlayer = Player;
            //intialize the object
            Player.CmdTask = TaskExecutor;

        }

    }
}
