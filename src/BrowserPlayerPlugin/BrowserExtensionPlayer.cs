/*
 * Closes and activates Internet Explorer windows that are tracked in the inherited
 * ArrBrowserPlayer map, using the browser's extension. Each key in that map has dash-separated
 * parts: the first is parsed as a window handle, and the second goes to the executor's Close
 * action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Forms;
using Automation.ObjectAccessibility;
using Automation.ObjectModel;
using AvatarRuns;
using TA.EditorX.UI.WebAutomation.CommonFiles;
using TA.Player;
using TA.Player.PlayerUtilities;

namespace BrowserPlayerPlugin
{
    class BrowserExtensionPlayer : BrowserPlayer
    {
        /// <summary>
        /// Window message code for a close request, posted straight to the browser window in the
        /// fallback path.
        /// </summary>
        const uint WM_CLOSE = 0x0010;

        public BrowserExtensionPlayer()
        {
            ApplicationType = AAOABApplicationType.WebBrowser;
            BrowserExeName = "iexplore.exe";
            BrowserName = "Internet Explorer";
            BrowserExtName = "iemarc.dll";
        }

        protected override void CloseBrowserCommand()
        {
            if (ArrBrowserPlayer.Count > 0)
            {
                // Each call closes only the first tracked browser. For example, key "1234-5" gives
                // handle 1234 and passes "5" as the executor's first string argument.
                var key = ArrBrowserPlayer.ElementAt(0).Key;

                AAOABExecutor ApplicationObject = new AAOABExecutor();
                AAOABResult Result = ApplicationObject.Execute(AAOABApplicationType.WebBrowser, AAOABObjectAction.Close, key.Split('-')[1].ToString(), key.Split('-')[0].ToString());

                    if (Result.GetStatus())
                    {
                        ArrBrowserPlayer.Remove(key);
                    WebEventWatchOfIEPlayer.Notify(WebPlayerEventType.Success.ToString(), "Close browser Successfull.");
                }
                else                
                {
                    try
                    {
                        // Runs when the executor reports failure. A non-numeric or overflowing
                        // handle part throws here, which reports the extension as not found.
                        NativeMethods.PostMessage((IntPtr)Convert.ToInt32(key.Split('-')[0]), WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
                        Result = ApplicationObject.Execute(AAOABApplicationType.WebBrowser, AAOABObjectAction.SwitchAddOn, key.Split('-')[0].ToString(), string.Empty);
                        Thread.Sleep(3000);
                        ArrBrowserPlayer.Remove(key);
                        WebEventWatchOfIEPlayer.Notify(WebPlayerEventType.Success.ToString(), "Close browser Successfull.");
                    }
                    catch
                    {
                        retVal = CommonMethods.GetErrorMessage(CommonMethods.ErrorCode.ExtentionNotFound, this.BrowserName, this.BrowserExtName);

                        WebEventWatchOfIEPlayer.Notify(WebPlayerEventType.Error.ToString(),"");
                    }
                }
            }
        }
        
        /// <summary>
        /// Activates the window from the first part of the last tracked key, not from the handle
        /// argument, and swallows any failure.
        /// </summary>
        protected override void ActiveWindow(string handle)
        {
            try
            {
                WindowActivator activator = new WindowActivator();
                activator.ActivateWindow((IntPtr)Convert.ToInt32(ArrBrowserPlayer.Last().Key.Split('-')[0]));
            }
            catch
            {
            }
        }
    }
}
