/*
 * GZip helpers built on SharpZipLib: Zip compresses a whole buffer into a new array, and UnZip
 * reverses it by draining the decompressing stream through StreamToBytes.
 */
using ICSharpCode.SharpZipLib.GZip;
using System.IO;

namespace WelviTor
{
    public static class VelritecZipHelper
    {
        public static byte[] UnZip(byte[] bytes)
        {
            byte[] result;
            using (var inStream = new GZipInputStream(new MemoryStream(bytes)))
            {
                result = StreamToBytes(inStream);
                inStream.Close();
            }
            return result;
        }
        public static byte[] Zip(byte[] bytes)
        {
            byte[] resByte;
            using (MemoryStream ms = new MemoryStream())
            using (var outStream = new GZipOutputStream(ms))
            {
                outStream.Write(bytes, 0, bytes.Length);
                // Closing the GZip stream first flushes its final block and trailer into ms;
                // calling ToArray before that would return truncated data.
                outStream.Close();
                resByte = ms.ToArray();
                ms.Close();
            }
            return resByte;
        }

        public static byte[] StreamToBytes(Stream stream)
        {
            byte[] buffer = new byte[1024];
            using (MemoryStream outStream = new MemoryStream())
            {
                while (true)
                {
                    //return size of reading bytes
                    int readSize = stream.Read(buffer, 0, buffer.Length);
                    // Read returns 0 only at end of stream; a short read just means fewer bytes
                    // were available this time.
                    if (readSize <= 0) break;
                    outStream.Write(buffer, 0, readSize);
                }
                outStream.Position = 0;
                return outStream.ToArray();
            }
        }

    }
}
