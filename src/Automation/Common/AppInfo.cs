namespace Automation.Common
{
    /// <summary>
    /// The modes the product's parts run in.
    /// </summary>
    public enum AppModes
    {
        Player
    }

    /// <summary>
    /// Facts about the running application.
    /// </summary>
    public static class AppInfo
    {
        /// <summary>
        /// This program is the player.
        /// </summary>
        public static AppModes ApplicationMode = AppModes.Player;
    }
}
