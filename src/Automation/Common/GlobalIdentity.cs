namespace Automation.Common
{
    /// <summary>
    /// Names of test-log events and statuses.
    /// </summary>
    public static class GlobalIdentity
    {
        public const string AppLaunch = "AppLaunch";
        public const string DefineApp = "DefineApp";
        public const string Test_Passed = "Passed";
    }
}
