using System;

namespace Automation.Core.TaskModel.WindowModel
{
    /// <summary>
    /// A window a task works with: its title and the program that shows it, and once found at play
    /// time, its handle.
    /// </summary>
    public struct WindowStructure
    {
        public string Title { get; set; }

        public string ApplicationPath { get; set; }

        public IntPtr Handle { get; set; }
    }
}
