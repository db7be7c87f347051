namespace Automation.Core
{
    /// <summary>
    /// The product's own windows that can be brought forward after a play.
    /// </summary>
    public enum WindowAttributes
    {
        MainWindow,
        EditorWindow
    }
}
