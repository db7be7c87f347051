/*
 * Loads the values of list-type variables from three sources: a text file of name=value lines,
 * Excel or CSV data through ExcelCsvReader, or a database query through DataBase. Tables are
 * flattened into one list of strings in column-major order. ReadFromFileVariable fills
 * VariableValue, and GetRandomIndex picks an index into that list. Failures come back as a null
 * list, with errorText set where the method has one, or are logged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Automation.Common;
using TA.PlayerControls;
using Automation.ObjectModel;

namespace TA.Player
{
    /// <summary>
    /// Gives access to the variables defined in the impact file.
    /// </summary>

    public class ListVariable
    {
        #region Local Variables
        /// <summary>
        /// getter and setter for VariableOption
        /// </summary>
        private string strVariableOption;
        public string VariableOption
        {
            get { return strVariableOption; }
            set { strVariableOption = value; }
        }
                 
        /// <summary>
        /// Assigned only when ReadFromFileVariable finds a non-blank match; GetRandomIndex draws
        /// its range from this list.
        /// </summary>
        private List<string> strVariableValue;

        public List<string> VariableValue
        {
            get { return strVariableValue; }
            set { strVariableValue = value; }
        }

        private bool bRandom;

        // One generator for every call: generators made in quick succession share a time seed
        // and give the same index.
        private static readonly Random rand = new Random();

        /// <summary>
        /// getter and setter for Random
        /// </summary>
        public bool IsRandom
        {
            get { return bRandom; }
            set { bRandom = value; }
        }
       
        private DataTableVariable recFormDataTableVar;

        public DataTableVariable DataTableVariable
        {
            get { return recFormDataTableVar; }
            set { recFormDataTableVar = value; }
        }

       
        #endregion Local Variables

        #region ReadDataFromFile
        /// <summary>
        /// This function will read "variable.dat" file .
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="varName"></param>
        /// <returns></returns>
        public List<string> ReadFromFileVariable(string filePath, string varName)
        {
            List<string> varList = new List<string>();
            string strLine = string.Empty;
            // Replace removes every occurrence of the prefix, not just a leading one; the name is
            // not trimmed, but keys read from the file are, so matching ignores case only.
            varName = varName.Replace(CommonMethods.ListTypePrefix, "");
            varName = varName.ToLower();
            if (File.Exists(filePath))
            {
                StreamReader sr = null;
                string sLocalVarName = string.Empty;
                try
                {
                    sr = new StreamReader(filePath);
                    // Lines without '=' are skipped and do not change varList.
                    while(!sr.EndOfStream)
                    {
                        string strline = sr.ReadLine();
                        int index = strline.IndexOf("=");
                        if (index != -1)
                        {
                            sLocalVarName = strline.Substring(0, index);
                            sLocalVarName = sLocalVarName.ToLower().Trim();

                            // The first matching key with a non-blank value wins and stops the
                            // scan.
                            if (varName.CompareTo(sLocalVarName) == 0)
                            {
                                strLine = strline.Substring(index + 1);
                                // A matching key with a blank value does not stop the scan, so a
                                // later line can still match.
                                if (strLine.Trim() != string.Empty)
                                {
                                    // Values are split on commas without trimming: "a, b" gives
                                    // "a" and " b".
                                    string[] strArr = strLine.Split(',');
                                    varList = new List<string>(strArr);
                                    VariableValue = varList;
                                    break;
                                }
                            }
                            else
                            {
                                // Any non-matching key line resets the result, so the method
                                // returns null unless a match is found. With lines "x=1,2" and
                                // "y=3", searching "y" first sets null, then returns ["3"]; a file
                                // with no '=' lines returns an empty list.
                                varList = null;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Any read error yields null, not a partial list.
                    varList = null;
                }
                finally
                {
                    if (sr != null)
                    {
                        sr.Close();
                    }
                }
            }
            else
            {
                // A missing file yields null.
                varList = null;
            }
            return varList;


        }
        #endregion ReadDataFromFile

        /// <summary>
        /// Get the rondom number for this same datatable variable
        /// </summary>
        /// <returns>Returns an integer</returns>
        public int GetRandomIndex()
        {
            // With no list the index is 0; otherwise it lies in [0, Count), and an empty list also
            // gives 0.
            if (VariableValue == null)
            {
                return 0;
            }
            return rand.Next(0, VariableValue.Count);
        }

        #region Excel and CSV
        /// <summary>
        /// Read the Excel and CSV Sheet
        /// </summary>
        /// <param name="dtVar">Data table variable</param>
        /// <param name="variableName">Variable name</param>
        /// <param name="errorText">Error text</param>
        /// <returns>Returns the values as a list</returns>
        public List<string> ReadFromExcelCsvFileForValueType(DataTableVariable dtVar, string variableName,out string errorText)
        {
            ExcelCsvReader objDS = null;
            List<string> lstStr = null;
            errorText = string.Empty;
            try
            {
                objDS = new ExcelCsvReader();
                objDS.VariableName = variableName;
                objDS.IsUseForValueOrDataTableVariable = true;
                DataTable dt = objDS.GetDataTableForExcelCsv(dtVar);
                // The reader's last error is checked before the table is used, so any reported
                // error gives a null list.
                errorText = objDS.GetLastError();
                if (string.IsNullOrEmpty(errorText) && dt != null)
                {
                    lstStr = ConvertDataTableToList(dt);
                }
            }
            catch (Exception ex)
            {
                // An exception is only logged: the list is null and errorText may still be empty.
                Log.Write(Log.Modules.Execution, Log.LogTypes.Error, "Method ListVariable.ReadFromExcelCsvFileForValueType", ex.Message, ex);
            }
            finally
            {
                objDS = null;
            }
            return lstStr;
        }

        /// <summary>
        /// Column-major order: rows [a,b] and [c,d] give a, c, b, d. A database null becomes an
        /// empty string through ToString.
        /// </summary>
        public static List<string> ConvertDataTableToList(DataTable dtTable)
        {
            List<string> lstStr = new List<string>();
            for (int i = 0; i < dtTable.Columns.Count; i++)
            {
                for (int j = 0; j < dtTable.Rows.Count; j++)
                {
                    lstStr.Add(dtTable.Rows[j][i].ToString());
                }
            }
            return lstStr;
        }

        /// <summary>
        /// Read the database based on coloumn index
        /// </summary>
        /// <param name="dtVar">Data table variable</param>
        /// <param name="variableName">Variable name</param>
        /// <param name="errorText">Error text</param>
        /// <returns>Returns the values as a list</returns>
        public List<string> ReadFromDatabaseFileForListType(DataTableVariable dtVar, string variableName,out string errorText)
        {
            List<string> lstStr = null;
            // The table comes from the variable's stored connection string and query; a null table
            // or any error gives a null list.
            DataTable dtTable = GetDataTablefromDatabase(dtVar.ConnString, dtVar.SqlQuery, variableName,true,out errorText);
            if (string.IsNullOrEmpty(errorText) && dtTable != null)
            {
                lstStr = ConvertDataTableToList(dtTable);
            }
            return lstStr;
        }

        /// <summary>
        /// Runs the query against the database and returns its result
        /// </summary>
        /// <param name="connectionString">connectionString</param>
        /// <param name="commandText">commandText</param>
        /// <param name="sessionName">sessionName</param>
        /// <param name="isUseForValueOrDataTableVariable">isUseForValueOrDataTableVariable</param>
        /// <param name="errorText">Error text</param>
        /// <returns>Return the Datatable</returns>
        private DataTable GetDataTablefromDatabase(string connectionString, string commandText, string sessionName, bool isUseForValueOrDataTableVariable, out string errorText)
        {
            DataBase objDB = new DataBase();
            objDB.ConnectionString = connectionString;
            objDB.CommandText = commandText;
            objDB.SessionName = sessionName;
            objDB.IsUseForValueOrDataTableVariable = isUseForValueOrDataTableVariable;
            errorText = string.Empty;
            DataTable dtTable = null;
            // A connection error returns null before the query runs.
            objDB.PlayConnect();
            if (!string.IsNullOrEmpty(objDB.ErrorText))
            {
                errorText = objDB.ErrorText;
                return dtTable;
            }
            // A query error is reported through errorText, and the table is not read.
            objDB.ExecuteDbQuery();
            if (!string.IsNullOrEmpty(objDB.ErrorText))
            {
                errorText = objDB.ErrorText;
            }
            else
            {
                objDB.IsUseForValueOrDataTableVariable = true;
                objDB.ExecuteDisconnect();
                // A successful run with no table in Dt returns null with errorText still empty.
                if (objDB.Dt != null)
                {
                    dtTable = objDB.Dt;
                }
            }
            return dtTable;
        }

        #endregion Excel and CSV
    }
}
