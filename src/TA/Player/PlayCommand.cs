/*
 * Base class for command players: it resolves recorded window ids to live window handles,
 * activates those windows and checks for stop or pause between commands. Subclasses implement
 * ReadAndPlayCommand and must call SetTask first, because every lookup reads state from the shared
 * executor. GetWindowFromId first handles the shell pseudo-windows, then uses the executor's
 * PlayTimeWindowDict cache, and then searches the UI through WindowActivator. Each UI hit is
 * written back into that cache, so later commands can reuse the handle. The executor's
 * IsWallpaperActivate flag links calls: the Notification Area path sets it, and the other shell
 * ids and the general path clear it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Automation.Core.TaskModel.CommandModel;
using Automation.PlayerCommon;
using System.Text;
using System.Drawing;
using Automation.ObjectModel;
using Automation.Core.TaskModel.WindowModel;
using BrowserType = Automation.Common.Routines.BrowserType;
using TA.PlayerControls;
using System.Runtime.InteropServices;

namespace TA.Player
{
    /// <summary>
    /// Base class for all command players
    /// </summary>
    public abstract class PlayCommand : IDisposable
    {
        #region fields

        public CommonMethods.CmdType cmdType;
        /// <summary>
        /// Backing field for CmdTask; it stays null until SetTask or the property setter runs, and
        /// every helper below dereferences it.
        /// </summary>
        private ConcreteTaskExecutor cmdTask;

        /// <summary>
        /// Win32 WM_COMMAND message id; it is posted to the taskbar window in the Notification Area
        /// branch of GetWindowHandleFromID.
        /// </summary>
        private const uint WM_COMMAND = 0x0111;
        /// <summary>
        /// Command identifier sent as the wParam of the WM_COMMAND posted to the Shell_TrayWnd
        /// window.
        /// </summary>
        private const int MIN_ALL = 419;

        #endregion fields

        #region properties

        /// <summary>
        /// Object for main player form
        /// </summary>
        public ConcreteTaskExecutor CmdTask
        {
            get { return cmdTask; }
            set { cmdTask = value; }
        }

        #endregion properties

        #region methods

        /// <summary>
        /// Win32 call that copies up to nMaxCount characters of a window's caption into the buffer;
        /// IsSplashLauncher uses it.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        /// <summary>
        /// Function to read and execute Play command
        /// </summary>
        /// <param name="cmd">Command object</param>
        /// <returns>return type</returns>
        public abstract String ReadAndPlayCommand(ICommand cmd);

        /// <summary>
        /// This method gets the value to cmd task
        /// </summary>
        /// <param name="cTask">ConcreteTaskExecutor object</param>
        public void SetTask(ConcreteTaskExecutor cTask)
        {
            CmdTask = cTask;
        }

        /// <summary>
        /// This method suppresses finalization of the object
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// This method finds the window from window dictionary
        /// </summary>
        /// <param name="windowId">window id</param>
        /// <param name="isRelative">determines whether it is relative window or not</param>
        private IntPtr GetOldWindow(string windowId, bool isRelative)
        {
            // Returns IntPtr.Zero when isRelative is false or the id is not cached; callers then
            // fall back to a UI search.
            IntPtr windowHwnd = IntPtr.Zero;
            if (isRelative)
            {
                WindowStructure windowObj = new WindowStructure();

                // The cached handle may belong to a window that has since closed, so the
                // GetWindowFromId overloads check it with IsWindow before using it.
                if (CmdTask.PlayTimeWindowDict.Count != 0 && CmdTask.PlayTimeWindowDict.TryGetValue(windowId.ToString(), out windowObj))
                {
                    windowHwnd = windowObj.Handle;
                    // Activation happens under the shared window lock, and only for cached windows
                    // that have a non-empty title.
                    lock (CommonMethods.LockWindowsAction)
                    {
                        if (!string.IsNullOrEmpty(windowObj.Title))
                        {
                            ActiveWindow(windowHwnd);
                        }
                    }
                }
            }

            return windowHwnd;
        }

        /// <summary>
        /// This method gets the window title from window id
        /// </summary>
        /// <param name="Id">window Id</param>
        /// <returns>window title</returns>
        private string GetWindowTitle(Indicator Id)
        {
            // The title comes first from the play-time cache and otherwise from the task's window
            // definitions, so a window found at run time reports the title it was matched with.
            string windowTitle = string.Empty;
            WindowStructure windowObj = new WindowStructure();
            if (CmdTask.PlayTimeWindowDict.Count != 0)
            {
                if (CmdTask.PlayTimeWindowDict.TryGetValue(Id.ToString(), out windowObj))
                {
                    windowTitle = windowObj.Title;
                }
                else
                {
                    windowTitle = GetWindoTitlefromWindowsDB(Id);
                }
            }
            else
            {
                windowTitle = GetWindoTitlefromWindowsDB(Id);
            }
            // A title holding the %CriticalSysApp marker is resolved through the executor's
            // variable lookup before use.
            if (windowTitle.Contains("%CriticalSysApp"))
            {
                windowTitle = CmdTask.FindVariableValue(windowTitle);
            }
            // Only non-native browser types get the postfix rewrite; native titles are returned as
            // resolved.
            if (CmdTask.PlayBrowserType != (int)BrowserType.Native)
            {
                windowTitle = ReplaceTitleFromDetailsForCBS(windowTitle);
            }

            return windowTitle;
        }

        private string ReplaceTitleFromDetailsForCBS(string strWindowTitle)
        {
            string strChangeWindowTitle = strWindowTitle;
            string strOriginalWindowTitle = strWindowTitle;
            // The postfix from GetPostfixTitle is appended only when ReplacePostFixForCBS actually
            // changed the title; an unchanged title is returned as given.
            strChangeWindowTitle = CommonMethods.ReplacePostFixForCBS(strOriginalWindowTitle);
            if (!strChangeWindowTitle.Equals(strWindowTitle))
            {
                strChangeWindowTitle = strChangeWindowTitle + CommonMethods.GetPostfixTitle(CmdTask.PlayBrowserType, strOriginalWindowTitle);
            }
            return strChangeWindowTitle;
        }

        private string GetWindoTitlefromWindowsDB(Indicator Id)
        {
            string windowTitle = string.Empty;
            windowTitle = CmdTask.MyTask.Windows.GetWindow(Id).Title;
            return windowTitle;
        }

        /// <summary>
        /// This method gets the window handle from window id
        /// </summary>
        /// <param name="windowId">window id</param>
        /// <param name="isActivate">wheter the window should be activate or not</param>
        /// <param name="handle">window handle</param>
        /// <returns>error string</returns>
        private string GetWindowHandleFromID(string windowId, bool isActivate, out IntPtr handle)
        {
            // Handles only the fixed pseudo-window ids. Any other id returns an empty error and a
            // zero handle, which tells GetWindowFromId to go on to the general lookup. A special
            // id whose handle comes back zero with no error falls through the same way.
            string retVal = string.Empty;
            if (windowId == null)
            {
                retVal = "err_Player_FINDWINDOW";
                handle = IntPtr.Zero;
                return retVal;
            }
            else if (windowId == "NULL")
            {
                retVal = "err_Player_FINDSTACKWINDOW";
                handle = IntPtr.Zero;
                return retVal;
            }
            else if (windowId.Equals("Desktop"))
            {
                // Falls back to polling for up to 30 seconds when no window is in the foreground,
                // for example during a focus change.
                handle = NativeMethods.GetForegroundWindow();
                if(handle == IntPtr.Zero)
                    handle = Wait();
                if (handle == IntPtr.Zero)
                {
                    retVal = "Unable to get 'Desktop' Window.";
                }
                // Every shell branch except Notification Area clears the wallpaper flag, so the
                // next Notification Area request minimizes windows again.
                CmdTask.IsWallpaperActivate = false;
                return retVal;
            }
            else if (windowId.Equals("Taskbar"))
            {
                handle = NativeMethods.GetTrayWindow();
                CmdTask.IsWallpaperActivate = false;
                return string.Empty;
            }
            else if (windowId.Equals("Notification Area"))
            {
                if (isActivate)
                {
                    // The minimize-all step runs only once while the flag stays set, and it is
                    // skipped when the player's splash window is in the foreground.
                    if (!CmdTask.IsWallpaperActivate && !IsSplashLauncher())
                    {
                        IntPtr hWndTray = NativeMethods.FindWindow("Shell_TrayWnd", null);
                        // The post is asynchronous, so the 2-second sleep below gives the shell
                        // time to act before the tray handle is used.
                        NativeMethods.PostMessage(hWndTray, WM_COMMAND, (IntPtr)MIN_ALL, IntPtr.Zero);
                        LaunchDesktopWindow();
                        System.Threading.Thread.Sleep(2000);
                    }
                }

                handle = NativeMethods.GetTrayWindow();
                CmdTask.IsWallpaperActivate = true;
                return string.Empty;
            }
            else if (windowId.Equals("Start Menu"))
            {
                // Tries the Progman, WorkerW and Shell_TrayWnd window classes in that order and
                // keeps the first non-zero handle.
                IntPtr handleForDesktop = NativeMethods.FindWindow("Progman", null);
                if ((IntPtr.Zero == handleForDesktop))
                {
                    handleForDesktop = NativeMethods.FindWindow("WorkerW", null);
                }
                if ((IntPtr.Zero == handleForDesktop))
                {
                    handleForDesktop = NativeMethods.FindWindow("Shell_TrayWnd", null);
                }
                handle = handleForDesktop;
                CmdTask.IsWallpaperActivate = false;
                return string.Empty;
            }
            else
            {
                handle = IntPtr.Zero;
                return string.Empty;
            }
        }

        /// <summary>
        /// This method returns the handle of child windows based on the window id
        /// </summary>
        /// <param name="windowId">window id</param>
        /// <param name="winList">list of child windows</param>
        /// <returns>empty string</returns>
        public string GetMultipleWindow(string windowId, out List<IntPtr> winList)
        {
            string retVal = string.Empty;
            // winList starts as an empty list, so if parsing the id or the window lookup throws,
            // the caller receives an empty list rather than null.
            winList = new List<IntPtr>();
            try
            {
                AvatarRuns.WindowActivator multipleWin = new AvatarRuns.WindowActivator();
                Indicator id = Indicator.Parse(windowId);
                WindowStructure window = CmdTask.MyTask.Windows.GetWindow(id);
                // The critical-app marker is resolved before the child-window search, so matching
                // uses the run-time title.
                if (window.Title.Contains("%CriticalSysApp"))
                {
                    window.Title = CmdTask.FindVariableValue(window.Title);
                }
                multipleWin.SetExecutor(CmdTask);
                winList = multipleWin.GetMultipleChildWin(window);
            }
            catch (Exception ex)
            {
                ex.GetType();
            }
            return retVal;
        }

        private IntPtr Wait()
        {
            IntPtr windowHWND = IntPtr.Zero;
            // Subtracting TickCount values in default unchecked arithmetic still gives the right
            // elapsed time when the counter wraps. The loop polls roughly every millisecond and
            // ends at the first non-zero foreground handle or after 30000 ms.
            int currentTime = System.Environment.TickCount;
            int waitTime = 30000;

            while ((System.Environment.TickCount - currentTime) < waitTime && windowHWND == IntPtr.Zero)
            {
                Thread.Sleep(1);
                windowHWND = NativeMethods.GetForegroundWindow();
            }
            return windowHWND;
        }

        private void LaunchDesktopWindow()
        {
            GetOSInfo osInfo = new GetOSInfo();
        }

        /// <summary>
        /// This method checks whether the foreground window is the player's splash window at the screen origin
        /// </summary>
        /// <returns>true if it is the splash window else false</returns>
        private bool IsSplashLauncher()
        {
            StringBuilder sbwindowClassName = new StringBuilder(1024);
            StringBuilder sbwindowText = new StringBuilder(1024);
            try
            {
                IntPtr foreWindow = NativeMethods.GetForegroundWindow();
                NativeMethods.GetAncestor(foreWindow, NativeMethods.GetAncestorMode.Root);
                NativeMethods.GetClassName(foreWindow, sbwindowClassName, 1024);
                GetWindowText(foreWindow, sbwindowText, 1024);
                Rectangle foreRect = NativeMethods.GetWindowRectangle(foreWindow);
                Console.WriteLine(sbwindowClassName.ToString() + " " + sbwindowText.ToString());
                // The check returns true only when three things hold together: the window class is
                // one of the two listed, the caption is one of the two player captions, and the
                // window's top-left corner is at 0,0.
                if (sbwindowClassName.ToString() == "#32770" || sbwindowClassName.ToString() == "Qt5QWindowIcon")
                {
                    if (sbwindowText.ToString() == "Play" || sbwindowText.ToString() == "TA TestBench Play")
                    {
                        if (foreRect.Top == 0 && foreRect.Left == 0)
                        {
                            return true;
                        }

                    }
                }
                return false;
            }
            catch (Exception exp)
            {
                exp.GetType();
                return false;
            }
        }

        /// <summary>
        /// This method is used to active the window
        /// </summary>
        /// <param name="windowId">window id</param>
        /// <param name="windowHwnd">window handle</param>
        public void ActiveWindowFromhWnd(string windowId, IntPtr windowHwnd)
        {
            // Activation is skipped in four cases: an empty id, a tray-type pseudo-window, a
            // window already in the foreground, or, when isMTPRunning is set, only after a
            // 1-second delay.
            if (string.IsNullOrEmpty(windowId))
                return;

            if (WindowShouldNotActive(windowId))
                return;

            if (NativeMethods.GetForegroundWindow() == windowHwnd)
                return;

            if (CommonMethods.isMTPRunning)
            {
                System.Threading.Thread.Sleep(1000);
            }

            ActiveWindow(windowHwnd);
        }

        private bool WindowShouldNotActive(string windowId)
        {
            // These three ids map to shell surfaces; ActiveWindowFromhWnd never brings them
            // forward.
            if (windowId.Equals("Notification Area"))
                return true;

            if (windowId.Equals("Start Menu"))
                return true;

            if (windowId.Equals("Taskbar"))
                return true;

            return false;
        }

        /// <summary>
        /// This method gets the window handle from window Id
        /// </summary>
        /// <param name="windowId">window id</param>
        /// <param name="isActivate">whether the window should be activated or not</param>
        /// <param name="windowHwnd">window handle</param>
        /// <returns>gets error string</returns>
        public string GetWindowFromId(string windowId, bool isActivate, out IntPtr windowHwnd, bool noNeedtoMakeInvisible = false)
        {
            #region FromOld

            // An error from the special-id resolver is returned unchanged. A non-zero handle with
            // no error, such as the Desktop or Taskbar, is returned without any cache or UI
            // lookup.
            string retVal = GetWindowHandleFromID(windowId, isActivate, out windowHwnd);
            if (retVal != string.Empty)
            {
                return retVal;
            }
            else if (windowHwnd != IntPtr.Zero && retVal == string.Empty)
            {
                return string.Empty;
            }

            CmdTask.IsWallpaperActivate = false;
            Indicator id = Indicator.Parse(windowId);
            // isActivate is passed as isRelative, so the cache is consulted only when activating.
            // Without activation the call always goes to the UI search.
            IntPtr hWnd = GetOldWindow(id.ToString(), isActivate);
            if (hWnd == IntPtr.Zero || !NativeMethods.IsWindow(hWnd))
            {
                // This overload always searches as a top-level window, with isChildWindow false
                // and isAType false.
                retVal = GetWindowInstanceFromUI(id, isActivate, false, out hWnd, false);
            }

            if (hWnd != IntPtr.Zero)
            {
                // In stealth mode an activated window is made transparent, and its handle is
                // recorded once in StealthHandleCollection. IndexOf guards against adding the same
                // handle twice.
                if (isActivate && CmdTask.IsStealthMode && !noNeedtoMakeInvisible)
                {                    
                    if (CmdTask.StealthHandleCollection.IndexOf(hWnd) == -1)
                    {
                        CmdTask.StealthHandleCollection.Add(hWnd);
                    }
                    CommonMethods.SetTransparentWindow(hWnd, true);
                }

                windowHwnd = hWnd;
                return string.Empty;
            }
            else
            {
                windowHwnd = IntPtr.Zero;
                // The error text wraps the resolved window title, and its suffix constant depends
                // on whether a non-native browser type is in use.
                if (CmdTask.PlayBrowserType != (int)BrowserType.Native)
                {
                    return Constants.ERR_WIN_NOT_FOUND + GetWindowTitle(id) + Constants.ERR_WINDOW_NOT_FOUND;
                }
                else
                {
                    return Constants.ERR_WIN_NOT_FOUND + GetWindowTitle(id) + Constants.ERR_WINDOW_NOT_FOUND_PBS;
                }
            }

            #endregion
        }

        /// <summary>
        /// This method gets the active window if the window is child window
        /// </summary>
        /// <param name="windowId">window id</param>
        /// <param name="isActivate">whether the window should be activate or not</param>
        /// <param name="isChildWindow">checks whether the window is childWindow</param>
        /// <param name="windowHwnd">window handle</param>
        /// <returns>gets error string</returns>
        public string GetWindowFromId(string windowId, bool isActivate, bool isChildWindow, out IntPtr windowHwnd, bool noNeedtoMakeInvisible = false)
        {
            #region FromOld

            // Same flow as the overload above. The difference is that the UI search receives the
            // caller's isChildWindow flag and isAType true.
            string retVal = GetWindowHandleFromID(windowId, isActivate, out windowHwnd);
            if (retVal != string.Empty)
            {
                return retVal;
            }
            else if (windowHwnd != IntPtr.Zero && retVal == string.Empty)
            {
                return string.Empty;
            }

            CmdTask.IsWallpaperActivate = false;
            Indicator id = Indicator.Parse(windowId);
            IntPtr hWnd = GetOldWindow(id.ToString(), isActivate);
            if (hWnd == IntPtr.Zero || !NativeMethods.IsWindow(hWnd))
            {
                retVal = GetWindowInstanceFromUI(id, isActivate, isChildWindow, out hWnd, true);
            }


            if (hWnd != IntPtr.Zero)
            {
                if (isActivate && CmdTask.IsStealthMode && !noNeedtoMakeInvisible)
                {                  
                    if (CmdTask.StealthHandleCollection.IndexOf(hWnd) == -1)
                    {
                        CmdTask.StealthHandleCollection.Add(hWnd);
                    }
                    CommonMethods.SetTransparentWindow(hWnd, true);
                }

                windowHwnd = hWnd;
                return string.Empty;
            }
            else
            {
                windowHwnd = IntPtr.Zero;
                if (CmdTask.PlayBrowserType != (int)BrowserType.Native)
                {
                    return Constants.ERR_WIN_NOT_FOUND + GetWindowTitle(id) + Constants.ERR_WINDOW_NOT_FOUND;
                }
                else
                {
                    return Constants.ERR_WIN_NOT_FOUND + GetWindowTitle(id) + Constants.ERR_WINDOW_NOT_FOUND_PBS;
                }
            }

            #endregion
        }

        /// <summary>
        /// This method activates the window
        /// </summary>
        /// <param name="hWnd">window handle</param>
        private void ActiveWindow(IntPtr hWnd)
        {
            // BringWindowToTop is tried first; the heavier WindowActivator path runs only if the
            // window did not become the foreground window.
            NativeMethods.BringWindowToTop(hWnd);

            if (NativeMethods.GetForegroundWindow() == hWnd)
                return;

            AvatarRuns.WindowActivator cc = new AvatarRuns.WindowActivator();

            cc.ActivateWindow(hWnd);
        }

        /// <summary>
        /// Gets the window Instance from UI
        /// </summary>
        /// <param name="id">indicator object</param>
        /// <param name="isActivate">whether the window should be activate or not</param>
        /// <param name="isChildWindow">whetehr the window is child window or not</param>
        /// <param name="handle">window handle</param>
        /// <returns>returns error string</returns>
        private string GetWindowInstanceFromUI(Indicator id, bool isActivate, bool isChildWindow, out IntPtr handle, bool isAType)
        { 
            #region FromOld
 
             string retVal = string.Empty;
             WindowStructure win = CmdTask.MyTask.Windows.GetWindow(id);
             // The title is saved before variable substitution; the cache rule below tests this
             // saved copy, not the resolved title.
             string title = win.Title;
             if (win.Title.Contains("%CriticalSysApp"))
             {
                 win.Title = CmdTask.FindVariableValue(win.Title);
             }
 
             AvatarRuns.WindowActivator multipleWin = new AvatarRuns.WindowActivator();
             multipleWin.SetExecutor(CmdTask);
             // The activator applies the task's IsRunWithSimilerWindows setting together with the
             // activation and child flags, and returns both an error string and the found handle.
             retVal = multipleWin.GetMultipleWindow(win, isActivate, CmdTask.MyTask.Properties.IsRunWithSimilerWindows, isChildWindow, out handle, isAType);
 
             win.Handle = handle;
 
             if (handle != IntPtr.Zero)
             {
                 // Windows whose recorded title holds the critical-app marker are never cached, so
                 // each request for them repeats the UI search.
                 if (!title.Contains("%CriticalSysApp"))
                 {
                     WindowStructure windowObj = new WindowStructure();
                     if (CmdTask.PlayTimeWindowDict.TryGetValue(id.ToString(), out windowObj))
                     {
                         // Dictionary.Add throws on a duplicate key, so any stale entry is removed
                         // before the new structure is stored.
                         CmdTask.PlayTimeWindowDict.Remove (id.ToString());
                     }
                     CmdTask.PlayTimeWindowDict.Add(id.ToString(), win);
                 }
             }
             return retVal;
 
        #endregion
        }

        /// <summary>
        /// This method checks for the stop or suspend
        /// </summary>
        /// <param name="latestEntryTick">the latest entry</param>
        /// <returns>true if the task is stopped or suspended, else false</returns>
        public bool CheckforStopSuspendTask(out long latestEntryTick)
        {
            long EntryTick;

            // latestEntryTick reports how many milliseconds were spent paused or suspended; it
            // stays 0 when the task was neither stopped nor suspended.
            latestEntryTick = 0;


            // A stop hot key that has already fired returns true at once, before any suspension
            // handling.
            if (CmdTask.IsStopHotKeyFired)
                return true;

            if (CmdTask.IsThreadSuspended)
            {
                // When a run-time window is active, the thread blocks in WaitThread. For example,
                // an entry tick of 1000 and a resume at 4500 report 3500.
                if (CmdTask.IsRunTimeWindow)
                {
                    EntryTick = NativeMethods.GetTickCount();
                    CmdTask.IsNextCmdOccur = true;
                    {
                        CmdTask.WaitThread();
                    }
                    latestEntryTick = NativeMethods.GetTickCount() - EntryTick;
                }
                else
                {
                    // A pause request shows the PauseHandler message and then clears both the
                    // pause and suspend flags. This lets the next check run straight through.
                    if (CmdTask.IsPausePlay)
                    {
                        EntryTick = NativeMethods.GetTickCount();
                        CmdTask.IsNextCmdOccur = true;
                        {
                            PauseHandler formPausePlayer = new PauseHandler();
                            formPausePlayer.SetMessageTitle();
                            CmdTask.IsPausePlay = false;
                            CmdTask.IsThreadSuspended = false;
                            latestEntryTick = NativeMethods.GetTickCount();
                            latestEntryTick = latestEntryTick - EntryTick;
                        }

                    }
                    else
                    {
                        EntryTick = NativeMethods.GetTickCount();

                        CmdTask.IsNextCmdOccur = true;
                        {
                            CmdTask.WaitThread();
                        }
                        latestEntryTick = NativeMethods.GetTickCount();
                        latestEntryTick = latestEntryTick - EntryTick;
                    }
                }
                // Pending UI messages are pumped after resuming, because a stop hot key pressed
                // during the wait is only seen after that. That is why the stop flag is checked a
                // second time.
                Application.DoEvents();
                if (CmdTask.IsStopHotKeyFired)
                    return true;
            }
            Application.DoEvents();
            return false;
        }
        #endregion methods
    }
}
