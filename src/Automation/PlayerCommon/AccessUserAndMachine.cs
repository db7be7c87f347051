namespace Automation.PlayerCommon
{
    /// <summary>
    /// Names of the user settings that record a running player instance.
    /// </summary>
    public static class AccessUserAndMachine
    {
        public const string UserConfigName = "UserConfiguration";
        public const string InstanceStarted = "InstanceStarted";
    }
}
