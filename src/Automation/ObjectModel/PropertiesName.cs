namespace Automation.ObjectModel
{
    /// <summary>
    /// Property names of web objects.
    /// </summary>
    public enum PropertiesName
    {
        HtmlTag
    }
}
