/*
 * Client over RakNet. Connect starts a peer, begins an asynchronous connection attempt and spawns
 * a thread that polls packets every 50 ms. The thread turns RakNet connection events into open or
 * close messages and every other packet into a receive message with its first byte removed. Send
 * prefixes byte 97 and sends reliable, ordered data on channel 0. The closed flag stops the
 * polling thread.
 */
using UnityEngine;
using RakNet;
using System;
using System.Threading;

public class CzfRakNetClient : CzfNetClient {


    const short AF_INET = 2;
    const short AF_INET6 = 30;
    const char orderingChannel = (char)0;
    /// <summary>
    /// Sent as the connection password, with its length in characters.
    /// </summary>
    const string PWD = "CONNECTION_PASSWORD";
    public bool debug = false;
    public bool debugBytes = false;
    public RakPeerInterface client;
    bool closed;
    AddressOrGUID serverAddress;

    public override int Connect(string host, int port)
    {
        base.Connect(host, port);

        // A static field, so the change affects every VelritecStreamReader in the process,
        // including those used by other clients.
        WelviTor.VelritecStreamReader.heightInt = false;

        client = RakPeerInterface.GetInstance();
        // Local port 0 lets the OS choose the port.
        var p = RakNetPINVOKE.new_SocketDescriptor__SWIG_1(0, string.Empty);

        serverAddress = new AddressOrGUID(new SystemAddress(host,(ushort)port));
        var socketDescriptor = new SocketDescriptor(p, true);
        if (KServer.current.useIPV6)
        {
            socketDescriptor.socketFamily = AF_INET6;
        }
        else
        {
            socketDescriptor.socketFamily = AF_INET;
        }
        // Up to 32 connections and one socket descriptor.
        client.Startup(32, socketDescriptor, 1);
        client.SetOccasionalPing(true);
        client.SetMaximumIncomingConnections(32);
        // A 30-second timeout, applied to all systems through the unassigned address.
        client.SetTimeoutTime(30000, RakNet.RakNet.UNASSIGNED_SYSTEM_ADDRESS);

        //连接
        var result = client.Connect(host, (ushort)port, PWD, PWD.Length);
        // STARTED only means the attempt is under way: 0 is returned before the link is up, and
        // open or close arrives later from the polling thread.
        if (result == ConnectionAttemptResult.CONNECTION_ATTEMPT_STARTED)
        {
            closed = false;

            Thread thread = new Thread(Receive);
            thread.Start();
            // Removing first keeps a single DebugReceive handler across repeated Connect calls.
            OnPreRecive -= DebugReceive;
            OnPreRecive += DebugReceive;
            return 0;
        }
        else if(result == ConnectionAttemptResult.INVALID_PARAMETER)
        {
            // -1 for an invalid parameter and -2 for any other result.
            return -1;
        }
        //if result != CONNECTION_ATTEMPT_STARTED
        return -2;
        
    }

    void MyDebug(string str)
    {
        if (debug)
        {
            Debug.Log(str);
        }
    }
    
    void Receive()
    {
        // The peer is copied to a local so that Send setting client to null does not break this
        // loop.
        RakPeerInterface peer = client;
        while (!closed)
        {
            // closed is checked only between batches, so the thread can run up to one more 50 ms
            // batch after Close.
            Thread.Sleep(50);
            Packet p=peer.Receive();
            while (p != null)
            {
                byte packetIdentifier = GetPacketIdentifier(p);
                switch ((DefaultMessageIDTypes)packetIdentifier)
                {
                    case DefaultMessageIDTypes.ID_DISCONNECTION_NOTIFICATION:
                        MyDebug("ID_DISCONNECTION_NOTIFICATION");
                        // Only this case, a failed attempt and a lost connection queue a close;
                        // the other listed system messages are only logged.
                        queue.Enqueue(new NetMessage { type = NetMessageType.close });
                        break;
                    case DefaultMessageIDTypes.ID_ALREADY_CONNECTED:
                        MyDebug("ID_ALREADY_CONNECTED with guid " + p.guid);
                        break;
                    case DefaultMessageIDTypes.ID_INCOMPATIBLE_PROTOCOL_VERSION:
                        MyDebug("ID_INCOMPATIBLE_PROTOCOL_VERSION ");
                        break;
                    case DefaultMessageIDTypes.ID_REMOTE_DISCONNECTION_NOTIFICATION:
                        MyDebug("ID_REMOTE_DISCONNECTION_NOTIFICATION ");
                        break;
                    case DefaultMessageIDTypes.ID_REMOTE_CONNECTION_LOST:
                        MyDebug("ID_REMOTE_CONNECTION_LOST");
                        break;
                    case DefaultMessageIDTypes.ID_CONNECTION_BANNED:
                        MyDebug("We are banned from this server.\n");
                        break;
                    case DefaultMessageIDTypes.ID_CONNECTION_ATTEMPT_FAILED:
                        MyDebug("Connection attempt failed ");
                        queue.Enqueue(new NetMessage { type = NetMessageType.close });
                        break;
                    case DefaultMessageIDTypes.ID_NO_FREE_INCOMING_CONNECTIONS:
                        MyDebug("Server is full ");
                        break;
                    case DefaultMessageIDTypes.ID_INVALID_PASSWORD:
                        MyDebug("ID_INVALID_PASSWORD\n");
                        break;
                    case DefaultMessageIDTypes.ID_CONNECTION_LOST:
                        MyDebug("ID_CONNECTION_LOST\n");
                        queue.Enqueue(new NetMessage { type = NetMessageType.close });
                        break;
                    case DefaultMessageIDTypes.ID_CONNECTION_REQUEST_ACCEPTED:
                        {
                            // p->systemAddress is the ip and port of the server
                            MyDebug("ID_CONNECTION_REQUEST_ACCEPTED to %s "+ p.systemAddress.ToString() + "with GUID " + p.guid.ToString());
                            MyDebug("My external address is:"+peer.GetExternalID(p.systemAddress).ToString());
                            //异步发送
                            queue.Enqueue(new NetMessage { type = NetMessageType.open });
                        }
                        break;
                    case DefaultMessageIDTypes.ID_CONNECTED_PING:
                    case DefaultMessageIDTypes.ID_UNCONNECTED_PING:
                        MyDebug("Ping from " + p.systemAddress.ToString(true));
                        break;
                    default:
                        // Any identifier not listed above is treated as application data.
                        ReciveData(p.data);
                        break;
                }
                // Each packet is deallocated after it is handled, and the inner loop drains all
                // pending packets before sleeping again.
                peer.DeallocatePacket(p);
                p = peer.Receive();
            }
        }
    }
    /// <summary>
    /// Returns 255 for null. A packet starting with ID_TIMESTAMP holds its real identifier at index
    /// 5, after the marker byte and four timestamp bytes.
    /// </summary>
    byte GetPacketIdentifier(Packet p)
    {
        if (p == null) {
            return 255;
        }
        byte packetIdentifier = (byte)p.data[0];
        //如果数据是ID_TIMESTAMP则读取第五位
        if (packetIdentifier == (byte)DefaultMessageIDTypes.ID_TIMESTAMP)
        {
            return p.data[5];
        }
        return packetIdentifier;
    }
    public override void Close()
    {
        base.Close();
        // Lets the polling thread exit; Shutdown(300) blocks up to 300 ms while disconnecting.
        closed = true;
        if(client != null)
            client.Shutdown(300);
    }
    public override void Send(byte[] bytes)
    {
        if (client != null) {
            try {
                if (debugBytes)
                    DebugBytes("send:", bytes);
                var outBS = new RakNet.BitStream();
                outBS.Write((byte)97);
                // The length is in bits: 10 bytes give 80.
                outBS.WriteBits(bytes,(uint)(bytes.Length<<3));
                client.Send(outBS, PacketPriority.HIGH_PRIORITY, PacketReliability.RELIABLE_ORDERED, orderingChannel, serverAddress, false);

            } catch (Exception e) {
                // On failure a close is queued, the thread is stopped and client is dropped, so
                // later Sends do nothing; the exception is then rethrown.
                queue.Enqueue(new NetMessage() { type = NetMessageType.close });
                closed = true;
                client.Shutdown(300);
                client = null;
                throw e;
            }
        }
    }
    void DebugBytes(string str,byte[] bytes)
    {
        Debug.Log(str + bytes.Length);
    }
    private void DebugReceive(CzfNetClient target, byte[] bytes)
    {
        if (debugBytes)
            DebugBytes("receive:", bytes);
    }
    /// <summary>
    /// Runs on the polling thread. An 11-byte packet yields 10 bytes, because the leading
    /// identifier byte is removed.
    /// </summary>
    void ReciveData(byte[] data)
    {
        //去掉ID_USER_PACKET_ENUM
        var dataCopy = new byte[data.Length - 1];
        Array.Copy(data, 1, dataCopy, 0, dataCopy.Length);
        var msg = new NetMessage() { type = NetMessageType.recive, bytes = dataCopy };
        //异步发送
        queue.Enqueue(msg);
    }
}
