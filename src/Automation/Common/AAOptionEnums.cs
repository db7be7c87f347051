namespace Automation.Common
{
    /// <summary>
    /// Option names of the run-time settings.
    /// </summary>
    public enum AAOptionEnums
    {
        Autologin
    }
}
