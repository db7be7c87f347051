/*
 * Turns each command's group into a PlayCommand to run, and sets elapsedMilliseconds as that
 * step's timing value. For some groups it reuses instances held in GObjPool. While resolving, it
 * also tracks If/ElseIf/Else/EndIf nesting: currentCmdIndex and lastMarkIndex index into the
 * status list ecrsCPREgq, whose slots hold 'F', 'P' or 'T'. Error-handling blocks are counted
 * through StackErrorHandling and ErrorCnt. Because these counters change on every call,
 * ResolveCommand must be called once per command, in play order. The other methods capture the
 * foreground window for the local player, store the image as a visual-log snapshot or a GUID-named
 * JPEG, and write one ROI record for the finished task.
 */
using Automation.Common;
using Automation.Common.ROI;
using Automation.Core.TaskModel.CommandModel;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Cybele.TNBridge;
using PlayerCommands;
using MouseWheel;
using LogToFile;
using SystemCommands;
using App.Playback.Stubs;
using PlayCommandHandlers;
using FileCommands;
using PdfPageTools;
using App.MessageDialogs;
using App.Variables;
using WindowTextCapture;
using OcrCommands;


namespace TA.Player
{
    public partial class ConcreteTaskExecutor : TaskExecutor
    {

        #region Functions
        /// <summary>
        /// Returns the same object it stores in o, so callers can use either. If the lowercased
        /// group matches no case (or a task-control name matches none of its three cases), o keeps
        /// whatever instance was passed in and elapsedMilliseconds ends up as 1. trialMessage is
        /// only non-empty after a trial web-player step.
        /// </summary>
        private PlayCommand ResolveCommand(ref PlayCommand o, ref ICommand command, ref string trialMessage)
        {
            #region Implementation

            // Cleared first so a caller never sees a message left over from an earlier call; only
            // the web-player trial branch sets it again.
            trialMessage = string.Empty;
            // -1 marks that no case chose a timing value; it is replaced by 1 at the end, while
            // cases that set 0 keep 0.
            elapsedMilliseconds = -1;

            // The group is lowercased before matching, so a group only matches if its Constants
            // value is written in lowercase.
            switch (command.Group.ToLower())
            {
                case Constants.SE_AutomationStep: o = new SmartRecorderPlayCommand(); break;
                case Constants.SE_ExcelStep: o = new LoopCommand(); break;
                case Constants.SE_FileSystem: o = new DelayCommand(); break;
                case Constants.SE_FlowControl: o = new MouseWheelPlayer(); break;
                case Constants.SE_KeyStrokeEvent: o = new KeysStrokeEvent(); break;
                case Constants.SE_MouseEvent: o = new MouseClickCommand(); break;
                case Constants.SE_SeleniumStep: o = new KeyCommands.WindowCommand(); break;
                case Constants.SE_string: o = new LogToFileCommand(); break;
                case Constants.SE_WS: o = new SystemCommandPlayer(); break;
                case Constants.SE_XMLStep: o = new ScreenCaptureCommand(); break;
                // Timing values taken from ROIConstant are converted to double here and in the
                // cases below.
                case Constants.SE_ImageRecognitionStep: o = new RegionSelectCommand(); elapsedMilliseconds = Convert.ToDouble(ROIConstant.ImageRecognitionStartTime);  break;
                case Constants.SE_XMLConditionCheckStep:
                case Constants.SE_ConditionCheckStep:
                case Constants.SE_ConditionCheckXMLStep:
                case Constants.SE_ConditionCheckImageRecognitionStep:
                case Constants.SE_ConditionCheckExcelStep: o = new ResultCommand(); break;
                case Constants.SE_IfCommand:
                case Constants.SE_IfXMLCommand:
                case Constants.SE_IfImageRecognitionCommand:
                case Constants.SE_IfExcelCommand:
                // Opening an If starts a new nesting level: currentCmdIndex moves up by one and
                // checkToggles is called with 'F' for that level's slot in ecrsCPREgq.
                case Constants.SE_IfConditionCommand: o = new PlayCommandAdapter();
                    currentCmdIndex++;
                    checkToggles(ref ecrsCPREgq, 'F', currentCmdIndex); break;
                // An Else adjusts the status list in up to three ways before it plays, depending
                // on where lastMarkIndex sits relative to the current level.
                case Constants.SE_ElseCommand: o = new BranchEndCommand();
                    //check whether this is the If's else command or else if's else command.
                    if (lastMarkIndex != -1)
                    {
                        //if it is if's else then change the status of the IF command as true
                        if (currentCmdIndex == lastMarkIndex)
                        {
                            // When the Else closes the branch at lastMarkIndex and that slot holds
                            // 'P', the slot is switched to 'T'.
                            char cStatus = ecrsCPREgq[lastMarkIndex];
                            if (cStatus.CompareTo('P') == 0)
                                checkToggles(ref ecrsCPREgq, 'T', lastMarkIndex);
                        }
                    }

                    // Guards the reads of ecrsCPREgq[lastMarkIndex + 1] below so that the index
                    // exists.
                    if (ecrsCPREgq.Count > lastMarkIndex + 1)
                    {

                        // The first test keeps the index from going negative. Example:
                        // currentCmdIndex 1, lastMarkIndex 0, list ['P','F']. Slot 0 is not 'T'
                        // and equals lastMarkIndex, and slot 1 is 'F', so lastMarkIndex becomes 1
                        // and slot 1 is toggled to 'P'.
                        if (currentCmdIndex - 1 > -1 && ecrsCPREgq[currentCmdIndex - 1] != 'T' && currentCmdIndex - 1 == lastMarkIndex)
                        {
                            char cNextcIfStatus = ecrsCPREgq[lastMarkIndex + 1];
                            if (cNextcIfStatus.CompareTo('F') == 0)
                            {
                                lastMarkIndex++;
                                checkToggles(ref ecrsCPREgq, 'P', lastMarkIndex);
                            }
                        }

                        // Handles the outermost level while nothing is marked. With
                        // currentCmdIndex 0 and lastMarkIndex -1, the count check above only needs
                        // one slot. If slot 0 is 'F', lastMarkIndex becomes 0 and that slot gets
                        // 'P'.
                        if (currentCmdIndex == 0 && ecrsCPREgq[currentCmdIndex] != 'T' && currentCmdIndex - 1 == lastMarkIndex)
                        {

                            char cNextcIfStatus = ecrsCPREgq[lastMarkIndex + 1];
                            if (cNextcIfStatus.CompareTo('F') == 0)
                            {
                                lastMarkIndex++;
                                checkToggles(ref ecrsCPREgq, 'P', lastMarkIndex);
                            }
                        }
                    }

                    // Set to 0 rather than left at -1, so the final default of 1 does not apply to
                    // Else.
                    elapsedMilliseconds = 0;
                    break;
                case Constants.SE_ElseIfCommand:
                case Constants.SE_ElseIfXMLCommand:
                case Constants.SE_ElseIfImageRecognitionCommand:
                case Constants.SE_ElseIfExcelCommand:
                case Constants.SE_ElseIfConditionCommand:
                    // An ElseIf on the marked level turns a 'P' slot into 'T' by writing the list
                    // directly, without checkToggles.
                    o = new PlayCommandAdapter();
                    //if the ifcommandIndex is the last index then the IfCheck the IF Status
                    if (currentCmdIndex == lastMarkIndex)
                    {
                        char cStatus = ecrsCPREgq[currentCmdIndex];
                        if (cStatus.CompareTo('P') == 0)
                            ecrsCPREgq[lastMarkIndex] = 'T';
                    }
                    break;
                // EndIf closes the current level: currentCmdIndex always moves back by one,
                // matching the increment made by the If cases. When the closing level is the
                // marked one, its slot is reset to 'F' and lastMarkIndex also steps back.
                case Constants.SE_EndIfCommand:
                    o = new BreakLoopCommand();
                    if (currentCmdIndex == lastMarkIndex)
                    {

                        checkToggles(ref ecrsCPREgq, 'F', currentCmdIndex);
                        lastMarkIndex--;
                    }
                    currentCmdIndex--;
                    elapsedMilliseconds = 0;
                    break;
                case Constants.SE_ExitTask: o = new ExitTaskCommand(); break;
                case Constants.SE_CommandStep:
                case Constants.SE_CommandStep2:
                case Constants.SE_CommandStep3:
                case Constants.SE_CommandStep4:
                case Constants.SE_CommandStep5:
                case Constants.SE_CommandStep6:
                    // lastCmdIndex counts command steps only when not running from a chosen step.
                    // The web-player trial check below needs it to be above -1.
                    if (!RunFromStepTrue)
                        lastCmdIndex++;
                    o = new PlayModel.CommandStep();
                    break;
                case Constants.SE_LogMessage: o = new LogMessageCommand(); break;
                case Constants.SE_NoOp: o = new NoOpPlayCommand(); break;
                case Constants.SE_ResetState:
                    o = new ResetStateCommand();
                    elapsedMilliseconds = 0;
                    break;
                case Constants.SE_SwitchCase: o = new SwitchCaseCommand(); break;
                case Constants.SE_WorkItem:
                    // A work-item player is looked up in the pool under a fixed object name. A new
                    // one is created when the pool is null or lacks the entry, and it is not added
                    // to the pool here.
                    string objName = Convert.ToString(Automation.Common.Routines.ObjectName.WorkItemObject);
                    if (GObjPool != null && GObjPool.ContainsKey<PooledPlayer>(objName))
                    {
                        o = GObjPool.GetItem<PooledPlayer>(objName);
                    }
                    else
                        o = new PooledPlayer();
                    elapsedMilliseconds = Convert.ToDouble(ROIConstant.ErrorHandingStartTime);
                    
                    break;
                case Constants.SE_FileOperation: o = new FileOperationCommand(); break;
                case Constants.SE_ClickOnObjectSteps:
                    o = new ClickActionCommand(); elapsedMilliseconds = Convert.ToDouble(ROIConstant.WebPlayerProcessStartTime);
                    break;
                case Constants.SE_Drag: o = new DragCommand(); break;
                case Constants.SE_Scroll: o = new ScrollCommand(); break;
                case Constants.SE_WebPlayerStep:
                    // Unlike the work-item case, a newly created WebPlayer is added to the pool
                    // under this fixed name whenever a pool exists.
                    string objNamePlayer = Convert.ToString(Automation.Common.Routines.ObjectName.PlayerObject);
                    if (GObjPool != null && GObjPool.ContainsKey<WebPlayer>(objNamePlayer))
                        o = GObjPool.GetItem<WebPlayer>(objNamePlayer);
                    else
                    {
                        o = new WebPlayer();
                        // The run's later web steps get this one, with the browsers it tracks.
                        if (GObjPool != null)
                            GObjPool.AddItem(objNamePlayer, o);
                    }

                    elapsedMilliseconds = Convert.ToDouble(ROIConstant.WebPlayerProcessStartTime);

                    // Applies only to trial runs whose command name, lowercased, equals the
                    // inactivity name, once a command step has been counted. The first such step
                    // only sets isSkippingBlock. Each later one calls ShowHideRunTimeForm(3) on
                    // the player and returns the trial message.
                    if (IsTrialVersion && (command.Name.ToLower().Equals(ApplicationConstants.TrialMsgInactivity)) && lastCmdIndex > -1)
                    {
                        if (isSkippingBlock)
                        {
                            ((WebPlayer)o).ShowHideRunTimeForm(3);
                            trialMessage = ApplicationConstants.TrialMessageString;
                        }
                        isSkippingBlock = true;
                    }
                    break;
                case Constants.SE_TaskControl:
                    // Task-control commands are chosen by lowercased command name rather than by
                    // group. Pause sets 1 explicitly, which is the same value the final default
                    // would give.
                    switch (command.Name.ToLower())
                    {
                        case Constants.CN_PlayTask:
                            o = new PlayTaskCommand();
                            elapsedMilliseconds = Convert.ToDouble(ROIConstant.SnmpCommandStartTime);
                            break;
                        case Constants.CN_Pause:
                            o = new PauseHandler();
                            elapsedMilliseconds = 1;
                            break;
                        case Constants.CN_Resume:
                            o = new ResumeHandler();
                            elapsedMilliseconds = 0;
                            break;
                    }
                    break;
                case Constants.SE_ProcessOutput: o = new ProcessOutputCommand(); break;
                case Constants.SE_CsvDataTable:
                    o = new CsvDataTableLoader();
                    elapsedMilliseconds = Convert.ToDouble(ROIConstant.ErrorHandingStartTime);
                    break;
                case Constants.SE_ExcelCsvStep:
                    // The pool key comes from a command parameter passed through
                    // FindVariableValue, so a variable can name the shared reader. New readers are
                    // not added to the pool in this case.
                    string objNameExcelCsv = Convert.ToString(command.GetParameter(Constants.P_ExcelObjectName));
                    objNameExcelCsv = FindVariableValue(objNameExcelCsv);
                    if (GObjPool != null && GObjPool.ContainsKey<ExcelCsvReader>(objNameExcelCsv))
                    {
                        o = GObjPool.GetItem<ExcelCsvReader>(objNameExcelCsv);
                    }
                    else
                        o = new ExcelCsvReader();
                    break;
                case Constants.SE_DataBaseSteps:
                    // Same lookup as the Excel/CSV case, keyed by the database object-name
                    // parameter; a new DataBase is not pooled here.
                    string objNameAdvanceDataBaseSteps = Convert.ToString(command.GetParameter(Constants.P_DataBaseObjectName));
                    objNameAdvanceDataBaseSteps = FindVariableValue(objNameAdvanceDataBaseSteps);
                    if (GObjPool != null && GObjPool.ContainsKey<DataBase>(objNameAdvanceDataBaseSteps))
                    {
                        o = GObjPool.GetItem<DataBase>(objNameAdvanceDataBaseSteps);
                    }
                    else
                        o = new DataBase();
                    elapsedMilliseconds = Convert.ToDouble(ROIConstant.ErrorHandingStartTime);
                    break;
                case Constants.SE_XmlCommand:
                    // Same lookup keyed by the XML object-name parameter, with no timing value, so
                    // it ends up as 1.
                    string objNameXml = Convert.ToString(command.GetParameter(Constants.P_XmlObjectName));
                    objNameXml = FindVariableValue(objNameXml);
                    if (GObjPool != null && GObjPool.ContainsKey<Xmlcommand>(objNameXml))
                    {
                        o = GObjPool.GetItem<Xmlcommand>(objNameXml);
                    }
                    else
                        o = new Xmlcommand();
                    break;
                case Constants.SE_PdfPage: o = new PdfPageCommand(); break;
                case Constants.SE_MessageDialog: o = new MessageDialogCommand(); break;
                case Constants.SE_Timer: o = new TimerCommand(); break;
                case Constants.SE_Window: o = new KeyCommands.WindowCommand(); break;
                case Constants.SE_ProcessOrTaskStep: o = new ProcessCommand(); break;
                case Constants.SE_TaskResult: o = new TaskReporting.TaskResultReporter(); break;
                case Constants.SE_Variable: o = new VariablePlayCommand(); break;
                case Constants.SE_HttpRequest:
                    o = new HttpRequestCommand();
                    elapsedMilliseconds = Convert.ToDouble(ROIConstant.WebPlayerProcessStartTime);
                    break;
                case Constants.SE_Mail:
                    o = new MailCommand();
                    elapsedMilliseconds = Convert.ToDouble(ROIConstant.WebPlayerProcessStartTime);
                    break;
                case Constants.SE_SnmpCommand: 
                    o = new Snmp();
                    elapsedMilliseconds = Convert.ToDouble(ROIConstant.SnmpCommandStartTime);
                    break;
                case Constants.SE_DatabaseQuery: o = new DatabaseQueryCommand(); break;
                case Constants.SE_ExcelCommand: o = new ExcelCommand(); break;
                case Constants.SE_Sap: o = new SapCommand(); break;
                // The start block is pushed on StackErrorHandling only when not running from a
                // chosen step, but ErrorCnt is incremented in every case.
                case Constants.SE_ErrorHandlingStart: o = new ErrorHandlingStart();

                    if(!RunFromStepTrue)
                        StackErrorHandling.Push((ErrorHandlingStart) o);

                    ErrorCnt++;
                    elapsedMilliseconds = Convert.ToDouble(ROIConstant.ErrorHandingStartTime);
                    break;
                case Constants.SE_ErrorHandlingEnd:
                    o = new ErrorHandlingEnd();
                    // Popping is skipped when the stack is null or empty, while ErrorCnt is
                    // decremented regardless, so the two can differ after a run from a chosen
                    // step.
                    if (StackErrorHandling != null && StackErrorHandling.Count > 0) StackErrorHandling.Pop();
                    ErrorCnt--;
                    break;
                case Constants.SE_ImageRecognitionSteps: o = new ImageRecognition(); break;
                case Constants.SE_SystemInfo: o = new SystemInfoCommands.SystemInfoPlayCommand(); break;
                case Constants.SE_CaptureText:
                    o = new CaptureTextCommand();
                    elapsedMilliseconds = Convert.ToDouble(ROIConstant.TextCaptureStartTime);
                    break;
                case Constants.SE_PoolItem: o = new PoolItem(); break;
                case Constants.SE_Ocr:
                    o = new OcrPlayCommand();
                    elapsedMilliseconds = Convert.ToDouble(ROIConstant.TextCaptureStartTime);
                    break;
                case Constants.SE_TerminalEmulatorSteps:
                    // Terminal emulators are pooled by a parameter name resolved through
                    // FindVariableValue, like the Excel, database and XML objects; new ones are
                    // not added to the pool here.
                    string objNameTerminalEmulatorSteps = Convert.ToString(command.GetParameter(Constants.P_TerminalObjectName));
                    objNameTerminalEmulatorSteps = FindVariableValue(objNameTerminalEmulatorSteps);
                    if (GObjPool != null && GObjPool.ContainsKey<TerminalEmulator>(objNameTerminalEmulatorSteps))
                    {
                        o = GObjPool.GetItem<TerminalEmulator>(objNameTerminalEmulatorSteps);
                    }
                    else
                        o = new TerminalEmulator();
                    elapsedMilliseconds = Convert.ToDouble(ROIConstant.SnmpCommandStartTime);
                    break;
            }

            // The default timing value for any case that did not set one.
            if(elapsedMilliseconds==-1)
                elapsedMilliseconds=1;

            return o;
            #endregion
        }

        /// <summary>
        /// Only the local player captures anything. The image of the current foreground window is
        /// handed to SaveSnapImageToFile, which decides where it is stored.
        /// </summary>
        public void TakeSnapPoint()
        {
            //takes snap point only for Local Player
            if (Routines.PlayerType == Routines.PlayerTypes.Local)
            {
                SnapImage snapImage = new SnapImage();
                System.IntPtr windowHandle = NativeMethods.GetForegroundWindow();
                Image snapPointImage = snapImage.CaptureRunTimeImage(windowHandle);
                //process the image depending on logservices enabled or not
                SaveSnapImageToFile(snapPointImage);
            }
        }

        /// <summary>
        /// Does nothing for a null image or a non-local player. Any exception while saving is
        /// logged and not rethrown, so a failed snapshot does not stop playback.
        /// </summary>
        public void SaveSnapImageToFile(Image img)
        {
            try
            {
                if (img != null && Routines.PlayerType == Routines.PlayerTypes.Local)
                {
                    if (IsVisualLogEnable)
                    {
                        // With visual logging on, playerWindow stores the snapshot and reports its
                        // path. An empty or null path falls back to a standalone JPEG file below.
                        playerWindow.SaveSnapshot(ApplicationPath, CmdLineNo, TaskFilePath, lastErrorLine, checkPointNote, img, out var imgPath);
                        SnapPointImagePath = imgPath;
                        if (IsPropertyPlayAndUpdate)
                        {
                            // The report name uses a one-based step number; CmdLineNo 4 gives
                            // "Step_5.jpeg".
                            testLogReport.RuntimeImageName = "Step_" + (CmdLineNo + 1) + ".jpeg";
                        }
                        if (string.IsNullOrEmpty(SnapPointImagePath))
                            SaveImageToNewFile(img);
                    }
                    else
                    {
                        SaveImageToNewFile(img);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Write(Log.Modules.Player, Log.LogTypes.Error, "Exception while saving Snapshot of current App", e.Message, e);
            }
        }

        /// <summary>
        /// Keeps only the latest standalone snapshot: the previous file is deleted and a new
        /// GUID-named JPEG is written in the snap-point folder. The image is disposed afterwards,
        /// so callers must not use it after this call.
        /// </summary>
        private void SaveImageToNewFile(Image a)
        {
            string imageFolder = Path.Combine(ApplicationPath, ApplicationConstants.SnapPointFolder);

            if (!Directory.Exists(imageFolder))
                Directory.CreateDirectory(imageFolder);

            // File.Exists returns false for a null or empty path, so the first call, with no
            // earlier snapshot, simply skips the delete.
            if (File.Exists(SnapPointImagePath))
                File.Delete(SnapPointImagePath);

            // A new GUID per call keeps file names from colliding, and the path is stored so the
            // next call can delete this file.
            SnapPointImagePath = Path.Combine(imageFolder, Guid.NewGuid() + "." + ApplicationConstants.SnapPointImageExtension);
            a.Save(SnapPointImagePath, System.Drawing.Imaging.ImageFormat.Jpeg);

            a.Dispose();
        }


        /// <summary>
        /// This procedure does roi calculation at the end of the task execution
        /// calculation roi for all the steps
        /// </summary>
        /// <param name="totalRunTime">time taken to execute the task</param>
        private void WriteRoiLog(double totalRunTime, double startTime)
        {
            // Errors while building or writing the record are logged and swallowed, so ROI logging
            // cannot fail the task run.
            try
            {
                // A run time of zero or less writes nothing. A positive startTime is added on, so
                // 120 plus 5 is recorded as 125.
                if (totalRunTime > 0)
                {
                    if (startTime > 0)
                    {
                        totalRunTime = totalRunTime + startTime;
                    }

                    // The task is recorded by its trimmed file path converted to a relative path,
                    // always with the BusinessProcess status.
                    TaskROIProperty _roiProperty = new TaskROIProperty
                    {
                        taskName = Routines.ConvertToRelativePath(TaskFilePath.Trim()),                            
                        taskStatus = TaskStatusEnum.BusinessProcess,
                        taskRoi = totalRunTime                          
                    };
                    new ROILogClass(_roiProperty).WriteToRoiLogFile();

                }           

            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.Player, Log.LogTypes.Error, "Problem occurred while calculating the ROI", string.Empty, ex);
            }
        }
        #endregion                
    }
}
