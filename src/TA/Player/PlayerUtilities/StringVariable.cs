using System;
using System.Data;
using System.IO;
using Automation.Common;
using TA.Player.Properties;

namespace TA.Player.PlayerUtilities
{
    /// <summary>
    /// A string variable: a text, a cell of an Excel or CSV file, a database value or a value
    /// read from a variable file.
    /// </summary>
    public class StringVariable
    {
        public string VariableOption;
        public string VariableValue;
        public string FileName;
        public string ColumnName;
        public string ConnectionString;
        public string QueryString;

        /// <summary>
        /// The first row's value in the named column of an Excel or CSV file; a column the file
        /// lacks gives an error text.
        /// </summary>
        public string ReadFromExcelCsvFileForValueType(string path, string column, out string errorText, string variableName)
        {
            DataTableVariable source = new DataTableVariable();
            source.FilePath = path;
            DataTable table = source.GetDataFromExcel(out errorText);
            if (!string.IsNullOrEmpty(errorText) || table == null || table.Rows.Count == 0)
            {
                return string.Empty;
            }
            if (!table.Columns.Contains(column))
            {
                errorText = string.Format(GlobalResources.ArrayInvalidColumn, column, variableName);
                return string.Empty;
            }
            return Convert.ToString(table.Rows[0][column]);
        }

        /// <summary>
        /// The first value the query returns.
        /// </summary>
        public string ReadFromDatabaseFileForValueType(string connectionString, string query, string variableName, out string errorText)
        {
            DataTableVariable source = new DataTableVariable();
            source.ConnString = connectionString;
            source.SqlQuery = query;
            DataTable table = source.GetDataFromDatabase(out errorText);
            if (!string.IsNullOrEmpty(errorText) || table == null || table.Rows.Count == 0)
            {
                return string.Empty;
            }
            return Convert.ToString(table.Rows[0][0]);
        }

        /// <summary>
        /// The value of the line "name=value" for this variable in the file; empty when there is
        /// none.
        /// </summary>
        public string ReadFromFileVariable(string filePath, string variableName)
        {
            string name = variableName.ToLower();
            if (File.Exists(filePath))
            {
                foreach (string line in File.ReadAllLines(filePath))
                {
                    int index = line.IndexOf("=");
                    if (index != -1 && line.Substring(0, index).Trim().ToLower() == name)
                    {
                        return line.Substring(index + 1);
                    }
                }
            }
            return string.Empty;
        }
    }
}
