/*
 * Plays variable commands inside a task run: one command kind clears a system variable, and the
 * other assigns a computed value to a result variable. For an assignment, ReadAndPlayCommand first
 * tries direct lookups: an empty source, a matching global variable or a system variable.
 * Otherwise it falls through to ResolveVariableValue, which resolves the source through CmdTask
 * and then either evaluates a plain numeric expression with a JScript engine or adds days to the
 * current date. Date detection, the operator, its position and the evaluation result are kept in
 * instance fields, so DetectDateExpression must run before EvaluateExpression and CalculateDate on
 * each assignment. ReadAndPlayCommand and ResolveVariableValue return an empty string on success
 * and the exception message on failure.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Linq;
using Automation.Core.TaskModel.CommandModel;
using Automation.Core.Shared;
using Automation.Common;
using Payload.Core;
using TA.Player;

namespace App.Variables
{
    internal class VariablePlayCommand : PlayCommand
    {
        /// <summary>
        /// Matches a source that, after trimming, starts with the literal $Date$, optional spaces
        /// and then a '+' or '-'; the text after the operator is not constrained.
        /// </summary>
        private const string DateExpressionPattern = "^\\s*\\$Date\\$\\s*[-+]";
        /// <summary>
        /// Allows only digits, '.', ',', 'e'/'E', the operators + - * / %, parentheses and
        /// whitespace, so any letter or variable text left after resolution blocks evaluation; an
        /// empty string also matches.
        /// </summary>
        private const string NumericExpressionPattern = "^[0-9.,eE+\\-*/%()\\s]*$";
        private const char PlusSign = '+';
        private const char MinusSign = '-';

        /// <summary>
        /// Set by DetectDateExpression on every resolve; it decides both which text is looked up
        /// and whether EvaluateExpression calls CalculateDate.
        /// </summary>
        private bool isDateExpression;
        private char dateOperator;
        /// <summary>
        /// Index of dateOperator in the untrimmed source, used to split the source into the part
        /// before the operator and the remainder from the operator on.
        /// </summary>
        private int operatorIndex;
        private string resolvedValue;
        /// <summary>
        /// Five loaded strings; a source containing any of them skips the system-variable shortcut,
        /// and a resolved value containing any of them is stored without arithmetic.
        /// </summary>
        private readonly string[] varsToDisallowSetting;
        private string resultVariable;
        private string sourceValue;

        public VariablePlayCommand()
        {
            // ContainsDateOrSystemToken reads all five entries by index, so the array must keep
            // exactly five.
            varsToDisallowSetting = new string[]
            {
                PayloadLoader.LoadConfigString(223804),
                PayloadLoader.LoadConfigString(223810),
                PayloadLoader.LoadConfigString(223816),
                PayloadLoader.LoadConfigString(223822),
                PayloadLoader.LoadConfigString(223828)
            };
        }

        public string GetResultVariable()
        {
            return resultVariable;
        }

        public void SetResultVariable(string value)
        {
            resultVariable = value;
        }

        public string GetSourceValue()
        {
            return sourceValue;
        }

        public void SetSourceValue(string value)
        {
            sourceValue = value;
        }

        /// <summary>
        /// Dispatches on the lowercased command name compared with two loaded strings; any other
        /// name does nothing and returns an empty string. Exceptions from either branch are logged
        /// and their message returned, so a non-empty result signals failure.
        /// </summary>
        public override string ReadAndPlayCommand(ICommand command)
        {
            string playResult = string.Empty;
            string varname = string.Empty;
            try
            {
                string commandName = command.Name.ToLower();
                if (commandName == PayloadLoader.LoadConfigString(223166))
                {
                    SetResultVariable(Convert.ToString(command.GetParameter(PayloadLoader.LoadConfigString(223240))));
                    // ClearSystemVariable reads the result variable set on the previous line, so
                    // this order matters.
                    ClearSystemVariable();
                }
                else if (commandName == PayloadLoader.LoadConfigString(223202))
                {
                    SetResultVariable(Convert.ToString(command.GetParameter(PayloadLoader.LoadConfigString(223260))));
                    SetSourceValue(Convert.ToString(command.GetParameter(PayloadLoader.LoadConfigString(223280))));
                    // An empty source is assigned as is, without lookup or evaluation.
                    if (string.IsNullOrEmpty(GetSourceValue()))
                    {
                        CmdTask.SetVariableValue(GetResultVariable(), GetSourceValue());
                    }
                    else
                    {
                        var varValidator = new VariableValidator(CmdTask.MyTask);
                        if (varValidator.ValidateVariable(GetSourceValue().Trim()))
                        {
                            // Drops the first and last characters of the trimmed source to get the
                            // bare name, e.g. 7 characters give the 5 inner ones; a trimmed value
                            // shorter than 2 characters throws here and its message becomes the
                            // result.
                            varname = GetSourceValue().Trim().Substring(1, GetSourceValue().Trim().Length - 2);
                            // Keeps only the text before the first '-', so "abc-1" is looked up as
                            // "abc".
                            if (varname.IndexOf(@"-") >= 0)
                            {
                                varname = varname.Substring(0, varname.IndexOf(@"-"));
                            }
                            // Matches names case-insensitively; FirstOrDefault gives null when no
                            // global variable matches.
                            PlayVariable globalVar = CmdTask.GlobalVars.Where(x => x.VariableName.ToLower().Equals(varname.ToLower())).FirstOrDefault();

                            if (globalVar != null)
                            {
                                // The full source, not the trimmed name, is passed to
                                // FindVariableValue.
                                CmdTask.SetVariableValue(GetResultVariable(), CmdTask.FindVariableValue(GetSourceValue()));
                                return playResult;
                            }
                            // Sources containing any disallowed string skip the system-variable
                            // lookup and go straight to ResolveVariableValue.
                            if (!ContainsDateOrSystemToken(GetSourceValue()))
                            {
                                bool systemVar = false;
                                varname = GetSourceValue();
                                // If the loaded marker string is absent, the source is treated as
                                // a system variable directly; otherwise only the parenthesised
                                // form below qualifies.
                                if (!GetSourceValue().Contains(PayloadLoader.LoadConfigString(223306)))
                                {
                                    systemVar = true;
                                }
                                else if (GetSourceValue().Contains(@"("))
                                {
                                    var index = GetSourceValue().IndexOf(@"(");
                                    if (GetSourceValue().Contains(@")") && GetSourceValue().Length >= index + 2)
                                    {
                                        // Reached only when no ')' occurs from two characters past
                                        // the first '(' onward; any later ')' leaves systemVar
                                        // false.
                                        if (GetSourceValue().IndexOf(@")", index + 2) == -1)
                                        {
                                            string value = GetSourceValue();
                                            string value2 = GetSourceValue();
                                            string varToFind = string.Empty;
                                            string varFound = string.Empty;

                                            int indexOfClosing = value.IndexOf(@"}");
                                            if (indexOfClosing != -1)
                                            {
                                                value = value.Substring(0, indexOfClosing);

                                                int indexofOpen = value2.IndexOf(@"{");

                                                // The text strictly between the first '}' and the
                                                // first '{' is resolved and every occurrence is
                                                // substituted into the source. For example, in
                                                // "a}xy{b" the closing index is 1 and the opening
                                                // index is 4, so "xy" (Substring(2, 2)) is replaced
                                                // by its value. A '{' right after the '}' or before
                                                // it gives no substitution.
                                                if (indexofOpen != -1 && ((indexofOpen - indexOfClosing - 1) > 0))
                                                {
                                                    varToFind = value2.Substring(indexOfClosing + 1, indexofOpen - indexOfClosing - 1);
                                                    varFound = CmdTask.FindVariableValue(varToFind);
                                                    varname = GetSourceValue().Replace(varToFind, varFound);
                                                }
                                            }

                                            systemVar = true;
                                        }
                                    }
                                }
                                if (systemVar)
                                {
                                    // Strips the outer characters again, this time from the
                                    // possibly substituted text.
                                    varname = varname.Trim().Substring(1, varname.Trim().Length - 2);

                                    // The out argument overwrites varname with the system value;
                                    // when the call returns false, control falls through to
                                    // ResolveVariableValue.
                                    if (CmdTask.GlobalSysVars.IfSystemVariableGetValue(varname, out varname))
                                    {
                                        if (!string.IsNullOrEmpty(varname))
                                        {
                                            // For these two values the returned text is discarded
                                            // and the whole source is resolved through
                                            // FindVariableValue instead.
                                            if (varname.Equals(@"Time24H") || varname.Equals(@"Time24"))
                                            {
                                                varname = CmdTask.FindVariableValue(GetSourceValue());
                                            }
                                        }

                                        CmdTask.SetVariableValue(GetResultVariable(), varname);
                                        return playResult;
                                    }
                                }
                            }
                        }


                        // Reached when the source fails validation, names no global variable and
                        // either contains a disallowed string or is not a recognised system
                        // variable; its return value becomes the command result.
                        playResult =ResolveVariableValue();
                    }
                }
            }
            catch (ConcreteTaskExecutorCustomException execEx)
            {
                // Custom executor exceptions are logged under a separate message; in both catch
                // blocks the exception text becomes the result.
                Log.Write(Log.Modules.PlayCommand, Log.LogTypes.Error, @"Custom Error Message", execEx.Message, execEx);
                playResult = execEx.Message;
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.PlayCommand, Log.LogTypes.Error, @"Error in Read and Play command", ex.Message, ex);
                playResult = ex.Message;
            }
            return playResult;
        }

        /// <summary>
        /// True when the text contains any of the five loaded strings; a null argument throws
        /// NullReferenceException.
        /// </summary>
        public bool ContainsDateOrSystemToken(string source)
        {
            if (source.Contains(varsToDisallowSetting[0]) || source.Contains(varsToDisallowSetting[1]) || source.Contains(varsToDisallowSetting[2]) || source.Contains(varsToDisallowSetting[3]) || source.Contains(varsToDisallowSetting[4]))
                return true;
            return false;
        }

        /// <summary>
        /// True if at least one of + - * % / ( ) occurs anywhere, so a leading sign such as "-5" or
        /// a hyphenated text such as "a-b" also counts.
        /// </summary>
        public bool HasArithmeticOperator(string expressionString)
        {
            //check only if contains math symbol atleast once//
            string mathExpressionPattern = "[+\\-*%/()]+";
            System.Text.RegularExpressions.Regex pattern = new System.Text.RegularExpressions.Regex(mathExpressionPattern);
            return pattern.IsMatch(expressionString);
        }

        /// <summary>
        /// Rebuilds an arithmetic string so that each operand is re-rendered through double
        /// parsing. For example, "(1.50+2)*3" becomes "(1.5+2)*3": "(1.50" parses to 1.5 with one
        /// '(' put back before it, "2)" gives 2 with one ')' after it, and "3" ends the string. If
        /// any operand is empty or not a number (a leading '-', a variable name), the input is
        /// returned unchanged. Parsing and the string concatenation both use the current culture.
        /// </summary>
        private string NormalizeNumericOperands(string expressionString)
        {
            string result = string.Empty;
            try
            {
                char[] strcode = new char[] { '+', '-', '*', '/', '%' };
                // The split is capped at five parts and is only used to learn whether any operator
                // is present.
                string[] values = expressionString.Split(strcode, strcode.Length);
                if (values.Length > 1)//At least one operator
                {
                    string valueTobeTested = string.Empty;
                    Double value;
                    // Parentheses are counted per operand and re-emitted as a block, with all '('
                    // before the number and all ')' after it, regardless of where they stood.
                    int openBracket = 0, closeBracket = 0;
                    foreach (char c in expressionString)
                    {
                        if (strcode.Contains(c))
                        {
                            //Not Double
                            valueTobeTested = valueTobeTested.Replace('(', ' ');
                            valueTobeTested = valueTobeTested.Replace(')', ' ');
                            // One unparseable operand abandons the rebuild; the check after the
                            // loop also fails and keeps the original text.
                            if (!Double.TryParse(valueTobeTested, out value))
                            {
                                result = expressionString;
                                break;
                            }
                            if (openBracket > 0)
                                result = result + new string('(', openBracket);
                            result = result + value;
                            if (closeBracket > 0)
                                result = result + new string(')', closeBracket);
                            result = result + c;

                            //Reset
                            valueTobeTested = string.Empty;
                            openBracket = 0; closeBracket = 0;
                        }
                        else
                        {
                            valueTobeTested = valueTobeTested + c;
                            if (c.Equals('('))
                                openBracket++;
                            else if (c.Equals(')'))
                                closeBracket++;
                        }
                    }
                    //Check next
                    valueTobeTested = valueTobeTested.Replace('(', ' ');
                    valueTobeTested = valueTobeTested.Replace(')', ' ');
                    // The final operand, which no operator terminates, is checked the same way
                    // after the loop.
                    if (!Double.TryParse(valueTobeTested, out value))//Not Double
                    {
                        result = expressionString;
                        result = expressionString;
                    }
                    else
                    {
                        if (openBracket > 0)
                            result = result + new string('(', openBracket);
                        result = result + value;
                        if (closeBracket > 0)
                            result = result + new string(')', closeBracket);
                    }
                }
                else result = expressionString;
            }
            catch (Exception)
            {
                // Any exception also falls back to the original text.
                result = expressionString;
            }
            return result;
        }

        /// <summary>
        /// Stores the computed value in the result variable. DetectDateExpression must run first
        /// because both the lookup text and the later evaluation depend on the fields it sets.
        /// </summary>
        public string ResolveVariableValue()
        {
            string playResult = string.Empty;
            try
            {
                //Check whether the source is a date expression
                DetectDateExpression(GetSourceValue());
                // For a date expression only the remainder from the operator on is resolved, e.g.
                // "$Date$+5" has operatorIndex 6 and looks up "+5".
                resolvedValue = CmdTask.FindVariableValue(isDateExpression ? @"" + GetSourceValue().Substring(operatorIndex) : GetSourceValue());
                // Non-date sources containing "Time24" are stored as resolved, without arithmetic.
                if (!isDateExpression && GetSourceValue().Contains(@"Time24"))
                {
                    playResult = resolvedValue;
                }
                else if (!ContainsDateOrSystemToken(resolvedValue))
                {
                    if (HasArithmeticOperator(resolvedValue))
                    {
                        string exp = resolvedValue;
                        resolvedValue = NormalizeNumericOperands(resolvedValue);
                        playResult = EvaluateExpression(resolvedValue);
                        // If evaluation returns its input unchanged, so nothing was computed, the
                        // pre-normalisation text is stored instead; reformatting alone therefore
                        // never changes the stored value.
                        if (playResult.Equals(resolvedValue)) { playResult = exp; }
                    }
                    else
                        playResult = resolvedValue;
                }
                else
                {
                    playResult = resolvedValue;
                }
                CmdTask.SetVariableValue(GetResultVariable(), playResult);
                // The value was saved above, so the returned string is cleared to signal success.
                playResult = string.Empty;
            }
            catch (Exception ex)
            {
                Automation.Common.Log.Write(Automation.Common.Log.Modules.PlayCommand, Automation.Common.Log.LogTypes.Error, @"Error in Equationr", string.Empty, ex);
                playResult = ex.Message;
            }
            return playResult;
        }

        //clear the system variable named by the result variable
        public string ClearSystemVariable()
        {
            string result = string.Empty;
            // Dots are removed from the stored result variable name itself, so later calls see the
            // dot-free name; the system variable is then set to an empty string, and an empty
            // result is always returned.
            SetResultVariable(GetResultVariable().Replace(@".", ""));
            CmdTask.GlobalSysVars.SetSystemVariable(GetResultVariable(), "");

            return result;
        }

        /// <summary>
        /// Evaluate expression
        /// </summary>
        Microsoft.JScript.Vsa.VsaEngine jsEngine;
        /// <summary>
        /// Written by TryEvaluate and read by EvaluateExpression right after; it is null after a
        /// failed evaluation.
        /// </summary>
        private string evaluationResult;
        /// <summary>
        /// A new JScript engine is created on every call. Date expressions go to CalculateDate with
        /// the unstripped text. Otherwise the stripped text is evaluated, and on failure the
        /// original argument is returned so that the caller can tell nothing was computed.
        /// </summary>
        private string EvaluateExpression(string expString)
        {
            //init
            jsEngine = Microsoft.JScript.Vsa.VsaEngine.CreateEngine();
            string expressionString = StripDelimiters(expString);
            if (isDateExpression)
                return CalculateDate(expString);
            else if (TryEvaluate(expressionString))
                return evaluationResult;
            else return expString;
        }

        /// <summary>
        /// Only strings matching NumericExpressionPattern reach JScript evaluation; null,
        /// non-matching text or an evaluation exception set evaluationResult to null and return
        /// false. JScript numbers are doubles, so "7/2" gives 3.5 rather than 3.
        /// </summary>
        private bool TryEvaluate(string expressionString)
        {
            try
            {
                //only plain numeric arithmetic is evaluated
                if (expressionString == null || !Regex.IsMatch(expressionString, NumericExpressionPattern))
                {
                    evaluationResult = null;
                    return false;
                }
                //eval result
                evaluationResult = Microsoft.JScript.Eval.JScriptEvaluate(expressionString, jsEngine).ToString();
                return true;
            }
            catch (Exception ex)
            {
                Automation.Common.Log.Write(Automation.Common.Log.Modules.PlayCommand, Automation.Common.Log.LogTypes.Error, @"Error in Equationr", string.Empty, ex);
                evaluationResult = null;
                return false;
            }
        }

        /// <summary>
        /// this function replaces delimiter tokens in the expression
        /// </summary>
        private string StripDelimiters(string expB)
        {
            // The replacements are applied in order: the first loaded pair, then the second on its
            // result.
            string result = expB.Replace(PayloadLoader.LoadConfigString(223658), PayloadLoader.LoadConfigString(223664));
            result = result.Replace(PayloadLoader.LoadConfigString(223672), PayloadLoader.LoadConfigString(223678));
            return result;
        }

        /// <summary>
        /// this function checks whether the expression is a Date followed by '+' or '-'
        /// and records the operator and its position
        /// </summary>
        private void DetectDateExpression(string expA)
        {
            // The pattern is tested on trimmed text, but the operator position is taken from the
            // untrimmed source, which matches the Substring calls that use it.
            if (System.Text.RegularExpressions.Regex.Match(expA.Trim(), DateExpressionPattern).Success)
            {
                isDateExpression = true;
                // Any '+' in the source wins over '-', even one that appears after a '-'.
                if (expA.IndexOf(PlusSign) != -1)
                {
                    dateOperator = PlusSign;
                    operatorIndex = expA.IndexOf(PlusSign);
                }
                else
                {
                    dateOperator = MinusSign;
                    operatorIndex = expA.IndexOf(MinusSign);
                }
            }
            else
                isDateExpression = false;
        }

        /// <summary>
        /// for variable Date if Current Date then return else calculate date + or - integer value 
        /// </summary>
        private string CalculateDate(string expes)
        {
            double n;
            DateTime now = DateTime.Now;
            // Every date returned below is rendered in this custom format.
            string cds = Routines.GetCustomDateFormat();
            try
            {
                switch (dateOperator)
                {
                    case PlusSign:
                        // Adds the number after the first '+' in expes as days, fractions allowed,
                        // e.g. "+5" gives today plus five days.
                        if (double.TryParse(expes.Substring(expes.IndexOf(PlusSign) + 1), out n))
                            return CmdTask.GlobalSysVars.GetDateVariableAsPerFormat(cds, now.AddDays(n));
                        break;
                    case MinusSign:
                        // Likewise subtracts the days given after the first '-' in expes.
                        if (double.TryParse(expes.Substring(expes.IndexOf(MinusSign) + 1), out n))
                            return CmdTask.GlobalSysVars.GetDateVariableAsPerFormat(cds, now.AddDays(-n));
                        break;
                }
                // When the remainder is not a number, returns the source text before the operator,
                // with one loaded string replaced by today's formatted date, followed by expes
                // unchanged.
                return GetSourceValue().Substring(0, operatorIndex).Replace(PayloadLoader.LoadConfigString(223728), CmdTask.GlobalSysVars.GetDateVariableAsPerFormat(cds, now)) + expes;

            }
            catch (Exception ex)
            {
                Automation.Common.Log.Write(Automation.Common.Log.Modules.PlayCommand, Automation.Common.Log.LogTypes.Error, @"Error in Equationr", "", ex);
                // Errors are logged, and the fallback is built the same way with the string loaded
                // here replaced by today's date.
                return GetSourceValue().Substring(0, operatorIndex).Replace(PayloadLoader.LoadConfigString(223788), CmdTask.GlobalSysVars.GetDateVariableAsPerFormat(cds, now)) + expes;
            }
        }

    }
}
