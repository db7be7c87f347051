using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Automation.Common;
using Automation.Common.Configuration;
using Automation.Core.TaskModel.WindowModel;

namespace TA.Player
{
    /// <summary>
    /// State and helpers the player's parts share: where tasks come from and how they end, the
    /// settings, file names and encodings, and the player's own windows.
    /// </summary>
    public class CommonMethods
    {
        #region Enumerations
        /// <summary>
        /// Where a task was started from.
        /// </summary>
        public enum PlayerSource
        {
            pus,
            cmd,
            edi,
            htk,
            mui,
            psh,
            sch,
            tgr,
            act
        }

        /// <summary>
        /// The state a task is in.
        /// </summary>
        public enum TaskStatus
        {
            Passed,
            Failed,
            Exception,
            Completed,
            Paused,
            Resume,
            Suspended
        }

        /// <summary>
        /// Requests passed to a running task.
        /// </summary>
        public enum TaskAction
        {
            Pausing,
            Resuming,
            Aborting,
            Suspending
        }

        /// <summary>
        /// How the machine is left after an autologin run; the number is that of
        /// GlobalVariables.LogOfforLocked.
        /// </summary>
        public enum UnlockEnum
        {
            LogOf = 1,
            Lock = 2
        }

        /// <summary>
        /// Keys of the settings the player reads.
        /// </summary>
        public enum CongfigurationSettings
        {
            RuntimeWin,
            StartUpPathToPlayTask,
            ShowError,
            CaptureScreenShotPlay,
            HostName,
            PortNumber,
            UserNam,
            Passwd
        }

        /// <summary>
        /// Errors reported by the browser players.
        /// </summary>
        public enum ErrorCode
        {
            BrowserNotFound,
            ExtentionNotFound
        }

        /// <summary>
        /// Kinds of command.
        /// </summary>
        public enum CmdType
        {
        }

        /// <summary>
        /// The WINDOWPLACEMENT structure of a window's placement.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct WindowWPlacement
        {
            public int length;
            public int flags;
            public int showCmd;
            public Point ptMinPosition;
            public Point ptMaxPosition;
            public Rectangle rcNormalPosition;
        }
        #endregion

        #region Shared state
        /// <summary>
        /// The task file the program was started with from a task exe.
        /// </summary>
        public static string ExeFilePath = string.Empty;

        /// <summary>
        /// The folder of the task exe the program was started from; empty otherwise.
        /// </summary>
        public static string TaskExeStartupPath = string.Empty;

        /// <summary>
        /// The number of tasks that may play at the same time.
        /// </summary>
        public static int Licence = 1;

        public static bool IsMTPLicON;

        /// <summary>
        /// Set while more than one task plays at the same time.
        /// </summary>
        public static bool isMTPRunning;

        public static bool IsFromAutologin;

        /// <summary>
        /// The source (PlayerSource) of the last task played.
        /// </summary>
        public static string LastTaskSource;

        /// <summary>
        /// Held by the first instance of the player; see CreateMutex.
        /// </summary>
        public static Mutex PlayMutex;

        /// <summary>
        /// Taken around window activation and capture so two tasks do not bring their windows
        /// forward at the same time.
        /// </summary>
        public static readonly object LockWindowsAction = new object();

        public static string ApplicationPath
        {
            get { return Routines.GetApplicationPath(); }
        }
        #endregion

        #region Names and texts
        public static string ProductName
        {
            get { return Routines.GetProductName(false); }
        }

        public static string ProductTitle
        {
            get { return Routines.GetProductName(false); }
        }

        /// <summary>
        /// The folder under which tasks are kept.
        /// </summary>
        public static string BaseTaskFolder
        {
            get { return ProductName; }
        }

        /// <summary>
        /// The root of the task paths that a task pushed to this machine carries.
        /// </summary>
        public static string GetAaRoot
        {
            get { return Routines.GetApplicationPath(); }
        }

        /// <summary>
        /// What GetAaRoot becomes in a path relative to the application path.
        /// </summary>
        public static string GetRelativePath
        {
            get { return string.Empty; }
        }

        public const string TaskFileExtension = ".tsk";
        public const string WorkFlowFileExtension = ".workflow";
        public const string RunSuiteFileExtension = ".runsuite";

        /// <summary>
        /// The prefix of a list variable's name.
        /// </summary>
        public const string ListTypePrefix = "list:";

        /// <summary>
        /// The result of a task that failed: {0} the line, {1} the task.
        /// </summary>
        public const string ErrorResult = "Error at line {0} of task {1}.";

        public const string LoginMessage = "The task ";
        public const string LoginMessage1 = " is protected. Enter its password to play it.";
        public const string AdminMessage = "Ask your administrator for the password.";
        public const string AutologinErrorMessage = "The machine could not be unlocked to play the task.";

        public const string WindowsLoginProcessName = "LogonUI";
        public const string WindowsScreenSaverProcessName = "scrnsave";

        private static readonly string[] BrowserPostfixes = { string.Empty, " - Internet Explorer", " - Mozilla Firefox", " - Google Chrome" };
        private static readonly string[] BrowserNames = { string.Empty, "Internet Explorer", "Mozilla Firefox", "Google Chrome" };
        #endregion

        /// <summary>
        /// Shows a message to the user in the product's message box (ThrowError).
        /// </summary>
        public static void ShowMessage(string message)
        {
            new ThrowError().ShowMessage(message);
        }

        #region Settings
        /// <summary>
        /// Reads a setting of a component; a missing file or key gives the default.
        /// </summary>
        public static string ReadConfigurationSettings(ProductComponents component, string section, string key, string defaultValue)
        {
            return ProductConfiguration.GetValue(component, section, key, defaultValue);
        }

        /// <summary>
        /// Reads a user setting; a missing one gives an empty text.
        /// </summary>
        public static string ReadUserConfigurationSettings(ProductComponents component, string section, string key)
        {
            return ProductConfiguration.GetValue(component, section, key, string.Empty);
        }

        public static void WriteUserConfigurationSettings(ProductComponents component, string section, string key, string value)
        {
            ProductConfiguration.SetValue(component, section, key, value);
        }
        #endregion

        #region Instance and paths
        /// <summary>
        /// Whether the application path is being moved, in which case the player must not start.
        /// Nothing in the program moves it.
        /// </summary>
        public static bool IsApplicationPathChanging()
        {
            return false;
        }

        /// <summary>
        /// Creates the play mutex; true when this process is the first to hold it.
        /// </summary>
        public static bool CreateMutex()
        {
            bool createdNew;
            PlayMutex = new Mutex(true, "TA.Player.PlayMutex", out createdNew);
            return createdNew;
        }

        /// <summary>
        /// The application path of a task: the part of its path before the task folder, or the
        /// program's application path when the task lies elsewhere.
        /// </summary>
        public static string GetApplicationPath(string taskPath)
        {
            int index = taskPath.IndexOf(Path.DirectorySeparatorChar + BaseTaskFolder + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
            return index > 0 ? taskPath.Substring(0, index).Trim('"', ' ') : Routines.GetApplicationPath();
        }

        /// <summary>
        /// Brings the product's main window or editor forward after a play; neither runs beside
        /// this player, so nothing is brought forward.
        /// </summary>
        public static void ActivateMainOrEditorAfterPlay(Automation.Core.WindowAttributes window)
        {
        }

        /// <summary>
        /// Whether a process of the given name runs.
        /// </summary>
        public bool GetProcesses(string processName)
        {
            return Process.GetProcessesByName(processName).Length > 0;
        }

        /// <summary>
        /// The main window handle of each running process, as decimal text (0 for a process with
        /// no window); a process that ends while it is listed is left out.
        /// </summary>
        public static IList<string> GetAllRunningProcess()
        {
            List<string> handles = new List<string>();
            foreach (Process process in Process.GetProcesses())
            {
                try
                {
                    handles.Add(process.MainWindowHandle.ToString());
                }
                catch (InvalidOperationException)
                {
                }
            }
            return handles;
        }

        public static string GetSystemDirectory()
        {
            return Environment.SystemDirectory;
        }
        #endregion

        #region Files and values
        /// <summary>
        /// The encoding chosen by its index in the encoding list: 0 ANSI, 1 UTF-8, 2 Unicode,
        /// 3 Unicode big endian.
        /// </summary>
        public static Encoding SetFileEncoding(int encodingIndex)
        {
            switch (encodingIndex)
            {
                case 1:
                    return Encoding.UTF8;
                case 2:
                    return Encoding.Unicode;
                case 3:
                    return Encoding.BigEndianUnicode;
                default:
                    return Encoding.Default;
            }
        }

        /// <summary>
        /// Checks that an existing file is in the chosen encoding, going by the byte order mark it
        /// starts with; an empty file takes any. Gives an error text, or an empty one when the file
        /// can be appended to.
        /// </summary>
        public static string IsValidEncoding(string filePath, int encodingIndex)
        {
            byte[] head = new byte[3];
            int read;
            using (FileStream stream = File.OpenRead(filePath))
            {
                read = stream.Read(head, 0, head.Length);
            }
            if (read == 0)
            {
                return string.Empty;
            }
            Encoding chosen = SetFileEncoding(encodingIndex);
            Encoding found = Encoding.Default;
            foreach (Encoding marked in new Encoding[] { Encoding.UTF8, Encoding.Unicode, Encoding.BigEndianUnicode })
            {
                byte[] mark = marked.GetPreamble();
                if (read >= mark.Length && StartsWith(head, mark))
                {
                    found = marked;
                    break;
                }
            }
            if (found.CodePage == chosen.CodePage)
            {
                return string.Empty;
            }
            return string.Format("The file {0} is in the {1} encoding, not in the {2} encoding chosen.", filePath, found.EncodingName, chosen.EncodingName);
        }

        private static bool StartsWith(byte[] data, byte[] prefix)
        {
            for (int i = 0; i < prefix.Length; i++)
            {
                if (data[i] != prefix[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Whether a file name or URL ends in one of the allowed extensions (given without the dot).
        /// </summary>
        public static bool IsCorrectFileExtension(string path, string[] allowedExtensions)
        {
            string extension = Path.GetExtension(path).TrimStart('.').ToLower();
            return Array.IndexOf(allowedExtensions, extension) >= 0;
        }

        /// <summary>
        /// Formats a date and time as month, day, year and hours, minutes, seconds, with the given
        /// date and time separators.
        /// </summary>
        public static string FormateDateTime(DateTime dateTime, char dateSeparator, char timeSeparator)
        {
            string format = "MM'" + dateSeparator + "'dd'" + dateSeparator + "'yyyy HH'" + timeSeparator + "'mm'" + timeSeparator + "'ss";
            return dateTime.ToString(format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Whether the text matches the pattern.
        /// </summary>
        public static bool IsNumeric(string text, string pattern)
        {
            return text != null && Regex.IsMatch(text, pattern);
        }

        /// <summary>
        /// Whether a data table row or column is given by its number (1 for the first) rather than
        /// by name; index is then its 0-based index.
        /// </summary>
        public static bool IsValidRowOrColumnNo(string text, out int index)
        {
            int number;
            bool isNumber = int.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out number) && number >= 1;
            index = isNumber ? number - 1 : 0;
            return isNumber;
        }
        #endregion

        #region Browsers
        /// <summary>
        /// The message of a browser player error.
        /// </summary>
        public static string GetErrorMessage(ErrorCode code, string browserName, string extensionName)
        {
            switch (code)
            {
                case ErrorCode.BrowserNotFound:
                    return string.Format("The browser {0} was not found.", browserName);
                default:
                    return string.Format("The extension {1} of the browser {0} was not found.", browserName, extensionName);
            }
        }

        /// <summary>
        /// Checks that the extension the browser plays through is installed; an error text when it
        /// is not, an empty one for browsers that need none.
        /// </summary>
        public static string CheckPluginInstalled(int browserType)
        {
            if (browserType != (int)Routines.BrowserType.Mozilla_Firefox && browserType != (int)Routines.BrowserType.Chrome)
            {
                return string.Empty;
            }
            string extensionName = BrowserNames[browserType] + " extension";
            if (new PluginSettings().IsExtensionInstalled(extensionName))
            {
                return string.Empty;
            }
            return GetErrorMessage(ErrorCode.ExtentionNotFound, BrowserNames[browserType], extensionName);
        }

        /// <summary>
        /// A window title without the browser name a browser adds at its end.
        /// </summary>
        public static string ReplacePostFixForCBS(string title)
        {
            foreach (string postfix in BrowserPostfixes)
            {
                if (postfix.Length > 0 && title.EndsWith(postfix))
                {
                    return title.Substring(0, title.Length - postfix.Length);
                }
            }
            return title;
        }

        /// <summary>
        /// The browser name the play browser adds at the end of its window titles.
        /// </summary>
        public static string GetPostfixTitle(int browserType, string originalTitle)
        {
            return browserType > 0 && browserType < BrowserPostfixes.Length ? BrowserPostfixes[browserType] : string.Empty;
        }
        #endregion

        #region Player windows
        /// <summary>
        /// The handle of the player's run window; the player draws none of its own outside Windows.
        /// </summary>
        public static IntPtr GetRunWindowHwnd()
        {
            return IntPtr.Zero;
        }

        /// <summary>
        /// Sets how opaque a window is; windows have no opacity outside Windows, so nothing changes.
        /// </summary>
        public static void SetOpacityOfWindow(IntPtr hWnd, string opacity)
        {
        }

        /// <summary>
        /// Makes a window transparent (stealth play) or visible again; windows have no transparency
        /// outside Windows, so nothing changes.
        /// </summary>
        public static void SetTransparentWindow(IntPtr hWnd, bool isTransparent)
        {
        }

        /// <summary>
        /// An image of a region of a window (x, y from its top left corner), taken from the screen
        /// or from the window's own drawing; null, with the reason in message, when the window or
        /// the region is empty.
        /// </summary>
        public static Bitmap GetImageFromHandler(IntPtr hWnd, int x, int y, int width, int height, out string message, bool fromScreen)
        {
            message = string.Empty;
            Rectangle window = NativeMethods.GetWindowRectangle(hWnd);
            if (window.IsEmpty || width <= 0 || height <= 0)
            {
                message = "The window or the region to capture is empty.";
                return null;
            }
            Bitmap image = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(image))
            {
                if (fromScreen)
                {
                    graphics.CopyFromScreen(window.Left + x, window.Top + y, 0, 0, new Size(width, height));
                }
                else
                {
                    using (Bitmap whole = new Bitmap(window.Width, window.Height))
                    {
                        using (Graphics wholeGraphics = Graphics.FromImage(whole))
                        {
                            IntPtr hdc = wholeGraphics.GetHdc();
                            try
                            {
                                NativeMethods.PrintWindow(hWnd, hdc, 0);
                            }
                            finally
                            {
                                wholeGraphics.ReleaseHdc(hdc);
                            }
                        }
                        graphics.DrawImage(whole, new Rectangle(0, 0, width, height), new Rectangle(x, y, width, height), GraphicsUnit.Pixel);
                    }
                }
            }
            return image;
        }

        /// <summary>
        /// Makes the windows found during a stealth play visible again.
        /// </summary>
        public static void SetVisibleTransparentWindow(ref Dictionary<string, WindowStructure> windows)
        {
            foreach (WindowStructure window in windows.Values)
            {
                SetTransparentWindow(window.Handle, false);
            }
        }

        /// <summary>
        /// Makes the windows of a stealth play visible again.
        /// </summary>
        public static void SetVisibleTransparentWindow(ref List<IntPtr> handles)
        {
            foreach (IntPtr hWnd in handles)
            {
                SetTransparentWindow(hWnd, false);
            }
        }
        #endregion
    }
}
