using System;
using System.Windows.Forms;
using Automation.Common;
using Automation.Core.TaskModel.CommandModel;

namespace TA.Player
{
    /// <summary>
    /// Plays a run suite: a task file whose steps are its tests, each step's event data naming the
    /// test's file. The tests play one after another, each reporting itself to the suite's report,
    /// which is saved when the suite ends.
    /// </summary>
    public class RunSuiteExecutor
    {
        public RunSuiteLogReport runSuiteLogReportObj = new RunSuiteLogReport();
        public RunSuiteSettings MyRunSuite = new RunSuiteSettings();
        public string PushUpdate = string.Empty;
        public string LikedTestName = string.Empty;

        /// <summary>
        /// Set by a test stopped with the stop key; the suite then asks whether to stop.
        /// </summary>
        public bool DisplayAbortForm;

        private ConcreteTaskExecutor suite;

        /// <summary>
        /// Plays the suite's tests in order. Disabled tests are counted as disabled; once the suite
        /// is stopped the rest are counted as not run. The suite passes when every test passed.
        /// </summary>
        public void ExecuteRunSuite(ConcreteTaskExecutor executor)
        {
            suite = executor;
            bool isFailed = false;
            runSuiteLogReportObj.CreateRunSuiteLogFileObject();
            runSuiteLogReportObj.ResetRunSuitHeaderData();
            runSuiteLogReportObj.RunsuiteName = Routines.ConvertToRelativePath(executor.TaskFilePath);
            runSuiteLogReportObj.RunsuiteSource = executor.TaskSourceString;
            runSuiteLogReportObj.RunsuitePlayBrowserType = executor.GetPlayBrowserType(executor.PlayBrowserType);
            runSuiteLogReportObj.RunsuiteStartTime = DateTime.Now;
            foreach (ICommand test in executor.MyTask.Commands)
            {
                if (test.IsDisabled)
                {
                    runSuiteLogReportObj.TestDisabled++;
                    continue;
                }
                if (executor.IsRunsuiteAborted)
                {
                    runSuiteLogReportObj.TestNotRun++;
                    continue;
                }
                ConcreteTaskExecutor player = new ConcreteTaskExecutor();
                player.TaskFilePath = test.EventData;
                player.TaskSource = executor.TaskSource;
                player.SetTaskSoruce();
                player.IsPropertyPlayAndUpdate = executor.IsPropertyPlayAndUpdate;
                player.IsFromRunSuite = true;
                executor.ContainChild = true;
                executor.MyChild = player;
                player.MyParent = executor;
                player.ExecuteTask();
                executor.ContainChild = false;
                executor.MyChild = null;
                if (player.TaskFail > 0)
                {
                    isFailed = true;
                }
                if (DisplayAbortForm)
                {
                    DisplayAbortForm = false;
                    using (FrmStopRunSuite stopForm = new FrmStopRunSuite())
                    {
                        if (stopForm.ShowDialog() == DialogResult.Yes)
                        {
                            executor.IsRunsuiteAborted = true;
                        }
                        else
                        {
                            executor.IsStopHotKeyFired = false;
                        }
                    }
                }
            }
            runSuiteLogReportObj.RunsuiteEndTime = DateTime.Now;
            runSuiteLogReportObj.SaveRunSuiteReport();
            if (isFailed || executor.IsRunsuiteAborted)
            {
                executor.TaskFail++;
            }
            else
            {
                executor.TaskComplete++;
            }
        }

        /// <summary>
        /// Passes a pause, resume or abort on to the test that plays.
        /// </summary>
        public void PerformEvents(string action)
        {
            if (suite != null && suite.MyChild != null)
            {
                suite.MyChild.FireRequestEvent(action);
            }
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
