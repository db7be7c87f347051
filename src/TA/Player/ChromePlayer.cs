/*
 * Sets up the browser player for Chrome and adds Chrome-specific ways to close the browser and
 * bring its window forward. Closing asks an AAOABExecutor to close the first tracked process ID,
 * then removes that entry and notifies watchers of success or error. Activation looks up a window
 * by its title.
 */
using Automation.ObjectAccessibility;
using Automation.ObjectModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AvatarRuns;
using TA.EditorX.UI.WebAutomation.CommonFiles;
using TA.Player;

namespace TA.Player
{
    public class ChromePlayer : BrowserPlayer
    {
        public ChromePlayer():base()
        {
             base.ApplicationType = AAOABApplicationType.Chrome;
            base.BrowserExeName = "chrome";
            base.BrowserName = "Chrome";
            base.BrowserExtName = ".exe";
        }

        protected override void CloseBrowserCommand()
        {
                // With no tracked browsers, nothing is closed and no notification is sent.
                if (this.ArrBrowserPlayer.Count > 0)
                {
                    // Each call closes only the first tracked entry, keyed by its process ID
                    // string.
                    string currentPID = this.ArrBrowserPlayer.ElementAt(0).Key;

                    AAOABExecutor executor = new AAOABExecutor();
                    AAOABResult result = executor.Execute(AAOABApplicationType.Chrome, AAOABObjectAction.CloseBrowser, currentPID.ToString(),string.Empty);                  
                    if (result.GetStatus())
                    {
                        // The two-second wait comes before the entry is removed and success is
                        // reported.
                        System.Threading.Thread.Sleep(2000);                        
                        this.ArrBrowserPlayer.Remove(currentPID);
                        base.WebEventWatchOfIEPlayer.Notify(TA.EditorX.UI.WebAutomation.CommonFiles.WebPlayerEventType.Success.ToString(), "");
                        return;
                    }
                    else
                    {
                        // On failure the entry stays tracked, and retVal holds the
                        // extension-not-found message built from "Chrome" and ".exe".
                        retVal = CommonMethods.GetErrorMessage(CommonMethods.ErrorCode.ExtentionNotFound, this.BrowserName, this.BrowserExtName);
                        base.WebEventWatchOfIEPlayer.Notify(TA.EditorX.UI.WebAutomation.CommonFiles.WebPlayerEventType.Error.ToString(), "");
                    }
                }
            }

        protected override void ActiveWindow(string title)
        {
            // Any exception from the lookup or activation is swallowed, so a failure here is
            // silent.
            try
            {
                // For the title "Inbox", the window searched for is "Inbox - Chrome".
                IntPtr aParent = NativeMethods.FindWindow(null, title + " - Chrome");
                WindowActivator objGlbHwnd = new WindowActivator();
                objGlbHwnd.SetWindowHandler(aParent);
            }
            catch
            {
            }
        }
     }
}
