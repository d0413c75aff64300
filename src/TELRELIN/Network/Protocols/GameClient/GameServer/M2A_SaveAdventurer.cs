/*
 * Carries one M2C_DB_ADVENTURER_DATA record as a nested message. Packing writes the optional ID,
 * the base content, and then the nested record. Unpacking, text output and parsing each handle the
 * nested record at that same position.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// M2A_SaveAdventurer
    /// </summary>
    public class M2A_SaveAdventurer : ProtocolBase
    {
        public M2A_SaveAdventurer()
        {
            ID = ProtocolID.M2A_SaveAdventurer;
        }

        /// <summary>
        /// 冒险者信息
        /// </summary>
        public M2C_DB_ADVENTURER_DATA adventurerData;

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
            // The nested record is written with the flag false, and UnpackMembers passes false to
            // GetProtocolBase as well; the two sides must use the same flag or the reader falls
            // out of step.
            packer.PackProtocolBase(adventurerData, false);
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
            adventurerData = Unpacker.GetProtocolBase<M2C_DB_ADVENTURER_DATA>(false);
        }

        public override string DefaultToString()
        {
            string s = base.DefaultToString();
            if (s != string.Empty) s = "{" + s + "},";
            // A null adventurerData prints as "{},", because C# string concatenation treats null
            // as empty text.
            s += "{" + adventurerData + "},";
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
            // Because adventurerData is an out argument, it is reassigned even when parsing fails.
            if (!ParseProtocol<M2C_DB_ADVENTURER_DATA>(ref p, out adventurerData))
            {
                return false;
            }
            return true;
        }
    }
}
