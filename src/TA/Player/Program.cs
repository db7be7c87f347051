/*
 * Validates the licence, then plays a task along one of two routes picked from the arguments. In
 * the command-line route, Main checks that the player type matches the process name. It then
 * queues the task path in _arrivalTask and runs a task-management thread to completion before
 * exiting with ExitCode. In the other route, only the process that wins CreateMutex plays: it may
 * first handle an autologin case, then starts a server thread and polls ServerStarted to choose
 * between forwarding the path as a client and running task management itself. A process that loses
 * the mutex forwards its first argument through the client; helpers tidy the Windows 7 desktop,
 * start a proxy process and record autologin errors on the task.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using Automation;
using Automation.Common;
using Automation.PlayerCommon;
using System.Management;
using System.Threading;
using System.ComponentModel;
using App.Licensing;
using Payload.Core;
using TA.Player.Properties;

namespace TA.Player
{
    /// <summary>
    /// LicenseManager.Validate in Main reads this attribute to find the provider that checks the
    /// licence for Program.
    /// </summary>
    [LicenseProvider(typeof(ByteTableLicenseProvider))]
    public class Program
    {
        /// <summary>
        /// Main adds at most one task path here per run, and always before the task-management
        /// thread is started. The list is public and static, so every thread in the process sees
        /// the same instance.
        /// </summary>
        public static List<string> _arrivalTask = new List<string>();
        /// <summary>
        /// Main polls this value until it leaves 0. A value of 1 makes this process play the task,
        /// 2 makes it forward a[0] as a client, and any other nonzero value ends the wait and falls
        /// through to the exit.
        /// </summary>
        public static int ServerStarted = 0;
        /// <summary>
        /// Passed to Environment.Exit after the task-management thread has been joined, so it is
        /// read only once play has finished. The command-line catch block exits with 1 instead.
        /// </summary>
        public static int ExitCode = 0;
        [System.STAThread]
        static void Main(string[] a)
        {
            // Runs before any argument handling; Validate throws when the provider rejects the
            // licence, so Main then does nothing else.
            LicenseManager.Validate(typeof(Program));
            // Launch through this branch needs at least three arguments; a fourth, a[3], names
            // the task exe's file and may be left out. a[1] must contain the marker text; the
            // comparison is case-insensitive because of ToLower.
            if (a.Length >= 3 && a[1].ToLower().Contains(GlobalResources._MinusM))
            {
                #region
                // Any exception in this route is logged and ends the process with exit code 1.
                try
                {
                    //Add this line on entry points of the application to intilialize the AAguilibraryw
                    Automation.Core.Shared.Common.Initialize(Routines.GetProductName(false), Routines.ProductVersion, Routines.BuildNo, Routines.GetProductType(), Routines.GetCertificateType(), true);

                    #region Validate for MISM licences
                    // With exactly three arguments there is no a[3], and the exe path is left
                    // empty.
                    CommonMethods.ExeFilePath = a.Length > 3 ? a[3] : string.Empty;
                    // Each known player type requires the process name to equal the type name,
                    // compared in lower case; for example a process named "Mte" passes when the
                    // type is MTE. A mismatch shows a message and returns from Main, skipping
                    // Environment.Exit.
                    if (Routines.PlayerType == Routines.PlayerTypes.MISM)
                    {
                        if (Routines.PlayerTypes.MISM.ToString().ToLower() != System.Diagnostics.Process.GetCurrentProcess().ProcessName.ToLower())
                        {
                            CommonMethods.ShowMessage(GlobalResources._InvalidInstallationFileMISMDisabled);
                            return;
                        }
                    }
                    else if (Routines.PlayerType == Routines.PlayerTypes.MTE)
                    {
                        if (Routines.PlayerTypes.MTE.ToString().ToLower() != System.Diagnostics.Process.GetCurrentProcess().ProcessName.ToLower())
                        {
                            CommonMethods.ShowMessage(GlobalResources._InvalidInstallationFileMTEDisabled);
                            return;
                        }
                    }
                    else if (Routines.PlayerType == Routines.PlayerTypes.MTM)
                    {
                        if (Routines.PlayerTypes.MTM.ToString().ToLower() != System.Diagnostics.Process.GetCurrentProcess().ProcessName.ToLower())
                        {
                            CommonMethods.ShowMessage(GlobalResources._InvalidInstallationFileMTMDisabled);
                            return;
                        }
                    }
                    else
                    {
                        // Any player type other than the three handled above ends up here, so this
                        // route plays nothing for it.
                        CommonMethods.ShowMessage(GlobalResources._InvalidInstallationFileNoLicenesFound);
                        return;
                    }
                    #endregion
                   
                    // AA Path will be Player Folder in Studio and studio installed folder otherwise;
                    Routines.CustomApplicationPath = System.Windows.Forms.Application.StartupPath;

                    // The progress form is created and shown inactive and topmost before the view
                    // setting is read. It keeps visible text only when the setting equals _all;
                    // otherwise it is disposed at once.
                    frmTaskProgress msg = new frmTaskProgress(true);
                    frmTaskProgress.ShowInactiveTopmost(msg);

                    String _strShow = CommonMethods.ReadConfigurationSettings(Automation.Common.Configuration.ProductComponents.RuntimeConfigFile, TA.Player.Properties.GlobalResources.ViewSectionName, CommonMethods.CongfigurationSettings.RuntimeWin.ToString(), GlobalResources._applne);
                    // This route fixes the licence count at 1 with MTP off, while the other route
                    // derives both from MTPCount.
                    CommonMethods.Licence = 1;
                    CommonMethods.IsMTPLicON = false;

                    if (_strShow.Equals(GlobalResources._all))
                    {
                        msg.Text = GlobalResources._LaunchingTestCenterAgent;
                        
                        msg.Show();
                        msg.Refresh();
                    }
                    else
                    {
                        msg.Dispose();
                    }

                    // This will be task exe path if task played thriough command line otherwise empty
                    CommonMethods.TaskExeStartupPath = Routines.PlayerType==Routines.PlayerTypes.None ? string.Empty:a[2];
                    Log.LogFilePath = System.IO.Path.Combine(CommonMethods.TaskExeStartupPath, "Task_Playback_Log.txt");

                    // When a start-up folder is configured and exists, it becomes the current
                    // directory, so relative paths resolved later start from it. A configured
                    // folder that does not exist is ignored.
                    String _sStartUpPath = CommonMethods.ReadConfigurationSettings(Automation.Common.Configuration.ProductComponents.RuntimeConfigFile, GlobalResources.RunSectionName, CommonMethods.CongfigurationSettings.StartUpPathToPlayTask.ToString(), string.Empty);
                    if (!String.IsNullOrEmpty(_sStartUpPath))
                    {
                        if (System.IO.Directory.Exists(_sStartUpPath))
                            System.IO.Directory.SetCurrentDirectory(_sStartUpPath);
                    }

                    // a[0] is rebuilt as a quote, a space, the path and a closing quote. With five
                    // or more arguments, a[4] is appended directly after the path inside the
                    // quotes: a[0] = C:\t\x and a[4] = -y give " C:\t\x-y".
                    if (a.Length <= 4)
                        a[0] = "\" " + a[0] + "\"";
                    else
                        a[0] = "\" " + a[0] + a[4] + "\"";

                    if (!string.IsNullOrEmpty(a[0]))
                        _arrivalTask.Add(a[0]);

                    // Task management runs on its own named thread. Join blocks Main until that
                    // thread ends, so the process does not exit while the task is still playing.
                    ThreadStart _oTaskManagerThreadStarter = new ThreadStart(new TaskManagementSystem().StartTaskManagement);
                    Thread _oThreadTask = new Thread(_oTaskManagerThreadStarter);
                    _oThreadTask.Name = GlobalResources._thrTaskManager;

                    msg.Dispose();

                    _oThreadTask.Start();
                    _oThreadTask.Join();

                }
                catch (System.Exception ex)
                {
                    Log.Write(Log.Modules.AT_SYSTEM, Log.LogTypes.Error, "Error in command-line play", string.Empty, ex);
                    Environment.Exit(1);
                    return;
                }
                #endregion
                // Reached only when this route completes without an exception.
                Environment.Exit(ExitCode);
                return;
            }

            // The second route starts here; if the application path is changing, the application
            // exits without playing anything.
            if (CommonMethods.IsApplicationPathChanging())
            {
                Application.Exit();
                return;
            }
            // Only the process for which CreateMutex returns true plays tasks or handles
            // autologin. Any other process forwards a[0] through the client in the final else
            // branch.
            if (CommonMethods.CreateMutex())
            {
                frmTaskProgress msg = new frmTaskProgress(true);
                frmTaskProgress.ShowInactiveTopmost(msg);
                
                // The first argument is also the source of the application path used for the log
                // below.
                if (a.Length != 0)
                    GlobalVariables.ApplicationPath = CommonMethods.GetApplicationPath(a[0]);
                
                string _strShow = CommonMethods.ReadConfigurationSettings(Automation.Common.Configuration.ProductComponents.RuntimeConfigFile, TA.Player.Properties.GlobalResources.ViewSectionName, CommonMethods.CongfigurationSettings.RuntimeWin.ToString(), GlobalResources._applne);
                // The section, key and expected value of this user setting come from the payload
                // loader. The user configuration is initialised only when the stored value matches
                // the expected one.
                string _sUserSetting = CommonMethods.ReadUserConfigurationSettings(Automation.Common.Configuration.ProductComponents.User, PayloadLoader.LoadConfigString(284696), PayloadLoader.LoadConfigString(284716));
                
                // If the licence count is less than or equal to 0 then default will be 1
                CommonMethods.Licence = Routines.MTPCount <= 0 ? 1 : Routines.MTPCount;
                
                // MTPCount 4 gives Licence 4 and turns MTP on. A count of 1 or less gives Licence
                // 1 and leaves the flag as it was.
                if (CommonMethods.Licence > 1)
                    CommonMethods.IsMTPLicON = true;

                if (_sUserSetting.Equals(PayloadLoader.LoadConfigString(284736)))
                {
                    UserConfigInitializer _oUserConfig = new UserConfigInitializer();
                    _oUserConfig.Initialize();
                }
                // Runs on every start in this route, after the optional initialisation.
                CommonMethods.WriteUserConfigurationSettings(Automation.Common.Configuration.ProductComponents.User, PayloadLoader.LoadConfigString(284742), PayloadLoader.LoadConfigString(284762), PayloadLoader.LoadConfigString(284782));
                
                if (_strShow.Equals(GlobalResources._all))
                {
                    // With MTP on, the form shows its MTP loading state instead of the launch
                    // text.
                    if (CommonMethods.IsMTPLicON)
                        msg.SetMTPLoding();
                    else
                        msg.Text = GlobalResources._LaunchingTestCenterAgent;

                    msg.Show();
                    msg.Refresh();
                }
                else
                {
                    msg.Dispose();
                }

                // A process that ends up acting as a client replaces this log path further down.
                Log.LogFilePath = System.IO.Path.Combine(CommonMethods.ApplicationPath, "Task_Playback_Log.txt");
                
                //Add this line on entry points of the application to intilialize the AAguilibraryw
                Automation.Core.Shared.Common.Initialize(Routines.GetProductName(false), Routines.ProductVersion, Routines.BuildNo, Routines.GetProductType(), Routines.GetCertificateType(), true);
                string _sTaskPath;
                // With no arguments, the help message names the task-file extension with its
                // leading and trailing dots trimmed. InstanceStarted is then reset to false and
                // Main returns without calling Environment.Exit.
                if (a.Length != 0)
                {
                    _sTaskPath = a[0];
                }
                else
                {
                    CommonMethods.ShowMessage(GlobalResources._NoArguemntsFound + EnvironmentVariables.EXT_TASKFILE.Trim(new Char[] { '.' }) + ".\r\n" + GlobalResources._Plshelp);
                    CommonMethods.WriteUserConfigurationSettings(Automation.Common.Configuration.ProductComponents.User, AccessUserAndMachine.UserConfigName, AccessUserAndMachine.InstanceStarted, Boolean.FalseString);
                    return;
                }
              
                // The section and both compared values come from the payload loader. The autologin
                // check runs only when the stored option differs from that value.
                if (Automation.Common.Configuration.ProductConfiguration.GetValue(Automation.Common.Configuration.ProductComponents.RuntimeConfigFile, PayloadLoader.LoadConfigString(285008), AAOptionEnums.Autologin.ToString(), PayloadLoader.LoadConfigString(285046)) != PayloadLoader.LoadConfigString(285052))
                {
                        CheckMachineStatus _objMcStatus = new CheckMachineStatus();
                        CommonMethods _objComMethod = new CommonMethods();
                        // When CheckAutoLogin is true, this run deals only with autologin and then
                        // returns. Neither the server nor task management is started.
                        if (_objMcStatus.CheckAutoLogin())
                        {
                            // Add autologin options in ini file and thruogh command line parameter that set AA path id Studio installed path
                            Log.Write(Log.Modules.AT_SYSTEM, Log.LogTypes.Information, string.Empty, "Number of arguements passed: " + a.Length + ". Arguement 0: " + a[0]);
                            // case when autologin is with .tsk files
                            if (a.Length > 0 && !a[0].Contains("/commandLine"))
                            {
                                // LogOfforLocked is compared with the enum values through
                                // GetHashCode. In the logged-off state, the Windows login process
                                // must be running, and in the locked state the screen-saver
                                // process must be. If it is not, the error is written onto the
                                // task; only the logged-off case also shows a message.
                                if (GlobalVariables.LogOfforLocked == CommonMethods.UnlockEnum.LogOf.GetHashCode() && !_objComMethod.GetProcesses(CommonMethods.WindowsLoginProcessName))
                                {
                                    CommonMethods.ShowMessage(CommonMethods.AutologinErrorMessage);
                                    DoErrorSetting(_sTaskPath, CommonMethods.AutologinErrorMessage);
                                }
                                else if (GlobalVariables.LogOfforLocked == CommonMethods.UnlockEnum.Lock.GetHashCode() && !_objComMethod.GetProcesses(CommonMethods.WindowsScreenSaverProcessName))
                                {
                                    DoErrorSetting(_sTaskPath, CommonMethods.AutologinErrorMessage);
                                }
                                else
                                {
                                    AutoLogin _objAutologin = new AutoLogin();
                                    // A failed unlock writes the error onto the task. The message
                                    // is shown only in the logged-off state.
                                    if (!_objAutologin.DoUnlockMachine(a[0], GlobalVariables.LogOfforLocked))
                                    {
                                        //This message should not be displayed on Ad hoc mode
                                        if (GlobalVariables.LogOfforLocked == CommonMethods.UnlockEnum.LogOf.GetHashCode())
                                        {
                                            CommonMethods.ShowMessage(CommonMethods.AutologinErrorMessage);
                                        }
                                        DoErrorSetting(_sTaskPath, CommonMethods.AutologinErrorMessage);
                                    }
                                }
                            }
                            else //case when no arguement or empty command line passed
                            {
                                // Reached when a[0] contains "/commandLine"; this text becomes the
                                // error recorded on the task.
                                String _sEmptyCommandLine = "No commmand line or arguement passed";
                                DoErrorSetting(_sTaskPath, _sEmptyCommandLine);
                            }
                           
                            #region handling mutexes and writing entry
                            // Releases the play mutex, closes the form and resets InstanceStarted.
                            // Any exception here exits the process with code 0 and skips the
                            // remaining steps.
                            try
                            {
                                CommonMethods.PlayMutex.ReleaseMutex();
                                msg.Dispose();
                                Log.Write(Log.Modules.AT_SYSTEM, Log.LogTypes.Information, string.Empty, "Control being exited frm Main of TAPlayer");
                                CommonMethods.WriteUserConfigurationSettings(Automation.Common.Configuration.ProductComponents.User, AccessUserAndMachine.UserConfigName, AccessUserAndMachine.InstanceStarted, Boolean.FalseString);
                            }
                            catch (System.Exception)
                            {
                                Environment.Exit(0);
                                return;
                            }
                            #endregion handling mutexes and writing entry
                            return;
                        }
                } 
                string _sStartUpPath = CommonMethods.ReadConfigurationSettings(Automation.Common.Configuration.ProductComponents.RuntimeConfigFile, GlobalResources.RunSectionName, CommonMethods.CongfigurationSettings.StartUpPathToPlayTask.ToString(), string.Empty);
                if (!String.IsNullOrEmpty(_sStartUpPath))
                {
                    if (System.IO.Directory.Exists(_sStartUpPath))
                        System.IO.Directory.SetCurrentDirectory(_sStartUpPath);
                }

                if (!string.IsNullOrEmpty(_sTaskPath))
                    _arrivalTask.Add(_sTaskPath);
                
                // start commanndline server.
                ThreadStart _oTaskServerThreadStarter = new ThreadStart(new Server().Start);
                // Queued tasks are added before the server thread starts, so they are already in
                // the list when the next stage reads it.
                Thread _oThreadServer = new Thread(_oTaskServerThreadStarter);
                _oThreadServer.Name = GlobalResources._thrReqServer;
                _oThreadServer.Start();
                               
                // Polls every millisecond with no timeout, so Main stays here for as long as the
                // value is 0.
                do { System.Threading.Thread.Sleep(1); } while (ServerStarted == 0);
                // Value 2: the log moves to the application path, and a[0] is sent through the
                // client instead of being played here.
                if (ServerStarted == 2)
                {
                    Log.LogFilePath = System.IO.Path.Combine(Routines.GetApplicationPath(), "Task_Playback_Log.txt");
                    if (!string.IsNullOrEmpty(a[0].ToString()))
                       AsynchronousClient.StartClient(a[0]);
                }
                else if (ServerStarted == 1)
                {
                    // Value 1: this process plays the task. Word registration and the desktop
                    // tidy-up run first, then the form is closed, and Join holds Main until task
                    // management ends.
                    ThreadStart _oTaskManagerThreadStarter = new ThreadStart(new TaskManagementSystem().StartTaskManagement);
                    Thread _oThreadTask = new Thread(_oTaskManagerThreadStarter);
                    _oThreadTask.Name = GlobalResources._thrTaskManager;
                   
                    AppIntegration_GetWord.RegisterGetWord();// for registering in Wordinstances
                    KillUnWantedWindowsand_32Process(a);
                    msg.Dispose();
                    _oThreadTask.Start();
                    _oThreadTask.Join();
                    // After play, the mutex is released and the server thread is aborted.
                    // Exceptions are ignored so that the following cleanup still runs.
                    try
                    {
                        CommonMethods.PlayMutex.ReleaseMutex();                        
                        _oThreadServer.Abort();
                    }
                    catch (System.Exception)
                    {
                    }
                    try
                    {
                        AppIntegration_GetWord.FreeGetWord();// for resetting remove from Wordinstances.resetting remove from Wordinstances
                        // A last source of edi reactivates the main window and mui reactivates the
                        // editor window. Any other value, or an empty one, activates neither.
                        if (!string.IsNullOrEmpty(CommonMethods.LastTaskSource))
                        {
                            if (CommonMethods.LastTaskSource.Equals(CommonMethods.PlayerSource.edi.ToString()))
                            {
                                CommonMethods.ActivateMainOrEditorAfterPlay(Automation.Core.WindowAttributes.MainWindow);
                            }
                            else if (CommonMethods.LastTaskSource.Equals(CommonMethods.PlayerSource.mui.ToString()))
                            {
                                CommonMethods.ActivateMainOrEditorAfterPlay(Automation.Core.WindowAttributes.EditorWindow);
                            }
                        }
                        // Handle session for this instance
                        CommonMethods.WriteUserConfigurationSettings(Automation.Common.Configuration.ProductComponents.User, AccessUserAndMachine.UserConfigName, AccessUserAndMachine.InstanceStarted, Boolean.FalseString);
                    }
                    catch (System.Exception)
                    {
                    }
                    
                    //Auto lock and logoff changes
                    if(CommonMethods.IsFromAutologin)
                    {
                        // The flag is cleared before the machine is locked or logged off again,
                        // using the same stored state that was read for the unlock.
                        CommonMethods.IsFromAutologin = false;
                        AutoLogin.DoLockorLogOffMachine(GlobalVariables.LogOfforLocked);
                    }
                }
            }
            else
            {
                // Runs when the mutex was not obtained: a non-empty first argument is forwarded
                // through the client, and with no arguments the process simply exits.
                if (a.Length > 0 && !string.IsNullOrEmpty(a[0]))
                {
                    Log.LogFilePath = System.IO.Path.Combine(Routines.GetApplicationPath(), "Task_Playback_Log.txt");
                    AsynchronousClient.StartClient(a[0]);
                }
            }
            Environment.Exit(ExitCode);
        }

        /// <summary>
        /// Minimizes all windows and restores the wallpaper when started from the command line on Windows 7
        /// </summary>
        /// <param name="a"></param>
        private static void KillUnWantedWindowsand_32Process(string[] a)
        {
            // Acts only on Windows 7, either 32-bit or 64-bit, and only when the first argument
            // contains "commandLine".
            Automation.Common.PluginSettings.OsEnums OSType = Automation.Common.PluginSettings.GetOS();
            if (OSType == Automation.Common.PluginSettings.OsEnums.Windows_7 || OSType == Automation.Common.PluginSettings.OsEnums.Windows_7_64)
            {
                if ((a.Length > 0 && a[0].Contains("commandLine")) || a[0].Contains(@"""commandLine"))
                {
                    // PostMessage queues a WM_COMMAND with id 419 to the Progman window without
                    // waiting for it to be handled. The wallpaper is then set using the OS name.
                    IntPtr hWnd = NativeMethods.FindWindow("Progman", null);
                    NativeMethods.PostMessage(hWnd, NativeMethods.WM_COMMAND, (IntPtr)419, IntPtr.Zero);
                    MouseKeyboardLibrary.KeyboardSimulator.ActiveWallPaper(GetOSInfo.GetOSName());
                }
            }
        }

        /// <summary>
        /// Check Proxy Server Staus.
        /// </summary>
        public static void CheckAndStartProxyServer()
        {
            // Starts FlashFlexProxy.exe from the start-up folder in a hidden window, but only when
            // no process of that name is running and the file exists. Every exception is
            // swallowed, so a failure leaves the state unchanged without any notice.
            try
            {
                //"Check if FlashFlexProxy Server is running"
                Process[] _oProc = Process.GetProcessesByName("FlashFlexProxy");
                if (_oProc == null || _oProc.Length == 0)
                {
                    if (System.IO.File.Exists(System.IO.Path.Combine(Application.StartupPath, "FlashFlexProxy.exe")))
                    {
                        Process _oProcess = new Process();
                        _oProcess.StartInfo = new ProcessStartInfo(System.IO.Path.Combine(Application.StartupPath, "FlashFlexProxy.exe"));
                        _oProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        _oProcess.Start();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Doing error settings for student
        /// </summary>
        /// <param name="TaxkPath"></param>
        /// <param name="AutoLoginMessage"></param>
        /// <returns></returns>
        private static string DoErrorSetting(string TaxkPath, string AutoLoginMessage)
        {
            // Loads the task wrapper for the given path, stores the application path and the error
            // text on the task object, and saves them through UpdateTaskPropertiesForAutoLogin.
            // The returned string is always empty.
            string _sResult = string.Empty;
            WrapObject objWrapObject = new WrapObject();
            WrapObject _oWrapObject = objWrapObject.GetWraperObject(TaxkPath);
            _oWrapObject.TaskObject.ApplicationPath = CommonMethods.GetApplicationPath(TaxkPath);
            _oWrapObject.TaskObject.TaskErrorText = AutoLoginMessage;
            _oWrapObject.TaskObject.UpdateTaskPropertiesForAutoLogin();
            return _sResult;
        }


    }


}
