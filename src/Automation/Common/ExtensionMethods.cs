namespace Automation.Common
{
    /// <summary>
    /// Helpers for file extensions.
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// The file dialog filter that takes all files.
        /// </summary>
        public static string GetAllFileFilters()
        {
            return "All Files (*.*)|*.*";
        }
    }
}
