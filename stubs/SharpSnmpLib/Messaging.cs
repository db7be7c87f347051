// Stand-in for Lextm.SharpSnmpLib.Messaging (#SNMP, 7.x API), which no registry here serves: the
// requests SnmpClient makes (get, get-next, walk, bulk walk, set, v1 and v2c traps). It speaks
// SNMP v1/v2c over UDP itself, with the BER codec in SnmpData.cs; it does not call the net-snmp tools.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Lextm.SharpSnmpLib.Security
{
    /// <summary>SNMPv3 privacy; v1/v2c requests take none (null).</summary>
    public interface IPrivacyProvider
    {
    }
}

namespace Lextm.SharpSnmpLib.Messaging
{
    using Lextm.SharpSnmpLib.Security;

    /// <summary>Where a walk stops.</summary>
    public enum WalkMode
    {
        /// <summary>At the end of the agent's MIB view.</summary>
        Default,

        /// <summary>At the first identifier outside the subtree walked.</summary>
        WithinSubtree
    }

    /// <summary>The PDU of a message.</summary>
    public interface ISnmpPdu
    {
        Integer32 RequestId { get; }

        Integer32 ErrorStatus { get; }

        Integer32 ErrorIndex { get; }

        IList<Variable> Variables { get; }
    }

    /// <summary>An SNMP v1/v2c message.</summary>
    public interface ISnmpMessage
    {
        VersionCode Version { get; }

        ISnmpPdu Pdu { get; }

        byte[] ToBytes();
    }

    /// <summary>
    /// A community-based message whose PDU has the common form: request id, error status (or
    /// non-repeaters), error index (or max-repetitions), variable bindings.
    /// </summary>
    public class SnmpMessage : ISnmpMessage, ISnmpPdu
    {
        private readonly OctetString community;

        public SnmpMessage(SnmpType type, int requestId, VersionCode version, OctetString community, IList<Variable> variables)
            : this(type, requestId, version, community, variables, 0, 0)
        {
        }

        public SnmpMessage(SnmpType type, int requestId, VersionCode version, OctetString community, IList<Variable> variables, int errorStatus, int errorIndex)
        {
            TypeCode = type;
            RequestId = new Integer32(requestId);
            Version = version;
            this.community = community;
            Variables = variables;
            ErrorStatus = new Integer32(errorStatus);
            ErrorIndex = new Integer32(errorIndex);
        }

        public SnmpType TypeCode { get; private set; }

        public Integer32 RequestId { get; private set; }

        public VersionCode Version { get; private set; }

        public Integer32 ErrorStatus { get; private set; }

        public Integer32 ErrorIndex { get; private set; }

        public IList<Variable> Variables { get; private set; }

        public ISnmpPdu Pdu
        {
            get { return this; }
        }

        public byte[] ToBytes()
        {
            List<byte[]> bindings = new List<byte[]>();
            foreach (Variable variable in Variables)
            {
                bindings.Add(Ber.Tlv(SnmpType.Sequence, variable.Id.ToBytes(), variable.Data.ToBytes()));
            }
            byte[] pdu = Ber.Tlv(TypeCode, RequestId.ToBytes(), ErrorStatus.ToBytes(), ErrorIndex.ToBytes(),
                Ber.Tlv(SnmpType.Sequence, bindings.ToArray()));
            return Ber.Tlv(SnmpType.Sequence, new Integer32((int)Version).ToBytes(), community.ToBytes(), pdu);
        }

        /// <summary>Decodes a message of the common PDU form.</summary>
        public static SnmpMessage Parse(byte[] buffer)
        {
            int position = 0;
            int length;
            Ber.ReadHeader(buffer, ref position, out length);
            VersionCode version = (VersionCode)((Integer32)Ber.Read(buffer, ref position)).ToInt32();
            OctetString community = (OctetString)Ber.Read(buffer, ref position);
            SnmpType type = Ber.ReadHeader(buffer, ref position, out length);
            int requestId = ((Integer32)Ber.Read(buffer, ref position)).ToInt32();
            int errorStatus = ((Integer32)Ber.Read(buffer, ref position)).ToInt32();
            int errorIndex = ((Integer32)Ber.Read(buffer, ref position)).ToInt32();
            Ber.ReadHeader(buffer, ref position, out length);
            int end = position + length;
            List<Variable> variables = new List<Variable>();
            while (position < end)
            {
                Ber.ReadHeader(buffer, ref position, out length);
                ObjectIdentifier id = (ObjectIdentifier)Ber.Read(buffer, ref position);
                variables.Add(new Variable(id, Ber.Read(buffer, ref position)));
            }
            return new SnmpMessage(type, requestId, version, community, variables, errorStatus, errorIndex);
        }
    }

    /// <summary>A GET-NEXT request.</summary>
    public sealed class GetNextRequestMessage : SnmpMessage
    {
        public GetNextRequestMessage(int requestId, VersionCode version, OctetString community, IList<Variable> variables)
            : base(SnmpType.GetNextRequestPdu, requestId, version, community, variables)
        {
        }
    }

    /// <summary>Sending a request and waiting for its response.</summary>
    public static class SnmpMessageExtension
    {
        /// <summary>
        /// Sends the request to <paramref name="receiver"/> and returns the response with the same
        /// request id.
        /// </summary>
        /// <param name="timeout">Milliseconds to wait for the response; 0 waits for ever.</param>
        /// <exception cref="TimeoutException">No response came in time (an agent drops a request with a wrong community).</exception>
        public static ISnmpMessage GetResponse(this ISnmpMessage request, int timeout, IPEndPoint receiver)
        {
            using (Socket socket = new Socket(receiver.AddressFamily, SocketType.Dgram, ProtocolType.Udp))
            {
                socket.ReceiveTimeout = timeout;
                socket.SendTo(request.ToBytes(), receiver);
                byte[] buffer = new byte[65536];
                while (true)
                {
                    EndPoint from = new IPEndPoint(receiver.AddressFamily == AddressFamily.InterNetwork ? IPAddress.Any : IPAddress.IPv6Any, 0);
                    try
                    {
                        socket.ReceiveFrom(buffer, ref from);
                    }
                    catch (SocketException ex)
                    {
                        if (ex.SocketErrorCode == SocketError.TimedOut || ex.SocketErrorCode == SocketError.WouldBlock)
                        {
                            throw new TimeoutException("No response from " + receiver + " within " + timeout + " ms.");
                        }
                        throw;
                    }
                    SnmpMessage reply = SnmpMessage.Parse(buffer);
                    if (reply.RequestId.ToInt32() == request.Pdu.RequestId.ToInt32())
                    {
                        return reply;
                    }
                }
            }
        }
    }

    /// <summary>A response whose error status is not noError.</summary>
    public sealed class ErrorException : Exception
    {
        private ErrorException(string message)
            : base(message)
        {
        }

        public ISnmpMessage Body { get; private set; }

        public static ErrorException Create(string message, IPAddress agent, ISnmpMessage body)
        {
            ErrorException ex = new ErrorException(message + ": error status " + body.Pdu.ErrorStatus
                + ", error index " + body.Pdu.ErrorIndex + " (agent " + agent + ")");
            ex.Body = body;
            return ex;
        }
    }

    /// <summary>The SNMP operations, each a request and its response (traps: a message sent).</summary>
    public static class Messenger
    {
        private const int NoSuchName = 2;

        private static int requestId = new Random().Next(1, 100000);

        public static int NextRequestId
        {
            get { return Interlocked.Increment(ref requestId); }
        }

        /// <exception cref="ErrorException">The agent answered with an error status.</exception>
        public static IList<Variable> Get(VersionCode version, IPEndPoint endpoint, OctetString community, IList<Variable> variables, int timeout)
        {
            return Request(SnmpType.GetRequestPdu, version, endpoint, community, variables, timeout);
        }

        /// <exception cref="ErrorException">The agent answered with an error status.</exception>
        public static IList<Variable> Set(VersionCode version, IPEndPoint endpoint, OctetString community, IList<Variable> variables, int timeout)
        {
            return Request(SnmpType.SetRequestPdu, version, endpoint, community, variables, timeout);
        }

        /// <summary>Walks from <paramref name="table"/> with GET-NEXT requests, adding each variable to <paramref name="list"/>.</summary>
        /// <returns>The number of variables added.</returns>
        public static int Walk(VersionCode version, IPEndPoint endpoint, OctetString community, ObjectIdentifier table, IList<Variable> list, int timeout, WalkMode mode)
        {
            int count = 0;
            ObjectIdentifier seed = table;
            while (true)
            {
                ISnmpMessage response = new GetNextRequestMessage(NextRequestId, version, community,
                    new List<Variable> { new Variable(seed) }).GetResponse(timeout, endpoint);
                int status = response.Pdu.ErrorStatus.ToInt32();
                if (status == NoSuchName)
                {
                    // SNMPv1's end of the MIB view.
                    return count;
                }
                if (status != 0)
                {
                    throw ErrorException.Create("error in response", endpoint.Address, response);
                }
                Variable next = response.Pdu.Variables[0];
                if (next.Data.TypeCode == SnmpType.EndOfMibView || (mode == WalkMode.WithinSubtree && !next.Id.IsBelow(table)))
                {
                    return count;
                }
                list.Add(next);
                count++;
                seed = next.Id;
            }
        }

        /// <summary>Walks from <paramref name="table"/> with GET-BULK requests (v2c) of up to <paramref name="maxRepetitions"/> variables each.</summary>
        /// <returns>The number of variables added.</returns>
        public static int BulkWalk(VersionCode version, IPEndPoint endpoint, OctetString community, ObjectIdentifier table, IList<Variable> list, int timeout, int maxRepetitions, WalkMode mode, IPrivacyProvider privacy, ISnmpMessage report)
        {
            int count = 0;
            ObjectIdentifier seed = table;
            while (true)
            {
                ISnmpMessage response = new SnmpMessage(SnmpType.GetBulkRequestPdu, NextRequestId, version, community,
                    new List<Variable> { new Variable(seed) }, 0, maxRepetitions).GetResponse(timeout, endpoint);
                if (response.Pdu.ErrorStatus.ToInt32() != 0)
                {
                    throw ErrorException.Create("error in response", endpoint.Address, response);
                }
                if (response.Pdu.Variables.Count == 0)
                {
                    return count;
                }
                foreach (Variable next in response.Pdu.Variables)
                {
                    if (next.Data.TypeCode == SnmpType.EndOfMibView || (mode == WalkMode.WithinSubtree && !next.Id.IsBelow(table)))
                    {
                        return count;
                    }
                    list.Add(next);
                    count++;
                    seed = next.Id;
                }
            }
        }

        /// <summary>Sends an SNMPv1 trap.</summary>
        public static void SendTrapV1(EndPoint receiver, IPAddress agent, OctetString community, ObjectIdentifier enterprise, GenericCode generic, int specific, uint timestamp, IList<Variable> variables)
        {
            List<byte[]> bindings = new List<byte[]>();
            foreach (Variable variable in variables)
            {
                bindings.Add(Ber.Tlv(SnmpType.Sequence, variable.Id.ToBytes(), variable.Data.ToBytes()));
            }
            byte[] pdu = Ber.Tlv(SnmpType.TrapV1Pdu, enterprise.ToBytes(), Ber.Tlv(SnmpType.IPAddress, agent.GetAddressBytes()),
                new Integer32((int)generic).ToBytes(), new Integer32(specific).ToBytes(), Ber.Integer(SnmpType.TimeTicks, timestamp),
                Ber.Tlv(SnmpType.Sequence, bindings.ToArray()));
            Send(receiver, Ber.Tlv(SnmpType.Sequence, new Integer32((int)VersionCode.V1).ToBytes(), community.ToBytes(), pdu));
        }

        /// <summary>Sends an SNMPv2c trap: sysUpTime.0 and snmpTrapOID.0 (the enterprise), then the variables.</summary>
        public static void SendTrapV2(int requestId, VersionCode version, EndPoint receiver, OctetString community, ObjectIdentifier enterprise, uint timestamp, IList<Variable> variables)
        {
            List<Variable> bindings = new List<Variable>();
            bindings.Add(new Variable(new ObjectIdentifier("1.3.6.1.2.1.1.3.0"), new SnmpValue(SnmpType.TimeTicks, Ber.IntegerContent(timestamp))));
            bindings.Add(new Variable(new ObjectIdentifier("1.3.6.1.6.3.1.1.4.1.0"), enterprise));
            bindings.AddRange(variables);
            Send(receiver, new SnmpMessage(SnmpType.TrapV2Pdu, requestId, version, community, bindings).ToBytes());
        }

        private static IList<Variable> Request(SnmpType type, VersionCode version, IPEndPoint endpoint, OctetString community, IList<Variable> variables, int timeout)
        {
            ISnmpMessage response = new SnmpMessage(type, NextRequestId, version, community, variables).GetResponse(timeout, endpoint);
            if (response.Pdu.ErrorStatus.ToInt32() != 0)
            {
                throw ErrorException.Create("error in response", endpoint.Address, response);
            }
            return response.Pdu.Variables;
        }

        private static void Send(EndPoint receiver, byte[] message)
        {
            using (Socket socket = new Socket(receiver.AddressFamily, SocketType.Dgram, ProtocolType.Udp))
            {
                socket.SendTo(message, receiver);
            }
        }
    }
}
