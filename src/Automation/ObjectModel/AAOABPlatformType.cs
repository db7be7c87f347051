namespace Automation.ObjectModel
{
    /// <summary>
    /// Platform of an object's technology. Recordings store the member name (PLF element).
    /// </summary>
    public enum AAOABPlatformType
    {
        None
    }
}
