/*
 * Holds one award record: an unsigned ID and a 64-bit finish time. The binary form is the optional
 * ID, the base content, uAwardID and then lFinishTime, read back in the same order. The text form
 * lists both fields in hex after any braced base text. lFinishTime is packed as stored, with no
 * time conversion.
 */
using System;

using UnityEngine;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// M2C_DB_AWARD_DATA
    /// </summary>
    public class M2C_DB_AWARD_DATA : ProtocolBase
    {
        public M2C_DB_AWARD_DATA()
        {
            ID = ProtocolID.M2C_DB_AWARD_DATA;
        }

        public uint uAwardID;
        public long lFinishTime;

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
            packer.Pack_uint32(uAwardID);
            // Written as a signed 64-bit value; UnpackMembers reads it with Get_int64 right after
            // the 32-bit uAwardID.
            packer.Pack_int64(lFinishTime);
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
            uAwardID = Unpacker.Get_uint32();
            lFinishTime = Unpacker.Get_int64();
        }

        public override string DefaultToString()
        {
            string s = base.DefaultToString();
            if (s != string.Empty) s = "{" + s + "},";
            s += uAwardID.ToString("x") + ",";
            // Example: uAwardID 4096 and lFinishTime 255 print as "1000,ff,".
            s += lFinishTime.ToString("x") + ",";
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
            if (!ParseUInt(ref p, ref uAwardID))
            {
                return false;
            }
            // Reached only if uAwardID parsed, so a bad ID leaves lFinishTime untouched and
            // returns false.
            if (!ParseLong(ref p, ref lFinishTime))
            {
                return false;
            }
            return true;
        }
    }
}
