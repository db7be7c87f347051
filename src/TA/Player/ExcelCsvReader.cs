using System;
using System.Data;
using System.IO;
using Automation.Common;
using Automation.Core.TaskModel.CommandModel;
using TA.Player.Properties;

namespace TA.Player
{
    /// <summary>
    /// Reads an Excel or CSV file into a table for the variables that take their values from
    /// one. CSV files are read with CsvReader; Excel workbooks and the Excel step itself are not
    /// available in this player.
    /// </summary>
    public class ExcelCsvReader : PlayCommand
    {
        private string lastError = string.Empty;

        public string VariableName;
        public bool IsUseForValueOrDataTableVariable;

        public override string ReadAndPlayCommand(ICommand command)
        {
            return string.Format(GlobalResources.CmdNotAvailableInCurrProduct, CmdTask.ActionName, CmdTask.CurrentCertType);
        }

        /// <summary>
        /// The file's rows, its first row giving the column names; null with GetLastError set
        /// when it cannot be read.
        /// </summary>
        public DataTable GetDataTableForExcelCsv(DataTableVariable source)
        {
            lastError = string.Empty;
            if (!Path.GetExtension(source.FilePath).Equals(".csv", StringComparison.OrdinalIgnoreCase))
            {
                lastError = string.Format(GlobalResources.CmdNotAvailableInCurrProduct, Path.GetExtension(source.FilePath), string.Empty);
                return null;
            }
            try
            {
                using (StreamReader reader = new StreamReader(source.FilePath))
                {
                    return CsvReader.Parse(reader, true, ',', VariableName);
                }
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
