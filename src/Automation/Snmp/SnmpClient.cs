using System;
using System.Collections.Generic;
using System.Net;
using Lextm.SharpSnmpLib;
using Automation.Common;
using TA.Player;
using Lextm.SharpSnmpLib.Messaging;

namespace Automation.Snmp
{
	/// <summary> 
	///  This class is used to scan the devices connected on the network using SNMP. This class enables to 
	///  perform snmp get, snmp set, snmp getNext and snmp bulkwalk
	/// </summary>
	internal class SnmpClient : IDisposable
	{
		#region SNMP functionalities

		/// <summary>
		/// This method returns the values of the specific variable. 
		/// </summary>
		/// <param name="snmpInputs">Refer to <see cref="SnmpParameters"/></param>
		/// <param name="deviceIP">Out param which returns the ip address of the device.</param>
		/// <returns>List of variable having the values of the passed objectid.
		///          First index of the returned list will have the values of the ObjectId</returns>
		public IList<Variable> GetVariables(SnmpParameters snmpInputs, out string deviceIP)
		{
            this.ValidateProperties(ref snmpInputs);

			IList<Variable> result = new List<Variable>();

			//create list of object ID for which value has to be fetched.
			Variable objVariable = new Variable(new ObjectIdentifier(snmpInputs.ObjectId));
			result.Add(objVariable);

            IPAddress ipAddress = this.getIpAddress(snmpInputs.Agent);
            // Null means the name resolved but gave no IPv4 address; callers check this separately
            // because getIpAddress does not throw in that case.
            if(ipAddress == null)
            {
                throw new Exception(AppMessages.SNMP_IP_NOT_VALID);
            }

            //snmp end point.
			IPEndPoint endPoint = new IPEndPoint(ipAddress, snmpInputs.Port);

            //Community string for the request.
            OctetString communityString = new OctetString(snmpInputs.Community);

            //send the Get request to the device.
            try
            {
                result = Messenger.Get(snmpInputs.Version, endPoint, communityString, result, snmpInputs.Timeout);
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.TAPlayer, Log.LogTypes.Error,
                "Exception when executing SnmpWalk.GetSnmpValue. ", string.Empty, ex);
                // The original exception is logged and then replaced by an app message, so callers
                // see only the message.
                throw new Exception(AppMessages.SNMP_GET_REQUEST_FAILED);
            }
			deviceIP = ipAddress.ToString();
			return result;
		}

        /// <summary>
        /// This method returns the values of the variable that follows the passed objectId.
        /// </summary>
        /// <param name="snmpInputs">Refer to <see cref="SnmpParameters"/></param>
        /// <param name="deviceIP">Out parameter which will store the ip address in string format.</param>
        /// <returns>List of variables returned by the get next request</returns>
        public IList<Variable> GetNextVariables(SnmpParameters snmpInputs, out string deviceIP)
        { 
            ValidateProperties(ref snmpInputs); 

            Variable objVariable = new Variable(new ObjectIdentifier(snmpInputs.ObjectId));
            OctetString communityString = new OctetString(snmpInputs.Community);

            int requestId = Messenger.NextRequestId;
            VersionCode version = snmpInputs.Version;
            OctetString community = communityString;

            List<Variable> variables = new List<Variable>();
            variables.Add(objVariable);
            GetNextRequestMessage req = new GetNextRequestMessage(requestId, version, community, variables);

            IPAddress ipAddress = getIpAddress(snmpInputs.Agent);
            if(ipAddress == null)
            {
                throw new Exception(AppMessages.SNMP_IP_NOT_VALID);
            }
            IPEndPoint endPoint = new IPEndPoint(ipAddress, snmpInputs.Port);

            ISnmpMessage reply = null;
            try
            {
                // Returns null only if the send itself fails, and that case has already thrown
                // through the catch below, so reply is set when it is checked.
                reply = req.GetResponse(snmpInputs.Timeout, endPoint);
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.TAPlayer, Log.LogTypes.Error,
                "Exception when executing SnmpWalk.EnumSnmpLeaves. ", string.Empty, ex);
                throw new Exception(AppMessages.SNMP_ENUM_SNMP_LEAVES_REQUEST_FAILED);
            }
            // A non-zero error status in the reply (for example noSuchName) is raised as an
            // ErrorException, not returned as a variable.
            if (reply.Pdu.ErrorStatus.ToInt32() != 0)
            {
                throw ErrorException.Create("error in response", endPoint.Address, reply);
            }
            deviceIP = ipAddress.ToString();

            return reply.Pdu.Variables; 
        }

		/// <summary>
		/// This method returns the values of the objectId/s found by walking the Mib tree. 
		/// </summary>
		/// <param name="snmpInputs">Refer to <see cref="SnmpParameters"/></param>
		/// <param name="walkMode">Walk mode in which results will be determined. Actually if the mode
		/// is set to within subtree, the MIB must be lexicographically ordered.</param>
		/// <param name="deviceIP">Out parameter which will return the ip address of the device.</param>
		/// <returns>List of variables having the values of all the multiple objectIds, found by walking the mib</returns>
		public IList<Variable> WalkTable(SnmpParameters snmpInputs, int walkMode, out string deviceIP)
		{
            this.ValidateProperties(ref snmpInputs);
           
            IList<Variable> result = new List<Variable>();

            OctetString communityString = new OctetString(snmpInputs.Community);
			IPAddress ipAddress = this.getIpAddress(snmpInputs.Agent);
            if(ipAddress == null)
            {
                throw new Exception(AppMessages.SNMP_IP_NOT_VALID);
            }
            IPEndPoint endpoint = new IPEndPoint(ipAddress, snmpInputs.Port);
			// Only 1 selects Default; every other value, including 0, selects WithinSubtree.
			WalkMode mode = walkMode == 1 ? WalkMode.Default : WalkMode.WithinSubtree;

            try
            {
                // SNMPv1 has no GetBulk, so it walks with GetNext. V2 and later use bulk requests
                // of up to 10 variables each.
                if (snmpInputs.Version == VersionCode.V1)
                {
                    Messenger.Walk(snmpInputs.Version, endpoint, communityString,
                        new ObjectIdentifier(snmpInputs.ObjectId), result, snmpInputs.Timeout, mode);
                }
                else
                {
                    // Both walk calls append into result instead of returning a new list.
                    Messenger.BulkWalk(snmpInputs.Version, endpoint, communityString,
                        new ObjectIdentifier(snmpInputs.ObjectId), result, snmpInputs.Timeout, 10, mode, null, null);
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.TAPlayer, Log.LogTypes.Error,
                "Exception when executing SnmpWalk.WalkMibTree. ", string.Empty, ex);
                throw new Exception(AppMessages.SNMP_WALK_MIB_REQUEST_FAILED);
            }

			deviceIP = ipAddress.ToString();
			return result;
		}

        /// <summary>
        /// This method is used to send an SNMP set  request to the device.
        /// </summary>
        /// <param name="snmpInputs">Refer to <see cref="SnmpParameters"/></param>
        /// <param name="setValue">The value which will be set.</param>
        /// <param name="deviceIP">Out parameter which will give the ip in string format.</param>
        /// <returns>List of variables (mibs) which are returned by the device.</returns>
        public IList<Variable> SetVariables(SnmpParameters snmpInputs, string setValue, out string deviceIP)
        {
            IList<Variable> result;
            IPAddress ipAddress;
            IPEndPoint endpoint;
			ISnmpData iSnmpValue;

			//Validate the input parameters.
			this.ValidateProperties(ref snmpInputs);

			result = new List<Variable>();
            ipAddress = this.getIpAddress(snmpInputs.Agent);
            if (ipAddress == null)
            {
                throw new Exception(AppMessages.SNMP_IP_NOT_VALID);
            }
            endpoint = new IPEndPoint(ipAddress, snmpInputs.Port);

            // The value is sent in the type of the object's value as the agent gives it: an integer
            // or an object identifier as such, anything else as an OctetString.
            ISnmpData currentValue = this.GetVariables(snmpInputs, out deviceIP)[0].Data;
            if (currentValue.TypeCode == SnmpType.Integer32)
                iSnmpValue = new Integer32(Convert.ToInt32(setValue));
            else if (currentValue.TypeCode == SnmpType.ObjectIdentifier)
                iSnmpValue = new ObjectIdentifier(setValue);
            else
                iSnmpValue = new OctetString(setValue);

            //create a variable which stores the objectid and the object value to set.
			Variable objVariable = new Variable(new ObjectIdentifier(snmpInputs.ObjectId),iSnmpValue);
			result.Add(objVariable);

            //stores the set result
			result = Messenger.Set(snmpInputs.Version, endpoint, new OctetString(snmpInputs.Community),
			                       result, Convert.ToInt32(snmpInputs.Timeout));
			deviceIP = ipAddress.ToString();
            return result;
        }

        /// <summary>
        /// This method is used to send a trap message to the trap listner.
        /// </summary>
        /// <param name="snmpInputs">Refer to <see cref="SnmpParameters"/></param>
        /// <param name="generic">Trap code for snmpv1. Specifies the analysis of Gerneric Trap-pdu type.</param>
        /// <param name="value">value to send in the request. It is used as the trap code when the generic code
        /// is enterpriseSpecific.</param>
        /// <param name="deviceIP"> Out parameter which will store the ip in string format.</param>
        public void SendTrapMessage(SnmpParameters snmpInputs, GenericCode generic, int value, out string deviceIP)
        {
            IPAddress ipAddress;
            IPEndPoint endpoint;
            int actualValue;

            //Validate the input parameters.
            this.ValidateProperties(ref snmpInputs);

            ipAddress = this.getIpAddress(snmpInputs.Agent);
            if (ipAddress == null)
            {
                throw new Exception(AppMessages.SNMP_IP_NOT_VALID);
            }
            endpoint = new IPEndPoint(ipAddress, snmpInputs.Port);
            actualValue = Convert.ToInt32(generic);
            //If the generic code is enterpriseSpecific then the value will be set directly to the actual value .
            actualValue = generic == GenericCode.EnterpriseSpecific ? value : actualValue; 
            
            if (snmpInputs.Version == VersionCode.V1)
            {
                // The agent address in the v1 trap is always loopback, and the timestamp is 0.
                Messenger.SendTrapV1(endpoint, IPAddress.Loopback,  new OctetString(snmpInputs.Community),
                    new ObjectIdentifier(snmpInputs.ObjectId), generic, actualValue, 0,
                    new List<Variable>());
            }
            else if (snmpInputs.Version == VersionCode.V2)
            {
                // For v2, actualValue is passed as the request ID. Any version other than V1 or V2
                // sends nothing but still sets deviceIP.
                Messenger.SendTrapV2(actualValue, VersionCode.V2, endpoint, new OctetString(snmpInputs.Community),
                    new ObjectIdentifier(snmpInputs.ObjectId), 0u, new List<Variable>());
            }
            deviceIP = ipAddress.ToString();
        }
        #endregion

        public void Dispose()
        {
            // There is nothing to release; this only stops the finalizer from running.
            GC.SuppressFinalize(this);
        }
        
        #region Private methods
        /// <summary>
        /// This method is used to validate the snmp input parameters.
        /// </summary>
        /// <param name="snmpInputs">Refer to <see cref="SnmpParameters"/></param>
        /// <exception cref="ArgumentNullException">When the input parameter are null</exception>
        /// <exception cref="ArgumentException">When the input parameters are not valid</exception>
        private void ValidateProperties(ref SnmpParameters snmpInputs)
		{
            if (snmpInputs == null)
            {
                throw new ArgumentNullException(AppMessages.SNMPINPUTS_NULL);
            }
            if (string.IsNullOrEmpty(snmpInputs.Agent)) 
            {
                throw new ArgumentNullException(AppMessages.SNMP_AGENT_IP_EMPTY_LOG, AppMessages.SNMP_AGENT_IP_EMPTY);
            }
			if (string.IsNullOrEmpty(snmpInputs.Community))
            {
                throw new ArgumentNullException(AppMessages.SNMP_COMMUNITY_EMPTY_LOG, AppMessages.SNMP_COMMUNITY_EMPTY);
            }
			if (string.IsNullOrEmpty(snmpInputs.ObjectId))
            {
                throw new ArgumentNullException(AppMessages.SNMP_OBJECT_ID_EMPTY_LOG, AppMessages.SNMP_OBJECT_ID_EMPTY);
            }
            try
			{
			    // Builds a throwaway variable only to make the library parse the object ID, so a
			    // malformed OID fails here as an ArgumentException before any network work.
			    new Variable(new ObjectIdentifier(snmpInputs.ObjectId));
			}
			catch(ArgumentException ex)
			{
                Log.Write(Log.Modules.TAPlayer, Log.LogTypes.Error,
                "Exception when executing SnmpWalk.ValidateInputs. ", string.Empty, ex);
                // The library's message is appended to the app message; the inner exception of the
                // caught error is passed on, not the caught error itself.
                throw new ArgumentException(AppMessages.OID_NOT_VALID + ex.Message, AppMessages.OID_NOT_VALID, ex.InnerException);
			}
			// Port 0 passes this check even though a request cannot be sent to it.
			if(snmpInputs.Port < 0 || snmpInputs.Port > 65535)
			{
				throw new ArgumentOutOfRangeException(AppMessages.PORT_NOT_VALID, snmpInputs.Port, AppMessages.SNMP_PORT_MUST_RANGE_BETWEEN_0_AND_65535);
			}
		}

		/// <summary>
		/// This method is used to get the ip address .
		/// </summary>
		/// <param name="ip">ip address </param>
		/// <returns>Ip address as an object type</returns>
		private IPAddress getIphostAddress(string ip)
		{
			IPAddress address;
			// A literal IPv4 or IPv6 address is returned as parsed. Otherwise the name is resolved
			// through DNS and the first IPv4 result is kept; IPv6-only results leave the address
			// null.
			bool ipType = IPAddress.TryParse(ip, out address);//if the input ip address is string value
			if(!ipType)
			{
                // A failed lookup throws here, and the caller turns that into the invalid-IP
                // message.
                foreach (IPAddress hostAddress in Dns.GetHostAddresses(ip))
                {
                    if (hostAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        address = hostAddress;
                        break;
                    }
                }
			}
			return address;
		}

		/// <summary>
		/// This method is used to get the ip address . If any error occurs than this will raise an exception.
		/// </summary>
		/// <param name="ip">ip address</param>
		/// <returns>Ip address object type.</returns>
		private IPAddress getIpAddress(string ip)
		{
			// Every resolution failure is reported through one message, so the DNS error text is
			// not passed on.
			try
			{
				return this.getIphostAddress(ip);
			}
			catch(Exception)
			{
				throw new Exception(AppMessages.SNMP_IP_NOT_VALID);
			}
		}
		#endregion
	}
}
