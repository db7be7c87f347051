namespace TA.Player
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;
    using Automation.Common;
    using Automation.ObjectAccessibility;
    using Automation.ObjectModel;
    using EditorX.UI.WebAutomation.CommonFiles;
    using Microsoft.Win32;

    /// <summary>
    /// Defines Object of type BrowserPlayer for player
    /// </summary>
    public abstract class BrowserPlayer
    {
        #region public variables

        /// <summary>
        /// declares object of ConcreteTask
        /// </summary>
        public ConcreteTaskExecutor CmdTask;

        /// <summary>
        /// declares objects of different Player
        /// </summary>
        public int ArrBrowserIndex;

        /// <summary>
        /// declares objects of different Player
        /// </summary>
        public Dictionary<string, BrowserPlayer> ArrBrowserPlayer;

        /// <summary>
        /// declares objects of different Player
        /// </summary>
        public WebPlayerEventWatcher WebEventWatchOfIEPlayer;

        /// <summary>
        /// declares objects of different Player
        /// </summary>
        public BrowserPlayer ObjPlayer;

        /// <summary>
        /// return reply as string
        /// </summary>
        public string retVal;

        /// <summary>
        /// Reference to the HTML command information instance
        /// </summary>
        protected AAHtmlControl HtmlControl;

        /// <summary>
        /// ApplicationType ORE.
        /// </summary>
        protected AAOABApplicationType ApplicationType;

        /// <summary>
        /// Browser Executable name
        /// </summary>
        protected string BrowserExeName;

        /// <summary>
        /// Browser Name
        /// </summary>
        protected string BrowserName;

        /// <summary>
        /// browser extension name
        /// </summary>
        protected string BrowserExtName;

        #endregion

        #region Public virtual methods

        /// <summary>
        /// This method processes the HTM command and it acts as a main method to process HTM command and contains filter set for different HTM commands.
        /// </summary>
        /// <param name="mHtmCnt">HTML command information</param>
        public virtual void RunCommand(AAHtmlControl mHtmCnt)
        {
            string retVal1 = string.Empty;
            // A non-empty reply means the browser plugin is missing. The message becomes the
            // result, and no command runs.
            retVal1 = CommonMethods.CheckPluginInstalled(CmdTask.PlayBrowserType);
            if (!string.IsNullOrEmpty(retVal1))
            {
                this.retVal = retVal1;
                return;
            }

            // Variable resolution failures are only logged, and the command still runs with
            // whatever values were assigned before the failure.
            try
            {
                this.HtmlControl = mHtmCnt;
                this.HtmlControl.PageURL = CmdTask.FindVariableValue(mHtmCnt.PageURL);
                this.HtmlControl.PagetitleForOpenExisting = CmdTask.FindVariableValue(mHtmCnt.PagetitleForOpenExisting);
                this.HtmlControl.PageURLForOpenExisting = CmdTask.FindVariableValue(mHtmCnt.PageURLForOpenExisting);
            }
            catch (Exception exp)
            {
                Log.Write(Log.Modules.Browser, Log.LogTypes.Error, "Exception in Set Attribute Value", string.Empty, exp);
            }

            switch (mHtmCnt.CommandIndex)
            {
                case (int)WebAutomationHTMLCommands.OpenBrowser:
                    OpenBrowserCommand();
                    break;

                case (int)WebAutomationHTMLCommands.CloseBrowser:
                    CloseBrowserCommand();
                    break;

                default:
                    // Any command index other than open or close is reported to the player as an
                    // error.
                    GiveIndicationToPlayer(WebPlayerEventType.Error.ToString(), "No supported command found !");
                    break;
            }
        }

        #endregion

        #region protected virtual Methods 

        /// <summary>
        /// This method opens a new browser or attaches to an existing one
        /// </summary>
        protected virtual void OpenBrowserCommand()
        {
            bool isCreateNewBrowser = false;
            try
            {
                // A window is launched only when no process named BrowserExeName runs; otherwise
                // the existing-window path below is taken. Any exception here is reported as
                // BrowserNotFound rather than rethrown.
                var browserProcess = Process.GetProcessesByName(BrowserExeName);
                if (browserProcess.Length == 0)
                {
                    isCreateNewBrowser = true;

                    if (!OpenBrowserWindow(BrowserExeName + ".exe", GetFullyQualifiedUri(HtmlControl.PageURL)))
                    {
                        this.retVal = CommonMethods.GetErrorMessage(CommonMethods.ErrorCode.BrowserNotFound, this.BrowserName, this.BrowserExtName);
                        return;
                    }
                }
            }
            catch
            {
                this.retVal = CommonMethods.GetErrorMessage(CommonMethods.ErrorCode.BrowserNotFound, this.BrowserName, this.BrowserExtName);
                return;
            }

            AAOABExecutor oABExecutor = new AAOABExecutor();
            AAOABResult oABResult = null;

            if (isCreateNewBrowser)
            {
                oABResult = oABExecutor.Execute(ApplicationType, AAOABObjectAction.OpenNewBrowser,
                                                          GetFullyQualifiedUri(HtmlControl.PageURL), string.Empty);
            }
            else
            {
                // For an existing window, URL matching takes precedence over title matching when
                // both are checked. The match text carries a "<url>" or "<title>" prefix that the
                // executor reads.
                if (HtmlControl.IsURLChecked || HtmlControl.IsTitleChecked)
                {
                    string tstr = string.Empty;
                    if (HtmlControl.IsURLChecked)
                    {
                        tstr = "<url>" + GetFullyQualifiedUri(HtmlControl.PageURLForOpenExisting);
                    }
                    else
                    {
                        tstr = "<title>" + HtmlControl.PagetitleForOpenExisting;
                    }

                    oABResult = oABExecutor.Execute(ApplicationType, AAOABObjectAction.OpenExisingBrowser,
                                                            GetFullyQualifiedUri(HtmlControl.PageURL), tstr);
                }
                else
                {
                    oABResult = oABExecutor.Execute(ApplicationType, AAOABObjectAction.OpenBrowser,
                                                            GetFullyQualifiedUri(HtmlControl.PageURL), string.Empty);
                }
            }

            // oABResult is never null here, since each branch above assigns it. On success the
            // returned value is used as the key that ties the window to this player.
            if (oABResult.GetStatus())
            {
                //Add Process
                string strActiveWindowProcess = oABResult.GetValue();
                // Duplicate keys are skipped so reopening the same window does not throw from
                // Dictionary.Add.
                if (!this.ArrBrowserPlayer.ContainsKey(strActiveWindowProcess))
                {
                    this.ArrBrowserPlayer.Add(strActiveWindowProcess, this);
                }

                List<string> lstString = new List<string>();
                string title = string.Empty;

                lstString = oABResult.GetValues();
                // A title is taken only when exactly two values come back. Otherwise focus is set
                // with an empty title.
                if (lstString.Count == 2)
                {
                    title = lstString[1];
                }

                this.ActiveWindow(title);
                this.WebEventWatchOfIEPlayer.Notify(WebPlayerEventType.Success.ToString(), string.Empty);
            }
            else
            {
                this.retVal = CommonMethods.GetErrorMessage(CommonMethods.ErrorCode.ExtentionNotFound, this.BrowserName, this.BrowserExtName);
                // Help index for the extension-not-found error shown to the user.
                CmdTask.HelpIndex = 5571;
                this.WebEventWatchOfIEPlayer.Notify(WebPlayerEventType.Error.ToString(), "");
            }
        }

        /// <summary>
        /// This method closes the browser
        /// </summary>
        protected virtual void CloseBrowserCommand()
        {
        }

        /// <summary>
        /// This method sets focus of the specified browser
        /// </summary>
        /// <param name="title">browser window title</param>
        protected virtual void ActiveWindow(string title)
        {
        }


        #endregion

        #region virtual Constructor

        /// <summary>
        /// Constructor of Browser Player class
        /// </summary>
        protected BrowserPlayer()
        {
            // -1 means no browser instance is selected yet. The defaults below are placeholders
            // for derived players to replace with their own executable, browser name and extension
            // name.
            this.ArrBrowserIndex = -1;
            ArrBrowserPlayer = new Dictionary<string, BrowserPlayer>();
            retVal = string.Empty;
            ApplicationType = AAOABApplicationType.HTML;
            BrowserExeName = "Browser";
            BrowserName = "iExplorer";
            BrowserExtName = "";
        }
        #endregion

        #region Additional Overridable Members

        /// <summary>
        /// This function Gives events to Player.
        /// </summary>
        /// <param name="EventType"> Event type</param>
        /// <param name="Message">Event Message</param>
        public virtual void GiveIndicationToPlayer(string EventType, string Message)
        { }

        /// <summary>
        /// This function Gives Common Exception Message
        /// </summary>
        /// <param name="ex">replyDataValue Exception</param>
        /// <param name="IsfilePath">replyDataValue is xml file validate with error</param>
        /// <returns>return Common Exception Message</returns>
        public virtual string ProcessCommonException(Exception ex, bool IsfilePath = false)
        {
            return string.Empty;
        }

        /// <summary>
        /// Dispose the player resurce
        /// </summary>
        public virtual void Dispose()
        { }
        #endregion
        /// <summary>
        /// This function is called from OpenBrowserCommand for Open New Browser
        /// </summary>
        /// <param name="browserExeName">Browser executable name</param>
        /// <param name="url">Navigate on this url</param>
        /// <returns>Return true true if browser is open successfully</returns>
        protected bool OpenBrowserWindow(string browserExeName, string url)
        {
            string browserPath = string.Empty;
            string regKey1 = @"software\microsoft\windows\currentversion\app paths\";
            RegistryKey regKey = null;
            try
            {

                // Lookup order: per-user App Paths, then machine App Paths, then the per-user and
                // machine class open command for BrowserName. The first key found wins.
                regKey = Registry.CurrentUser.OpenSubKey(regKey1 + browserExeName, false);
                if (regKey == null)
                {
                    regKey = Registry.LocalMachine.OpenSubKey(regKey1 + browserExeName, false);
                }

                if (regKey == null)
                {
                    regKey = Registry.CurrentUser.OpenSubKey(
                        string.Format(@"software\classes\{0}\shell\open\command", this.BrowserName), false);
                    if (regKey == null)
                    {
                        regKey = Registry.LocalMachine.OpenSubKey(
                            string.Format(@"software\classes\{0}\shell\open\command", this.BrowserName), false);
                    }

                    if (regKey != null)
                    {
                        // Fallback when no App Paths entry exists: the DocObject value of the
                        // browser's shell open command, lower-cased with the http command suffix
                        // stripped, is joined with the executable name. A missing DocObject value
                        // throws here and the caller reports BrowserNotFound.
                        browserPath = Path.Combine(
                            regKey.GetValue("DocObject").ToString().ToLower().Replace(@"http\shell\open\command", ""),
                            browserExeName);
                    }
                }
                else
                {
                    // The App Paths default value is the executable path, sometimes quoted; quotes
                    // are removed so it can be used as FileName. The path is lower-cased.
                    browserPath = regKey.GetValue(null).ToString().ToLower().Replace("\"", string.Empty);
                }
            }
            finally
            {
                if (regKey != null)
                {
                    regKey.Close();
                }
            }

            var startInfo = default(ProcessStartInfo);
            var retVal = false;
            // An empty path means no registry entry was found, so the browser cannot be started.
            if (browserPath != string.Empty)
            {
                startInfo = new ProcessStartInfo();
                startInfo.FileName = browserPath;
                startInfo.Arguments = url;
                startInfo.UseShellExecute = true;
                startInfo.Verb = "Open";
                startInfo.WindowStyle = ProcessWindowStyle.Maximized;

                try
                {
                    // UseShellExecute lets the shell resolve the path and verb. Start failures
                    // yield false instead of an exception.
                    Process.Start(startInfo)?.Dispose();
                    // Fixed three-second wait so the new window exists before the automation
                    // executor tries to attach to it; a slower start can still lose that race.
                    Thread.Sleep(3000);
                    retVal = true;
                }
                catch
                {
                    retVal = false;
                }
            }
            else
            {
                return false;
            }

            return retVal;
        }
        /// <summary>
        /// This function add http:// in url if required
        /// </summary>
        /// <param name="url">URL on which need to modify http://</param>
        /// <returns>URL with http://</returns>
        protected string GetFullyQualifiedUri(string url)
        {
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) ||  url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                return url;
            }

            return "http://" + url;
        }
        
    }
}
