/*
 * Collects suite-level counts and per-test results in mutable properties, copies them into a
 * RunSuiteLogFile, and writes that as an XML file under the application's RunReports folder.
 * CreateRunSuiteLogFileObject must run first, because AddTestLogData, SetRunSuiteProperties and
 * SaveRunSuiteReport all work on runSuiteLogFileObj. Each AddTestLogData call snapshots the
 * current test properties as one entry, so those properties are refilled between tests.
 * SaveRunSuiteReport writes the header from the suite counts, then saves and closes the file.
 * Failures in these methods are logged rather than thrown.
 */
namespace TA.Player
{
    using Automation.Common;
    using Automation.Core.CommonFiles;
    using Automation.Core.CommonFiles.RunSuiteLog;
    using System;
    using System.IO;


    public class RunSuiteLogReport
    {
        // Fields
        public RunSuiteLogFile runSuiteLogFileObj;
        public const string RunSuite_Log_Title = "Run Suite Report";
        /// <summary>
        /// Same folder name as the literal that SaveRunSuiteReport combines with the application
        /// path.
        /// </summary>
        public const string RunSuite_Log_Folder = "RunReports";
        public const string RunsuiteStatus = "Completed";

        // Properties
        public string RunsuiteName { get; set; }

        public DateTime RunsuiteStartTime { get; set; }

        public DateTime RunsuiteEndTime { get; set; }

        public int TestPassed { get; set; }

        public int TestFailed { get; set; }

        /// <summary>
        /// Written to the header as FailedDueToCheckpoint but not added into the header Total.
        /// </summary>
        public int TestFailedCP { get; set; }

        public int TestDisabled { get; set; }

        public int TestNotRun { get; set; }

        public string RunsuiteSource { get; set; }

        public string RunsuitePlayBrowserType { get; set; }

        public string TestFilePath { get; set; }

        public string TestLogFilePath { get; set; }

        public string TestStartTime { get; set; }

        public string TestEndTime { get; set; }

        public string TestStatus { get; set; }

        public string TestError { get; set; }

        public int TestCPPassed { get; set; }

        public int TestCPFailed { get; set; }

        public string TestSource { get; set; }

        public string TestPlayBrowserType { get; set; }

        public void CreateRunSuiteLogFileObject()
        {
            this.runSuiteLogFileObj = new RunSuiteLogFile();
        }
        
        /// <summary>
        /// Clears only the suite names and counts; RunsuiteStartTime and RunsuiteEndTime keep their
        /// values.
        /// </summary>
        public void ResetRunSuitHeaderData()
        {
            this.RunsuiteName = string.Empty;
            this.RunsuiteSource = string.Empty;
            this.TestPassed = 0;
            this.TestFailedCP = 0;
            this.TestFailed = 0;
            this.TestDisabled = 0;
            this.TestNotRun = 0;
            this.RunsuitePlayBrowserType = string.Empty;
        }

        /// <summary>
        /// Clearing these keeps one test's path, times, error or checkpoint counts from carrying
        /// into the next entry added by AddTestLogData.
        /// </summary>
        public void ResetRunSuitTestLogData()
        {
            this.TestFilePath = string.Empty;
            this.TestLogFilePath = string.Empty;

            this.TestStartTime = string.Empty;
            this.TestEndTime = string.Empty;
            this.TestStatus = string.Empty;
            this.TestError = string.Empty;
            this.TestSource = string.Empty;

            this.TestCPPassed = 0;
            this.TestCPFailed = 0;
            this.TestPlayBrowserType = string.Empty;
        }

        public void AddTestLogData()
        {
            try
            {
                // The entry is built against the current file object and appended at the end, so
                // entries keep the order of the calls.
                RunSuiteLog runSuiteLogEntryObject = 
                    new RunSuiteLog(this.runSuiteLogFileObj);

                runSuiteLogEntryObject.Path = this.TestFilePath;
                // Name takes the test's log file path, while Path takes the test file path.
                runSuiteLogEntryObject.Name = this.TestLogFilePath;
                runSuiteLogEntryObject.StartTime = this.TestStartTime;
                runSuiteLogEntryObject.EndTime = this.TestEndTime;
                runSuiteLogEntryObject.Status = this.TestStatus;
                runSuiteLogEntryObject.Error = this.TestError;
                runSuiteLogEntryObject.CPPassed = this.TestCPPassed.ToString();
                runSuiteLogEntryObject.CPFailed = this.TestCPFailed.ToString();
                // CPTotal is the sum of the two checkpoint counts, e.g. 3 passed and 1 failed give
                // "4".
                runSuiteLogEntryObject.CPTotal = (this.TestCPPassed + this.TestCPFailed).ToString();
                runSuiteLogEntryObject.Source = this.TestSource;
                runSuiteLogEntryObject.PlayBrowserType = this.TestPlayBrowserType;

                this.runSuiteLogFileObj.Logs.Add(runSuiteLogEntryObject);
            }
            catch (Exception ex)
            {
                // A failure here skips only this entry; the caller is not told.
                Log.Write(Log.Modules.Player, Log.LogTypes.err, "RunSuiteLogReport.AddTestLogData()", ex.Message, ex);
            }
        }

        public void SetRunSuiteProperties()
        {
            try
            {
                this.runSuiteLogFileObj.Properties.Title = Routines.GetProductName(false) + " " + Routines.ProductVersion + " Run Suite Report";
                this.runSuiteLogFileObj.Properties.RunSuiteName = this.RunsuiteName;
                // Times use a 24-hour sortable pattern such as "2000-01-01 14:05:09", matching the
                // timestamp in the saved file name.
                this.runSuiteLogFileObj.Properties.Start = this.RunsuiteStartTime.ToString("yyyy-MM-dd HH:mm:ss");
                this.runSuiteLogFileObj.Properties.Stop = this.RunsuiteEndTime.ToString("yyyy-MM-dd HH:mm:ss");
                this.runSuiteLogFileObj.Properties.Status = "Completed";
                this.runSuiteLogFileObj.Properties.Disabled = this.TestDisabled.ToString();
                this.runSuiteLogFileObj.Properties.NotRun = this.TestNotRun.ToString();
                this.runSuiteLogFileObj.Properties.Passed = this.TestPassed.ToString();
                this.runSuiteLogFileObj.Properties.FailedDueToCheckpoint = this.TestFailedCP.ToString();
                this.runSuiteLogFileObj.Properties.Failed = this.TestFailed.ToString();
                // For example, 1 disabled, 2 not run, 5 passed and 2 failed give "10";
                // TestFailedCP is left out of this sum.
                this.runSuiteLogFileObj.Properties.Total = (this.TestDisabled + this.TestNotRun + this.TestPassed + this.TestFailed).ToString();
                this.runSuiteLogFileObj.Properties.PlayBrowserType = this.RunsuitePlayBrowserType;
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.Player, Log.LogTypes.err, "RunSuiteLogReport.SetRunSuiteProperties()", ex.Message, ex);
            }
        }

        public void SaveRunSuiteReport()
        {
            try
            {
                string appPath = Path.Combine(Routines.GetApplicationPath(), "RunReports");
                // The folder uses the full RunsuiteName, including any extension, while the file
                // name below strips the extension, giving
                // RunReports/<RunsuiteName>/<name>_<timestamp>.xml.
                string savePath = Path.Combine(appPath, this.RunsuiteName);
                // The time part uses the 24-hour "HH" pattern, so a start at 14:05:09 is written
                // as 140509 and one at 02:05:09 as 020509.
                string runsuitename = Path.GetFileNameWithoutExtension(this.RunsuiteName) + "_" +
                    this.RunsuiteStartTime.ToString("yyyyMMddHHmmss") + ".xml";
                string fileName = Path.Combine(savePath, runsuitename);

                // CreateDirectory also creates RunReports itself if it does not yet exist.
                if (!Directory.Exists(savePath))
                {
                    Directory.CreateDirectory(savePath);
                }
                // The header is filled at save time, so it reflects the counts current when saving
                // rather than when the entries were added.
                this.SetRunSuiteProperties();
                this.runSuiteLogFileObj.Save(fileName);
                this.runSuiteLogFileObj.Close();

            }
            catch (Exception ex)
            {
                // Failures in building the path, creating the folder, saving or closing end here
                // and are only logged, so the caller gets no sign that no report was written.
                Log.Write(Log.Modules.Player, Log.LogTypes.err, "DiagramSerializer.SaveRunSuiteReport()", ex.Message, ex);
            }
        }
    }
}
