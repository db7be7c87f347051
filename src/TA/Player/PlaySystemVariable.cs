using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Automation.Common;

namespace TA.Player
{
    /// <summary>
    /// The system variables of a run (error line and text, loop name, return value, ...) and the
    /// run-wide switches read with them.
    /// </summary>
    public class PlaySystemVariable
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public bool IsErrorFoundInSystemVar;
        public string ErrorTextInSystemVar = string.Empty;
        public bool DoPerfTest;
        public bool RemoteDebug;
        public bool HPQC_ReqdPluginEnabled;

        /// <summary>
        /// Sets a system variable.
        /// </summary>
        public void SetSystemVariable(string name, string value)
        {
            values[name] = value;
        }

        /// <summary>
        /// True with the value when name is a system variable. A name asking for a data table's
        /// row or column count gives that property's name as the value. Any other name gives false
        /// and null, which a caller reading a number takes as 0 (the row number outside a loop).
        /// </summary>
        public bool IfSystemVariableGetValue(string name, out string value)
        {
            if (values.TryGetValue(name, out value))
            {
                return true;
            }
            if (name.ToLower().Contains(Constants.CountryProperty))
            {
                value = Constants.CountryProperty;
                return true;
            }
            if (name.ToLower().Contains(Constants.ColumnProperty))
            {
                value = Constants.ColumnProperty;
                return true;
            }
            value = null;
            return false;
        }

        public int GetTotalRowsFromDataTable(PlayVariable variable)
        {
            return variable.VarDataTable.VariableValue == null ? 0 : variable.VarDataTable.VariableValue.Rows.Count;
        }

        public int GetTotalColsFromDataTable(PlayVariable variable)
        {
            return variable.VarDataTable.VariableValue == null ? 0 : variable.VarDataTable.VariableValue.Columns.Count;
        }

        /// <summary>
        /// The machine's used memory in MB; on a failure IsErrorFoundInSystemVar is set with the
        /// reason.
        /// </summary>
        public string GetUsedRam()
        {
            try
            {
                NativeMethods.MEMORYSTATUSEX status = new NativeMethods.MEMORYSTATUSEX();
                status.dwLength = (uint)Marshal.SizeOf(status);
                if (!NativeMethods.GlobalMemoryStatusEx(ref status))
                {
                    throw new Win32Exception();
                }
                return ((status.ullTotalPhys - status.ullAvailPhys) / (1024 * 1024)).ToString();
            }
            catch (Exception ex)
            {
                IsErrorFoundInSystemVar = true;
                ErrorTextInSystemVar = ex.Message;
            }
            return string.Empty;
        }

        /// <summary>
        /// The operating system's name and version.
        /// </summary>
        public void GetOSInfo(out string osName, out string version)
        {
            osName = Automation.PlayerCommon.GetOSInfo.GetOSName();
            version = Environment.OSVersion.Version.ToString();
        }

        /// <summary>
        /// The date in the given format.
        /// </summary>
        public string GetDateVariableAsPerFormat(string format, DateTime date)
        {
            return date.ToString(format);
        }
    }
}
