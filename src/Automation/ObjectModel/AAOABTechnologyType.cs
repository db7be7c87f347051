namespace Automation.ObjectModel
{
    /// <summary>
    /// Accessibility technology an object was captured with. Recordings store the member name
    /// (TEC element).
    /// </summary>
    public enum AAOABTechnologyType
    {
        NotApplicable,
        Win32,
        Web,
        Java,
        SAPJava,
        SAPCom,
        Silverlight,
        Flash,
        OAFlash
    }
}
