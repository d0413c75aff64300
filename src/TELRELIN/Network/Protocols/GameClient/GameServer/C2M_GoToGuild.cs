/*
 * Holds a fetch type byte, a guild name and a has-guild flag. These are packed and unpacked in
 * that order through PackMembers and UnpackMembers, wrapped by DefaultPack and DefaultUnpack with
 * an optional ID header. DefaultToString and DefaultParse give the matching text form.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class C2M_GoToGuild : ProtocolBase
    {
        public C2M_GoToGuild()
        {
            ID = ProtocolID.C2M_GoToGuild;
        }

        /// <summary>
        /// 0：默认拉取限制等级及以上的，
        /// 1： 按名称搜索
        /// 2， 拉去所有等级的公会(暂时不可用)
        /// </summary>
        public byte cGuildGetType = 2;

        /// <summary>
        /// Packed and parsed in every message whatever cGuildGetType holds, and starts as an empty
        /// string.
        /// </summary>
        public string GuildName = string.Empty;

        /// <summary>
        /// 0：没有 //1，有
        /// </summary>
        public bool bHaveGuild;

        /// <summary>
        /// The ID header is written only when packID is true; DefaultUnpack needs the same choice
        /// to line up the fields.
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
        /// Wire order is base, cGuildGetType as one byte, GuildName, then bHaveGuild. UnpackMembers
        /// reads in this exact order.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            packer.Pack_byte(this.cGuildGetType);

            packer.Pack_string(this.GuildName);

            packer.Pack_boolean(this.bHaveGuild);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
            {
                this.ID = (ProtocolID)unpacker.GetU32();
            }

            this.UnpackMembers(ref unpacker);
            // The final read position marks where this message's bytes end in UnpackData.
            this.UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            this.cGuildGetType = Unpacker.Get_byte();

            this.GuildName = Unpacker.Get_string();

            this.bHaveGuild = Unpacker.Get_boolean();
        }


        /// <summary>
        /// Example with an empty base, cGuildGetType 1, GuildName x and bHaveGuild true: the result
        /// is 1,x,1,.
        /// </summary>
        public override string DefaultToString()
        {
            string str = base.DefaultToString();


            if (str != string.Empty)
            {
                str = "{" + str + "},";
            }

            str += this.cGuildGetType.ToString("x") + ",";
            str += this.GuildName + ",";
            str += this.bHaveGuild ? "1," : "0,";

            return str;
        }

        /// <summary>
        /// An empty p returns true and leaves the defaults, including cGuildGetType 2. Otherwise
        /// fields are consumed in the text order, and the first failure returns false.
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


            if (!ProtocolBase.ParseByte(ref p, ref this.cGuildGetType))
            {
                return false;
            }


            if (!ProtocolBase.ParseString(ref p, ref this.GuildName))
            {
                return false;
            }

            // The flag comes back from the 1 or 0 written by DefaultToString.
            if (!ProtocolBase.ParseBool(ref p, ref this.bHaveGuild))
            {
                return false;
            }


            return true;
        }

    }
}
