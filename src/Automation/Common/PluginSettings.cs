using System;

namespace Automation.Common
{
    /// <summary>
    /// The operating system and the browser and runtime plug-ins a play can need.
    /// </summary>
    public class PluginSettings
    {
        public enum OsEnums
        {
            Windows_7,
            Windows_7_64,
            Other
        }

        /// <summary>
        /// The operating system the program runs on.
        /// </summary>
        public static OsEnums GetOS()
        {
            OperatingSystem os = Environment.OSVersion;
            if (os.Platform == PlatformID.Win32NT && os.Version.Major == 6 && os.Version.Minor == 1)
            {
                return Environment.Is64BitOperatingSystem ? OsEnums.Windows_7_64 : OsEnums.Windows_7;
            }
            return OsEnums.Other;
        }

        /// <summary>
        /// Whether the Silverlight runtime is installed; this machine has none.
        /// </summary>
        public bool IsSLInstalled()
        {
            return false;
        }

        /// <summary>
        /// Whether the Flash debugger is installed for the application type; this machine has none.
        /// </summary>
        public bool CheckFlashDebuggerInstall(string applicationType)
        {
            return false;
        }

        /// <summary>
        /// Whether the named browser extension is installed; this machine has none.
        /// </summary>
        public bool IsExtensionInstalled(string extensionName)
        {
            return false;
        }
    }
}
