/*
 * Frames each outgoing message with a big-endian length header of HEAD_LENGTH bytes and
 * reassembles incoming messages from the same framing over a TCP socket. Connect resets the send
 * and parse state, connects synchronously, queues an open message and arms the first asynchronous
 * receive. Send appends framed bytes to sendMs under send_lock, and only one BeginSend is in
 * flight at a time; EndSend keeps sending until everything written has gone out. Receive callbacks
 * run off the main thread and only push messages into the inherited queue, which the base class
 * drains in Update. dataLenBytes is allocated in Start, so header parsing relies on Start having
 * run before data arrives.
 */
using UnityEngine;
using System.Net.Sockets;
using System.Net;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Policy;

namespace AssemblyCSharp
{
    public class CzfTcpClient : CzfNetClient
    {
        /// <summary>
        /// Width of the length header; Start uses it to size dataLenBytes and GetBytesByInt uses it
        /// to build headers, so changing it after Start makes the two disagree.
        /// </summary>
        public int HEAD_LENGTH = 4;

        Socket socket;
        /// <summary>
        /// 接收数据缓存
        /// </summary>
        byte[] bts = new byte[1024];


        /// <summary>
        /// Offset in sendMs of the first byte not yet handed to the socket; sends resume from here
        /// after a partial write.
        /// </summary>
        int readPos = 0;
        /// <summary>
        /// 正在发送
        /// </summary>
        bool sending = false;



        /// <summary>
        /// 头长度缓存数据
        /// </summary>
        byte[] dataLenBytes;

        /// <summary>
        /// 头长度缓存数据指针
        /// </summary>
        int dataLenBytesPos;

        /// <summary>
        /// 协议数据缓存
        /// </summary>
        byte[] dataBytes;

        /// <summary>
        /// 协议数据指针
        /// </summary>
        int dataBytesPos;


        /// <summary>
        /// Guards sendMs, readPos and sending, which the caller's thread and the EndSend callback
        /// thread both touch.
        /// </summary>
        object send_lock = new object();

        /// <summary>
        /// 发送写入缓存
        /// </summary>
        MemoryStream sendMs = new MemoryStream();
        

        /// <summary>
        /// Only frames and queues the data; the bytes leave asynchronously.
        /// </summary>
        public override void Send(byte[] data)
        {
            BeginSend(data);
        }

        void Start()
        {
            //头长度缓存初始化
            dataLenBytes = new byte[HEAD_LENGTH];
            dataLenBytesPos = 0;
        }

        public override void Close()
        {
            base.Close();
            CloseSocket();
        }

        public override int Connect(string host, int port)
        {
            base.Connect(host, port);
            // A new connection starts with empty send and receive buffers (a send that failed on the
            // old socket left sending set).
            lock (send_lock)
            {
                sending = false;
                readPos = 0;
                sendMs.Position = 0;
            }
            // The header and body parse state is reset outside the lock because only the receive
            // callback uses it.
            dataLenBytesPos = 0;
            dataBytes = null;
            socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // IPAddress.Parse accepts only an IP literal and throws for a hostname; that happens
            // before the try, so the exception leaves Connect.
            IPEndPoint ipEndPoint = new IPEndPoint(IPAddress.Parse(host), port);
            try
            {
                socket.Connect(ipEndPoint);
            }catch
            {
                // A failed connect returns -1 and queues no message, so neither OnOpen nor OnClose
                // fires.
                return -1;
            }
            // Open is queued before the first receive is armed, so Update raises OnOpen before any
            // data from this connection.
            queue.Enqueue(new NetMessage { type = NetMessageType.open });

            BeginRecive();
            return 0;
        }

        private void BeginSend(byte[] data)
        {

            // A 300-byte payload is appended as 00 00 01 2C followed by the payload. If a send is
            // already in flight, the bytes are only appended, and EndSend picks them up because it
            // compares against the current Position.
            lock (send_lock)
            {
                //发送数据到发送缓存中
                var byteHAss = GetBytesByInt(data.Length);
                sendMs.Write(byteHAss, 0, byteHAss.Length);
                sendMs.Write(data, 0, data.Length);

                //开始发送
                if (!sending)
                {
                    sending = true;
                    // GetBuffer exposes the whole backing array, including unused capacity, so
                    // Position marks the end of the data to send.
                    socket.BeginSend(sendMs.GetBuffer(), readPos, (int)sendMs.Position - readPos, 0, EndSend, null);
                }
            }
        }


        private void EndSend(IAsyncResult ar)
        {
            lock (send_lock)
            {
                var sSize = socket.EndSend(ar);
                // Example: 304 bytes are queued and 200 are sent, so readPos becomes 200 and the
                // remaining 104 are sent next.
                readPos += sSize;

                //全部发送完
                if (readPos == sendMs.Position)
                {
                    readPos = 0;
                    // Rewinding Position lets later writes reuse the buffer from the start; the
                    // stream's Length is not reduced, but only Position is used as the end.
                    sendMs.Position = 0;
                    sending = false;
                }
                else
                {
                    socket.BeginSend(sendMs.GetBuffer(), readPos, (int)sendMs.Position - readPos, 0, EndSend, null);
                }
            }
        }

        private void BeginRecive()
        {
            // The socket is passed as state so that EndRecive can tell whether a failure belongs
            // to the current socket after a reconnect.
            socket.BeginReceive(bts, 0, bts.Length, 0, EndRecive, socket);
        }

        private void EndRecive(IAsyncResult ar)
        {
            int nSize;
            try
            {
                nSize = ((Socket)ar.AsyncState).EndReceive(ar);
            }
            catch
            {
                // A reset or a socket closed by Close (or by a later Connect) ends the receiving.
                if (ar.AsyncState == socket)
                {
                    CloseSocket();
                }
                return;
            }
            // Zero bytes means the peer closed the connection in order.
            if (nSize == 0)
            {
                CloseSocket();
                return;
            }
            int bytesPos = 0;
            while (bytesPos < nSize)
            {
                // dataBytes being null means a header is being collected. Example chunk 00 00 00
                // 03 A B C 00 00 00: the header gives 3, then ABC is delivered, and the last three
                // bytes remain in dataLenBytes waiting for the next chunk.
                if(dataBytes == null)
                {
                    while (bytesPos < nSize)
                    {
                        //把缓存头数据缓存存放到协议数据字节数组中，并取出值，作为原来字节数组的大小
                        dataLenBytes[dataLenBytesPos++] = bts[bytesPos++];

                        if (dataLenBytesPos == dataLenBytes.Length)
                        {
                            int dataLen = GetIntByBytes(dataLenBytes);

                            // A header with its high bit set decodes as negative; for example 80
                            // 00 00 00 gives int.MinValue.
                            if (dataLen < 0)
                            {
                                CloseSocket();
                                return;
                            }

                            if (dataLen == 0)
                            {
                                // An empty message is delivered as an empty array without entering
                                // the body state.
                                ReciveData(new byte[0]);
                                dataLenBytesPos = 0;
                                break;
                            }

                            //创建数据缓存数组
                            dataBytes = new byte[dataLen];
                            dataLenBytesPos = 0;
                            dataBytesPos = 0;

                            break;
                        }
                    }
                }
                else
                {
                    while (bytesPos < nSize)
                    {
                        //把数据存到缓存里面
                        dataBytes[dataBytesPos++] = bts[bytesPos++];
                        
                        if (dataBytesPos == dataBytes.Length)
                        {
                            ReciveData(dataBytes);

                            dataBytes = null;

                            break;
                        }
                    }
                }
            }

            // Receiving is re-armed only on this path; the close and error paths return without
            // it.
            BeginRecive();
        }

        private void ReciveData(byte[] data)
        {
            queue.Enqueue(new NetMessage { type = NetMessageType.recive, bytes = data });
        }

        /// <summary>
        /// 把二进制数据换成int
        /// </summary>
        int GetIntByBytes(byte[] bytes)
        {
            // Big-endian: {00, 00, 01, 2C} gives 0x12C = 300.
            int result = 0;
            for (int i = 0; i < bytes.Length; i++)
            {
                result += bytes[bytes.Length - i - 1] << i * 8;
            }
            return result;
        }

        /// <summary>
        /// 把int数据换成字节数组
        /// </summary>
        byte[] GetBytesByInt(int len)
        {
            // The inverse of GetIntByBytes: 300 becomes {00, 00, 01, 2C}.
            byte[] result = new byte[HEAD_LENGTH];
            for (int i = 0; i < HEAD_LENGTH; i++)
            {
                result[result.Length - i - 1] = (byte)(len >> i * 8);
            }
            return result;
        }

        /// <summary>
        /// 关闭socket
        /// </summary>
        void CloseSocket()
        {
            try
            {
                socket.Shutdown(SocketShutdown.Both);
                socket.Close();
            }
            catch { }
            // Every call queues a close message, even when Shutdown or Close threw because the
            // socket was already closed.
            queue.Enqueue(new NetMessage { type = NetMessageType.close });
        }
    }
}
