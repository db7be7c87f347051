namespace Automation.Core.CommonFiles
{
    /// <summary>
    /// How the player was installed.
    /// </summary>
    public static class StandardFile
    {
        /// <summary>
        /// True when the player runs on its own, not under a control server; this player always
        /// does.
        /// </summary>
        public static bool IsStandaloneMode()
        {
            return true;
        }
    }
}
