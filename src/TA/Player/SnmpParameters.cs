using System;
using Lextm.SharpSnmpLib;

namespace TA.Player
{
    /// <summary>
    /// Settings for a single SNMP request; nothing here checks the values, so callers fill in
    /// agent, port, timeout and retries.
    /// </summary>
    public    class SnmpParameters
    {
        private string agent;
        private int port;
        /// <summary>
        /// Sent as the SNMP community string and acts as the password for the agent.
        /// </summary>
        private string community;
        /// <summary>
        /// Expected in dotted object identifier form for the request.
        /// </summary>
        private string objectId;
        private VersionCode version;
        /// <summary>
        /// In milliseconds; stays 0 unless set.
        /// </summary>
        private int timeout;
        /// <summary>
        /// Stays 0 unless set; how 0 is treated is up to the caller.
        /// </summary>
        private int retries;

        /// <summary>
        /// Gets or sets the Host agent IP or domain name 
        /// </summary>
        public string Agent
        {
            get { return agent; }
            set { agent = value; }

        }

        /// <summary>
        /// Gets or sets the UDP Port number for SNMP
        /// </summary>
        public int Port
        {

            get { return port; }
            set { port = value; }


        }

        /// <summary>
        /// Gets or sets the Community text (password)
        /// </summary>
        public string Community
        {
            get { return community; }
            set { community = value; }
        }

        /// <summary>
        /// Gets or sets the Object ID to send in request.
        /// </summary>
        public string ObjectId
        {
            get { return objectId; }
            set { objectId = value; }
        }

        /// <summary>
        /// Gets or sets the Protocol version (default is SNMP version 1)
        /// </summary>
        public VersionCode Version
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// Gets or sets the SNMP timeout in miliseconds
        /// </summary>
        public int Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }

        /// <summary>
        /// Gets or sets the count to try to connect to an SNMP agent.
        /// </summary>
        public int Retries
        {
            get { return retries; }
            set { retries = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SnmpParameters"/> class.
        /// </summary>
        public SnmpParameters()
        {
            // Defaults to SNMP version 1 unless the caller sets Version.
            Version = VersionCode.V1;
        }

    }
}
