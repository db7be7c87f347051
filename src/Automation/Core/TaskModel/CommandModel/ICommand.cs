namespace Automation.Core.TaskModel.CommandModel
{
    /// <summary>
    /// One step of a task: its group and name pick the command that plays it, its parameters
    /// carry the step's settings.
    /// </summary>
    public interface ICommand
    {
        string Group { get; }

        string Name { get; }

        bool IsDisabled { get; }

        /// <summary>Whether a snapshot may be taken when the step plays.</summary>
        bool AllowSnap { get; }

        /// <summary>The product type the command belongs to.</summary>
        string UnderProductType { get; }

        string EventData { get; }

        /// <summary>The task that holds the command.</summary>
        ITask ParentTask { get; }

        /// <summary>
        /// Gives the value of the named parameter, or null when the command has none by that name.
        /// </summary>
        object GetParameter(string name);

        /// <summary>
        /// Gives the value of the named parameter; with <paramref name="isImage"/> the value is
        /// read as an image.
        /// </summary>
        object GetParameter(string name, bool isImage);

        /// <summary>
        /// Sets the named parameter, adding it when the command has none by that name.
        /// Gives an error message when it cannot be set, otherwise an empty string.
        /// </summary>
        string SetParameter(string name, object value);

        /// <summary>
        /// Removes every parameter, so the command starts again from none.
        /// </summary>
        void InitializeParameters();

        /// <summary>
        /// Gives an error message when the command cannot be saved, otherwise an empty string.
        /// </summary>
        string Validate();
    }
}
