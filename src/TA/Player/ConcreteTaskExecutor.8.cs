/*
 * Expands variable references embedded in text into their values and writes values back into the
 * player's variables. `FindVariableValue` walks a string, tries each reference as a system
 * variable through `GlobalSysVars` first, and falls back to `GetVariableValue`, which searches
 * `GlobalVars` by name without regard to case. Excel, CSV and database sources are read the first
 * time a variable is used, and the result is stored on the variable for later reads. The two
 * `SetVariableValue` overloads write back into that same list and throw when no variable matches
 * the name. `HandleTaskError` decides whether a task error is shown in a dialog.
 */
using System.Collections.Generic;
using Automation.Common;
using Automation.Common.Configuration;

using System;
using System.Data;
using System.Windows.Forms;
using TA.Player.Properties;
using TA.PlayerControls;
using System.IO;
using Microsoft.Win32;

namespace TA.Player
{
	public partial class ConcreteTaskExecutor : TaskExecutor
	{
        /// <summary>
        /// Shows the task error dialog only when there is error text, the `ShowError` setting is
        /// on, and no error handling, repeat-on-error or stop hot key is active.
        /// </summary>
        private void HandleTaskError(bool abortTask)
        {
            if (!string.IsNullOrEmpty(this.TaskErrorText))
            {
                // When the setting is missing, the default is the `No` value, so the dialog stays
                // hidden.
                string showError = CommonMethods.ReadConfigurationSettings(ProductComponents.Player, Constants.PlayerSettingsSection, CommonMethods.CongfigurationSettings.ShowError.ToString(), Constants.AcceptErrorAutomationFileDialogBoxSuggestedValue.No.ToString()
                );
                // The comparison is case-sensitive against the `Yes` value, after trimming the
                // setting.
                if (showError.Trim().Equals(Constants.AcceptErrorAutomationFileDialogBoxSuggestedValue.Yes.ToString())
                    && !this.IsErrorHandling && !this.IsRepeatOnError && !this.IsStopHotKeyFired)
                {
                    // A run-task call shows the dialog only when its own error handling is off,
                    // then returns; with that handling on, nothing is shown.
                    if (this.IsFromRunTask && !this.IsFromRunTaskErrorOn)
                    {
                        this.ShowTaskErrorDialog(abortTask, this.HasSnap);
                        return;
                    }
                    if (!this.IsFromRunTask)
                    {
                        this.ShowTaskErrorDialog(abortTask, this.HasSnap);
                    }
                }
            }
        }

		#region Overriden Methods
        public string FindVariableValue(string vName)
		{
            // Reset on every call, so after the loop the flag reflects only the last reference
            // looked up.
            IsVariableFound = false;
			
            if (string.IsNullOrEmpty(vName))
			{
				return string.Empty;
			}

			//here vName is converted to vValue
			string vNameTemp = vName;
			string vValue = string.Empty;
			string middleVar = string.Empty;
			bool hasNextVariable = true;

			// Searching for the Start character occurrence of a possible variable
			int startIndex = vNameTemp.IndexOf(Constants.StartVariableChar);

			// Text before the first start character is copied unchanged into the result.
			if (startIndex != -1)
			{
				vValue = vNameTemp.Substring(0, startIndex);
				vNameTemp = vNameTemp.Substring(startIndex);
			}

			// Each pass consumes one reference, or appends the remaining text and stops.
			while (hasNextVariable)
			{
                // Finding the startIndex of the possible variable
                startIndex = vNameTemp.IndexOf(Constants.StartVariableChar);

				// Literal text between references is moved to the result, so that `vNameTemp`
				// always begins with a start character.
				if (startIndex > 0)
				{
					string nextStr = vNameTemp.Substring(0, startIndex);
					vValue += nextStr;

					vNameTemp = vNameTemp.Substring(startIndex);
                    // Yes this is right. You actually want to start searching again
                    startIndex = vNameTemp.IndexOf(Constants.StartVariableChar);
				}

				// From here on `startIndex` is 0, which is why `Substring(startIndex + 1,
				// nextStartVarIndex - 1)` yields exactly the characters between the two
				// delimiters.
				if (startIndex != -1)
				{
					// A reference is closed by the next start character, so the same character
					// opens and closes a name.
					int nextStartVarIndex = vNameTemp.IndexOf(Constants.StartVariableChar, startIndex + 1);
					if (nextStartVarIndex != -1)
					{
						int endbraceIndex = vNameTemp.IndexOf(Constants.EndVariableChar, startIndex + 1);
						// An end character before the closing delimiter marks an array reference
						// with row and column parts.
						if (endbraceIndex != -1 && endbraceIndex < nextStartVarIndex)
						{
							// In array form, the closing delimiter is expected right after the
							// array end character, so `nextStartVarIndex` is moved to that
							// position.
							int secondEndbraceIndex = vNameTemp.IndexOf(Constants.EndArrayVariableChar, startIndex + 1);

							if (secondEndbraceIndex != -1)
							{
								nextStartVarIndex = secondEndbraceIndex + 1;
								// Keeps everything from index 1 through the array end character,
								// and `ParseArrayName` then reduces it.
								middleVar = vNameTemp.Substring(startIndex + 1, nextStartVarIndex - 1);
								middleVar = ParseArrayName(middleVar);
							}
							else
							{
								middleVar = vNameTemp.Substring(startIndex + 1, nextStartVarIndex - 1);
							}
						}
						else
						{
							middleVar = vNameTemp.Substring(startIndex + 1, nextStartVarIndex - 1);
						}

						//to get value from system var
						string tempVal;
						// System variables take priority over user variables of the same name.
						bool systemVarTest = GlobalSysVars.IfSystemVariableGetValue(middleVar, out tempVal);
						if (GlobalSysVars.IsErrorFoundInSystemVar)
						{
							// The shared error state is cleared before throwing, so the next
							// lookup does not rethrow a stale error.
							string errString = GlobalSysVars.ErrorTextInSystemVar;
							GlobalSysVars.IsErrorFoundInSystemVar = false;
							GlobalSysVars.ErrorTextInSystemVar = string.Empty;
							throw new ConcreteTaskExecutorCustomException(errString);
						}

						//if the value is the Country or Column property, check the properties of the data table variable.
						if (!string.IsNullOrEmpty(tempVal) && (tempVal.CompareTo(Constants.CountryProperty) == 0 || tempVal.CompareTo(Constants.ColumnProperty) == 0))
						{
							PlayVariable tempargtvar = null;
							// The property marker and braces are stripped from the lower-cased
							// reference, leaving the table name to look up.
							string arName = middleVar.ToLower();

							switch (tempVal)
							{
								case Constants.CountryProperty:
									arName = arName.Replace(Constants.CountryProperty, "");
									break;

								case Constants.ColumnProperty:
									arName = arName.Replace(Constants.ColumnProperty, "");
									break;
							}

							arName = arName.Replace(Constants.OpenBraceChar, "");
							arName = arName.Replace(Constants.CloseBraceChar, "");

							// Table names are matched without regard to case.
							tempargtvar = GlobalVars.Find(delegate(PlayVariable tempVar)
							{
								return tempVar.VariableName.ToLower().Equals(arName);
							});

							// A row or column count is returned only for a data-table variable;
							// otherwise the reference falls through to the user-variable lookup.
							if (tempargtvar != null && tempargtvar.VariableType.ToLower().Equals(Constants.DataTableVarTypeValue))
							{
								switch (tempVal)
								{
									case Constants.CountryProperty:
										{
											int NoOfRows = GlobalSysVars.GetTotalRowsFromDataTable(tempargtvar);
											tempVal = NoOfRows.ToString();
											break;
										}

									case Constants.ColumnProperty:
										{
											int NoOfColumns = GlobalSysVars.GetTotalColsFromDataTable(tempargtvar);
											tempVal = NoOfColumns.ToString();
											break;
										}
								}

								systemVarTest = true;
							}
							else
							{
								systemVarTest = false;
							}
						}

						// If system var, variable is not found, try to find user var
						if (!systemVarTest)
						{
							// `GetVariableValue` leaves `tempVal` equal to the name it was given
							// when nothing matches, and it can throw on a load or parse error.
							systemVarTest = this.GetVariableValue(middleVar, out tempVal);
						}

						IsVariableFound = systemVarTest;

						if (systemVarTest)
						{
							// On success, the closing delimiter is skipped.
							vValue += tempVal;
							if (nextStartVarIndex != -1)
							{
								//if variable found set vNameTemp to remaining string
								vNameTemp = vNameTemp.Substring(nextStartVarIndex + 1);
							}
						}
						else
						{
							// An unresolved reference is written back as the start character plus
							// the name. The closing delimiter stays in `vNameTemp` as the opener
							// of the next pass, so the original text is kept.
							vValue = vValue + Constants.StartVariableChar + tempVal;
							if (nextStartVarIndex != -1)
							{
								//if variable not found set vNameTemp to remaining string to find next variable
								vNameTemp = vNameTemp.Substring(nextStartVarIndex);
							}
						}
					}
					else
					{
						//for middle of the string with no further var found
						vValue += vNameTemp;
						hasNextVariable = false;
					}
				}
				else
				{
					// No start character is left, so the tail is literal text.
					vValue += vNameTemp;
					hasNextVariable = false;
				}
			}

			return vValue;
		}

		/// <summary>
		/// Returns the items of a list variable. It returns null when the reference expands to
		/// itself, and an empty list when the variable is not a list.
		/// </summary>
		public List<string> FindListVariableValue(string vName)
		{
			List<string> vValue = new List<string>();

			vName = vName.ToLower();
			// This expansion also loads an Excel or database list into the variable on first use.
			// The reference is lower-cased first, so the comparison detects whether anything was
			// substituted.
			if (FindVariableValue(vName).CompareTo(vName) == 0)
				return null;

			// Drops the single delimiter character at each end of the reference.
			vName = vName.Substring(1, vName.Length - 2);

			foreach (PlayVariable tempVar in this.GlobalVars)
			{
				if (tempVar.VariableName.ToLower().Equals(vName))
				{
					switch (tempVar.VariableType.ToLower())
					{
						case Constants.ListVarTypeValue:
							// Returns the list held by the variable itself, so changes made
							// through the result affect the variable.
							vValue = tempVar.VarList.VariableValue;
							break;

						default:
							break;
					}

					break;
				}
			}

			return vValue;
		}

		/// <summary>
		/// To find a variable in global vars list
		/// </summary>
		/// <param name="vName">name of variable</param>
		/// <param name="vValue">value of found variable</param>
		/// <returns>true if variable found</returns>
        public bool GetVariableValue(string vName, out string vValue)
		{
			bool isFound = false;
			// Starts as the reference text, so a caller receives the name back when no variable
			// matches.
			vValue = vName;
			int rowNo = 0;
			string ColNo = "0";
			string parserErrorText = "";
			string parserErrorText1 = "";
			string loadErrorText;
			foreach (PlayVariable tempVar in this.GlobalVars)
			{
				#region To Support Calling Variable with name only in the case of DatatableArrayVar

				// A data-table reference such as a name followed by a row and column in braces is
				// reduced to the bare name before the brace, so it can match the variable.
				if (tempVar.VariableType.ToLower().Equals(Constants.DataTableVarTypeValue))
				{
					if (vValue.ToLower().Contains(tempVar.VariableName.ToLower()))
					{
						if (vValue.Contains(Constants.OpenBraceChar))
						{
							vName = vValue.Substring(0, vValue.IndexOf(Constants.OpenBraceChar)).Trim();
						}
					}
				}

				#endregion To Support Calling Variable with name only in the case of DatatableArrayVar

				// Only the first variable whose name matches is used, because of the `break` at
				// the end of this block.
				if (tempVar.VariableName.ToLower().Equals(vName.ToLower()))
				{
					switch (tempVar.VariableType.ToLower())
					{
						case Constants.StringVarTypeValue:
							// The value comes from the variable's option: plain text, a cell read
							// from Excel or CSV, a database query, or a file.
							if (tempVar.VarString.VariableOption.ToLower().Equals(Constants.TextValue))
							{
								vValue = tempVar.VarString.VariableValue;
							}
							else if (tempVar.VarString.VariableOption.ToLower().Equals(Constants.ExcelCSVValue))
							{
								// In this option, `ColumnName` is passed as the second argument of
								// the read, and any error text it returns is thrown.
								string path = tempVar.VarString.FileName;
								string connString = tempVar.VarString.ColumnName;
								vValue = tempVar.VarString.ReadFromExcelCsvFileForValueType(path, connString
									, out parserErrorText, tempVar.VariableName);
								if (!string.IsNullOrEmpty(parserErrorText))
								{
									throw new ConcreteTaskExecutorCustomException(parserErrorText);
								}
							}
							else if (tempVar.VarString.VariableOption.ToLower().Equals(Constants.DatabaseValue))
							{
								string connString = tempVar.VarString.ConnectionString;
								string queryString = tempVar.VarString.QueryString;
								vValue = tempVar.VarString.ReadFromDatabaseFileForValueType(connString, queryString,
									tempVar.VariableName, out parserErrorText);
								if (!string.IsNullOrEmpty(parserErrorText))
								{
									throw new ConcreteTaskExecutorCustomException(parserErrorText);
								}
							}
							else
							{
								// Any option other than the three above reads through
								// `ReadFromFileVariable` using the stored value.
								vValue = tempVar.VarString.ReadFromFileVariable(tempVar.VarString.VariableValue, tempVar.VariableName);
							}

							isFound = true;
							break;
						case Constants.ListVarTypeValue:

							if (tempVar.VarList.VariableOption.ToLower().Equals(Constants.ExcelDataTable))
							{
								// A null list means it has not been loaded yet. Once it is loaded,
								// the list is stored on the variable and later reads skip the
								// file.
								if (tempVar.VarList.VariableValue == null)
								{
									if (File.Exists(tempVar.VarList.DataTableVariable.FilePath))
									{
										List<string> tempValue = new ListVariable().ReadFromExcelCsvFileForValueType(
											tempVar.VarList.DataTableVariable, tempVar.VariableName, out loadErrorText);

										if (!string.IsNullOrEmpty(loadErrorText))
										{
											throw new ConcreteTaskExecutorCustomException(loadErrorText);
										}
										else
										{
											tempVar.VarList.VariableValue = tempValue;
										}
									}
									else
									{
										// A missing Excel file is reported as an exception rather
										// than as not found.
										loadErrorText = String.Format(Resources.InvalidExcelPath, tempVar.VarList.DataTableVariable.FilePath);
										throw new ConcreteTaskExecutorCustomException(loadErrorText);
									}
								}
							}
							else if (tempVar.VarList.VariableOption.ToLower().Equals(Constants.DatabaseDataTable))
							{
								if (tempVar.VarList.VariableValue == null)
								{
									List<string> tempValue = new ListVariable().ReadFromDatabaseFileForListType(tempVar.VarList.DataTableVariable
										, tempVar.VariableName, out loadErrorText);
									if (!string.IsNullOrEmpty(loadErrorText))
									{
										throw new ConcreteTaskExecutorCustomException(loadErrorText);
									}
									else
									{
										tempVar.VarList.VariableValue = tempValue;
									}
								}
							}
							// Despite its name, `parserErrorText1` receives the current row number
							// here.
							GlobalSysVars.IfSystemVariableGetValue(Constants.RowNoSysVar,
								out parserErrorText1);
							// The row number is one-based. For example, row 3 gives index 2. A
							// null value converts to 0 and gives -1, which is clamped below.
							int listIndex = Convert.ToInt32(parserErrorText1) - 1;
							if (tempVar.VarList.IsRandom)
							{
								// A random list ignores the row number.
								listIndex = tempVar.VarList.GetRandomIndex();
							}
							// An empty or unloaded list still counts as found, with a null value.
							if (tempVar.VarList.VariableValue == null || tempVar.VarList.VariableValue.Count == 0)
							{
								vValue = null;
							}
							else
							{
								// Out-of-range indexes fall back to the first item. For example,
								// row 5 of a three-item list gives index 4, which becomes 0.
								if (listIndex >= tempVar.VarList.VariableValue.Count)
								{
									listIndex = 0;
								}
								if (listIndex < 0)
								{
									listIndex = 0;
								}
								vValue = tempVar.VarList.VariableValue[listIndex];
							}
							isFound = true;
							break;
						case Constants.RandomVarTypeValue:
							// A numeric option returns a random number as text; any other option
							// returns a random string.
							vValue = tempVar.VarRandom.VariableOption.ToLower().Equals(Constants.NumericValue) ?
								tempVar.VarRandom.RandomNumber().ToString() : tempVar.VarRandom.RandomString();
							isFound = true;
							break;


						case Constants.DataTableVarTypeValue:

							try
							{
								// The table is loaded once from its source: an Excel sheet, a CSV
								// file or a database.
								if (tempVar.VarDataTable.VariableOption.ToLower().Equals(Constants.DataSheetValue))
								{
									if (tempVar.VarDataTable.VariableValue == null)
									{
										if (File.Exists(tempVar.VarDataTable.FilePath))
										{
											DataTable sheetData = tempVar.VarDataTable.GetDataFromExcel(out loadErrorText);
											if (string.IsNullOrEmpty(loadErrorText))
											{
												tempVar.VarDataTable.VariableValue = sheetData;
											}
											else
											{
												throw new ConcreteTaskExecutorCustomException(loadErrorText);
											}
										}
										else
										{
											loadErrorText = String.Format(Resources.InvalidExcelPath, tempVar.VarDataTable.FilePath);
											throw new ConcreteTaskExecutorCustomException(loadErrorText);
										}
									}
								}
								else if (tempVar.VarDataTable.VariableOption.ToLower().Equals(Constants.CSVValue))
								{
									if (tempVar.VarDataTable.VariableValue == null)
									{
										if (File.Exists(tempVar.VarDataTable.FilePath))
										{
											CsvDataTableLoader parser = new CsvDataTableLoader();
											parser.FilePath = tempVar.VarDataTable.FilePath;
											// CSV files are split on commas, row 1 holds the
											// titles, and rows are identified by the resource
											// column title.
											parser.ColSeparator = ',';

											parser.TitleRowNo = 1;
											parser.RowIdentifierColumn = Resources.RowsColTitle;
											parser.AccessDataOnRowCondition(tempVar.VariableName);
											DataTable dataTableFromCsv;
											loadErrorText = parser.FillDataTable(out dataTableFromCsv);
											// On a load error, VariableValue stays null and the error
											// is thrown, as for the other sources.
											if (string.IsNullOrEmpty(loadErrorText))
											{
												tempVar.VarDataTable.VariableValue = dataTableFromCsv;
											}
											else
											{
												throw new ConcreteTaskExecutorCustomException(loadErrorText);
											}
										}
										else
										{
											loadErrorText = String.Format(Resources.InvalidCSVFilePath, tempVar.VarDataTable.FilePath);
											throw new ConcreteTaskExecutorCustomException(loadErrorText);
										}
									}
								}
								else if (tempVar.VarDataTable.VariableOption.ToLower().Equals(Constants.DatabaseValue))
								{
									if (tempVar.VarDataTable.VariableValue == null)
									{
										DataTable datatable = tempVar.VarDataTable.GetDataFromDatabase(out loadErrorText);
										if (string.IsNullOrEmpty(loadErrorText))
										{
											tempVar.VarDataTable.VariableValue = datatable;
										}
										else
										{
											throw new ConcreteTaskExecutorCustomException(loadErrorText);
										}
									}
								}

								// Parses the row and column from the full reference text. An empty
								// result means success, and `rowNo` is zero-based.
								parserErrorText = tempVar.VarDataTable.GetRowColFromVar(vValue, ref rowNo, ref ColNo);
								if (parserErrorText == "")
								{
									// A row past the end is an error. For example, `rowNo` 4 on a
									// four-row table reports position 5.
									if (tempVar.VarDataTable.VariableValue.Rows.Count < rowNo + 1)
									{
										parserErrorText = string.Format(GlobalResources.ArrayNoRowFoundAtPosition, rowNo + 1, tempVar.VariableName);
									}
									else
									{
										int colInNo = 0;
										// A numeric column selects by index; any other text is
										// used as a column name.
										vValue = CommonMethods.IsValidRowOrColumnNo(ColNo, out colInNo) == false ?
											vValue = tempVar.VarDataTable.VariableValue.Rows[rowNo][ColNo].ToString() : vValue = tempVar.VarDataTable.VariableValue.Rows[rowNo][colInNo].ToString();

										// In debug play, the first matching entry in `evmsE4OiUR`
										// that contains the name and an empty brace pair is
										// rewritten with the one-based row and column actually
										// read.
										if (IsDebugPlay && evmsE4OiUR.Count > 0)
										{
											var dvarible = evmsE4OiUR.Find(s => s.Contains(tempVar.VariableName) && s.Contains(Constants.OpenBraceChar + Constants.CloseBraceChar));

											if (!string.IsNullOrEmpty(dvarible))
											{
												int varIndex = evmsE4OiUR.IndexOf(dvarible);

												string vwithoutindex = dvarible.IndexOf(Constants.OpenBraceChar) > 0 ?
													dvarible.Substring(0, dvarible.IndexOf(Constants.OpenBraceChar)) : dvarible;

												if (CommonMethods.IsValidRowOrColumnNo(ColNo, out colInNo))
												{
													// For example, `rowNo` 0 and column index 2 become
													// the name followed by 1 and 3, each in braces.
													evmsE4OiUR[varIndex] = vwithoutindex + Constants.OpenBraceChar + (rowNo + 1) + Constants.CloseBraceChar
														 + Constants.OpenBraceChar + (colInNo + 1) + Constants.CloseBraceChar;
												}
												else
												{
													evmsE4OiUR[varIndex] = vwithoutindex + Constants.OpenBraceChar + (rowNo + 1) + Constants.CloseBraceChar
													 + Constants.OpenBraceChar + ColNo + Constants.CloseBraceChar;
												}
											}
										}
									}
								}
							}
							catch (ConcreteTaskExecutorCustomException csExcptn)
							{
								// Load and parse errors are rethrown so they reach the caller.
								throw new ConcreteTaskExecutorCustomException(csExcptn.Message);
							}
							catch (Exception ex)
							{
								// Other failures, such as a column the table lacks, are logged
								// and leave the reference not found, as a missing row does.
								Log.Write(Log.Modules.CommonHelperClass, Log.LogTypes.Error, Resources.ErrorWhileGettingVariableValueFromTable
									, ex.Message, ex);
								parserErrorText = ex.Message;
							}

							// The variable counts as found only when no parse, range or caught
							// error occurred.
							if (string.IsNullOrEmpty(parserErrorText))
							{
								isFound = true;
							}
							else
							{
								isFound = false;
							}
							break;
					}
					// Ends the search at the first name match, even when the lookup failed.
					break;
				}
			}

			return isFound;
		}

		/// <summary>
		/// Assigns text to a text string variable or to one data-table cell. It throws when the
		/// name matches no variable, or when the variable is not a value type.
		/// </summary>
		public void SetVariableValue(string vName, string vValue)
		{
			if (string.IsNullOrEmpty(vName))
			{
				return;
			}
			bool varAssigned = false;

			// The name must be wrapped in one delimiter character on each side, and these are
			// dropped without checking them.
			vName = vName.Substring(1, vName.Length - 2);

			//Handle system variable
			if (vName.ToLower().Equals(Constants.ReturnValueVar))
			{
				// The return-value system variable is set directly and never searched in
				// `GlobalVars`.
				GlobalSysVars.SetSystemVariable(Constants.ReturnValueVar, vValue);
				return;
			}

			string vNameTemp = string.Empty;

			int rowNo;
			string ColNo;
			string parserErrorText;
			foreach (PlayVariable tempVar in this.GlobalVars)
			{
				// The row and column are reset for each variable, so a parse for one table cannot
				// leak into another.
				rowNo = 0; ColNo = "0";
				parserErrorText = "";
				#region DataTableVariable

				// For a cell reference, the row and column are parsed only when the part before
				// the brace names a data-table variable.
				if (vName.Contains(Constants.OpenBraceChar))
				{
					vNameTemp = vName.Substring(0, vName.IndexOf(Constants.OpenBraceChar));
					if (tempVar.VariableType.ToLower().Equals(Constants.DataTableVarTypeValue) && vNameTemp.ToLower().Equals(tempVar.VariableName.ToLower()))
					{
						// The braces are reduced by `ParseArrayName`, and the row and column are
						// parsed from the result; a parse error is thrown.
						string rowcolValue = ParseArrayName(vName);
						parserErrorText = tempVar.VarDataTable.GetRowColFromVar(rowcolValue, ref rowNo, ref ColNo);
						if (parserErrorText != "")
						{
							throw new ConcreteTaskExecutorCustomException(parserErrorText);
						}
						// The name is cut to the bare variable name so the match below succeeds in
						// this same pass.
						vName = vName.Substring(0, vName.IndexOf(Constants.OpenBraceChar));
					}
				}
				#endregion DataTableVariable
				if (tempVar.VariableName.ToLower().Equals(vName.ToLower()))
				{
					// Assigning to a variable that is not a value type is rejected before its type
					// is checked.
					if (tempVar.IsValueType==false)
                        throw new ConcreteTaskExecutorCustomException(GlobalResources.AssignToNonValueTypeVarNotAllowed);
					switch (tempVar.VariableType.ToLower())
					{
						case Constants.StringVarTypeValue:
							// String variables with other options are left unchanged, yet still
							// count as assigned.
							if (tempVar.VarString.VariableOption.ToLower().Equals(Constants.TextValue))
							{
								tempVar.VarString.VariableValue = vValue;
							}
							break;

						case Constants.DataTableVarTypeValue:
							{
								try
								{
									// The row must already exist, because this path never adds
									// rows.
									if (tempVar.VarDataTable.VariableValue.Rows.Count < rowNo + 1)
									{
										parserErrorText = string.Format(GlobalResources.ArrayNoRowFoundAtPosition, rowNo + 1, tempVar.VariableName);
									}
									else
									{
										int colInNo;
										// A numeric column sets the cell by index; otherwise the
										// text is used as a column name.
										if (CommonMethods.IsValidRowOrColumnNo(ColNo, out colInNo))
										{
											tempVar.VarDataTable.VariableValue.Rows[rowNo][colInNo] = vValue;
										}
										else
										{
											tempVar.VarDataTable.VariableValue.Rows[rowNo][ColNo] = vValue;
										}
									}
								}
								catch (Exception msg)
								{
									// Any failure while writing the cell is logged and reported as
									// an invalid column for this variable.
									parserErrorText = string.Format(GlobalResources.ArrayInvalidColumn, ColNo, tempVar.VariableName);
									Log.Write(Log.Modules.CommonHelperClass, Log.LogTypes.Error, Resources.ErrorWhileSettingVariableValueInTable, string.Empty, msg);

								}
								if (parserErrorText != "")
								{
									throw new ConcreteTaskExecutorCustomException(parserErrorText);
								}
							}
							break;
						default:
							break;
					}
					// Any other type, and any ignored option, is still treated as assigned, so no
					// error is raised.
					varAssigned = true;
					break;
				}
			}
            // A name that matched nothing is reported with the bare name, without its delimiters.
            if (!varAssigned)
            {
                throw new ConcreteTaskExecutorCustomException(string.Format(GlobalResources.SelectVariable, vName));
            }
		}

		/// <summary>
		/// Replaces a whole list or data table with the given items, after dropping the delimiter
		/// character at each end of the name.
		/// </summary>
		public void SetVariableValue(string vName, List<string> vValue)
		{
			if (string.IsNullOrEmpty(vName))
			{
				return;
			}
			bool varAssigned = false;

			vName = vName.Substring(1, vName.Length - 2);

			foreach (PlayVariable tempVar in this.GlobalVars)
			{
				if (tempVar.VariableName.ToLower().Equals(vName.ToLower()))
				{
					if (tempVar.IsValueType == false)
						throw new ConcreteTaskExecutorCustomException(GlobalResources.AssignToNonValueTypeVarNotAllowed);

					switch (tempVar.VariableType.ToLower())
					{
						case Constants.ListVarTypeValue:
							// Only a custom list takes the new items; lists loaded from files or
							// databases keep their values.
							if (tempVar.VarList.VariableOption.ToLower().Equals(Constants.CustomValue))
							{
								tempVar.VarList.VariableValue = vValue;
							}
							break;
						case Constants.DataTableVarTypeValue:
							{
								// The items are turned into a two-dimensional array and then into
								// a new table named after the variable, replacing the old table.
								object[,] dataArray = tempVar.VarDataTable.GetArrayFromList(vValue);
								tempVar.VarDataTable.VariableValue =
									tempVar.VarDataTable.GetDataTableFromArray(tempVar.VariableName, dataArray);
								break;
							}
					}
					varAssigned = true;
					break;
				}
			}
			if (!varAssigned)
			{
				throw new ConcreteTaskExecutorCustomException(string.Format(GlobalResources.SelectVariable, vName));
			}
		}
        private void SetSystemVariables()
        {
            // Publishes the current trigger value and the browser type text as system variables,
            // so later references can read them through `FindVariableValue`.
            GlobalSysVars.SetSystemVariable(Constants.SysVarCurrentBrowserRow
            , this.TriggerValue);
            GlobalSysVars.SetSystemVariable(Constants.SysVarCurrentBrowserText
                , this.GetPlayBrowserTypeVar(this.PlayBrowserType));
        }
        #endregion Overriden Methods
	}
}
