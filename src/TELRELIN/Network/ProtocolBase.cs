/*
 * Base type for messages that have a binary form and a text form, plus static helpers for the text
 * form. Pack and Unpack pass through virtual overloads to Default* hooks that are empty in this
 * class, so a plain instance packs and unpacks nothing. ArrayToString writes integers as hex,
 * floats and doubles in invariant decimal, arrays as '[a,b,]' and nested messages as '{...},',
 * with every element followed by a comma. The Parse helpers read that text back by consuming a
 * string passed by ref from its front, so they must be called in the same field order the text was
 * written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;


namespace TELRELIN.Network
{
    ///<summary>通讯协议基类，协议之间必须有相同的ID</summary>
    public class ProtocolBase
    {
        /// <summary>数据</summary>
        public byte[] Data;

        /// <summary>协议ID</summary>
        public ProtocolID ID { get; set; }

        /// <summary>序列化起始位置</summary>
        public int UnpackedIndex { get; set; }

        ///<summary>从缓冲区获取协议ID</summary>
        public static ProtocolID UnpackProtocolID(byte[] UnpackData)
        {
            // A new unpacker is built on each call, and the value from one GetU32 is cast straight
            // to ProtocolID. The cast yields a ProtocolID even for numbers that match no named
            // member. Being static, this can read the ID before an object of the right subclass
            // has been created.
            var tmpUnpacker = new BinaryUnpacker(UnpackData);
            return (ProtocolID)tmpUnpacker.GetU32();
        }

        ///<summary>打包内容到缓冲区</summary>
        public void Pack()
        {
            // The parameterless Pack and Unpack both fix the flag to true, so they always include
            // the ID; leaving it out needs the bool overloads.
            Pack(true);
        }
        /// <summary>
        /// Only forwards to DefaultPack, which is empty here, so packing does nothing unless a
        /// subclass overrides one of the two.
        /// </summary>
        public virtual void Pack(bool packID)
        {
            DefaultPack(packID);
        }
        public virtual void DefaultPack(bool packID)
        {
        }

        /// <summary>打包按成员变量顺序添加到序列化包后面，可被逻辑自定义{} </summary>
        public virtual void PackMembers(ref BinaryPacker packer)
        { }

        ///<summary>缓冲区解包内容</summary>
        public void Unpack(byte[] UnpackData)
        {
            Unpack(UnpackData, true);
        }
        /// <summary>
        /// A bool second argument selects this overload. A uint, or a non-negative int constant
        /// such as 0, converts to uint and selects the offset overload instead, whose body is empty
        /// in this class.
        /// </summary>
        public virtual void Unpack(byte[] UnpackData, bool unpackID)
        {
            DefaultUnpack(UnpackData, unpackID);
        }
        /// <summary>
        /// Empty in this class, so Unpack on a plain ProtocolBase leaves Data, ID and UnpackedIndex
        /// as they were.
        /// </summary>
        public virtual void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
        }

        /// <summary>解包按成员变量顺序从序列化包获取，可被逻辑自定义{} </summary>
        public virtual void UnpackMembers(ref BinaryUnpacker unpacker)
        {

        }

        // <summary>缓冲区部分解包内容</summary>
        public virtual void Unpack(byte[] UnpackData, uint offset)
        {
        }

        /// <summary>
        /// ArrayToString(ProtocolBase[]) places this text between braces. Because the base
        /// DefaultToString returns an empty string, a plain instance shows up there as "{}".
        /// </summary>
        public override string ToString()
        {
            return DefaultToString();
        }
        public virtual string DefaultToString()
        {
            return string.Empty;
        }

        /// <summary>
        /// p is taken by value, so the caller's string is not advanced; DefaultParse consumes only
        /// this local copy.
        /// </summary>
        public virtual bool Parse(string p)
        {
            return DefaultParse(ref p);
        }
        /// <summary>
        /// Returns false here. As a result, Parse on a plain ProtocolBase always fails, and
        /// ParseProtocol fails on any input that starts with '{'.
        /// </summary>
        public virtual bool DefaultParse(ref string p)
        {
            return false;
        }

        ///<summary>格式化输出字符串</summary>
        public static string ArrayToString(byte[] values)
        {
            // values must not be null, because its Length is read here to cover the whole array.
            return ArrayToString(values, 0, values.Length);
        }
        /// <summary>
        /// Each byte is written in lowercase hex without padding and followed by a comma, so {10,
        /// 255} gives "[a,ff,]" and an empty array gives "[]". The element readers in ParseArray
        /// require this trailing comma after every element.
        /// </summary>
        public static string ArrayToString(byte[] values, int start, int count)
        {
            var result = "[";
            // The loop stops at the end of the array as well as after count items, so a count that
            // is too large is clipped. A negative start makes values[i] throw.
            for (int i = start; i < values.Length && i < start + count; ++i)
                result = result + values[i].ToString("x") + ",";
            return result + "]";
        }
        public static string ArrayToString(ushort[] values)
        {
            return ArrayToString(values, 0, values.Length);
        }
        /// <summary>
        /// Same format as the byte version; for example, (ushort)4096 prints as "1000".
        /// </summary>
        public static string ArrayToString(ushort[] values, int start, int count)
        {
            var result = "[";
            for (int i = start; i < values.Length && i < start + count; ++i)
                result = result + values[i].ToString("x") + ",";
            return result + "]";
        }
        public static string ArrayToString(uint[] values)
        {
            return ArrayToString(values, 0, values.Length);
        }
        public static string ArrayToString(uint[] values, int start, int count)
        {
            var result = "[";
            for (int i = start; i < values.Length && i < start + count; ++i)
                result = result + values[i].ToString("x") + ",";
            return result + "]";
        }
        public static string ArrayToString(ulong[] values)
        {
            return ArrayToString(values, 0, values.Length);
        }
        public static string ArrayToString(ulong[] values, int start, int count)
        {
            var result = "[";
            for (int i = start; i < values.Length && i < start + count; ++i)
                result = result + values[i].ToString("x") + ",";
            return result + "]";
        }
        public static string ArrayToString(sbyte[] values)
        {
            return ArrayToString(values, 0, values.Length);
        }
        /// <summary>
        /// Negative values print as their two's-complement bits at the type's own width. (sbyte)-1
        /// gives "ff", which ParseArray for sbyte reads as 255 and casts back to -1.
        /// </summary>
        public static string ArrayToString(sbyte[] values, int start, int count)
        {
            var result = "[";
            for (int i = start; i < values.Length && i < start + count; ++i)
                result = result + values[i].ToString("x") + ",";
            return result + "]";
        }
        public static string ArrayToString(short[] values)
        {
            return ArrayToString(values, 0, values.Length);
        }
        /// <summary>
        /// (short)-1 prints as "ffff". ParseArray for short reads this as 65535 in a long, and the
        /// cast to short restores -1.
        /// </summary>
        public static string ArrayToString(short[] values, int start, int count)
        {
            var result = "[";
            for (int i = start; i < values.Length && i < start + count; ++i)
                result = result + values[i].ToString("x") + ",";
            return result + "]";
        }
        public static string ArrayToString(int[] values)
        {
            return ArrayToString(values, 0, values.Length);
        }
        /// <summary>
        /// (int)-1 prints as "ffffffff", which ParseInt and ParseArray for int read as 4294967295
        /// and cast back to -1.
        /// </summary>
        public static string ArrayToString(int[] values, int start, int count)
        {
            var result = "[";
            for (int i = start; i < values.Length && i < start + count; ++i)
                result = result + values[i].ToString("x") + ",";
            return result + "]";
        }
        public static string ArrayToString(long[] values)
        {
            return ArrayToString(values, 0, values.Length);
        }
        /// <summary>
        /// (long)-1 prints as sixteen f's. long.TryParse with HexNumber reads a full sixteen-digit
        /// value as two's complement, so ParseLong gets -1 back without needing a cast.
        /// </summary>
        public static string ArrayToString(long[] values, int start, int count)
        {
            var result = "[";
            for (int i = start; i < values.Length && i < start + count; ++i)
                result = result + values[i].ToString("x") + ",";
            return result + "]";
        }
        public static string ArrayToString(float[] values)
        {
            return ArrayToString(values, 0, values.Length);
        }
        public static string ArrayToString(float[] values, int start, int count)
        {
            // Floats are printed in decimal with the invariant culture, so the decimal separator
            // is always a point and never splits the value.
            var result = "[";
            // Unlike the integer overloads, floats are written in decimal, so 1.5f gives "1.5,".
            // This matches ParseFloat, not the hex readers.
            for (int i = start; i < values.Length && i < start + count; ++i)
                result = result + values[i].ToString(CultureInfo.InvariantCulture) + ",";
            return result + "]";
        }
        public static string ArrayToString(double[] values)
        {
            return ArrayToString(values, 0, values.Length);
        }
        /// <summary>
        /// Written in decimal like the float version, so it round-trips through ParseDouble.
        /// </summary>
        public static string ArrayToString(double[] values, int start, int count)
        {
            var result = "[";
            for (int i = start; i < values.Length && i < start + count; ++i)
                result = result + values[i].ToString(CultureInfo.InvariantCulture) + ",";
            return result + "]";
        }
        public static string ArrayToString(string[] values)
        {
            return ArrayToString(values, 0, values.Length);
        }
        /// <summary>
        /// Strings are written raw, without quotes or escapes. ParseString ends each element at the
        /// next comma, so only elements that contain no ',' read back as one item.
        /// </summary>
        public static string ArrayToString(string[] values, int start, int count)
        {
            var result = "[";
            for (int i = start; i < values.Length && i < start + count; ++i)
                result = result + values[i] + ",";
            return result + "]";
        }
        public static string ArrayToString(ProtocolBase[] values)
        {
            return ArrayToString(values, 0, values.Length);
        }
        /// <summary>
        /// Each element becomes '{' + its ToString() + '},', as in "[{x},{y},]". ParseProtocol
        /// searches for the '},' pair to step past an element.
        /// </summary>
        public static string ArrayToString(ProtocolBase[] values, int start, int count)
        {
            var result = "[";
            for (int i = start; i < values.Length && i < start + count; ++i)
                result = result + "{" + values[i].ToString() + "},";
            return result + "]";
        }

        /// <summary>
        /// Reads one hex token that ends at the next comma. Any nonzero value gives true, so "1,"
        /// and "ff," both give true, while "0," gives false.
        /// </summary>
        protected static bool ParseBool(ref string p, ref bool value)
        {
            // All the scalar readers share this check. An empty string or a leading '}' means the
            // enclosing object has no more fields, so the reader returns true and leaves both
            // value and p unchanged, which keeps the field at its current value.
            if (p == string.Empty || p[0] == '}')
                return true;
            var ind = p.IndexOf(',');
            // A missing comma (-1) or an empty token (0) is a failure, and p is left as it was.
            if (ind < 1)
                return false;

            long tl = 0;
            // HexNumber accepts hex digits with surrounding blanks, but no sign and no 0x prefix.
            // On failure, value keeps its prior content because the result goes to tl first.
            if (!long.TryParse(p.Substring(0, ind), NumberStyles.HexNumber, null, out tl))
                return false;

            value = (tl != 0) ? true : false;
            // Consumes the token and its comma, so the next reader starts at the following field:
            // "1a,ff,}" leaves "ff,}".
            p = p.Substring(ind + 1);

            return true;
        }
        /// <summary>
        /// Unlike the number readers, an empty token is allowed here, because only ind &lt; 0
        /// fails. So ",rest" yields an empty string and leaves "rest".
        /// </summary>
        protected static bool ParseString(ref string p, ref string value)
        {
            if (p == string.Empty || p[0] == '}')
                return true;
            var ind = p.IndexOf(',');
            if (ind < 0)
                return false;

            value = p.Substring(0, ind);
            p = p.Substring(ind + 1);

            return true;
        }
        /// <summary>
        /// Reads decimal text, not hex. The parse writes straight into value through the out
        /// argument, so a token that is not a number sets value to 0 while p stays where it was.
        /// The integer readers behave differently, because they parse into a temporary first.
        /// </summary>
        protected static bool ParseFloat(ref string p, ref float value)
        {
            if (p == string.Empty || p[0] == '}')
                return true;
            var ind = p.IndexOf(',');
            if (ind < 1)
                return false;

            // This parses with the invariant culture, mirroring the output in ArrayToString.
            if (!float.TryParse(p.Substring(0, ind), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value))
                return false;

            p = p.Substring(ind + 1);

            return true;
        }
        /// <summary>
        /// Same as ParseFloat at double precision, including value being set to 0 when the token is
        /// not a number.
        /// </summary>
        protected static bool ParseDouble(ref string p, ref double value)
        {
            if (p == string.Empty || p[0] == '}')
                return true;
            var ind = p.IndexOf(',');
            if (ind < 1)
                return false;

            if (!double.TryParse(p.Substring(0, ind), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value))
                return false;

            p = p.Substring(ind + 1);

            return true;
        }
        /// <summary>
        /// The long is narrowed by a cast that, in the default unchecked context, keeps only the
        /// low 8 bits. So "1ff," parses to 511 and stores 255.
        /// </summary>
        protected static bool ParseByte(ref string p, ref byte value)
        {
            if (p == string.Empty || p[0] == '}')
                return true;
            var ind = p.IndexOf(',');
            if (ind < 1)
                return false;

            long tl = 0;
            if (!long.TryParse(p.Substring(0, ind), NumberStyles.HexNumber, null, out tl))
                return false;

            value = (byte)tl;
            p = p.Substring(ind + 1);

            return true;
        }
        /// <summary>
        /// "ff," parses to 255 and is stored as -1.
        /// </summary>
        protected static bool ParseSByte(ref string p, ref sbyte value)
        {
            if (p == string.Empty || p[0] == '}')
                return true;
            var ind = p.IndexOf(',');
            if (ind < 1)
                return false;

            long tl = 0;
            if (!long.TryParse(p.Substring(0, ind), NumberStyles.HexNumber, null, out tl))
                return false;

            value = (sbyte)tl;
            p = p.Substring(ind + 1);

            return true;
        }
        /// <summary>
        /// "ffff," parses to 65535, the largest ushort.
        /// </summary>
        protected static bool ParseUShort(ref string p, ref ushort value)
        {
            if (p == string.Empty || p[0] == '}')
                return true;
            var ind = p.IndexOf(',');
            if (ind < 1)
                return false;

            long tl = 0;
            if (!long.TryParse(p.Substring(0, ind), NumberStyles.HexNumber, null, out tl))
                return false;

            value = (ushort)tl;
            p = p.Substring(ind + 1);

            return true;
        }
        /// <summary>
        /// "8000," parses to 32768 and is stored as -32768.
        /// </summary>
        protected static bool ParseShort(ref string p, ref short value)
        {
            if (p == string.Empty || p[0] == '}')
                return true;
            var ind = p.IndexOf(',');
            if (ind < 1)
                return false;

            long tl = 0;
            if (!long.TryParse(p.Substring(0, ind), NumberStyles.HexNumber, null, out tl))
                return false;

            value = (short)tl;
            p = p.Substring(ind + 1);

            return true;
        }
        /// <summary>
        /// "ffffffff," fits in the long as 4294967295, which is exactly uint.MaxValue.
        /// </summary>
        protected static bool ParseUInt(ref string p, ref uint value)
        {
            if (p == string.Empty || p[0] == '}')
                return true;
            var ind = p.IndexOf(',');
            if (ind < 1)
                return false;

            long tl = 0;
            if (!long.TryParse(p.Substring(0, ind), NumberStyles.HexNumber, null, out tl))
                return false;

            value = (uint)tl;
            p = p.Substring(ind + 1);

            return true;
        }
        /// <summary>
        /// "ffffffff," parses to 4294967295, and the cast turns it into -1, which matches what
        /// ArrayToString writes for -1.
        /// </summary>
        protected static bool ParseInt(ref string p, ref int value)
        {
            if (p == string.Empty || p[0] == '}')
                return true;
            var ind = p.IndexOf(',');
            if (ind < 1)
                return false;

            long tl = 0;
            if (!long.TryParse(p.Substring(0, ind), NumberStyles.HexNumber, null, out tl))
                return false;

            value = (int)tl;
            p = p.Substring(ind + 1);

            return true;
        }
        /// <summary>
        /// Parses straight into a ulong, so sixteen f's give 18446744073709551615 without passing
        /// through a signed value.
        /// </summary>
        protected static bool ParseULong(ref string p, ref ulong value)
        {
            if (p == string.Empty || p[0] == '}')
                return true;
            var ind = p.IndexOf(',');
            if (ind < 1)
                return false;

            ulong tl = 0;
            if (!ulong.TryParse(p.Substring(0, ind), NumberStyles.HexNumber, null, out tl))
                return false;

            value = (ulong)tl;
            p = p.Substring(ind + 1);

            return true;
        }
        /// <summary>
        /// Parses directly into value, so a bad token sets it to 0. This is also the element reader
        /// for the bool, byte, sbyte, short, ushort, int, uint and long arrays, which cast its
        /// result down.
        /// </summary>
        protected static bool ParseLong(ref string p, ref long value)
        {
            if (p == string.Empty || p[0] == '}')
                return true;
            var ind = p.IndexOf(',');
            if (ind < 1)
                return false;

            if (!long.TryParse(p.Substring(0, ind), NumberStyles.HexNumber, null, out value))
                return false;

            p = p.Substring(ind + 1);

            return true;
        }
        /// <summary>
        /// Reads one nested message in the '{fields},' form that ArrayToString(ProtocolBase[])
        /// writes. value is always a new T, even when nothing is read or parsing fails, so callers
        /// never receive null.
        /// </summary>
        public static bool ParseProtocol<T>(ref string p, out T value)
                        where T : ProtocolBase, new()
        {
            value = new T();
            // Empty input or a leading '}' counts as an absent field, so the default-constructed T
            // is kept and true is returned.
            if (p == string.Empty || p[0] == '}')
                return true;
            if (p[0] != '{')
                return false;
            p = p.Substring(1);//skip '{'

            // The subclass's DefaultParse consumes that object's fields from p. If it returns
            // false, the whole parse fails with p already partly consumed.
            if (!value.DefaultParse(ref p))
                return false;

            // Skips past the first "}," found after the fields, which is this object's closer only
            // if DefaultParse consumed everything inside it. If there is none, as at the very end
            // of the input, p is left unchanged and true is still returned.
            var ind = p.IndexOf("},");
            if (ind >= 0)
                p = p.Substring(ind + 2);

            return true;
        }

        /// <summary>
        /// Reads "[t1,t2,]", where each token is hex and any nonzero value gives true. All
        /// ParseArray overloads follow this pattern: values starts as an empty array, so it is
        /// never null, and it is only replaced once the loop finishes.
        /// </summary>
        public static bool ParseArray(ref string p, out bool[] values)
        {
            values = new bool[0];
            // A missing field, meaning empty input or a leading '}', yields an empty array and
            // success.
            if (p == string.Empty || p[0] == '}')
                return true;
            if (p[0] != '[')
                return false;

            var list = new List<bool>();
            p = p.Substring(1);//skip '['
            // The loop ends at ']' or at the end of input, so "[1,0," with no closing bracket is
            // still accepted as {true, false}.
            while (p != string.Empty && p[0] != ']')
            {
                long temp = 0;
                // A '}' before the ']' means the enclosing object closed inside the array, which
                // is rejected. Checking here also matters because the scalar reader would return
                // true on '}' without consuming anything, and this loop would then never advance.
                if (p[0] == '}')
                    return false;
                // Every element needs its trailing comma. "[1],x" fails because the token up to
                // the comma is "1]", which is not hex.
                if (!ParseLong(ref p, ref temp))
                    return false;
                list.Add((temp != 0) ? true : false);
            }
            // If the loop returns false partway through, execution never reaches this line, so
            // values stays empty while p has already been partly consumed.
            values = list.ToArray();

            // Drops the ']' and then one ',', so p starts at the next field; for example,
            // "[a,ff,],rest" leaves "rest".
            if (p != string.Empty && p[0] == ']')
                p = p.Substring(1);//skip ']'
            if (p != string.Empty && p[0] == ',')
                p = p.Substring(1);//skip ','

            return true;
        }
        /// <summary>
        /// Works on a copy of the string, so the caller's p is not advanced. Useful when a string
        /// holds nothing but the array.
        /// </summary>
        public static bool ParseArray(string p, out bool[] values)
        {
            return ParseArray(ref p, out values);
        }

        /// <summary>
        /// Elements are read with ParseString, so empty elements are allowed: "[,x,]" gives {"",
        /// "x"}.
        /// </summary>
        public static bool ParseArray(ref string p, out string[] values)
        {
            values = new string[0];
            if (p == string.Empty || p[0] == '}')
                return true;
            if (p[0] != '[')
                return false;

            var list = new List<string>();
            p = p.Substring(1);//skip '['
            while (p != string.Empty && p[0] != ']')
            {
                string temp = string.Empty;
                if (p[0] == '}')
                    return false;
                if (!ParseString(ref p, ref temp))
                    return false;
                list.Add(temp);
            }
            values = list.ToArray();

            if (p != string.Empty && p[0] == ']')
                p = p.Substring(1);//skip ']'
            if (p != string.Empty && p[0] == ',')
                p = p.Substring(1);//skip ','

            return true;
        }
        public static bool ParseArray(string p, out string[] values)
        {
            return ParseArray(ref p, out values);
        }

        /// <summary>
        /// Elements are decimal, read via ParseFloat, so "[1.5,-2,]" gives {1.5f, -2f}.
        /// </summary>
        public static bool ParseArray(ref string p, out float[] values)
        {
            values = new float[0];
            if (p == string.Empty || p[0] == '}')
                return true;
            if (p[0] != '[')
                return false;

            var list = new List<float>();
            p = p.Substring(1);//skip '['
            while (p != string.Empty && p[0] != ']')
            {
                float temp = 0.0f;
                if (p[0] == '}')
                    return false;
                if (!ParseFloat(ref p, ref temp))
                    return false;
                list.Add(temp);
            }
            values = list.ToArray();

            if (p != string.Empty && p[0] == ']')
                p = p.Substring(1);//skip ']'
            if (p != string.Empty && p[0] == ',')
                p = p.Substring(1);//skip ','

            return true;
        }
        public static bool ParseArray(string p, out float[] values)
        {
            return ParseArray(ref p, out values);
        }

        public static bool ParseArray(ref string p, out double[] values)
        {
            values = new double[0];
            if (p == string.Empty || p[0] == '}')
                return true;
            if (p[0] != '[')
                return false;

            var list = new List<double>();
            p = p.Substring(1);//skip '['
            while (p != string.Empty && p[0] != ']')
            {
                double temp = 0.0;
                if (p[0] == '}')
                    return false;
                if (!ParseDouble(ref p, ref temp))
                    return false;
                list.Add(temp);
            }
            values = list.ToArray();

            if (p != string.Empty && p[0] == ']')
                p = p.Substring(1);//skip ']'
            if (p != string.Empty && p[0] == ',')
                p = p.Substring(1);//skip ','

            return true;
        }
        public static bool ParseArray(string p, out double[] values)
        {
            return ParseArray(ref p, out values);
        }

        /// <summary>
        /// Each element goes through ParseLong and is then cast down, so "[1ff,]" gives {255}.
        /// </summary>
        public static bool ParseArray(ref string p, out byte[] values)
        {
            values = new byte[0];
            if (p == string.Empty || p[0] == '}')
                return true;
            if (p[0] != '[')
                return false;

            var list = new List<byte>();
            p = p.Substring(1);//skip '['
            while (p != string.Empty && p[0] != ']')
            {
                long temp = 0;
                if (p[0] == '}')
                    return false;
                if (!ParseLong(ref p, ref temp))
                    return false;
                list.Add((byte)temp);
            }
            values = list.ToArray();

            if (p != string.Empty && p[0] == ']')
                p = p.Substring(1);//skip ']'
            if (p != string.Empty && p[0] == ',')
                p = p.Substring(1);//skip ','

            return true;
        }
        public static bool ParseArray(string p, out byte[] values)
        {
            return ParseArray(ref p, out values);
        }
        /// <summary>
        /// The "ff" that ArrayToString writes for -1 is read as 255 and cast back to -1.
        /// </summary>
        public static bool ParseArray(ref string p, out sbyte[] values)
        {
            values = new sbyte[0];
            if (p == string.Empty || p[0] == '}')
                return true;
            if (p[0] != '[')
                return false;

            var list = new List<sbyte>();
            p = p.Substring(1);//skip '['
            while (p != string.Empty && p[0] != ']')
            {
                long temp = 0;
                if (p[0] == '}')
                    return false;
                if (!ParseLong(ref p, ref temp))
                    return false;
                list.Add((sbyte)temp);
            }
            values = list.ToArray();

            if (p != string.Empty && p[0] == ']')
                p = p.Substring(1);//skip ']'
            if (p != string.Empty && p[0] == ',')
                p = p.Substring(1);//skip ','

            return true;
        }
        public static bool ParseArray(string p, out sbyte[] values)
        {
            return ParseArray(ref p, out values);
        }

        public static bool ParseArray(ref string p, out ushort[] values)
        {
            values = new ushort[0];
            if (p == string.Empty || p[0] == '}')
                return true;
            if (p[0] != '[')
                return false;

            var list = new List<ushort>();
            p = p.Substring(1);//skip '['
            while (p != string.Empty && p[0] != ']')
            {
                long temp = 0;
                if (p[0] == '}')
                    return false;
                if (!ParseLong(ref p, ref temp))
                    return false;
                list.Add((ushort)temp);
            }
            values = list.ToArray();

            if (p != string.Empty && p[0] == ']')
                p = p.Substring(1);//skip ']'
            if (p != string.Empty && p[0] == ',')
                p = p.Substring(1);//skip ','

            return true;
        }
        public static bool ParseArray(string p, out ushort[] values)
        {
            return ParseArray(ref p, out values);
        }
        public static bool ParseArray(ref string p, out short[] values)
        {
            values = new short[0];
            if (p == string.Empty || p[0] == '}')
                return true;
            if (p[0] != '[')
                return false;

            var list = new List<short>();
            p = p.Substring(1);//skip '['
            while (p != string.Empty && p[0] != ']')
            {
                long temp = 0;
                if (p[0] == '}')
                    return false;
                if (!ParseLong(ref p, ref temp))
                    return false;
                list.Add((short)temp);
            }
            values = list.ToArray();

            if (p != string.Empty && p[0] == ']')
                p = p.Substring(1);//skip ']'
            if (p != string.Empty && p[0] == ',')
                p = p.Substring(1);//skip ','

            return true;
        }
        public static bool ParseArray(string p, out short[] values)
        {
            return ParseArray(ref p, out values);
        }

        public static bool ParseArray(ref string p, out uint[] values)
        {
            values = new uint[0];
            if (p == string.Empty || p[0] == '}')
                return true;
            if (p[0] != '[')
                return false;

            var list = new List<uint>();
            p = p.Substring(1);//skip '['
            while (p != string.Empty && p[0] != ']')
            {
                long temp = 0;
                if (p[0] == '}')
                    return false;
                if (!ParseLong(ref p, ref temp))
                    return false;
                list.Add((uint)temp);
            }
            values = list.ToArray();

            if (p != string.Empty && p[0] == ']')
                p = p.Substring(1);//skip ']'
            if (p != string.Empty && p[0] == ',')
                p = p.Substring(1);//skip ','

            return true;
        }
        public static bool ParseArray(string p, out uint[] values)
        {
            return ParseArray(ref p, out values);
        }

        /// <summary>
        /// "[ffffffff,10,]" gives {-1, 16}, because each long is cast to int.
        /// </summary>
        public static bool ParseArray(ref string p, out int[] values)
        {
            values = new int[0];
            if (p == string.Empty || p[0] == '}')
                return true;
            if (p[0] != '[')
                return false;

            var list = new List<int>();
            p = p.Substring(1);//skip '['
            while (p != string.Empty && p[0] != ']')
            {
                long temp = 0;
                if (p[0] == '}')
                    return false;
                if (!ParseLong(ref p, ref temp))
                    return false;
                list.Add((int)temp);
            }
            values = list.ToArray();

            if (p != string.Empty && p[0] == ']')
                p = p.Substring(1);//skip ']'
            if (p != string.Empty && p[0] == ',')
                p = p.Substring(1);//skip ','

            return true;
        }
        public static bool ParseArray(string p, out int[] values)
        {
            return ParseArray(ref p, out values);
        }

        /// <summary>
        /// Each element is read with ParseULong directly into a ulong, with no cast.
        /// </summary>
        public static bool ParseArray(ref string p, out ulong[] values)
        {
            values = new ulong[0];
            if (p == string.Empty || p[0] == '}')
                return true;
            if (p[0] != '[')
                return false;

            var list = new List<ulong>();
            p = p.Substring(1);//skip '['
            while (p != string.Empty && p[0] != ']')
            {
                ulong temp = 0;
                if (p[0] == '}')
                    return false;
                if (!ParseULong(ref p, ref temp))
                    return false;
                list.Add(temp);
            }
            values = list.ToArray();

            if (p != string.Empty && p[0] == ']')
                p = p.Substring(1);//skip ']'
            if (p != string.Empty && p[0] == ',')
                p = p.Substring(1);//skip ','

            return true;
        }
        public static bool ParseArray(string p, out ulong[] values)
        {
            return ParseArray(ref p, out values);
        }

        /// <summary>
        /// Elements are kept exactly as ParseLong returns them, with no narrowing cast.
        /// </summary>
        public static bool ParseArray(ref string p, out long[] values)
        {
            values = new long[0];
            if (p == string.Empty || p[0] == '}')
                return true;
            if (p[0] != '[')
                return false;

            var list = new List<long>();
            p = p.Substring(1);//skip '['
            while (p != string.Empty && p[0] != ']')
            {
                long temp = 0;
                if (p[0] == '}')
                    return false;
                if (!ParseLong(ref p, ref temp))
                    return false;
                list.Add(temp);
            }
            values = list.ToArray();

            if (p != string.Empty && p[0] == ']')
                p = p.Substring(1);//skip ']'
            if (p != string.Empty && p[0] == ',')
                p = p.Substring(1);//skip ','

            return true;
        }
        public static bool ParseArray(string p, out long[] values)
        {
            return ParseArray(ref p, out values);
        }

        /// <summary>
        /// Reads "[{...},{...},]" by calling ParseProtocol once per element. The loop depends on
        /// ParseProtocol having moved p past each "},", so the next pass sees '{' or ']'; an
        /// element that does not start with '{' makes the whole array fail.
        /// </summary>
        public static bool ParseArray<T>(ref string p, out T[] values)
                        where T : ProtocolBase, new()
        {
            values = new T[0];
            if (p == string.Empty || p[0] == '}')
                return true;
            if (p[0] != '[')
                return false;

            var list = new List<T>();
            p = p.Substring(1);//skip '['
            while (p != string.Empty && p[0] != ']')
            {
                T temp;
                if (p[0] == '}')
                    return false;
                if (!ParseProtocol<T>(ref p, out temp))
                    return false;
                list.Add(temp);
            }
            values = list.ToArray();

            if (p != string.Empty && p[0] == ']')
                p = p.Substring(1);//skip ']'
            if (p != string.Empty && p[0] == ',')
                p = p.Substring(1);//skip ','

            return true;
        }
        public static bool ParseArray<T>(string p, out T[] values)
                        where T : ProtocolBase, new()
        {
            return ParseArray<T>(ref p, out values);
        }
    }
}
