/*
 * Reads a file path, content, append and timestamp flags and an encoding index from a play
 * command, resolving path and content through task variables, then writes the content to disk and
 * returns a status string. WriteContent chooses between a plain text writer and a separated-field
 * writer by file extension. Both writers handle the four append/timestamp combinations and, before
 * appending to an existing file, check its encoding against the requested index. An empty result
 * means the content was written; any other result is a message from the encoding check or from
 * GetErrorMessage.
 */
using System;
using System.Text;
using Automation.Common;
using Automation.Core.TaskModel.CommandModel;
using Payload.Core;
using TA.Player;
using TA.Player.Properties;
using System.IO;

namespace LogToFile
{
internal class LogToFileCommand : PlayCommand
{
	public LogToFileCommand()
	{
		// Comma is the default field separator; BuildLine and BuildTimestampedLine replace it with
		// a tab for encoding indexes 2 and 3, and the field keeps that value for later calls on
		// the same instance.
		separator = ',';
		IsActive = true;
	}

	private char separator;

	public Encoding FileEncoding;

	public string FilePath { get; set; }

	public string Content { get; set; }

	public bool Append { get; set; }

	public bool Timestamp { get; set; }

	/// <summary>
	/// Passed to CommonMethods.SetFileEncoding and IsValidEncoding, and also decides the field
	/// separator in separated files.
	/// </summary>
	public int EncodingIndex { get; set; }

	public bool IsActive { get; set; }

	/// <summary>
	/// Loads all five parameters into the properties before writing, because WriteContent and the
	/// writers read them from instance state rather than from arguments.
	/// </summary>
	public override string ReadAndPlayCommand(ICommand command)
	{
		string result;
		try
		{
			FilePath = CmdTask.FindVariableValue(Convert.ToString(command.GetParameter(PayloadLoader.LoadConfigString(9624))));
			Content = CmdTask.FindVariableValue(Convert.ToString(command.GetParameter(PayloadLoader.LoadConfigString(9644))));
			// Convert.ToString of a null parameter gives an empty string, and bool.Parse throws on
			// anything but "true" or "false"; the general catch below returns that exception's
			// message.
			Append = bool.Parse(Convert.ToString(command.GetParameter(PayloadLoader.LoadConfigString(9656))));
			Timestamp = bool.Parse(Convert.ToString(command.GetParameter(PayloadLoader.LoadConfigString(9672))));
			EncodingIndex = Convert.ToInt32(Convert.ToString(command.GetParameter(PayloadLoader.LoadConfigString(9694))));
			result = WriteContent();
		}
		catch (ConcreteTaskExecutorCustomException ex)
		{
			// A custom executor exception is logged, and its message becomes the command result
			// instead of being rethrown.
			Log.Write(Log.Modules.OTHER, Log.LogTypes.WARNING, PayloadLoader.LoadConfigString(9714), ex.Message, ex);
			result = ex.Message;
		}
		catch (Exception ex2)
		{
			result = ex2.Message;
			Log.Write(Log.Modules.OTHER, Log.LogTypes.WARNING, PayloadLoader.LoadConfigString(9754), ex2.Message, ex2);
		}
		return result;
	}

	public string WriteContent()
	{
		string result;
		// A null or empty path returns the blank-path message, and no file is touched.
		if (string.IsNullOrEmpty(FilePath))
		{
			result = string.Format(GlobalResources.LogToFileBlankPath, FilePath);
		}
		else
		{
			// The extension is lowercased before the comparison, so a match in any case goes to
			// WriteSeparatedFile and every other extension goes to WriteTextFile.
			result = ((System.IO.Path.GetExtension(FilePath).ToLower() != PayloadLoader.LoadConfigString(9794)) ? WriteTextFile() : WriteSeparatedFile());
		}
		return result;
	}

	private string WriteTextFile()
	{
		string result = string.Empty;
		try
		{
			// When appending, the encoding check runs only if the file exists; a new file is
			// created by AppendAllText with the requested encoding.
			if (Append && Timestamp)
			{
				if (File.Exists(FilePath))
				{
					result = CommonMethods.IsValidEncoding(FilePath, EncodingIndex);
				}
				if (string.IsNullOrEmpty(result))
				{
					// DateTime.Now is formatted with the current culture's default format, between
					// two configured strings, ahead of the content.
					File.AppendAllText(FilePath, PayloadLoader.LoadConfigString(9806) + DateTime.Now + PayloadLoader.LoadConfigString(9812) + Content + Environment.NewLine, CommonMethods.SetFileEncoding(EncodingIndex));
				}
			}
			else if (!Append && !Timestamp)
			{
				// Without append, WriteAllText replaces any existing file, so no encoding check is
				// needed.
				File.WriteAllText(FilePath, Content + Environment.NewLine, CommonMethods.SetFileEncoding(EncodingIndex));
			}
			else if (Append && !Timestamp)
			{
				if (File.Exists(FilePath))
				{
					result = CommonMethods.IsValidEncoding(FilePath, EncodingIndex);
				}
				if (string.IsNullOrEmpty(result))
				{
					File.AppendAllText(FilePath, Content + Environment.NewLine, CommonMethods.SetFileEncoding(EncodingIndex));
				}
			}
			else
			{
				// The remaining case is overwrite with a timestamp.
				File.WriteAllText(FilePath, PayloadLoader.LoadConfigString(9820) + DateTime.Now + PayloadLoader.LoadConfigString(9826) + Content + Environment.NewLine, CommonMethods.SetFileEncoding(EncodingIndex));
			}
		}
		catch (Exception ex)
		{
			Log.Write(Log.Modules.OTHER, Log.LogTypes.WARNING, PayloadLoader.LoadConfigString(9834), string.Empty, ex);
			// Any I/O failure is turned into a user-facing message, so this method does not throw
			// to its caller.
			result = GetErrorMessage(ex);
		}
		return result;
	}

	/// <summary>
	/// Dispatches on the exception's simple type name compared with configured names. Four names
	/// map to the path-not-found message, a fifth picks between a save-to-root message with a UAC
	/// note and a generic write message, and any other type gets the generic write message.
	/// </summary>
	private string GetErrorMessage(Exception a)
	{
		string result;
		string typeName = a.GetType().Name;
		if (typeName == PayloadLoader.LoadConfigString(9864))
		{
			Log.Write(Log.Modules.OTHER, Log.LogTypes.WARNING, PayloadLoader.LoadConfigString(10082), a.Message, a);
			result = GlobalResources.LogToFilePathNotFound;
		}
		else if (typeName == PayloadLoader.LoadConfigString(9920))
		{
			Log.Write(Log.Modules.OTHER, Log.LogTypes.WARNING, PayloadLoader.LoadConfigString(10140), a.Message, a);
			result = GlobalResources.LogToFilePathNotFound;
		}
		else if (typeName == PayloadLoader.LoadConfigString(9966))
		{
			Log.Write(Log.Modules.OTHER, Log.LogTypes.WARNING, PayloadLoader.LoadConfigString(10188), a.Message, a);
			result = GlobalResources.LogToFilePathNotFound;
		}
		else if (typeName == PayloadLoader.LoadConfigString(10012))
		{
			Log.Write(Log.Modules.OTHER, Log.LogTypes.WARNING, PayloadLoader.LoadConfigString(10264), a.Message, a);
			result = GlobalResources.LogToFilePathNotFound;
		}
		else if (typeName == PayloadLoader.LoadConfigString(10056))
		{
			Log.Write(Log.Modules.OTHER, Log.LogTypes.WARNING, PayloadLoader.LoadConfigString(10472), a.Message, a);
			if (a.Message.Contains(PayloadLoader.LoadConfigString(10500)))
			{
				// Path.GetPathRoot gives the drive part of the path, for example "C:\" for
				// "C:\logs\run.txt".
				result = string.Format(GlobalResources.LogToFileUnableToSave, Path.GetPathRoot(FilePath)) + Environment.NewLine + GlobalResources.UACProblem;
			}
			else
			{
				result = GlobalResources.LogToFileUnableWrite + Environment.NewLine + PayloadLoader.LoadConfigString(10540);
			}
		}
		else
		{
			Log.Write(Log.Modules.OTHER, Log.LogTypes.WARNING, PayloadLoader.LoadConfigString(10626), a.Message, a);
			result = GlobalResources.LogToFileUnableWrite;
		}
		return result;
	}

	private string WriteSeparatedFile()
	{
		string result = string.Empty;
		try
		{
			if (Append && Timestamp)
			{
				if (File.Exists(FilePath))
				{
					result = CommonMethods.IsValidEncoding(FilePath, EncodingIndex);
				}
				if (string.IsNullOrEmpty(result))
				{
					File.AppendAllText(FilePath, BuildTimestampedLine(), CommonMethods.SetFileEncoding(EncodingIndex));
				}
			}
			else if (!Append && !Timestamp)
			{
				File.WriteAllText(FilePath, BuildLine(), CommonMethods.SetFileEncoding(EncodingIndex));
			}
			else if (Append && !Timestamp)
			{
				if (File.Exists(FilePath))
				{
					result = CommonMethods.IsValidEncoding(FilePath, EncodingIndex);
				}
				if (string.IsNullOrEmpty(result))
				{
					File.AppendAllText(FilePath, BuildLine(), CommonMethods.SetFileEncoding(EncodingIndex));
				}
			}
			else
			{
				// The remaining case is overwrite with a timestamp.
				File.WriteAllText(FilePath, BuildTimestampedLine(), CommonMethods.SetFileEncoding(EncodingIndex));
			}
		}
		catch (Exception ex)
		{
			Log.Write(Log.Modules.OTHER, Log.LogTypes.WARNING, PayloadLoader.LoadConfigString(10656), string.Empty, ex);
			result = GetErrorMessage(ex);
		}
		return result;
	}

	private string BuildTimestampedLine()
	{
		// Writes the prefixed text back into Content, so a second call on the same instance would
		// add a second timestamp.
		Content = PayloadLoader.LoadConfigString(10684) + DateTime.Now + PayloadLoader.LoadConfigString(10690) + Content;
		if (EncodingIndex == 2 || EncodingIndex == 3)
		{
			separator = '\t';
		}
		// Splitting and joining on the same separator leaves the trimmed text unchanged, so " a,b
		// " becomes "a,b" plus a newline from AppendLine.
		string[] fields = Content.Trim().Split(separator);
		return new System.Text.StringBuilder().AppendLine(string.Join(string.Empty + separator, fields)).ToString();
	}

	private string BuildLine()
	{
		if (EncodingIndex == 2 || EncodingIndex == 3)
		{
			separator = '\t';
		}
		string[] fields = Content.Trim().Split(separator);
		return new StringBuilder().AppendLine(string.Join(string.Empty + separator, fields)).ToString();
	}
}
}
