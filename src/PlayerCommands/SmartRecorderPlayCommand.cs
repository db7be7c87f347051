/*
 * Plays one recorded SMART step against a live window and returns an error text, which is empty on
 * success. ReadAndPlayCommand loads the step, FindTargetWindow finds the window from the step's
 * own indicator or from a local or global avatar, and PlaySmartCommand then either verifies
 * checkpoint properties or plays the action by object search, by image or by coordinates. Object
 * searches and executions run on worker threads while the calling thread polls
 * CheckforStopSuspendTask. The errorMessage field carries failures from one stage to the next, and
 * fields such as targetWindowHandle, searchCriteria, selectedActionName and objectType are set
 * early and read later, so the call order matters.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Globalization;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using TA.SMARTRecording;
using TA.Player;
using Automation.ObjectModel;
using Automation.ObjectAccessibility;
using Automation.Common;
using Automation.Core.TaskModel.CommandModel;
using Automation.Core.TaskModel.WindowModel;
using Automation.Core.CommonFiles.Avatar;
using AAAvatarAccessBridge;
using Payload.Core;

namespace PlayerCommands
{
    /// <summary>
    /// One instance keeps a step's state in its fields while the stages run. playCommand is created
    /// once and reloaded through LoadCommand when ReadAndPlayCommand runs. Other fields, such as
    /// useCoordinates and smartTip, change only where the methods below assign them, so a value
    /// from an earlier run stays until it is overwritten.
    /// </summary>
    internal class SmartRecorderPlayCommand : TA.Player.PlayCommand
    {
        #region Fields
        /// <summary>
        /// The loaded step. It holds the recorded object, action inputs, window indicator, play
        /// mode and property details table that almost every method below reads. Some methods also
        /// write back into it, for example MouseX, MouseY, Percentage, CsvPath, WndInd and the
        /// SMART object's technology.
        /// </summary>
        private SMARTRecorderCommand playCommand;
        /// <summary>
        /// Window the step runs against. It is filled through the out parameter of GetWindowFromId,
        /// and IntPtr.Zero means no window was found. Searching, executing, image and coordinate
        /// play, the opacity check and the final page wait all use it.
        /// </summary>
        private IntPtr targetWindowHandle;
        /// <summary>
        /// Failure channel shared by all stages; an empty or null value means no error so far.
        /// Window lookup, variable resolution, validators, plug-in checks and CSV writing set it,
        /// and ReadAndPlayCommand, PlayObject, PlayImage, PlayCoordinate and PlayCheckpoint test it
        /// before continuing.
        /// </summary>
        private string errorMessage;
        /// <summary>
        /// Hint text chosen by GetObjectNotFoundMessage for an object that was not found.
        /// ReadAndPlayCommand copies it to CmdTask.SMARTTip only when playing returned an error.
        /// </summary>
        private string smartTip;
        private Image capturedImage;
        /// <summary>
        /// String form of playCommand.SelectedAction, set at the start of PlayObject.
        /// PrepareActionValues, ValidateActionParameters and AssignResult parse it back with
        /// Enum.Parse, so they must run after PlayObject has assigned it.
        /// </summary>
        private string selectedActionName;
        /// <summary>
        /// Properties the object search must match. UpdateSearchCriteria rebuilds it from the
        /// checked properties, and SearchObject, GetObjectNotFoundMessage and IsUnusedProperty read
        /// it. MatchProperties can mix AAOABObjectPropertyName values with plain strings for names
        /// that did not map to the enum.
        /// </summary>
        private AAOABSearchCriteria searchCriteria;
        /// <summary>
        /// Copied from playCommand.ObjectType in PlaySmartCommand. It is compared with
        /// AAOABObjectType member names to choose how action inputs are prepared, how results are
        /// stored and which state checks run, and it is also parsed back into AAOABObjectType in
        /// VerifyStateProperties.
        /// </summary>
        private string objectType;
        /// <summary>
        /// First and second inputs handed to AAOABExecutor.Execute. PrepareActionValues fills them,
        /// and the validators and ValidateCsvPath may check or change them before execution.
        /// </summary>
        private string firstActionValue;
        private string secondActionValue;
        /// <summary>
        /// Static, so it is shared by every instance in the process. It remembers the Java window
        /// for which JavaAPI.SetJresetting last ran, so that call is made again only when a step
        /// targets a different window.
        /// </summary>
        private static IntPtr lastJavaWindowHandle;
        /// <summary>
        /// Set to true by GetAvatarObject when the step's UpdateId differs from the avatar's unique
        /// ID. While true, PlaySmartCommand writes MouseX and MouseY from the avatar object's click
        /// offset and position. Only GetAvatarObject assigns it.
        /// </summary>
        private bool useCoordinates;
        /// <summary>
        /// Format string with one placeholder, filled with the name of the missing plug-in when a
        /// plug-in check in PlaySmartCommand fails.
        /// </summary>
        private string pluginMissingFormat;
        /// <summary>
        /// Hint appended to a plug-in error when Routines.PlayerType is UL; pluginHintOther is used
        /// for any other player type.
        /// </summary>
        private string pluginHintUL;
        private string pluginHintOther;
        /// <summary>
        /// Text appended last to every plug-in error message built in PlaySmartCommand.
        /// </summary>
        private string pluginErrorFooter;
        /// <summary>
        /// Copied from the command on each run. It is one of three conditions, together with
        /// CmdTask.HasSnap and IsVisualLogEnable, that allow TakeSnapshot to capture an image.
        /// </summary>
        private bool allowSnap;
        /// <summary>
        /// When true, PlaySmartCommand verifies checkpoint properties instead of playing the
        /// action. The flag is also passed to the search as IsObjectProperties, and it stops
        /// GetAvatarObject from overwriting the object with the property table values.
        /// </summary>
        public bool useObjectProperties;
        /// <summary>
        /// Outcome of the last PlayCheckpoint run. It is left unchanged when the search is stopped
        /// or the object is not found.
        /// </summary>
        public bool checkpointPassed;
        /// <summary>
        /// Mismatches found by the last checkpoint, one row for each property whose actual value
        /// differs. PlayCheckpoint fails when it holds any row.
        /// </summary>
        public DataTable resultTable;
        #endregion

        /// <summary>
        /// Win32 GetClassName. It copies the class name of the window into windowText, up to
        /// maxStringSize characters including the terminator, and returns the copied length, or 0
        /// on failure. DetectApplicationType calls it with a buffer of 100 characters, so a longer
        /// class name is cut short.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetClassName", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int GetClassName(IntPtr userHandle, StringBuilder windowText, int maxStringSize);

        #region Constructor
        /// <summary>
        /// Prepares an empty search criteria and empty action values, and loads the plug-in message
        /// texts once for each instance. These texts are reused for every step that instance plays.
        /// </summary>
        public SmartRecorderPlayCommand()
        {
            searchCriteria = new AAOABSearchCriteria();
            firstActionValue = string.Empty;
            secondActionValue = string.Empty;
            pluginMissingFormat = PayloadLoader.LoadConfigString(26862);
            pluginHintUL = PayloadLoader.LoadConfigString(27064);
            pluginHintOther = PayloadLoader.LoadConfigString(27272);
            pluginErrorFooter = PayloadLoader.LoadConfigString(27634);
            playCommand = new SMARTRecorderCommand();
        }
        #endregion

        #region Overloaded Interface Methods
        /// <summary>
        /// Runs one step and returns an empty string when it succeeded. Otherwise it returns the
        /// first error: from loading, from finding the window, or from playing. A thrown exception
        /// is returned as its message. The SMART tip is published only together with a play error.
        /// </summary>
        public override String ReadAndPlayCommand(Automation.Core.TaskModel.CommandModel.ICommand command)
        {
            try
            {
                // Clears the tip first, so a hint from an earlier step is not shown for this one.
                CmdTask.SMARTTip = String.Empty;
                allowSnap = command.AllowSnap;

                // When loading fails, errorMessage holds the reason from playCommand.LoadCommand.
                // If loading threw instead, errorMessage is returned as it stood before the call.
                if (LoadCommand(command))
                {
                    FindTargetWindow();
                    // A window that could not be found ends the step here, before any object,
                    // image or coordinate play starts.
                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        return errorMessage;
                    }

                    // Success is judged from errorMessage, not from this return value. Both hold
                    // the same text when PlaySmartCommand returns normally.
                    PlaySmartCommand();

                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        if (!string.IsNullOrEmpty(smartTip))
                        {
                            CmdTask.SMARTTip = smartTip;
                        }
                        return errorMessage;
                    }
                    // After a successful play, waits for IEWait to report the target window
                    // complete. This runs only on success, so a failing step returns without this
                    // wait.
                    IEWait.WaitForComplete((long)targetWindowHandle);
                }
                else
                {
                    return errorMessage;
                }

            }
            catch (Exception e)
            {
                // Exceptions are logged and the step reports the exception's message as its error.
                Log.Write(Log.Modules.CommandExecution, Log.LogTypes.Error, PayloadLoader.LoadConfigString(27774), String.Empty, e);
                return e.Message;
            }
            return String.Empty;
        }
        #endregion
        #region Methods
        /// <summary>
        /// Hands the command to playCommand, whose LoadCommand returns an error text that is empty
        /// on success. That text is stored in errorMessage, so ReadAndPlayCommand can return it
        /// directly. An exception is logged and gives false without touching errorMessage.
        /// </summary>
        private bool LoadCommand(Automation.Core.TaskModel.CommandModel.ICommand command)
        {
            try
            {
                playCommand.MyCommand = command;
                errorMessage = playCommand.LoadCommand();
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    return false;
                }
                return true;
            }
            catch (Exception exc)
            {
                Log.Write(Log.Modules.CommandExecution, Log.LogTypes.Error, PayloadLoader.LoadConfigString(27860), String.Empty, exc);
                return false;
            }
        }
        /// <summary>
        /// Maps the task's integer play mode to the step's play mode: 0 is Object, 1 is Coordinate
        /// and 2 is Image. Any other number leaves playCommand.PlayModeType as it was loaded, and
        /// PlaySmartCommand then plays in that mode.
        /// </summary>
        private void SetPlayMode()
        {
            if (CmdTask.MyTask.Properties.PlayModeType == 0)
            {
                playCommand.PlayModeType = SMARTRecorderBase.PlayMode.Object;
            }
            else if (CmdTask.MyTask.Properties.PlayModeType == 2)
            {
                playCommand.PlayModeType = SMARTRecorderBase.PlayMode.Image;
            }
            else if (CmdTask.MyTask.Properties.PlayModeType == 1)
            {
                playCommand.PlayModeType = SMARTRecorderBase.PlayMode.Coordinate;
            }
        }
        /// <summary>
        /// Finds the target window for avatar steps. It opens the local avatar of the task or the
        /// global avatar file, checks that the avatar exists, and builds a window indicator from
        /// the avatar's window details. When the avatar keeps the step's window title ID but its
        /// stored title differs from the step's title, the step's own indicator is used instead.
        /// </summary>
        private void FindAvatarWindow()
        {
            WindowStructure windowStructure = default(WindowStructure);
            AvatarRuns.WindowActivator windowActivator = new AvatarRuns.WindowActivator();
            if (playCommand.CommandSource == SMARTRecorderBase.CommandSourceType.LocalAvatar)
            {
                AvatarAccessBridge avatarAccessBridge = new AvatarAccessBridge(CmdTask.MyTask.LocalAvatar);
                // Called with CmdTask before the avatar lookup on the local branch; the global
                // branch makes the same call.
                windowActivator.eZ6hY6f8l(CmdTask);
                // Verify whether the avatar is present in Avatar or not
                if (!avatarAccessBridge.IsAvatarPresent(playCommand.AvatarId))
                {
                    // A missing avatar sets the error and leaves targetWindowHandle as it was, so
                    // ReadAndPlayCommand stops on the error.
                    errorMessage = PayloadLoader.LoadConfigString(27892);
                    return;
                }
                // Get the Window Indicator from the LocalAvatar using AvatarID
                windowStructure = avatarAccessBridge.GetAvatarWindowDetails(playCommand.AvatarId);
                // Example: the avatar window has title ID 7 and the step also recorded title ID 7,
                // but the avatar's title text is no longer the step's WindowTitle. The match on
                // the ID with a different title sends the lookup to the step's recorded indicator
                // instead of the avatar's.
                if (avatarAccessBridge.GetAvatarWindowTitleIDFromID(playCommand.AvatarId) == playCommand.WindowTitleID && windowStructure.Title != playCommand.WindowTitle)
                {
                    FindWindowFromIndicator(); return;
                }
            }
            else if (playCommand.CommandSource == SMARTRecorderBase.CommandSourceType.GlobalAvatar)
            {
                AvatarFile avatarFile = new AvatarFile(Routines.GetGlobalAvatarFilePath());
                AvatarAccessBridge avatarAccessBridge = new AvatarAccessBridge(avatarFile);
                windowActivator.eZ6hY6f8l(CmdTask);
                // Verify whether the avatar is present in Avatar or not
                if (!avatarAccessBridge.IsAvatarPresent(playCommand.AvatarId))
                {
                    // Same check as the local branch, but the file opened for the global avatar
                    // must be closed before returning.
                    errorMessage = PayloadLoader.LoadConfigString(27978);
                    avatarFile.Close();
                    return;
                }
                // Get the Window Indicator from the GlobalAvatar using AvatarID
                windowStructure = avatarAccessBridge.GetAvatarWindowDetails(playCommand.AvatarId);
                if (avatarAccessBridge.GetAvatarWindowTitleIDFromID(playCommand.AvatarId) == playCommand.WindowTitleID && windowStructure.Title != playCommand.WindowTitle)
                {
                    // The global avatar file is opened here, so it is closed on every path before
                    // leaving.
                    avatarFile.Close();
                    FindWindowFromIndicator();
                    return;
                }
                avatarFile.Close();
            }

            // Get the Window handle from the Window Indicator in the Avatar
            String errorText = GetWindowFromId(CmdTask.MyTask.Windows.GetIndicator(windowStructure).ToString(), true, out targetWindowHandle, false);
            if (targetWindowHandle == IntPtr.Zero)
            {
                errorMessage = errorText;
            }
            else
            {
                // A found window clears any earlier error, so a stale message cannot stop the
                // step.
                errorMessage = String.Empty;
            }
            // Stores the avatar-derived indicator in the step. SearchObject's multi-window
            // recovery reads playCommand.WndInd, so it then works with the same indicator.
            playCommand.WndInd = CmdTask.MyTask.Windows.GetIndicator(windowStructure).ToString();
        }
        /// <summary>
        /// Picks the window lookup by command source: avatars go through FindAvatarWindow, and any
        /// other source uses the step's own indicator.
        /// </summary>
        private void FindTargetWindow()
        {
            try
            {
                if (playCommand.CommandSource == SMARTRecorderBase.CommandSourceType.LocalAvatar || playCommand.CommandSource == SMARTRecorderBase.CommandSourceType.GlobalAvatar)
                {
                    FindAvatarWindow();
                }
                else
                {
                    FindWindowFromIndicator();
                }
            }
            catch (Exception exception)
            {
                // A lookup that throws ends the step with its message, as a window not found does.
                errorMessage = exception.Message;
            }
        }
        /// <summary>
        /// Resolves the indicator recorded in the step. It sets errorMessage from the lookup when
        /// no window is found and clears it when one is.
        /// </summary>
        private void FindWindowFromIndicator()
        {
            String errorText = GetWindowFromId(playCommand.WndInd, true, out targetWindowHandle, false);
            if (targetWindowHandle == IntPtr.Zero)
            {
                errorMessage = errorText;
            }
            else
            {
                errorMessage = String.Empty;
            }
        }
        /// <summary>
        /// Captures a run-time image before the action is played, but only for mouse click, double
        /// click, right click, up and down actions, and only when the task, the command or the
        /// visual log asks for snapshots. The image is captured for the handle returned by
        /// NativeMethods.eF23IxdaZ, saved through CmdTask, and IsSnapTaken is set.
        /// </summary>
        private void TakeSnapshot()
        {
            if (CmdTask.HasSnap || allowSnap || CmdTask.IsVisualLogEnable)
            {
                if (playCommand.SelectedAction == AAOABObjectAction.Click ||
                    playCommand.SelectedAction == AAOABObjectAction.DoubleClick ||
                    playCommand.SelectedAction == AAOABObjectAction.RightClick ||
                    playCommand.SelectedAction == AAOABObjectAction.MouseUp ||
                    playCommand.SelectedAction == AAOABObjectAction.MouseDown)
                {
                    SnapImage snapImage = new SnapImage();
                    IntPtr windowHandle = NativeMethods.eF23IxdaZ();
                    capturedImage = snapImage.CaptureRunTimeImage(windowHandle);
                    CmdTask.SaveSnapImageToFile(capturedImage);
                    CmdTask.IsSnapTaken = true;
                }
            }
        }
        /// <summary>
        /// Searches the object and executes the selected action on it.
        /// </summary>
        private String PlayObject(AAObject aaObj)
        {
            AAObjectNode objSearched = null;
            long session_timeout;
            bool isOpacitySet;

            try
            {
                #region Get Object
                // Must come first, because PrepareActionValues, ValidateActionParameters and
                // AssignResult all parse this name back into the action.
                selectedActionName = playCommand.SelectedAction.ToString();
                // Fills the executor inputs from the step. Any variable that fails to resolve sets
                // errorMessage through GetVariableValue.
                PrepareActionValues(ref firstActionValue, ref secondActionValue, aaObj);
                #endregion

                #region SearchObject
                // A value of the step that failed to resolve ends it with that error before the
                // search.
                if (string.IsNullOrEmpty(errorMessage) && ValidateActionParameters())
                {
                    // Built from the SMART object's technology and platform. For avatar steps,
                    // GetAvatarObject has already replaced these with the avatar object's values.
                    AAOABTechnology technologyObj = new AAOABTechnology(playCommand.AASmartObject.Technology.ToString(), playCommand.AASmartObject.Platform);
                    isOpacitySet = false;

                    // The search runs on its own thread while this thread loops, checking for a
                    // stop or suspend request. On a stop, the search thread is aborted and an
                    // empty string is returned, so the step reports no error.
                    Thread OAthread = new Thread(() => objSearched = SearchObject(technologyObj, aaObj));
                    OAthread.Start();
                    while (OAthread.IsAlive)
                    {
                        if (CheckforStopSuspendTask(out session_timeout))
                        {
                            OAthread.Abort();
                            return string.Empty;
                        }
                    }
                    OAthread = null;

                    #region ObjectExecution
                    // Either an empty result or a result without a node counts as not found.
                    // GetObjectNotFoundMessage then also sets smartTip for ReadAndPlayCommand.
                    if (objSearched == null || objSearched.objNode == null)
                    {
                        return GetObjectNotFoundMessage(technologyObj, aaObj);
                    }

                    AAOABExecutor executor = new AAOABExecutor();
                    if (technologyObj.techType == AAOABTechnologyType.Java)
                    {
                        executor.IsJava64BitFlag = Automation.Common.JavaAPI.IsJava64BitFlag;
                    }
                    executor.objectMapperFile = GetObjectMapperPath();
                    executor.JavaScriptFile = Application.StartupPath;
                    // playCommand.Wait must convert to an integer. If it does not, the exception
                    // is caught below and reported as an object that was not found.
                    executor.ExecutorWait = Convert.ToInt32(playCommand.Wait);

                    Rectangle rect = NativeMethods.GetWindowRectangle(targetWindowHandle);

                    // Carries the recorded click offsets over to the live node, so the executor
                    // acts on the same point of the object that was recorded.
                    objSearched.objNode.ClickX = aaObj.ClickX;
                    objSearched.objNode.ClickY = aaObj.ClickY;

                    // Changes the run window's opacity only when it overlaps the object or its
                    // click point. The returned flag decides whether the opacity is restored after
                    // the action.
                    isOpacitySet = SetRunWindowOpacity(objSearched, PayloadLoader.LoadConfigString(28066));

                    AAOABResult oabresult = null;
                    // The action runs on a separate thread set to single-threaded apartment. When
                    // a stop is requested during execution, the loop puts a failed result in place
                    // of the pending one and stops waiting without aborting that thread.
                    Thread executeThread = new Thread(() => oabresult = executor.Execute(objSearched, playCommand.SelectedAction, firstActionValue, secondActionValue));
                    
                    executeThread.SetApartmentState(ApartmentState.STA);
                    executeThread.Start();

                    while (executeThread.IsAlive)
                    {
                        if (CheckforStopSuspendTask(out session_timeout))
                        {
                            oabresult = new AAOABResult(false);
                            break;
                        }
                    }

                    executeThread = null;
                    if (isOpacitySet)
                    {
                        CommonMethods.SetOpacityOfWindow(CommonMethods.GetRunWindowHwnd(), PayloadLoader.LoadConfigString(28072));
                    }

                    // Failure codes are turned into messages. Not found style codes reuse the
                    // not-found message and tip. Codes without a case leave errorMsg empty, so the
                    // method then returns an empty string.
                    if (!oabresult.GetStatus())
                    {
                        string errorMsg = String.Empty;
                        AAOABErrorCode errorCode = oabresult.GetErrorCode();
                        switch (errorCode)
                        {
                            case AAOABErrorCode.InvalidIndex:
                            case AAOABErrorCode.PropertyNotApplicable:
                            case AAOABErrorCode.InSuffInfoToExecute:
                                errorMsg = GetObjectNotFoundMessage(technologyObj, aaObj);
                                break;
                            case AAOABErrorCode.InvalidActionDataInput:

                                errorMsg = PayloadLoader.LoadConfigString(28082) + selectedActionName + PayloadLoader.LoadConfigString(28124) + aaObj.Role.ToString() + PayloadLoader.LoadConfigString(28150);
                                break;
                            case AAOABErrorCode.DateConversionError:

                                errorMsg = PayloadLoader.LoadConfigString(28208) + selectedActionName + PayloadLoader.LoadConfigString(28250) + aaObj.Role.ToString() + PayloadLoader.LoadConfigString(28276);
                                break;
                            case AAOABErrorCode.Unknown:
                                errorMsg = PayloadLoader.LoadConfigString(28314) + selectedActionName + PayloadLoader.LoadConfigString(28356);
                                break;
                        }
                        return errorMsg;
                    }

                    // Clears any earlier error before AssignResult runs, so an error seen at the
                    // end of the block can only come from AssignResult, for example from
                    // WriteObjectMap.
                    errorMessage = String.Empty;
                    AssignResult(oabresult);

                    #endregion
                }
                #endregion

                // Also returns the error when the search block above was skipped because a value
                // failed to resolve or ValidateActionParameters failed.
                if (errorMessage != "")
                {
                    return errorMessage;
                }
            }
            catch (ConcreteTaskExecutorCustomException pe)
            {
                return pe.Message;
            }
            catch (Exception exception)
            {
                Log.Write(Log.Modules.CommandExecution, Log.LogTypes.Error, PayloadLoader.LoadConfigString(28378), string.Empty, exception);
                return GetNoObjectFoundMessage(aaObj);
            }

            return String.Empty;
        }
        /// <summary>
        /// Get the object mapper path depending upon the player type
        /// </summary>
        /// <returns>Returns path of the object mapper</returns>   
        private String GetObjectMapperPath()
        {
            // The UL player uses Routines.GetApplicationPath; any other player uses the
            // application's startup folder. Both the search and the executor receive this path.
            if (Routines.PlayerType == Routines.PlayerTypes.UL)
            {
                return Routines.GetApplicationPath();
            }
            else
            {
                return Application.StartupPath;
            }

        }
        /// <summary>
        /// Play the specified command
        /// </summary>
        /// <returns>Returns execution result</returns>      
        private String PlaySmartCommand()
        {
            // Replaces variables in the SMART object's property and attribute values in place, so
            // the conversions below see the resolved values.
            ResolveVariables(playCommand.AASmartObject.SmartObject);

            AAObject rAAobj = new AAObject();
            AAObject aaObj = null;

            rAAobj = playCommand.ConvertSMARTInfoToAAobject(playCommand.AASmartObject.SmartObject);
            rAAobj.Technology = new AAOABTechnology(playCommand.AASmartObject.Technology.ToString(), playCommand.AASmartObject.Platform);

            objectType = playCommand.ObjectType;

            // If not a window only then get Avatar ClickX and ClickY if avatar is used
            if (playCommand.CommandSource != SMARTRecorderBase.CommandSourceType.Window)
            {
                // For avatar steps, the avatar's stored object replaces the converted one. This
                // also overwrites AASmartObject.Technology and Platform, so the plug-in checks
                // below test the avatar's technology.
                rAAobj = GetAvatarObject();
            }

            #region Check whether Plug-in is installed
            // Must run before the play mode branch below, which reads the mode it sets.
            SetPlayMode();
            String pluginErr = String.Empty;
            if (playCommand.AASmartObject.Technology == AAOABTechnologyType.Java)
            {
                // For Java, SetJresetting runs only for a window different from the last one, and
                // only when the player is not UL. Otherwise JavaWindowRun is called. Under UL,
                // lastJavaWindowHandle is not updated.
                if (lastJavaWindowHandle != targetWindowHandle && Routines.PlayerType != Routines.PlayerTypes.UL)
                {
                    lastJavaWindowHandle = targetWindowHandle;
                    // errorMessage takes the returned text even when it is empty, which clears an
                    // earlier error. A non-empty text ends the step.
                    if ((errorMessage = Automation.Common.JavaAPI.SetJresetting(lastJavaWindowHandle)).Length > 0)
                    {
                        return errorMessage;
                    }
                }
                else
                {
                    Automation.Common.JavaAPI.JavaWindowRun();
                }
            }
            else if (playCommand.AASmartObject.Technology == AAOABTechnologyType.Silverlight)
            {
                PluginSettings psettings = new PluginSettings();
                if (!psettings.IsSLInstalled())
                {
                    pluginErr = PayloadLoader.LoadConfigString(28448) + String.Format(pluginMissingFormat, PayloadLoader.LoadConfigString(28502));
                }
            }
            else if (playCommand.AASmartObject.Technology == AAOABTechnologyType.OAFlash)
            {
                // For OAFlash, the target window's class name decides the application type, and
                // that type is passed to the Flash debugger check.
                AAOABTechnology aABTechnology = new AAOABTechnology(playCommand.AASmartObject.Technology.ToString(), playCommand.AASmartObject.Platform);
                DetectApplicationType(targetWindowHandle, ref aABTechnology);
                PluginSettings psettings = new PluginSettings();
                if (!psettings.CheckFlashDebuggerInstall(aABTechnology.applicationType.ToString()))
                {
                    pluginErr = PayloadLoader.LoadConfigString(28528) + String.Format(pluginMissingFormat, PayloadLoader.LoadConfigString(28568));
                }
            }

            else if (HasFlexProperty(rAAobj) && CmdTask.PlayBrowserType == Convert.ToInt32(Routines.BrowserType.Firefox))
            {
                PluginSettings psettings = new PluginSettings();
                if (!psettings.IsExtensionInstalled(PayloadLoader.LoadConfigString(28580)))
                {
                    pluginErr = PayloadLoader.LoadConfigString(28596) + String.Format(pluginMissingFormat, PayloadLoader.LoadConfigString(28646));
                    CmdTask.HelpIndex = 5571;
                }
            }
            else if (HasFlexProperty(rAAobj) && CmdTask.PlayBrowserType == Convert.ToInt32(Routines.BrowserType.Chrome))
            {
                PluginSettings psettings = new PluginSettings();
                if (!psettings.IsExtensionInstalled(PayloadLoader.LoadConfigString(28676)))
                {
                    pluginErr = PayloadLoader.LoadConfigString(28694) + String.Format(pluginMissingFormat, PayloadLoader.LoadConfigString(28748));
                    CmdTask.HelpIndex = 5571;
                }
            }
            #endregion

            #region search and play the object

            // A plug-in error stops the step before any search. The message is built from the
            // object's name and role, or from its role alone when the name is empty, then the
            // plug-in text, the hint for the player type and the footer.
            if (!string.IsNullOrEmpty(pluginErr))
            {
                if (!string.IsNullOrEmpty(rAAobj.Name))
                {
                    pluginErr = PayloadLoader.LoadConfigString(28826) + rAAobj.Name + PayloadLoader.LoadConfigString(28862) + rAAobj.Role + PayloadLoader.LoadConfigString(28870) + pluginErr;
                }
                else
                {
                    pluginErr = PayloadLoader.LoadConfigString(28782) + rAAobj.Role + PayloadLoader.LoadConfigString(28816) + pluginErr;
                }
                if (Routines.PlayerType == Routines.PlayerTypes.UL)
                {
                    pluginErr += pluginHintUL;
                }
                else
                {
                    pluginErr += pluginHintOther;
                }
                errorMessage = pluginErr + pluginErrorFooter;
                return errorMessage;
            }
            else if (useObjectProperties)
            {
                aaObj = new AAObject();

                if (playCommand.CommandSource != SMARTRecorderBase.CommandSourceType.Window)
                {
                    aaObj = rAAobj;
                    if (playCommand.AASmartObject.IsMigrated)
                    {
                        UpdateSearchCriteria(playCommand.AASmartObjectOrg.SmartObject);
                    }
                    else
                    {
                        aaObj = playCommand.ConvertSMARTInfoToAAobject(playCommand.AASmartObject.SmartObject);
                        UpdateSearchCriteria(playCommand.AASmartObject.SmartObject);
                    }
                }
                else
                {
                    aaObj = playCommand.ConvertSMARTInfoToAAobject(playCommand.AASmartObject.SmartObject);
                    UpdateSearchCriteria(playCommand.AASmartObject.SmartObject);
                }
                errorMessage = PlayCheckpoint(aaObj);
            }
            else
            {
                // The snapshot is taken before the action so it shows the screen as the action
                // found it.
                TakeSnapshot();

                if (useCoordinates)
                {
                    // Example: ClickX 10 and Left 200 give MouseX "210". PlayImage and
                    // PlayCoordinate read these strings later, so they must be set before the mode
                    // branch below.
                    playCommand.MouseX = Convert.ToString(rAAobj.ClickX + rAAobj.Left);
                    playCommand.MouseY = Convert.ToString(rAAobj.ClickY + rAAobj.Top);
                }
                // Object mode rebuilds the search criteria from the current SMART object just
                // before playing. A mode other than the three listed leaves errorMessage as it is.
                if (playCommand.PlayModeType == SMARTRecorderBase.PlayMode.Object)
                {
                    UpdateSearchCriteria(playCommand.AASmartObject.SmartObject);
                    errorMessage = PlayObject(rAAobj);
                }
                else if (playCommand.PlayModeType == SMARTRecorderBase.PlayMode.Image)
                {
                    errorMessage = PlayImage();
                }
                else if (playCommand.PlayModeType == SMARTRecorderBase.PlayMode.Coordinate)
                {
                    errorMessage = PlayCoordinate();
                }
            }
            #endregion
            return errorMessage;
        }
        /// <summary>
        /// True when any property name of the object starts with "IsFlex"; a null object gives
        /// false.
        /// </summary>
        private bool HasFlexProperty(AAObject aaObj)
        {
            if (aaObj != null)
            {
                List<AAOABObjectProperty> testList = aaObj.Properties;
                if (testList.Where(s => s.Name.StartsWith("IsFlex")).Count() > 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the window's class name, lowercases it and compares it with configured names. The
        /// first name gives Wpf, either of the next two gives IE, and anything else gives Unknown.
        /// The result is written into technologyObj's applicationType.
        /// </summary>
        public void DetectApplicationType(IntPtr hwndBrowser, ref AAOABTechnology technologyObj)
        {
            StringBuilder windowTexts = new StringBuilder(100);
            GetClassName(hwndBrowser, windowTexts, 100);
            if (windowTexts.ToString().ToLower() == PayloadLoader.LoadConfigString(28880))
            {
                technologyObj.applicationType = AAOABApplicationType.Wpf;
            }
            else if (windowTexts.ToString().ToLower() == PayloadLoader.LoadConfigString(28898) || windowTexts.ToString().ToLower() == PayloadLoader.LoadConfigString(28942))
            {
                technologyObj.applicationType = AAOABApplicationType.IE;
            }
            else
            {
                technologyObj.applicationType = AAOABApplicationType.Unknown;
            }
        }

        /// <summary>
        /// Update the Search Criteria depending upon SearchType
        /// </summary>        
        /// <returns>AAOABSearchCriteria object</returns>        
        private AAOABSearchCriteria GetSearchCriteria()
        {
            #region Prepare an AAObjectNode which contains AvatarAccess API methods
            AAObjectNode weobj = new AAObjectNode();
            if (playCommand.CommandSource == SMARTRecorderBase.CommandSourceType.LocalAvatar)
            {
                AvatarAccessBridge aab = new AvatarAccessBridge(CmdTask.MyTask.LocalAvatar);
                weobj = aab.GetAAObjectNodeFromObjectID(playCommand.AvatarId, playCommand.ObjectId);
            }
            else if (playCommand.CommandSource == SMARTRecorderBase.CommandSourceType.GlobalAvatar)
            {
                AvatarFile avatarFile = new AvatarFile(Routines.GetGlobalAvatarFilePath());
                AvatarAccessBridge avatarAccessBridge = new AvatarAccessBridge(avatarFile);
                weobj = avatarAccessBridge.GetAAObjectNodeFromObjectID(playCommand.AvatarId, playCommand.ObjectId);
                avatarFile.Close();
            }
            if (weobj.SearchCriteria.Count <= 0)
            {
                AAObjectAccessibility oa = new AAObjectAccessibility();
                oa.UpdateSearchCriteria(weobj);
            }
            #endregion

            #region Get search Criterias
            AAOABSearchCriteria searchCriteria = new AAOABSearchCriteria(weobj.SearchCriteria);
            #endregion
            return searchCriteria;
        }

        /// <summary>
        /// Get Avatar X and Y cordinates in ClickX and ClickY
        /// </summary>
        /// <returns>AAObject object</returns> 
        private AAObject GetAvatarObject()
        {
            AAObject aaObject = new AAObject();
            string strNewUniqueID = string.Empty;
            if (playCommand.CommandSource == SMARTRecorderBase.CommandSourceType.LocalAvatar)
            {
                AvatarAccessBridge aab = new AvatarAccessBridge(CmdTask.MyTask.LocalAvatar);
                aaObject = aab.GetAAObjectFromObjectID(playCommand.AvatarId, playCommand.ObjectId);
                strNewUniqueID = aab.GetAvatarUniqueIDFromID(playCommand.AvatarId);
                // The avatar's object image becomes the step's image, which image play can use.
                playCommand.ImageFile = (Bitmap)aab.GetObjectImageFromObjectID(playCommand.AvatarId, playCommand.ObjectId);
            }
            else if (playCommand.CommandSource == SMARTRecorderBase.CommandSourceType.GlobalAvatar)
            {
                AvatarFile avatarFile = new AvatarFile(Routines.GetGlobalAvatarFilePath());
                AvatarAccessBridge avatarAccessBridge = new AvatarAccessBridge(avatarFile);
                aaObject = avatarAccessBridge.GetAAObjectFromObjectID(playCommand.AvatarId, playCommand.ObjectId);
                strNewUniqueID = avatarAccessBridge.GetAvatarUniqueIDFromID(playCommand.AvatarId);
                playCommand.ImageFile = (Bitmap)avatarAccessBridge.GetObjectImageFromObjectID(playCommand.AvatarId, playCommand.ObjectId);
                avatarFile.Close();
            }

            playCommand.AASmartObject.Technology = aaObject.Technology.techType;
            playCommand.AASmartObject.Platform = aaObject.Technology.platformType.ToString();

            // A null UpdateId is replaced by an empty string so the Equals calls below cannot fail
            // on it. An empty ID then matches only an empty avatar unique ID.
            if (playCommand.UpdateId == null)
            {
                playCommand.UpdateId = String.Empty;
            }
            if (useObjectProperties == false && playCommand.UpdateId.Equals(strNewUniqueID))
            {
                UpdateObjectProperties(ref aaObject);
            }
            else if (!playCommand.UpdateId.Equals(strNewUniqueID))
            {
                // With a mismatched ID, the avatar object is returned as read, and
                // PlaySmartCommand later places the mouse from its click offset and position.
                useCoordinates = true;
                CmdTask.Warning = PayloadLoader.LoadConfigString(28982);
                CmdTask.TotalWarning++;
            }
            return aaObject;
        }

        /// <summary>
        /// Builds the search criteria from the checked properties of the SMART object
        /// </summary>
        /// <param name="smartInfo">SMART Info object</param>
        private void UpdateSearchCriteria(SMARTInfo smartInfo)
        {
            searchCriteria.bAuto = false;
            searchCriteria.MatchProperties = new List<object>();
            foreach (AAPropertyInfo property in smartInfo.AttributeInformation)
            {
                if (property.IsChecked)
                {
                    searchCriteria.MatchProperties.Add((AAOABObjectPropertyName)StringEnum.GetEnumByStringvalue(property.PropertyName, typeof(AAOABObjectPropertyName)));
                }
            }

            foreach (AAPropertyInfo property in smartInfo.PropertyInformation)
            {
                if (property.IsChecked)
                {
                    try
                    {
                        searchCriteria.MatchProperties.Add((AAOABObjectPropertyName)StringEnum.GetEnumByStringvalue(property.PropertyName.Replace(PayloadLoader.LoadConfigString(29100), PayloadLoader.LoadConfigString(29110)), typeof(AAOABObjectPropertyName)));
                    }
                    catch
                    { searchCriteria.MatchProperties.Add(property.PropertyName); }
                }
            }

            foreach (AAPropertyInfo property in smartInfo.ExtraItemProperty)
            {
                if (property.IsChecked)
                {
                    try
                    {
                        searchCriteria.MatchProperties.Add((AAOABObjectPropertyName)StringEnum.GetEnumByStringvalue(property.PropertyName, typeof(AAOABObjectPropertyName)));
                    }
                    catch
                    { }
                }
            }
            // Example: no checked property in any of the three lists leaves the count at 0, so a
            // new AAOABSearchCriteria is used and its defaults, not bAuto false, apply.
            if (searchCriteria.MatchProperties.Count <= 0)
            {
                searchCriteria = new AAOABSearchCriteria();
            }
        }


        /// <summary>
        /// Update the Aaobject properties using the property details table
        /// </summary>
        /// <param name="aaObj">AAObject</param>
        private void UpdateObjectProperties(ref AAObject aaObj)
        {
            string propertyValue = string.Empty;
            DataTable MyTable = playCommand.GetPropertyDetails();
            DataRow[] myrows = MyTable.Select(PayloadLoader.LoadConfigString(29124) + true);
            foreach (DataRow row in myrows)
            {
                propertyValue = GetVariableValue(row[2].ToString());
                string propertyName = row[1].ToString();
                if (propertyName == PayloadLoader.LoadConfigString(29242) ||
                    propertyName == PayloadLoader.LoadConfigString(29392) ||
                    propertyName == PayloadLoader.LoadConfigString(29414))
                {
                    // Rows with these three names are skipped and never change the object.
                    continue;
                }
                if (propertyName == PayloadLoader.LoadConfigString(29160))
                {
                    aaObj.Name = propertyValue;
                }
                else if (propertyName == PayloadLoader.LoadConfigString(29172))
                {
                    aaObj.Value = propertyValue;
                }
                else if (propertyName == PayloadLoader.LoadConfigString(29186))
                {
                    aaObj.Class = propertyValue;
                }
                else if (propertyName == PayloadLoader.LoadConfigString(29200))
                {
                    aaObj.Parent = propertyValue;
                }
                else if (propertyName == PayloadLoader.LoadConfigString(29216))
                {
                    aaObj.WindowTitle = propertyValue;
                }
                else if (propertyName == PayloadLoader.LoadConfigString(29254))
                {
                    // Numeric fields pass through Convert.ToInt16. A value outside -32768 to
                    // 32767, or one that is not a number, throws here and ends the update.
                    aaObj.Index = (int)Convert.ToInt16(propertyValue);
                }
                else if (propertyName == PayloadLoader.LoadConfigString(29268))
                {
                    aaObj.Left = (int)Convert.ToInt16(propertyValue);
                }
                else if (propertyName == PayloadLoader.LoadConfigString(29280))
                {
                    aaObj.Top = (int)Convert.ToInt16(propertyValue);
                }
                else if (propertyName == PayloadLoader.LoadConfigString(29290))
                {
                    aaObj.Width = (int)Convert.ToInt16(propertyValue);
                }
                else if (propertyName == PayloadLoader.LoadConfigString(29304))
                {
                    aaObj.Height = (int)Convert.ToInt16(propertyValue);
                }
                else if (propertyName == PayloadLoader.LoadConfigString(29320))
                {
                    aaObj.Description = propertyValue;
                }
                else if (propertyName == PayloadLoader.LoadConfigString(29346))
                {
                    aaObj.States = propertyValue;
                }
                else if (propertyName == PayloadLoader.LoadConfigString(29362))
                {
                    aaObj.DefaultAction = propertyValue;
                }
                else
                {
                    UpdateProperty(row, ref aaObj);
                }
            }
            UpdateClickXY(ref aaObj);
        }

        /// <summary>
        /// Update click X and Y 
        /// </summary>
        /// <param name="aaObj">AAObject object</param>
        /// <returns>Returns nothing</returns>        
        private void UpdateClickXY(ref AAObject aaObj)
        {
            try
            {
                aaObj.ClickX = Convert.ToInt32(playCommand.GetPropertyValue(StringEnum.GetStringValue(AAOABObjectPropertyName.ClickX)));
                aaObj.ClickY = Convert.ToInt32(playCommand.GetPropertyValue(StringEnum.GetStringValue(AAOABObjectPropertyName.ClickY)));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Updates a property of the Aaobject from a property row
        /// </summary>
        /// <param name="row">Row of the property details table</param>
        /// <param name="aaObj">AAObject object</param>
        /// <returns>Returns nothing</returns>   
        private void UpdateProperty(DataRow row, ref AAObject aaObj)
        {
            String PropertyName;
            try
            {
                PropertyName = Convert.ToString(StringEnum.GetEnumByStringvalue(row[1].ToString(), typeof(AAOABObjectPropertyName)));
            }
            catch
            {
                PropertyName = row[1].ToString();
            }
            String PropertyValue = GetVariableValue(row[2].ToString());
            List<AAOABObjectProperty> props = aaObj.Properties;
            foreach (AAOABObjectProperty property in props)
            {
                if (PropertyName.Equals(property.Name))
                {
                    property.Value = PropertyValue;
                }
            }
            aaObj.Properties = props;
        }

        /// <summary>
        /// Replaces variables in the property values with their values
        /// </summary>
        /// <param name="smartInfo">SMART Info object</param>
        private void ResolveVariables(SMARTInfo smartInfo)
        {
            if (smartInfo != null)
            {
                foreach (AAPropertyInfo pInfo in smartInfo.PropertyInformation)
                {
                    pInfo.PropertyValue = GetVariableValue(pInfo.PropertyValue);
                }
                foreach (AAPropertyInfo pInfo in smartInfo.AttributeInformation)
                {
                    pInfo.PropertyValue = GetVariableValue(pInfo.PropertyValue);
                }
            }
        }

        /// <summary>
        /// Search the object based on specified search parameters
        /// </summary>
        /// <param name="technologyObj">AAOABTechnology object</param>
        /// <param name="aaObj">AAObject object</param>
        /// <returns>AAObjectNode object</returns>  
        private AAObjectNode SearchObject(AAOABTechnology technologyObj, AAObject aaObj)
        {
            int dwStartTime = Environment.TickCount;
            AAOABSearch oabSearch = new AAOABSearch(technologyObj);
            AAObjectNode objSearched = null;
            if (technologyObj.techType == AAOABTechnologyType.Java)
            {
                oabSearch.IsJava64BitFlag = Automation.Common.JavaAPI.IsJava64BitFlag;

            }
            oabSearch.IsObjectProperties = useObjectProperties;
            oabSearch.objectMapperFile = GetObjectMapperPath();
            oabSearch.JavaScriptFile = Application.StartupPath;
            // Wait passes through Convert.ToInt16, so it must be a whole number within Int16
            // range, or the search throws.
            oabSearch.Executewait = Convert.ToInt16(playCommand.Wait);// the execute wait time

            // Search the object until the first found object or session timeout is reached
            do
            {
                objSearched = oabSearch.SearchObject(targetWindowHandle, aaObj, searchCriteria);

                if (objSearched == null)
                {
                    // Example: a window at X 100, object Left 20 and ClickX 5 move the cursor to
                    // screen X 125. The search is then retried once with the cursor over the
                    // recorded click point.
                    Rectangle WindowRect = NativeMethods.GetWindowRectangle(targetWindowHandle);
                    Cursor.Position = new Point(aaObj.ClickX + aaObj.Left + WindowRect.X, aaObj.ClickY + aaObj.Top + WindowRect.Y);
                    objSearched = oabSearch.SearchObject(targetWindowHandle, aaObj, searchCriteria);
                }

                // Transition recovery is enabled only when the configured value, after trimming,
                // is exactly "true"; the comparison is case-sensitive.
                string appTR = Automation.Common.Configuration.ProductConfiguration.GetValue(Automation.Common.Configuration.ProductComponents.PLAYER, "Application", "ApplicationTransitionRecovery", "false");
                if (appTR.Trim().Equals("true"))
                {
                    // If the object is not found with just the window handle of the avatar, all the windows for that avatar
                    // are found through the window indicator and searched.
                    List<IntPtr> allslHndls = new List<IntPtr>();
                    GetMultipleWindow(playCommand.WndInd, out allslHndls);
                    // Only runs when the indicator matches more than one window. Each listed
                    // window is passed to eF23IxdaZ, but a window is searched only while nothing
                    // has been found yet.
                    if (allslHndls != null && allslHndls.Count > 1)
                    {
                        foreach (IntPtr MulHandle in allslHndls)
                        {
                            AvatarRuns.WindowActivator windowActivator = new AvatarRuns.WindowActivator();
                            windowActivator.eF23IxdaZ(MulHandle);
                            if (objSearched == null)
                            {
                                oabSearch.Executewait = Convert.ToInt16(playCommand.Wait);
                                objSearched = oabSearch.SearchObject(MulHandle, aaObj, searchCriteria);
                            }
                        }
                    }
                    // Parks the cursor 10 pixels inside the target window's top-left corner and
                    // pauses 100 ms before the next try.
                    Rectangle title = NativeMethods.GetWindowRectangle(targetWindowHandle);
                    NativeMethods.SetCursorPos(title.Left + 10, title.Top + 10);
                    System.Threading.Thread.Sleep(100);
                }
            }
            while (objSearched == null && (Environment.TickCount - dwStartTime) / 1000 < Convert.ToInt16(playCommand.Wait));

            if (objSearched == null)
            {
                return null;
            }
            else
            {
                if (searchCriteria.MatchProperties.Contains(AAOABObjectPropertyName.TypeMode) || searchCriteria.MatchProperties.Contains(AAOABObjectPropertyName.UValue))
                {
                    DataTable propertyDetailDataTable = playCommand.GetPropertyDetails();

                    // Without a property table, the found object is accepted as it is.
                    if (propertyDetailDataTable == null)
                    {
                        return objSearched;
                    }
                    DataRow[] dataRowsFilteredByCheckpointState = propertyDetailDataTable.Select(SMARTRecorderBase.TableColumn.CheckedStatus + PayloadLoader.LoadConfigString(29514) + true + PayloadLoader.LoadConfigString(29524));

                    AAObject matchedAAobj = new AAObject();
                    AAOABExecutor fetchExecutor = new AAOABExecutor();
                    // Reads the found object's live properties. No object from that read means the
                    // match cannot be made, so null is returned.
                    AAOABResult oabResult = fetchExecutor.Execute(objSearched, AAOABObjectAction.FetchProperties, String.Empty, String.Empty);
                    matchedAAobj = oabResult.GetAAObject();

                    if (matchedAAobj == null)
                    {
                        return null;
                    }

                    bool matchFlag = true;
                    int index = -1;
                    foreach (DataRow dr in dataRowsFilteredByCheckpointState)
                    {
                        string propertyName = dr[1].ToString();
                        if (propertyName == PayloadLoader.LoadConfigString(29754))
                        {
                            matchFlag = matchFlag && matchedAAobj.Name.Equals(dr[2].ToString());
                        }
                        else if (propertyName == PayloadLoader.LoadConfigString(29776))
                        {
                            matchFlag = matchFlag && matchedAAobj.Value.Equals(dr[2].ToString());
                        }
                        else if (propertyName == PayloadLoader.LoadConfigString(29800))
                        {
                            // The property is found with List.IndexOf, so the match depends on how
                            // AAOABObjectProperty defines Equals. A missing property skips the row
                            // instead of failing the match.
                            index = matchedAAobj.Properties.IndexOf(new AAOABObjectProperty(PayloadLoader.LoadConfigString(29854), string.Empty));
                            if (index < 0)
                            {
                                continue;
                            }
                            matchFlag = matchFlag && matchedAAobj.Properties[index].Value.Equals(dr[2].ToString());
                        }
                        else if (propertyName == PayloadLoader.LoadConfigString(29828))
                        {
                            index = matchedAAobj.Properties.IndexOf(new AAOABObjectProperty(PayloadLoader.LoadConfigString(29872), string.Empty));
                            if (index >= 0)
                            {
                                matchFlag = matchFlag && matchedAAobj.Properties[index].Value.Equals(dr[2].ToString());
                            }
                        }
                    }
                    // Name and Value comparisons use string.Equals, which is case-sensitive and
                    // does not trim, so any single difference returns null.
                    if (matchFlag)
                    {
                        return objSearched;
                    }
                    else
                    {
                        return null;
                    }
                }
                return objSearched;
            }
        }

        /// <summary>
        /// Sets the hint for an object that was not found, depending on the technology
        /// and the properties used for the search, and returns the error message
        /// </summary>
        /// <param name="technologyObj">Technology of the object</param>
        /// <param name="aaObj">Object that was searched</param>
        /// <returns>Error Message</returns>
        private String GetObjectNotFoundMessage(AAOABTechnology technologyObj, AAObject aaObj)
        {
            string resultErrorMessage,
                genericMessage,
                webGenericMessage,
                propertyValueErrorMessage,
                objectMatchErrorMessage,
                propertyTypeErrorMessage,
                clickCoordinatesMessage,
                indexMessage,
                defaultNameMessage,
                silverlightMessage,
                oaFlashMessage,
                flashMessage,
                javaMessage,
                webMessage;
            smartTip = String.Empty;
            genericMessage = PayloadLoader.LoadConfigString(29888);
            webGenericMessage = PayloadLoader.LoadConfigString(30218);
            propertyValueErrorMessage = PayloadLoader.LoadConfigString(30570);
            objectMatchErrorMessage = PayloadLoader.LoadConfigString(30836);
            propertyTypeErrorMessage = PayloadLoader.LoadConfigString(31188);
            clickCoordinatesMessage = PayloadLoader.LoadConfigString(31408);
            indexMessage = PayloadLoader.LoadConfigString(31516);
            defaultNameMessage = PayloadLoader.LoadConfigString(31592);
            silverlightMessage = PayloadLoader.LoadConfigString(31710);
            oaFlashMessage = PayloadLoader.LoadConfigString(31790);
            flashMessage = PayloadLoader.LoadConfigString(31872);
            javaMessage = PayloadLoader.LoadConfigString(31972);
            webMessage = PayloadLoader.LoadConfigString(32072);
            resultErrorMessage = GetNoObjectFoundMessage(aaObj);
            switch (technologyObj.techType)
            {
                case AAOABTechnologyType.Win32:
                    // Win32: using any of Label, Id, Content, Y or X gives the property value tip
                    // about click coordinates. Otherwise the object match tip points to Index, or
                    // to DefaultName when the object has a DefaultName property.
                    if (searchCriteria.MatchProperties.Contains(AAOABObjectPropertyName.Label) ||
                        searchCriteria.MatchProperties.Contains(AAOABObjectPropertyName.Id) ||
                        searchCriteria.MatchProperties.Contains(AAOABObjectPropertyName.Content) ||
                        searchCriteria.MatchProperties.Contains(AAOABObjectPropertyName.Y) ||
                        searchCriteria.MatchProperties.Contains(AAOABObjectPropertyName.X))
                    {
                        smartTip = genericMessage + PayloadLoader.LoadConfigString(32184) + String.Format(propertyValueErrorMessage, clickCoordinatesMessage);
                    }
                    else if (!searchCriteria.MatchProperties.Contains(AAOABObjectPropertyName.Value) ||
                        !searchCriteria.MatchProperties.Contains(AAOABObjectPropertyName.Class) ||
                        !searchCriteria.MatchProperties.Contains(AAOABObjectPropertyName.Type) ||
                        !searchCriteria.MatchProperties.Contains(AAOABObjectPropertyName.Index))
                    {
                        if (!aaObj.Properties.Contains(new AAOABObjectProperty(AAOABObjectPropertyName.DefaultName.ToString(), "")))
                        {
                            smartTip = objectMatchErrorMessage + PayloadLoader.LoadConfigString(32190) + String.Format(propertyTypeErrorMessage, indexMessage);
                        }
                        else
                        {
                            smartTip = objectMatchErrorMessage + PayloadLoader.LoadConfigString(32196) + String.Format(propertyTypeErrorMessage, defaultNameMessage);
                        }
                    }
                    else
                    {
                        smartTip = genericMessage;
                    }
                    break;
                case AAOABTechnologyType.Web:
                    // Web: a HasOwnBrowser or Content property that the object has but the search
                    // did not use, or an unused X or Y that has a value, gives the web property
                    // tip. Otherwise the web generic tip is used.
                    if ((!searchCriteria.MatchProperties.Contains(AAOABObjectPropertyName.HasOwnBrowser) && aaObj.Properties.Contains(new AAOABObjectProperty(AAOABObjectPropertyName.HasOwnBrowser.ToString(), ""))) ||
                        (!searchCriteria.MatchProperties.Contains(AAOABObjectPropertyName.Content) && aaObj.Properties.Contains(new AAOABObjectProperty(AAOABObjectPropertyName.Content.ToString(), ""))) ||
                        IsUnusedProperty(AAOABObjectPropertyName.X, aaObj) ||
                        IsUnusedProperty(AAOABObjectPropertyName.Y, aaObj))
                    {
                        smartTip = objectMatchErrorMessage + PayloadLoader.LoadConfigString(32202) + String.Format(propertyTypeErrorMessage, webMessage);
                    }
                    else
                    {
                        smartTip = webGenericMessage + PayloadLoader.LoadConfigString(32208) + String.Format(propertyValueErrorMessage, clickCoordinatesMessage);
                    }
                    break;
                case AAOABTechnologyType.Silverlight:
                    if (!searchCriteria.MatchProperties.Contains(AAOABObjectPropertyName.Value) ||
                        !searchCriteria.MatchProperties.Contains(AAOABObjectPropertyName.Class) ||
                        !searchCriteria.MatchProperties.Contains(AAOABObjectPropertyName.Type) ||
                        !searchCriteria.MatchProperties.Contains(PayloadLoader.LoadConfigString(32214)))
                    {
                        smartTip = objectMatchErrorMessage + PayloadLoader.LoadConfigString(32232) + String.Format(propertyTypeErrorMessage, silverlightMessage);
                    }
                    else
                    {
                        smartTip = genericMessage;
                    }
                    break;
                case AAOABTechnologyType.OAFlash:
                    if (!searchCriteria.MatchProperties.Contains(AAOABObjectPropertyName.Value) ||
                        !searchCriteria.MatchProperties.Contains(AAOABObjectPropertyName.Class) ||
                        !searchCriteria.MatchProperties.Contains(AAOABObjectPropertyName.Name) ||
                        !searchCriteria.MatchProperties.Contains(AAOABObjectPropertyName.Type))
                    {
                        smartTip = objectMatchErrorMessage + PayloadLoader.LoadConfigString(32238) + String.Format(propertyTypeErrorMessage, oaFlashMessage);
                    }
                    else
                    {
                        smartTip = genericMessage;
                    }
                    break;
                case AAOABTechnologyType.Flash:
                    if (!searchCriteria.MatchProperties.Contains(AAOABObjectPropertyName.Value) ||
                        !searchCriteria.MatchProperties.Contains(AAOABObjectPropertyName.Class) ||
                        !searchCriteria.MatchProperties.Contains(AAOABObjectPropertyName.Name) ||
                        !searchCriteria.MatchProperties.Contains(AAOABObjectPropertyName.Type) ||
                        !searchCriteria.MatchProperties.Contains(AAOABObjectPropertyName.Index))
                    {
                        smartTip = objectMatchErrorMessage + PayloadLoader.LoadConfigString(32244) + String.Format(propertyTypeErrorMessage, flashMessage);
                    }
                    else
                    {
                        smartTip = genericMessage;
                    }
                    break;
                case AAOABTechnologyType.Java:
                    if (!searchCriteria.MatchProperties.Contains(AAOABObjectPropertyName.Value) ||
                        !searchCriteria.MatchProperties.Contains(AAOABObjectPropertyName.Class) ||
                        !searchCriteria.MatchProperties.Contains(AAOABObjectPropertyName.Name) ||
                        !searchCriteria.MatchProperties.Contains(AAOABObjectPropertyName.Type) ||
                        !searchCriteria.MatchProperties.Contains(AAOABObjectPropertyName.Index))
                    {
                        smartTip = objectMatchErrorMessage + PayloadLoader.LoadConfigString(32250) + String.Format(propertyTypeErrorMessage, javaMessage);
                    }
                    else
                    {
                        smartTip = genericMessage;
                    }
                    break;
                // Technologies without a case get only the generic tip.
                default:
                    smartTip = genericMessage;
                    break;
            }

            return resultErrorMessage;
        }
        /// <summary>
        /// Checks whether a property was not used for the search although the object has a value for it
        /// </summary>
        private bool IsUnusedProperty(AAOABObjectPropertyName pName, AAObject aaObj)
        {
            return (!searchCriteria.MatchProperties.Contains(pName) &&
                                    aaObj.Properties.Contains(new AAOABObjectProperty(pName.ToString(), "")) &&
                                    !string.IsNullOrEmpty(aaObj.GetProperty(pName)));
        }

        /// <summary>
        /// Builds the message for an object that could not be found
        /// </summary>
        /// <returns>Error Message</returns>
        private String GetNoObjectFoundMessage(AAObject aaobj)
        {
            String genericMessage = PayloadLoader.LoadConfigString(32256);
            string messageDescription = string.Empty;
            try
            {
                if (String.IsNullOrEmpty(aaobj.Name.Replace(PayloadLoader.LoadConfigString(32364), "")))
                {
                    messageDescription = objectType;
                }
                else
                {
                    messageDescription = PayloadLoader.LoadConfigString(32370) + aaobj.Name.Replace(PayloadLoader.LoadConfigString(32376), "") + PayloadLoader.LoadConfigString(32382) + objectType;
                }
            }
            catch
            {
                messageDescription = PayloadLoader.LoadConfigString(32390);
            }
            return String.Format(genericMessage, messageDescription);
        }

        /// <summary>
        /// Prepare the input values of the selected action
        /// </summary>
        private void PrepareActionValues(ref string str1, ref string str2, AAObject aaObj)
        {
            str1 = string.Empty;
            str2 = string.Empty;
            AAOABObjectAction selectedAction = (AAOABObjectAction)Enum.Parse(typeof(AAOABObjectAction), selectedActionName);
            switch (selectedAction)
            {
                case AAOABObjectAction.SelectAll:
                case AAOABObjectAction.DeSelectAll:
                case AAOABObjectAction.UnCheck:
                case AAOABObjectAction.Uncheckbox:
                case AAOABObjectAction.UnSelectCombo:
                case AAOABObjectAction.GetChildItemText:
                case AAOABObjectAction.GetChildItemName:
                case AAOABObjectAction.UnExpandTreeItem:
                case AAOABObjectAction.UnSelectTreeItem:
                case AAOABObjectAction.UnSelectList:
                case AAOABObjectAction.UnSelectListItem:
                case AAOABObjectAction.UnSelectCalendar:
                case AAOABObjectAction.FetchProperties:
                    break;
                case AAOABObjectAction.MouseHvr:
                case AAOABObjectAction.MouseMove:
                    str1 = GetVariableValue(playCommand.TextValue);
                    str2 = GetVariableValue(playCommand.Delay);
                    // Hover and move on Win32 or Flash objects in IE get a configured default
                    // delay when the delay is empty or equals one configured value.
                    if ((aaObj.Technology.techType == AAOABTechnologyType.Win32 || aaObj.Technology.techType == AAOABTechnologyType.Flash) && aaObj.Technology.applicationType == AAOABApplicationType.IE && (string.IsNullOrEmpty(str2) || str2 == PayloadLoader.LoadConfigString(32406)))
                    {
                        str2 = PayloadLoader.LoadConfigString(32412);
                        break;
                    }
                    break;
                case AAOABObjectAction.Type:
                    str1 = GetVariableValue(playCommand.TextValue);
                    // Type: for objects other than GenericObject, WPFSltextbox, WPFTextbox and
                    // Word, the text is passed as resolved and str2 stays empty. For those four,
                    // leading white space is trimmed, because TrimStart with an empty array trims
                    // white space, and the last TypeMode extra item gives str2.
                    if (!objectType.Equals(AAOABObjectType.GenericObject.ToString()) && !objectType.Equals(AAOABObjectType.WPFSltextbox.ToString()) && !objectType.Equals(AAOABObjectType.WPFTextbox.ToString()) && !objectType.Equals(AAOABObjectType.Word.ToString()))
                    {
                        break;
                    }
                    str1 = str1.TrimStart(new Char[0]);
                    if (playCommand.AASmartObject.SmartObject.ExtraItemProperty.Count <= 0)
                    {
                        break;
                    }
                    foreach (AAPropertyInfo propertyInfo in playCommand.AASmartObject.SmartObject.ExtraItemProperty)
                    {
                        if (propertyInfo.PropertyName == StringEnum.GetStringValue(AAOABObjectPropertyName.TypeMode))
                        {
                            str2 = GetVariableValue(propertyInfo.PropertyValue);
                        }
                    }
                    break;
                case AAOABObjectAction.SelectCombo:
                    str1 = GetVariableValue(playCommand.Index);
                    break;
                case AAOABObjectAction.SelectCell:
                    str1 = GetVariableValue(playCommand.TextValue);
                    // Row and column are joined by a configured separator. ValidateRowColumn later
                    // splits this value on commas and needs two integers, for example "2,3".
                    str2 = GetVariableValue(playCommand.Row) + PayloadLoader.LoadConfigString(32422) + GetVariableValue(playCommand.Column);
                    break;
                case AAOABObjectAction.SelectCellItem:
                    str2 = GetVariableValue(playCommand.Row) + PayloadLoader.LoadConfigString(32428) + GetVariableValue(playCommand.Column);
                    break;
                case AAOABObjectAction.SelectChildItem:
                    str1 = GetVariableValue(playCommand.TextValue);
                    break;
                case AAOABObjectAction.GetChildItemCount:
                    str1 = GetVariableValue(playCommand.TextValue);
                    str2 = GetVariableValue(playCommand.FindText);
                    break;
                case AAOABObjectAction.GetObjectMap:
                    str1 = GetVariableValue(playCommand.CsvPath);
                    break;
                case AAOABObjectAction.GetPropertyValue:
                    // GetPropertyValue: WPFSltextbox and GenericObject take the raw TypeMode extra
                    // item value. WPFTextbox and Word take the raw Value attribute. Neither value
                    // is resolved for variables, and other types leave str1 empty.
                    if (objectType.Equals(AAOABObjectType.WPFSltextbox.ToString()) || objectType.Equals(AAOABObjectType.GenericObject.ToString()))
                    {
                        if (playCommand.AASmartObject.SmartObject.ExtraItemProperty.Count <= 0)
                        {
                            break;
                        }
                        foreach (AAPropertyInfo propertyInfo in playCommand.AASmartObject.SmartObject.ExtraItemProperty)
                        {
                            if (propertyInfo.PropertyName == StringEnum.GetStringValue(AAOABObjectPropertyName.TypeMode))
                            {
                                str1 = propertyInfo.PropertyValue;
                            }
                        }
                        break;
                    }
                    else
                    {
                        if (!objectType.Equals(AAOABObjectType.WPFTextbox.ToString()) && !objectType.Equals(AAOABObjectType.GenericObject.ToString()) && !objectType.Equals(AAOABObjectType.Word.ToString()) || playCommand.AASmartObject.SmartObject.AttributeInformation.Count <= 0)
                        {
                            break;
                        }
                        foreach (AAPropertyInfo propertyInfo in playCommand.AASmartObject.SmartObject.AttributeInformation)
                        {
                            if (propertyInfo.PropertyName == StringEnum.GetStringValue(AAOABObjectPropertyName.Value))
                            {
                                str1 = propertyInfo.PropertyValue;
                            }
                        }
                        break;
                    }
                // List selection takes the last TypeMode extra item value as it is stored, without
                // resolving variables.
                case AAOABObjectAction.SelectList:
                case AAOABObjectAction.SelectListItem:
                    if (playCommand.AASmartObject.SmartObject.ExtraItemProperty.Count <= 0)
                    {
                        break;
                    }
                    foreach (AAPropertyInfo propertyInfo in playCommand.AASmartObject.SmartObject.ExtraItemProperty)
                    {
                        if (propertyInfo.PropertyName == StringEnum.GetStringValue(AAOABObjectPropertyName.TypeMode))
                        {
                            str1 = propertyInfo.PropertyValue;
                        }
                    }
                    break;
                case AAOABObjectAction.GetProperty:

                    var pName = GetVariableValue(playCommand.PropertyName);

                    try
                    {
                        // The property name is passed in its enum form when it maps to one.
                        // Otherwise the resolved name is passed as it is.
                        str1 = Convert.ToString(StringEnum.GetEnumByStringvalue(pName, typeof(AAOABObjectPropertyName)));
                        if (string.IsNullOrEmpty(str1))
                        {
                            str1 = pName;
                        }
                    }
                    catch
                    {
                        str1 = pName;
                    }
                    break;
                case AAOABObjectAction.SelectDate:
                case AAOABObjectAction.SelectMonth:
                case AAOABObjectAction.SelectYear:
                    str1 = GetVariableValue(playCommand.PropertyValue);
                    break;
                case AAOABObjectAction.SelectCalendar:
                    str1 = GetVariableValue(playCommand.FromDate);
                    str2 = GetVariableValue(playCommand.ToDate);
                    break;
                case AAOABObjectAction.SelectDateRange:
                    str1 = GetVariableValue(playCommand.PropertyValue);
                    break;
            }
        }

        /// <summary>
        /// Writes the object map table to a CSV file
        /// </summary>
        /// <param name="ao">Result that holds the object map table</param>
        /// <param name="fileName">Path of the CSV file</param>
        private void WriteObjectMap(AAOABResult ao, string fileName)
        {
            StringBuilder sbData = new StringBuilder();
            DataTable dataTable = ao.GetTable();
            if (dataTable != null)
            {
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    if (i > 0)
                    {
                        sbData.Append(PayloadLoader.LoadConfigString(32434));
                    }
                    for (int j = 0; j < dataTable.Columns.Count; j++)
                    {
                        if (j > 0)
                        {
                            sbData.Append(PayloadLoader.LoadConfigString(32440));
                        }
                        sbData.Append(PayloadLoader.LoadConfigString(32446) + dataTable.Rows[i].ItemArray[j].ToString() + PayloadLoader.LoadConfigString(32452));
                    }
                }
            }
            TextWriter tw = null;
            try
            {
                tw = new StreamWriter(fileName, true, Encoding.UTF8);
                tw.WriteLine(sbData.ToString());
            }
            catch (UnauthorizedAccessException)
            {
                errorMessage = PayloadLoader.LoadConfigString(32458) + fileName + PayloadLoader.LoadConfigString(32538) + Environment.NewLine + PayloadLoader.LoadConfigString(32608);
            }
            catch (IOException)
            {
                errorMessage = PayloadLoader.LoadConfigString(32744) + fileName + PayloadLoader.LoadConfigString(32820);
            }
            finally
            {
                if (tw != null)
                {
                    tw.Close();
                }
            }
        }


        /// <summary>
        /// Ensures that a valid date is entered
        /// currently this function accepts MM/dd/yyyy format date only
        /// </summary>
        /// <param name="dateValue">Constant Date</param>
        /// <returns>boolean returns if date entry is valid</returns>
        private Boolean IsValidDate(string dateValue)
        {
            String[] datePart;
            string dateChkMsg = PayloadLoader.LoadConfigString(33068) + playCommand.SelectedAction.ToString() + PayloadLoader.LoadConfigString(33110);

            if (!string.IsNullOrEmpty(dateValue))
            {
                if (dateValue.Contains('-'))
                {
                    datePart = dateValue.Split('-');
                }
                else if (dateValue.Contains('/'))
                {
                    datePart = dateValue.Split('/');
                }
                else if (dateValue.Contains('.'))
                {
                    datePart = dateValue.Split('.');
                }
                else
                {
                    errorMessage = dateChkMsg + PayloadLoader.LoadConfigString(33134);
                    return false;
                }

                // Example: "2/30/2024" passes these range checks, and only IsParsableDate rejects
                // it because February has no 30th day.
                if (datePart.Count() == 3)
                {
                    try
                    {
                        if (Convert.ToInt32(datePart[0]) <= 0 || datePart[0].ToString().Length > 2 || Convert.ToInt32(datePart[0]) > 12)
                        {
                            errorMessage = dateChkMsg + PayloadLoader.LoadConfigString(33242);
                            return false;
                        }
                        else if (Convert.ToInt32(datePart[1]) <= 0 || datePart[1].ToString().Length > 2 || Convert.ToInt32(datePart[1]) > 31)
                        {
                            errorMessage = dateChkMsg + PayloadLoader.LoadConfigString(33286);
                            return false;
                        }
                        else if (Convert.ToInt32(datePart[2]) <= 0 || datePart[2].ToString().Length > 2 && datePart[2].ToString().Length < 4)
                        {
                            errorMessage = dateChkMsg + PayloadLoader.LoadConfigString(33326);
                            return false;
                        }
                    }
                    catch
                    {
                        errorMessage = dateChkMsg + PayloadLoader.LoadConfigString(33368);
                        return false;
                    }
                }
                else
                {
                    errorMessage = dateChkMsg + PayloadLoader.LoadConfigString(33476);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Ensures that the date entered can be parsed, month first as IsValidDate reads it
        /// </summary>
        /// <param name="dateValue">Constant Date</param>
        /// <returns>boolean returns </returns>
        private Boolean IsParsableDate(string dateValue)
        {
            Boolean isValid = true;
            try
            {
                IFormatProvider culture = new CultureInfo("en-US", false);
                DateTime.ParseExact(dateValue.Trim(), new string[] { "M-d-yyyy", "M/d/yyyy", "M.d.yyyy" }, culture, DateTimeStyles.None);
            }
            catch
            {
                errorMessage = PayloadLoader.LoadConfigString(33634) + playCommand.SelectedAction.ToString() + PayloadLoader.LoadConfigString(33676);
                isValid = false;
            }
            return isValid;
        }

        /// <summary>
        /// Checks the month or year value entered
        /// </summary>
        /// <param name="textValue">value to be checked</param>
        /// <param name="ShowYear">true if the value is a year, false if it is a month</param>
        /// <returns>boolean returns if the value is valid</returns>
        private Boolean IsValidMonthOrYear(string textValue, Boolean ShowYear)
        {
            int month;
            String dateChkMsg = PayloadLoader.LoadConfigString(33726) + playCommand.SelectedAction.ToString() + PayloadLoader.LoadConfigString(33768);
            if (ShowYear)
            {
                if ((string.IsNullOrEmpty(textValue)) || (textValue.Length > 4))
                {
                    errorMessage = dateChkMsg + PayloadLoader.LoadConfigString(33792);
                    return false;
                }
            }
            else if ((string.IsNullOrEmpty(textValue)) || (textValue.Length > 2) || !int.TryParse(textValue, out month) || month < 1 || month > 12)
            {
                errorMessage = dateChkMsg + PayloadLoader.LoadConfigString(33836);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Plays the step by image. It passes the resolved text to the image runner and resolves
        /// Percentage in place. A stop request returns an empty string. When the first run reports
        /// anything, the mouse is moved to MouseX and MouseY offset by the window's top-left
        /// corner, and after 50 ms the runner's result from a second run is returned.
        /// </summary>
        private String PlayImage()
        {
            String strRes = String.Empty;
            ImageRuns.ImageRunner imageRunner = new ImageRuns.ImageRunner(playCommand, targetWindowHandle, CmdTask);
            imageRunner.ebovq4k29 = GetVariableValue(playCommand.TextValue);
            playCommand.Percentage = GetVariableValue(playCommand.Percentage);
            // A value of the step that failed to resolve ends it with that error.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                return errorMessage;
            }

            long Tickcount;
            if (CheckforStopSuspendTask(out Tickcount))
            {
                return strRes;
            }

            strRes = imageRunner.ekAT7pALd();
            if (!string.IsNullOrEmpty(strRes))
            {
                int mouseX = Convert.ToInt32(GetVariableValue(playCommand.MouseX));
                int mouseY = Convert.ToInt32(GetVariableValue(playCommand.MouseY));
                Rectangle windowRect = NativeMethods.GetWindowRectangle(targetWindowHandle);
                // Example: MouseX "30" on a window whose left edge is at 400 moves the mouse to
                // screen X 430.
                mouseX += windowRect.Left;
                mouseY += windowRect.Top;
                MouseKeyboardLibrary.MouseSimulator.MouseMove(mouseX, mouseY);
                Thread.Sleep(50);
                strRes = imageRunner.ekAT7pALd();
            }
            return strRes;
        }

        /// <summary>
        /// Plays the step by coordinates, passing the resolved mouse position and text to the
        /// coordinate runner. MouseX and MouseY must convert to Int32, or the exception reaches
        /// ReadAndPlayCommand. A stop request returns an empty string without running.
        /// </summary>
        private String PlayCoordinate()
        {
            string strRes = String.Empty;
            CoordinateRuns.CoordinateRunner iPlayCoordinate = new CoordinateRuns.CoordinateRunner(playCommand, targetWindowHandle, CmdTask);

            long session_timeout;

            iPlayCoordinate.exUDVWDbc = Convert.ToInt32(GetVariableValue(playCommand.MouseX));
            iPlayCoordinate.e2RAIpCvr = Convert.ToInt32(GetVariableValue(playCommand.MouseY));
            iPlayCoordinate.euOUXWiCm = GetVariableValue(playCommand.TextValue);
            // A value of the step that failed to resolve ends it with that error.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                return errorMessage;
            }

            bool val = CheckforStopSuspendTask(out session_timeout);

            if (val)
            {
                return strRes;
            }

            strRes = iPlayCoordinate.envaCru0T();
            return strRes;
        }
        /// <summary>
        /// Resolves task variables in the text. Errors from the resolver are reported through
        /// errorMessage, which a later resolution that succeeds leaves as it is.
        /// </summary>
        private String GetVariableValue(String text)
        {
            String vText;
            try
            {
                // Exceptions other than ConcreteTaskExecutorCustomException are not caught here
                // and pass to the caller.
                vText = CmdTask.FindVariableValue(text);
            }
            catch (ConcreteTaskExecutorCustomException ex)
            {
                errorMessage = ex.Message;
                return String.Empty;
            }
            return vText;
        }
        /// <summary>
        /// Stores the action's result in the step's variable. Single value actions store GetValue.
        /// List selection on ListView or Table objects stores GetValues. Child item text and name
        /// join the values with a configured separator. GetObjectMap writes the table to the CSV
        /// path, which ValidateCsvPath may already have extended. A null result stores nothing.
        /// </summary>
        private void AssignResult(AAOABResult AOResult)
        {
            if (AOResult != null)
            {
                AAOABObjectAction selectedAction = (AAOABObjectAction)Enum.Parse(typeof(AAOABObjectAction), selectedActionName);
                switch (selectedAction)
                {
                    case AAOABObjectAction.SelectComboText:
                    case AAOABObjectAction.SelectAll:
                    case AAOABObjectAction.DeSelectAll:
                    case AAOABObjectAction.UnCheck:
                    case AAOABObjectAction.Uncheckbox:
                    case AAOABObjectAction.UnSelectCombo:
                    case AAOABObjectAction.GetProperty:
                    case AAOABObjectAction.GetPropertyValue:
                    case AAOABObjectAction.UnExpandTreeItem:
                    case AAOABObjectAction.UnSelectTreeItem:
                    case AAOABObjectAction.SelectCellItem:
                    case AAOABObjectAction.SelectChildItem:
                        CmdTask.SetVariableValue(playCommand.AssignToVariable, AOResult.GetValue());
                        break;
                    case AAOABObjectAction.SelectList:
                    case AAOABObjectAction.SelectListItem:
                        if (objectType.Equals(AAOABObjectType.ListView.ToString()) || objectType.Equals(AAOABObjectType.Table.ToString()))
                        {
                            CmdTask.SetVariableValue(playCommand.AssignToVariable, AOResult.GetValues());
                        }
                        else
                        {
                            CmdTask.SetVariableValue(playCommand.AssignToVariable, AOResult.GetValue());
                        }
                        break;
                    case AAOABObjectAction.GetChildItemText:
                    case AAOABObjectAction.GetChildItemName:
                        CmdTask.SetVariableValue(playCommand.AssignToVariable, string.Join(PayloadLoader.LoadConfigString(33882), AOResult.GetValues().ToArray()));
                        break;
                    case AAOABObjectAction.GetObjectMap:
                        WriteObjectMap(AOResult, GetVariableValue(playCommand.CsvPath));
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Check the validation of the parameters of each action
        /// </summary>
        /// <returns>Returns true or false based on check (and also Success MessageText)</returns>        
        private Boolean ValidateActionParameters()
        {
            Boolean returnVal = false;
            AAOABObjectAction selectedAction = (AAOABObjectAction)Enum.Parse(typeof(AAOABObjectAction), selectedActionName);
            switch (selectedAction)
            {
                case AAOABObjectAction.SelectDateRange:
                    {
                        return (ValidateNumericValue());
                    }
                case AAOABObjectAction.SelectCalendar:
                    {
                        // The second date is checked only when the first passes, so the error
                        // shown belongs to the first bad date.
                        returnVal = (IsValidDate(firstActionValue) && IsParsableDate(firstActionValue));
                        if (returnVal == true)
                        {
                            returnVal = (IsValidDate(secondActionValue) && IsParsableDate(secondActionValue));
                        }
                        return (returnVal);
                    }
                case AAOABObjectAction.SelectDate:
                    {
                        return (IsValidDate(firstActionValue) && IsParsableDate(firstActionValue));
                    }
                case AAOABObjectAction.SelectMonth:
                    {
                        return (IsValidMonthOrYear(firstActionValue, false));
                    }
                case AAOABObjectAction.SelectYear:
                    {
                        return (IsValidMonthOrYear(firstActionValue, true));
                    }
                case AAOABObjectAction.MouseHvr:
                case AAOABObjectAction.MouseMove:
                    {
                        return (ValidateMouseAction());
                    }
                case AAOABObjectAction.SelectCombo:
                    {
                        return (ValidateIndex());
                    }
                case AAOABObjectAction.Type:
                    {
                        return (ValidateText());
                    }
                case AAOABObjectAction.SelectCell:
                    {
                        return (ValidateRowColumn());
                    }
                case AAOABObjectAction.GetChildItemCount:
                    {
                        return (ValidateFindText());
                    }
                case AAOABObjectAction.GetObjectMap:
                    {
                        return (ValidateCsvPath());
                    }
                case AAOABObjectAction.SelectChildItem:
                    {
                        return ((ValidatePropertyValue()) && (ValidateVariable()));
                    }
                case AAOABObjectAction.SelectCellItem:
                    {
                        return ((ValidateCoordinates()) && (ValidateVariable()));
                    }
                case AAOABObjectAction.SelectComboText:
                case AAOABObjectAction.SelectList:
                case AAOABObjectAction.SelectListItem:
                case AAOABObjectAction.UnCheck:
                case AAOABObjectAction.Uncheckbox:
                case AAOABObjectAction.UnSelectCombo:
                case AAOABObjectAction.GetChildItemText:
                case AAOABObjectAction.GetChildItemName:
                case AAOABObjectAction.GetPropertyValue:
                case AAOABObjectAction.UnExpandTreeItem:
                case AAOABObjectAction.UnSelectTreeItem:
                    {
                        return ValidateVariable();
                    }
                default:
                    break;
            }
            return true;
        }
        /// <summary>
        /// SelectDateRange needs an integer: "12" passes, while "1.5" and an empty value fail.
        /// </summary>
        private bool ValidateNumericValue()
        {
            //Method checks value is a number
            int index;
            if (String.IsNullOrEmpty(firstActionValue) || !int.TryParse(firstActionValue, out index))
            {
                errorMessage = PayloadLoader.LoadConfigString(33896) + playCommand.SelectedAction.ToString() + PayloadLoader.LoadConfigString(33938);
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Actions that return a value need a variable to receive it; an empty AssignToVariable
        /// fails.
        /// </summary>
        private bool ValidateVariable()
        {
            if (String.IsNullOrEmpty(playCommand.AssignToVariable))
            {
                errorMessage = PayloadLoader.LoadConfigString(34008);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Expects secondActionValue as two integers separated by a comma, for example "2,3". A
        /// value with no comma has only one part, so reading the second part throws and the catch
        /// message is used. Parts after the second are ignored.
        /// </summary>
        private bool ValidateCoordinates()
        {
            //Method checks X and Y cordinates are filled and contains valid value
            try
            {
                int index;
                if (String.IsNullOrEmpty(secondActionValue))
                {
                    errorMessage = PayloadLoader.LoadConfigString(34090);
                    return false;
                }
                else
                {
                    string[] posArr = secondActionValue.Split(',');
                    if (!int.TryParse(posArr[0], out index) || !int.TryParse(posArr[1], out index))
                    {
                        errorMessage = PayloadLoader.LoadConfigString(34156);
                        return false;
                    }
                    return true;
                }
            }
            catch
            {
                errorMessage = PayloadLoader.LoadConfigString(34222);
                return false;
            }
        }
        /// <summary>
        /// Returns true for any value, so SelectChildItem is gated only by ValidateVariable.
        /// </summary>
        private bool ValidatePropertyValue()
        {
            return true;
        }
        private bool ValidateMouseAction()
        {
            return true;
        }
        /// <summary>
        /// SelectCombo needs an integer index in firstActionValue; an empty or non-numeric value
        /// fails.
        /// </summary>
        private bool ValidateIndex()
        {
            //Method checks node value
            int index;
            if (String.IsNullOrEmpty(firstActionValue) || !int.TryParse(firstActionValue, out index))
            {
                errorMessage = PayloadLoader.LoadConfigString(34288) + playCommand.SelectedAction.ToString() + PayloadLoader.LoadConfigString(34330);
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Type needs non-empty text after the trimming done in PrepareActionValues.
        /// </summary>
        private bool ValidateText()
        {
            //Method checks the value is filled
            if (String.IsNullOrEmpty(firstActionValue))
            {
                errorMessage = PayloadLoader.LoadConfigString(34388);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Same rules as ValidateCoordinates, applied to the row and column value built for
        /// SelectCell.
        /// </summary>
        private bool ValidateRowColumn()
        {
            //Method checks row number are filled and contains valid value
            try
            {
                int index;
                if (String.IsNullOrEmpty(secondActionValue))
                {
                    errorMessage = PayloadLoader.LoadConfigString(34484);
                    return false;
                }
                else
                {
                    string[] posArr = secondActionValue.Split(',');
                    if (!int.TryParse(posArr[0], out index) || !int.TryParse(posArr[1], out index))
                    {
                        errorMessage = PayloadLoader.LoadConfigString(34550);
                        return false;
                    }
                    return true;
                }
            }
            catch
            {
                errorMessage = PayloadLoader.LoadConfigString(34616);
                return false;
            }
        }
        private bool ValidateFindText()
        {
            return true;
        }
        /// <summary>
        /// Check whether the CSV path specified is valid
        /// </summary>
        /// <returns>Returns true or false based on check (and also Success MessageText)</returns>        
        private bool ValidateCsvPath()
        {
            //Method checks file name is filled and contains valid value
            try
            {
                if (String.IsNullOrEmpty(firstActionValue) ||
                    firstActionValue.EndsWith(Path.DirectorySeparatorChar.ToString()) ||
                    !Directory.Exists(Directory.GetParent(firstActionValue).ToString()))
                {
                    errorMessage = PayloadLoader.LoadConfigString(34682);
                    return false;
                }

                if (Path.GetExtension(firstActionValue).ToLower() != PayloadLoader.LoadConfigString(34752))
                {
                    firstActionValue += PayloadLoader.LoadConfigString(34764);
                    playCommand.CsvPath = firstActionValue;
                }

                return true;
            }
            catch
            {
                // A path the path methods cannot read is reported as an invalid path.
                errorMessage = PayloadLoader.LoadConfigString(34682);
            }
            return false;
        }

        /// <summary>
        /// Sets the object's name from the first checked row whose property name matches a
        /// configured string. Values of the rows visited before it are resolved too, and any
        /// exception is ignored.
        /// </summary>
        private void UpdateObjectName(ref AAObject aaObj)
        {
            try
            {
                string propertyValue = string.Empty;
                DataTable MyTable = playCommand.GetPropertyDetails();
                DataRow[] myrows = MyTable.Select(PayloadLoader.LoadConfigString(34776) + true);
                foreach (DataRow row in myrows)
                {
                    propertyValue = GetVariableValue(row[2].ToString());
                    if (row[1].ToString() == PayloadLoader.LoadConfigString(34812))
                    {
                        aaObj.Name = propertyValue;
                        break;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Verifies the checkpoint properties of the object of interest.
        /// </summary>
        /// <param name="aaObj">The object to verify </param>
        /// <returns>Empty if the verification passed, otherwise the error message.</returns>
        private string PlayCheckpoint(AAObject aaObj)
        {
            Thread OAthread;
            long session_timeout;
            DataTable dataTable;
            DataRow[] dataRowsProperty;

            try
            {
                var technologyObj = new AAOABTechnology(playCommand.AASmartObject.Technology.ToString(), playCommand.AASmartObject.Platform);

                AAObjectNode objSearched = null;
                // The technology of the object is supplied only when the object has none, so an
                // existing one is kept.
                if (aaObj.Technology == null)
                {
                    aaObj.Technology = technologyObj;
                }

                #region Fetch the AAObjectNode of the verification object
                //Search the object until the first found object or session timeout is reached
                OAthread = new Thread(() => objSearched = SearchObject(technologyObj, aaObj));
                OAthread.SetApartmentState(ApartmentState.STA);
                OAthread.Start();
                while (OAthread.IsAlive)
                {
                    if (CheckforStopSuspendTask(out session_timeout))
                    {
                        OAthread.Abort();
                        return string.Empty;
                    }
                }

                if (objSearched == null)
                {
                    return GetObjectNotFoundMessage(technologyObj, aaObj);
                }

                dataTable = playCommand.GetPropertyDetails();

                // Only rows marked for checkpoint are compared property by property.
                // VerifyStateProperties then selects its own rows from the whole table.
                dataRowsProperty = dataTable.Select(SMARTRecorderBase.TableColumn.CheckpointStatus + PayloadLoader.LoadConfigString(34824) + true);

                // A fresh result table is created for each checkpoint. Both verifiers add only
                // mismatching rows, so any row in the table fails the checkpoint.
                CreateResultTable();
                VerifyProperties(dataRowsProperty, objSearched);

                VerifyStateProperties(dataTable, objSearched);
                #endregion

                // A value of the step that failed to resolve fails the checkpoint with that error.
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    checkpointPassed = false;
                    return errorMessage;
                }

                if (resultTable.Rows.Count > 0)
                {
                    checkpointPassed = false;
                    return PayloadLoader.LoadConfigString(34834);
                }

                checkpointPassed = true;

                return string.Empty;
            }
            catch (Exception exception)
            {
                // A verification that throws fails the checkpoint with the exception's message.
                checkpointPassed = false;
                return exception.Message;
            }
        }

        /// <summary>
        /// Checks state rows only for Button, Table, ComboBox, Textbox, JavaCombobox and
        /// DojoCombobox objects, against the live properties fetched from the found node. Rows with
        /// two configured names compare the name and the value, and other rows are skipped. An
        /// exception, such as an objectType that does not parse, ends the check quietly. It always
        /// returns an empty string.
        /// </summary>
        private string VerifyStateProperties(DataTable listCriteria, AAObjectNode objectresult)
        {
            try
            {
                DataRow[] stateRows = listCriteria.Select(SMARTRecorderBase.TableColumn.CheckpointStatus.ToString() + PayloadLoader.LoadConfigString(34904) + true + PayloadLoader.LoadConfigString(34914));
                if (stateRows.Length > 0)
                {
                    var aaObject = new AAObject();
                    AAOABObjectType val = (AAOABObjectType)Enum.Parse(typeof(AAOABObjectType), objectType);
                    switch (val)
                    {
                        case AAOABObjectType.Button:
                        case AAOABObjectType.Table:
                        case AAOABObjectType.ComboBox:
                        case AAOABObjectType.Textbox:
                        case AAOABObjectType.JavaCombobox:
                        case AAOABObjectType.DojoCombobox:
                            {
                                AAOABExecutor fetchExecutor = new AAOABExecutor();
                                fetchExecutor.IsJava64BitFlag = Automation.Common.JavaAPI.IsJava64BitFlag;

                                var oabResult = fetchExecutor.Execute(objectresult, AAOABObjectAction.FetchProperties, String.Empty, String.Empty);
                                aaObject = oabResult.GetAAObject();
                                break;
                            }
                        default:
                            return string.Empty;
                    }

                    foreach (DataRow propertyRow in stateRows)
                    {
                        if (aaObject!=null)
                        {
                            var title = propertyRow[1].ToString();

                            if (title == PayloadLoader.LoadConfigString(35032))
                            {
                                AddResultRow(propertyRow, aaObject.Name);
                                continue;
                            }
                            if (title == PayloadLoader.LoadConfigString(35054))
                            {
                                AddResultRow(propertyRow, aaObject.Value);
                                continue;
                            }
                        }
                        else
                        {
                            // With no live object, each selected row is compared with an empty
                            // actual value, so any row with a non-blank expected value is recorded
                            // as a mismatch.
                            AddResultRow(propertyRow, string.Empty);                           
                        }
                    }
                    
                }
                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }


        /// <summary>
        /// Compares the checked properties of the found object with the expected values.
        /// </summary>
        /// <param name="stateRows">It contains the list of properties and assoicated values</param>
        /// <param name="objectresult">Specifies the object node</param>
        /// <returns>conditional value</returns>
        private string VerifyProperties(DataRow[] stateRows, AAObjectNode objectresult)
        {
            try
            {
                string property_Value = string.Empty;
                foreach (System.Data.DataRow row in stateRows)
                {
                    property_Value = GetVariableValue(row[2].ToString());
                    string propertyName = row[1].ToString();
                    if (propertyName == PayloadLoader.LoadConfigString(35314) ||
                        propertyName == PayloadLoader.LoadConfigString(35336))
                    {
                        continue;
                    }
                    if (propertyName == PayloadLoader.LoadConfigString(35078))
                    {
                        AddResultRow(row, objectresult.objNode.Name);
                    }
                    else if (propertyName == PayloadLoader.LoadConfigString(35090))
                    {
                        AddResultRow(row, objectresult.objNode.Value);
                    }
                    else if (propertyName == PayloadLoader.LoadConfigString(35104))
                    {
                        AddResultRow(row, objectresult.objNode.Class);
                    }
                    else if (propertyName == PayloadLoader.LoadConfigString(35118))
                    {
                        AddResultRow(row, objectresult.objNode.Parent);
                    }
                    else if (propertyName == PayloadLoader.LoadConfigString(35134))
                    {
                        AddResultRow(row, objectresult.objNode.WindowTitle);
                    }
                    else if (propertyName == PayloadLoader.LoadConfigString(35162))
                    {
                        AddResultRow(row, objectresult.objNode.Role.ToString());
                    }
                    else if (propertyName == PayloadLoader.LoadConfigString(35174))
                    {
                        // The path is computed only when asked for. A failure here skips the row,
                        // so it cannot fail the checkpoint.
                        AAObjectAccessibility pathAccessibility = new AAObjectAccessibility();
                        try
                        {
                            pathAccessibility.IsJava64BitFlag = Automation.Common.JavaAPI.IsJava64BitFlag;
                            objectresult.objNode.Path = pathAccessibility.GetObjectPath(objectresult);
                            AddResultRow(row, objectresult.objNode.Path.ToString());
                        }
                        catch
                        {
                        }
                    }
                    else if (propertyName == PayloadLoader.LoadConfigString(35186))
                    {
                        AddResultRow(row, objectresult.objNode.Index.ToString());
                    }
                    else if (propertyName == PayloadLoader.LoadConfigString(35200))
                    {
                        AddResultRow(row, objectresult.objNode.Left.ToString());
                    }
                    else if (propertyName == PayloadLoader.LoadConfigString(35212))
                    {
                        AddResultRow(row, objectresult.objNode.Top.ToString());
                    }
                    else if (propertyName == PayloadLoader.LoadConfigString(35222))
                    {
                        AddResultRow(row, objectresult.objNode.Width.ToString());
                    }
                    else if (propertyName == PayloadLoader.LoadConfigString(35236))
                    {
                        AddResultRow(row, objectresult.objNode.Height.ToString());
                    }
                    else if (propertyName == PayloadLoader.LoadConfigString(35252))
                    {
                        AddResultRow(row, objectresult.objNode.Description);
                    }
                    else if (propertyName == PayloadLoader.LoadConfigString(35278))
                    {
                        // States are compared as lists, first with the node's stored states and
                        // then with freshly read states. A row is recorded, with the fresh states,
                        // only when both comparisons fail.
                        if (!ComparePropertyValues(property_Value, objectresult.objNode.States))
                        {
                            AAObjectAccessibility dtstate = new AAObjectAccessibility();
                            dtstate.IsJava64BitFlag = Automation.Common.JavaAPI.IsJava64BitFlag;

                            string getstate = dtstate.GetObjectStates(objectresult, targetWindowHandle);
                            if (!ComparePropertyValues(property_Value, getstate))
                            {
                                AddResultRow(row, getstate);
                            }
                        }
                    }
                    else if (propertyName == PayloadLoader.LoadConfigString(35298))
                    {
                        AddResultRow(row, objectresult.objNode.DefaultAction);
                    }
                    else
                    {
                        VerifyExtraProperty(row, objectresult.objNode.Properties);
                    }
                }
                return String.Empty;
            }
            catch
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// method  compares the properties such as value,names within single string.
        /// </summary>
        /// <param name="a">Expected value</param>
        /// <param name="b">Actual value</param>
        /// <returns>conditional value</returns>
        private bool ComparePropertyValues(string a, string b)
        {
            try
            {
                a = a.ToLower();
                b = b.ToLower();
                if (!string.IsNullOrEmpty(a) && string.IsNullOrEmpty(b))
                {
                    return false;
                }
                if (string.IsNullOrEmpty(a) && !string.IsNullOrEmpty(b))
                {
                    return false;
                }
                if (string.IsNullOrEmpty(a) && string.IsNullOrEmpty(b))
                {
                    return true;
                }
                // remove first and last from first string
                if (a.EndsWith(PayloadLoader.LoadConfigString(35360)))
                {
                    a = a.Remove(a.Length - 1);
                }
                if (a.StartsWith(PayloadLoader.LoadConfigString(35366)))
                {
                    a = a.Remove(0, 1);
                }

                if (b.EndsWith(PayloadLoader.LoadConfigString(35372)))
                {
                    b = b.Remove(b.Length - 1);
                }
                if (b.StartsWith(PayloadLoader.LoadConfigString(35378)))
                {
                    b = b.Remove(0, 1);
                }

                string[] aArray = a.Split(',');
                string[] bArray = b.Split(',');

                bool MatchFlag = false;

                if (aArray.Length != bArray.Length)
                {
                    return false;
                }

                foreach (string AelementTemp in aArray)
                {
                    MatchFlag = false;

                    foreach (string BelementTemp in bArray)
                    {
                        if (AelementTemp.ToLower().Equals(BelementTemp.ToLower()))
                        {
                            MatchFlag = true;
                        }
                    }

                    if (MatchFlag == false)
                    {
                        return false;
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// Uses the row's name in enum form when it maps, otherwise the raw name, and compares only
        /// the first matching property of the node. A property the node does not have adds no row,
        /// so it cannot fail the checkpoint.
        /// </summary>
        private void VerifyExtraProperty(System.Data.DataRow row, System.Collections.Generic.List<Automation.ObjectModel.AAOABObjectProperty> Properties)
        {
            try
            {
                string PropertyName = string.Empty;
                try
                {
                    PropertyName = StringEnum.GetEnumByStringvalue(row[1].ToString(), typeof(AAOABObjectPropertyName)).ToString();
                }
                catch
                {
                    PropertyName = row[1].ToString();
                }

                string PropertyValue = GetVariableValue(row[2].ToString());
                foreach (AAOABObjectProperty property in Properties)
                {
                    if (PropertyName.Equals(property.Name))
                    {
                        AddResultRow(row, property.Value);
                        break;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Create a new table to save the contents.
        /// </summary>
        private void CreateResultTable()
        {
            try
            {
                resultTable = new DataTable();
                resultTable.Columns.Add(((object)TableColumn.Property).ToString());
                resultTable.Columns.Add(((object)TableColumn.Value).ToString());
                resultTable.Columns.Add(((object)TableColumn.ActualValue).ToString());
                resultTable.Columns.Add(((object)TableColumn.PropType).ToString());
            }
            catch
            {
            }
        }

        /// <summary>
        /// Resolves the expected value from column 2 and replaces null values with empty ones. Rows
        /// with one configured property name are always recorded. Any other row is recorded only
        /// when the trimmed expected value and the trimmed actual value differ, comparing
        /// case-sensitively: " OK " and "OK" match, while "ok" and "OK" do not.
        /// </summary>
        private void AddResultRow(DataRow row, string actualValue)
        {
            try
            {
                string title = GetVariableValue(row[2].ToString());
                if (string.IsNullOrEmpty(actualValue))
                {
                    actualValue = string.Empty;
                }
                if (string.IsNullOrEmpty(title))
                {
                    title = string.Empty;
                }
                if (row[1].ToString() == PayloadLoader.LoadConfigString(35384))
                {
                    resultTable.Rows.Add(new object[] { row[1].ToString(), title, actualValue, row[3] });
                }
                else if (!title.Trim().Equals(actualValue.Trim()))
                {
                    resultTable.Rows.Add(new object[] { row[1].ToString(), title, actualValue, row[3] });
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Saves an image of the target window and the step's image under names built from the tick
        /// count and configured suffixes. These are relative paths, so the files go to the
        /// process's current directory.
        /// </summary>
        private void SaveDebugImages()
        {
            Rectangle windowRect = NativeMethods.GetWindowRectangle(targetWindowHandle);
            string error = string.Empty;
            Bitmap bitmap = CommonMethods.GetImageFromHandler(targetWindowHandle, Convert.ToInt32(windowRect.Width), Convert.ToInt32(0), Convert.ToInt32(0), Convert.ToInt32(windowRect.Height), out error, false);
            bitmap.Save(Environment.TickCount + PayloadLoader.LoadConfigString(35400));
            playCommand.ImageFile.Save(Environment.TickCount + PayloadLoader.LoadConfigString(35412));
        }
        /// <summary>
        /// Finds the object's screen position from its node offsets plus the target window's
        /// top-left corner. The click point is the recorded click offset, or the object's centre
        /// when that offset is 0 or less. The opacity is set only when the object's left edge or
        /// click point lies strictly inside the run window horizontally, and its top edge or click
        /// point strictly inside vertically.
        /// </summary>
        private bool SetRunWindowOpacity(AAObjectNode objectNode, string opacity)
        {
            try
            {
                IntPtr runWindow = TA.Player.CommonMethods.GetRunWindowHwnd();
                Rectangle runWindowRect = TA.Player.NativeMethods.GetWindowRectangle(runWindow);
                Rectangle targetRect = TA.Player.NativeMethods.GetWindowRectangle(targetWindowHandle);
                int objectLeft = objectNode.objNode.Left + targetRect.Left;
                int objectTop = objectNode.objNode.Top + targetRect.Top;
                int clickX = objectLeft + ((objectNode.objNode.ClickX <= 0) ? (objectNode.objNode.Width / 2) : objectNode.objNode.ClickX);
                int clickY = objectTop + ((objectNode.objNode.ClickY <= 0) ? (objectNode.objNode.Height / 2) : objectNode.objNode.ClickY);
                // Example: a run window at left 0, width 300, top 0 and height 200, with an object
                // at screen (100,150), passes both tests, so the opacity is changed and true is
                // returned.
                if (((runWindowRect.Left < objectLeft) && (objectLeft < (runWindowRect.Left + runWindowRect.Width))) || ((runWindowRect.Left < clickX) && (clickX < (runWindowRect.Left + runWindowRect.Width))))
                {
                    if (((runWindowRect.Top < objectTop) && (objectTop < (runWindowRect.Top + runWindowRect.Height))) || ((runWindowRect.Top < clickY) && (clickY < (runWindowRect.Top + runWindowRect.Height))))
                    {
                        TA.Player.CommonMethods.SetOpacityOfWindow(runWindow, opacity);
                        return true;
                    }
                }
            }
            catch
            {
            }
            return false;
        }
        #endregion

        #region Table Types
        /// <summary>
        /// Property, Value and PropType carry the same numbers as the row[1], row[2] and row[3]
        /// indexes read from property rows. CreateResultTable uses only the member names.
        /// </summary>
        public enum TableColumn : int
        {
            /// <summary>
            /// Selected or not.
            /// </summary>
            CheckedStatus = 0,
            /// <summary>
            /// Property name.
            /// </summary>
            Property = 1,
            /// <summary>
            /// Property Value.
            /// </summary>
            Value = 2,
            /// <summary>
            /// Property type.
            /// </summary>
            PropType = 3,
            /// <summary>
            /// Actual value.
            /// </summary>
            ActualValue = 4
        }

        /// <summary>
        /// Rows that are fixed as per avatar basis.
        /// </summary>
        public enum TableDefaultRow : int
        {
            Class = 0,
            Parent = 1,
            Window = 2,
            Type = 3,
            Value = 4,
            Name = 5,
            Action = 6,
            Left = 7,
            Top = 8,
            Width = 9,
            Height = 10,
            Index = 11,
            Description = 12
        }
        #endregion
    }
}
