/*
 * Carries a client request listing 64-bit hero ids to sell. The array is packed and unpacked as
 * one value after the base members, and the text form writes it with ArrayToString followed by a
 * comma. The heros field has no initializer, so it stays null until it is set, unpacked or parsed.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class C2M_SellHeros : ProtocolBase
    {
        public long[] heros;                         //出售武将列表
        public C2M_SellHeros()
        {
            ID = ProtocolID.C2M_SellHeros;
        }

        /// <summary>
        /// Builds the bytes: the optional 32-bit ID first, then the members, stored in Data.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            var packer = new BinaryPacker();
            if (packID)
            {
                packer.PackU32((uint)ID);
            }
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // The list is written as one array value and read back by GetArray_int64.
            packer.PackArray(heros);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            var Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)Unpacker.GetU32();
            }
            UnpackMembers(ref Unpacker);
            // Saves how far the unpacker read into UnpackedIndex.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            heros = Unpacker.GetArray_int64();
        }

        public override string DefaultToString()
        {
            string buff = base.DefaultToString();
            if (buff != string.Empty) { buff = "{" + buff + "},"; }
            // The whole list becomes one text entry followed by a single comma.
            buff += ArrayToString(heros) + ",";
            return buff;
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty text returns true and leaves heros as it was.
            if (p == string.Empty) { return true; }

            // Braced base text is parsed first, then p moves past the first "}," it contains.
            if (p[0] == '{')
            {
                string subStr = p.Substring(1);
                if (base.DefaultParse(ref subStr))
                {
                    int pos = subStr.IndexOf("},");
                    if (pos >= 0)
                    {
                        p = subStr.Substring(pos + 2);
                    }
                }
            }
            // heros is an out argument, so this call assigns it whether or not parsing succeeds.
            if (!ParseArray(ref p, out heros))
            {
                return false;
            }
            return true;
        }

    }
}
