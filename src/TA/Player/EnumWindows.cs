using System;
using System.Text;

namespace TA.Player
{
    /// <summary>
    /// Reads windows' properties.
    /// </summary>
    public static class EnumWindows
    {
        /// <summary>
        /// The window's title.
        /// </summary>
        public static string GetWindowText(IntPtr windowHandle)
        {
            StringBuilder title = new StringBuilder(256);
            NativeMethods.GetWindowText(windowHandle, title, title.Capacity);
            return title.ToString();
        }
    }
}
