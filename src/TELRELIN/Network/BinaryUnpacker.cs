/*
 * Reads values one after another from a byte buffer, moving a shared read index past each value.
 * Scalars are decoded with BitConverter in the platform's byte order. Strings and arrays are
 * prefixed by an unsigned 16-bit count. Nested protocol objects are unpacked from the remaining
 * bytes, and the index then skips the amount they consumed. The Get_ and GetArray_ methods are
 * aliases, so callers can name reads by type.
 */
using System;
using System.Text;

namespace TELRELIN.Network
{
    public class BinaryUnpacker
    {
        /// <summary>
        /// Next byte to read; every Get call advances it, and the setter allows seeking.
        /// </summary>
        private int index;
        private byte[] BinaryData;
        public BinaryUnpacker(byte[] data)
        {
            Attach(data);
        }
        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        public int Length
        {
            // Total buffer size, not the bytes remaining.
            get { return BinaryData.Length; }
        }

        public void Attach(byte[] data)
        {
            // Attaching a new buffer restarts reading at byte 0.
            BinaryData = data;
            index = 0;
        }
        public bool GetBool()
        {
            // Any nonzero byte reads as true.
            return BinaryData[index++] == 0 ? false : true;
        }

        public byte GetU8()
        {
            return BinaryData[index++];
        }

        public ushort GetU16()
        {
            // BitConverter throws if fewer than two bytes remain, and the index is then left
            // unchanged because it only moves after a successful read.
            ushort result = BitConverter.ToUInt16(BinaryData, index);
            index += 2;
            return result;
        }

        public uint GetU32()
        {
            uint result = BitConverter.ToUInt32(BinaryData, index);
            index += 4;
            return result;
        }

        public ulong GetU64()
        {
            ulong result = BitConverter.ToUInt64(BinaryData, index);
            index += 8;
            return result;
        }

        public sbyte GetS8()
        {
            // The byte is reinterpreted as signed, so 0xFF reads as -1.
            return (sbyte)BinaryData[index++];
        }

        public short GetS16()
        {
            short result = BitConverter.ToInt16(BinaryData, index);
            index += 2;
            return result;
        }

        public int GetS32()
        {
            int result = BitConverter.ToInt32(BinaryData, index);
            index += 4;
            return result;
        }

        public long GetS64()
        {
            long result = BitConverter.ToInt64(BinaryData, index);
            index += 8;
            return result;
        }

        public float GetFloat()
        {
            float result = BitConverter.ToSingle(BinaryData, index);
            index += 4;
            return result;
        }

        public double GetDouble()
        {
            double result = BitConverter.ToDouble(BinaryData, index);
            index += 8;
            return result;
        }

        public string GetString()
        {
            // The prefix counts UTF-8 bytes, not characters, so a string holds at most 65535
            // bytes.
            ushort length = GetU16();
            return Encoding.UTF8.GetString(GetData(length));
        }

        /// <summary>
        /// unpackID is passed straight to Unpack; the parameterless overload passes true and array
        /// reads pass false.
        /// </summary>
        public T GetProtocolBase<T>(bool unpackID) where T : ProtocolBase, new()
        {
            // The whole unread remainder is copied because the object's length is only known after
            // Unpack; UnpackedIndex then tells how far to advance.
            int length = Length - index;
            byte[] data = new byte[length];
            Array.Copy(BinaryData, index, data, 0, length);
            T result = new T();
            result.Unpack(data, unpackID);
            index += result.UnpackedIndex;
            return result;
        }

        public T GetProtocolBase<T>() where T : ProtocolBase, new()
        {
            return GetProtocolBase<T>(true);
        }


        public byte[] GetData(int length)
        {
            byte[] result = new byte[length];
            // When fewer than length bytes remain, nothing is copied and a zero-filled array of
            // the requested size is returned, yet the index still moves by length.
            if (BinaryData.Length - index >= length)
            {
                Buffer.BlockCopy(BinaryData, index, result, 0, length);
            }
            index += length;
            return result;
        }

        public bool[] GetArray_bool()
        {
            // Each array read is a 16-bit element count followed by that many elements, so arrays
            // hold at most 65535 entries; a count of 0 gives an empty array.
            ushort length = GetU16();
            bool[] result = new bool[length];
            for (int i = 0; i < length; i++)
            {
                result[i] = Get_boolean();
            }
            return result;
        }

        public byte[] GetArray_byte()
        {
            ushort length = GetU16();
            // Byte arrays are read as one block through GetData and share its short-read behavior.
            return GetData(length);
        }

        public ushort[] GetArray_ushort()
        {
            ushort length = GetU16();
            ushort[] result = new ushort[length];
            for (int i = 0; i < length; i++)
            {
                result[i] = Get_ushort();
            }
            return result;
        }

        public uint[] GetArray_uint()
        {
            ushort length = GetU16();
            uint[] result = new uint[length];
            for (int i = 0; i < length; i++)
            {
                result[i] = Get_uint();
            }
            return result;
        }

        public ulong[] GetArray_ulong()
        {
            ushort length = GetU16();
            ulong[] result = new ulong[length];
            for (int i = 0; i < length; i++)
            {
                result[i] = Get_ulong();
            }
            return result;
        }

        public sbyte[] GetArray_sbyte()
        {
            ushort length = GetU16();
            sbyte[] result = new sbyte[length];
            for (int i = 0; i < length; i++)
            {
                result[i] = Get_sbyte();
            }
            return result;
        }

        public short[] GetArray_int16()
        {
            ushort length = GetU16();
            short[] result = new short[length];
            for (int i = 0; i < length; i++)
            {
                result[i] = Get_short();
            }
            return result;
        }

        public int[] GetArray_int()
        {
            ushort length = GetU16();
            int[] result = new int[length];
            for (int i = 0; i < length; i++)
            {
                result[i] = Get_int();
            }
            return result;
        }

        public long[] GetArray_long()
        {
            ushort length = GetU16();
            long[] result = new long[length];
            for (int i = 0; i < length; i++)
            {
                result[i] = Get_long();
            }
            return result;
        }

        public float[] GetArray_float()
        {
            ushort length = GetU16();
            float[] result = new float[length];
            for (int i = 0; i < length; i++)
            {
                result[i] = Get_float();
            }
            return result;
        }

        public double[] GetArray_double()
        {
            ushort length = GetU16();
            double[] result = new double[length];
            for (int i = 0; i < length; i++)
            {
                result[i] = Get_double();
            }
            return result;
        }

        public string[] GetArray_string()
        {
            ushort length = GetU16();
            string[] result = new string[length];
            for (int i = 0; i < length; i++)
            {
                result[i] = Get_string();
            }
            return result;
        }

        public T[] GetArray_ProtocolBase<T>() where T : ProtocolBase, new()
        {
            // Elements are read back to back, each consuming only its own UnpackedIndex bytes from
            // the remainder.
            ushort length = GetU16();
            T[] result = new T[length];

            for (int i = 0; i < length; i++)
            {
                result[i] = GetProtocolBase<T>(false);
            }

            return result;
        }

        #region Get C# style method
        /// <summary>
        /// These aliases map type names to the fixed-size readers, e.g. int32 and int both read
        /// four signed bytes, and uint64 and ulong both read eight unsigned bytes.
        /// </summary>
        public bool Get_boolean()
        {
            return GetBool();
        }

        public byte Get_byte()
        {
            return GetU8();
        }

        public byte Get_uint8()
        {
            return GetU8();
        }

        public ushort Get_ushort()
        {
            return GetU16();
        }

        public ushort Get_uint16()
        {
            return GetU16();
        }

        public uint Get_uint()
        {
            return GetU32();
        }

        public uint Get_uint32()
        {
            return GetU32();
        }

        public ulong Get_ulong()
        {
            return GetU64();
        }

        public sbyte Get_sbyte()
        {
            return GetS8();
        }

        public short Get_short()
        {
            return GetS16();
        }

        public short Get_short16()
        {
            return GetS16();
        }

        public int Get_int()
        {
            return GetS32();
        }

        public int Get_int32()
        {
            return GetS32();
        }

        public long Get_long()
        {
            return GetS64();
        }

        public long Get_int64()
        {
            return GetS64();
        }

        public float Get_float()
        {
            return GetFloat();
        }

        public float Get_single()
        {
            return GetFloat();
        }

        public double Get_double()
        {
            return GetDouble();
        }

        public string Get_string()
        {
            return GetString();
        }

        public sbyte Get_int8()
        {
            return GetS8();
        }

        public short Get_int16()
        {
            return GetS16();
        }

        public ulong Get_uint64()
        {
            return GetU64();
        }

        public int[] GetArray_int32()
        {
            return GetArray_int();
        }

        internal long[] GetArray_int64()
        {
            return GetArray_long();
        }

        internal uint[] GetArray_uint32()
        {
            return GetArray_uint();
        }

        internal ulong[] GetArray_uint64()
        {
            return GetArray_ulong();
        }

        internal ushort[] GetArray_uint16()
        {
            return GetArray_ushort();
        }

        #endregion
    }
}
