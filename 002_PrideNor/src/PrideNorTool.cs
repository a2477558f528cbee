/*
 * Builds and strips packet headers as new byte arrays, never changing the input. Headers are
 * either a 4-byte int or uint from BitConverter or a single type byte such as the codes declared
 * here. Slices are cut to fit the array's end.
 */
using System;

namespace PrideNor
{
    public static class PrideNorTool
    {
        //SYN 第一个发起连接的包
        public const byte SYN = 0;
        //ACK_SYN 对方发送ACK确认
        public const byte ACK_SYN = 1;
        //ACK_ACK_SYN 本地发送ACK确认
        public const byte ACK_ACK_SYN = 2;
        //开始连接后接收到的使用数据包
        public const byte PSH = 3;
        //使用包的反馈
        public const byte ACK = 4;
        //关闭包
        public const byte CLOSE = 5;

        public static byte[] AddHead(byte[] bytes, int i)
        {
            // BitConverter uses the machine's byte order, so both ends need the same order to read
            // the header back.
            var arraysIn = BitConverter.GetBytes(i);
            var len = bytes.Length + arraysIn.Length;
            var arrays = new byte[len];
            Array.Copy(arraysIn, arrays, arraysIn.Length);
            Array.Copy(bytes, 0, arrays, arraysIn.Length, bytes.Length);
            return arrays;
        }
        public static byte[] AddHead(byte[] bytes, uint i)
        {
            var arraysIn = BitConverter.GetBytes(i);
            var len = bytes.Length + arraysIn.Length;
            var arrays = new byte[len];
            Array.Copy(arraysIn, arrays, arraysIn.Length);
            Array.Copy(bytes, 0, arrays, arraysIn.Length, bytes.Length);
            return arrays;
        }
        /// <summary>
        /// Puts the byte at index 0 ahead of the payload, so a one-byte header adds exactly one
        /// byte to the length.
        /// </summary>
        public static byte[] AddHead(byte[] bytes, byte bt)
        {
            var len = bytes.Length + 1;
            var arrays = new byte[len];
            arrays[0] = bt;
            Array.Copy(bytes, 0, arrays, 1, bytes.Length);
            return arrays;
        }
        public static byte[] RemoveHead(byte[] bytes, int length)
        {
            // If length is larger than the array, the size is negative and the allocation throws.
            var arrays = new byte[bytes.Length - length];
            Array.Copy(bytes, length, arrays, 0, bytes.Length - length);
            return arrays;
        }

        
        public static byte[] Sub(byte[] bytes, int start)
        {
            return Sub(bytes, start, bytes.Length - start);
        }
        public static byte[] Sub(byte[] bytes, int start, int length)
        {
            var longth = bytes.Length - start;
            // Example: 10 bytes, start 6, length 8 gives 4 bytes left, so 4 are copied.
            length = Math.Min(longth, length);
            var arr = new byte[length];
            Array.Copy(bytes, start, arr, 0, length);
            return arr;
        }


    }
    public delegate void PrideNorAction<T1, T2>(T1 p1, T2 p2);
    public delegate void PrideNorAction<T1, T2, T3>(T1 p1, T2 p2, T3 p3);
}
