#pragma warning disable
namespace App.Playback.Stubs
{
	using Automation.Common;
	using Automation.Core.TaskModel.CommandModel;
	using System.Resources;
	using System.Runtime.CompilerServices;
	using TA.Player;

	/// <summary>
	/// Play step that succeeds without acting, so playback continues past a command with no
	/// behaviour.
	/// </summary>
	internal class NoOpPlayCommand : TA.Player.PlayCommand
	{
		#region Virtual Functions

		/// <summary>
		/// Plays the command without doing anything
		/// </summary>
		/// <param name="command"> Command which is to be implemented</param>
		/// <returns>Always returns an empty string</returns>
		public override string ReadAndPlayCommand(ICommand command)
		{
			// An empty string signals success to the player, so this step never reports an error.
			return string.Empty;
		}
		#endregion Virtual functions
		#region class constructor
		public NoOpPlayCommand()
			: base()   //Constructor
		{
		}
		#endregion class constructor
	}
}
