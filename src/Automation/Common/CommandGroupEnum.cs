namespace Automation.Common
{
    /// <summary>
    /// Command groups the executor compares by name, lower-cased.
    /// </summary>
    public enum CommandGroupEnum
    {
        ControlFlow,
        ErrorHandling
    }
}
