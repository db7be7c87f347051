/*
 * Fills a table variable from a file, a query or an in-memory array, and reads the index part of
 * references into it. Excel and CSV files go through ExcelCsvReader, queries go through DataBase's
 * connect, query and disconnect calls, and arrays are copied cell by cell into a DataTable. The
 * loaders hand back any failure as error text through an out parameter, together with whatever
 * table they got, which may be null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TA.Player.Properties;

namespace TA.Player
{
    /// <summary>
    /// A table variable, filled from an Excel sheet, a CSV file or a database query and read
    /// as name(row)(column).
    /// </summary>
    public class DataTableVariable
    {
        public string VariableOption;
        public DataTable VariableValue;
        public string FilePath;
        public string ConnString;
        public string SqlQuery;

        public DataTable GetDataFromExcel(out string errorText)
        {
            ExcelCsvReader reader = new ExcelCsvReader();
            reader.IsUseForValueOrDataTableVariable = true;
            DataTable table = reader.GetDataTableForExcelCsv(this);
            // GetLastError is read right after the call and holds only this read's error or empty
            // text, because GetDataTableForExcelCsv clears it first.
            errorText = reader.GetLastError();
            return table;
        }

        public DataTable GetDataFromDatabase(out string errorText)
        {
            DataBase database = new DataBase();
            database.ConnectionString = ConnString;
            database.CommandText = SqlQuery;
            database.IsUseForValueOrDataTableVariable = true;
            database.PlayConnect();
            // The query and disconnect run only after a clean connect. When the connect fails,
            // errorText is the connect message and the returned table is null, because Dt is never
            // assigned.
            if (string.IsNullOrEmpty(database.ErrorText))
            {
                database.ExecuteDbQuery();
                database.ExecuteDisconnect();
            }
            errorText = database.ErrorText;
            return database.Dt;
        }

        /// <summary>
        /// Reads the (row)(column) part of a reference: row becomes the 0-based row, column the
        /// column's number or name as written. Gives an error text, or "" when it reads.
        /// </summary>
        public string GetRowColFromVar(string reference, ref int row, ref string column)
        {
            int braceIndex = reference.IndexOf(Constants.OpenBraceChar);
            if (braceIndex == -1)
            {
                // With no index part, row and column keep the caller's values.
                return string.Empty;
            }
            // For data(2)(Name)$ the split gives 2, Name and $, so row becomes 1 and column
            // becomes Name; a trailing $ lands in a third part and is ignored.
            string[] parts = reference.Substring(braceIndex).Split(new string[] { Constants.OpenBraceChar, Constants.CloseBraceChar }, StringSplitOptions.RemoveEmptyEntries);
            int rowNumber;
            // Row numbers are written 1-based. A row of 0, a negative number or non-numeric text
            // is an error that names the bad part and the variable.
            if (parts.Length == 0 || !int.TryParse(parts[0].Trim(), out rowNumber) || rowNumber < 1)
            {
                return string.Format(GlobalResources.ArrayNoRowFoundAtPosition, parts.Length == 0 ? string.Empty : parts[0], reference.Substring(0, braceIndex));
            }
            row = rowNumber - 1;
            if (parts.Length > 1)
            {
                column = parts[1].Trim();
            }
            return string.Empty;
        }

        /// <summary>
        /// The list as a one-column array.
        /// </summary>
        public object[,] GetArrayFromList(List<string> values)
        {
            object[,] array = new object[values.Count, 1];
            for (int i = 0; i < values.Count; i++)
            {
                array[i, 0] = values[i];
            }
            return array;
        }

        public DataTable GetDataTableFromArray(string name, object[,] array)
        {
            DataTable table = new DataTable(name);
            for (int j = 0; j < array.GetLength(1); j++)
            {
                // Columns.Add with no name gives the columns the names Column1, Column2 and so on.
                table.Columns.Add();
            }
            for (int i = 0; i < array.GetLength(0); i++)
            {
                DataRow row = table.NewRow();
                for (int j = 0; j < array.GetLength(1); j++)
                {
                    row[j] = array[i, j];
                }
                table.Rows.Add(row);
            }
            return table;
        }
    }
}
