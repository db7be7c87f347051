/*
 * Declares the Win32 entry points the player uses to find, move and capture windows, send keys and
 * messages, and read timing and memory figures, with a few managed helpers built on them. Every
 * member is a static P/Invoke declaration or a thin wrapper, so the only thing shared between
 * calls is the native handles callers pass around. Handles that a call returns, such as device
 * contexts, GDI objects and process handles, stay with the caller, who releases them with the
 * matching ReleaseDC, DeleteDC, DeleteObject or CloseHandle declared here.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;

namespace TA.Player
{
    /// <summary>
    /// Win32 functions the player calls (user32, kernel32, gdi32), with the few helpers built on them.
    /// </summary>
    internal static class NativeMethods
    {
        #region constants

        /// <summary>
        /// This is the standard Win32 WM_COMMAND number, the message a menu or control choice sends
        /// to its window; it is passed to PostMessage or SendMessage as Msg.
        /// </summary>
        public const uint WM_COMMAND = 0x0111;

        #endregion constants

        #region types

        /// <summary>
        /// ShowWindow commands.
        /// </summary>
        public enum WINDOW_SWSTATES
        {
            /// <summary>
            /// These values match the Win32 SW_MAXIMIZE (3) and SW_MINIMIZE (6) commands and are
            /// cast to int for ShowWindow's nCmdShow.
            /// </summary>
            MAXIMIZED = 3,
            MINIMIZED = 6
        }

        /// <summary>
        /// keybd_event flags.
        /// </summary>
        public enum KeyeventKeys : uint
        {
            /// <summary>
            /// Passing this in keybd_event's dwFlags sends a key release; without it the call sends
            /// a press.
            /// </summary>
            KEYEVENTF_KEYUP = 0x0002
        }

        /// <summary>
        /// GetAncestor flags.
        /// </summary>
        public enum GetAncestorMode : uint
        {
            /// <summary>
            /// Matches GA_ROOT: GetAncestor with this flag walks up the parent chain to the
            /// top-level window.
            /// </summary>
            Root = 2
        }

        /// <summary>
        /// Sequential layout keeps the four ints in native RECT order, so GetWindowRect can fill
        /// the struct directly; Right and Bottom lie just past the last pixel.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        /// <summary>
        /// The memory figures GlobalMemoryStatusEx fills; dwLength must hold the structure's size.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MEMORYSTATUSEX
        {
            /// <summary>
            /// Must be set to Marshal.SizeOf of this struct, 64 bytes (two uints and seven ulongs),
            /// before GlobalMemoryStatusEx is called, or the call fails.
            /// </summary>
            public uint dwLength;
            public uint dwMemoryLoad;
            public ulong ullTotalPhys;
            public ulong ullAvailPhys;
            public ulong ullTotalPageFile;
            public ulong ullAvailPageFile;
            public ulong ullTotalVirtual;
            public ulong ullAvailVirtual;
            public ulong ullAvailExtendedVirtual;
        }

        #endregion types

        #region user32

        /// <summary>
        /// CharSet.Auto selects the Unicode variant on current Windows, and a null argument matches
        /// any class or any title.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// GetForegroundWindowHandle, GetPlaybackWindowHandle and eF23IxdaZ below bind to this same
        /// native function through EntryPoint, so all four return the same handle at any given
        /// moment.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// The window in front.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
        public static extern IntPtr GetForegroundWindowHandle();

        /// <summary>
        /// The window playback is acting on: the window in front.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
        public static extern IntPtr GetPlaybackWindowHandle();

        /// <summary>
        /// The window in front.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
        public static extern IntPtr eF23IxdaZ();

        [DllImport("user32.dll")]
        public static extern IntPtr GetActiveWindow();

        [DllImport("user32.dll")]
        public static extern IntPtr GetDesktopWindow();

        [DllImport("user32.dll")]
        public static extern IntPtr GetAncestor(IntPtr hwnd, GetAncestorMode gaFlags);

        /// <summary>
        /// Copies at most nMaxCount - 1 characters plus a terminator, so the builder's capacity
        /// must be at least nMaxCount; the result is the count copied, or 0 on failure.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

        /// <summary>
        /// Follows the same buffer rule as GetClassName, and returns 0 both for a window with no
        /// title and on failure.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        /// <summary>
        /// Lets a caller check that a stored handle still names a window, because handles of closed
        /// windows go stale.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool IsWindow(IntPtr hWnd);

        /// <summary>
        /// True when the window is maximized.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "IsZoomed")]
        public static extern bool WindowStatus(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool BringWindowToTop(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// Moves and sizes the window.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "MoveWindow")]
        public static extern bool SetWindowPosP(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);

        [DllImport("user32.dll")]
        public static extern bool SetWindowPlacement(IntPtr hWnd, ref CommonMethods.WindowWPlacement lpwndpl);

        /// <summary>
        /// GetWindowRectangle below wraps this call and turns a failure into Rectangle.Empty.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

        /// <summary>
        /// PostMessage queues the message and returns at once; SendMessage waits until the window
        /// has handled it, so it can block on a window that is not responding.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// System.Drawing.Point has the same two-int layout as native POINT, so it is passed by
        /// value unchanged; the coordinates are screen coordinates.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr WindowFromPoint(Point Point);

        [DllImport("user32.dll")]
        public static extern bool SetCursorPos(int X, int Y);

        /// <summary>
        /// The high bit of the result is set while the key is down, and the low bit shows the state
        /// of a toggle key such as Caps Lock.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern short GetKeyState(int nVirtKey);

        /// <summary>
        /// Each press sent this way needs a later call with KEYEVENTF_KEYUP, or the system treats
        /// the key as still held.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, uint dwExtraInfo);

        /// <summary>
        /// A nonzero argument blocks keyboard and mouse input, and zero releases it again.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool BlockInput(int fBlockIt);

        /// <summary>
        /// The DC covers the whole window, frame included, and must be returned with ReleaseDC on
        /// the same window.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        /// <summary>
        /// Draws the window into the given DC even when other windows cover it; nFlags 0 draws the
        /// whole window.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool PrintWindow(IntPtr hwnd, IntPtr hDC, uint nFlags);

        /// <summary>
        /// A uiFlags of 0 counts the process's GDI objects and 1 counts its USER objects; the
        /// handle needs query access, such as one from OpenProcess.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int GetGuiResources(IntPtr hProcess, uint uiFlags);

        #endregion user32

        #region kernel32

        /// <summary>
        /// Returns milliseconds since start-up as a uint, which wraps to 0 after about 49.7 days;
        /// differences taken in uint arithmetic stay correct across one wrap. endtX1yie below binds
        /// the same function.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern uint GetTickCount();

        /// <summary>
        /// Milliseconds since the system started.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetTickCount")]
        public static extern uint endtX1yie();

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern int GetModuleHandle(string lpModuleName);

        [DllImport("kernel32.dll")]
        public static extern bool FreeLibrary(int hModule);

        /// <summary>
        /// SetLastError lets the caller read the failure code through Marshal.GetLastWin32Error;
        /// the call returns IntPtr.Zero on failure, and otherwise a handle that must be closed with
        /// CloseHandle.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr OpenProcess(uint dwDesiredAccess, bool bInheritHandle, uint dwProcessId);

        [DllImport("kernel32.dll")]
        public static extern bool CloseHandle(IntPtr hObject);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool GlobalMemoryStatusEx(ref MEMORYSTATUSEX lpBuffer);

        #endregion kernel32

        #region gdi32

        /// <summary>
        /// Screen capture uses these calls in order: CreateCompatibleDC and CreateCompatibleBitmap
        /// from a window DC, SelectObject the bitmap, BitBlt or PrintWindow into it, select the old
        /// object back, then DeleteObject and DeleteDC.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);

        /// <summary>
        /// Returns the object that was selected before, which must be selected back before the
        /// memory DC is deleted.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

        /// <summary>
        /// dwRop chooses the raster operation; SRCCOPY (0x00CC0020) copies the source pixels
        /// unchanged.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteDC(IntPtr hdc);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        #endregion gdi32

        #region helpers

        /// <summary>
        /// The window's rectangle in screen coordinates; empty when the window is not found.
        /// </summary>
        public static Rectangle GetWindowRectangle(IntPtr hWnd)
        {
            RECT rect;
            // GetWindowRect returns false for a handle that names no window, such as IntPtr.Zero
            // or a closed window.
            if (!GetWindowRect(hWnd, out rect))
            {
                return Rectangle.Empty;
            }
            // FromLTRB turns edges into a size: Left 10, Top 20, Right 110, Bottom 70 gives a 100
            // x 50 rectangle at (10, 20).
            return Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
        }

        /// <summary>
        /// The taskbar window.
        /// </summary>
        public static IntPtr GetTrayWindow()
        {
            // Shell_TrayWnd is the taskbar's window class; the null title matches any title, and
            // IntPtr.Zero comes back on a desktop that has no taskbar.
            return FindWindow("Shell_TrayWnd", null);
        }

        /// <summary>
        /// The main window of the running VGWin32 process; zero when it is not running.
        /// </summary>
        public static IntPtr GetVGWin32ProcessHandle()
        {
            // Only the first process with that name counts, because the loop returns on its first
            // pass. MainWindowHandle is IntPtr.Zero when that process has no visible main window,
            // so zero can come back even while the process runs.
            foreach (Process process in Process.GetProcessesByName("VGWin32"))
            {
                return process.MainWindowHandle;
            }
            return IntPtr.Zero;
        }

        #endregion helpers
    }
}
