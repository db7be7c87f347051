/*
 * Runs a player command that measures one named process or the whole system and stores the reading
 * in a task variable. ReadAndPlayCommand reads the command name and two parameters into fields,
 * then routes by command name to GetProcessInfo or GetSystemInfo. These pick a measurement by the
 * parent variable name: memory, CPU, GDI objects or a WMI process property. The process
 * measurements first call FindProcess, which sets the fields cName and prId that the counters,
 * native calls and queries then read. Errors come back as text, empty when none occurred, instead
 * of exceptions.
 */
using System;
using System.IO;
using Automation.Common;
using System.Management;
using System.Diagnostics;

namespace SystemInfoCommands
{
    internal class SystemInfoPlayCommand: TA.Player.PlayCommand   
    {
        /// <summary>
        /// Access mask asked of OpenProcess in GetGdiObjects; it requests every process access
        /// right.
        /// </summary>
        const uint ProcessAllAccess = 0x1F0FFF;
        /// <summary>
        /// Per-call state: ReadAndPlayCommand and FindProcess set these fields and the helpers read
        /// them instead of taking parameters.
        /// </summary>
        string parentVarName,varName,cmdName,prName,cName;
        /// <summary>
        /// Process id found by FindProcess through WMI, passed to OpenProcess and to the property
        /// query.
        /// </summary>
        uint prId;
        
        /// <summary>
        /// Returns an error text, empty when the step succeeds or the command name matches neither
        /// branch; every exception is caught, logged and turned into its message.
        /// </summary>
        public override string ReadAndPlayCommand(Automation.Core.TaskModel.CommandModel.ICommand cmd)
        {
            string strErrorText = string.Empty;

            try
            {
                // Lower-cased once here; every later command-name comparison uses this form.
                cmdName = cmd.Name.ToLower();
                parentVarName = Convert.ToString(cmd.GetParameter(Payload.Core.PayloadLoader.LoadConfigString(142922)));
                varName = Convert.ToString(cmd.GetParameter(Payload.Core.PayloadLoader.LoadConfigString(142950)));

                if (cmdName == Payload.Core.PayloadLoader.LoadConfigString(142970))
                {
                    // The process parameter is resolved through the task's variables and trimmed
                    // before it is checked.
                    this.prName = CmdTask.FindVariableValue(Convert.ToString(cmd.GetParameter(Payload.Core.PayloadLoader.LoadConfigString(143004)))).Trim();

                    // The name must contain one loaded marker and end, in its last four characters
                    // compared case-insensitively, with another; otherwise the step fails with an
                    // error naming the process.
                    if (!this.prName.ToLower().Contains(Payload.Core.PayloadLoader.LoadConfigString(143032)))
                    {
                        strErrorText = string.Format(Payload.Core.PayloadLoader.LoadConfigString(143044), this.prName);
                    }
                    else if (this.prName.Substring(this.prName.Length - 4, 4).ToLower() != Payload.Core.PayloadLoader.LoadConfigString(143184))
                    {
                        strErrorText = string.Format(Payload.Core.PayloadLoader.LoadConfigString(143196), this.prName);
                    }
                    else
                        strErrorText = this.GetProcessInfo();
                }
                else if (cmdName == Payload.Core.PayloadLoader.LoadConfigString(142988))
                {
                    // The system branch reuses GetMemory and GetCpu, which branch again on cmdName
                    // to choose the system-wide reading.
                    strErrorText = this.GetSystemInfo();
                }
            }
            catch (TA.Player.ConcreteTaskExecutorCustomException exp)
            {
                Log.Write(Log.Modules.ExecutionDesigner, Log.LogTypes.Exception, Payload.Core.PayloadLoader.LoadConfigString(143336), exp.Message, exp);
                strErrorText = exp.Message;
            }
            catch (Exception exp)
            {
                Log.Write(Log.Modules.ExecutionDesigner, Log.LogTypes.Exception, Payload.Core.PayloadLoader.LoadConfigString(143376), exp.Message, exp);
                strErrorText = exp.Message;
            }
            return strErrorText;
        }

        /// <summary>
        /// Chooses one of four process measurements by parentVarName; an unmatched name measures
        /// nothing and returns an empty text.
        /// </summary>
        private string GetProcessInfo()
        {
            string strErrorText = string.Empty;
            try
            {
                if (parentVarName == Payload.Core.PayloadLoader.LoadConfigString(143416))
                {
                    strErrorText = this.GetMemory();
                }
                else if (parentVarName == Payload.Core.PayloadLoader.LoadConfigString(143422))
                {
                    strErrorText = this.GetCpu();
                }
                else if (parentVarName == Payload.Core.PayloadLoader.LoadConfigString(143428))
                {
                    strErrorText = this.GetGdiObjects();
                }
                else if (parentVarName == Payload.Core.PayloadLoader.LoadConfigString(143434))
                {
                    strErrorText = this.GetProcessProperty();
                }
            }
            catch (Exception exp)
            {
                Log.Write(Log.Modules.ExecutionDesigner, Log.LogTypes.Exception, Payload.Core.PayloadLoader.LoadConfigString(143440), exp.Message, exp);
                strErrorText = exp.Message;
            }
            return strErrorText;
        }

        /// <summary>
        /// Offers only memory and CPU; any other parentVarName returns an empty text.
        /// </summary>
        private string GetSystemInfo()
        {
            string strErrorText = string.Empty;
            try
            {
                if (parentVarName == Payload.Core.PayloadLoader.LoadConfigString(143466))
                {
                    strErrorText = this.GetMemory();
                }
                else if (parentVarName == Payload.Core.PayloadLoader.LoadConfigString(143472))
                {
                    strErrorText = this.GetCpu();
                }
            }
            catch (Exception exp)
            {
                Log.Write(Log.Modules.ExecutionDesigner, Log.LogTypes.Exception, Payload.Core.PayloadLoader.LoadConfigString(143478), exp.Message, exp);
                strErrorText = exp.Message;
            }
            return strErrorText;
        }

        /// <summary>
        /// The process branch reads a counter for the instance found by FindProcess; the other
        /// branch asks PlaySystemVariable for the system's used RAM.
        /// </summary>
        private string GetMemory()
        {
            string strErrorText = string.Empty;

            try
            {
                if (cmdName == Payload.Core.PayloadLoader.LoadConfigString(143502))
                {
                    strErrorText = this.FindProcess();
                    // A non-empty text from FindProcess means no matching process, so the counter
                    // is never created.
                    if (strErrorText != string.Empty) return strErrorText;

                    // cName, the process name set by FindProcess, is the counter instance.
                    PerformanceCounter pc = new PerformanceCounter(Payload.Core.PayloadLoader.LoadConfigString(143520), Payload.Core.PayloadLoader.LoadConfigString(143538), cName);
                    pc.NextValue();
                    // To generate correct value, Pecidtromce.NextValue() must be called twice, and Thread.Sleep(250)
                    // should be called between the two function calls
                    System.Threading.Thread.Sleep(250);
                    // The second sample is divided by 1024 and rounded to a whole number; 5242880
                    // becomes 5120.
                    CmdTask.SetVariableValue(varName, Math.Round((pc.NextValue() / 1024), 0).ToString());
                    pc.Dispose();
                }
                else
                {
                    string strVal = string.Empty;

                    TA.Player.PlaySystemVariable pSV = new TA.Player.PlaySystemVariable();
                    strVal = pSV.GetUsedRam();
                                    
                    // PlaySystemVariable reports failure through its flag rather than by throwing,
                    // so the flag is checked before the variable is set.
                    if (pSV.IsErrorFoundInSystemVar)
                        strErrorText = pSV.ErrorTextInSystemVar;                        
                    else
                    CmdTask.SetVariableValue(varName, Convert.ToString(strVal));
                }
            }
            catch (Exception exp)
            {
                Log.Write(Log.Modules.ExecutionDesigner, Log.LogTypes.Exception, Payload.Core.PayloadLoader.LoadConfigString(143564), exp.Message, exp);
                strErrorText = exp.Message;
            }
            return strErrorText;
        }
       
        private string GetGdiObjects()
        {
            string strErrorText = string.Empty;
            try
            {
                strErrorText = this.FindProcess();
                if (strErrorText != string.Empty) return strErrorText;

                // Opens the process with the id set by FindProcess. The handle is passed to
                // GetGuiResources and closed after it; a process that cannot be opened (access
                // denied) fails the step with the system's reason.
                IntPtr process = TA.Player.NativeMethods.OpenProcess(ProcessAllAccess, false, prId);
                if (process == IntPtr.Zero) throw new System.ComponentModel.Win32Exception();
                // Flag 0 asks GetGuiResources for the process's GDI object count.
                int iQueryResult = TA.Player.NativeMethods.GetGuiResources(process, 0);
                TA.Player.NativeMethods.CloseHandle(process);
                CmdTask.SetVariableValue(varName, iQueryResult.ToString());
            }
            catch (Exception exp)
            {
                Log.Write(Log.Modules.ExecutionDesigner, Log.LogTypes.Exception, Payload.Core.PayloadLoader.LoadConfigString(143594), exp.Message, exp);
                strErrorText = exp.Message;
            }
            return strErrorText;
        }

        /// <summary>
        /// Reads CPU use either for the process found by FindProcess or, in the other branch, from
        /// a system-wide counter.
        /// </summary>
        private string GetCpu()
        {
            string strErrorText = string.Empty;
            try
            {
                if (cmdName == Payload.Core.PayloadLoader.LoadConfigString(143622))
                {
                    strErrorText = this.FindProcess();
                    if (strErrorText != string.Empty) return strErrorText;

                    PerformanceCounter pc = new PerformanceCounter(Payload.Core.PayloadLoader.LoadConfigString(143640), Payload.Core.PayloadLoader.LoadConfigString(143658), cName);
                    //  Call this first to initialize the counters
                    pc.NextValue();
                    // To generate correct value, Pecidtromce.NextValue() must be called twice, and Thread.Sleep(250)
                    // should be called between the two function calls
                    System.Threading.Thread.Sleep(250);
                    CmdTask.SetVariableValue(varName, Math.Round(pc.NextValue(), 0).ToString());
                    pc.Dispose();
                }
                else
                {
                    // The fourth argument opens this counter read-only.
                    PerformanceCounter pc = new PerformanceCounter(Payload.Core.PayloadLoader.LoadConfigString(143694), Payload.Core.PayloadLoader.LoadConfigString(143716), Payload.Core.PayloadLoader.LoadConfigString(143752), true);
                    pc.NextValue();
                    // To generate correct value, Pecidtromce.NextValue() must be called twice, and Thread.Sleep(250)
                    // should be called between the two function calls
                    System.Threading.Thread.Sleep(250);
                    CmdTask.SetVariableValue(varName, Math.Round(pc.NextValue(), 0).ToString());
                    pc.Dispose();
                }

            }
            catch (Exception exp)
            {
                Log.Write(Log.Modules.ExecutionDesigner, Log.LogTypes.Exception, Payload.Core.PayloadLoader.LoadConfigString(143768), exp.Message, exp);
                // Unlike the other helpers, this one returns a fixed loaded message, not the
                // exception's message.
                strErrorText = Payload.Core.PayloadLoader.LoadConfigString(143794);
            }
            return strErrorText;
        }

        /// <summary>
        /// Runs a WMI query built from a loaded prefix and prId, and copies one property of the
        /// result into the variable.
        /// </summary>
        private string GetProcessProperty()
        {
            string strError = string.Empty;
            try
            {
                strError = this.FindProcess();
                if (strError != string.Empty) return strError;

                string strQuery = Payload.Core.PayloadLoader.LoadConfigString(144054) + prId;
                SelectQuery query = new SelectQuery(strQuery);
                using (ManagementObjectSearcher search = new ManagementObjectSearcher(query))
                using (ManagementObjectCollection processList = search.Get())
                foreach (ManagementObject obj in processList)
                {
                    // Each returned object overwrites the variable, so the last one wins; a null
                    // property value ends in the catch, which returns its message.
                    CmdTask.SetVariableValue(varName, obj[Payload.Core.PayloadLoader.LoadConfigString(144256)].ToString());                    
                }
            }
            catch (Exception exp)
            {
                Log.Write(Log.Modules.ExecutionDesigner, Log.LogTypes.Exception, Payload.Core.PayloadLoader.LoadConfigString(144282), exp.Message, exp);
                strError = exp.Message;
            }
            return strError;
        }

        /// <summary>
        /// Looks up running processes by name and checks each through WMI until one matches prName
        /// by window title or module name. On success it returns an empty text with cName and prId
        /// set for the callers.
        /// </summary>
        private string FindProcess()
        {
            string strError = string.Empty;
            string windowTitle = string.Empty;
            string modName = string.Empty;

            try
            {
                // Process names carry no extension, so the extension is stripped from prName for
                // the lookup.
                Process[] allOpenPrss = System.Diagnostics.Process.GetProcessesByName(System.IO.Path.GetFileNameWithoutExtension(prName));

                // With no process found the loop does not run and this error is returned.
                if (allOpenPrss.Length == 0)
                    strError = string.Format(Payload.Core.PayloadLoader.LoadConfigString(144314), prName);

                foreach (Process prcs in allOpenPrss)
                {
                    // Set for every candidate before its check, so after a failed search cName
                    // holds the last candidate's name.
                    cName = prcs.ProcessName;

                    string strQuery = Payload.Core.PayloadLoader.LoadConfigString(144404) + prcs.Id;
                    using (ManagementObjectSearcher search = new ManagementObjectSearcher(strQuery))
                    using (ManagementObjectCollection processList = search.Get())
                    foreach (ManagementObject obj in processList)
                    {
                        // The WMI id and the process id are compared as strings.
                        if (obj[Payload.Core.PayloadLoader.LoadConfigString(144496)].ToString().Equals(prcs.Id.ToString()))
                        {
                            // prId is set before the match test, so a failed search leaves the
                            // last checked candidate's id.
                            prId = (UInt32)obj[Payload.Core.PayloadLoader.LoadConfigString(144518)];

                            windowTitle = obj[Payload.Core.PayloadLoader.LoadConfigString(144540)].ToString();

                            modName = obj[Payload.Core.PayloadLoader.LoadConfigString(144572)].ToString();

                            strError = string.Empty;
                            // A match needs the window title to equal or contain prName, or the
                            // module name to equal it, all case-insensitive; prName "tool" matches
                            // title "Tool - report".
                            if (windowTitle.ToLower() != prName.ToLower() && !windowTitle.ToLower().Contains(prName.ToLower())
                                &&  modName.ToLower() != prName.ToLower())
                            {
                                strError = string.Format(Payload.Core.PayloadLoader.LoadConfigString(144584), prName);                                
                            }
                            // Returns on the first match; when none matches, the last candidate's
                            // error is returned.
                            if (string.IsNullOrEmpty(strError))
                                return strError;
                        }                            
                    }                    
                }
            }
            catch (Exception exp)
            {
                Log.Write(Log.Modules.ExecutionDesigner, Log.LogTypes.Exception, Payload.Core.PayloadLoader.LoadConfigString(144674), exp.Message, exp);
                // A failure during the search returns its message, which callers treat as "no
                // process".
                return exp.Message;
            }

            return strError;
        }
    }
}
