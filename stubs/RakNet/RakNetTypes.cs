// Stand-in for RakNet's C# (SWIG) wrapper: the small types the game's RakNet client names beside the
// peer (addresses, GUID, packet, bit stream, socket descriptor, reliability and message IDs). The
// message ID values are this stand-in's own, shared with the game server stand-in; all stay below 97,
// the byte that starts every data packet.
using System;
using System.Collections.Generic;

namespace RakNet
{
    public enum DefaultMessageIDTypes
    {
        ID_CONNECTED_PING = 0,
        ID_UNCONNECTED_PING = 1,
        ID_TIMESTAMP = 2,
        ID_CONNECTION_REQUEST_ACCEPTED = 3,
        ID_CONNECTION_ATTEMPT_FAILED = 4,
        ID_ALREADY_CONNECTED = 5,
        ID_NO_FREE_INCOMING_CONNECTIONS = 6,
        ID_DISCONNECTION_NOTIFICATION = 7,
        ID_CONNECTION_LOST = 8,
        ID_CONNECTION_BANNED = 9,
        ID_INVALID_PASSWORD = 10,
        ID_INCOMPATIBLE_PROTOCOL_VERSION = 11,
        ID_REMOTE_DISCONNECTION_NOTIFICATION = 13,
        ID_REMOTE_CONNECTION_LOST = 14
    }

    public enum PacketReliability
    {
        // TCP delivers every packet once and in order, whatever is asked.
        RELIABLE_ORDERED
    }

    public static class RakNet
    {
        public static readonly SystemAddress UNASSIGNED_SYSTEM_ADDRESS = new SystemAddress();
    }

    public static class RakNetPINVOKE
    {
        // There is no native descriptor: the handle is empty.
        public static IntPtr new_SocketDescriptor__SWIG_1(ushort _port, string _hostAddress)
        {
            return IntPtr.Zero;
        }
    }

    public class SocketDescriptor
    {
        public short socketFamily;

        public SocketDescriptor(IntPtr cPtr, bool cMemoryOwn)
        {
        }
    }

    public class SystemAddress
    {
        readonly string host;
        readonly ushort port;

        public SystemAddress()
        {
            host = "0.0.0.0";
        }

        public SystemAddress(string host, ushort port)
        {
            this.host = host;
            this.port = port;
        }

        public override string ToString()
        {
            return ToString(true);
        }

        public string ToString(bool writePort)
        {
            return writePort ? host + "|" + port : host;
        }
    }

    public class AddressOrGUID
    {
        public SystemAddress systemAddress;

        public AddressOrGUID(SystemAddress input)
        {
            systemAddress = input;
        }
    }

    public class RakNetGUID
    {
        static long last;
        readonly ulong g = (ulong)System.Threading.Interlocked.Increment(ref last);

        public override string ToString()
        {
            return g.ToString();
        }
    }

    public class Packet
    {
        public byte[] data;
        public RakNetGUID guid;
        public SystemAddress systemAddress;
    }

    public class BitStream
    {
        readonly List<byte> bytes = new List<byte>();

        public void Write(byte inByte)
        {
            bytes.Add(inByte);
        }

        // The client writes whole bytes: the bits fill (numberOfBitsToWrite + 7) / 8 bytes.
        public void WriteBits(byte[] inByteArray, uint numberOfBitsToWrite)
        {
            for (int i = 0; i < (numberOfBitsToWrite + 7) / 8; i++)
            {
                bytes.Add(inByteArray[i]);
            }
        }

        internal byte[] GetData()
        {
            return bytes.ToArray();
        }
    }
}
