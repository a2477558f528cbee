/*
 * Implements one end of a UDP connection in four delivery modes: plain unreliable, sequenced with
 * stale numbers dropped, reliable unordered, and reliable ordered. Outgoing data goes through
 * Send, which numbers PSH packets, adds headers and hands the bytes to the OnSend event; the
 * listener wires that event to its socket and feeds incoming datagrams back through Recive. In
 * reliable modes each PSH stays in retryPackets until its ACK arrives, and the MyStart thread
 * started by Open resends overdue packets and drains the send queue. Messages too large for one
 * datagram are split by SendBig and rebuilt by ReceiveBig, and a static registry maps local ids to
 * live clients.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Threading;

namespace PrideNor
{
    /// <summary>
    /// 基于UDP的连接
    /// </summary>
    public class PrideNorClient
    {
        /// <summary>
        /// A process-wide counter, so each client gets a distinct key in allClients until the
        /// counter wraps.
        /// </summary>
        static private object _idLock = new object();
        static private int _id = 0;
        /// <summary>
        /// Registry of clients by local id; the listener resolves incoming datagrams through it,
        /// and Close removes entries.
        /// </summary>
        public static Dictionary<int, PrideNorClient> allClients = new Dictionary<int, PrideNorClient>();
        public static object allClients_lock = new object();

        public event Action<PrideNorClient> OnConnect;
        public event PrideNorAction<PrideNorClient, byte[]> OnRecive;
        public event PrideNorAction<PrideNorClient, byte[], byte> OnSend;
        public event Action<PrideNorClient> OnClose;
        public event Action<string> OnDebug;


        /// <summary>
        /// 最大超时时间
        /// </summary>
        const int maxTimeout = 5000;
        /// <summary>
        /// 自己分配的id
        /// </summary>
        public int id;
        /// <summary>
        /// 对方分配的id
        /// </summary>
        public int remote_id;
        /// <summary>
        /// 传送数据类型
        /// </summary>
        public NetDeliveryMethod netDeliveryMethod;
        /// <summary>
        /// 对方的地址只用于监听端口
        /// </summary>
        public EndPoint remote_end;
        /// <summary>
        /// 一段时间没有收到数据，就当作断开了，单位毫秒
        /// </summary>
        public int clientTimeout = 60000;
        /// <summary>
        /// 上一次收到数据时间
        /// </summary>
        public long lastRecTick = DateTime.Now.Ticks;
        /// <summary>
        /// 最大单包
        /// </summary>
        int mtu;
        /// <summary>
        /// 包重发超时时间
        /// </summary>
        int timeout = 400;
        /// <summary>
        /// Average Round Trip Time
        /// </summary>
        public int ARTT = 400;
        /// <summary>
        /// Deviation between the sample rtt and the average rtt
        /// </summary>
        int DRTT = 100;
        /// <summary>
        /// 线程睡眠
        /// </summary>
        private Action<int> sleep;
        /// <summary>
        /// Supplied by the caller: newThread starts the MyStart loop in Open, and sleep paces that
        /// loop.
        /// </summary>
        private Action<ThreadStart> newThread;
        /// <summary>
        /// Packets waiting to go out: PSH data sent before Open, and reliable packets due for a
        /// resend; MyStart drains it.
        /// </summary>
        Queue<Packet> packets;
        object packets_lock = new object();
        /// <summary>
        /// Reliable modes only: sent PSH packets by number, kept until ReceiveACK removes them.
        /// </summary>
        Dictionary<uint, Packet> retryPackets;
        object retryPackets_lock;
        /// <summary>
        /// ReliableUnordered only: numbers already delivered, used to drop duplicates; MyStart
        /// expires them after actionPacketsTimeout.
        /// </summary>
        Dictionary<uint,Packet> actionPackets;
        object actionPackets_lock;
        /// <summary>
        /// 处理过的数据包的缓存时间,单位毫秒
        /// </summary>
        int actionPacketsTimeout = 60000;
        /// <summary>
        /// 分包组
        /// </summary>
        Dictionary<uint, SubPackets> allSubPackets;
        /// <summary>
        /// 分包组锁
        /// </summary>
        object allSubPackets_lock;
        /// <summary>
        /// 超前包
        /// </summary>
        Dictionary<uint, Packet> afterPackets;
        /// <summary>
        /// 超前包锁
        /// </summary>
        object afterPackets_lock;
        /// <summary>
        /// 管道是否打开
        /// </summary>
        bool open = false;
        /// <summary>
        /// 发送编号
        /// </summary>
        uint sendNum;
        /// <summary>
        /// 发送编号锁
        /// </summary>
        object sendNum_lock = new object();
        /// <summary>
        /// 接收编号
        /// </summary>
        uint reciveNum;
        /// <summary>
        /// 接收编号锁
        /// </summary>
        object reciveNum_lock = new object();
        /// <summary>
        /// 小包编号
        /// </summary>
        uint smallId = 0;
        /// <summary>
        /// 小包编号锁
        /// </summary>
        object smallId_lock = new object();

        /// <summary>
        /// The delivery byte is cast straight to NetDeliveryMethod. Registration closes and
        /// replaces any client already stored under the same id, which can occur once the id
        /// counter has wrapped.
        /// </summary>
        public PrideNorClient(int remote_id, int mtu,byte client_type, Action<ThreadStart> newThread,Action<int> sleep)
        {
            this.netDeliveryMethod = (NetDeliveryMethod)client_type;
            this.mtu = mtu;
            this.remote_id = remote_id;
            this.id = PrideNorClient.GetId();
            this.sleep = sleep;
            this.newThread = newThread;
            lock (allClients_lock)
            {
                if (allClients.ContainsKey(id))
                {
                    allClients[id].Close();
                }
                allClients[id] = this;
            }
            packets = new Queue<Packet>();
            // Both reliable modes need resend tracking and reassembly; ordered mode also buffers
            // early arrivals, while unordered mode remembers delivered numbers instead, so the
            // collections a mode does not use stay null.
            if (netDeliveryMethod == NetDeliveryMethod.ReliableOrdered || netDeliveryMethod == NetDeliveryMethod.ReliableUnordered)
            {
                retryPackets = new Dictionary<uint, Packet>();
                retryPackets_lock = new object();
                allSubPackets = new Dictionary<uint, SubPackets>();
                allSubPackets_lock = new object();
                if (netDeliveryMethod == NetDeliveryMethod.ReliableOrdered)
                {
                    afterPackets = new Dictionary<uint, Packet>();
                    afterPackets_lock = new object();
                }
                else
                {
                    actionPackets = new Dictionary<uint, Packet>();
                    actionPackets_lock = new object();
                }
            }
        }
        /// <summary>
        /// Increments under a lock and wraps to 1 at int.MaxValue, so 0 is never handed out; for
        /// example, after 2147483646 the next call yields 1.
        /// </summary>
        public static int GetId()
        {
            lock (_idLock)
            {
                _id++;
                if (_id >= int.MaxValue)
                {
                    _id = 1;
                }
                return _id;
            }
        }
        public static PrideNorClient GetClient(int id)
        {
            lock (allClients_lock)
            {
                if (allClients.ContainsKey(id))
                {
                    return allClients[id];
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// A linear scan under the registry lock; the first client whose remote_id matches is
        /// returned, and any exception yields null.
        /// </summary>
        public static PrideNorClient GetClientByRemoteId(int remote_id)
        {
            try
            {
                lock (allClients_lock)
                {
                    foreach (var item in allClients.Values)
                    {
                        if (item.remote_id == remote_id)
                        {
                            return item;
                        }
                    }
                }
            }
            catch { }
            return null;
        }
        /// <summary>
        /// 客户端主动发起请求
        /// </summary>
        /// <returns></returns>
        public bool Connect(int retry,int rate)
        {
            // Resends SYN until open becomes true or retry attempts are spent, sleeping rate ms
            // between tries; open is set by Open when the listener handles the server's ACK_SYN.
            // The datagram is SYN, this client's id, then the delivery mode byte, and OnSend gets
            // a null client so the listener adds no header of its own.
            int state = 0;
            while (!open && state < retry)
            {
                byte[] bytes = new byte[1] { (byte)netDeliveryMethod };
                bytes = PrideNorTool.AddHead(bytes, id);
                bytes = PrideNorTool.AddHead(bytes, PrideNorTool.SYN);
                if (OnSend != null)
                    OnSend(null, bytes, 0);
                state++;
                System.Threading.Thread.Sleep(rate);
            }
            return open;
        }
        /// <summary>
        /// The loop runs on the thread started by Open and ends when open goes false or when a
        /// connection timeout calls Close. Each pass reschedules overdue reliable packets, expires
        /// delivery records, drains the queue, and then sleeps timeout/4 ms, which is 100 ms at the
        /// starting timeout of 400.
        /// </summary>
        private void MyStart()
        {
            while (open)
            {
                try
                {
                    long ticks = DateTime.Now.Ticks;
                    if (netDeliveryMethod == NetDeliveryMethod.ReliableOrdered || netDeliveryMethod == NetDeliveryMethod.ReliableUnordered)
                    {
                        lock (retryPackets_lock)
                        {
                            foreach (var item in retryPackets.Values)
                            {
                                double delay = new TimeSpan(ticks - item.ticks).TotalMilliseconds;
                                // The backoff doubles per retry: with timeout 400, a packet is
                                // resent after 400 ms, then 800, then 1600, but it never waits
                                // past maxTimeout of 5000 ms.
                                if (delay > timeout << item.retryTimes || delay > maxTimeout)
                                {
                                    // A packet still unacknowledged clientTimeout ms after its
                                    // creation (60 s by default) closes the whole connection.
                                    if (new TimeSpan(ticks - item.createTicks).TotalMilliseconds >= clientTimeout)
                                    {
                                        Close();
                                        return;
                                    }
                                    item.retryTimes++;
                                    // Resetting ticks restarts the backoff clock; the same Packet
                                    // is queued, so its number and split fields are resent
                                    // unchanged.
                                    item.ticks = ticks;
                                    lock (packets_lock)
                                    {
                                        packets.Enqueue(item);
                                    }
                                }
                            }
                        }
                        if (netDeliveryMethod == NetDeliveryMethod.ReliableUnordered)//清除已经处理过的编号
                        {
                            lock (actionPackets_lock)
                            {
                                // Keys are copied first because entries are removed during the
                                // loop.
                                uint[] nums = new uint[actionPackets.Count];
                                actionPackets.Keys.CopyTo(nums, 0);
                                foreach (var num in nums)
                                {
                                    Packet p = actionPackets[num];
                                    double delay = new TimeSpan(ticks - p.ticks).TotalMilliseconds;
                                    if (delay > actionPacketsTimeout)
                                    {//超过一段时间即可以移除
                                        actionPackets.Remove(num);
                                    }
                                }
                            }
                        }

                    }
                    // Packets sent here pass through Send(Packet) as PSH while open, so reliable
                    // ones are stored in retryPackets again under the same number.
                    while (open && packets.Count > 0)
                    {
                        Packet packet;
                        lock (packets_lock)
                        {
                            packet = packets.Dequeue();
                        }
                        Send(packet);
                        sleep(1);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error:" + ex.ToString());
                    throw ex;
                }
                sleep(timeout >> 2);
            }
        }
        /// <summary>
        /// 输出一些调试信息
        /// </summary>
        public void DebugInfo()
        {
            if (OnDebug != null)
            {
                OnDebug("ARTT:" + ARTT);
                OnDebug("DRTT:" + DRTT);
                OnDebug("timeout:" + timeout);
                OnDebug("发送队列:" + packets.Count);
                if (retryPackets != null)
                {
                    OnDebug("重试队列:" + retryPackets.Count);
                }
                if (actionPackets != null)
                {
                    OnDebug("已处理过的数据包:" + actionPackets.Count);
                }
                if (allSubPackets != null)
                {
                    OnDebug("分包组缓存:" + allSubPackets.Count);
                }
                if (afterPackets != null)
                {
                    OnDebug("超前包缓存:" + afterPackets.Count);
                }
            }
        }
        /// <summary>
        /// 关闭管道
        /// </summary>
        public void Close()
        {
            // Takes effect only while open: it stops the MyStart loop, drops the client from the
            // registry and raises OnClose.
            if (open)
            {
                open = false;
                lock (allClients_lock)
                {
                    allClients.Remove(id);
                }
                if (OnClose != null)
                {
                    OnClose(this);
                }
            }
        }
        public void Open()
        {
            // open is set before the thread starts so the MyStart loop does not exit at once; that
            // loop then sends any data queued before Open.
            open = true;
            newThread(new ThreadStart(MyStart));
            if (OnConnect != null)
            {
                OnConnect(this);
            }
        }
        /// <summary>
        /// 发送
        /// </summary>
        /// <param name="bytes"></param>
        public void Send(byte[] bytes,byte type = PrideNorTool.PSH)
        {
            // Splitting applies only to reliable modes, and 8 is the num and smallId header added
            // later. With mtu 543 (the listener default of 548 minus its 5-byte prefix), payloads
            // over 535 bytes go to SendBig.
            if (netDeliveryMethod == NetDeliveryMethod.ReliableOrdered || netDeliveryMethod == NetDeliveryMethod.ReliableUnordered)
            {
                if (bytes.Length + 8 > mtu)//暂时只在可靠传输里面进行分割
                {
                    SendBig(bytes);
                    return;
                }
            }
            // Control messages such as ACK or ACK_SYN keep number 0 and never consume a sequence
            // number.
            uint num = 0;
            if (type == PrideNorTool.PSH)
            {//只有数据的时候才需要这个编号
                num = GetSendNum();
            }
            Send(new Packet(num, bytes),type);
        }
        /// <summary>
        /// Control messages skip the open check, so handshake replies and ACKs go out before Open,
        /// while data waits in the queue. Headers go into a local variable and packet.bytes is
        /// never reassigned, so a resend starts again from the bare payload.
        /// </summary>
        public void Send(Packet packet, byte type = PrideNorTool.PSH)
        {
            if (type == PrideNorTool.PSH)
            {//只有数据的时候才需要这个编号
                if (!open)
                {//还没有打开，先放入发送队列
                    lock (packets_lock)
                    {
                        packets.Enqueue(packet);
                    }
                    return;
                }
            }
            byte[] bytes = packet.bytes;
            if (netDeliveryMethod == NetDeliveryMethod.Unreliable)
            {
                if (OnSend != null)//在这里处理remote_id
                    OnSend(this, bytes, type);
            }
            else if (netDeliveryMethod == NetDeliveryMethod.UnreliableSequenced)
            {
                if (type == PrideNorTool.PSH)
                {
                    // Sequenced mode prefixes only the number; the receiver drops anything not
                    // newer than the last number it accepted.
                    bytes = PrideNorTool.AddHead(bytes, packet.num);
                }
                if (OnSend != null)//在这里处理remote_id
                    OnSend(this, bytes, type);
            }
            else if (netDeliveryMethod == NetDeliveryMethod.ReliableUnordered || netDeliveryMethod == NetDeliveryMethod.ReliableOrdered)
            {
                if (type == PrideNorTool.PSH)
                {
                    lock (retryPackets_lock)
                    {
                        // Recorded before the bytes leave, so an ACK arriving on the receive
                        // thread can find the entry; resends overwrite it with the same Packet.
                        retryPackets[packet.num] = packet;
                    }
                    if (packet.smallId != 0)
                    {
                        bytes = PrideNorTool.AddHead(bytes, packet.smallNum);
                        bytes = PrideNorTool.AddHead(bytes, packet.smallLength);
                    }
                    // The resulting order, read back by Recive, ReceiveReliablePSH and ReceiveBig,
                    // is num, smallId, then smallLength and smallNum when split, then data;
                    // smallId 0 marks an unsplit message.
                    bytes = PrideNorTool.AddHead(bytes, packet.smallId);
                    bytes = PrideNorTool.AddHead(bytes, packet.num);
                }
                if (OnSend != null)//在这里处理remote_id
                    OnSend(this, bytes, type);
            }
            else
            {
                throw new Exception("未实现");
            }
        }
        /// <summary>
        /// The listener passes the reader already positioned after the type byte and the id, and
        /// each mode reads its own header from there.
        /// </summary>
        public void Recive(BinaryReader ms, byte type)
        {
            lastRecTick = DateTime.Now.Ticks;//用于超时测试
            if (netDeliveryMethod == NetDeliveryMethod.Unreliable)
            {
                if (type == PrideNorTool.PSH)
                {
                    if (OnRecive != null)
                        OnRecive(this, GetAllBytes(ms));
                }
                else
                {
                    throw new Exception();
                }
            }
            else if (netDeliveryMethod == NetDeliveryMethod.UnreliableSequenced)
            {
                if (type == PrideNorTool.PSH)
                {
                    // reciveNum starts at 0, so any nonzero first number is accepted; later
                    // numbers pass only when newer, and late or repeated datagrams are dropped
                    // without notice.
                    uint num = ms.ReadUInt32();
                    lock (reciveNum_lock)
                    {
                        if (CheckNewNum(reciveNum, num))
                        {
                            reciveNum = num;
                        }
                        else
                        {
                            return;
                        }
                    }
                    if (OnRecive != null)
                        OnRecive(this, GetAllBytes(ms));
                }
                else
                {
                    throw new Exception();
                }
            }
            else if (netDeliveryMethod == NetDeliveryMethod.ReliableUnordered)
            {
                if (type == PrideNorTool.PSH)
                {
                    // The ACK goes out before the duplicate check, so a resent copy is
                    // acknowledged again; otherwise a lost ACK would keep the sender resending
                    // until its connection timeout.
                    uint num = ms.ReadUInt32();
                    byte[] bytes = BitConverter.GetBytes(num);
                    Send(bytes, PrideNorTool.ACK);
                    lock (actionPackets_lock)
                    {
                        if (actionPackets.ContainsKey(num))
                        {
                            return;
                        }
                        else
                        {
                            // Only the number and receive time matter here; MyStart removes the
                            // entry after actionPacketsTimeout.
                            actionPackets.Add(num, new Packet(num, null));
                        }
                    }
                    ReceiveReliablePSH(GetAllBytes(ms));
                }
                else if (type == PrideNorTool.ACK)
                {
                    ReceiveACK(ms);
                }
                else
                {
                    throw new Exception();
                }
            }
            else if (netDeliveryMethod == NetDeliveryMethod.ReliableOrdered)
            {
                if (type == PrideNorTool.PSH)
                {
                    // Ordered mode also ACKs every PSH, whether old, early or expected, before it
                    // decides to deliver, buffer or drop the packet.
                    uint num = ms.ReadUInt32();
                    byte[] bytes = BitConverter.GetBytes(num);
                    Send(bytes, PrideNorTool.ACK);
                    ReceiveReliableOrderedPSH(GetAllBytes(ms), num);

                }
                else if (type == PrideNorTool.ACK)
                {
                    ReceiveACK(ms);
                }
            }

            else
            {
                throw new Exception("未实现");
            }
        }
        /// <summary>
        /// Delivers in sequence: the expected number (rs 0) is handed up, then buffered successors
        /// follow by recursion, which re-enters the same locks on one thread as Monitor allows.
        /// Numbers further ahead (rs 1) wait in afterPackets, and older ones (rs -1) are dropped.
        /// For example, with reciveNum 5, packet 7 is stored; packet 6 then delivers 6 and 7 and
        /// leaves reciveNum at 7.
        /// </summary>
        private void ReceiveReliableOrderedPSH(byte[] bytes, uint recNum)
        {
            lock (reciveNum_lock)
            {
                int rs = CheckNextNum(reciveNum, recNum);
                if (rs == 0)
                {
                    reciveNum = recNum;
                    ReceiveReliablePSH(bytes);
                    uint nextNum;
                    // Sender numbers skip 0, so the successor of uint.MaxValue is 1.
                    if (recNum == uint.MaxValue)
                    {
                        nextNum = 1;
                    }
                    else
                    {
                        nextNum = recNum + 1;
                    }
                    lock (afterPackets_lock)
                    {
                        if (afterPackets.ContainsKey(nextNum))
                        {
                            Packet p = afterPackets[nextNum];
                            afterPackets.Remove(nextNum);
                            ReceiveReliableOrderedPSH(p.bytes, nextNum);
                        }
                    }
                }
                else if (rs == 1)
                {
                    lock (afterPackets_lock)
                    {
                        if (!afterPackets.ContainsKey(recNum))
                        {
                            // A repeated early packet keeps the copy stored first.
                            afterPackets.Add(recNum, new Packet(recNum, bytes));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// smallId 0 means a whole message that is delivered directly; any other value sends the
        /// rest to reassembly under that group id.
        /// </summary>
        private void ReceiveReliablePSH(byte[] bytes)
        {
            int offset = 0;
            uint smallId = BitConverter.ToUInt32(bytes, offset);
            offset += 4;
            if (smallId != 0)
            {
                ReceiveBig(PrideNorTool.Sub(bytes, offset),smallId);
            }
            else
            {
                if (OnRecive != null)
                    OnRecive(this, PrideNorTool.Sub(bytes, offset));
            }
        }
        private void ReceiveACK(BinaryReader ms)
        {
            // 收到响应包之后，需要在发送列表中移除期望收到响应包
            uint num = ms.ReadUInt32();
            lock (retryPackets_lock)
            {
                // ACKs for numbers no longer tracked, such as a second ACK for a resent packet,
                // are ignored.
                if (retryPackets.ContainsKey(num))
                {
                    Packet p = retryPackets[num];
                    // Only a packet never resent gives an RTT sample, because a resend resets
                    // ticks and the ACK could belong to either copy.
                    if (p.retryTimes == 0)
                    {//没有重发过的数据包
                        double _srtt = new TimeSpan(DateTime.Now.Ticks - p.ticks).TotalMilliseconds;
                        ResetTimeOut((int)_srtt);
                    }
                    retryPackets.Remove(num);
                }
            }
        }
        /// <summary>
        /// dataMtu leaves room for the 16-byte split header of num, smallId, smallLength and
        /// smallNum. Example: mtu 543 gives dataMtu 527, so a 1200-byte message becomes pieces of
        /// 527, 527 and 146 bytes that share one smallId, are numbered 1 to 3, and carry
        /// smallLength 3. Each piece has its own sequence number and is resent and ACKed on its
        /// own.
        /// </summary>
        private void SendBig(byte[] big)
        {
            int dataMtu = mtu - 16;
            int offset = 0;
            List<byte[]> list = new List<byte[]>();
            byte[] bytes;
            while (offset < big.Length)
            {
                bytes = PrideNorTool.Sub(big, offset, dataMtu);
                list.Add(bytes);
                // Advancing by the returned length lets the last, shorter piece end the loop.
                offset += bytes.Length;
            }
            uint smallId = GetSmallId();
            int smallLength = list.Count;//小包的总数量
            for (int smallNum = 1; smallNum <= smallLength; smallNum++) //记住顺序
            {
                Packet p = new Packet(GetSendNum(), list[smallNum - 1], smallId, smallLength, smallNum);
                Send(p);
            }
        }
        /// <summary>
        /// Reads and checks smallLength and smallNum, stores the piece in the group for smallId,
        /// and, once every slot is filled, joins the pieces and raises OnRecive.
        /// </summary>
        private void ReceiveBig(byte[] big, uint smallId)
        {
            int offset = 0;
            int smallLength = BitConverter.ToInt32(big, offset);
            offset += 4;
            int smallNum = BitConverter.ToInt32(big, offset);
            offset += 4;
            int dataMtu = mtu - 16;
            //分包数量不会超过一个数组能够分割出来的数量
            long maxSmallLength = dataMtu > 0 ? ((long)int.MaxValue + dataMtu - 1) / dataMtu : 1;
            if (smallLength <= 0 || smallLength > maxSmallLength || smallNum <= 0 || smallNum > smallLength)
            {
                return;
            }
            SubPackets subPackets;
            lock (allSubPackets_lock)
            {
                if (allSubPackets.ContainsKey(smallId))
                {
                    subPackets = allSubPackets[smallId];
                    // A piece is dropped if its group was created with a different count or its
                    // slot is already filled, so count rises once per distinct index and reaches
                    // packets.Length only when every slot holds data.
                    if (subPackets.packets.Length != smallLength || subPackets.packets[smallNum - 1] != null)
                    {
                        return;
                    }
                }
                else
                {
                    subPackets = new SubPackets();
                    subPackets.smallId = smallId;
                    subPackets.packets = new byte[smallLength][];
                    allSubPackets.Add(smallId, subPackets);
                }
                subPackets.packets[smallNum - 1] = PrideNorTool.Sub(big, offset);
                subPackets.count++;
                if (subPackets.count == subPackets.packets.Length)
                {
                    // The finished group is removed before reassembly, so its id no longer
                    // occupies allSubPackets.
                    allSubPackets.Remove(smallId);
                }
                else
                {
                    subPackets.ticks = DateTime.Now.Ticks;//用于清除未收完的包
                    return;
                }
                //下面的代码就是然后集合起来
                MemoryStream ms = new MemoryStream(dataMtu * subPackets.count);//当MTU不变的时候大部分包都是定长
                // Pieces are written in array order, which is smallNum order rather than arrival
                // order; OnRecive is raised while allSubPackets_lock is still held.
                foreach (var p in subPackets.packets)
                {
                    ms.Write(p, 0, p.Length);
                }
                byte[] rs = ms.ToArray();
                if (OnRecive != null)
                    OnRecive(this, rs);
            }
        }
        /// <summary>
        /// 判断是否新的一个号
        /// </summary>
        /// <param name="oldNum"></param>
        /// <param name="newNum"></param>
        bool CheckNewNum(uint oldNum, uint newNum)
        {
            // Compares numbers with wraparound: newNum is newer if it is larger, or if it is
            // smaller by more than int.MaxValue because the counter wrapped. Example: old
            // 4294967295 and new 2 differ by 4294967293, so 2 counts as newer; old 10 and new 3
            // differ by 7, so 3 is older. Equal numbers are not new.
            if (newNum > oldNum || oldNum - newNum > int.MaxValue)//1大于2 或者溢出了
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 检查下一个收到的数据包
        /// </summary>
        /// <param name="oldNum"></param>
        /// <param name="newNum"></param>
        int CheckNextNum(uint oldNum, uint newNum)
        {
            // uint addition wraps, so for oldNum uint.MaxValue the first test compares with 0; the
            // second test covers the sender's step from uint.MaxValue to 1.
            if (newNum == oldNum + 1 || (oldNum == uint.MaxValue && newNum == 1))
            {//它的下一个包
                return 0;
            }
            if (CheckNewNum(oldNum, newNum))
            {//比当前的包要新
                return 1;
            }
            return -1;//比当前的包要旧
        }
        /// <summary>
        /// 重置超时
        /// </summary>
        /// <param name="srtt">ACK往返时间</param>
        void ResetTimeOut(int srtt)
        {
            // In integer shifts, DRTT moves a quarter of the way toward |ARTT - srtt| and is
            // computed first, against the previous average; ARTT moves an eighth toward srtt;
            // timeout is ARTT plus four DRTT, clamped to 50..5000 ms. Example from ARTT 400 and
            // DRTT 100 with a 200 ms sample: DRTT = 75 + 50 = 125, ARTT = 350 + 25 = 375, timeout
            // = 375 + 500 = 875.
            DRTT = (DRTT * 3 >> 2) + (Math.Abs(ARTT - srtt) >> 2);//instance * 0.75 + now * 0.25
            ARTT = (ARTT * 7 >> 3) + (srtt >> 3);//instance * 0.875 + srtt * 0.125
            timeout = ARTT + (DRTT << 2);
            if (timeout > maxTimeout)//最大值
            {
                timeout = maxTimeout;
            }
            if (timeout <= 50)
            {//最小值
                timeout = 50;
            }
        }
        private byte[] GetAllBytes(BinaryReader ms)
        {
            // Reads everything left after the headers already consumed, which is the payload.
            return ms.ReadBytes((int)(ms.BaseStream.Length - ms.BaseStream.Position));
        }
        /// <summary>
        /// 发送编号，会随着发送的次数自动增加
        /// </summary>
        public uint SendNum
        {
            get
            {
                return sendNum;
            }
        }
        /// <summary>
        /// 接收编号，跟随接收的次数自动增加
        /// </summary>
        public uint ReciveNum
        {
            get
            {
                return reciveNum;
            }
        }
        /// <summary>
        /// 分包的ID是随着分包的数量增加
        /// </summary>
        /// <returns></returns>
        private uint GetSmallId()
        {
            lock (smallId_lock)
            {
                smallId++;
                // Wraps to 1 so a split message never uses smallId 0, the marker for unsplit
                // messages.
                if (smallId >= uint.MaxValue)
                {
                    smallId = 1;
                }
                return smallId;
            }
        }
        /// <summary>
        /// 只有发送的时候使用这个编号
        /// </summary>
        /// <returns></returns>
        private uint GetSendNum()
        {
            lock (sendNum_lock)
            {
                sendNum++;
                // On overflow sendNum wraps to 0, which is skipped, so data numbers run from 1 to
                // uint.MaxValue and restart at 1; CheckNextNum expects that step.
                if (sendNum == 0)
                {
                    sendNum = 1;
                }
                return sendNum;
            }
        }
    }
}
