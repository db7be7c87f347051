namespace Automation.Core.TaskModel
{
    /// <summary>
    /// What a caller opens a task for. Every mode reads the whole task.
    /// </summary>
    public enum TaskOpenModes
    {
        TaskInformation,
        AllForRun,
        UIandCommands,
        NormalMode,
        READWRITE
    }
}
