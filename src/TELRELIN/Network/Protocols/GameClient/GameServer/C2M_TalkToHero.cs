/*
 * Carries a client request to talk to a hero, given by a 32-bit template id. The id follows the
 * base members in both packing and unpacking. The text form writes it in hex with a trailing
 * comma, and DefaultParse reads it back from that form.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class C2M_TalkToHero : ProtocolBase
    {
        public uint hero;                            //交谈武将模版id
        public C2M_TalkToHero()
        {
            ID = ProtocolID.C2M_TalkToHero;
        }

        /// <summary>
        /// The optional 32-bit ID comes first, then the members, and the bytes are stored in Data.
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
            // A single 32-bit field follows the base members.
            packer.Pack_uint32(hero);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            var Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)Unpacker.GetU32();
            }
            UnpackMembers(ref Unpacker);
            // Saves the unpacker's final index after the hero id is read.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            hero = Unpacker.Get_uint32();
        }

        public override string DefaultToString()
        {
            string buff = base.DefaultToString();
            if (buff != string.Empty) { buff = "{" + buff + "},"; }
            // Hero template 4096 is written as "1000,".
            buff += hero.ToString("x") + ",";
            return buff;
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty text succeeds and leaves hero unchanged.
            if (p == string.Empty) { return true; }

            // Braced base text is parsed first, and p continues after the first "}," found.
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
            // Returns false if the hex hero id cannot be read.
            if (!ParseUInt(ref p, ref hero))
            {
                return false;
            }
            return true;
        }

    }
}
