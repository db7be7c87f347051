/*
 * Plays another task file as a child of the current player task, CmdTask. ReadAndPlayCommand reads
 * the file name, replay speed, shared variable names and repeat settings from the command's
 * parameters. It then either runs the task through RunTaskInternal or, in the task-DLL mode chosen
 * at construction, only turns the file name into a full path. RunTaskInternal checks the path and
 * copies the listed global variables into name/value pairs. It runs a ConcreteTaskExecutor linked
 * to CmdTask, then copies variables back and sets IsTaskPassed from the executor's counters.
 * LoadRepeatSettings fills the same repeat fields from a saved task's properties instead of from a
 * command.
 */
using System;
using Automation.Core.TaskModel.CommandModel;
using TA.Player;
using System.Windows.Forms;
using System.IO;
using TA.Player.Properties;
using Automation.Common;
using Automation.Core;
using Automation.Core.TaskModel;
using Automation.Core.Shared.Enums;
using Cybele.TNBridge;
using Payload.Core;
using PlayCommandHandlers;

namespace PlayCommandHandlers
{
	internal class PlayTaskCommand : PlayCommand
	{
		public PlayTaskCommand()
		{
			
		}
		/// <summary>
		/// isTaskDll is set only here; the parameterless constructor leaves it false, so variable
		/// lookup on the file name and the actual run both happen.
		/// </summary>
		public PlayTaskCommand(bool istaskdll)
		{
			
			isTaskDll = istaskdll;
		}

		/// <summary>
		/// Filled by PrepareGlobalVariables as alternating name and value entries and handed to the
		/// executor; when that method skips its work the array keeps its earlier contents.
		/// </summary>
		private string[] passedVariables;



		private bool isTaskDll;

		/// <summary>
		/// Repeat key and repeat value joined by a configured separator; passed to the executor and
		/// split back into its parts by ParseRepeatSpec.
		/// </summary>
		public string RepeatSpec;


		private string taskFile;

		public string TaskFile
		{
			get { return taskFile; }
			set { taskFile = value; }
		}

		private int replaySpeedType;

		public int ReplaySpeedType
		{
			get { return replaySpeedType; }
			set { replaySpeedType = value; }
		}

		private string globalVarNames;

		public string GlobalVarNames
		{
			get { return globalVarNames; }
			set { globalVarNames = value; }
		}

		private int repeatType;

		public int RepeatType
		{
			get { return repeatType; }
			set { repeatType = value; }
		}

		private string repeatTimes;

		public string RepeatTimes
		{
			get { return repeatTimes; }
			set { repeatTimes = value; }
		}

		private bool isPreparedOnly;

		public bool IsPreparedOnly
		{
			get { return isPreparedOnly; }
			set { isPreparedOnly = value; }
		}

		private string repeatKey;

		public string RepeatKey
		{
			get { return repeatKey; }
			set { repeatKey = value; }
		}



		private string repeatValue;


		public string RepeatValue
		{
			get { return repeatValue; }
			set { repeatValue = value; }
		}

		private bool isTaskPassed;

		public bool IsTaskPassed
		{
			get { return isTaskPassed; }
			set { isTaskPassed = value; }
		}

		private bool isRepeatOnError;

		public bool IsRepeatOnError
		{
			get { return isRepeatOnError; }
			set { isRepeatOnError = value; }
		}

		private string sourceKind;

		public string SourceKind
		{
			get { return sourceKind; }
			set { sourceKind = value; }
		}

		private string sourceName;

		public string SourceName
		{
			get { return sourceName; }
			set { sourceName = value; }
		}

		private string sourceArgument;

		public string SourceArgument
		{
			get { return sourceArgument; }
			set { sourceArgument = value; }
		}

		/// <summary>
		/// Zero means no explicit count, and RunTaskInternal then uses CmdTask.PlayBrowserType
		/// instead.
		/// </summary>
		private int repeatBrowserCount;

		public int RepeatBrowserCount
		{
			get { return repeatBrowserCount; }
			set { repeatBrowserCount = value; }
		}

		public override string ReadAndPlayCommand(ICommand cmd)
		{
			string result = string.Empty;
			if (!isTaskDll)
			{
				// Outside task-DLL mode the parameter may name a variable, so its value is looked
				// up through CmdTask; in DLL mode the raw text is kept.
				TaskFile = CmdTask.FindVariableValue(Convert.ToString(cmd.GetParameter(Payload.Core.PayloadLoader.LoadConfigString(89836))));
			}
			else
			{
				TaskFile = Convert.ToString(cmd.GetParameter(Payload.Core.PayloadLoader.LoadConfigString(89848)));
			}
			ReplaySpeedType = Convert.ToInt32(cmd.GetParameter(Payload.Core.PayloadLoader.LoadConfigString(89860)));
			GlobalVarNames = Convert.ToString(cmd.GetParameter(Payload.Core.PayloadLoader.LoadConfigString(89874)));
			
			RepeatType = Convert.ToInt32(cmd.GetParameter(Payload.Core.PayloadLoader.LoadConfigString(89884)));

			// A missing or non-numeric browser count falls back to 0 rather than failing the whole
			// command.
			try
			{
				RepeatBrowserCount = Convert.ToInt32(cmd.GetParameter(Payload.Core.PayloadLoader.LoadConfigString(89900)));
			}
			catch
			{
				RepeatBrowserCount = 0;
			}


			
			// Only repeat types 1, 2 and 3 read further parameters; any other value leaves the
			// repeat fields as they were.
			int again = RepeatType;
			switch (again)
			{
				case 1:
				{
					RepeatTimes =
						Convert.ToString(cmd.GetParameter(Payload.Core.PayloadLoader.LoadConfigString(89918)));
					IsRepeatOnError =
						Convert.ToBoolean(cmd.GetParameter(Payload.Core.PayloadLoader.LoadConfigString(89932)));
					RepeatKey =
						Convert.ToString(cmd.GetParameter(Payload.Core.PayloadLoader.LoadConfigString(89946)));
					RepeatValue =
						Convert.ToString(cmd.GetParameter(Payload.Core.PayloadLoader.LoadConfigString(89958)));

					RepeatSpec = RepeatKey + Payload.Core.PayloadLoader.LoadConfigString(89970) + RepeatValue;
					break;
				}
				// Type 2 reads the same settings as type 1 except RepeatTimes.
				case 2:
				{
					IsRepeatOnError =
						Convert.ToBoolean(cmd.GetParameter(Payload.Core.PayloadLoader.LoadConfigString(89976)));
					RepeatKey =
						Convert.ToString(cmd.GetParameter(Payload.Core.PayloadLoader.LoadConfigString(89990)));
					RepeatValue =
						Convert.ToString(cmd.GetParameter(Payload.Core.PayloadLoader.LoadConfigString(90002)));

					RepeatSpec = RepeatKey + Payload.Core.PayloadLoader.LoadConfigString(90014) + RepeatValue;
					break;
				}
				case 3:
				{
					SourceKind =
						Convert.ToString(cmd.GetParameter(Payload.Core.PayloadLoader.LoadConfigString(90020)));
					SourceName =
						Convert.ToString(cmd.GetParameter(Payload.Core.PayloadLoader.LoadConfigString(90028)));
					SourceArgument =
						Convert.ToString(cmd.GetParameter(Payload.Core.PayloadLoader.LoadConfigString(90038)));

					// For type 3, RepeatTimes holds no count but the source kind, name and
					// argument joined by configured separators.
					RepeatTimes = SourceKind +
							 Payload.Core.PayloadLoader.LoadConfigString(90048) +
							 SourceName + Payload.Core.PayloadLoader.LoadConfigString(90054) +
							 SourceArgument;
					IsRepeatOnError =
						Convert.ToBoolean(cmd.GetParameter(Payload.Core.PayloadLoader.LoadConfigString(90060)));
					RepeatKey =
						Convert.ToString(cmd.GetParameter(Payload.Core.PayloadLoader.LoadConfigString(90074)));
					RepeatValue =
						Convert.ToString(cmd.GetParameter(Payload.Core.PayloadLoader.LoadConfigString(90086)));

					RepeatSpec = RepeatKey + Payload.Core.PayloadLoader.LoadConfigString(90098) + RepeatValue;
					break;
				}
			}

			// In DLL mode nothing is played and the empty result is returned; only TaskFile is
			// rewritten.
			if (!isTaskDll)
			{
				result = RunTaskInternal();
			}
			else
			{
				ResolveTaskFilePath();
			}
			return result;
		}

		public void LoadRepeatSettings(string file)
		{
			// Opens the saved task file as a Task and copies its repeat properties into this
			// command's fields, so no command parameters are needed.
			if (Payload.Core.PayloadLoader.ValidateStage(1060))
			{
				ITask task = new Task(file, string.Empty, TaskTypes.Standard,
									  TaskOpenModes.NormalMode);
				RepeatType = Convert.ToInt32(task.Properties.RepeatType);
				RepeatTimes = task.Properties.RepeatTimes;
				IsRepeatOnError = task.Properties.IsRepeatOnError;
				ReplaySpeedType = task.Properties.ReplaySpeedType;
				RepeatSpec = task.Properties.RepeatInterval;
				// Type 0 needs no parsing; types 1 and 2 split RepeatSpec into key and value, and
				// type 3 also splits RepeatTimes into its source parts.
				switch (RepeatType)
				{
					case 0:
					{
						break;
					}
					case 1:
					{
						ParseRepeatSpec(RepeatSpec);
						break;
					}
					case 2:
					{
						ParseRepeatSpec(RepeatSpec);
						break;
					}
					case 3:
					{
						ParseSourceSpec(RepeatTimes);
						ParseRepeatSpec(RepeatSpec);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Splits on ':' and uses only the first two pieces. For "k:v" RepeatKey becomes k and
		/// RepeatValue becomes v; an empty piece, as in ":v", leaves the earlier key in place.
		/// </summary>
		public void ParseRepeatSpec(string time)
		{
			if (!string.IsNullOrEmpty(time))
			{
				string[] s = time.Split(new char[] {':'});
				if (!string.IsNullOrEmpty(s[0]))
				{
					RepeatKey = Convert.ToString(s[0]);
				}
				if (!string.IsNullOrEmpty(s[1]))
				{
					RepeatValue = Convert.ToString(s[1]);
				}
			}
		}

		/// <summary>
		/// Splits on ':' and assigns the first three pieces in order to SourceKind, SourceName and
		/// SourceArgument; a null or empty input leaves all three unchanged.
		/// </summary>
		public void ParseSourceSpec(string weekday)
		{
			if (!string.IsNullOrEmpty(weekday))
			{
				string[] s = weekday.Split(new char[] {':'});

				SourceKind = Convert.ToString(s[0]);
				SourceName = Convert.ToString(s[1]);
				SourceArgument = Convert.ToString(s[2]);
			}
		}

		/// <summary>
		/// Validates the path, builds the child executor from the repeat fields, runs it with
		/// parent and child links set, then derives IsTaskPassed from its counters.
		/// </summary>
		public string RunTaskInternal()
		{
			ConcreteTaskExecutor player = null;
			var result = string.Empty;
			string error;

			if (!Payload.Core.PayloadLoader.ValidateStage(1064))
			{
				error = ValidateTaskFile();

				// A validation message ends the run before any executor exists; it is returned as
				// the command result with the task marked failed.
				if (!string.IsNullOrEmpty(error))
				{
					IsTaskPassed = false;
					return error;
				}

				PrepareGlobalVariables();

				// Error handling for the child is forced on when CmdTask.isIgnoreErrorMessage is
				// true; otherwise it follows CmdTask.IsErrorhandlingOn().
				player = new
					ConcreteTaskExecutor(
					   RepeatType, RepeatTimes, RepeatSpec,
					   IsRepeatOnError, ReplaySpeedType,
					   CmdTask.isIgnoreErrorMessage == true ? true : CmdTask.IsErrorhandlingOn(),
					   passedVariables, CmdTask.IsStealthMode);

				// The stop and pause keys are reset before the child starts and set again through
				// SetStopAndPauseTaskKey after it finishes.
				CmdTask.ResetStopAndPauseTaskey();
				player.TaskFilePath = TaskFile;
				player.TaskSource = CmdTask.TaskSource;
				if (RepeatBrowserCount == 0)
				{
					player.RepeatBrowsers = CmdTask.PlayBrowserType.ToString();
				}
				else
				{
					player.RepeatBrowsers = RepeatBrowserCount.ToString();
				}
				// These links let CmdTask reach the running child; both are cleared once
				// ExecuteTask returns.
				CmdTask.ContainChild = true;
				CmdTask.MyChild = player;
				player.MyParent = CmdTask;
				player.ExecuteTask();
				

			}
			
			CmdTask.ContainChild = false;
			CmdTask.MyChild = null;
			System.GC.Collect();


			error = player.TaskErrorText;

			// Variables flow back to the parent only when the child reports no error text.
			if (string.IsNullOrEmpty(error))
			{
				SyncGlobalVariables(player);
			}
			CmdTask.SetStopAndPauseTaskKey();
			// With at least one failed checkpoint the task passes if the run was not stopped or
			// TaskFail is below 1. For example, 2 failed checkpoints, IsStopPlay true and TaskFail
			// 1 give false. Without failed checkpoints only TaskFail decides.
			if (player.TotalFailCheckPoint >= 1)
			{
				IsTaskPassed = !player.IsStopPlay || player.TaskFail < 1;
			}
			else
			{
				IsTaskPassed = player.TaskFail < 1;
			}

			// A fired stop hotkey marks the task failed whatever the counters say.
			if (player.IsStopHotKeyFired)
				IsTaskPassed = false;

			if (!player.IsTaskStatusInErrHandling)
				if (IsTaskPassed) IsTaskPassed = true;

			// A finished run returns an empty string; success or failure is reported only through
			// IsTaskPassed.
			result = string.Empty;

			return result;
		}

		/// <summary>
		/// Rewrites TaskFile to the part after CommonMethods.BaseTaskFolder, prefixed with the
		/// application path, and returns whether that folder was found.
		/// </summary>
		private bool ResolveTaskFilePath()
		{
			if (Payload.Core.PayloadLoader.ValidateStage(1068))
			{
				TaskFile = Routines.GetApplicationPath() + TaskFile;
				return true;
			}
			bool result = false;
			int index = TaskFile.IndexOf(CommonMethods.BaseTaskFolder);
			// A match at position 0 is treated like no match, and the method returns false with
			// TaskFile unchanged.
			if (index > 0)
			{
				if (!isTaskDll)
				{
					// For the psh and pus sources the trimmed path also has GetAaRoot replaced by
					// GetRelativePath before the application path is prefixed.
					if (CmdTask.TaskSource.Equals(CommonMethods.PlayerSource.psh.ToString()) || CmdTask.TaskSource.Equals(CommonMethods.PlayerSource.pus.ToString()))
					{
						TaskFile = TaskFile.Substring(index + CommonMethods.BaseTaskFolder.Length);

						TaskFile = TaskFile.Replace(CommonMethods.GetAaRoot, CommonMethods.GetRelativePath);
						TaskFile = Routines.GetApplicationPath() + TaskFile;
					}
					else
					{
						TaskFile = TaskFile.Substring(index + CommonMethods.BaseTaskFolder.Length);
						TaskFile = Routines.GetApplicationPath() + TaskFile;
					}
				}
				else
				{
					TaskFile = TaskFile.Substring(index + CommonMethods.BaseTaskFolder.Length);
					TaskFile = Routines.GetApplicationPath() + TaskFile;
				}
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}
		/// <summary>
		/// Returns null or empty when the file can be played and a message otherwise. It may also
		/// rewrite TaskFile to a full path, which RunTaskInternal then hands to the executor.
		/// </summary>
		public string ValidateTaskFile()
		{
			string error = null;
			if (!Payload.Core.PayloadLoader.ValidateStage(1072))
			{
				error = string.Empty;
				if (string.IsNullOrEmpty(TaskFile))
				{
					error = string.Format(GlobalResources.RunTaskFileNotFound, TaskFile);
					return error;
				}

				// Players other than NormalPlayer keep only the file name and look for it under
				// CmdTask.ApplicationPath plus a configured segment.
				if (Automation.Common.Routines.PlayerType != Automation.Common.Routines.PlayerTypes.NormalPlayer)
				{
					string filename = Path.GetFileName(TaskFile);
					TaskFile = CmdTask.ApplicationPath + Payload.Core.PayloadLoader.LoadConfigString(90104) + filename;
				}
				else
				{
					if (!ResolveTaskFilePath())
					{
						error = string.Format(Payload.Core.PayloadLoader.LoadConfigString(90110), new object[]
						{
							CmdTask.ApplicationPath
						});
						return error;
					}
				}

				if (File.Exists(TaskFile))
				{
					// A wrong extension sets the message without returning, so the self-reference
					// check below can still replace it.
					if (!Path.GetExtension(TaskFile).Trim().ToLower().EndsWith(CommonMethods.TaskFileExtension))
					{
						error = string.Format(GlobalResources.RunTaskFileNotFound, TaskFile);
					}
				}
				else
				{
					error = string.Format(GlobalResources.RunTaskFileNotFound, TaskFile);
					return error;
				}
			}
			// A path equal, ignoring case, to the parent's own TaskFilePath is rejected with a
			// message naming both paths.
			if (TaskFile.ToLower().Equals(CmdTask.TaskFilePath.ToLower()))
			{
				error = Payload.Core.PayloadLoader.LoadConfigString(90248) + TaskFile +
						Payload.Core.PayloadLoader.LoadConfigString(90294) + CmdTask.TaskFilePath +
						Payload.Core.PayloadLoader.LoadConfigString(90356);
			}
			return error;
		}

		/// <summary>
		/// Splits GlobalVarNames on ';' and stores a name and value pair for each name the parent
		/// knows. For "a;b;c" with only a and c known, the array has 6 slots: a, its value, c, its
		/// value, then two nulls.
		/// </summary>
		private void PrepareGlobalVariables()
		{
			if (Payload.Core.PayloadLoader.ValidateStage(1076) && GlobalVarNames != null)
			{
				string[] varnames = GlobalVarNames.Split(new char[] { ';' });
				int allocSize = varnames.Length;
				passedVariables = new string[(allocSize + allocSize)];
				int index = 0;
				foreach (string varName in varnames)
				{
					// Names are compared without case after a configured substring is removed from
					// the requested name, but the unmodified name is stored and used for the value
					// lookup.
					PlayVariable isPresent = CmdTask.GlobalVars.Find(item =>
					item.VariableName.ToLower() == varName.ToLower().Replace(Payload.Core.PayloadLoader.LoadConfigString(360642), ""));
					if (isPresent != null)
					{
						string value = CmdTask.FindVariableValue(varName);
						passedVariables[index] = varName;
						index++;
						passedVariables[index] = value;
						index++;
					}
				}
			}
		}

		/// <summary>
		/// Copies each listed variable's value from the finished child back into the parent, the
		/// reverse of PrepareGlobalVariables.
		/// </summary>
		private void SyncGlobalVariables(ConcreteTaskExecutor player)
		{
			if (Payload.Core.PayloadLoader.ValidateStage(1080)) { }
			else
				if (GlobalVarNames != null)
				{
					string[] varnames = GlobalVarNames.Split(new char[] { ';' });
					foreach (string varName in varnames)
					{
						PlayVariable isPresent = CmdTask.GlobalVars.Find(item =>
							item.VariableName.ToLower() == varName.ToLower().Replace(Payload.Core.PayloadLoader.LoadConfigString(360648), ""));
						if (isPresent != null)
						{
							// The variable must exist in both the parent and the child before the
							// child's value overwrites the parent's.
							PlayVariable pVariable = player.GlobalVars.Find(pVaraible =>
							pVaraible.VariableName.ToLower().Equals(varName.ToLower().Replace(Payload.Core.PayloadLoader.LoadConfigString(360654), "")));
							if (pVariable != null)
							{
								string value = player.FindVariableValue(varName);
								CmdTask.SetVariableValue(varName, value);
							}
						}
					}
				}
		}


	}
}
