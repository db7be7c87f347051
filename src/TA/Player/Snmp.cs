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
    /// The SNMP step: its name (get, getnext, walk, set, trap) picks the SnmpClient request sent
    /// to the agent. The parameters agent, port, community, objectid, version (1 or 2) and timeout
    /// fill SnmpParameters; value is the value a set writes and the code a trap sends; variable
    /// names the task variable that takes the value read (a list variable for a walk).
    /// </summary>
    public class Snmp : PlayCommand
    {
        public override string ReadAndPlayCommand(ICommand command)
        {
            try
            {
                SnmpParameters parameters = new SnmpParameters();
                parameters.Agent = ReadParameter(command, "agent");
                parameters.Port = Convert.ToInt32(ReadParameter(command, "port"));
                parameters.Community = ReadParameter(command, "community");
                parameters.ObjectId = ReadParameter(command, "objectid");
                parameters.Version = ReadParameter(command, "version") == "2" ? VersionCode.V2 : VersionCode.V1;
                parameters.Timeout = Convert.ToInt32(ReadParameter(command, "timeout"));
                string variable = Convert.ToString(command.GetParameter("variable"));
                string deviceIP;
                using (SnmpClient client = new SnmpClient())
                {
                    switch (command.Name.ToLower())
                    {
                        case "get":
                            CmdTask.SetVariableValue(variable, Convert.ToString(client.GetVariables(parameters, out deviceIP)[0].Data));
                            break;
                        case "getnext":
                            CmdTask.SetVariableValue(variable, Convert.ToString(client.GetNextVariables(parameters, out deviceIP)[0].Data));
                            break;
                        case "walk":
                            IList<Variable> values = client.WalkTable(parameters, 0, out deviceIP);
                            CmdTask.SetVariableValue(variable, values.Select(v => Convert.ToString(v.Data)).ToList());
                            break;
                        case "set":
                            CmdTask.SetVariableValue(variable, Convert.ToString(client.SetVariables(parameters, ReadParameter(command, "value"), out deviceIP)[0].Data));
                            break;
                        case "trap":
                            client.SendTrapMessage(parameters, GenericCode.EnterpriseSpecific, Convert.ToInt32(ReadParameter(command, "value")), out deviceIP);
                            break;
                    }
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.PlayCommand, Log.LogTypes.Error, "Error in SNMP step", ex.Message, ex);
                return ex.Message;
            }
        }

        /// <summary>
        /// The parameter's text with its variable references resolved.
        /// </summary>
        private string ReadParameter(ICommand command, string name)
        {
            return CmdTask.FindVariableValue(Convert.ToString(command.GetParameter(name)));
        }
    }
}
