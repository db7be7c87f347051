namespace Automation.PlayerCommon
{
    /// <summary>
    /// Values the player's parts share for one run.
    /// </summary>
    public static class GlobalVariables
    {
        /// <summary>
        /// The application path of the task the program was started with.
        /// </summary>
        public static string ApplicationPath;

        /// <summary>
        /// How the machine is left after an autologin run (CommonMethods.UnlockEnum); 0 for
        /// neither.
        /// </summary>
        public static short LogOfforLocked;
    }
}
