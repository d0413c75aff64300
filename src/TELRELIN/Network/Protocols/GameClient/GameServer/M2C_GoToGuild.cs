/*
 * Carries a list of guild records, a fetch type byte and a total count. PackMembers and
 * UnpackMembers move them in that order, and DefaultToString and DefaultParse repeat the order in
 * text. DefaultPack and DefaultUnpack add or read an optional ID header. The layout matches
 * A2M_GoToGuild without its leading login_id.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_GoToGuild : ProtocolBase
    {
        public M2C_GoToGuild()
        {
            ID = ProtocolID.M2C_GoToGuild;
        }

        /// <summary>
        /// 总的公会个数
        /// </summary>
        public int nGuildNumber;

        /// <summary>
        /// 公会列表
        /// </summary>
        public M2C_DB_GUILD_DATA[] Guilds = new M2C_DB_GUILD_DATA[0];

        /// <summary>
        /// 0：默认拉取限制等级及以上的，
        /// 1： 按名称搜索
        /// 2， 拉去所有等级的公会(暂时不可用)
        /// </summary>
        public byte cGuildGetType = 2;

        /// <summary>
        /// Data holds the members alone, or the members after the 32-bit ID when packID is true.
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
        /// Order is base, Guilds, cGuildGetType, nGuildNumber. nGuildNumber is declared first but
        /// packed last, and the other three methods follow this wire order.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            packer.PackArray(this.Guilds);

            packer.Pack_byte(this.cGuildGetType);

            // Sent independently of the array, so the total does not have to equal Guilds.Length.
            packer.Pack_int32(this.nGuildNumber);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
            {
                this.ID = (ProtocolID)unpacker.GetU32();
            }

            this.UnpackMembers(ref unpacker);
            // Records where unpacking stopped, which is the end of this message in the buffer.
            this.UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            // Replaces the default empty array with the records read from the buffer.
            this.Guilds = Unpacker.GetArray_ProtocolBase<M2C_DB_GUILD_DATA>();

            this.cGuildGetType = Unpacker.Get_byte();

            this.nGuildNumber = Unpacker.Get_int32();
        }

        /// <summary>
        /// Example with an empty base, cGuildGetType 2 and nGuildNumber 255: the array text and a
        /// comma come first, then 2,ff,.
        /// </summary>
        public override string DefaultToString()
        {
            string str = base.DefaultToString();


            if (str != string.Empty)
            {
                str = "{" + str + "},";
            }


            str += ProtocolBase.ArrayToString(this.Guilds) + ",";



            str += this.cGuildGetType.ToString("x") + ",";

            str += this.nGuildNumber.ToString("x") + ",";

            return str;
        }

        /// <summary>
        /// An empty p returns true and leaves the defaults, with an empty array and cGuildGetType
        /// 2. Otherwise fields are read in order, and the first failure returns false.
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


            // Guilds is an out argument, so ParseArray replaces it even when it returns false.
            if (!ProtocolBase.ParseArray(ref p, out this.Guilds))
            {
                return false;
            }

            if (!ProtocolBase.ParseByte(ref p, ref this.cGuildGetType))
            {
                return false;
            }



            if (!ProtocolBase.ParseInt(ref p, ref this.nGuildNumber))
            {
                return false;
            }

            return true;
        }

    }
}
