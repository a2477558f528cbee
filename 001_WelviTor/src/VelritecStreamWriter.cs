/*
 * Serializes an object graph into the tagged byte format that VelritecStreamReader decodes.
 * ObjectToBytes clears the internal MemoryStream, writes one value through WriteObject, and
 * optionally GZips the result. WriteObject writes a type tag via WriteTypeTag and then a payload,
 * recursing into arrays, lists, dictionaries and public fields. Integer byte order follows the
 * static VelritecStreamReader.heightInt flag, so both sides share one setting, and failures go to
 * OnError before being thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;


namespace WelviTor
{
    public class VelritecStreamWriter : BinaryWriter
    {
        /// <summary>
        /// The top-level object of the current ObjectToBytes call, kept only so error messages can
        /// show it.
        /// </summary>
        private object obj;
        /// <summary>
        /// Zero, the default from the parameterless constructor, leaves the output uncompressed;
        /// any other value selects GZip.
        /// </summary>
        private int zipLv;
        public event EventException OnError;
        public VelritecStreamWriter() : base(new MemoryStream())
        {

        }
        public VelritecStreamWriter(int zipLv) : base(new MemoryStream())
        {
            this.zipLv = zipLv;
        }
        public byte[] ObjectToBytes(object obj)
        {
            this.obj = obj;
            // Truncating and rewinding lets one writer be reused; without this, bytes from an
            // earlier call would remain after a shorter new payload.
            this.BaseStream.SetLength(0);
            this.BaseStream.Position = 0;
            WriteObject(obj);
            byte[] resDatas = ((MemoryStream)this.BaseStream).ToArray();
            if (zipLv == 0)
                return resDatas;
            return VelritecZipHelper.Zip(resDatas);
        }

        private void WriteInt16L(short val)
        {
            if (VelritecStreamReader.heightInt)
            {
                Write(val);
                return;
            }
            // Big-endian, high byte first: 258 (0x0102) is written as 0x01 then 0x02, and each
            // byte cast keeps only the low eight bits of the shifted value.
            Write(((byte)((val) >> 8)));
            Write(((byte)val));
        }
        private void WriteInt32L(int val)
        {
            if (VelritecStreamReader.heightInt)
            {
                Write(val);
                return;
            }
            Write(((byte)((val) >> 24)));
            Write(((byte)((val) >> 16)));
            Write(((byte)((val) >> 8)));
            Write(((byte)val));
        }
        private void WriteUInt32L(uint val)
        {
            if (VelritecStreamReader.heightInt)
            {
                Write(val);
                return;
            }
            Write(((byte)((val) >> 24)));
            Write(((byte)((val) >> 16)));
            Write(((byte)((val) >> 8)));
            Write(((byte)val));
        }
        private void WriteInt64L(long val)
        {
            if (VelritecStreamReader.heightInt)
            {
                Write(val);
                return;
            }
            Write(((byte)((val) >> 56)));
            Write(((byte)((val) >> 48)));
            Write(((byte)((val) >> 40)));
            Write(((byte)((val) >> 32)));
            Write(((byte)((val) >> 24)));
            Write(((byte)((val) >> 16)));
            Write(((byte)((val) >> 8)));
            Write(((byte)val));
        }


        /// <summary>
        /// Emits only the tag byte. Generic lists share the Array tag and generic dictionaries the
        /// Hashtable tag, so the reader returns them as object[] and Hashtable. Types not matched
        /// here throw before any payload is written.
        /// </summary>
        void WriteTypeTag(System.Type type)
        {
            if (type == typeof(byte)) { Write((byte)(WelviTorType.Byte)); return; }
            if (type == typeof(bool)) { Write((byte)(WelviTorType.Boolean)); return; }
            if (type == typeof(short)) { Write((byte)(WelviTorType.Int16)); return; }
            if (type == typeof(int)) { Write((byte)(WelviTorType.Int32)); return; }
            if (type == typeof(uint)) { Write((byte)(WelviTorType.UInt32)); return; }
            if (type == typeof(Int64)) { Write((byte)(WelviTorType.Int64)); return; }
            if (type == typeof(float)) { Write((byte)(WelviTorType.Float)); return; }
            if (type == typeof(string)) { Write((byte)(WelviTorType.String)); return; }
            if (type == typeof(DateTime)) { Write((byte)(WelviTorType.DateTime)); return; }
            if (type.IsArray) { Write((byte)(WelviTorType.Array)); return; }
            if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType) { Write((byte)(WelviTorType.Array)); return; }
            if (typeof(IDictionary).IsAssignableFrom(type) && type.IsGenericType) { Write((byte)(WelviTorType.Hashtable)); return; }
            if (type == typeof(Hashtable)) { Write((byte)(WelviTorType.Hashtable)); return; }

            var e = new Exception("undefined serialize type:" + type.Name
                + " obj:" + obj + "\n this.obj=" + this.obj);
            if (OnError != null)
                OnError(e);
            throw e;
        }

        public void WriteObject(object obj)
        {
            // DBNull is folded into the Null tag, so it reads back as plain null.
            if (obj == null || obj is DBNull)
            {
                Write((byte)(WelviTorType.Null));
                return;
            }
            var type = obj.GetType();
            //类型作为首位,告知数据结构
            WriteTypeTag(type);
            if (type == typeof(byte)) { Write((byte)obj); return; }
            if (type == typeof(bool)) { Write((bool)obj); return; }
            if (type == typeof(short)) { WriteInt16L((short)obj); return; }
            if (type == typeof(int)) { WriteInt32L((int)obj); return; }
            if (type == typeof(uint)) { WriteUInt32L((uint)obj); return; }
            if (type == typeof(Int64)) { WriteInt64L((Int64)obj); return; }
            if (type == typeof(float)) { Write((float)obj); return; }
            if (type == typeof(double)) { Write((double)obj); return; }
            if (type == typeof(string))
            {
                WriteString((string)obj);
                return;
            }
            // Ticks go through the little-endian Write(long), matching the reader's direct
            // ReadInt64 regardless of heightInt.
            if (type == typeof(DateTime)) { Write(((DateTime)obj).Ticks); return; }
            if (type.IsArray)
            {
                Array array = (Array)obj;
                // The count comes first, then each element as its own tagged value, so elements of
                // mixed types are allowed.
                WriteInt32L(array.Length);
                for (int index = 0; index < array.Length; ++index)
                    WriteObject(array.GetValue(index));
                return;
            }
            if (obj is IList)
            {
                IList list = (IList)obj;
                WriteInt32L(list.Count);
                for (int index = 0; index < list.Count; ++index)
                    WriteObject(list[index]);
                return;
            }
            if (obj is IDictionary)
            {
                IDictionary iDict = (IDictionary)obj;
                WriteInt32L(iDict.Count);
                // Keys and values alternate, matching the pair order that ReadHashtable expects.
                foreach (var key in iDict.Keys)
                {
                    WriteObject(key);
                    WriteObject(iDict[key]);
                }
                return;
            }
            if (type.IsClass)
            {
                WriteClass(obj);
                return;
            }

            var e = new Exception("undefined serialize type:" + type.Name
                + " obj:" + obj + "\n this.obj=" + this.obj);
            if (OnError != null)
                OnError(e);
            throw e;
        }
        void WriteString(string str)
        {
            Byte[] tempBytes = System.Text.Encoding.UTF8.GetBytes(str);
            int byteCount = tempBytes.Length;
            // The length prefix is a signed 16-bit value, so more than 32767 UTF-8 bytes cannot be
            // represented; the limit counts bytes, not characters.
            if (byteCount > short.MaxValue)
            {
                throw new Exception("字符串长度超长:" + byteCount);
            }
            WriteInt16L((short)byteCount);
            WriteBytes(tempBytes);
        }

        /// <summary>
        /// Writes the record that ReadClass reads: assembly full name, type full name, field count,
        /// then each public field's name and tagged value.
        /// </summary>
        private void WriteClass(object obj)
        {
            Type type = obj.GetType();
            WriteString(type.Assembly.FullName);
            WriteString(type.FullName);
            var fields = type.GetFields();
            WriteInt32L(fields.Length);
            foreach (var fieldInfo in fields)
            {
                WriteString(fieldInfo.Name);
                WriteObject(fieldInfo.GetValue(obj));
            }
        }
        /// <summary>
        /// Writes the raw bytes straight to the underlying stream with no length prefix.
        /// </summary>
        void WriteBytes(Byte[] bytes)
        {
            BaseStream.Write(bytes, 0, bytes.Length);
        }
    }
}
