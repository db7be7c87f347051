namespace TELLAVEL.EditorX.UI.WebAutomation.CommonFiles
{
    /// <summary>
    /// The state of a recorded element path (IEHtmlTree.StrElementStatus).
    /// </summary>
    public enum HtmlPathStatus
    {
    }
}
