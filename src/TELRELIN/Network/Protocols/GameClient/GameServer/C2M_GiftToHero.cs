/*
 * Carries a client request that gives a gift to a hero: a 32-bit hero template id and a 64-bit
 * gift id. PackMembers and UnpackMembers handle the base members first, then hero, then gift, and
 * the two sides must keep that order. DefaultToString writes both values in hex with trailing
 * commas. DefaultParse reads them back in the same order.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class C2M_GiftToHero : ProtocolBase
    {
        public uint hero;                            //交谈武将模版id
        public long gift;                            //礼物id
        public C2M_GiftToHero()
        {
            ID = ProtocolID.C2M_GiftToHero;
        }

        /// <summary>
        /// Builds the byte form: the optional 32-bit ID, then the members, stored in Data.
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

        /// <summary>
        /// hero is 4 bytes and gift is 8, so swapping the order would misread both on the other
        /// side.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_uint32(hero);
            packer.Pack_int64(gift);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            var Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)Unpacker.GetU32();
            }
            UnpackMembers(ref Unpacker);
            // The unpacker's final index is saved as UnpackedIndex once every member has been
            // read.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            hero = Unpacker.Get_uint32();
            gift = Unpacker.Get_int64();
        }

        public override string DefaultToString()
        {
            string buff = base.DefaultToString();
            if (buff != string.Empty) { buff = "{" + buff + "},"; }
            // Both ids are in hex, so hero 1000 and gift 255 give "3e8,ff,".
            buff += hero.ToString("x") + ",";
            buff += gift.ToString("x") + ",";
            return buff;
        }

        public override bool DefaultParse(ref string p)
        {
            // An empty string returns true and keeps the current field values.
            if (p == string.Empty) { return true; }

            // Braced base-class text is parsed first, then p moves past the first "}," it
            // contains.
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
            // Reads hero and then gift, and returns false at the first one that fails.
            if (!ParseUInt(ref p, ref hero))
            {
                return false;
            }
            if (!ParseLong(ref p, ref gift))
            {
                return false;
            }
            return true;
        }

    }
}
