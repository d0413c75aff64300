/*
 * Holds one draw activity record: an ID, an array of IDs, start and end times as 64-bit integers,
 * and a float rate. Fields are packed after the optional ID and base content in the order uID,
 * Adventurers, lStartTime, lEndTime, fRate. UnpackMembers, DefaultToString and DefaultParse handle
 * them in that same order, so any new field must go at the same position in all four.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// DB_DRAWACTIVITY_DATA
    /// </summary>
    public class DB_DRAWACTIVITY_DATA : ProtocolBase
    {
        public DB_DRAWACTIVITY_DATA()
        {
            ID = ProtocolID.DB_DRAWACTIVITY_DATA;
        }

        /// <summary>
        /// 活动ID
        /// </summary>
        public uint uID;
        /// <summary>
        /// 智灵ID数组
        /// </summary>
        public uint[] Adventurers;
        /// <summary>
        /// 活动起始时间
        /// </summary>
        public long lStartTime;
        /// <summary>
        /// 活动结束时间
        /// </summary>
        public long lEndTime;
        /// <summary>
        /// 活动比例
        /// </summary>
        public float fRate;

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {

            // < packet's bytes
            base.PackMembers(ref packer);
            packer.Pack_uint32(uID);
            // How the array length, and a null array, are written is left to PackArray; the reader
            // gets the array back through GetArray_uint32.
            packer.PackArray(Adventurers);
            packer.Pack_int64(lStartTime);
            packer.Pack_int64(lEndTime);
            // fRate goes out as a 32-bit single-precision float, and Get_single reads it back
            // last.
            packer.Pack_single(fRate);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);

            UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {

            // < packet's bytes
            base.UnpackMembers(ref Unpacker);
            uID = Unpacker.Get_uint32();
            // Adventurers is replaced by a new array from the reader rather than filled in place.
            Adventurers = Unpacker.GetArray_uint32();
            lStartTime = Unpacker.Get_int64();
            lEndTime = Unpacker.Get_int64();
            fRate = Unpacker.Get_single();
        }

        /// <summary>
        /// Integers are written in hex but fRate in decimal with the invariant culture, as
        /// ParseFloat reads it.
        /// </summary>
        public override string DefaultToString()
        {
            string s = base.DefaultToString();
            if (s != string.Empty) s = "{" + s + "},";
            s += uID.ToString("x") + ",";
            s += ArrayToString(Adventurers) + ",";
            // Negative times print as two's-complement hex, so -1 gives "ffffffffffffffff".
            s += lStartTime.ToString("x") + ",";
            s += lEndTime.ToString("x") + ",";
            s += fRate.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (p[0] == '{')
            {
                string s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    int i = s.IndexOf("},");
                    if (i >= 0) p = s.Substring(i + 2);
                }
            }
            if (!ParseUInt(ref p, ref uID))
            {
                return false;
            }
            // Adventurers is an out argument, so it is reassigned even when ParseArray returns
            // false.
            if (!ParseArray(ref p, out Adventurers))
            {
                return false;
            }
            if (!ParseLong(ref p, ref lStartTime))
            {
                return false;
            }
            if (!ParseLong(ref p, ref lEndTime))
            {
                return false;
            }
            // A failure on any field returns false at once. Fields parsed before it are already
            // updated, and fields after it keep their old values.
            if (!ParseFloat(ref p, ref fRate))
            {
                return false;
            }
            return true;
        }
    }
}
