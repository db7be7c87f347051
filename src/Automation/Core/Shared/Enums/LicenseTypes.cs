namespace Automation.Core.Shared.Enums
{
    /// <summary>
    /// Licence types; None when no licence is known.
    /// </summary>
    public enum LicenseTypes
    {
        None,
        FreeStarter
    }
}
