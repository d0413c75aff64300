/*
 * Serializes values into a growable byte array for network packets. Each Pack method turns its
 * value into bytes with BitConverter or UTF-8 and passes them to PackData, which enlarges the
 * backing array in 16-byte steps and advances Count. Strings and arrays get a 2-byte count prefix,
 * and protocol objects pack themselves before their Data is appended. The Pack_ methods are
 * aliases that forward to the typed methods. Nothing in the class resets Count, so a packer only
 * accumulates bytes, and GetBuffer reads back exactly the Count bytes written so far.
 */
using System;
using System.Text;

namespace TELRELIN.Network
{
    /// <summary>
    /// Growable byte buffer. Values are written in the host byte order used by BitConverter.
    /// </summary>
    public class BinaryPacker
    {
        /// <summary>
        /// Used both as the starting capacity and as the growth step, so the backing array's length
        /// always stays a multiple of 16.
        /// </summary>
        private const int BUFFER_SIZING = 16;
        /// <summary>
        /// Only the first Count bytes hold packed data; anything after them is slack left over from
        /// rounding up.
        /// </summary>
        private byte[] BinaryData;
        public BinaryPacker()
        {
            BinaryData = new byte[BUFFER_SIZING];
            Count = 0;
        }
        /// <summary>
        /// Doubles as the write offset for the next PackData and as the number of valid bytes;
        /// PackData is the only place it grows.
        /// </summary>
        public int Count { get; private set; }
        /// <summary>
        /// Returns a copy trimmed to Count. The internal buffer can be larger.
        /// </summary>
        public byte[] GetBuffer()
        {
            // A fresh packer has Count 0, so this returns an empty array.
            byte[] result = new byte[Count];
            Buffer.BlockCopy(BinaryData, 0, result, 0, Count);
            return result;
        }

        /// <summary>
        /// The caller must provide at least Count bytes starting at index.
        /// </summary>
        public void GetBuffer(ref byte[] result, int index)
        {
            // Writes into the caller's array instead of allocating one, for example to place the
            // packed bytes after a header at index; if the array is too short, BlockCopy throws
            // and nothing is written.
            Buffer.BlockCopy(BinaryData, 0, result, index, Count);
        }

        public void PackData(byte[] value)
        {
            // A null array throws here on value.Length, before the buffer is touched.
            PackData(value, value.Length);
        }

        public void PackData(byte[] value, int length)
        {
            // The buffer grows only when this write would pass its end, so an exact fit does not
            // grow it: Count 10 plus 6 bytes fills 16 exactly.
            if (BinaryData.Length < Count + length)
            {
                // Rounds up to a multiple of 16. For example, Count 10 plus 9 bytes needs 19, so
                // 32 bytes are allocated.
                int num = (Count + length + BUFFER_SIZING - 1) / BUFFER_SIZING * BUFFER_SIZING;
                byte[] newArray = new byte[num];
                // Only the Count bytes in use are carried over to the new array, not the old
                // slack.
                Buffer.BlockCopy(BinaryData, 0, newArray, 0, Count);
                BinaryData = newArray;
            }
            // Copies length bytes from value, so value must hold at least that many.
            Buffer.BlockCopy(value, 0, BinaryData, Count, length);
            // Advancing after the copy keeps Count pointing at the first free byte for the next
            // write.
            Count += length;
        }


        public void PackBool(bool value)
        {
            // BitConverter.GetBytes(bool) yields a single byte, 1 for true and 0 for false.
            PackData(BitConverter.GetBytes(value), 1);
        }

        /// <summary>
        /// One byte is taken from the 2-byte short. It is the value only on little-endian hosts.
        /// </summary>
        public void PackU8(byte value)
        {
            PackData(BitConverter.GetBytes((short)value), 1);
        }

        public void PackU16(ushort value)
        {
            // Writes 2 bytes; PackU32 writes 4 and PackU64 writes 8, all in BitConverter byte
            // order.
            PackData(BitConverter.GetBytes(value));
        }

        public void PackU32(uint value)
        {
            PackData(BitConverter.GetBytes(value));
        }

        public void PackU64(ulong value)
        {
            PackData(BitConverter.GetBytes(value));
        }

        /// <summary>
        /// Same as PackU8: one byte of the short's encoding, correct only on little-endian hosts.
        /// </summary>
        public void PackS8(sbyte value)
        {
            PackData(BitConverter.GetBytes((short)value), 1);
        }

        public void PackS16(short value)
        {
            PackData(BitConverter.GetBytes(value));
        }

        public void PackS32(int value)
        {
            PackData(BitConverter.GetBytes(value));
        }

        public void PackS64(long value)
        {
            PackData(BitConverter.GetBytes(value));
        }

        public void PackFloat(float value)
        {
            // A float is written as its 4 IEEE 754 bytes and PackDouble writes 8, so the bit
            // pattern is kept exactly, NaN included.
            PackData(BitConverter.GetBytes(value));
        }

        public void PackDouble(double value)
        {
            PackData(BitConverter.GetBytes(value));
        }

        /// <summary>
        /// 使用udp 以外的网络协议发送字符串前最好先对字符串进行base64encode.
        /// </summary>
        public void PackString(string value)
        {
            // The prefix counts UTF-8 bytes, not characters: "é" is one character but two bytes,
            // so its prefix is 2. An empty string writes only the two zero bytes of the prefix.
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            PackU16((ushort)bytes.Length);
            PackData(bytes);
        }

        /// <summary>
        /// The protocol packs itself into its own Data, and that is appended here. packID decides
        /// whether its id is included.
        /// </summary>
        public void PackProtocolBase(ProtocolBase protocol, bool packID)
        {
            // Pack runs before Data is read, so the appended bytes reflect the protocol's current
            // fields.
            protocol.Pack(packID);
            PackData(protocol.Data);
        }

        public void PackProtocolBase(ProtocolBase protocol)
        {
            // A protocol packed on its own includes its id by default, unlike the elements of a
            // protocol array.
            PackProtocolBase(protocol, true);
        }

        /// <summary>
        /// Every array is written as a 2-byte count followed by its elements. More than 65535
        /// elements wraps the count.
        /// </summary>
        public void PackArray(byte[] values)
        {
            PackU16((ushort)values.Length);
            // A byte array is copied in one go after its count, one byte per element.
            PackData(values);
        }

        public void PackArray(ushort[] values)
        {
            PackU16((ushort)values.Length);
            // Each element goes through its own PackData call, so a long array can make the buffer
            // grow several times during one call.
            for (int i = 0; i < values.Length; i++)
            {
                ushort value = values[i];
                PackData(BitConverter.GetBytes(value));
            }
        }

        public void PackArray(uint[] values)
        {
            PackU16((ushort)values.Length);
            for (int i = 0; i < values.Length; i++)
            {
                uint value = values[i];
                PackData(BitConverter.GetBytes(value));
            }
        }

        public void PackArray(ulong[] values)
        {
            PackU16((ushort)values.Length);
            for (int i = 0; i < values.Length; i++)
            {
                ulong value = values[i];
                PackData(BitConverter.GetBytes(value));
            }
        }

        public void PackArray(sbyte[] values)
        {
            PackU16((ushort)values.Length);
            for (int i = 0; i < values.Length; i++)
            {
                sbyte value = values[i];
                // One byte per element, as PackS8 writes and GetArray_sbyte reads.
                PackData(BitConverter.GetBytes((short)value), 1);
            }
        }

        public void PackArray(short[] values)
        {
            PackU16((ushort)values.Length);
            for (int i = 0; i < values.Length; i++)
            {
                short value = values[i];
                PackData(BitConverter.GetBytes(value));
            }
        }

        public void PackArray(int[] values)
        {
            PackU16((ushort)values.Length);
            for (int i = 0; i < values.Length; i++)
            {
                int value = values[i];
                PackData(BitConverter.GetBytes(value));
            }
        }

        public void PackArray(long[] values)
        {
            PackU16((ushort)values.Length);
            for (int i = 0; i < values.Length; i++)
            {
                long value = values[i];
                PackData(BitConverter.GetBytes(value));
            }
        }

        public void PackArray(float[] values)
        {
            PackU16((ushort)values.Length);
            for (int i = 0; i < values.Length; i++)
            {
                float value = values[i];
                PackData(BitConverter.GetBytes(value));
            }
        }

        public void PackArray(double[] values)
        {
            PackU16((ushort)values.Length);
            for (int i = 0; i < values.Length; i++)
            {
                double value = values[i];
                PackData(BitConverter.GetBytes(value));
            }
        }

        public void PackArray(string[] values)
        {
            // Each string carries its own length prefix after the array count. On a little-endian
            // host, {"a","bc"} becomes 02 00, then 01 00 'a', then 02 00 'b' 'c'.
            PackU16((ushort)values.Length);
            for (int i = 0; i < values.Length; i++)
            {
                string value = values[i];
                PackString(value);
            }
        }

        /// <summary>
        /// The elements are packed without their ids, matching GetArray_ProtocolBase.
        /// </summary>
        public void PackArray(ProtocolBase[] values)
        {
            PackU16((ushort)values.Length);
            for (int i = 0; i < values.Length; i++)
            {
                ProtocolBase value = values[i];
                // Writes the same bytes as PackProtocolBase(value, false), so each element leaves
                // its id out.
                PackProtocolBase(value, false);
            }
        }

        #region Pack C# style method
        /// <summary>
        /// Aliases named after C# type names or bit widths; each writes exactly the same bytes as
        /// the typed method it calls.
        /// </summary>
        public void Pack_boolean(bool value)
        {
            PackBool(value);
        }

        public void Pack_byte(byte value)
        {
            // One byte, like PackU8 itself.
            PackU8(value);
        }

        public void Pack_ushort(ushort value)
        {
            PackU16(value);
        }

        public void Pack_uint16(ushort value)
        {
            PackU16(value);
        }

        public void Pack_uint(uint value)
        {
            PackU32(value);
        }

        public void Pack_uint32(uint value)
        {
            PackU32(value);
        }

        public void Pack_ulong(ulong value)
        {
            PackU64(value);
        }

        public void Pack_uint64(ulong value)
        {
            PackU64(value);
        }

        public void Pack_sbyte(sbyte value)
        {
            PackS8(value);
        }

        public void Pack_short(short value)
        {
            PackS16(value);
        }

        public void Pack_int16(short value)
        {
            PackS16(value);
        }

        public void Pack_int(int value)
        {
            PackS32(value);
        }

        public void Pack_int32(int value)
        {
            PackS32(value);
        }

        public void Pack_long(long value)
        {
            PackS64(value);
        }

        public void Pack_int64(long value)
        {
            PackS64(value);
        }

        public void Pack_float(float value)
        {
            PackFloat(value);
        }

        public void Pack_single(float value)
        {
            PackFloat(value);
        }

        public void Pack_double(double value)
        {
            PackDouble(value);
        }

        public void Pack_string(string value)
        {
            // Takes the same 2-byte-prefixed UTF-8 path as PackString.
            PackString(value);
        }
        #endregion
    }
}
