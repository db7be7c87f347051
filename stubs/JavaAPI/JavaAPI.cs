// Stand-in for the Java Access Bridge helper that prepares a Java window for SMART steps
// (Automation.Common.JavaAPI). This machine has no Java Access Bridge: there is nothing to set
// up, so setting up gives no error and the search that follows finds nothing.
using System;

namespace Automation.Common
{
    public static class JavaAPI
    {
        /// <summary>
        /// Whether the Java runtime is 64-bit; none is bridged here.
        /// </summary>
        public static bool IsJava64BitFlag;

        /// <summary>
        /// Sets up the Java runtime for the window: nothing to do, no error.
        /// </summary>
        public static string SetJresetting(IntPtr hWnd)
        {
            return string.Empty;
        }

        public static void JavaWindowRun()
        {
        }
    }
}
