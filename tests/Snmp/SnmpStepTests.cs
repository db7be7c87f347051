/*
 * Plays SNMP steps through full tasks and checks what lands in the $Result$ variable, in the error
 * text and in the trap receiver's log. SnmpStep builds one step from named parameter pairs, with
 * defaults for a local agent. PlaySnmp wraps the steps in a task that declares the agent address
 * and a result variable of the requested type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Automation.Common;
using Xunit;

namespace TA.Player.Tests.Snmp
{
    /// <summary>
    /// SNMP steps played in a task against the agent and trap receiver tests/run starts (see
    /// SnmpClientTests); the agent's address comes from the task variable $Agent$.
    /// </summary>
    public class SnmpStepTests : TaskFiles
    {
        private const string SysName = "1.3.6.1.2.1.1.5.0";

        private static string SnmpStep(string name, string objectId, string version = "1", string community = "public",
            string agent = "$Agent$", string port = "16161", string timeout = "5000", string value = "")
        {
            // Every step writes to $Result$; the defaults are version 1, community public, port
            // 16161 and timeout 5000.
            return Step(Constants.SE_SnmpCommand, name, "agent", agent, "port", port, "community", community,
                "objectid", objectId, "version", version, "timeout", timeout, "value", value, "variable", "$Result$");
        }

        private ConcreteTaskExecutor PlaySnmp(string type, params string[] steps)
        {
            // A list result is declared with a custom value type and any other with text, so the
            // walk test can read a list back.
            return Play(WriteTask("snmp", Variable("Agent", "127.0.0.1") +
                "<Variable Name=\"$Result$\" Type=\"" + type + "\" ValueType=\"" + (type == "list" ? "custom" : "text") + "\" />", steps));
        }

        [Theory]
        [InlineData("get", SysName, "1")]
        [InlineData("getnext", "1.3.6.1.2.1.1.4.0", "2")]
        public void GetAndGetNextPutTheAgentsValueInTheVariable(string name, string objectId, string version)
        {
            ConcreteTaskExecutor executor = PlaySnmp("string", SnmpStep(name, objectId, version));

            Assert.Equal("", executor.TaskErrorText ?? "");
            // Both rows expect the same value: a getnext from 1.3.6.1.2.1.1.4.0 returns the next
            // object in OID order, 1.3.6.1.2.1.1.5.0, which the get row reads directly.
            Assert.Equal("ta-player-test", executor.FindVariableValue("$Result$"));
        }

        [Fact]
        public void WalkPutsTheSubtreeInAListVariable()
        {
            ConcreteTaskExecutor executor = PlaySnmp("list", SnmpStep("walk", "1.3.6.1.2.1.1", "2"));

            Assert.Equal("", executor.TaskErrorText ?? "");
            List<string> values = executor.FindListVariableValue("$Result$");
            // The count is passed as the failure message, so a short walk shows how many values
            // came back.
            Assert.True(values.Count > 20, values.Count.ToString());
            Assert.Contains("ta-player-test", values);
        }

        [Fact]
        public void SetWritesTheValueTheNextGetReads()
        {
            // The GUID makes the value unique, so the get cannot pass on a value left by an
            // earlier run.
            string value = "tester " + Guid.NewGuid();

            ConcreteTaskExecutor executor = PlaySnmp("string", SnmpStep("set", "1.3.6.1.2.1.1.4.0", "2", "private", value: value),
                SnmpStep("get", "1.3.6.1.2.1.1.4.0"));

            Assert.Equal("", executor.TaskErrorText ?? "");
            Assert.Equal(value, executor.FindVariableValue("$Result$"));
        }

        [Fact]
        public void SetWritesAnIntegerObjectAsAnInteger()
        {
            // snmpEnableAuthenTraps.0 is an INTEGER: enabled (1) or disabled (2).
            ConcreteTaskExecutor executor = PlaySnmp("string", SnmpStep("set", "1.3.6.1.2.1.11.30.0", "2", "private", value: "1"),
                SnmpStep("get", "1.3.6.1.2.1.11.30.0"));

            Assert.Equal("", executor.TaskErrorText ?? "");
            Assert.Equal("1", executor.FindVariableValue("$Result$"));
        }

        [Fact]
        public void TrapReachesTheTrapReceiver()
        {
            // The random code goes into both the enterprise OID and the value, which ties the log
            // line to this run.
            int code = new Random().Next(1000, 100000);
            string enterprise = "1.3.6.1.4.1.8072.9999." + code;

            // Port 16162 is the trap receiver rather than the agent on 16161.
            ConcreteTaskExecutor executor = PlaySnmp("string", SnmpStep("trap", enterprise, port: "16162", value: code.ToString()));

            Assert.Equal("", executor.TaskErrorText ?? "");
            string expected = "." + enterprise + " Enterprise Specific Trap (" + code + ")";
            string log = "";
            // Polls up to 150 times at 100 ms, about 15 seconds in all, re-reading the whole log
            // each time.
            for (int i = 0; i < 150 && !log.Contains(expected); i++)
            {
                Thread.Sleep(100);
                log = File.ReadAllText("/tmp/ta-player-snmp/snmptrapd.log");
            }
            Assert.Contains(expected, log);
        }

        [Theory]
        [InlineData("", SysName, "public", AppMessages.SNMP_AGENT_IP_EMPTY)]
        [InlineData("$Agent$", "1.3.six.1", "public", AppMessages.OID_NOT_VALID)]
        [InlineData("$Agent$", SysName, "wrong", AppMessages.SNMP_ENUM_SNMP_LEAVES_REQUEST_FAILED)]
        public void WhatSnmpClientRaisesIsTheStepsError(string agent, string objectId, string community, string message)
        {
            // A 300 timeout lets the wrong-community row, which gets no answer, fail quickly
            // instead of waiting for the default 5000.
            ConcreteTaskExecutor executor = PlaySnmp("string", SnmpStep("getnext", objectId, "2", community, agent, timeout: "300"));

            Assert.StartsWith(message, executor.TaskErrorText);
            // On failure the result variable stays empty and the run exits with 1.
            Assert.Equal("", executor.FindVariableValue("$Result$"));
            Assert.Equal(1, Program.ExitCode);
        }
    }
}
