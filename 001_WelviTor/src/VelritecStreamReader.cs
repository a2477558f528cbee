/*
 * Decodes a byte buffer from VelritecStreamWriter back into objects. Each value is a one-byte
 * WelviTorType tag followed by its payload. ReadObject dispatches on that tag and recurses through
 * ReadArray and ReadHashtable for nested values. The constructor can GZip-decompress the whole
 * buffer first, and integer byte order comes from the static heightInt flag that the writer also
 * reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace WelviTor
{
    public class VelritecStreamReader : IDisposable
    {
        /// <summary>
        /// Shared with the writer. True uses BinaryReader's native little-endian integers, and
        /// false uses the hand-built big-endian form. Data written under one setting decodes
        /// wrongly under the other.
        /// </summary>
        public static bool heightInt = true;
        /// <summary>
        /// Nonzero means the input is GZip-compressed; the number itself is not used as a level.
        /// </summary>
        public int zipLv;
        private BinaryReader reader;

        /// <summary>
        /// Raised with the exception just before it is thrown; handlers cannot stop the throw.
        /// </summary>
        public event EventException OnError;

        /// <summary>
        /// Decompression happens once, on the whole buffer, so invalid GZip input fails here rather
        /// than on the first read.
        /// </summary>
        public VelritecStreamReader(byte[] bytes, int zipLv = 0)
        {
            this.zipLv = zipLv;
            if (this.zipLv == 0)
                this.reader = new BinaryReader(new MemoryStream(bytes));
            else
                this.reader = new BinaryReader(new MemoryStream(VelritecZipHelper.UnZip(bytes)));
        }

        private short ReadInt16L()
        {
            if (heightInt)
                return this.reader.ReadInt16();
            // Big-endian path with the first byte high: bytes 0x01 0x02 give 0x0102 = 258, while
            // the little-endian path above gives 0x0201 = 513.
            byte num1 = this.reader.ReadByte();
            byte num2 = this.reader.ReadByte();
            return (short)((int)num1 << 8 | (int)num2);
        }
        private int ReadInt32L()
        {
            if (heightInt)
                return this.reader.ReadInt32();
            byte num1 = this.reader.ReadByte();
            byte num2 = this.reader.ReadByte();
            byte num3 = this.reader.ReadByte();
            byte num4 = this.reader.ReadByte();
            return (int)num1 << 24 | (int)num2 << 16 | (int)num3 << 8 | (int)num4;
        }
        private uint ReadUInt32L()
        {
            if (heightInt)
                return this.reader.ReadUInt32();
            byte num1 = this.reader.ReadByte();
            byte num2 = this.reader.ReadByte();
            byte num3 = this.reader.ReadByte();
            byte num4 = this.reader.ReadByte();
            return (uint)num1 << 24 | (uint)num2 << 16 | (uint)num3 << 8 | (uint)num4;
        }
        private long ReadInt64L()
        {
            if (heightInt)
                return this.reader.ReadInt64();
            // Each byte is widened to long before shifting, so shifts of 32 or more are not lost.
            byte num1 = this.reader.ReadByte();
            byte num2 = this.reader.ReadByte();
            byte num3 = this.reader.ReadByte();
            byte num4 = this.reader.ReadByte();
            byte num5 = this.reader.ReadByte();
            byte num6 = this.reader.ReadByte();
            byte num7 = this.reader.ReadByte();
            byte num8 = this.reader.ReadByte();
            return (long)num1 << 56 | (long)num2 << 48 | (long)num3 << 40 | (long)num4 << 32 | (long)num5 << 24 | (long)num6 << 16 | (long)num7 << 8 | (long)num8;
        }


        public object ReadObject()
        {
            // Values are self-describing: one tag byte, then a payload whose layout depends on the
            // tag.
            WelviTorType velritecType = (WelviTorType)this.reader.ReadByte();
            object tar;
            switch (velritecType)
            {
                case WelviTorType.Byte:
                    tar = this.reader.ReadByte();
                    break;
                case WelviTorType.Boolean:
                    tar = this.reader.ReadBoolean();
                    break;
                case WelviTorType.Int16:
                    tar = this.ReadInt16L();
                    break;
                case WelviTorType.Int32:
                    tar = this.ReadInt32L();
                    break;
                case WelviTorType.UInt32:
                    tar = this.ReadUInt32L();
                    break;
                case WelviTorType.Int64:
                    tar = this.ReadInt64L();
                    break;
                case WelviTorType.Float:
                    // Float and DateTime bypass the heightInt helpers and always use little-endian
                    // BinaryReader reads, matching the writer.
                    tar = this.reader.ReadSingle();
                    break;
                case WelviTorType.String:
                    tar = this.ReadString();
                    break;
                case WelviTorType.DateTime:
                    tar = new DateTime(this.reader.ReadInt64());
                    break;
                case WelviTorType.Array:
                    tar = this.ReadArray();
                    break;
                case WelviTorType.Hashtable:
                    tar = this.ReadHashtable();
                    break;
                case WelviTorType.Null:
                    tar = null;
                    break;
                default:
                    Exception ex = new Exception("Read Error!!! velritecType=" + velritecType);
                    if (OnError != null)
                        OnError(ex);
                    throw ex;
            }
            return tar;
        }
        /// <summary>
        /// Reads a class record: assembly full name, type full name, an Int32 field count, then
        /// name/value pairs. It creates an instance with the parameterless constructor only if both
        /// names exactly match the requested type; otherwise it raises OnError and throws. If a
        /// name has no public field, GetField returns null and SetValue fails.
        /// </summary>
        public object ReadClass(Type type)
        {
            String assemblyName = this.ReadString();
            String typeName = this.ReadString();
            int count = this.ReadInt32L();
            object tar = type.Assembly.FullName == assemblyName && type.FullName == typeName ? Activator.CreateInstance(type) : null;
            if (tar == null)
            {
                Exception e = new Exception("undefined typename:" + typeName + "  assemblyName:" + assemblyName);
                if (OnError != null)
                    OnError(e);
                throw e;
            }
            for (int index = 0; index < count; ++index)
            {
                string fieldName = this.ReadString();
                object fieldValue = this.ReadObject();
                tar.GetType().GetField(fieldName).SetValue(tar, fieldValue);
            }
            return tar;
        }
        public string ReadString()
        {
            // The length prefix is a 16-bit byte count (at most 32767, as the writer enforces),
            // followed by UTF-8 bytes; a length of 0 yields an empty string.
            int count = (int)this.ReadInt16L();
            byte[] bytes = this.reader.ReadBytes(count);
            return System.Text.Encoding.UTF8.GetString(bytes);
        }
        public object[] ReadArray()
        {
            // A negative count from corrupt input makes the array allocation throw.
            int num = this.ReadInt32L();
            object[] objArray = new object[num];
            for (int index = 0; index < num; ++index)
                objArray[index] = this.ReadObject();
            return objArray;
        }
        /// <summary>
        /// Expects an element-type tag before the Int32 count. Elements are added to a reflected
        /// List&lt;T&gt;, so an element of the wrong runtime type makes Add throw.
        /// </summary>
        public IList ReadGenericList()
        {
            Type type = this.VelritecGetType();
            IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(new Type[1] { type }));
            int num = this.ReadInt32L();
            for (int index = 0; index < num; ++index)
                list.Add(this.ReadObject());
            return list;
        }
        public IDictionary ReadGenericDictionary()
        {
            // Key-type tag, then value-type tag, then the count; a repeated key makes Add throw.
            Type type1 = this.VelritecGetType();
            Type type2 = this.VelritecGetType();
            IDictionary instance = (IDictionary)
                Activator.CreateInstance(typeof(Dictionary<,>)
                .MakeGenericType(
                new Type[2] { type1, type2 }));
            int num = this.ReadInt32L();
            for (int index = 0; index < num; ++index)
            {
                object obj1 = this.ReadObject();
                object obj2 = this.ReadObject();
                instance.Add(obj1, obj2);
            }
            return instance;
        }
        public Hashtable ReadHashtable()
        {
            // The count doubles as the initial capacity; Hashtable.Add throws on a duplicate or
            // null key.
            int capacity = this.ReadInt32L();
            Hashtable hashtable = new Hashtable(capacity);
            for (int index = 0; index < capacity; ++index)
            {
                object obj1 = this.ReadObject();
                object obj2 = this.ReadObject();
                hashtable.Add(obj1, obj2);
            }
            return hashtable;
        }
        /// <summary>
        /// Maps a tag to a CLR type for the generic readers. Null maps to object, while UInt32 and
        /// DateTime tags throw.
        /// </summary>
        Type VelritecGetType()
        {
            WelviTorType velritecType = (WelviTorType)reader.ReadByte();
            switch (velritecType)
            {
                case WelviTorType.Byte: return typeof(byte);
                case WelviTorType.Boolean: return typeof(bool);
                case WelviTorType.Int16: return typeof(short);
                case WelviTorType.Int32: return typeof(int);
                case WelviTorType.Int64: return typeof(Int64);
                case WelviTorType.Float: return typeof(float);
                case WelviTorType.String: return typeof(string);
                case WelviTorType.Array: return typeof(object[]);
                case WelviTorType.Hashtable: return typeof(Hashtable);
                case WelviTorType.Null: return typeof(object);

                default:
                    System.Exception e = new Exception("Read Error!!! velritecType=" + velritecType);
                    if (OnError != null)
                        OnError(e);
                    throw e;
            }
        }


        public void Dispose()
        {
            // Closing the BinaryReader also closes the underlying MemoryStream.
            this.reader.Close();
        }
    }
}
