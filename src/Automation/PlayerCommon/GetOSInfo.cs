using System;

namespace Automation.PlayerCommon
{
    /// <summary>
    /// Facts about the operating system.
    /// </summary>
    public class GetOSInfo
    {
        /// <summary>
        /// The operating system's name and version.
        /// </summary>
        public static string GetOSName()
        {
            return Environment.OSVersion.VersionString;
        }
    }
}
