/*
 * Parses a command-line string into a CommandLineProperty by finding two-character switches and
 * the values that follow them, also setting some global flags. SwitchFound finds a switch marker
 * and stores the marker and the next character in buffer, then hands the rest of the text to
 * Parser. Parser gathers characters up to a delimiter and passes them to Sets, which uses buffer
 * to decide which property the value fills; Parser then calls SwitchFound again on the remaining
 * text. buffer, sData and argLineProperty are shared across this recursion, and errors are logged
 * and swallowed, so the caller gets whatever was parsed before the failure.
 */
using Automation.BLogic;
using Automation.Common;
using Automation.PlayerCommon;
using Payload.Core;
using System;
using System.Linq;
using System.Text;

namespace TA.Player
{
    public abstract class WrapManager
    {
        #region Data

        #region Fields
        /// <summary>
        /// Buffer.
        /// </summary>
        private string buffer = "";

        /// <summary>
        /// Line Properties.
        /// </summary>
        private CommandLineProperty argLineProperty = new CommandLineProperty();

        /// <summary>
        /// SData.
        /// </summary>
        private string sData = "";

        /// <summary>
        /// Message text.
        /// </summary>
        private string messageText = string.Empty;

        #endregion Fields
        #endregion data

        #region public Methods

        /// <summary>
        /// Method For Intilize The Required Objects.
        /// </summary>
        public void InisilizeObjects() 
        {
            // SwitchFound adds to the same property object on every call, so this must run between
            // parses to start from a fresh result.
            this.argLineProperty = new CommandLineProperty();
        }

        /// <summary>
        /// Main Method For The Validation.
        /// </summary>
        /// <param name="Sdata">String value, data that requires validation.</param>
        /// <returns>Command Line Property.</returns>
        public CommandLineProperty SwitchFound(string Sdata)
        {
            // An empty or null input returns the current argLineProperty unchanged.
            try
            {
                //Finding the out Line properties.
                if (!string.IsNullOrEmpty(Sdata))
                {
                    this.sData = Sdata;
                    for (int i = 0; i < this.sData.Length; i++)
                    {
                        if (this.sData[i].ToString().Equals(PayloadLoader.LoadConfigString(10698)))
                        {
                            this.sData.GetEnumerator().MoveNext();                            
                            // A marker in the last position makes sData[i + 1] throw; the catch
                            // below logs it and the properties gathered so far are returned.
                            this.buffer = this.sData[i].ToString() + this.sData[i + 1].ToString();
                            if (this.buffer.Equals(PayloadLoader.LoadConfigString(10704)))
                            {
                                // Setting i to the length ends the loop, so nothing after the
                                // terminating switch is parsed.
                                i = this.sData.Length;
                                Sdata = null;
                            }
                            else
                            {
                                // Remove(0, i + 2) drops everything up to and including the
                                // switch; for a marker at index 3 the value text starts at index
                                // 5.
                                this.Parser(this.sData.Remove(0, i + 2));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.OTHER, Log.LogTypes.WARNING, PayloadLoader.LoadConfigString(10712), string.Empty, ex);
            }

            return this.argLineProperty;
        }

        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// Parser method.
        /// </summary>
        /// <param name="strSlash">The parameter values.</param>
        private void Parser(string strSlash)
        {
            try
            {
                string fullString = "";
                this.sData = strSlash;
                for (int i = 0; i < this.sData.Length; i++)
                {
                    // Characters before the delimiter form the value for the switch currently in
                    // buffer.
                    if (this.sData[i].ToString().Equals(PayloadLoader.LoadConfigString(10738)))
                    {
                        this.Sets(fullString);                            
                        // Remove(0, i) keeps the delimiter as the first character of the rest, and
                        // SwitchFound then scans that text for the next marker.
                        this.sData = this.sData.Remove(0, i);

                        if (this.sData.Equals(PayloadLoader.LoadConfigString(10744)))
                        {
                            i = this.sData.Length;
                        }
                        else
                        {
                            // The recursive call changes buffer and sData, which this loop and the
                            // calling SwitchFound loop keep reading.
                            this.SwitchFound(this.sData);
                        }
                    }
                    else
                    {
                        fullString += this.sData[i].ToString();
                        this.sData.GetEnumerator().MoveNext();
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.OTHER, Log.LogTypes.WARNING, PayloadLoader.LoadConfigString(10752), string.Empty, ex);
            }
        }

       
        
        /// <summary>
        /// Sets.
        /// </summary>
        /// <param name="xmlName">Parameter Type string.</param>
        private void Sets(string xmlName)
        {
            // Only non-empty values are assigned; an empty value sets an error only for one
            // configured switch.
            if (!string.IsNullOrEmpty(xmlName))
            {
                if (this.buffer == PayloadLoader.LoadConfigString(10778))
                {
                    this.argLineProperty.Source = xmlName;
                }
                else if (this.buffer == PayloadLoader.LoadConfigString(10786))
                {
                    this.argLineProperty.FilePath = xmlName;
                }
                else if (this.buffer == PayloadLoader.LoadConfigString(10794))
                {
                    // The comparison is lowercased, and any other value leaves both play flags
                    // unchanged.
                    if (xmlName.ToLower().Equals(PayloadLoader.LoadConfigString(10866)))
                    {
                        this.argLineProperty.IsPropertyPlayAndUpdate = false;
                        this.argLineProperty.IsDebugPlay = true;
                    }
                }
                else if (this.buffer == PayloadLoader.LoadConfigString(10802))
                {
                    this.argLineProperty.IsPropertyPlayAndUpdate = false;
                    // Convert.ToInt32 throws on non-numeric text, and Parser's catch logs it,
                    // which ends the parse.
                    this.argLineProperty.RunFromStepLine = Convert.ToInt32(xmlName);
                }
                else if (this.buffer == PayloadLoader.LoadConfigString(10810))
                {
                    this.argLineProperty.TriggerValue = xmlName;
                }
                else if (this.buffer == PayloadLoader.LoadConfigString(10818))
                {
                    // Only the presence of this switch with a non-empty value matters; the value
                    // itself is ignored.
                    CommonMethods.IsFromAutologin = true;
                }
                else if (this.buffer == PayloadLoader.LoadConfigString(10826))
                {
                    // Writes a global value shared outside this instance, so it persists after
                    // InisilizeObjects.
                    GlobalVariables.LogOfforLocked = Convert.ToInt16(xmlName);
                }
                else if (this.buffer == PayloadLoader.LoadConfigString(10834))
                {
                    this.argLineProperty.TaskAction = xmlName;
                }
                else if (this.buffer == PayloadLoader.LoadConfigString(10842))
                {
                    this.argLineProperty.TestRunNameID = xmlName;
                }
                else if (this.buffer == PayloadLoader.LoadConfigString(10850))
                {
                    this.argLineProperty.VarCmdLine = xmlName;
                }
                else if (this.buffer == PayloadLoader.LoadConfigString(10858))
                {
                    if (string.IsNullOrEmpty(xmlName))
                    {
                        this.argLineProperty.ErrorText = PayloadLoader.LoadConfigString(10874) + this.FieldsEmptyMessage() + PayloadLoader.LoadConfigString(10906) +
                            Environment.NewLine + PayloadLoader.LoadConfigString(10966) + Environment.NewLine +
                            PayloadLoader.LoadConfigString(11044);
                    }
                    else
                    {
                        // A non-empty value is turned into browser codes in RepeatBrowsers.
                        this.CheckFlags(xmlName); 
                    }
                }
            }
            else if (this.buffer.Equals(PayloadLoader.LoadConfigString(11080)))
            {
                this.argLineProperty.ErrorText =
                    PayloadLoader.LoadConfigString(11088) + this.FieldsEmptyMessage() + PayloadLoader.LoadConfigString(11120)
                    + Environment.NewLine + PayloadLoader.LoadConfigString(11180) + Environment.NewLine +
                    PayloadLoader.LoadConfigString(11258);
            }
        }

        /// <summary>
        /// Method To Return Text Message for the Given Dialoges Type.
        /// </summary>
        /// <returns>Text Message.</returns>
        private string FieldsEmptyMessage()
        {
            // The extension runs from the last dot to the end, dot included, so "suite.data" gives
            // ".data"; a path with no dot gives an empty string and the default message.
            int dotIndex = this.argLineProperty.FilePath.LastIndexOf('.');
            string extName = dotIndex >= 0 ? this.argLineProperty.FilePath.Substring(dotIndex) : string.Empty;
            if (extName == PayloadLoader.LoadConfigString(11294))
            {
                // The chosen text is stored in messageText as well as returned.
                this.messageText = PayloadLoader.LoadConfigString(11334);
            }
            else if (extName == PayloadLoader.LoadConfigString(11308))
            {
                this.messageText = PayloadLoader.LoadConfigString(11354);
            }
            else if (extName == PayloadLoader.LoadConfigString(11320))
            {
                this.messageText = PayloadLoader.LoadConfigString(11364);
            }
            else
            {
                this.messageText = PayloadLoader.LoadConfigString(11384);
            }

            return this.messageText;
        }



        /// <summary>
        /// Check for the value provided for the browser option.
        /// </summary>
        /// <param name="sdata">Option value.</param>
        private void CheckFlags(string sdata)
        {
            StringBuilder strBuilder = new StringBuilder();
            // A comma-separated list is converted item by item; a single value becomes one code
            // with no separator.
            if (sdata.Contains(','))
            {
                string[] s=sdata.Split(',');

                for (int i = 0; i < s.Length; i++)
                {
                    strBuilder.Append(GetSourceBrowser(s[i]));
                    strBuilder.Append(PayloadLoader.LoadConfigString(11396));
                }
                // Substring drops exactly one trailing character, the last separator appended by
                // the loop.
                if (strBuilder.ToString().EndsWith(PayloadLoader.LoadConfigString(11402)))
                {
                    this.argLineProperty.RepeatBrowsers = strBuilder.ToString().Substring(0, strBuilder.ToString().Length - 1);
                }
                else
                {
                    this.argLineProperty.RepeatBrowsers = strBuilder.ToString();
                }
            }
            else
            {
                this.argLineProperty.RepeatBrowsers = GetSourceBrowser(sdata).ToString();
            }
           
        }

        /// <summary>
        /// Matches a browser name exactly and case-sensitively against three configured names and
        /// returns the enum's integer value.
        /// </summary>
        private int GetSourceBrowser(string l)
        {
            if (l == PayloadLoader.LoadConfigString(11408))
            {
                return (int)ActiveTestManager.SourceBrowserType.IE;
            }
            else if (l == PayloadLoader.LoadConfigString(11416))
            {
                return (int)ActiveTestManager.SourceBrowserType.Mozila;
            }
            else if (l == PayloadLoader.LoadConfigString(11432))
            {
                return (int)ActiveTestManager.SourceBrowserType.Google;
            }
            else
            {
                // An unknown name records an error but still returns 0, so CheckFlags places 0 in
                // the browser list.
                this.argLineProperty.ErrorText = PayloadLoader.LoadConfigString(11440) + this.FieldsEmptyMessage() + PayloadLoader.LoadConfigString(11472) +
                 Environment.NewLine + PayloadLoader.LoadConfigString(11532) + Environment.NewLine +
                 PayloadLoader.LoadConfigString(11610);
                return 0;
            }
        }
        #endregion Private Methods
    }
}
