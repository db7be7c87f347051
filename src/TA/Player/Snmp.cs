using System;
using System.Collections.Generic;
using System.Linq;
using Automation.Common;
using Automation.Core.TaskModel.CommandModel;
using Automation.Snmp;
using Lextm.SharpSnmpLib;

namespace TA.Player
{
    /// <summary>
    /// The SNMP step: gets, gets the next, walks or sets an object of an agent through SnmpClient
    /// and puts the values, one per line, into the step's variable. Its parameters are agent,
    /// port, community, objectid, version (1 or 2), timeout, retries, action (get, getnext, walk,
    /// set), value (for set) and variable.
    /// </summary>
    public class Snmp : PlayCommand
    {
        public override string ReadAndPlayCommand(ICommand command)
        {
            try
            {
                SnmpParameters parameters = new SnmpParameters();
                parameters.Agent = CmdTask.FindVariableValue(Convert.ToString(command.GetParameter("agent")));
                parameters.Port = Convert.ToInt32(command.GetParameter("port"));
                parameters.Community = CmdTask.FindVariableValue(Convert.ToString(command.GetParameter("community")));
                parameters.ObjectId = CmdTask.FindVariableValue(Convert.ToString(command.GetParameter("objectid")));
                parameters.Version = Convert.ToString(command.GetParameter("version")) == "2" ? VersionCode.V2 : VersionCode.V1;
                parameters.Timeout = Convert.ToInt32(command.GetParameter("timeout"));
                parameters.Retries = Convert.ToInt32(command.GetParameter("retries"));
                string deviceIP;
                IList<Variable> values;
                using (SnmpClient client = new SnmpClient())
                {
                    switch (Convert.ToString(command.GetParameter("action")).ToLower())
                    {
                        case "getnext":
                            values = client.GetNextVariables(parameters, out deviceIP);
                            break;
                        case "walk":
                            values = client.WalkTable(parameters, 0, out deviceIP);
                            break;
                        case "set":
                            values = client.SetVariables(parameters, CmdTask.FindVariableValue(Convert.ToString(command.GetParameter("value"))), out deviceIP);
                            break;
                        default:
                            values = client.GetVariables(parameters, out deviceIP);
                            break;
                    }
                }
                CmdTask.SetVariableValue(Convert.ToString(command.GetParameter("variable")), string.Join(Environment.NewLine, values.Select(v => Convert.ToString(v.Data))));
                return string.Empty;
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.PlayCommand, Log.LogTypes.Error, "Error in SNMP step", ex.Message, ex);
                return ex.Message;
            }
        }
    }
}
