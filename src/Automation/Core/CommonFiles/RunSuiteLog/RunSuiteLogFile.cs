using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Automation.Core.CommonFiles.RunSuiteLog
{
    /// <summary>
    /// A run-suite report: the suite's totals and one entry per test, saved as XML.
    /// </summary>
    [XmlRoot("RunSuiteReport")]
    public class RunSuiteLogFile
    {
        public RunSuiteLogProperties Properties = new RunSuiteLogProperties();

        [XmlArrayItem("Test")]
        public List<RunSuiteLog> Logs = new List<RunSuiteLog>();

        public void Save(string fileName)
        {
            using (StreamWriter writer = new StreamWriter(fileName))
            {
                new XmlSerializer(typeof(RunSuiteLogFile)).Serialize(writer, this);
            }
        }

        /// <summary>
        /// Lets go of the entries; the report is built anew before it is used again.
        /// </summary>
        public void Close()
        {
            Logs.Clear();
        }
    }

    /// <summary>
    /// The totals of a run-suite report.
    /// </summary>
    public class RunSuiteLogProperties
    {
        public string Title;
        public string RunSuiteName;
        public string Start;
        public string Stop;
        public string Status;
        public string Disabled;
        public string NotRun;
        public string Passed;
        public string FailedDueToCheckpoint;
        public string Failed;
        public string Total;
        public string PlayBrowserType;
    }

    /// <summary>
    /// One test of a run-suite report.
    /// </summary>
    public class RunSuiteLog
    {
        public string Path;
        public string Name;
        public string StartTime;
        public string EndTime;
        public string Status;
        public string Error;
        public string CPPassed;
        public string CPFailed;
        public string CPTotal;
        public string Source;
        public string PlayBrowserType;

        public RunSuiteLog()
        {
        }

        /// <summary>
        /// An entry of the given report.
        /// </summary>
        public RunSuiteLog(RunSuiteLogFile logFile)
        {
        }
    }
}
