/*
 * Runs a window text capture step for a task player: it reads the step's parameters, finds the
 * target window, captures its text with one of two engines and stores the result in task
 * variables. ReadAndPlayCommand picks one of three capture modes by command name. Each mode
 * locates the window, takes the shared window-action lock, calls ActiveWindowFromhWnd on it, and
 * then captures either through COM text-capture objects (CaptureEngine 1) or through
 * AppIntegration_GetWord. Left, Top, Right and Bottom are shared state: ReadParameters sets them,
 * and some modes overwrite them before capture. SendResult prefixes the window title and writes
 * the text either through a result reporter or to a single output variable.
 */
using Automation.Common;
using Automation.Core.Shared;
using Automation.Core.TaskModel.CommandModel;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using TCaptureXLib;
using TA.Player;
using System.Threading;

namespace WindowTextCapture
{
    /// <summary>
    /// Per-step settings live in instance fields, so ReadParameters must run before any Read method
    /// on each call; ReadAndPlayCommand keeps that order.
    /// </summary>
    internal class CaptureTextCommand : TA.Player.PlayCommand
    {

        #region ' ' Variables...

        private string windowTitle;
        private string captureVariable;
        private bool useVariables;
        private bool trimResult;
        private string titleVariable;
        private string textVariable;
        private string outputVariable;
        private string targetWindow;
        /// <summary>
        /// Set by ReadAndPlayCommand to 1, 2 or 3 for the chosen command; the capture paths choose
        /// their engine by CaptureEngine, not by this value.
        /// </summary>
        private int captureMode;
        /// <summary>
        /// Region offsets from the window's top-left corner; right and bottom are far edges, filled
        /// from the capWidth and capHeight parameters.
        /// </summary>
        private int top;
        private int left;
        private int right;
        private int bottom;
        /// <summary>
        /// 1 selects the COM engines (TextCaptureX or GetAAText); any other value selects
        /// AppIntegration_GetWord.
        /// </summary>
        private int captureEngine;
        [DllImport("kernel32.dll")]
        public static extern int FreeLibrary(int hLibModule);

        [DllImport("kernel32.dll")]
        public static extern int GetModuleHandle(string lpModuleName);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int ShowWindow(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// Recreated on each COM capture; the field keeps only the most recent instance.
        /// </summary>
        private TextCaptureX textCapture;

        private GetAAText aaTextReader;
        /// <summary>
        /// Created once per instance and used only to query the OS name and version in
        /// ReadParameters.
        /// </summary>
        private TA.Player.PlaySystemVariable systemVariable;
        [DllImport("kernel32.dll")]
        public static extern void Sleep(int uMilliSec);

        #endregion

        public CaptureTextCommand()
        {
            systemVariable = new TA.Player.PlaySystemVariable();
        }

        #region property...

        public string WindowTitle
        {
            get
            {
                return windowTitle;
            }
            set
            {
                windowTitle = value;
            }
        }

        public string CaptureVariable
        {
            get
            {
                return captureVariable;
            }
            set
            {
                captureVariable = value;
            }
        }

        public bool UseVariables
        {
            get
            {
                return useVariables;
            }
            set
            {
                useVariables = value;
            }
        }

        public bool TrimResult
        {
            get
            {
                return trimResult;
            }
            set
            {
                trimResult = value;
            }
        }

        public string TitleVariable
        {
            get
            {
                return titleVariable;
            }
            set
            {
                titleVariable = value;
            }
        }

        public string TextVariable
        {
            get
            {
                return textVariable;
            }
            set
            {
                textVariable = value;
            }
        }

        public string OutputVariable
        {
            get
            {
                return outputVariable;
            }
            set
            {
                outputVariable = value;
            }
        }

        public string TargetWindow
        {
            get
            {
                return targetWindow;
            }
            set
            {
                targetWindow = value;
            }
        }

        public int CaptureMode
        {
            get
            {
                return captureMode;
            }
            set
            {
                captureMode = value;
            }
        }

        public int Top
        {
            get
            {
                return top;
            }
            set
            {
                top = value;
            }
        }

        public int Left
        {
            get
            {
                return left;
            }
            set
            {
                left = value;
            }
        }

        public int Right
        {
            get
            {
                return right;
            }
            set
            {
                right = value;
            }
        }

        public int Bottom
        {
            get
            {
                return bottom;
            }
            set
            {
                bottom = value;
            }
        }

        public int CaptureEngine
        {
            get
            {
                return captureEngine;
            }
            set
            {
                captureEngine = value;
            }
        }



        #endregion


        /// <summary>
        /// Parameters are read first, and a non-empty message from ReadParameters is returned as
        /// the result, so no capture runs. Command names are matched after lowercasing and
        /// trimming, and an unrecognised name returns an empty string. Exceptions are not rethrown
        /// but returned as their message.
        /// </summary>
        public override string ReadAndPlayCommand(ICommand command)
        {
            string result = string.Empty;
            string parameterError;

            try
            {

                parameterError = ReadParameters(command);
                if (!string.IsNullOrEmpty(parameterError))
                    return parameterError;

                switch (command.Name.ToLower().Trim())
                {
                    case "capturecontrol":
                        CaptureMode = 1;
                        result = ReadAaTextAtWindow();
                        break;
                    case "capturefullwindow":
                        CaptureMode = 2;
                        result = ReadWindowTextRegion();
                        break;
                    case "readwindow":
                        CaptureMode = 3;
                        result = ReadActiveWindowText();
                        break;

                }
            }
            catch (ConcreteTaskExecutorCustomException exception)
            {
                result = exception.Message;
            }
            catch (Exception exception)
            {
                result = exception.Message;
            }
            return result;
        }

        /// <summary>
        /// Returns an empty string on success, otherwise a message. The message is either an
        /// exception message, which stops further parameter reads, or, for engine 1, a refusal
        /// built from the OS name and version when they match configured combinations. Coordinates
        /// are still read after that refusal.
        /// </summary>
        public string ReadParameters(ICommand element)
        {

            string result = string.Empty;

            try
            {
                WindowTitle = Convert.ToString(element.GetParameter("captureProperty"));
                CaptureVariable = Convert.ToString(element.GetParameter("outputVariable"));
                UseVariables = Convert.ToBoolean(element.GetParameter("appendData"));
                // TitleVariable and TextVariable are resolved only when appending is on; otherwise
                // they keep values from an earlier call on this instance.
                if (UseVariables)
                {
                    TitleVariable = CmdTask.FindVariableValue(Convert.ToString(element.GetParameter("key")));
                    TextVariable = CmdTask.FindVariableValue(Convert.ToString(element.GetParameter("value")));
                }
                TrimResult = Convert.ToBoolean(element.GetParameter("skipSpecialChar"));
                OutputVariable = Convert.ToString(element.GetParameter("imageIdentificationText"));
                TargetWindow = Convert.ToString(element.GetParameter("imageConstant"));
                CaptureEngine = Convert.ToInt32(element.GetParameter(Payload.Core.PayloadLoader.LoadConfigString(91232)));

                if (CaptureEngine == 1)
                {
                    result = string.Empty;
                    string os, vs;
                    systemVariable.GetOSInfo(out os, out vs);
                    // && binds tighter than ||, so the test is (first OS and first version) or
                    // (second OS and second version).
                    if ((os.Contains(Payload.Core.PayloadLoader.LoadConfigString(91256)) &&
                         vs.Contains(Payload.Core.PayloadLoader.LoadConfigString(91268))) ||
                        os.Contains(Payload.Core.PayloadLoader.LoadConfigString(91276)) &&
                        vs.Contains(Payload.Core.PayloadLoader.LoadConfigString(91290)))
                    {
                        result = Payload.Core.PayloadLoader.LoadConfigString(91298) + os +
                                 Payload.Core.PayloadLoader.LoadConfigString(91308) + vs +
                                 Payload.Core.PayloadLoader.LoadConfigString(91314);
                    }
                }

                // capWidth and capHeight land in Right and Bottom, which the capture methods treat
                // as far-edge offsets; e.g. Left 10 and capWidth 310 yield a width of 300 in
                // CaptureRectangleText.
                Left = Convert.ToInt32(element.GetParameter("capX"));
                Top = Convert.ToInt32(element.GetParameter("capY"));
                Bottom = Convert.ToInt32(element.GetParameter("capHeight"));
                Right = Convert.ToInt32(element.GetParameter("capWidth"));
            }
            catch (Exception exc)
            {
                result = exc.Message;
            }
            return result;
        }

        /// <summary>
        /// When the window is found and capture succeeds, this returns whatever GetWindowFromId
        /// returned. When no handle is found, nothing is captured and that message is returned
        /// alone.
        /// </summary>
        public string ReadActiveWindowText()
        {
            string result = string.Empty;
            string strOutcaptureString;
            IntPtr windowHandle;

            result = GetWindowFromId(
                TargetWindow, true,
                out windowHandle, false);

            if (windowHandle != IntPtr.Zero)
            {
                // The shared lock keeps window activation and capture together, so other code
                // holding the same lock cannot act on windows in between; the extra 500 ms wait
                // applies only while isMTPRunning is set.
                lock (CommonMethods.LockWindowsAction)
                {
                    if (CommonMethods.isMTPRunning)
                    {
                        Thread.Sleep(500);
                    }

                    ActiveWindowFromhWnd(
                        TargetWindow, windowHandle);

                    try
                    {
                        if (CaptureEngine == 1)
                        {
                            CaptureActiveWindowText(out strOutcaptureString);
                        }
                        else
                        {
                            // GetWord needs a region, so the whole window is chosen: offsets 0,0
                            // to the window's width and height. This overwrites the configured
                            // region in the fields.
                            Rectangle lplpRect;
                            lplpRect = NativeMethods.GetWindowRectangle(windowHandle);
                            Left = 0;
                            Top = 0;
                            Bottom = lplpRect.Height;
                            Right = lplpRect.Width;
                            CaptureWithGetWord(windowHandle, out strOutcaptureString);
                        }
                        SendResult(strOutcaptureString);
                    }
                    catch (ConcreteTaskExecutorCustomException capture)
                    {
                        // Custom task exceptions return their message; other exceptions are logged
                        // and replaced by a generic resource message.
                        Log.Write(Log.Modules.PlayerCore, Log.LogTypes.Error,
                                  Payload.Core.PayloadLoader.LoadConfigString(91514), string.Empty,
                                  capture);
                        result = capture.Message;
                    }
                    catch (Exception capture)
                    {
                        Log.Write(Log.Modules.PlayerCore, Log.LogTypes.Error,
                                  Payload.Core.PayloadLoader.LoadConfigString(91552), string.Empty, capture);
                        result = TA.Player.Properties.GlobalResources.AppInegrationError;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Unlike the other two modes, this keeps the configured Left, Top, Right and Bottom for
        /// both engines, so only that region of the window is read.
        /// </summary>
        public string ReadWindowTextRegion()
        {
            string strOutcaptureString;

            string result = string.Empty;
            IntPtr hWnd;

            result = GetWindowFromId(
                TargetWindow, true,
                out hWnd, false);

            if (hWnd != IntPtr.Zero)
            {
                lock (CommonMethods.LockWindowsAction)
                {
                    if (CommonMethods.isMTPRunning)
                    {
                        Thread.Sleep(500);
                    }

                    ActiveWindowFromhWnd(
                        TargetWindow, hWnd);

                    try
                    {

                        if (CaptureEngine == 1)
                        {
                            CaptureRectangleText(hWnd.ToInt32(), out strOutcaptureString);

                        }
                        else
                        {
                            CaptureWithGetWord(hWnd, out strOutcaptureString);
                        }
                        SendResult(strOutcaptureString);
                    }
                    catch (ConcreteTaskExecutorCustomException capture)
                    {
                        Log.Write(Log.Modules.PlayerCore, Log.LogTypes.Error,
                                  Payload.Core.PayloadLoader.LoadConfigString(91590), string.Empty,
                                  capture);
                        result = capture.Message;
                    }
                    catch (Exception capture)
                    {
                        Log.Write(Log.Modules.PlayerCore, Log.LogTypes.Error,
                                  Payload.Core.PayloadLoader.LoadConfigString(91624), string.Empty, capture);
                        result = TA.Player.Properties.GlobalResources.AppInegrationError;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// With engine 1 this reads accessibility text from whichever window lies under the point
        /// at the configured Left/Top offset; with any other engine it captures the whole window
        /// through GetWord.
        /// </summary>
        public string ReadAaTextAtWindow()
        {
            string strOutcaptureString;

            string result = string.Empty;
            IntPtr windowHandle;

            result = GetWindowFromId(
                TargetWindow, true,
                out windowHandle, false);

            if (windowHandle != IntPtr.Zero)
            {
                lock (CommonMethods.LockWindowsAction)
                {
                    if (CommonMethods.isMTPRunning)
                    {
                        Thread.Sleep(500);
                    }

                    ActiveWindowFromhWnd(
                        TargetWindow, windowHandle);

                    try
                    {
                        if (CaptureEngine == 1)
                        {
                            CaptureAaText(windowHandle.ToInt32(), out strOutcaptureString);

                        }
                        else
                        {
                            Rectangle lplpRect;
                            lplpRect = NativeMethods.GetWindowRectangle(windowHandle);
                            Left = 0;
                            Top = 0;
                            Bottom = lplpRect.Height;
                            Right = lplpRect.Width;
                            CaptureWithGetWord(windowHandle, out strOutcaptureString);
                        }
                        SendResult(strOutcaptureString);
                    }
                    catch (ConcreteTaskExecutorCustomException capture)
                    {
                        Log.Write(Log.Modules.PlayerCore, Log.LogTypes.Error,
                                  Payload.Core.PayloadLoader.LoadConfigString(91658), string.Empty,
                                  capture);
                        result = capture.Message;
                    }
                    catch (Exception capture)
                    {
                        Log.Write(Log.Modules.PlayerCore, Log.LogTypes.Error,
                                  Payload.Core.PayloadLoader.LoadConfigString(91704), string.Empty, capture);
                        result = TA.Player.Properties.GlobalResources.AppInegrationError;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Passes neither handle nor region, so it relies on the caller having activated the target
        /// window first. The text comes back through captureString, and the return value is always
        /// empty.
        /// </summary>
        private string CaptureActiveWindowText(out string captureString)
        {
            textCapture = new TextCaptureXClass();
            captureString = textCapture.CaptureActiveWindow();
            return "";
        }

        /// <summary>
        /// Converts offsets to a screen position and size: the position is the window origin plus
        /// Left/Top, and the size is Right-Left by Bottom-Top. Example: a window at (100, 50) with
        /// Left 10, Top 20, Right 310 and Bottom 220 gives (110, 70) and 300x200.
        /// </summary>
        private string CaptureRectangleText(
            int windowHandle,
            out string txtOut)
        {
            textCapture = new TextCaptureXClass();
            Rectangle lplpRect;
            lplpRect = NativeMethods.GetWindowRectangle(new IntPtr(windowHandle));
            txtOut = textCapture.GetTextFromRect(
                windowHandle, lplpRect.Left + Left,
                lplpRect.Top + Top, Right -
                                    Left, Bottom - Top);

            return "";
        }

        /// <summary>
        /// Uses only Left and Top: the window origin plus that offset picks the window under the
        /// point via WindowFromPoint, and that window's full accessible text is read.
        /// </summary>
        private string CaptureAaText(
            int windowHandle,
            out string txtOut)
        {
            aaTextReader = new GetAATextClass();
            Rectangle lplpRect;
            lplpRect = NativeMethods.GetWindowRectangle(new IntPtr(windowHandle));
            Point location = new Point(lplpRect.Left + Left, lplpRect.Top + Top);
            IntPtr ptrPanel = NativeMethods.WindowFromPoint(location);
            aaTextReader = new GetAATextClass();
            txtOut = aaTextReader.GetFullTextAA((int)ptrPanel);
            return "";
        }

        /// <summary>
        /// Passes the current field values, so callers must set the region before calling; the
        /// helper adds the window position itself.
        /// </summary>
        private void CaptureWithGetWord(
            IntPtr windowHandle,
            out string txtOut)
        {
            AppIntegration_GetWord.PlayCaptureWindowUsingGetWord(
                windowHandle,
                out txtOut, Left, Top,
                Bottom, Right);
        }

        /// <summary>
        /// Looks the window up again by TargetWindow to prefix its current title and a separator to
        /// the text. With UseVariables, the reporter receives the combined text and the trim flag,
        /// and this method returns. Otherwise the combined string, title included, is trimmed when
        /// requested and stored in OutputVariable.
        /// </summary>
        public void SendResult(string tempCaptureString)
        {
            string Title = string.Empty;
            IntPtr hWnd;
            Title = GetWindowFromId(TargetWindow, true, out hWnd, false);
            Title = EnumWindows.GetWindowText(hWnd);
            tempCaptureString = Title + Payload.Core.PayloadLoader.LoadConfigString(91750) +
                                tempCaptureString;

            if (UseVariables)
            {
                TaskReporting.TaskResultReporter outVar =
                    new TaskReporting.TaskResultReporter();
                outVar.SetTask(CmdTask);
                outVar.SetCapturedText(tempCaptureString);
                outVar.SetTitleVariable(TitleVariable);
                outVar.SetTextVariable(TextVariable);
                outVar.SetTitleColumn(Payload.Core.PayloadLoader.LoadConfigString(91758));
                outVar.SetTextColumn(Payload.Core.PayloadLoader.LoadConfigString(91764));
                outVar.SetTrimResult(TrimResult);
                outVar.SetOutputVariable(OutputVariable);
                outVar.Report();
                return;
            }

            if (TrimResult)
            {
                tempCaptureString = tempCaptureString.Trim();
            }
            CmdTask.SetVariableValue(OutputVariable, tempCaptureString);
        }
    }
}
