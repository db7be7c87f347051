namespace Automation.Common
{
    /// <summary>
    /// Task status texts and the script extension.
    /// </summary>
    public static class Strings
    {
        /// <summary>Extension of a script task.</summary>
        public const string TST_Extension = ".tst";

        /// <summary>Status of a task that succeeded; a task's status is read back as passed only when it is exactly this text.</summary>
        public static string GetTASucceeded()
        {
            return "Passed";
        }

        /// <summary>Status of a task that failed.</summary>
        public static string GetTAFailed()
        {
            return "Failed";
        }
    }
}
