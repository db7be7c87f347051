using System.IO;
using TA.Player.Properties;

namespace TA.Player
{
    /// <summary>
    /// Plays a run suite: its tests one after another, each reported to the suite's report.
    /// Run suites are not available in this player: playing one fails with that message.
    /// </summary>
    public class RunSuiteExecutor
    {
        public RunSuiteLogReport runSuiteLogReportObj = new RunSuiteLogReport();
        public RunSuiteSettings MyRunSuite = new RunSuiteSettings();
        public string PushUpdate = string.Empty;
        public string LikedTestName = string.Empty;
        public bool DisplayAbortForm;

        public void ExecuteRunSuite(ConcreteTaskExecutor executor)
        {
            executor.TaskErrorText = string.Format(GlobalResources.CmdNotAvailableInCurrProduct, Path.GetFileName(executor.TaskFilePath), executor.CurrentCertType);
            executor.TaskFail++;
        }

        /// <summary>
        /// Passes a pause, resume or abort on to the test that plays.
        /// </summary>
        public void PerformEvents(string action)
        {
        }
    }

    /// <summary>
    /// The test-management settings of a run suite.
    /// </summary>
    public class RunSuiteSettings
    {
        public string TestSet;
        public string DomainName;
        public string ProjectName;
    }
}
