// Stand-in for RakNet's C# (SWIG) wrapper: the peer. It carries packets over plain TCP, each framed as
// [length: int32 big-endian][bytes] both ways. Connect connects in the background and then sends the
// password's ASCII bytes as the first packet; the server answers [ID_CONNECTION_REQUEST_ACCEPTED] or
// [ID_INVALID_PASSWORD]. Every packet the server sends is handed back by Receive; a failed connect
// comes back as [ID_CONNECTION_ATTEMPT_FAILED] and a closed connection as [ID_CONNECTION_LOST].
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace RakNet
{
    public class RakPeerInterface
    {
        readonly ConcurrentQueue<Packet> received = new ConcurrentQueue<Packet>();
        readonly object sendLock = new object();
        TcpClient tcp;
        NetworkStream stream;
        SystemAddress remote;
        volatile SystemAddress local;
        readonly RakNetGUID remoteGuid = new RakNetGUID();
        volatile bool shutdown;

        public static RakPeerInterface GetInstance()
        {
            return new RakPeerInterface();
        }

        // TCP needs no local socket set up, peer count, ping or timeout: these keep nothing.
        public void Startup(uint maxConnections, SocketDescriptor socketDescriptors, uint socketDescriptorCount)
        {
        }

        public void SetOccasionalPing(bool doPing)
        {
        }

        public void SetMaximumIncomingConnections(ushort numberAllowed)
        {
        }

        public void SetTimeoutTime(uint timeMS, SystemAddress target)
        {
        }

        public ConnectionAttemptResult Connect(string host, ushort remotePort, string passwordData, int passwordDataLength)
        {
            if (string.IsNullOrEmpty(host) || remotePort == 0)
            {
                return ConnectionAttemptResult.INVALID_PARAMETER;
            }
            string password = passwordData == null ? string.Empty : passwordData.Substring(0, Math.Min(Math.Max(passwordDataLength, 0), passwordData.Length));
            shutdown = false;
            remote = new SystemAddress(host, remotePort);
            Thread thread = new Thread(() => Run(host, remotePort, password));
            thread.IsBackground = true;
            thread.Start();
            return ConnectionAttemptResult.CONNECTION_ATTEMPT_STARTED;
        }

        void Run(string host, ushort port, string password)
        {
            TcpClient client = new TcpClient();
            try
            {
                client.NoDelay = true;
                client.Connect(host, port);
                IPEndPoint end = (IPEndPoint)client.Client.LocalEndPoint;
                IPAddress address = end.Address.IsIPv4MappedToIPv6 ? end.Address.MapToIPv4() : end.Address;
                local = new SystemAddress(address.ToString(), (ushort)end.Port);
                lock (sendLock)
                {
                    tcp = client;
                    stream = client.GetStream();
                }
                if (shutdown)
                {
                    client.Close();
                    return;
                }
                WriteFrame(Encoding.ASCII.GetBytes(password));
            }
            catch (Exception)
            {
                client.Close();
                if (!shutdown)
                {
                    Enqueue(new byte[] { (byte)DefaultMessageIDTypes.ID_CONNECTION_ATTEMPT_FAILED });
                }
                return;
            }
            try
            {
                NetworkStream input = client.GetStream();
                byte[] header = new byte[4];
                while (true)
                {
                    ReadFully(input, header);
                    int length = header[0] << 24 | header[1] << 16 | header[2] << 8 | header[3];
                    if (length < 0)
                    {
                        throw new IOException("bad packet length");
                    }
                    byte[] data = new byte[length];
                    ReadFully(input, data);
                    Enqueue(data);
                }
            }
            catch (Exception)
            {
                client.Close();
                if (!shutdown)
                {
                    Enqueue(new byte[] { (byte)DefaultMessageIDTypes.ID_CONNECTION_LOST });
                }
            }
        }

        static void ReadFully(NetworkStream input, byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n = input.Read(buffer, read, buffer.Length - read);
                if (n <= 0)
                {
                    throw new EndOfStreamException();
                }
                read += n;
            }
        }

        void WriteFrame(byte[] data)
        {
            lock (sendLock)
            {
                byte[] frame = new byte[4 + data.Length];
                frame[0] = (byte)(data.Length >> 24);
                frame[1] = (byte)(data.Length >> 16);
                frame[2] = (byte)(data.Length >> 8);
                frame[3] = (byte)data.Length;
                Array.Copy(data, 0, frame, 4, data.Length);
                stream.Write(frame, 0, frame.Length);
            }
        }

        void Enqueue(byte[] data)
        {
            received.Enqueue(new Packet { data = data, guid = remoteGuid, systemAddress = remote });
        }

        public Packet Receive()
        {
            Packet packet;
            return received.TryDequeue(out packet) ? packet : null;
        }

        /// <summary>
        /// In RakNet this frees the packet's native memory; here it does nothing, and the packet is
        /// left to the garbage collector.
        /// </summary>
        public void DeallocatePacket(Packet packet)
        {
        }

        // Our own address as the server sees it: the local end of the connection.
        public SystemAddress GetExternalID(SystemAddress target)
        {
            return local ?? new SystemAddress();
        }

        // Sends the stream's bytes as one packet; returns 0 when not connected or the write fails (the
        // reading side then reports the lost connection).
        public uint Send(BitStream bitStream, PacketPriority priority, PacketReliability reliability, char orderingChannel, AddressOrGUID systemIdentifier, bool broadcast)
        {
            // Priority, reliability, ordering channel, target and broadcast are all ignored, and
            // every successful write returns 1, whereas RakNet returns a number that identifies
            // each message sent.
            if (stream == null || shutdown)
            {
                return 0;
            }
            try
            {
                WriteFrame(bitStream.GetData());
                return 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// The blockDuration is ignored: RakNet may wait up to that many milliseconds for pending
        /// messages and the disconnection notice to go out, but this stub closes the socket at once
        /// and sends no notice.
        /// </summary>
        public void Shutdown(uint blockDuration)
        {
            shutdown = true;
            lock (sendLock)
            {
                if (tcp != null)
                {
                    tcp.Close();
                }
                tcp = null;
                stream = null;
            }
        }
    }
}
