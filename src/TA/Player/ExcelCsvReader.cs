using System;
using System.Data;
using System.IO;
using System.Reflection;
using ExcelRangeExport;
using Microsoft.Office.Interop.Excel;
using Automation.Common;

namespace TA.Player
{
    /// <summary>
    /// Reads an Excel or CSV file into a table for the variables that take their values from
    /// one. CSV files are read with CsvReader, their first row giving the column names; Excel
    /// workbooks are opened through Excel and the used range of the active sheet is copied with
    /// SheetExporter, columns named by their letters. The Excel step itself is not available in
    /// this player.
    /// </summary>
    public class ExcelCsvReader : NotAvailableCommand
    {
        private string lastError = string.Empty;

        public string VariableName;
        public bool IsUseForValueOrDataTableVariable;

        /// <summary>
        /// The file's rows; null with GetLastError set when it cannot be read.
        /// </summary>
        public DataTable GetDataTableForExcelCsv(DataTableVariable source)
        {
            lastError = string.Empty;
            try
            {
                if (Path.GetExtension(source.FilePath).Equals(".csv", StringComparison.OrdinalIgnoreCase))
                {
                    using (StreamReader reader = new StreamReader(source.FilePath))
                    {
                        return CsvReader.Parse(reader, true, ',', VariableName);
                    }
                }
                Workbook workbook = new Application().Workbooks.Open(source.FilePath);
                Range used = ((Worksheet)workbook.ActiveSheet).UsedRange;
                string[] address = used.get_Address(Missing.Value, Missing.Value, XlReferenceStyle.xlA1, Missing.Value, Missing.Value).Split('$');
                SheetExporter exporter = new SheetExporter();
                exporter.RowCount = used.Rows.Count;
                exporter.ColumnCount = used.Columns.Count;
                exporter.StartRow = used.Row;
                exporter.StartColumn = used.Column;
                exporter.FirstColumn = address[1];
                exporter.LastColumn = address[address.Length - 2];
                exporter.TableName = VariableName;
                return exporter.ExportWorkbook(workbook);
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.Execution, Log.LogTypes.Error, "Error while reading " + source.FilePath, ex.Message, ex);
                lastError = ex.Message;
                return null;
            }
        }

        public string GetLastError()
        {
            return lastError;
        }
    }
}
