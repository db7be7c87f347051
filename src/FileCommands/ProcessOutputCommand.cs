/*
 * Runs an external script over a file named by a task command and keeps the first line the script
 * prints. ReadAndPlayCommand checks the command name, resolves the path and sheet through task
 * variables, sets SaveToVariable, then calls RunProcess. RunProcess checks the extension, may
 * rewrite a missing path to a location under CmdTask.ApplicationPath, starts the process with
 * redirected streams and stores the first output line in the named variable. The returned string
 * and ResultText are empty on success and hold a message otherwise. RunProcess can change
 * filePath, so later calls on the same instance see the rewritten path.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Automation.Common;
using TA.Player;

namespace FileCommands
{
	internal class ProcessOutputCommand : PlayCommand
	{
		/// <summary>
		/// Starts empty and gets the script's error-stream text appended on each run, so it grows
		/// across runs on one instance unless a failure message overwrites it.
		/// </summary>
		public string ResultText;
		/// <summary>
		/// Set only by ReadAndPlayCommand; while false, RunProcess neither rewrites task-folder
		/// paths nor stores output in a variable.
		/// </summary>
		public bool SaveToVariable;
		/// <summary>
		/// RunProcess may replace this when the file is not found, so GetFilePath can return a path
		/// other than the one that was set.
		/// </summary>
		private string filePath;
		public string GetFilePath()
		{
			return this.filePath;
		}
		public void SetFilePath(string value)
		{
			this.filePath = value;
		}
		private string sheetName;
		public string GetSheetName()
		{
			return this.sheetName;
		}
		public void SetSheetName(string value)
		{
			this.sheetName = value;
		}
		private string outputVariableName;
		public string GetOutputVariableName()
		{
			return this.outputVariableName;
		}
		public void SetOutputVariableName(string value)
		{
			this.outputVariableName = value;
		}
		/// <summary>
		/// Returns an empty string when the name does not match or the run succeeds, otherwise a
		/// message; exceptions are logged and their message returned.
		/// </summary>
		public override string ReadAndPlayCommand(Automation.Core.TaskModel.CommandModel.ICommand currentCommandObj)
		{
			string result = string.Empty;
			try
			{
				// Trimming and lower-casing make the name match regardless of surrounding spaces
				// or case.
				string commandName = currentCommandObj.Name.Trim().ToLower();
				if (commandName == "\x0006d0ed" + "\x000500e0" + "\x00079c8a" + "\x0009d7cb" + "\x0006ce2e" + "\x000a21e3" + "\x0005a2ed")
				{
					// Path and sheet go through FindVariableValue, while the output parameter is
					// kept as given because it is later used as a variable name for
					// SetVariableValue.
					this.SetFilePath(CmdTask.FindVariableValue(System.Convert.ToString(currentCommandObj.GetParameter("\x0006d0ef" + "\x000500f5" + "\x00079c80" + "\x0009d7c4" + "\x0006ce01" + "\x000a21c5" + "\x0005a2e3"))));
					this.SetSheetName(CmdTask.FindVariableValue(System.Convert.ToString(currentCommandObj.GetParameter("\x0006d0ef" + "\x0005000c" + "\x00079c93" + "\x0009d7c2" + "\x00071fb4" + "\x000a21d9" + "\x0005a2f9"))));
					this.SetOutputVariableName(System.Convert.ToString(currentCommandObj.GetParameter("\x0006d0ef" + "\x00050025" + "\x00079c86" + "\x0009d7dc" + "\x0006ce34" + "\x000a21c3" + "\x0005a2f3")));
					this.SaveToVariable = true;
					result = this.RunProcess();
				}
			}
			catch (System.Exception ex)
			{
				result = ex.Message;
				Log.Write(Log.Modules.Execution, Log.LogTypes.Error, "\x0006d0ff" + "\x00050013" + "\x00079ceb" + "\x0009d7ca" + "\x0006ce3e" + "\x000a21c6" + "\x0005a29c" + "\x0004fada" + "\x0009881f" + "\x0005d67b" + "\x0008b938" + "\x0007d9af" + "\x0009a783", string.Empty, ex);
			}
			return result;
		}
		public string RunProcess()
		{
			string result = string.Empty;
			// Rejects an empty path or one whose extension ends with neither accepted suffix; this
			// check runs before existence is tested.
			if (string.IsNullOrEmpty(this.GetFilePath()) || (!Path.GetExtension(this.GetFilePath()).ToLower().EndsWith("\x0009754c" + "\x0002b319" + "\x0000c0c5") && !Path.GetExtension(this.GetFilePath()).ToLower().EndsWith("\x0009754c" + "\x0002b319" + "\x0000c0d2")))
			{
				this.ResultText = (result = string.Format("\x000430c2" + "\x00046fe9" + "\x0005030d" + "\x0005c4bc" + "\x0006371d" + "\x0007bab7" + "\x000a8f9c" + "\x0005c9fa" + "\x0005000c" + "\x0005d085" + "\x0005398c" + "\x00053655" + "\x00069ba4" + "\x0003cde9", this.GetFilePath()));
				return result;
			}
			// Keeps the path as given so the player-mode error can report it instead of the
			// rewritten one.
			string originalFilePath = string.Empty;
			// With a player type set, a missing file is looked for by file name alone under the
			// application path.
			if (Routines.PlayerType != Routines.PlayerTypes.None)
			{
				if (!File.Exists(this.GetFilePath()))
				{
					originalFilePath = this.GetFilePath();
					string fileName = Path.GetFileName(this.GetFilePath());
					this.SetFilePath(CmdTask.ApplicationPath + "\x0005c5ae" + fileName);
				}
			}
			else
			{
				// Otherwise only a missing path containing the marker text is rebased: the part
				// after BaseTaskFolder is appended to ApplicationPath. If BaseTaskFolder were "T"
				// and the path "C:\T\a.x", index is 3 and the kept part is "\a.x"; an index of 0
				// leaves the path unchanged.
				if (!File.Exists(this.GetFilePath().Trim()) && this.GetFilePath().Trim().Contains("\x00043195" + "\x00010f93" + "\x00017ae1" + "\x0000f597" + "\x0001ba18"))
				{
					string relativePath = this.GetFilePath();
					if (this.SaveToVariable)
					{
						int index = relativePath.IndexOf(CommonMethods.BaseTaskFolder);
						if (index > 0)
						{
							relativePath = relativePath.Substring(index + CommonMethods.BaseTaskFolder.Length);
							this.SetFilePath(CmdTask.ApplicationPath + "\x0005c438" + relativePath);
						}
					}
				}
			}
			// Still missing after any rewrite ends the run with a message and no process is
			// started.
			if (!File.Exists(this.GetFilePath()))
			{
				if (Routines.PlayerType != Routines.PlayerTypes.None)
				{
					this.ResultText = (result = string.Format("\x00048fbf" + "\x00029c65" + "\x0006b0ff" + "\x0006325c" + "\x000500cc" + "\x00037a9e" + "\x0005e77c" + "\x00055710" + "\x0004e3cc" + "\x00028eab" + "\x00031104" + "\x00064afd" + "\x000a5660" + "\x0006c989" + "\x00069c3f" + "\x00055336" + "\x00048b67" + "\x00029f3b" + "\x0006b4ab" + "\x00068003" + "\x00036c4c" + "\x000624b1" + "\x00075be5" + "\x0006ca74" + "\x0004069b" + "\x00044b45" + "\x000308da", originalFilePath));
				}
				else
				{
					this.ResultText = (result = string.Format("\x00048fbf" + "\x00029c65" + "\x0006b0ff" + "\x0006325c" + "\x000500cc" + "\x00037a9e" + "\x0005e77c" + "\x00055710" + "\x0004e3cc" + "\x00028eab" + "\x00031104" + "\x00064afd" + "\x000a5660" + "\x0006c989" + "\x00069c3f" + "\x00055336" + "\x00048b67" + "\x00029f3b" + "\x0006b4ab" + "\x00068003" + "\x0003aa59" + "\x0004f9e9" + "\x00053655" + "\x0003e57f" + "\x0006c7ea" + "\x0006b3aa" + "\x000215bf" + "\x00042ca3" + "\x00014d5e" + "\x00065c07", this.GetFilePath()));
				}
				return result;
			}
			// A second suffix check picks the files that are actually run; files passing only the
			// first check get the message in the else branch.
			if (Path.GetExtension(this.GetFilePath()).ToLower().EndsWith("\x0009754c" + "\x0002b319" + "\x0000c125") || Path.GetExtension(this.GetFilePath()).ToLower().EndsWith("\x0009754c" + "\x0002b319" + "\x0000c138"))
			{
				try
				{
					// The script is picked by suffix and resolved against the application's
					// startup folder.
					string scriptPath = Path.Combine(Application.StartupPath, Path.GetExtension(this.GetFilePath()).ToLower().EndsWith("\x0009754c" + "\x0002b319" + "\x0000c0dc") ? "\x000214ef" + "\x0006df71" + "\x00065269" + "\x000769e0" + "\x0006887e" + "\x00030a0b" + "\x00066864" + "\x00064c6c" + "\x0007445f" + "\x0004d1c1" + "\x0005f294" + "\x0007c4c0" + "\x00072166" + "\x0006a188" + "\x000191f1" + "\x0007b4da" + "\x00044b21" + "\x00046b15" + "\x00044c9b" + "\x0003890f" + "\x000615bf" + "\x00020d3d" + "\x00066804" : "\x000191dc" + "\x0003d104" + "\x00052e49" + "\x0005bcd0" + "\x00025979" + "\x0002a3f3" + "\x0003ad9c" + "\x00044de8");
					// With no arguments, Format only joins the fixed text on each side of the
					// path.
					scriptPath = string.Format("\x0004253d" + scriptPath + "\x0002543a", new object[0]);
					// The script comes first, then the sheet name, then the data file, separated
					// by fixed text.
					string arguments = "\x0009de52" + scriptPath + "\x0008edef" + this.GetSheetName() + "\x000054ed" + this.GetFilePath() + "\x00005578";
					Process process = new Process();
					// The executable is resolved under the system directory, not through the
					// search path.
					process.StartInfo.FileName = Path.Combine(System.Environment.SystemDirectory, "\x00061c67" + "\x00030df0" + "\x0001ae56" + "\x000287e9" + "\x000762a6" + "\x0007be41" + "\x0006746e" + "\x00019625" + "\x00063da9" + "\x00016476" + "\x000610dd" + "\x0007908e" + "\x000156bc" + "\x00052b98" + "\x000134f5" + "\x000134f5" + "\x0002438f");
					process.StartInfo.Arguments = arguments;
					// Redirecting the streams requires UseShellExecute to be false.
					process.StartInfo.UseShellExecute = false;
					process.StartInfo.CreateNoWindow = true;
					process.StartInfo.RedirectStandardOutput = true;
					process.StartInfo.RedirectStandardError = true;
					Process runningProcess = process;
					runningProcess.Start();
					StreamReader standardError = runningProcess.StandardError;
					StreamReader standardOutput = runningProcess.StandardOutput;
					string output = string.Empty;
					// Both streams are read while the script runs, so a script that writes more
					// than a pipe holds is not blocked before it can exit.
					System.Threading.Tasks.Task<string> errorText = standardError.ReadToEndAsync();
					// Only the first line of standard output is kept as the result value.
					output += standardOutput.ReadLine();
					// The rest of the output is read and discarded.
					standardOutput.ReadToEnd();
					// Spins without sleeping until the process exits, so ExitCode can be read
					// below.
					do
					{
					}
					while (!runningProcess.HasExited);
					// Result waits for the error stream to finish; this text goes to ResultText
					// only, not to the returned value.
					this.ResultText += errorText.Result;
					// A nonzero exit code replaces both ResultText and the return value with a
					// fixed message, dropping the error-stream text.
					if (runningProcess.ExitCode != 0)
					{
						this.ResultText = (result = "\x00015aa7" + "\x00013241" + "\x00008dda" + "\x000637c8" + "\x0005db0d" + "\x000631c1" + "\x0005dd9a" + "\x0004ae30" + "\x00011c43" + "\x00002f2d" + "\x00019ae5" + "\x00002f2d" + "\x0006a1e0" + "\x00024c53" + "\x0002aec6" + "\x000151be" + "\x0002aec6" + "\x00002f1b" + "\x00013205" + "\x00008dda" + "\x00066b6c" + "\x00052f94" + "\x000366de" + "\x00044a7c" + "\x000204a2" + "\x000050cf" + "\x0007bab7" + "\x000a8f9c" + "\x00068605" + "\x00022b57" + "\x000215ac" + "\x0000ce43" + "\x0006d0de" + "\x00030e8d" + "\x00002f00");
					}
					// The first line is stored even after a nonzero exit; an empty first line
					// leaves the variable unchanged.
					if (this.SaveToVariable && !string.IsNullOrEmpty(output) && !string.IsNullOrEmpty(this.GetOutputVariableName()))
					{
						CmdTask.SetVariableValue(this.GetOutputVariableName(), output);
					}
					// Not reached when an exception is thrown above.
					runningProcess.Close();
				}
				catch (System.Exception ex)
				{
					// Start or read failures return the exception message; ResultText is left as
					// it was.
					result = ex.Message;
					Log.Write(Log.Modules.Execution, Log.LogTypes.Error, "\x0006cbd8" + "\x00073e6b" + "\x0008cfed" + "\x0006ab8a" + "\x000198b5" + "\x00056acc" + "\x000244d5" + "\x00073dd0" + "\x000254f2" + "\x00017038" + "\x0004c657" + "\x00024d40" + "\x0007c225", ex.Message, ex);
				}
			}
			else
			{
				this.ResultText = (result = string.Format("\x00070b4f" + "\x0006e890" + "\x000017a4" + "\x000267bc" + "\x000681a1" + "\x00073feb" + "\x00074337" + "\x000390c5" + "\x00039b50" + "\x00005f9f" + "\x000617b4" + "\x00068cb2" + "\x000467c6" + "\x0008779a" + "\x000313a5" + "\x00044ee0" + "\x00012f74" + "\x000730ab" + "\x0000726b" + "\x0002f8e9" + "\x00011fcc" + "\x00062daa" + "\x00062e39" + "\x00004322" + "\x0001ba1b" + "\x00029a9c" + "\x000709e5" + "\x00006adc" + "\x00020321" + "\x00066a5c" + "\x00032dfb" + "\x000310a9" + "\x0004e570" + "\x00067e71" + "\x0008c952" + "\x00034e7d" + "\x00023615" + "\x0005a141" + "\x00041857" + "\x0003f1c3" + "\x000136a8" + "\x000035e2" + "\x00066edc" + "\x0007e25b" + "\x0005ca58" + "\x0005712d" + "\x000772a4" + "\x00008dea" + "\x0002706e" + "\x0002b8e9" + "\x0005c82a" + "\x0005327d" + "\x0007df26" + "\x00050950" + "\x0001fa79" + "\x00008dd1" + "\x0002d6a0" + "\x0004c12b" + "\x0007a4a7" + "\x000510f2" + "\x0007bea2" + "\x0004e167" + "\x00071326" + "\x000045ef" + "\x00071632" + "\x0000e724" + "\x00057018" + "\x0002b138" + "\x00074b37" + "\x00056fe2" + "\x0004bb54" + "\x0004d3de" + "\x00057f34" + "\x000200bc" + "\x00031182" + "\x00071281" + "\x0006f96a" + "\x000151b6" + "\x00017b4f" + "\x0007c9f8" + "\x00040523" + "\x0002b5dc" + "\x00026436" + "\x0007a4c6" + "\x00050f42" + "\x0007c39b" + "\x000110ed" + "\x0003d34d" + "\x0004853f" + "\x00067f9b" + "\x00016e24" + "\x00031514" + "\x0006cfc5" + "\x00043ebe" + "\x00055f06" + "\x000450fe", this.GetFilePath()));
			}
			return result;
		}
		/// <summary>
		/// Starting empty means appended error text begins from nothing.
		/// </summary>
		public ProcessOutputCommand()
		{
			this.ResultText = string.Empty;
		}
	}
}
