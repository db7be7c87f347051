namespace Automation.Core.TaskModel
{
    /// <summary>
    /// The kind of task a file is opened as; the task keeps it in <see cref="Task.TaskType"/>.
    /// </summary>
    public enum TaskTypes
    {
        Task,
        TestCase,
        WorkSpace,
        WorkFlow,
        RunSuite,
        Process,
        Standard,
        APPMAP
    }
}
