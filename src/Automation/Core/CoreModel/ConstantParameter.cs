namespace Automation.Core.CoreModel
{
    /// <summary>
    /// Defaults of command parameters.
    /// </summary>
    public static class ConstantParameter
    {
        /// <summary>
        /// Seconds a step waits for its object when it names no wait.
        /// </summary>
        public const string DefaultWaitTime = "30";
    }
}
