/*
 * Shows a modal message form as a playback step and can keep the image that the form returns.
 * ReadAndPlayCommand reads the message, title and duration from the command's parameters and shows
 * the form. When snapshots or visual logging are on, it saves the returned image and sets
 * CmdTask.IsSnapTaken. ShowMessage and ShowTimedMessage instead use the message and skip flag
 * given to the constructor, and ShowTimedMessage also passes caption and priority, so those must
 * be set before it is called.
 */
#pragma warning disable
using Payload.Core;

namespace App.MessageDialogs
{
	using Automation.Common;
	using Automation.Core.TaskModel.CommandModel;
	using System;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Resources;
	using System.Runtime.CompilerServices;
	using System.Security.Cryptography;
	using TA.Player;

	internal class MessageDialogCommand : TA.Player.PlayCommand
	{
		#region Global Variables
		private string message;
		private int duration;
		private string title;
		/// <summary>
		/// Holds the last image taken from a form and is returned by both Show methods, so it can
		/// still be null if no image was ever taken.
		/// </summary>
		private Image snapshotImage;
		private bool captureSnapshot;
		/// <summary>
		/// Passed to the form by both Show methods; ReadAndPlayCommand always passes false in its
		/// place.
		/// </summary>
		private bool isSkipRequested;
		private string caption;
		private int priority;

		[SpecialName]
		public string GetCaption()
		{
			return this.caption;
		}

		[SpecialName]
		public void SetCaption(string value)
		{
			this.caption = value;
		}
		[SpecialName]
		public int GetPriority()
		{
			return this.priority;
		}

		[SpecialName]
		public void SetPriority(int value)
		{
			this.priority = value;
		}
		#endregion Global Variables
		#region class constructor
		public MessageDialogCommand()
			: base()
		{
			this.isSkipRequested = false;
		}

		public MessageDialogCommand(String commandMessage, bool isSkipRequested)
			: base()   //Constructor
		{
			this.isSkipRequested = isSkipRequested;
			this.message = commandMessage;
		}
		#endregion class constructor

		#region Virtual Functions

		/// <summary>
		/// Read the command and input all the parameter values for command execution
		/// </summary>
		/// <param name="command"> Command which is to be implemented</param>
		/// <returns>Returns an empty string if no error found or else returns error message</returns>
		public override string ReadAndPlayCommand(ICommand command)
		{
			string error = String.Empty;
			try
			{
				//Fetch the Parameters of command to read and assign to private variables.
				this.message = CmdTask.FindVariableValue(Convert.ToString(command.GetParameter(PayloadLoader.LoadConfigString(260912))));
				this.title = CmdTask.FindVariableValue(Convert.ToString(command.GetParameter(PayloadLoader.LoadConfigString(260930))));
				// Convert.ToString turns a missing parameter into an empty string, and int.Parse
				// then throws, so the catch below returns that error.
				this.duration = int.Parse(Convert.ToString(command.GetParameter(PayloadLoader.LoadConfigString(260948))));
				// Either flag is enough to request an image.
				this.captureSnapshot = CmdTask.HasSnap || CmdTask.IsVisualLogEnable;
				using (MessageCommand messageForm = new MessageCommand(this.title, this.message, this.duration, this.captureSnapshot, false, false, "", 0))
				{
					messageForm.ShowDialog();
					if (this.captureSnapshot)
					{
						this.snapshotImage = messageForm.ReturnImg;
						CmdTask.SaveSnapImageToFile(this.snapshotImage);
						CmdTask.IsSnapTaken = true;
					}
				}
			}
			catch (ConcreteTaskExecutorCustomException ccEx)
			{
				// This handler must stay before the general Exception handler, because C# rejects
				// a derived-type catch placed after its base.
				Log.Write(Log.Modules.ObjectAccessibility, Log.LogTypes.Error, PayloadLoader.LoadConfigString(260984), String.Empty, ccEx);
				error = ccEx.Message;
			}
			catch (Exception ex)
			{
				Log.Write(Log.Modules.ObjectAccessibility, Log.LogTypes.Error, PayloadLoader.LoadConfigString(261024), String.Empty, ex);
				error = ex.Message;
			}
			return error;
		}
		#endregion Virtual functions
		public Image ShowMessage()
		{
			using (var messageFormObj = new MessageCommand(this.message, this.isSkipRequested))
			{
				messageFormObj.ShowDialog();
				this.snapshotImage = messageFormObj.ReturnImg;
			}
			return snapshotImage;
		}
		public Image ShowTimedMessage(bool captureImage, bool snapAlreadyTaken)
		{
			bool showcancel = true;
			// The duration here is fixed at 30 and the cancel button is shown.
			using (var messageFormObj = new MessageCommand(CommonMethods.ProductTitle, this.message, 30, captureImage, showcancel, this.isSkipRequested,this.caption,GetPriority()))
			{
				messageFormObj.ShowDialog();
				// When no capture is wanted, or a snap was already taken, the image from an
				// earlier call is returned unchanged.
				if (captureImage && !snapAlreadyTaken)
				{
					this.snapshotImage = messageFormObj.ReturnImg;
				}
			}
			return snapshotImage;
		}
	}
}
