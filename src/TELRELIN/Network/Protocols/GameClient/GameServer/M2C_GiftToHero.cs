/*
 * Carries the server's reply to a gift: the hero template id, the gift id and the hero's new
 * feeling value. PackMembers and UnpackMembers use the order hero (32-bit), gift (64-bit),
 * newfeeling (32-bit) after the base members. DefaultToString writes the same three values in hex
 * with trailing commas. DefaultParse reads them back in that order and stops at the first failure.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_GiftToHero : ProtocolBase
    {
        public uint hero;                            //交谈武将模版id
        public long gift;                            //礼物id
        public uint newfeeling;                       //最新武将印象
        public M2C_GiftToHero()
        {
            ID = ProtocolID.M2C_GiftToHero;
        }

        /// <summary>
        /// Writes the optional 32-bit ID first, then the members, and stores the bytes in Data.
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
            // The widths are 4, 8 and 4 bytes in this order, and UnpackMembers must read them the
            // same way.
            packer.Pack_uint32(hero);
            packer.Pack_int64(gift);
            packer.Pack_uint32(newfeeling);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            var Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)Unpacker.GetU32();
            }
            UnpackMembers(ref Unpacker);
            // UnpackedIndex records where the unpacker stopped.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            hero = Unpacker.Get_uint32();
            gift = Unpacker.Get_int64();
            newfeeling = Unpacker.Get_uint32();
        }

        public override string DefaultToString()
        {
            string buff = base.DefaultToString();
            if (buff != string.Empty) { buff = "{" + buff + "},"; }
            // All three are hex, so hero 10, gift 255 and feeling 100 give "a,ff,64,".
            buff += hero.ToString("x") + ",";
            buff += gift.ToString("x") + ",";
            buff += newfeeling.ToString("x") + ",";
            return buff;
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty input is accepted and leaves all three fields unchanged.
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
            // Reads hero, gift and newfeeling in turn, and returns false on the first failure.
            if (!ParseUInt(ref p, ref hero))
            {
                return false;
            }
            if (!ParseLong(ref p, ref gift))
            {
                return false;
            }
            if (!ParseUInt(ref p, ref newfeeling))
            {
                return false;
            }
            return true;
        }

    }
}
