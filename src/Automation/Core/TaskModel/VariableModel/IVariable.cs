namespace Automation.Core.TaskModel.VariableModel
{
    /// <summary>
    /// A variable of a task as its file declares it.
    /// </summary>
    public interface IVariable
    {
        string Name { get; }

        /// <summary>The kind of variable, e.g. "list".</summary>
        string Type { get; }

        /// <summary>Where the value comes from, e.g. "dynamic" for a list read from a file.</summary>
        string ValueType { get; }

        /// <summary>The value; for a dynamic list, the path of the file that holds it.</summary>
        string Value { get; }
    }
}
