namespace Automation.BLogic
{
    /// <summary>
    /// The test manager's names for the browsers a task can be played in.
    /// </summary>
    public class ActiveTestManager
    {
        /// <summary>
        /// The browser numbers a command line's browser list gives.
        /// </summary>
        public enum SourceBrowserType
        {
            None = 0,
            IE = 1,
            Mozila = 2,
            Google = 3
        }
    }
}
