using System;
using System.Runtime.Versioning;
using TA.EditorX.UI.WebAutomation.CommonFiles;
using System.Windows.Automation;
namespace BrowserCommands
{
    /// <summary>
    /// Base class of all session commands. The concrete class of this
    /// class serves as a command.
    /// </summary>
    abstract class BrowserCommandBase
    {        
        /// <summary>
        /// IE Player class.
        /// </summary>
        public TA.Player.BrowserPlayer Player = null;
        /// <summary>
        /// For web automation.
        /// </summary>
        public TA.Player.WebPlayerEventWatcher EventWatcher = null;
        //decalring a object of TA.Player.ConcreteTaskExecutor class
        public TA.Player.ConcreteTaskExecutor TaskExecutor = null;
        //creatinga object of TA.EditorX.UI.WebAutomation.CommonFiles.SerializeDeserialize class
        private readonly TA.EditorX.UI.WebAutomation.CommonFiles.SerializeDeserialize serializer =
            new TA.EditorX.UI.WebAutomation.CommonFiles.SerializeDeserialize();
        /// <summary>
        /// This method performs action on particular element.
        /// Expected arguments are element name and action.
        /// </summary>
        /// <param name="control">AAObject containing element name and action.</param>
        public String PerformAction(TA.EditorX.UI.WebAutomation.CommonFiles.AAHtmlControl control)
        {
            // The control is passed on as given; a null control is not checked here and goes
            // straight to the player.
            TA.EditorX.UI.WebAutomation.CommonFiles.AAHtmlControl
                object1 = control;
            // Player must be set by the concrete command before this call, since it starts as
            // null.
            Player.RunCommand(object1);
            // The result is read from the player after RunCommand returns, so it reflects this run
            // only if RunCommand sets retVal.
            return Player.retVal;
        }
    }
}
