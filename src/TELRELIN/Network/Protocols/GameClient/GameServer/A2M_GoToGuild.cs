/*
 * Carries a list of guild records tagged with a player id: login_id, the Guilds array, the fetch
 * type byte and a total count. Binary packing runs through DefaultPack and PackMembers, and
 * unpacking through DefaultUnpack and UnpackMembers. DefaultToString and DefaultParse give a text
 * form in the same order. The layout matches M2C_GoToGuild with login_id in front.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class A2M_GoToGuild : ProtocolBase
    {
        public A2M_GoToGuild()
        {
            ID = ProtocolID.A2M_GoToGuild;
        }

        /// <summary>
        /// 玩家id
        /// </summary>
        public long login_id;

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
        /// The optional ID header comes first. Data then holds either the ID followed by the
        /// members, or the members alone.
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
        /// Order is base, login_id, Guilds, cGuildGetType, nGuildNumber. nGuildNumber goes last
        /// even though it is declared before the array, and the other three methods repeat this
        /// order.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            packer.Pack_int64(this.login_id);

            // nGuildNumber is written separately after the array, so nothing in this class ties it
            // to Guilds.Length; a list holding 10 records can carry a total of 40.
            packer.PackArray(this.Guilds);

            packer.Pack_byte(this.cGuildGetType);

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
            // Records how far unpacking reached, so a caller can tell where this message ends
            // within the buffer.
            this.UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            this.login_id = Unpacker.Get_int64();

            // The array read here replaces the empty default, so Guilds reflects only what was
            // unpacked.
            this.Guilds = Unpacker.GetArray_ProtocolBase<M2C_DB_GUILD_DATA>();

            this.cGuildGetType = Unpacker.Get_byte();

            this.nGuildNumber = Unpacker.Get_int32();
        }

        /// <summary>
        /// Example with an empty base, login_id 16, cGuildGetType 2 and nGuildNumber 30: the result
        /// is 10, then the array text and a comma, then 2,1e, with every number in lowercase hex.
        /// </summary>
        public override string DefaultToString()
        {
            string str = base.DefaultToString();


            if (str != string.Empty)
            {
                str = "{" + str + "},";
            }


            str += this.login_id.ToString("x") + ",";

            str += ProtocolBase.ArrayToString(this.Guilds) + ",";



            str += this.cGuildGetType.ToString("x") + ",";

            str += this.nGuildNumber.ToString("x") + ",";

            return str;
        }

        /// <summary>
        /// Mirrors DefaultToString. An empty p succeeds without changing any field, and a failed
        /// step returns false with earlier fields already set.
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


            if (!ProtocolBase.ParseLong(ref p, ref this.login_id))
            {
                return false;
            }

            // Guilds is an out argument, so ParseArray always replaces the array, even on failure.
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
