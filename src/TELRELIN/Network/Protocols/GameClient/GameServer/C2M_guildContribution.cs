/*
 * Holds a type byte and a guild id. PackMembers writes them in that order, UnpackMembers reads
 * them back, and DefaultToString and DefaultParse mirror that order in text. DefaultPack and
 * DefaultUnpack add or read an optional 32-bit protocol ID before the members.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class C2M_GuildContribution : ProtocolBase
    {
        public C2M_GuildContribution()
        {
            ID = ProtocolID.C2M_GuildContribution;
        }

        /// <summary>
        /// 0：签到捐献，
        /// 1： 汇报战斗力
        /// </summary>
        public byte cType;

        /// <summary>
        /// 公会id
        /// </summary>
        public long lGuild;

        /// <summary>
        /// Data holds the members alone, or the members after the ID when packID is true.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID)
            {
                packer.PackU32((uint)ID);
            }

            this.PackMembers(ref packer);

            this.Data = packer.GetBuffer();
        }


        /// <summary>
        /// After the base members come one byte for cType, then lGuild as a 64-bit integer.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            packer.Pack_byte(this.cType);

            packer.Pack_int64(this.lGuild);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
            {
                this.ID = (ProtocolID)unpacker.GetU32();
            }

            this.UnpackMembers(ref unpacker);
            // Saves the position after lGuild, so the caller can see how many bytes were consumed.
            this.UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            this.cType = Unpacker.Get_byte();

            this.lGuild = Unpacker.Get_int64();
        }


        /// <summary>
        /// Example with an empty base, cType 0 and lGuild 255: the result is 0,ff,.
        /// </summary>
        public override string DefaultToString()
        {
            string str = base.DefaultToString();


            if (str != string.Empty)
            {
                str = "{" + str + "},";
            }


            str += this.cType.ToString("x") + ",";


            str += this.lGuild.ToString("x") + ",";

            return str;
        }

        /// <summary>
        /// An empty p returns true and changes nothing. A brace at the start is treated as the base
        /// part and skipped once it parses and a }, marker follows it.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty)
            {
                return true;
            }

            if (p[0] == '{')
            {
                string subP = p.Substring(1);

                if (base.DefaultParse(ref subP))
                {
                    int end = subP.IndexOf("},");

                    if (end >= 0)
                    {
                        p = subP.Substring(end + 2);
                    }
                }
            }


            // cType is read back from hex into a byte, so only values 0 to 255 fit.
            if (!ProtocolBase.ParseByte(ref p, ref this.cType))
            {
                return false;
            }


            if (!ProtocolBase.ParseLong(ref p, ref this.lGuild))
            {
                return false;
            }

            return true;
        }

    }
}
