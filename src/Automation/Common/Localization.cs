namespace Automation.Common
{
    /// <summary>
    /// Task result texts.
    /// </summary>
    public static class Localization
    {
        public const string TANotPlayed = "Not played";
    }
}
