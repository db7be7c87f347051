namespace Automation.Core.TaskModel
{
    /// <summary>
    /// What a task's password protects.
    /// </summary>
    public enum PasswordOptions
    {
        Objects
    }
}
