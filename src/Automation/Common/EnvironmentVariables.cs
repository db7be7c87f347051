namespace Automation.Common
{
    /// <summary>
    /// File extensions, lower-case and with their dot.
    /// </summary>
    public static class EnvironmentVariables
    {
        /// <summary>A task: its commands, variables and windows.</summary>
        public const string EXT_TASKFILE = ".tsk";
        /// <summary>The task's properties, beside the task file.</summary>
        public const string EXT_TASK_RES_FILE = ".td";
        /// <summary>A test case.</summary>
        public const string EXT_CASE = ".case";
    }
}
