namespace Automation.Core.CoreModel
{
    /// <summary>
    /// Defaults of image-matching steps.
    /// </summary>
    public static class BehaviorScriptTemplate
    {
        /// <summary>
        /// Percentage an image must match by when a step names none.
        /// </summary>
        public const string DefaultPercentageMatching = "100";
    }
}
