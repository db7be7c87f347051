namespace Automation.Core.Shared.Enums
{
    /// <summary>
    /// How a task repeats, as the number stored in its properties (0 is a single run).
    /// </summary>
    public enum TaskRepeatKind
    {
        /// <summary>Play once.</summary>
        ConstantFirstStep = 0,
        /// <summary>Play a given number of times.</summary>
        Counter = 1,
        /// <summary>Play until stopped.</summary>
        Forever = 2,
        /// <summary>Play for a given time.</summary>
        UntilTime = 3
    }
}
