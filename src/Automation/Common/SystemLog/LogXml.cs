using System;
using System.IO;
using System.Security;
using TA.Player;

namespace Automation.Common.SystemLog
{
    /// <summary>
    /// One entry of the system log (SystemLog.xml in the application folder): when, what kind of
    /// file was played, its status and a description.
    /// </summary>
    public class LogXml
    {
        public const string SystemLogFileName = "SystemLog.xml";

        public string RunC = " run";
        public string CommaC = ", ";
        public string RunSuiteC = "run suite ";
        public int SysLogSubC;
        public string FileRelPath = string.Empty;
        public string SuiteName = string.Empty;
        public string Description = string.Empty;
        public int Status;
        private DateTime dateTime;

        public void SetDateTime()
        {
            dateTime = DateTime.Now;
        }

        /// <summary>
        /// Keeps the played file's path relative to the application folder (relativePath when
        /// given) and gives it for the description.
        /// </summary>
        public string SetFileNameAndPath(string fullPath, string relativePath)
        {
            FileRelPath = string.IsNullOrEmpty(relativePath) ? Routines.ConvertToRelativePath(fullPath) : relativePath;
            return FileRelPath;
        }

        /// <summary>
        /// The kind of file the extension names: Task, Workflow, Run suite, or else Script.
        /// </summary>
        public string SetSysLogMainType(string extension)
        {
            if (extension == CommonMethods.TaskFileExtension)
            {
                return "Task";
            }
            if (extension == CommonMethods.WorkFlowFileExtension)
            {
                return "Workflow";
            }
            if (extension == CommonMethods.RunSuiteFileExtension)
            {
                return "Run suite";
            }
            return "Script";
        }

        /// <summary>
        /// Appends the entry as one line of XML.
        /// </summary>
        public void WriteToSystemLog()
        {
            string line = string.Format("<Entry Date=\"{0:yyyy-MM-dd HH:mm:ss}\" SubCategory=\"{1}\" Status=\"{2}\" Suite=\"{3}\" Description=\"{4}\" />",
                dateTime, SysLogSubC, Status, SecurityElement.Escape(SuiteName), SecurityElement.Escape(Description));
            File.AppendAllText(Path.Combine(Routines.GetApplicationPath(), SystemLogFileName), line + Environment.NewLine);
        }
    }
}
