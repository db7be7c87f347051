namespace TA.EditorX.UI.WebAutomation.CommonFiles
{
    /// <summary>
    /// The browser actions of a web step (AAHtmlControl.CommandIndex).
    /// </summary>
    public enum WebAutomationHTMLCommands
    {
        OpenBrowser,
        CloseBrowser
    }

    /// <summary>
    /// The outcome a browser player reports for an action.
    /// </summary>
    public enum WebPlayerEventType
    {
        Success,
        Error
    }
}
