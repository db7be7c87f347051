/*
 * Plays a task's commands in order in one index-driven loop, turning each enabled command into a
 * resolved play command and routing it by its lower-cased group. Checkpoint groups go through
 * PlayCheckPoint or PlayContentCheckPoint and update the per-position status array ecrsCPREgq and
 * lastMarkIndex. Flow groups push and pop CommandStep frames on callStack and may move
 * commandIndex back to repeat a block. Other commands are played through ReadAndPlayCommand.
 * Errors go to the error-handling stack when one is set up; otherwise they stop play. After the
 * loop, resources are released and, when the test log is being updated, the run is counted as
 * passed or failed and the log is saved.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Automation.Common;
using Automation.Common.Configuration;
using Automation.Core;
using Automation.ObjectModel;
using TA.Player;
using Automation.PlayerCommon;
using Automation.Core.TaskModel.CommandModel;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Cybele.TNBridge;
using TA.PlayerControls;
using Accessibility;
using Microsoft.Win32;
using System.Windows.Automation;
using System.Windows.Threading;
using System.Net.NetworkInformation;
using mshtml;
using System.Data;
using TA.AATMSIntegration;
using System.Web.Services.Protocols;
using System.Management;
using Payload.Core;
using Scripting;
using PlayModel;
namespace TA.Player {
	public partial class ConcreteTaskExecutor : TaskExecutor {
		/// <summary>
		/// Maps a group name to a checkpoint code from 0 to 9. It is built on first use and then
		/// reused by later commands and later runs. Codes 0 to 4 go through PlayCheckPoint and
		/// codes 5 to 9 go through PlayContentCheckPoint.
		/// </summary>
		private static Dictionary<string, int> checkPointGroupCodes;
		/// <summary>
		/// Maps a group name to a flow code from 0 to 8 and is built on first use, like
		/// checkPointGroupCodes. Codes 0 to 5 open a step, 6 and 7 advance the current step, and 8
		/// returns from a frame.
		/// </summary>
		private static Dictionary<string, int> flowGroupCodes;

		private void PlayTaskCommands() {
			// When ValidateStage reports true for this stage number, the method returns before any
			// play state is set up.
			if (PayloadLoader.ValidateStage(668)) {
				return;
			}
			global::Automation.Core.TaskModel.CommandModel.ICommand command;
			// Decides whether the debug client is told about the next command. In debug play it is
			// refreshed by ProcessCommandAt after each command.
			bool notifyDebugger = true;
			string lineNumberText = string.Empty;
			// Zero-based position in MyTask.Commands. Reported lines are commandIndex + 1, and
			// loop steps can set it back so a block repeats.
			int commandIndex = 0;
			// This is not cleared at the top of each iteration. The outcome checks after the loop
			// read whatever error it holds when the loop ends.
			string errorText = string.Empty;
			// Sum of each command's elapsedMilliseconds. The duration report is written only when
			// this total is above zero.
			double totalElapsed = 0.0;
			// Set when a stopping path needs a final snapshot, then passed to FinishPlay.
			bool takeSnap = false;
			// IsRunTimeWindow is true only when the configured runtime-window setting equals the
			// compared config string. It changes how a suspended thread waits after a command.
			base.IsRunTimeWindow = CommonMethods.ReadConfigurationSettings(global::Automation.Common.Configuration.ProductComponents.Player, global::TA.Player.Properties.GlobalResources.ViewSectionName, CommonMethods.CongfigurationSettings.RuntimeWin.ToString(), PayloadLoader.LoadConfigString(38430)) == PayloadLoader.LoadConfigString(38436);
			TaskName = System.IO.Path.GetFileName(base.MyTask.FilePath);
			try {
				// A positive RunFromStepLine starts a fast-forward. While RunFromStepTrue holds,
				// each command is resolved but not played, until the loop reaches that index.
				if (this.RunFromStepLine > 0) {
					this.RunFromStepTrue = true;
				}
				bool shouldPlay = false;
				// Visual logging follows the screenshot-on-play setting. When it is on, snapshots
				// are taken per command and a VisualLogBuilder collects them.
				base.IsVisualLogEnable = ProductConfiguration.GetValue(global::Automation.Common.Configuration.ProductComponents.Player, global::TA.Player.Properties.GlobalResources.RuntimeSectionName, CommonMethods.CongfigurationSettings.CaptureScreenShotPlay.ToString(), PayloadLoader.LoadConfigString(38442)) == PayloadLoader.LoadConfigString(38448);
				if (base.IsPropertyPlayAndUpdate) {
					// The file name is awaited before a new TestLogReport is created and stamped
					// with the start time and meta info. Every later testLogReport use is guarded
					// by the same flag.
					this.WaitUntilFileNameFree();
					this.testLogReport = new TestLogReport();
					this.testLogReport.TestStartTime = this.GetTimestampText();
					this.testLogReport.SetTestLogMetaInfo();
				}
				if (base.IsVisualLogEnable) {
					this.playerWindow = new VisualLogBuilder();
				}
				// Both strings are built from the current date with formats loaded from config.
				// They are not used during play and are only handed to SaveTestLogData at the end.
				this.lastErrorLine = DateTime.Today.ToString(PayloadLoader.LoadConfigString(38454)) + PayloadLoader.LoadConfigString(38462) + DateTime.Today.ToString(PayloadLoader.LoadConfigString(38468)) + PayloadLoader.LoadConfigString(38476) + DateTime.Today.ToString(PayloadLoader.LoadConfigString(38482));
				this.checkPointNote = DateTime.Now.ToString(PayloadLoader.LoadConfigString(38490)) + PayloadLoader.LoadConfigString(38498) + DateTime.Now.ToString(PayloadLoader.LoadConfigString(38504)) + PayloadLoader.LoadConfigString(38512) + DateTime.Now.ToString(PayloadLoader.LoadConfigString(38518));
				// A while loop over an index is used because loop and error-handling steps change
				// commandIndex, both forward and backward.
				while (commandIndex < base.MyTask.Commands.Count) {
					// BlockInput(1) is applied again on every iteration while the task asks for
					// blocked keystrokes. The resolve-error path releases it with BlockInput(0).
					if (base.MyTask.Properties.IsBlockKeystroke) {
						NativeMethods.BlockInput(1);
					}
					if (!base.IsThreadSuspended) {
						// All group comparisons below use this lower-cased value.
						string group = base.MyTask.Commands[commandIndex].Group.ToLower();
						// Reaching the run-from line ends the fast-forward. If a checkpoint
						// position exists, each status slot up to lastPassedIndex that is not
						// already 'P' is passed to checkToggles with 'P', and lastMarkIndex grows
						// by one for each such slot.
						if (this.RunFromStepTrue && this.RunFromStepLine == commandIndex) {
							this.RunFromStepTrue = false;
							if (this.currentCmdIndex != -1) {
								int lastPassedIndex;
								// For these five groups the current position itself is left out.
								// For example, with currentCmdIndex 4, slots 0 to 3 are marked
								// instead of 0 to 4.
								if (group == PayloadLoader.LoadConfigString(38526) || group == PayloadLoader.LoadConfigString(38542) || group == PayloadLoader.LoadConfigString(38554) || group == PayloadLoader.LoadConfigString(38602) || group == PayloadLoader.LoadConfigString(38642)) {
									lastPassedIndex = this.currentCmdIndex - 1;
								} else {
									lastPassedIndex = this.currentCmdIndex;
								}
								for (int j = 0; j <= lastPassedIndex; j++) {
									if (this.ecrsCPREgq[j] != 'P') {
										this.checkToggles(ref this.ecrsCPREgq, 'P', j);
										this.lastMarkIndex += 1;
									}
								}
							}
						}
						// isExecuted is reset for each command and later tells
						// UpdateTestLogForCommand whether the command actually ran.
						bool isExecuted = false;
						this.CheckPointErrorText = string.Empty;
						this.Warning = string.Empty;
						this.SMARTTip = string.Empty;
						this.HelpIndex = -1;
						// A disabled command only records CmdLineNo. It still passes through test
						// logging, the stop checks and the index advance below.
						if (!base.MyTask.Commands[commandIndex].IsDisabled) {
							this.CmdLineNo = commandIndex;
							// A command whose group is empty, or equals this config string, is not
							// resolved or played, but the loop still advances past it.
							if (group != PayloadLoader.LoadConfigString(38684) && !string.IsNullOrEmpty(group)) {
								try {
									command = base.MyTask.Commands[commandIndex];
									if (!this.RunFromStepTrue) {
										// The action name and the debugger update are skipped
										// during fast-forward.
										base.ActionName = Routines.GetActionName(group, command.Name);
										if (base.IsDebugPlay && notifyDebugger) {
											this.UpdateDebugClient(commandIndex, false);
										}
										// A stop requested before the command starts leaves the
										// loop before the command is resolved. In debug play the
										// client is told with -1 and true.
										if (base.IsStopPlay) {
											if (base.IsDebugPlay) {
												this.UpdateDebugClient(-1, true);
											}
											break;
										}
									}
									PlayCommand playCommand = null;
									// ResolveCommand builds playCommand and can set errorText. Any
									// error from it ends play at this command.
									playCommand = this.ResolveCommand(ref playCommand, ref command, ref errorText);
									if (base.IsPropertyPlayAndUpdate) {
										this.testLogReport.CmdStartTime = this.GetTimestampText();
									}
									// On a resolve failure, input blocking is released, play is
									// stopped and the 1-based line is reported. A snapshot is
									// taken when snaps are on globally, or when visual logging is
									// on and this command allows snaps. Then the loop ends.
									if (!string.IsNullOrEmpty(errorText)) {
										NativeMethods.BlockInput(0);
										base.IsStopPlay = true;
										lineNumberText = (commandIndex + 1).ToString();
										this.ReportError(errorText, lineNumberText);
										if (base.HasSnap || (base.IsVisualLogEnable && base.MyTask.Commands[commandIndex].AllowSnap)) {
											takeSnap = true;
										}
										this.FinishPlay(takeSnap);
										if (base.IsDebugPlay) {
											this.UpdateDebugClient(-1, true);
										}
										break;
									}
									if (!this.RunFromStepTrue) {
										// A command not available for its UnderProductType stops
										// play, with the message formatted from ActionName and
										// CurrentCertType. The snapshot and debugger handling
										// match the resolve-failure path.
										if (!this.IsCommandAvailable(base.MyTask.Commands[commandIndex].UnderProductType)) {
											base.IsStopPlay = true;
											lineNumberText = (commandIndex + 1).ToString();
											string message = string.Format(global::TA.Player.Properties.GlobalResources.CmdNotAvailableInCurrProduct, ActionName, CurrentCertType);
											this.ReportError(message, lineNumberText);
											if (base.HasSnap || (base.IsVisualLogEnable && base.MyTask.Commands[commandIndex].AllowSnap)) {
												takeSnap = true;
											}
											this.FinishPlay(takeSnap);
											if (base.IsDebugPlay) {
												this.UpdateDebugClient(-1, true);
											}
											break;
										}
										// The command is linked to this executor before any
										// checkpoint, flow or plain play path uses it.
										playCommand.SetTask(this);
										// Checkpoint tracking applies only after currentCmdIndex
										// has been set above -1. shouldPlay starts true only when
										// the current position is the last marked one and its slot
										// holds 'P'.
										if (this.currentCmdIndex > -1) {
											if (this.currentCmdIndex == this.lastMarkIndex && this.ecrsCPREgq[this.currentCmdIndex].CompareTo('P') == 0) {
												shouldPlay = true;
											} else {
												shouldPlay = false;
											}
											if (checkPointGroupCodes == null) {
												checkPointGroupCodes = new Dictionary<string, int>(10) {
													{
														PayloadLoader.LoadConfigString(38702),
														0
													},
													{
														PayloadLoader.LoadConfigString(38710),
														1
													},
													{
														PayloadLoader.LoadConfigString(38742),
														2
													},
													{
														PayloadLoader.LoadConfigString(38782),
														3
													},
													{
														PayloadLoader.LoadConfigString(38816),
														4
													},
													{
														PayloadLoader.LoadConfigString(38846),
														5
													},
													{
														PayloadLoader.LoadConfigString(38862),
														6
													},
													{
														PayloadLoader.LoadConfigString(38910),
														7
													},
													{
														PayloadLoader.LoadConfigString(38950),
														8
													},
													{
														PayloadLoader.LoadConfigString(38992),
														9
													}
												};
											}
											int checkPointCode;
											// A group that is not a checkpoint group keeps the
											// shouldPlay just computed.
											if (checkPointGroupCodes.TryGetValue(group, out checkPointCode)) {
												switch (checkPointCode) {
												case 0:
												case 1:
												case 2:
												case 3:
												case 4:
													// PlayCheckPoint takes the position state and
													// commandIndex by ref, so any of them may have
													// changed when it returns.
													errorText = this.PlayCheckPoint(ref this.lastMarkIndex, ref this.currentCmdIndex, ref this.ecrsCPREgq, ref playCommand, ref commandIndex);
													// RecordedImageName is copied from one of two
													// parameters, chosen by whether the group contains a
													// config substring. This happens only when the first
													// parameter exists and the test log is being
													// updated.
													if (base.MyTask.Commands[commandIndex].GetParameter(PayloadLoader.LoadConfigString(39030)) != null && base.IsPropertyPlayAndUpdate) {
														if (base.MyTask.Commands[commandIndex].Group.Contains(PayloadLoader.LoadConfigString(39046))) {
															this.testLogReport.RecordedImageName = base.MyTask.Commands[commandIndex].GetParameter(PayloadLoader.LoadConfigString(39072)).ToString();
														} else {
															this.testLogReport.RecordedImageName = base.MyTask.Commands[commandIndex].GetParameter(PayloadLoader.LoadConfigString(39094)).ToString();
														}
													}
													// On success the checkpoint counts as executed when
													// it sits right after lastMarkIndex and that slot is
													// 'P'. For example, lastMarkIndex 2, currentCmdIndex
													// 3 and slot 2 'P' qualifies. With no mark yet, it
													// counts only at currentCmdIndex 0.
													if (string.IsNullOrEmpty(errorText)) {
														if (this.lastMarkIndex != -1) {
															if (this.currentCmdIndex - 1 == this.lastMarkIndex && this.ecrsCPREgq[this.lastMarkIndex].CompareTo('P') == 0) {
																isExecuted = true;
															}
														} else if (this.currentCmdIndex == 0) {
															isExecuted = true;
														}
														// A passed checkpoint moves lastMarkIndex forward by
														// one and passes that slot to checkToggles with 'P'.
														if (((PlayCommandAdapter)playCommand).IsCheckPointPassed()) {
															this.lastMarkIndex++;
															this.checkToggles(ref this.ecrsCPREgq, 'P', this.lastMarkIndex);
														}
													} else if (base.ErrorCnt > 0 && base.StackErrorHandling != null && base.StackErrorHandling.Count > 0) {
														this.lastMarkIndex--;
														this.currentCmdIndex--;
														this.WriteCommandStatusLog(commandIndex, errorText, PayloadLoader.LoadConfigString(39110));
														this.HandleError(errorText, ref commandIndex);
														isExecuted = true;
														if (base.IsPropertyPlayAndUpdate) {
															this.testLogReport.CmdStartTime = this.GetTimestampText();
														}
													} else {
														base.IsErrorHandling = false;
														base.IsStopPlay = true;
														isExecuted = true;
														lineNumberText = (commandIndex + 1).ToString();
														this.ReportError(errorText, lineNumberText);
													}
													// Clearing shouldPlay keeps the plain play path
													// below from running this checkpoint a second time.
													shouldPlay = false;
													break;
												case 5:
												case 6:
												case 7:
												case 8:
												case 9:
													// Unlike the other checkpoint kind, an error here
													// does not step the position indexes back before
													// HandleError.
													errorText = this.PlayContentCheckPoint(ref this.lastMarkIndex, ref this.currentCmdIndex, ref this.ecrsCPREgq, ref playCommand, ref commandIndex);
													if (base.MyTask.Commands[commandIndex].GetParameter(PayloadLoader.LoadConfigString(39126)) != null && base.IsPropertyPlayAndUpdate) {
														if (base.MyTask.Commands[commandIndex].Group.Contains(PayloadLoader.LoadConfigString(39142))) {
															this.testLogReport.RecordedImageName = base.MyTask.Commands[commandIndex].GetParameter(PayloadLoader.LoadConfigString(39168)).ToString();
														} else {
															this.testLogReport.RecordedImageName = base.MyTask.Commands[commandIndex].GetParameter(PayloadLoader.LoadConfigString(39190)).ToString();
														}
													}
													if (!string.IsNullOrEmpty(errorText)) {
														isExecuted = true;
														if (base.ErrorCnt > 0 && base.StackErrorHandling != null && base.StackErrorHandling.Count > 0) {
															this.WriteCommandStatusLog(commandIndex, errorText, PayloadLoader.LoadConfigString(39206));
															this.HandleError(errorText, ref commandIndex);
															if (base.IsPropertyPlayAndUpdate) {
																this.testLogReport.CmdStartTime = this.GetTimestampText();
															}
														} else {
															base.IsErrorHandling = false;
															base.IsStopPlay = true;
															lineNumberText = (commandIndex + 1).ToString();
															this.ReportError(errorText, lineNumberText);
														}
													} else if (this.currentCmdIndex - this.lastMarkIndex == 1) {
														char status = this.ecrsCPREgq[this.currentCmdIndex];
														if (status.CompareTo('F') == 0) {
															isExecuted = true;
															if (((PlayCommandAdapter)playCommand).IsCheckPointPassed()) {
																this.lastMarkIndex++;
																this.checkToggles(ref this.ecrsCPREgq, 'P', this.lastMarkIndex);
															}
														}
													}
													shouldPlay = false;
													break;
												}
											}
										} else {
											// With no checkpoint position yet, one group counts as
											// executed outright, and every group except one is
											// allowed to play.
											if (group.Equals(PayloadLoader.LoadConfigString(39222))) {
												isExecuted = true;
											}
											shouldPlay = (group != PayloadLoader.LoadConfigString(39236));
										}
										if (flowGroupCodes == null) {
											flowGroupCodes = new Dictionary<string, int>(9) {
												{
													PayloadLoader.LoadConfigString(39250),
													0
												},
												{
													PayloadLoader.LoadConfigString(39282),
													1
												},
												{
													PayloadLoader.LoadConfigString(39294),
													2
												},
												{
													PayloadLoader.LoadConfigString(39350),
													3
												},
												{
													PayloadLoader.LoadConfigString(39408),
													4
												},
												{
													PayloadLoader.LoadConfigString(39472),
													5
												},
												{
													PayloadLoader.LoadConfigString(39526),
													6
												},
												{
													PayloadLoader.LoadConfigString(39544),
													7
												},
												{
													PayloadLoader.LoadConfigString(39564),
													8
												}
											};
										}
										int flowCode;
										// A group that is not a flow group falls through to plain
										// play when shouldPlay is still true.
										if (flowGroupCodes.TryGetValue(group, out flowCode)) {
											switch (flowCode) {
											case 0:
											case 1:
											case 2:
											case 3:
											case 4:
											case 5:
												// Opening a step needs lastCmdIndex set and
												// shouldPlay. If either is missing, shouldPlay is
												// left unchanged, so the plain play path below can
												// still run the command.
												if (this.lastCmdIndex != -1 && shouldPlay) {
													errorText = playCommand.ReadAndPlayCommand(base.MyTask.Commands[commandIndex]);
													if (base.MyTask.Commands[commandIndex].GetParameter(PayloadLoader.LoadConfigString(39584)) != null && base.IsPropertyPlayAndUpdate) {
														if (base.MyTask.Commands[commandIndex].Group.Contains(PayloadLoader.LoadConfigString(39600))) {
															this.testLogReport.RecordedImageName = base.MyTask.Commands[commandIndex].GetParameter(PayloadLoader.LoadConfigString(39626)).ToString();
														} else {
															this.testLogReport.RecordedImageName = base.MyTask.Commands[commandIndex].GetParameter(PayloadLoader.LoadConfigString(39648)).ToString();
														}
													}
													isExecuted = true;
													if (!string.IsNullOrEmpty(errorText)) {
														// When error handlers exist, lastCmdIndex is stepped
														// back by one so the failed opening does not count
														// as a level before HandleError runs.
														if (base.ErrorCnt > 0 && base.StackErrorHandling != null && base.StackErrorHandling.Count > 0) {
															this.lastCmdIndex--;
															this.WriteCommandStatusLog(commandIndex, errorText, PayloadLoader.LoadConfigString(39664));
															this.HandleError(errorText, ref commandIndex);
															if (base.IsPropertyPlayAndUpdate) {
																this.testLogReport.CmdStartTime = this.GetTimestampText();
															}
														} else {
															base.IsErrorHandling = false;
															base.IsStopPlay = true;
															lineNumberText = (commandIndex + 1).ToString();
															this.ReportError(errorText, lineNumberText);
														}
													} else if (((CommandStep)playCommand).GetStepKind() != 0) {
														if (this.lastCmdIndex > -1) {
															if (this.lastCmdIndex == 1) {
																this.callStack = new Stack<CommandStep>();
															}
															if (this.lastCmdIndex >= 1 && this.callStack != null) {
																this.callStack.Push((CommandStep)this.currentCommand);
															}
														}
														this.currentCommand = playCommand;
														((CommandStep)this.currentCommand).StartAt(commandIndex);
														errorText = ((CommandStep)this.currentCommand).NextIteration();
														// If the first iteration fails, the error is logged
														// and HandleStopOnError runs. Then the enclosing
														// frame is popped and resumed, or, when there is
														// none, a system variable is cleared and block
														// skipping ends.
														if (!string.IsNullOrEmpty(errorText)) {
															this.lastCmdIndex--;
															this.WriteCommandStatusLog(commandIndex, errorText, PayloadLoader.LoadConfigString(39680));
															this.HandleStopOnError(errorText, ref commandIndex, ref lineNumberText);
															if (base.IsPropertyPlayAndUpdate) {
																this.testLogReport.CmdStartTime = this.GetTimestampText();
															}
															if (this.callStack != null) {
																if (this.callStack.Count >= 1) {
																	this.currentCommand = this.callStack.Pop();
																	((CommandStep)this.currentCommand).Resume();
																} else {
																	GlobalSysVars.SetSystemVariable(PayloadLoader.LoadConfigString(39696), string.Empty);
																	this.isSkippingBlock = false;
																}
															} else {
																GlobalSysVars.SetSystemVariable(PayloadLoader.LoadConfigString(39714), string.Empty);
																isExecuted = false;
																this.isSkippingBlock = false;
															}
														} else if (((CommandStep)this.currentCommand).GetCurrentIteration() > ((CommandStep)this.currentCommand).GetIterationTotal()) {
															if (base.HasSnap || (base.IsVisualLogEnable && base.MyTask.Commands[commandIndex].GetParameter(PayloadLoader.LoadConfigString(39732)) != null)) {
																if (!base.IsSnapTaken && string.IsNullOrEmpty(errorText)) {
																	this.TakeSnapPoint();
																}
																base.IsSnapTaken = false;
															}
															if (this.callStack != null) {
																this.WriteCommandStatusLog(commandIndex, string.Empty, PayloadLoader.LoadConfigString(39748));
																if (base.IsPropertyPlayAndUpdate) {
																	this.testLogReport.CmdStartTime = this.GetTimestampText();
																}
																this.EndLoop(ref commandIndex);
																if (this.callStack.Count >= 1) {
																	this.currentCommand = this.callStack.Pop();
																	((CommandStep)this.currentCommand).Resume();
																} else {
																	GlobalSysVars.SetSystemVariable(PayloadLoader.LoadConfigString(39764), string.Empty);
																	this.isSkippingBlock = false;
																}
															} else {
																this.WriteCommandStatusLog(commandIndex, string.Empty, PayloadLoader.LoadConfigString(39782));
																if (base.IsPropertyPlayAndUpdate) {
																	this.testLogReport.CmdStartTime = this.GetTimestampText();
																}
																this.EndLoop(ref commandIndex);
																GlobalSysVars.SetSystemVariable(PayloadLoader.LoadConfigString(39798), string.Empty);
																this.isSkippingBlock = false;
															}
														}
													}
													// Clearing shouldPlay keeps the plain play path from
													// replaying the opening command.
													shouldPlay = false;
												}
												break;
											case 6:
												// This branch advances the current step. Without
												// lastCmdIndex or shouldPlay nothing plays, but a
												// set lastCmdIndex is still stepped down by one.
												if (this.lastCmdIndex != -1 && shouldPlay) {
													if (this.currentCommand != null) {
														errorText = ((CommandStep)this.currentCommand).NextIteration();
														if (!string.IsNullOrEmpty(errorText)) {
															this.WriteCommandStatusLog(commandIndex, errorText, PayloadLoader.LoadConfigString(39816));
															this.HandleStopOnError(errorText, ref commandIndex, ref lineNumberText);
															// After HandleStopOnError, isExecuted depends on the
															// group of the line commandIndex now points to, not
															// the line that failed.
															isExecuted = base.MyTask.Commands[commandIndex].Group.Equals(PayloadLoader.LoadConfigString(39832));
															if (isExecuted && base.IsPropertyPlayAndUpdate) {
																this.testLogReport.CmdStartTime = this.GetTimestampText();
															}
															if (this.callStack != null) {
																if (this.callStack.Count >= 1) {
																	this.currentCommand = this.callStack.Pop();
																	((CommandStep)this.currentCommand).Resume();
																} else {
																	((CommandStep)this.currentCommand).Finish();
																	this.isSkippingBlock = false;
																}
															} else {
																((CommandStep)this.currentCommand).Finish();
																this.isSkippingBlock = false;
															}
														} else if (((CommandStep)this.currentCommand).GetCurrentIteration() <= ((CommandStep)this.currentCommand).GetIterationTotal()) {
															commandIndex = ((CommandStep)this.currentCommand).GetStartLine();
															this.elapsedMilliseconds = 1.0;
															this.isSkippingBlock = false;
															// Setting IsSnapTaken suppresses the one snapshot
															// check that follows this command. That check always
															// resets the flag.
															if (base.MyTask.Commands[commandIndex].GetParameter(PayloadLoader.LoadConfigString(39868)) != null) {
																base.IsSnapTaken = true;
															}
														} else {
															// Once the iterations are used up, the enclosing
															// frame is resumed or this step is finished, the
															// command counts as executed and lastCmdIndex drops
															// by one.
															if (this.callStack != null) {
																if (this.callStack.Count >= 1) {
																	this.currentCommand = this.callStack.Pop();
																	((CommandStep)this.currentCommand).Resume();
																} else {
																	((CommandStep)this.currentCommand).Finish();
																	this.isSkippingBlock = false;
																}
															} else {
																((CommandStep)this.currentCommand).Finish();
																this.isSkippingBlock = false;
															}
															isExecuted = true;
															this.lastCmdIndex--;
														}
													}
													shouldPlay = false;
												} else if (this.lastCmdIndex > -1) {
													this.lastCmdIndex--;
												}
												break;
											case 7:
												if (this.lastCmdIndex != -1 && shouldPlay) {
													if (this.currentCommand != null) {
														// This kind advances the step and hands the result
														// to AdvanceToNextCommand, which may change
														// errorText, commandIndex, the line text and
														// currentCommand. It counts as executed only once
														// the iterations are exhausted.
														errorText = ((CommandStep)this.currentCommand).NextIteration();
														this.AdvanceToNextCommand(ref errorText, ref commandIndex, ref lineNumberText, ref this.currentCommand);
													}
													shouldPlay = false;
													if (this.currentCommand != null && ((CommandStep)this.currentCommand).GetCurrentIteration() > ((CommandStep)this.currentCommand).GetIterationTotal()) {
														isExecuted = true;
													}
												}
												break;
											case 8:
												if (this.lastCmdIndex != -1 && shouldPlay) {
													// Returning from a frame is logged first.
													// ReturnFromFrame then receives commandIndex and
													// currentCommand by ref.
													this.WriteCommandStatusLog(commandIndex, string.Empty, PayloadLoader.LoadConfigString(39884));
													this.ReturnFromFrame(ref commandIndex, ref this.currentCommand);
													if (base.IsPropertyPlayAndUpdate) {
														this.testLogReport.CmdStartTime = this.GetTimestampText();
													}
													isExecuted = true;
													shouldPlay = false;
												}
												break;
											}
										}
										// Plain play: any exception from ReadAndPlayCommand
										// becomes errorText, and the command is marked as executed
										// either way.
										if (shouldPlay) {
											try {
												errorText = playCommand.ReadAndPlayCommand(base.MyTask.Commands[commandIndex]);
											} catch (Exception e) {
												// A step that throws fails with the exception's message, which
												// goes to an error handler or stops play below.
												errorText = e.Message;
												Console.WriteLine(e.Message);
											}
											isExecuted = true;
											if (base.MyTask.Commands[commandIndex].GetParameter(PayloadLoader.LoadConfigString(39900)) != null && base.IsPropertyPlayAndUpdate) {
												if (base.MyTask.Commands[commandIndex].Group.Contains(PayloadLoader.LoadConfigString(39916)) || base.MyTask.Commands[commandIndex].Group.Contains(PayloadLoader.LoadConfigString(39942))) {
													this.testLogReport.RecordedImageName = base.MyTask.Commands[commandIndex].GetParameter(PayloadLoader.LoadConfigString(39978)).ToString();
												} else {
													this.testLogReport.RecordedImageName = base.MyTask.Commands[commandIndex].GetParameter(PayloadLoader.LoadConfigString(40000)).ToString();
												}
											}
											// For the five result groups, isRunWithSimilarWindows
											// takes the first error-free result's IsMatched, and
											// once it is false it stays false. For example,
											// matched, matched, unmatched gives true, true, false.
											// A mismatch on a command set to stop on mismatch also
											// stops play.
											if ((group.Equals(PayloadLoader.LoadConfigString(40016)) || group.Equals(PayloadLoader.LoadConfigString(40040)) || group.Equals(PayloadLoader.LoadConfigString(40088)) || group.Equals(PayloadLoader.LoadConfigString(40134)) || group.Equals(PayloadLoader.LoadConfigString(40190))) && string.IsNullOrEmpty(errorText)) {
												if (this.isRunWithSimilarWindows != null) {
													bool? similarWindows = this.isRunWithSimilarWindows;
													if (similarWindows.GetValueOrDefault() && similarWindows != null && !((ResultCommand)playCommand).IsMatched()) {
														this.isRunWithSimilarWindows = new bool?(false);
													}
												} else {
													this.isRunWithSimilarWindows = new bool?(((ResultCommand)playCommand).IsMatched());
												}
												if (((ResultCommand)playCommand).StopOnMismatch() && !((ResultCommand)playCommand).IsMatched()) {
													base.IsStopPlay = true;
												}
											}
											if (!string.IsNullOrEmpty(errorText)) {
												// With handlers on the stack, HandleError runs. If
												// that leaves loop error handling active, a kind-11
												// step is closed and the enclosing frame is resumed
												// or the current step finished, and then the flag is
												// cleared.
												if (base.ErrorCnt > 0 && base.StackErrorHandling != null && base.StackErrorHandling.Count > 0) {
													this.WriteCommandStatusLog(commandIndex, errorText, PayloadLoader.LoadConfigString(40240));
													this.HandleError(errorText, ref commandIndex);
													if (base.IsPropertyPlayAndUpdate) {
														this.testLogReport.CmdStartTime = this.GetTimestampText();
													}
													if (this.isInLoopErrorHandling && this.currentCommand != null) {
														if (((CommandStep)this.currentCommand).GetStepKind().Equals(11)) {
															this.GObjPool.ContainsKey<PoolItem>(PayloadLoader.LoadConfigString(40256));
															((CommandStep)this.currentCommand).Close();
														}
													}
													if (this.callStack != null && this.isInLoopErrorHandling) {
														if (this.callStack.Count >= 1) {
															this.currentCommand = this.callStack.Pop();
															((CommandStep)this.currentCommand).Resume();
														} else if (this.currentCommand != null) {
															((CommandStep)this.currentCommand).Finish();
															this.isSkippingBlock = false;
														}
													}
													this.isInLoopErrorHandling = false;
												} else {
													base.IsErrorHandling = false;
													base.IsStopPlay = true;
													lineNumberText = (commandIndex + 1).ToString();
													this.ReportError(errorText, lineNumberText);
												}
											}
										}
										// The snapshot runs only after an error-free command that
										// no earlier step has marked as already snapped. Each
										// snapshot adds one to totalDelayMilliseconds, which is
										// passed to WriteDurationReport.
										if (base.HasSnap || (base.IsVisualLogEnable && base.MyTask.Commands[commandIndex].AllowSnap)) {
											if (!base.IsSnapTaken && string.IsNullOrEmpty(errorText)) {
												this.TakeSnapPoint();
												this.totalDelayMilliseconds++;
											}
											base.IsSnapTaken = false;
										}
										// Each resolved command is disposed after its pass, even
										// when it was only resolved during fast-forward.
										playCommand.Dispose();
									}
								} catch (Exception ex) {
									// Any exception while a step is handled stops play after this
									// step with the exception's message as the error at its line.
									// The exception is logged and not rethrown.
									base.IsStopPlay = true;
									errorText = ex.Message;
									this.ReportError(errorText, (commandIndex + 1).ToString());
									Log.Write(global::Automation.Common.Log.Modules.Player, global::Automation.Common.Log.LogTypes.Exception, PayloadLoader.LoadConfigString(40268), ex.Message, ex);
								}
							}
						} else {
							this.CmdLineNo = commandIndex;
						}
						// The test log is updated here when there is no error, or for one group
						// even with an error. Other errored commands are logged by the stop path
						// just below.
						if (string.IsNullOrEmpty(errorText) || base.MyTask.Commands[commandIndex].Group.ToLower() == PayloadLoader.LoadConfigString(40302)) {
							this.UpdateTestLogForCommand(group, isExecuted, commandIndex, errorText);
						}
						// The index moves on before the stop check, so commandIndex - 1 below
						// refers to the command just handled.
						commandIndex++;
						totalElapsed += this.elapsedMilliseconds;
						this.elapsedMilliseconds = 0.0;
						// DoEvents lets pending UI input, such as the stop hot key, be seen before
						// the stop flags are read.
						Application.DoEvents();
						if (base.IsStopHotKeyFired || base.IsStopPlay) {
							if (base.HasSnap || (base.IsVisualLogEnable && base.MyTask.Commands[commandIndex - 1].AllowSnap)) {
								takeSnap = true;
							}
							this.FinishPlay(takeSnap);
							if (base.MyTask.Commands[commandIndex - 1].Group.ToLower() != PayloadLoader.LoadConfigString(40338) && !string.IsNullOrEmpty(errorText)) {
								this.UpdateTestLogForCommand(group, isExecuted, commandIndex - 1, errorText);
							}
							if (base.IsDebugPlay && base.DebugPlayClient.IsConnected) {
								this.UpdateDebugClient(-1, true);
							}
							// The suite's abort form is flagged only when the hot key stopped the
							// run, not when an error stopped it.
							if (base.IsFromRunSuite && base.IsStopHotKeyFired) {
								this.MyParent.runSuiteObject.DisplayAbortForm = true;
							}
							break;
						}
						if (!this.RunFromStepTrue && base.IsDebugPlay) {
							notifyDebugger = this.ProcessCommandAt(commandIndex);
						}
						// When the thread was suspended during the command, a pause outside the
						// runtime window starts a PauseHandler and clears both flags. Any other
						// suspension waits in WaitThread. A second stop check follows either way.
						if (base.IsThreadSuspended) {
							if (!base.IsRunTimeWindow) {
								if (base.IsPausePlay) {
									base.IsNextCmdOccur = true;
									PauseHandler pauseHandler = new PauseHandler();
									pauseHandler.Start();
									base.IsPausePlay = false;
									base.IsThreadSuspended = false;
								} else {
									Application.DoEvents();
									if (base.IsStopHotKeyFired) {
										if (!base.IsDebugPlay) {
											break;
										}
										this.UpdateDebugClient(-1, true);
										break;
									}
									base.IsNextCmdOccur = true;
									this.WaitThread();
								}
							} else {
								Application.DoEvents();
								if (base.IsStopHotKeyFired) {
									if (!base.IsDebugPlay) {
										break;
									}
									this.UpdateDebugClient(-1, true);
									break;
								}
								base.IsNextCmdOccur = true;
								this.WaitThread();
							}
							Application.DoEvents();
							if (base.IsStopHotKeyFired) {
								if (!base.IsDebugPlay) {
									break;
								}
								this.UpdateDebugClient(-1, true);
								break;
							}
							if (!this.RunFromStepTrue && base.IsDebugPlay) {
								notifyDebugger = this.ProcessCommandAt(commandIndex);
							}
						}
					} else {
						// Suspended before the command starts: the loop waits and then continues
						// without advancing, so the same commandIndex is examined again.
						base.IsNextCmdOccur = true;
						if (base.IsStopHotKeyFired) {
							if (!base.IsDebugPlay || !base.DebugPlayClient.IsConnected) {
								break;
							}
							this.UpdateDebugClient(-1, true);
							break;
						} else {
							this.WaitThread();
							Application.DoEvents();
							if (base.IsStopHotKeyFired) {
								if (!base.IsDebugPlay || !base.DebugPlayClient.IsConnected) {
									break;
								}
								this.UpdateDebugClient(-1, true);
								break;
							} else {
								if (!this.RunFromStepTrue && base.IsDebugPlay) {
									notifyDebugger = this.ProcessCommandAt(commandIndex);
									continue;
								}
								continue;
							}
						}
					}
				}
				if (base.IsPropertyPlayAndUpdate) {
					// The duration report is written only when some time was measured. The visual
					// log is built only in the TAPlayer player type.
					if (totalElapsed > 0.0) {
						this.WriteDurationReport(totalElapsed, this.totalDelayMilliseconds);
					}
					if (base.IsVisualLogEnable && Routines.PlayerType == global::Automation.Common.Routines.PlayerTypes.TAPlayer) {
						this.playerWindow.BuildVisualLog();
					}
				}
			} catch (Exception ex2) {
				// An unexpected failure outside the per-command handler is only logged. The
				// finally block and the outcome counting below still run.
				Log.Write(global::Automation.Common.Log.Modules.Player, global::Automation.Common.Log.LogTypes.Exception, PayloadLoader.LoadConfigString(40374), ex2.Message, ex2);
			} finally {
				// Always runs, even after a break or an exception. Data sources and connections
				// are released, terminal emulators are disposed, and the object pool is replaced
				// so the next run starts with an empty pool.
				this.DsDatabase.Dispose();
				this.DsExcel.Dispose();
				this.DsReadTextCsv.Dispose();
				this.DsXml.Dispose();
				this.ReleaseConnections();
				if (base.IsPropertyPlayAndUpdate) {
					this.testLogReport.TestEndTime = this.GetTimestampText();
				}
				this.GObjPool.TerminalEmulatorDispose<global::Cybele.TNBridge.TerminalEmulator>();
				this.GObjPool = new GenericObjectPool();
			}
			// Each path through this chain adds exactly one to either TaskComplete or TaskFail. A
			// recorded similar-windows mismatch turns what would be a completion into a failure.
			if (base.IsPropertyPlayAndUpdate) {
				this.testLogReport.CpFailed = this.TotalFailCheckPoint.ToString();
				this.testLogReport.CpPassed = this.TotalPassCheckPoint.ToString();
				if (string.IsNullOrEmpty(base.TaskErrorText) && !base.IsStopHotKeyFired) {
					if (this.isRunWithSimilarWindows != null && !this.isRunWithSimilarWindows.Value) {
						base.TaskFail++;
						if (Routines.PlayerType == global::Automation.Common.Routines.PlayerTypes.TAPlayer) {
							this.ShowMismatchResult();
						}
					} else {
						base.TaskComplete++;
						if (Routines.PlayerType == global::Automation.Common.Routines.PlayerTypes.TAPlayer) {
							this.ShowCompletedResult();
						}
					}
				} else if (base.IsErrorHandling) {
					if (base.IsErrorOcurred) {
						if (!base.IsTaskStatusInErrHandling && !base.IsStopHotKeyFired) {
							if (this.isRunWithSimilarWindows != null && !this.isRunWithSimilarWindows.Value) {
								base.TaskFail++;
								if (Routines.PlayerType == global::Automation.Common.Routines.PlayerTypes.TAPlayer) {
									this.ShowMismatchResult();
								}
							} else {
								base.TaskComplete++;
								if (Routines.PlayerType == global::Automation.Common.Routines.PlayerTypes.TAPlayer) {
									this.ShowCompletedResult();
								}
							}
						} else {
							base.TaskFail++;
							if (Routines.PlayerType == global::Automation.Common.Routines.PlayerTypes.TAPlayer) {
								if (this.isRunWithSimilarWindows != null && !this.isRunWithSimilarWindows.Value) {
									this.ShowMismatchResult();
								} else {
									this.ShowFailedResult();
								}
							}
						}
					} else if (!base.IsStopHotKeyFired) {
						base.TaskComplete++;
						if (Routines.PlayerType == global::Automation.Common.Routines.PlayerTypes.TAPlayer) {
							this.ShowCompletedResult();
						}
					} else {
						base.TaskFail++;
						if (Routines.PlayerType == global::Automation.Common.Routines.PlayerTypes.TAPlayer) {
							if (this.isRunWithSimilarWindows != null && !this.isRunWithSimilarWindows.Value) {
								this.ShowMismatchResult();
							} else {
								this.ShowFailedResult();
							}
						}
					}
				} else if (string.IsNullOrEmpty(errorText) && !base.IsStopHotKeyFired) {
					base.TaskComplete++;
					if (Routines.PlayerType == global::Automation.Common.Routines.PlayerTypes.TAPlayer) {
						this.ShowCompletedResult();
					}
				} else {
					base.TaskFail++;
					if (Routines.PlayerType == global::Automation.Common.Routines.PlayerTypes.TAPlayer) {
						if (this.isRunWithSimilarWindows != null && !this.isRunWithSimilarWindows.Value) {
							this.ShowMismatchResult();
						} else {
							this.ShowFailedResult();
						}
					}
				}
				// TestStatus starts at a default and is overridden in priority order: mismatch,
				// then hot key, then handled error, then any remaining error text.
				this.testLogReport.TestStatus = PayloadLoader.LoadConfigString(40408);
				if (this.isRunWithSimilarWindows != null && !this.isRunWithSimilarWindows.Value) {
					this.testLogReport.TestStatus = PayloadLoader.LoadConfigString(40424);
				} else if (base.IsStopHotKeyFired) {
					this.testLogReport.TestStatus = PayloadLoader.LoadConfigString(40440);
				} else if (base.IsErrorHandling && base.IsErrorOcurred && !base.IsTaskStatusInErrHandling) {
					this.testLogReport.TestStatus = PayloadLoader.LoadConfigString(40456);
				} else if (!string.IsNullOrEmpty(errorText) || !string.IsNullOrEmpty(base.ErrorText)) {
					this.testLogReport.TestStatus = PayloadLoader.LoadConfigString(40472);
				}
				// Only a top-level executor with no parent clears the error flags, so a parent
				// still sees them after a child run.
				if (this.MyParent == null) {
					base.IsTaskStatusInErrHandling = false;
					base.IsErrorOcurred = false;
				}
				this.testLogReport.TestSource = base.TaskSourceString;
				this.testLogReport.TotalWarning = this.TotalWarning.ToString();
				this.testLogReport.PlayBrowserType = this.GetPlayBrowserType(this.PlayBrowserType);
				this.testLogReport.SetTestLogProperties();
				// The date strings built before the loop are stored with the test log here.
				this.testLogReport.SaveTestLogData(base.ApplicationPath, base.TaskFilePath, this.lastErrorLine, this.checkPointNote);
				if (base.IsFromRunSuite) {
					this.UpdateRunSuiteReport();
				}
			}
		}
	}
}
