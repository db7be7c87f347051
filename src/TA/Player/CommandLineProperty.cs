/*
 * Holds the settings a player command line carries and the summary of a finished run, and mails
 * that summary as plain text to the listed addresses. Any exception while building or sending the
 * mail, including a null ToEmailIds or a rejected address, is logged instead of being thrown.
 */
using System;
using System.Net.Mail;
using System.Text;
using Automation.Common;

namespace TA.Player
{
    /// <summary>
    /// What a player command line asks for, and the summary of a finished run that the
    /// notification mail carries.
    /// </summary>
    public class CommandLineProperty
    {
        #region Command line

        public string Source;
        public string FilePath;
        public bool IsPropertyPlayAndUpdate = true;
        public bool IsDebugPlay;
        public int RunFromStepLine;
        public string TriggerValue;
        public string TaskAction;
        public string TestRunNameID;
        public string VarCmdLine;
        public string ErrorText;
        public string RepeatBrowsers;

        #endregion Command line

        #region Run summary

        public string LastRunTime;
        public string Status;
        public string Result;
        public int RepeatType;
        public string RepeatTimes;
        public string Description;
        public string ToEmailIds;
        public bool UponErrorCnt;

        #endregion Run summary

        /// <summary>
        /// Mails the run summary to ToEmailIds through the SMTP server the application's mail
        /// settings name. A failure is logged.
        /// </summary>
        public void SendNotificationMail()
        {
            try
            {
                // The body is one line per field, in a fixed order; a null field gives an empty
                // line.
                StringBuilder body = new StringBuilder();
                body.AppendLine(FilePath);
                body.AppendLine(Description);
                body.AppendLine(LastRunTime);
                body.AppendLine(Status);
                body.AppendLine(Result);
                body.AppendLine(ErrorText);
                // For example, RepeatType 2 and RepeatTimes "5" give the line "2 5".
                body.AppendLine(RepeatType + " " + RepeatTimes);
                using (MailMessage message = new MailMessage())
                {
                    foreach (string address in ToEmailIds.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        message.To.Add(address.Trim());
                    }
                    // The subject uses only the task's file name, without its folder, followed by
                    // the status.
                    message.Subject = System.IO.Path.GetFileName(FilePath) + " " + Status;
                    message.Body = body.ToString();
                    // SmtpClient with no arguments takes its host and port from the application's
                    // mail configuration.
                    using (SmtpClient client = new SmtpClient())
                    {
                        client.Send(message);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.Player, Log.LogTypes.Error, "Error while sending the notification mail", string.Empty, ex);
            }
        }
    }
}
