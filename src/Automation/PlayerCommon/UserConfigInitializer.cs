using Automation.Common.Configuration;

namespace Automation.PlayerCommon
{
    /// <summary>
    /// Sets up the user's settings on a first run.
    /// </summary>
    public class UserConfigInitializer
    {
        /// <summary>
        /// Starts the user's settings with no player instance recorded as running.
        /// </summary>
        public void Initialize()
        {
            ProductConfiguration.SetValue(ProductComponents.User, AccessUserAndMachine.UserConfigName, AccessUserAndMachine.InstanceStarted, bool.FalseString);
        }
    }
}
