/*
 * Reply carrying one nested M2C_SelfData. Packing writes the optional ID, the base content and
 * then the nested message with the flag false. Unpacking reads them back with the same flag and
 * stores the reader position in UnpackedIndex.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// M2C_ExploreResume
    /// </summary>
    public class M2C_ExploreResume : ProtocolBase
    {
        public M2C_ExploreResume()
        {
            ID = ProtocolID.M2C_ExploreResume;
        }

        /// <summary>
        /// 自己的基本数据
        /// </summary>
        public M2C_SelfData SelfData;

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
            // SelfData has no initializer, so it is null until the caller, UnpackMembers or
            // DefaultParse assigns it.
            packer.PackProtocolBase(SelfData, false);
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
            SelfData = Unpacker.GetProtocolBase<M2C_SelfData>(false);
        }

        public override string DefaultToString()
        {
            string s = base.DefaultToString();
            if (s != string.Empty) s = "{" + s + "},";
            // When SelfData is null the concatenation yields "{},", since null joins as empty
            // text.
            s += "{" + SelfData + "},";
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
            // SelfData is an out argument, so it is reassigned whatever the parse result.
            if (!ParseProtocol<M2C_SelfData>(ref p, out SelfData))
            {
                return false;
            }
            return true;
        }
    }
}
