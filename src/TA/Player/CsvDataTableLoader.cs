using System;
using System.Data;
using System.IO;
using System.Linq;

namespace TA.Player
{
    /// <summary>
    /// Loads a CSV file into a table with CsvReader: the title row gives the column names, and
    /// the rows can be narrowed to those whose identifier column holds a given value. The CSV
    /// step itself is not available in this player.
    /// </summary>
    public class CsvDataTableLoader : NotAvailableCommand
    {
        private string rowCondition;

        public string FilePath;
        public char ColSeparator = ',';
        public int TitleRowNo = 1;
        public string RowIdentifierColumn;

        /// <summary>
        /// Keeps only the rows whose RowIdentifierColumn holds the value, when the file has that
        /// column.
        /// </summary>
        public void AccessDataOnRowCondition(string value)
        {
            rowCondition = value;
        }

        /// <summary>
        /// Gives an error text, or "" with the table filled.
        /// </summary>
        public string FillDataTable(out DataTable table)
        {
            table = null;
            try
            {
                string[] lines = File.ReadAllLines(FilePath);
                string text = string.Join(Environment.NewLine, lines.Skip(TitleRowNo - 1));
                table = CsvReader.Parse(new StringReader(text), true, ColSeparator, Path.GetFileNameWithoutExtension(FilePath));
                if (!string.IsNullOrEmpty(rowCondition) && !string.IsNullOrEmpty(RowIdentifierColumn) && table.Columns.Contains(RowIdentifierColumn))
                {
                    foreach (DataRow row in table.Select().Where(r => !Convert.ToString(r[RowIdentifierColumn]).Equals(rowCondition, StringComparison.OrdinalIgnoreCase)))
                    {
                        table.Rows.Remove(row);
                    }
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
