/*
 * Holds the texts the SNMP client uses when it raises errors for bad input or failed requests;
 * some entries are full messages and some are argument names.
 */
namespace Automation.Common
{
    /// <summary>
    /// Texts of the errors the SNMP client raises. The *_LOG entries are passed as the parameter
    /// name of the argument exceptions.
    /// </summary>
    internal static class AppMessages
    {
        public const string SNMP_IP_NOT_VALID = "The SNMP agent address is not a valid IP address or host name.";
        public const string SNMP_GET_REQUEST_FAILED = "The SNMP get request failed.";
        public const string SNMP_ENUM_SNMP_LEAVES_REQUEST_FAILED = "The SNMP get-next request failed.";
        public const string SNMP_WALK_MIB_REQUEST_FAILED = "The SNMP walk request failed.";
        /// <summary>
        /// The value is an argument name rather than a sentence.
        /// </summary>
        public const string SNMPINPUTS_NULL = "snmpInputs";
        public const string SNMP_AGENT_IP_EMPTY = "The SNMP agent address is empty.";
        public const string SNMP_AGENT_IP_EMPTY_LOG = "Agent";
        public const string SNMP_COMMUNITY_EMPTY = "The SNMP community is empty.";
        public const string SNMP_COMMUNITY_EMPTY_LOG = "Community";
        public const string SNMP_OBJECT_ID_EMPTY = "The SNMP object ID is empty.";
        public const string SNMP_OBJECT_ID_EMPTY_LOG = "ObjectId";
        public const string OID_NOT_VALID = "The SNMP object ID is not valid. ";
        /// <summary>
        /// The value is the argument name for the port check, while the message that goes with it
        /// is SNMP_PORT_MUST_RANGE_BETWEEN_0_AND_65535.
        /// </summary>
        public const string PORT_NOT_VALID = "Port";
        public const string SNMP_PORT_MUST_RANGE_BETWEEN_0_AND_65535 = "The SNMP port must be between 0 and 65535.";
    }
}
