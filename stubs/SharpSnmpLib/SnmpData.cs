// Stand-in for Lextm.SharpSnmpLib (#SNMP, 7.x API), which no registry here serves: the data types
// SnmpClient and SnmpParameters use, with a small BER codec of its own. Together with Messaging.cs
// it speaks SNMP v1/v2c over UDP itself; it does not call the net-snmp tools.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Lextm.SharpSnmpLib
{
    /// <summary>SNMP protocol version, as written in the message header.</summary>
    public enum VersionCode
    {
        V1 = 0,
        /// <summary>
        /// This enum stops at V2, unlike the library's VersionCode, which also has V3 for SNMPv3
        /// messages.
        /// </summary>
        V2 = 1
    }

    /// <summary>Generic trap codes of an SNMPv1 trap.</summary>
    public enum GenericCode
    {
        ColdStart = 0,
        WarmStart = 1,
        LinkDown = 2,
        LinkUp = 3,
        AuthenticationFailure = 4,
        EgpNeighborLoss = 5,
        EnterpriseSpecific = 6
    }

    /// <summary>BER tags of the SNMP types and PDUs.</summary>
    public enum SnmpType
    {
        Integer32 = 0x02,
        OctetString = 0x04,
        Null = 0x05,
        ObjectIdentifier = 0x06,
        Sequence = 0x30,
        IPAddress = 0x40,
        Counter32 = 0x41,
        Gauge32 = 0x42,
        TimeTicks = 0x43,
        Opaque = 0x44,
        Counter64 = 0x46,
        NoSuchObject = 0x80,
        NoSuchInstance = 0x81,
        EndOfMibView = 0x82,
        GetRequestPdu = 0xA0,
        GetNextRequestPdu = 0xA1,
        SetRequestPdu = 0xA3,
        TrapV1Pdu = 0xA4,
        GetBulkRequestPdu = 0xA5,
        TrapV2Pdu = 0xA7
    }

    /// <summary>A value that can travel in an SNMP message.</summary>
    public interface ISnmpData
    {
        SnmpType TypeCode { get; }

        /// <summary>The value's BER encoding (tag, length, content).</summary>
        byte[] ToBytes();
    }

    /// <summary>INTEGER.</summary>
    public sealed class Integer32 : ISnmpData
    {
        private readonly int value;

        public Integer32(int value)
        {
            this.value = value;
        }

        public SnmpType TypeCode
        {
            get { return SnmpType.Integer32; }
        }

        public int ToInt32()
        {
            return value;
        }

        public byte[] ToBytes()
        {
            return Ber.Integer(SnmpType.Integer32, value);
        }

        public override string ToString()
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>OCTET STRING; text is carried as UTF-8.</summary>
    public sealed class OctetString : ISnmpData
    {
        private readonly byte[] raw;

        public OctetString(string content)
        {
            raw = Encoding.UTF8.GetBytes(content);
        }

        /// <summary>
        /// The array is stored with no null check, unlike the library, which throws
        /// ArgumentNullException for a null raw array; here a null only fails later, in ToBytes or
        /// ToString.
        /// </summary>
        public OctetString(byte[] raw)
        {
            this.raw = raw;
        }

        public SnmpType TypeCode
        {
            get { return SnmpType.OctetString; }
        }

        public byte[] ToBytes()
        {
            return Ber.Tlv(SnmpType.OctetString, raw);
        }

        public override string ToString()
        {
            return Encoding.UTF8.GetString(raw);
        }
    }

    /// <summary>NULL, the value of a variable in a request.</summary>
    public sealed class Null : ISnmpData
    {
        public SnmpType TypeCode
        {
            get { return SnmpType.Null; }
        }

        public byte[] ToBytes()
        {
            return Ber.Tlv(SnmpType.Null, new byte[0]);
        }

        public override string ToString()
        {
            return "Null";
        }
    }

    /// <summary>OBJECT IDENTIFIER in dotted numeric form ("1.3.6.1.2.1.1.5.0").</summary>
    public sealed class ObjectIdentifier : ISnmpData
    {
        private readonly uint[] ids;

        /// <exception cref="ArgumentException">The text is not a dotted numeric identifier of at least two arcs.</exception>
        public ObjectIdentifier(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
            string[] parts = text.Split('.');
            ids = new uint[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                if (!uint.TryParse(parts[i], NumberStyles.None, CultureInfo.InvariantCulture, out ids[i]))
                {
                    throw new ArgumentException("'" + text + "' is not a numeric object identifier.", "text");
                }
            }
            if (ids.Length < 2 || ids[0] > 2 || (ids[0] < 2 && ids[1] >= 40))
            {
                throw new ArgumentException("'" + text + "' does not start with a valid pair of arcs.", "text");
            }
        }

        /// <summary>
        /// The arcs are stored with no checks, unlike the library's array constructor, which throws
        /// on null, on fewer than two arcs and on a first pair that is not valid (first arc above
        /// 2, or second arc above 39 under a first arc of 0 or 1).
        /// </summary>
        public ObjectIdentifier(uint[] ids)
        {
            this.ids = ids;
        }

        public SnmpType TypeCode
        {
            get { return SnmpType.ObjectIdentifier; }
        }

        /// <summary>Whether this identifier lies below <paramref name="root"/>.</summary>
        public bool IsBelow(ObjectIdentifier root)
        {
            if (ids.Length <= root.ids.Length)
            {
                return false;
            }
            for (int i = 0; i < root.ids.Length; i++)
            {
                if (ids[i] != root.ids[i])
                {
                    return false;
                }
            }
            return true;
        }

        public byte[] ToBytes()
        {
            MemoryStream content = new MemoryStream();
            Ber.WriteArc(content, ids[0] * 40 + ids[1]);
            for (int i = 2; i < ids.Length; i++)
            {
                Ber.WriteArc(content, ids[i]);
            }
            return Ber.Tlv(SnmpType.ObjectIdentifier, content.ToArray());
        }

        public override string ToString()
        {
            return string.Join(".", ids);
        }
    }

    /// <summary>
    /// Any other type an agent answers with (IpAddress, Counter32, Gauge32, TimeTicks, Opaque,
    /// Counter64, and the v2 exceptions noSuchObject, noSuchInstance, endOfMibView), kept as its
    /// tag and content octets.
    /// </summary>
    public sealed class SnmpValue : ISnmpData
    {
        private readonly SnmpType type;
        private readonly byte[] content;

        public SnmpValue(SnmpType type, byte[] content)
        {
            this.type = type;
            this.content = content;
        }

        public SnmpType TypeCode
        {
            get { return type; }
        }

        public byte[] ToBytes()
        {
            return Ber.Tlv(type, content);
        }

        public override string ToString()
        {
            switch (type)
            {
                case SnmpType.IPAddress:
                    return string.Join(".", content);
                case SnmpType.Counter32:
                case SnmpType.Gauge32:
                case SnmpType.TimeTicks:
                case SnmpType.Counter64:
                    ulong value = 0;
                    foreach (byte b in content)
                    {
                        value = (value << 8) | b;
                    }
                    return value.ToString(CultureInfo.InvariantCulture);
                case SnmpType.Opaque:
                    return BitConverter.ToString(content);
                default:
                    return type.ToString();
            }
        }
    }

    /// <summary>A variable binding: an object identifier and its value.</summary>
    public sealed class Variable
    {
        public Variable(ObjectIdentifier id)
            : this(id, new Null())
        {
        }

        public Variable(ObjectIdentifier id, ISnmpData data)
        {
            Id = id;
            Data = data;
        }

        public ObjectIdentifier Id { get; private set; }

        public ISnmpData Data { get; private set; }
    }

    /// <summary>The BER encoding and decoding the SNMP messages use.</summary>
    internal static class Ber
    {
        public static byte[] Tlv(SnmpType tag, params byte[][] parts)
        {
            MemoryStream content = new MemoryStream();
            foreach (byte[] part in parts)
            {
                content.Write(part, 0, part.Length);
            }
            MemoryStream result = new MemoryStream();
            result.WriteByte((byte)tag);
            int length = (int)content.Length;
            if (length < 0x80)
            {
                result.WriteByte((byte)length);
            }
            else
            {
                result.WriteByte(0x82);
                result.WriteByte((byte)(length >> 8));
                result.WriteByte((byte)length);
            }
            content.WriteTo(result);
            return result.ToArray();
        }

        /// <summary>An integer type (INTEGER, Counter32, TimeTicks...) in the fewest two's complement octets.</summary>
        public static byte[] Integer(SnmpType tag, long value)
        {
            return Tlv(tag, IntegerContent(value));
        }

        public static byte[] IntegerContent(long value)
        {
            List<byte> content = new List<byte>();
            do
            {
                content.Insert(0, (byte)value);
                value >>= 8;
            }
            while (!((value == 0 && content[0] < 0x80) || (value == -1 && content[0] >= 0x80)));
            return content.ToArray();
        }

        public static void WriteArc(MemoryStream stream, uint arc)
        {
            int shift = 28;
            while (shift > 0 && (arc >> shift) == 0)
            {
                shift -= 7;
            }
            for (; shift > 0; shift -= 7)
            {
                stream.WriteByte((byte)(0x80 | ((arc >> shift) & 0x7F)));
            }
            stream.WriteByte((byte)(arc & 0x7F));
        }

        /// <summary>Reads one tag and length at <paramref name="position"/>, leaving it at the content.</summary>
        public static SnmpType ReadHeader(byte[] buffer, ref int position, out int length)
        {
            SnmpType tag = (SnmpType)buffer[position++];
            length = buffer[position++];
            if (length >= 0x80)
            {
                int count = length & 0x7F;
                length = 0;
                for (int i = 0; i < count; i++)
                {
                    length = (length << 8) | buffer[position++];
                }
            }
            return tag;
        }

        /// <summary>Reads one value at <paramref name="position"/> and moves past it.</summary>
        public static ISnmpData Read(byte[] buffer, ref int position)
        {
            int length;
            SnmpType tag = ReadHeader(buffer, ref position, out length);
            byte[] content = new byte[length];
            Array.Copy(buffer, position, content, 0, length);
            position += length;
            switch (tag)
            {
                case SnmpType.Integer32:
                    long value = (content.Length > 0 && content[0] >= 0x80) ? -1 : 0;
                    foreach (byte b in content)
                    {
                        value = (value << 8) | b;
                    }
                    return new Integer32((int)value);
                case SnmpType.OctetString:
                    return new OctetString(content);
                case SnmpType.Null:
                    return new Null();
                case SnmpType.ObjectIdentifier:
                    List<uint> ids = new List<uint>();
                    uint arc = 0;
                    foreach (byte b in content)
                    {
                        arc = (arc << 7) | (uint)(b & 0x7F);
                        if (b < 0x80)
                        {
                            if (ids.Count == 0)
                            {
                                ids.Add(arc < 80 ? arc / 40 : 2);
                                ids.Add(arc - ids[0] * 40);
                            }
                            else
                            {
                                ids.Add(arc);
                            }
                            arc = 0;
                        }
                    }
                    return new ObjectIdentifier(ids.ToArray());
                default:
                    return new SnmpValue(tag, content);
            }
        }
    }
}
