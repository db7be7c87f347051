namespace Automation.Common
{
    /// <summary>
    /// Texts of the executor's reports and log entries, and a few names and defaults.
    /// </summary>
    public static class MessageData
    {
        /// <summary>Browser text when no browser was named.</summary>
        public const string RemarkIE = "Internet Explorer";
        public const string RunSuite = "Run suite";
        public const string Failed = "Failed";
        public const string Completed = "Completed";

        public const string TestBrowserTypeGettingError = "Error while getting the browser type.";
        public const string RequestsHandlingError = "Error while handling a request.";
        public const string ResponseHandlingError = "Error while handling a response.";
        public const string SysLogWriteError = "Error while writing the system log.";

        /// <summary>Parameter name of a step's object.</summary>
        public const string ObjectName = "objectname";
        /// <summary>Default of the run-time window setting for a workflow run.</summary>
        public const string ManagedReportView = "Report";
        /// <summary>The suite's path is logged from its first dot on.</summary>
        public const string RunSuiteDotProvider = ".";
        public const string DefaultHPQCPort = "8080";
        /// <summary>Key the stored test management password is decrypted with.</summary>
        public const string Password = "password";
    }
}
