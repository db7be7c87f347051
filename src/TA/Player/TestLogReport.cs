using System;
using System.Data;
using System.IO;

namespace TA.Player
{
    /// <summary>
    /// The test log of one run: the run's properties and one row per step played, saved as XML
    /// under TestLogs in the application folder.
    /// </summary>
    public class TestLogReport
    {
        #region Run

        public string TestStartTime;
        public string TestEndTime;
        public string TestStatus;
        public string TestSource;
        public string CpPassed;
        public string CpFailed;
        public string TotalWarning;
        public string PlayBrowserType;

        /// <summary>
        /// The file SaveTestLogData wrote.
        /// </summary>
        public string TestLogName;

        #endregion Run

        #region Step

        public string TestLogCmdLineNo;
        public string CmdGroup;
        public string CmdName;
        public string CmdEventData;
        public string CmdStartTime;
        public string CmdEndTime;
        public string CmdStatus;
        public string CmdErrror;
        public string CmdWarning;
        public string SMARTTip;
        public string RecordedImageName;
        public string RuntimeImageName;
        public DataTable ObjectPropertiesTable;

        #endregion Step

        private DataSet log;

        /// <summary>
        /// Starts an empty log.
        /// </summary>
        public void SetTestLogMetaInfo()
        {
            log = new DataSet("TestLog");
            DataTable test = log.Tables.Add("Test");
            foreach (string column in new string[] { "Machine", "User", "StartTime", "EndTime", "Status", "Source", "CheckpointsPassed", "CheckpointsFailed", "Warnings", "Browser" })
            {
                test.Columns.Add(column);
            }
            test.Rows.Add(test.NewRow());
            test.Rows[0]["Machine"] = Environment.MachineName;
            test.Rows[0]["User"] = Environment.UserName;
            DataTable steps = log.Tables.Add("Step");
            foreach (string column in new string[] { "Line", "Group", "Name", "EventData", "StartTime", "EndTime", "Status", "Error", "Warning", "SMARTTip", "RecordedImage", "RuntimeImage" })
            {
                steps.Columns.Add(column);
            }
        }

        /// <summary>
        /// Adds a row for the step described by the Cmd fields.
        /// </summary>
        public void SetTestLogCommandData()
        {
            log.Tables["Step"].Rows.Add(TestLogCmdLineNo, CmdGroup, CmdName, CmdEventData, CmdStartTime, CmdEndTime, CmdStatus, CmdErrror, CmdWarning, SMARTTip, RecordedImageName, RuntimeImageName);
        }

        /// <summary>
        /// Puts the run's fields into the log.
        /// </summary>
        public void SetTestLogProperties()
        {
            DataRow test = log.Tables["Test"].Rows[0];
            test["StartTime"] = TestStartTime;
            test["EndTime"] = TestEndTime;
            test["Status"] = TestStatus;
            test["Source"] = TestSource;
            test["CheckpointsPassed"] = CpPassed;
            test["CheckpointsFailed"] = CpFailed;
            test["Warnings"] = TotalWarning;
            test["Browser"] = PlayBrowserType;
        }

        /// <summary>
        /// Saves the log as TestLogs\task name\dateFolder\sessionName.xml under the application
        /// path.
        /// </summary>
        public void SaveTestLogData(string applicationPath, string taskPath, string dateFolder, string sessionName)
        {
            string folder = Path.Combine(applicationPath, "TestLogs", Path.GetFileNameWithoutExtension(taskPath), dateFolder);
            Directory.CreateDirectory(folder);
            TestLogName = Path.Combine(folder, sessionName + ".xml");
            log.WriteXml(TestLogName);
        }
    }
}
