/*
 * Appends one tab-separated text line per call to a single log file and never lets a failed write
 * stop the program.
 */
using System;
using System.IO;
using System.Text;

namespace Automation.Common
{
    /// <summary>
    /// The program's log: each entry is one line appended to <see cref="LogFilePath"/>.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// An entry's module and type are written by their enum member names.
        /// </summary>
        public enum Modules
        {
            AT_SYSTEM,
            Browser,
            CommandExecution,
            CommonHelperClass,
            ConcreteTaskExec,
            EventManager,
            Execution,
            ExecutionDesigner,
            General,
            OTHER,
            ObjectAccessibility,
            PlayCommand,
            Player,
            PlayerControl,
            PlayerCore,
            PlayerExecutor,
            TAPlayer,
            Task
        }

        /// <summary>
        /// Info and Information, and Error and err, are separate members and appear as different
        /// texts in the log.
        /// </summary>
        public enum LogTypes
        {
            Debug,
            Error,
            Exception,
            Info,
            Information,
            WARNING,
            err
        }

        /// <summary>
        /// The lock orders appends from threads of this process only; it does not hold off other
        /// processes.
        /// </summary>
        private static readonly object writeLock = new object();

        /// <summary>
        /// This is public and can be reassigned; later entries then go to the new file.
        /// </summary>
        public static string LogFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Task_Playback_Log.txt");

        public static void Write(Modules module, LogTypes logType, string message, string detail)
        {
            Write(module, logType, message, detail, null);
        }

        public static void Write(Modules module, LogTypes logType, string message, string detail, Exception ex)
        {
            StringBuilder line = new StringBuilder();
            // Each entry starts with the local time to the millisecond, then the module, the type
            // and the message.
            line.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")).Append('\t').Append(module).Append('\t').Append(logType).Append('\t').Append(message);
            // A null or empty detail adds no field, so the line has no empty column.
            if (!string.IsNullOrEmpty(detail))
            {
                line.Append('\t').Append(detail);
            }
            if (ex != null)
            {
                // Only the exception's type name and message are written, with no stack trace or
                // inner exception.
                line.Append('\t').Append(ex.GetType().Name).Append(": ").Append(ex.Message);
            }
            // Only IOException and UnauthorizedAccessException are swallowed, and any other
            // exception from the append reaches the caller.
            try
            {
                lock (writeLock)
                {
                    File.AppendAllText(LogFilePath, line.ToString() + Environment.NewLine);
                }
            }
            catch (IOException)
            {
                // A log that cannot be written must not stop the program.
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
