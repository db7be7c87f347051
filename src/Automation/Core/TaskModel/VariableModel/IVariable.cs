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

        /// <summary>
        /// The value; for a value read from a file (a dynamic list, an Excel or CSV file), the
        /// file's path; for values read from a database, the query.
        /// </summary>
        string Value { get; }

        /// <summary>For a value read from an Excel or CSV file, the column it is read from.</summary>
        string ColumnName { get; }

        /// <summary>For values read from a database, the connection string the query runs on.</summary>
        string ConnectionString { get; }
    }
}
