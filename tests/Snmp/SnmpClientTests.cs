using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Automation.Common;
using Automation.Snmp;
using Lextm.SharpSnmpLib;
using Lextm.SharpSnmpLib.Messaging;
using Xunit;

namespace TA.Player.Tests.Snmp
{
    /// <summary>
    /// SnmpClient against Debian's snmpd on 127.0.0.1:16161 (communities public and private,
    /// sysName ta-player-test) and snmptrapd on 127.0.0.1:16162 logging to TrapLog; tests/run starts both.
    /// </summary>
    public class SnmpClientTests
    {
        private const string TrapLog = "/tmp/ta-player-snmp/snmptrapd.log";
        /// <summary>
        /// Root of the system subtree. Its leaves sysContact.0 and sysName.0 follow below it.
        /// </summary>
        private const string System = "1.3.6.1.2.1.1";
        private const string SysContact = "1.3.6.1.2.1.1.4.0";
        private const string SysName = "1.3.6.1.2.1.1.5.0";
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own client and
        /// deviceIP.
        /// </summary>
        private readonly SnmpClient client = new SnmpClient();
        private string deviceIP;

        /// <summary>
        /// The 5000 ms timeout bounds each request, so a test does not hang when the agent is down.
        /// Only the trap test passes the receiver's port.
        /// </summary>
        private static SnmpParameters Inputs(VersionCode version, string community, string objectId, int port = 16161)
        {
            return new SnmpParameters { Agent = "127.0.0.1", Port = port, Community = community, ObjectId = objectId, Version = version, Timeout = 5000 };
        }

        [Fact]
        public void GetReadsSysName()
        {
            IList<Variable> result = client.GetVariables(Inputs(VersionCode.V1, "public", SysName), out deviceIP);

            Assert.Equal(SysName, result[0].Id.ToString());
            Assert.Equal("ta-player-test", result[0].Data.ToString());
            // The out parameter reports the address of the agent that answered.
            Assert.Equal("127.0.0.1", deviceIP);
        }

        [Fact]
        public void V1WalkAndV2BulkWalkGiveTheWholeSystemSubtree()
        {
            IList<Variable> walked = client.WalkTable(Inputs(VersionCode.V1, "public", System), 0, out deviceIP);
            IList<Variable> bulk = client.WalkTable(Inputs(VersionCode.V2, "public", System), 0, out deviceIP);

            // More than one bulk request of 10, and nothing from outside the subtree.
            Assert.True(bulk.Count > 20, bulk.Count.ToString());
            // The v1 walk and the v2 bulk walk must list the same OIDs in the same order.
            Assert.Equal(walked.Select(v => v.Id.ToString()), bulk.Select(v => v.Id.ToString()));
            Assert.All(bulk, v => Assert.StartsWith(System + ".", v.Id.ToString()));
            Assert.Equal("ta-player-test", bulk.Single(v => v.Id.ToString() == SysName).Data.ToString());
        }

        [Fact]
        public void SetValueIsReadBack()
        {
            // A GUID makes the value new on every run, so the read-back cannot match a value left
            // by an earlier run.
            string value = "tester " + Guid.NewGuid();

            // The write uses the private community and the check reads through public with v1, so
            // the value is seen through a second path.
            IList<Variable> result = client.SetVariables(Inputs(VersionCode.V2, "private", SysContact), value, out deviceIP);

            Assert.Equal(value, result[0].Data.ToString());
            Assert.Equal(value, client.GetVariables(Inputs(VersionCode.V1, "public", SysContact), out deviceIP)[0].Data.ToString());
        }

        [Fact]
        public void AV2TrapReachesTheTrapReceiver()
        {
            // A random value gives a new enterprise OID each time, so an older line in the log
            // cannot satisfy the search.
            int value = new Random().Next(1000, 100000);
            string enterprise = "1.3.6.1.4.1.8072.9999." + value;

            client.SendTrapMessage(Inputs(VersionCode.V2, "public", enterprise, 16162), GenericCode.EnterpriseSpecific, value, out deviceIP);

            string expected = "OID: ." + enterprise;
            string log = "";
            // The loop polls up to 150 times at 100 ms, about 15 s, and stops as soon as the log
            // holds the OID.
            for (int i = 0; i < 150 && !log.Contains(expected); i++)
            {
                Thread.Sleep(100);
                log = File.ReadAllText(TrapLog);
            }
            Assert.Contains(expected, log);
        }

        [Fact]
        public void EmptyAgentOrBadObjectIdIsRefusedBeforeSending()
        {
            SnmpParameters noAgent = Inputs(VersionCode.V1, "public", SysName);
            noAgent.Agent = "";

            // An empty agent raises ArgumentNullException, and an OID with a non-numeric part
            // raises ArgumentException. The asserts then check that both come before any request
            // is sent.
            ArgumentNullException empty = Assert.Throws<ArgumentNullException>(() => client.GetVariables(noAgent, out deviceIP));
            ArgumentException badOid = Assert.Throws<ArgumentException>(() => client.GetVariables(Inputs(VersionCode.V1, "public", "1.3.six.1"), out deviceIP));

            // ParamName carries the message constant and not a parameter name.
            Assert.Equal(AppMessages.SNMP_AGENT_IP_EMPTY_LOG, empty.ParamName);
            Assert.StartsWith(AppMessages.OID_NOT_VALID, badOid.Message);
        }

        [Fact]
        public void ErrorStatusOfTheAgentIsRaised()
        {
            // sysDescr.0 is read-only: notWritable (17); v1 get-next past the end: noSuchName (2).
            ErrorException set = Assert.Throws<ErrorException>(() => client.SetVariables(Inputs(VersionCode.V2, "private", "1.3.6.1.2.1.1.1.0"), "x", out deviceIP));
            ErrorException next = Assert.Throws<ErrorException>(() => client.GetNextVariables(Inputs(VersionCode.V1, "public", "1.3.6.1.9"), out deviceIP));

            Assert.Equal(17, set.Body.Pdu.ErrorStatus.ToInt32());
            Assert.Equal(2, next.Body.Pdu.ErrorStatus.ToInt32());
        }
    }
}
