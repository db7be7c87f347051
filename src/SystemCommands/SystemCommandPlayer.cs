using System;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Automation.Core.TaskModel.CommandModel;
using Automation.Common;
using TA.Player;

namespace SystemCommands
{
    /// <summary>
    /// This class contains methods to perform system commands.
    /// </summary>
    internal class SystemCommandPlayer : PlayCommand
    {
        /// <summary>
        /// Passed to FrmSystemCommand together with the command name.
        /// </summary>
        private const int _count = 30;

        /// <summary>
        /// This method will perform system commands like mouse and key board commands.
        /// </summary>
        /// <param name="command">Instance of ICommand type.</param>
        /// <returns>Error message if any error occurs.</returns>
        public override string ReadAndPlayCommand(ICommand command)
        {
            string err = string.Empty;

            try
            {
                // The name is trimmed and lower-cased, so the form matches commands regardless of
                // case or surrounding spaces.
                FrmSystemCommand tempForm = new FrmSystemCommand(command.Name.Trim().ToLower(), _count);
                tempForm.StartPosition = FormStartPosition.CenterScreen;
                // ShowDialog blocks until the form closes, so the command has finished or been
                // cancelled when this returns.
                tempForm.ShowDialog();
                tempForm.Dispose();
            }
              
            catch (ConcreteTaskExecutorCustomException ex)
            {
                Log.Write(Log.Modules.Player, Log.LogTypes.Error, "SystemCommands/SystemCommandPlayer.cs:56 ReadAndPlayCommand():Error in playing window system commands.", ex.Message, ex);
                err = ex.Message;
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.Player, Log.LogTypes.Error, "SystemCommands/SystemCommandPlayer.cs:60 ReadAndPlayCommand():Error in playing window system commands.", ex.Message, ex);
                err = ex.Message;
            }
            return err;
        }

        #region JBehave Script Step Implementation Methods

        /// <summary>
        /// This method shuts system
        /// </summary>
        /// <returns>returns error message</returns>
        public string ShutDownSystem()
        {
            // Shuts down with no delay; -F closes running applications without prompting.
            return Execute(@"SHUTDOWN.EXE", "-S -F -T 00");
        }

        /// <summary>
        /// This method restarts system
        /// </summary>
        /// <returns></returns>
        public string RunSecondaryTool()
        {
            // Forces a restart with no delay; -F closes running applications without prompting.
            return Execute(@"SHUTDOWN.EXE", "-R -F -T 00");
        }

        /// <summary>
        /// Log-Off from the session
        /// </summary>
        /// <returns></returns>
        public string RunTertiaryTool()
        {
            // Logs off the current user session.
            return Execute(@"SHUTDOWN.EXE", "-L");
        }

        /// <summary>
        /// Lock the system
        /// </summary>
        /// <returns></returns>
        public string RunQuaternaryTool()
        {
            return Execute(@"rundll32.exe", "user32.dll,LockWorkStation");
        }
        private string Execute(string strfilename, string strArguments)
        {
            using (Process process = new Process())
            {
                // Resolving from the system directory stops a same-named file elsewhere on the
                // search path from being run.
                process.StartInfo.FileName = Path.Combine(Environment.SystemDirectory, strfilename);
                process.StartInfo.Arguments = strArguments;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.RedirectStandardError = true;
                process.Start();

                // Only standard error is read and returned, so an empty string means no error
                // text; standard output is redirected but never read.
                using (StreamReader streamReader = process.StandardError)
                {
                    return streamReader.ReadToEnd();
                }
            }
        }

        #endregion
    }
}
