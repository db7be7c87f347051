using System.Xml.Serialization;

namespace Automation.Core.TaskModel
{
    /// <summary>
    /// The properties of a task, kept in the task's .td file beside its .tsk file.
    /// </summary>
    [XmlRoot("Properties")]
    public class TaskProperties
    {
        /// <summary>0 normal, 1 below normal, 2 above normal.</summary>
        public int PriorityType { get; set; }

        /// <summary>How the task repeats (<see cref="Automation.Core.Shared.Enums.TaskRepeatKind"/>).</summary>
        public int RepeatType { get; set; }

        /// <summary>The repeat count, or the time to repeat for.</summary>
        public string RepeatTimes { get; set; }

        /// <summary>The pause between repeats, "minutes:seconds"; empty (no pause) when the file names none.</summary>
        public string RepeatInterval { get; set; } = string.Empty;

        public bool IsRepeatOnError { get; set; }

        public int ReplaySpeedType { get; set; }

        /// <summary>Whether the task plays in several browsers.</summary>
        public bool PlayBrowsers { get; set; }

        /// <summary>
        /// The browsers to play in, as numbers joined by ':'; "0" (no browser) when the file names
        /// none, since the player plays once for each number.
        /// </summary>
        public string RepeatBrowsers { get; set; } = "0";

        public bool IsRunWithSimilerWindows { get; set; }

        public bool IsCapsLockOn { get; set; }

        public bool IsNumLockOn { get; set; }

        public bool IsStealthMode { get; set; }

        public bool IsBlockKeystroke { get; set; }

        /// <summary>0 object, 1 coordinate, 2 image.</summary>
        public int PlayModeType { get; set; }

        public bool IsNotifyEMail { get; set; }

        public string Description { get; set; }

        public string Email { get; set; }

        public string LastRunTime { get; set; }

        public string Status { get; set; }

        /// <summary>The last run's duration, "hh:mm:ss".</summary>
        public string RunDuration { get; set; }
    }
}
