/*
 * Wraps a native text-capture library behind static methods that turn a window-relative region
 * into screen coordinates, read the text inside it and return it as a managed string.
 * RegisterGetWord sets the library's license and delay once per process, guarded by IsRegister.
 * PlayCaptureWindowUsingGetWord calls it before every capture, so callers need no separate setup.
 * FreeGetWord unloads the module by handle, and does so only after registration succeeded.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using TA.Player;

namespace TA.Player
{
    public class AppIntegration_GetWord
    {
        public const string GetWordLICENSEID = "YOUR_GETWORD_LICENSE_ID";

        [DllImport("kernel32", CharSet = CharSet.None, ExactSpelling = false)]
        public static extern int LoadLibrary(
            string librayName);

        [DllImport("GetWord.dll", CharSet = CharSet.None,
            ExactSpelling = false)]
        public static extern bool GetRectString(
            int hWnd, int left, int top, int right, int bottom,
            [MarshalAs(UnmanagedType.BStr)] out string str);

        [DllImport("GetWord.dll", CharSet = CharSet.None,
            ExactSpelling = false)]
        public static extern bool FreeString(
            [MarshalAs(UnmanagedType.BStr)] out string str);

        [DllImport("GetWord.dll", CharSet = CharSet.None,
            ExactSpelling = false)]
        public static extern void SetLicenseID(
            [MarshalAs(UnmanagedType.BStr)] string szLicense);

        [DllImport("GetWord.dll", CharSet = CharSet.None,
            ExactSpelling = false)]
        public static extern void SetDelay(
            int uMilliSec);

        [DllImport("kernel32.dll")]
        public static extern void Sleep(
            int uMilliSec);

        /// <summary>
        /// Process-wide flag, set only after both SetLicenseID and SetDelay return; if either
        /// throws, the exception is swallowed, the flag stays false and the next call tries again.
        /// </summary>
        public static bool IsRegister;

        public static void RegisterGetWord()
        {
            try
            {
                if (IsRegister)
                    return;
                SetLicenseID(Payload.Core.PayloadLoader.LoadConfigString(91770));
                SetDelay(300);
                IsRegister = true;
            }
            catch
            {
            }
        }

        public static void FreeGetWord()
        {
            try
            {
                if (!IsRegister)
                    return;

                // A handle of 0 means the module is not loaded, so nothing is freed in that case.
                int hModule = NativeMethods.GetModuleHandle(Payload.Core.PayloadLoader.LoadConfigString(91850)
                                                          );
                if (hModule > 0)
                {
                    NativeMethods.FreeLibrary(hModule);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Left, Top, Right and Bottom arrive as offsets from the window's top-left corner and are
        /// shifted to screen coordinates, so Right and Bottom are far edges, not width and height.
        /// Example: a window at (100, 50) with Left 10, Top 20, Right 300 and Bottom 200 gives the
        /// screen rectangle (110, 70)-(400, 250).
        /// </summary>
        public static void PlayCaptureWindowUsingGetWord(IntPtr hwnd,
                                                         out string strResult, int Left, int Top, int Bottom, int Right)
        {
            string strOut = string.Empty;
            RegisterGetWord();
            bool bResult;
            int nIndex = 0;

            System.Drawing.Rectangle lplpRect;
            lplpRect = NativeMethods.GetWindowRectangle(hwnd);
            Left += lplpRect.Left;
            Top += lplpRect.Top;
            Bottom += lplpRect.Top;
            Right += lplpRect.Left;

            // Clamps the far edges to the primary screen's height and width, so a region running
            // past those bounds is cut at them.
            if (Screen.PrimaryScreen.Bounds.Height < Bottom)
                Bottom = Screen.PrimaryScreen.Bounds.Height;
            if (Screen.PrimaryScreen.Bounds.Width < Right)
                Right = Screen.PrimaryScreen.Bounds.Width;

            Sleep(100);

            bResult = AppIntegration_GetWord.GetRectString(
                nIndex, Left, Top, Right, Bottom, out strOut);
            // A null string after the first call triggers one retry, with the right or bottom edge
            // pulled in by 35 pixels when it lies within 35 pixels of the screen edge; e.g. Right
            // clamped to 1920 on a 1920-wide screen becomes 1885.
            if (strOut == null)
            {
                if (Screen.PrimaryScreen.Bounds.Width < Right + 35)
                {
                    Right -= 35;
                }

                if (Screen.PrimaryScreen.Bounds.Height < Bottom + 35)
                {
                    Bottom -= 35;
                }
                bResult = AppIntegration_GetWord.GetRectString(
                    nIndex, Left, Top, Right, Bottom, out strOut);
            }

            if (bResult)
            {
                strResult = strOut;
                AppIntegration_GetWord.FreeString(out strOut);
            }
            else
            {
                strResult = string.Empty;
            }
        }
    }
}
