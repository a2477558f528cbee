/*
 * Owns the UDP socket for one side of a connection, either bound to a port as a server through
 * StartListen or connected to one host as a client through Connect; an instance can start only one
 * of the two. Datagrams arrive through asynchronous receive callbacks into one shared buffer, are
 * copied out, and ReciveData reads the leading type byte and id. It then runs the SYN, ACK_SYN,
 * ACK_ACK_SYN handshake, handles CLOSE, or passes the rest to the matching PrideNorClient. Clients
 * send through ClientSend, and errors in receiving are reported through OnException.
 */
using System;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.Net;
using System.IO;
using System.Threading;

namespace PrideNor
{
    /// <summary>
    /// 表示的是一个管道
    /// </summary>
    public class PrideNorListener
    {
        /// <summary>
        /// 出错时候处理,在发送或者数据的时候线程出错，就会调用这个
        /// </summary>
        public event Action<Exception> OnException;
        /// <summary>
        /// 当有连接接入的时候就会调用这个
        /// </summary>
        public event Action<PrideNorClient> OnAccept;
        int mtu;
        bool started = false;//是否启动
        private Action<ThreadStart> newThread;
        private Action<int> sleep;
        Socket sock;//监听通信的socket
        /// <summary>
        /// One receive buffer reused by every receive; each callback copies the received bytes out
        /// before it starts the next receive, so the next datagram cannot overwrite data still
        /// being parsed.
        /// </summary>
        byte[] bytes;//数据缓冲区
        ulong sendCount;
        ulong reciveCount;
        /// <summary>
        /// 设置是否输出一些调试信息
        /// </summary>
        bool debugInfo;
        /// <summary>
        /// 
        /// </summary>
        /// <param name="newThread">创建线程的函数</param>
        /// <param name="sleep">线程睡眠的函数</param>
        /// <param name="mtu">单包最大传输字节数</param>
        public PrideNorListener(Action<ThreadStart> newThread,Action<int> sleep, int mtu = 548)
        {
            this.newThread = newThread;
            this.sleep = sleep;
            this.mtu = mtu;
            bytes = new byte[mtu];//预先分配一个缓冲区防止多次创建
        }
        /// <summary>
        /// A null endpoint means Connect has connected the socket, so plain Send is used;
        /// server-side clients pass the address taken from their latest datagram.
        /// </summary>
        public void Send(byte[] bytes, EndPoint endpoint)
        {
            if (!started)
            {
                throw new Exception("还没有启动");
            }
            sendCount++;
            if (sendCount >= ulong.MaxValue)
            {
                sendCount = 0;
            }
            if (endpoint != null)
            {
                sock.SendTo(bytes, endpoint);
            }
            else
            {
                sock.Send(bytes);
            }
        }
        /// <summary>
        /// 开始监听
        /// </summary>
        public void StartListen(int iPort)
        {
            if (started)
            {
                throw new Exception("重复启动");
            }
            started = true;
            // Binds IPv4 on all local addresses and receives with ReceiveFrom, so each datagram's
            // source address can be stored on its client.
            IPEndPoint ipep = new IPEndPoint(IPAddress.Any, iPort);
            sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            sock.Bind(ipep);
            BeginReceiveFrom();
        }
        /// <summary>
        /// 开始以客户端的方式连接服务端
        /// </summary>
        /// <param name="host"></param>
        /// <param name="port"></param>
        /// <param name="client_type">传输方式</param>
        /// <returns></returns>
        public PrideNorClient Connect(string host, int port, NetDeliveryMethod client_type)
        {
            if (started)
            {
                throw new Exception("重复启动");
            }
            IPEndPoint ipep = new IPEndPoint(IPAddress.Parse(host), port);
            started = true;
            sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            sock.Connect(ipep);
            // The client's mtu is 5 below the datagram size to leave room for the type byte and
            // 4-byte id that ClientSend prefixes; remote_id stays 0 until ACK_SYN supplies the
            // server's id.
            PrideNorClient client = new PrideNorClient(0, mtu - 5, (byte)client_type, newThread, sleep);
            client.OnSend += ClientSend;
            // Receiving starts before the handshake, so the ACK_SYN can be handled while
            // client.Connect resends SYN up to 5 times, 500 ms apart.
            BeginReceive();
            if (client.Connect(5, 500))
            {
                return client;
            }
            else
            {
                // After a failed handshake Connect can be called again; closing the socket ends
                // the pending receive, and EndReceive stops re-arming once started is false.
                started = false;
                sock.Close();
                return null;
            }
        }
        private void BeginReceive()
        {
            try
            {
                sock.BeginReceive(bytes, 0, bytes.Length, SocketFlags.None, new AsyncCallback(EndReceive), sock);
            }
            catch (ObjectDisposedException) { }//socket已关闭，停止接收
        }
        private void EndReceive(IAsyncResult ar)
        {
            Socket s = (Socket)ar.AsyncState;
            int ircount = 0;
            byte[] bts = null;
            try
            {
                ircount = s.EndReceive(ar);
                bts = PrideNorTool.Sub(bytes, 0, ircount);
            }
            catch (Exception ex)
            {
                if (OnException != null)
                {
                    OnException(ex);
                }
            }
            finally
            {
                // Re-arms only while started and only for the socket this callback belongs to, so
                // a socket closed after a failed Connect ends its own receive chain.
                if (started && s == this.sock)
                    this.BeginReceive();
            }
            if (bts != null)
            {
                ReciveData(bts);
            }
        }
        private void BeginReceiveFrom()
        {
            EndPoint remote_end = new IPEndPoint(IPAddress.Any, 0);
            try
            {
                sock.BeginReceiveFrom(bytes, 0, bytes.Length, SocketFlags.None, ref remote_end, new AsyncCallback(EndReceiveFrom), null);
            }
            catch (ObjectDisposedException) { }//socket已关闭，停止接收
        }
        private void EndReceiveFrom(IAsyncResult ar)
        {
            int ircount = 0;
            byte[] bts = null;
            EndPoint remote_end = new IPEndPoint(IPAddress.Any, 0);
            try
            {
                ircount = this.sock.EndReceiveFrom(ar, ref remote_end);
                bts = PrideNorTool.Sub(bytes, 0, ircount);
            }
            catch (Exception ex)
            {
                if (OnException != null)
                {
                    OnException(ex);
                }
            }
            finally
            {
                // Server mode re-arms after every callback, whether the receive succeeded or
                // failed.
                this.BeginReceiveFrom();
            }
            if (bts != null)
            {
                ReciveData(bts, remote_end);
            }
        }
        /// <summary>
        /// 当收到数据的时候
        /// </summary>
        /// <param name="bts"></param>
        /// <param name="remote_end"></param>
        private void ReciveData(byte[] bts, EndPoint remote_end = null)
        {
            reciveCount++;
            if (reciveCount >= ulong.MaxValue)
            {
                reciveCount = 0;
            }
            try
            {
                using (BinaryReader ms = new BinaryReader(new MemoryStream(bts)))
                {
                    // Every datagram starts with a type byte. SYN then carries the sender's own
                    // id, CLOSE carries the id the peer could not find, and every other type
                    // carries the receiver's local client id.
                    byte type = ms.ReadByte();
                    PrideNorClient client;
                    if (type == PrideNorTool.CLOSE)//对方的连接已经断开
                    {
                        // The id in a CLOSE is the one this side sent as its remote_id, so the
                        // lookup goes by remote id.
                        int remote_id = ms.ReadInt32();
                        client = PrideNorClient.GetClientByRemoteId(remote_id);
                        if (client != null)
                        {
                            client.Close();
                        }
                        return;
                    }
                    if (type == PrideNorTool.SYN)//客户端连接到服务器
                    {
                        int remote_id = ms.ReadInt32();
                        byte client_type = ms.ReadByte();
                        // The server creates its client on SYN, keeping the caller's id as
                        // remote_id, and replies ACK_SYN with its own new id; the client opens
                        // only when ACK_ACK_SYN arrives.
                        client = new PrideNorClient(remote_id, mtu - 5, client_type, newThread, sleep);
                        client.OnSend += this.ClientSend;
                        client.remote_end = remote_end;
                        byte[] new_con = BitConverter.GetBytes(client.id);
                        client.Send(new_con, PrideNorTool.ACK_SYN);
                    }
                    else if (type == PrideNorTool.ACK_SYN)//服务器返回的新连接ID
                    {
                        if (GetClient(ms, remote_end, out client))
                        {
                            // After the client's own id, ACK_SYN carries the server-side id, which
                            // this client prefixes to everything it sends from now on.
                            int remote_id = ms.ReadInt32();
                            client.remote_id = remote_id;
                            byte[] re_con = new byte[0];
                            client.Send(re_con, PrideNorTool.ACK_ACK_SYN);
                            // Opening sets open, which ends the SYN loop in PrideNorClient.Connect
                            // and starts the send thread.
                            client.Open();
                        }
                    }
                    else if (type == PrideNorTool.ACK_ACK_SYN)//客户端返回已连接的反馈
                    {
                        if (GetClient(ms, remote_end, out client))
                        {
                            // The connection reaches the application through OnAccept only at this
                            // point.
                            client.Open();
                            if (OnAccept != null)
                                OnAccept(client);
                        }
                    }
                    else//一般数据处理
                    {
                        if (GetClient(ms, remote_end, out client))
                        {
                            client.Recive(ms, type);
                        }
                    }
                }//end using
            }
            catch (Exception ex)
            {
                // Parse failures, such as a datagram too short for ReadInt32, land here and are
                // reported rather than thrown out of the receive callback.
                if (OnException != null)
                {
                    OnException(ex);
                }
            }
        }
        /// <summary>
        /// 不同的连接，调用的是里面的sock.SendTo(数据，客户端的address)
        /// </summary>
        /// <param name="client"></param>
        /// <param name="bytes"></param>
        /// <param name="type"></param>
        private void ClientSend(PrideNorClient client, byte[] bytes, byte type)
        {
            // The prefixes make the order type, then the peer's id for this connection, then the
            // client's own headers.
            if (client != null)
            {
                bytes = PrideNorTool.AddHead(bytes, client.remote_id);
                bytes = PrideNorTool.AddHead(bytes, type);
                Send(bytes, client.remote_end);
            }
            else
            {//只有初次连接的时候client变量为空
                // Used for SYN, which PrideNorClient.Connect has already prefixed itself; the
                // socket is connected in that mode, so no endpoint is needed.
                Send(bytes, null);
            }
        }
        /// <summary>
        /// 根据一块数据，来获取client,并且将remote_end的数据更新
        /// </summary>
        /// <param name="ms"></param>
        /// <param name="remote_end"></param>
        /// <param name="client"></param>
        /// <returns></returns>
        private bool GetClient(BinaryReader ms, EndPoint remote_end, out PrideNorClient client)
        {
            // Refreshing remote_end on each datagram makes replies follow the peer's latest source
            // address; in client mode remote_end is null, which sends replies through the
            // connected socket.
            int client_id = ms.ReadInt32();
            client = PrideNorClient.GetClient(client_id);
            if (client != null)
            {
                client.remote_end = remote_end;
            }
            else
            {//主动告诉对方， 对方的client已经超时断开了
                // An unknown id gets a CLOSE reply with that same id, which closes the peer's
                // client whose remote_id matches it.
                byte[] bytes = BitConverter.GetBytes(client_id);
                bytes = PrideNorTool.AddHead(bytes, PrideNorTool.CLOSE);
                Send(bytes, remote_end);
            }
            return client != null;
        }
    }
}
