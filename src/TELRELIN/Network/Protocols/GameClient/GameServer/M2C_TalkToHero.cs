/*
 * Carries the server's reply after talking to a hero: the hero template id and the new feeling
 * value, both 32-bit. They follow the base members in the order hero, newfeeling in both packing
 * and unpacking. The text form writes both in hex with trailing commas, and DefaultParse reads
 * them back in the same order.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_TalkToHero : ProtocolBase
    {
        public uint hero;                            //交谈武将模版id
        public uint newfeeling;                       //最新武将印象
        public M2C_TalkToHero()
        {
            ID = ProtocolID.M2C_TalkToHero;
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
            // Both fields are 4 bytes wide, so swapping them would not change the size and would
            // go unnoticed; the order has to match UnpackMembers.
            packer.Pack_uint32(hero);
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
            // UnpackedIndex records where reading stopped.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            hero = Unpacker.Get_uint32();
            newfeeling = Unpacker.Get_uint32();
        }

        public override string DefaultToString()
        {
            string buff = base.DefaultToString();
            if (buff != string.Empty) { buff = "{" + buff + "},"; }
            // Hero 10 with feeling 100 gives "a,64,".
            buff += hero.ToString("x") + ",";
            buff += newfeeling.ToString("x") + ",";
            return buff;
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty text succeeds and keeps both fields.
            if (p == string.Empty) { return true; }

            // Braced base text is parsed first, then p moves past the first "}," found.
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
            // Reads hero, then newfeeling, and returns false at the first failure.
            if (!ParseUInt(ref p, ref hero))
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
