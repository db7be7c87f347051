namespace Automation.ObjectModel
{
    /// <summary>
    /// Application that hosts an object; none until it is known.
    /// </summary>
    public enum AAOABApplicationType
    {
        none,
        Unknown,
        IE,
        Firefox,
        Chrome,
        HTML,
        WebBrowser,
        Wpf
    }
}
