using Automation.Common;
using Automation.Core.TaskModel.CommandModel;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using TA.Player;
using TA.Player.Properties;


namespace KeyCommands
{
    /// <summary>
    /// Plays the window commands: bring to foreground, minimize, restore, resize and maximize.
    /// </summary>
    internal class WindowCommand : PlayCommand
    {
        /// <summary>
        /// The ShowWindow command processStart, SOE_processStart and Restore give windows.
        /// </summary>
        private const int SW_RESTORE = 9;
        /// <summary>
        /// An optional sign and one to four digits, so values run from -9999 to 9999. "+120", "-5"
        /// and "0042" pass; "12345" and an empty string fail.
        /// </summary>
        private const string REGEXPATTERN = @"^[+-]?[0-9]{1,4}$";
        /// <summary>
        /// These fields hold the parameters of the current command. ReadAndPlayCommand sets them
        /// before calling the helper that reads them.
        /// </summary>
        private string strWindowClientWidth;
        private string strWindowClientHeight;
        private string strX_Coordinate;
        private string strY_Coordinate;
        private string arg;
        private string windowId;
        
        /// <summary>
        /// overriding run step function
        /// </summary>
        public override string ReadAndPlayCommand(ICommand cmdToPlay)
        {
            // Names are matched after trimming and lowercasing. An unmatched name does nothing and
            // returns an empty error. Every exception is caught and its message returned as the
            // error, so nothing is thrown to the caller.
            string commandError = string.Empty;

            try
            {
                string info=String.Empty;

                switch (cmdToPlay.Name.Trim().ToLower())
                {
                    case CommonConstants.ACTIVATEAPPLICATION:
                        windowId = Convert.ToString(cmdToPlay.GetParameter(CommonConstants.WINDOW_IDENTIFIER));
                        commandError=EmulatorProcessStart();
                        break;

                    case CommonConstants.CALLEXCECUTABLE:
                        windowId = Convert.ToString(cmdToPlay.GetParameter(CommonConstants.WINDOW_IDENTIFIER));
                        commandError=SwitchButton();
                        break;

                    case CommonConstants.MINIMIZEWINDOW:
                        windowId = Convert.ToString(cmdToPlay.GetParameter(CommonConstants.WINDOW_IDENTIFIER));
                        commandError=Minimize();
                        break;

                    case CommonConstants.RESTOREWINDOW:
                        windowId = Convert.ToString(cmdToPlay.GetParameter(CommonConstants.WINDOW_IDENTIFIER));
                        commandError=Restore();
                        break;

                    case CommonConstants.RESIZEWINDOW:
                        windowId = Convert.ToString(cmdToPlay.GetParameter(CommonConstants.WINDOW_IDENTIFIER));
                        strY_Coordinate = Convert.ToString(cmdToPlay.GetParameter(CommonConstants.Y_COORDINATE));
                        strX_Coordinate = Convert.ToString(cmdToPlay.GetParameter(CommonConstants.X_COORDINATE));
                        strWindowClientHeight = Convert.ToString(cmdToPlay.GetParameter(CommonConstants.WINDOW_HEIGHT));
                        strWindowClientWidth = Convert.ToString(cmdToPlay.GetParameter(CommonConstants.WINDOW_WIDTH));
                        commandError=RestoreAppPlay();
                        break;

                    case CommonConstants.MAXIMIZEWINDOW:
                        // Stores the foreground window's title in the named variable. The error
                        // string stays empty unless an exception occurs.
                        arg = Convert.ToString(cmdToPlay.GetParameter(CommonConstants.VARIABLE_NAME));
                        info = maximizeapp();
                        CmdTask.SetVariableValue(arg, info);
                        break;
                }
            }
            catch (ConcreteTaskExecutorCustomException ex)
            {
                commandError = ex.Message;
                Log.Write(Log.Modules.Player, Log.LogTypes.Error, "Error in Methods - ReadAndPlayCommand function", ex.Message,
                    ex);
            }
            catch (Exception ex)
            {
                commandError = ex.Message;
                Log.Write(Log.Modules.Player, Log.LogTypes.Error, "Error in Methods - ReadAndPlayCommand function", ex.Message,
                    ex);
            }
            return commandError;
        }

     
        /// <summary>
        /// This function is to maximize the window captured.
        /// </summary>
        /// <returns>The text of the foreground window</returns>
        string maximizeapp()
        {
            // Acts on whatever window is in front, not on windowId. The window is maximized only
            // when WindowStatus is false. The 300 ms wait lets the change settle before the
            // foreground window is read again for its title.
            IntPtr windowHandle = NativeMethods.GetForegroundWindow();
            if (!NativeMethods.WindowStatus(windowHandle))
            {
                NativeMethods.ShowWindow(windowHandle, (int)NativeMethods.WINDOW_SWSTATES.MAXIMIZED);
                System.Threading.Thread.Sleep(300);
                windowHandle = NativeMethods.GetForegroundWindow();
            }
            return GetWindowText(windowHandle);
        }

        /// <summary>
        /// This method will get the text from the captured window
        /// </summary>
        /// <param name="hWnd">Window handle of the captured window</param>
        /// <returns>window text as a string</returns>
        private string GetWindowText(IntPtr hWnd)
        {
            System.Text.StringBuilder windowCaption = new System.Text.StringBuilder(System.Convert.ToInt32(GlobalResources.MaxFileTitleLength));
            // Returns an empty string when GetWindowText returns 0.
            if (0 < NativeMethods.GetWindowText(hWnd, windowCaption, windowCaption.Capacity + 1))
            {
                return windowCaption.ToString();
            }
            return String.Empty;
        }

        /// <summary>
        /// Moves and resizes the window using strWindowClientWidth, strWindowClientHeight, strX_Coordinate, strY_Coordinate
        /// </summary>
        /// <returns>the result of finding the window</returns>
        private string RestoreAppPlay()
        {
            int wWidth, wHeight;
            IntPtr Handle = IntPtr.Zero;

            // All four values must match REGEXPATTERN. Otherwise InvalidCoordinate is returned
            // without any window lookup.
            if (CommonMethods.IsNumeric(strWindowClientHeight, REGEXPATTERN) && CommonMethods.IsNumeric(strWindowClientWidth, REGEXPATTERN) && CommonMethods.IsNumeric(strX_Coordinate, REGEXPATTERN) && CommonMethods.IsNumeric(strY_Coordinate, REGEXPATTERN))
            {
                wWidth = Convert.ToInt32(strWindowClientWidth);
                wHeight = Convert.ToInt32(strWindowClientHeight);
                
                // The string from GetWindowFromId is the result whether or not a window was found.
                // A zero handle returns it before anything moves.
                string strFail = GetWindowFromId(windowId, true, out Handle,false);
                if (Handle == IntPtr.Zero)
                {
                    return strFail;
                }
                NativeMethods.SetWindowPosP(Handle, Convert.ToInt32(strX_Coordinate), Convert.ToInt32(strY_Coordinate), wWidth, wHeight, true);

                // These become x + width and y + height. Example: x 100, y 50, size 800 × 600
                // gives 900 and 650, which are passed as rcNormalPosition's last two values.
                wWidth = wWidth + Convert.ToInt32(strX_Coordinate);
                wHeight = wHeight + Convert.ToInt32(strY_Coordinate);

                CommonMethods.WindowWPlacement wp = new CommonMethods.WindowWPlacement
                {
                    length = Marshal.SizeOf(typeof(CommonMethods.WindowWPlacement)),
                    showCmd = 1,
                    rcNormalPosition = new System.Drawing.Rectangle(Convert.ToInt32(strX_Coordinate), Convert.ToInt32(strY_Coordinate), wWidth, wHeight)
                };

                NativeMethods.SetWindowPlacement(Handle, ref wp);
                return strFail;
            }
            else
            {
                return GlobalResources.InvalidCoordinate;
            }
        }

        /// <summary>
        /// This method will switch the existing window to restored
        /// </summary>
        /// <returns>window handle of the captured window</returns>
        private string Restore()
        {
            // Waits 333 ms before looking the window up. The window is shown only when its handle
            // converts to a positive number.
            System.Threading.Thread.Sleep(333);
            IntPtr windowHandle;
            string strFail = GetWindowFromId(windowId, true, out windowHandle,false);
            if (windowHandle.ToInt32() > 0)
            {
                NativeMethods.ShowWindow(windowHandle, SW_RESTORE);
            }
            return strFail;
        }

        /// <summary>
        /// This method will switch the existing window to minimised
        /// </summary>
        /// <returns>window handle of the captured window</returns>
        private string Minimize()
        {
            IntPtr windowHandle;
            string strFail = GetWindowFromId(windowId, true, out windowHandle,false);
            if (windowHandle.ToInt32() > 0)
            {
                NativeMethods.ShowWindow(windowHandle, (int)NativeMethods.WINDOW_SWSTATES.MINIMIZED);
            }
            return strFail;
        }

        /// <summary>
        /// This method will get the window handle of the application (or) executable to switch to foreground
        /// </summary>
        /// <returns>window handle of the captured window</returns>
        private string SwitchButton()
        {
            string strFail;
            // For Host_Disk, every entry from the running-process list is tried. Otherwise one
            // window is looked up by windowId. An empty result means success.
            if (windowId.Equals(GlobalResources.Host_Disk))
            {
                IList<string> processList = CommonMethods.GetAllRunningProcess();
                strFail = SOE_processStart(processList);
                if (!String.IsNullOrEmpty(strFail))
                {
                    return strFail;
                }
            }
            else
            {
                strFail = processStart();
                if (!String.IsNullOrEmpty(strFail))
                {
                    return strFail;
                }
            }
            return strFail;
        }

        /// <summary>
        /// This method will invoke the application already running window(s) to switch to foreground
        /// </summary>
        /// <returns>window handle of the captured window</returns>
        private string processStart()
        {
            IntPtr windowHandle;
            string windowTitle = GetWindowFromId(windowId, true, out windowHandle, false);
            if (windowHandle != IntPtr.Zero)
            {
                // The snapshot is taken before the window is restored, followed by a 333
                // ms pause.
                CaptureSnapShot(windowHandle);
                System.Threading.Thread.Sleep(333);
                NativeMethods.ShowWindow(windowHandle, SW_RESTORE);
            }
            return windowTitle;
        }

        /// <summary>
        /// Saves a snapshot of the window when snapshots or the visual log are enabled
        /// </summary>
        /// <param name="windowHandle">Window handle of the captured window</param>
        public void CaptureSnapShot(IntPtr windowHandle)
        {
            // Snapshots are saved only when snaps or the visual log are on, and only for the
            // Desktop player. IsSnapTaken marks that one was saved.
            if (CmdTask.HasSnap || CmdTask.IsVisualLogEnable)
            {
                if (Routines.PlayerType == Routines.PlayerTypes.Desktop)
                {
                    SnapImage snap = new SnapImage();
                    System.Drawing.Image image = snap.CaptureRunTimeImage(windowHandle);
                    CmdTask.SaveSnapImageToFile(image);
                    CmdTask.IsSnapTaken = true;
                }
            }
        }

        /// <summary>
        ///  This method will invoke the SOE application using the window(s) title to switch to foreground
        /// </summary>
        /// <returns>window handle of the captured window</returns>  
        private string SOE_processStart(IEnumerable<string> processList)
        {
            string windowtitle = string.Empty;
            // One snapshot of the desktop window is taken before any window is touched.
            IntPtr windowHandle = NativeMethods.GetDesktopWindow();
            CaptureSnapShot(windowHandle);
            foreach (string process in processList)
            {
                // Each entry is parsed as a handle. A non-numeric entry throws, and
                // ReadAndPlayCommand turns that into the error. Zero entries are skipped.
                IntPtr windowHandle2 = (IntPtr)Convert.ToInt32(process);
                if(windowHandle2 != IntPtr.Zero)
                {
                    System.Threading.Thread.Sleep(333);
                    NativeMethods.ShowWindow(windowHandle2, SW_RESTORE);
                    // DoEvents lets a stop or pause hotkey be seen between windows. Stop ends the
                    // loop with TaskStopped, and pause blocks in WaitThread.
                    System.Windows.Forms.Application.DoEvents();
                    if (CmdTask.IsStopHotKeyFired)
                    {
                        windowtitle = GlobalResources.TaskStopped;
                        break;
                    }
                    if (CmdTask.IsThreadSuspended)
                    {
                        CmdTask.IsNextCmdOccur = true;
                        CmdTask.WaitThread();
                        System.Windows.Forms.Application.DoEvents();
                    }
                }
                // Only the stop branch sets windowtitle, so this break ends the loop after a stop.
                if (!String.IsNullOrEmpty(windowtitle))
                {
                    break;
                }
            }
            return windowtitle;
        }
        /// <summary>
        /// This method will access the AUT Command / All Visible Applications & attempt to bring it to Foreground
        /// </summary>
        /// <returns>window handle of the captured window</returns>
        private string EmulatorProcessStart()
        {
            string windowtitle;
            System.IntPtr windowHandle;
            // Only looks the window up; the string from GetWindowFromId is the result.
            windowtitle = GetWindowFromId(windowId, true, out windowHandle,false);
            int i = windowHandle.ToInt32();
            return windowtitle;
        }
    }
}
