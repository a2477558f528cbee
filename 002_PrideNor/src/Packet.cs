/*
 * Packet carries one sequence number and payload together with the timing, retry and split-message
 * fields used for resending; SubPackets collects the pieces of one split message by index until
 * all of them have arrived.
 */
using System;
using System.Net.Sockets;

namespace PrideNor
{
    public class Packet
    {
        public uint num;
        public byte[] bytes;
        /// <summary>
        /// ticks is reset on every resend while createTicks keeps the creation time, so the first
        /// drives resend backoff and the second the connection timeout.
        /// </summary>
        public long ticks;
        public long createTicks;
        public int smallLength;
        public int smallNum;
        public uint smallId;
        public int retryTimes;
        public Packet(
            uint num,
            byte[] bytes,
            uint smallId = 0,
            int smallLength = 1,
            int smallNum = 1
            )
        {
            this.retryTimes = 0;
            this.smallId = smallId;
            this.smallLength = smallLength;
            this.smallNum = smallNum;
            this.num = num;
            this.bytes = bytes;
            this.createTicks = this.ticks = DateTime.Now.Ticks;
        }
    }
    public class SubPackets
    {
        public byte[][] packets;
        public uint smallId;
        public int count;
        public long ticks;
    }
}
