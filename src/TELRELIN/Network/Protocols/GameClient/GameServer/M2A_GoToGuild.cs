/*
 * Carries the fields of C2M_GoToGuild, with login_id added at the front and pInviteCode after
 * GuildName. PackMembers and UnpackMembers keep that order in binary, and DefaultToString and
 * DefaultParse keep it in comma-separated text. DefaultPack and DefaultUnpack add or read an
 * optional ID header.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2A_GoToGuild : ProtocolBase
    {
        public M2A_GoToGuild()
        {
            ID = ProtocolID.M2A_GoToGuild;
        }

        /// <summary>
        /// 玩家id
        /// </summary>
        public long login_id;

        /// <summary>
        /// 0：默认拉取限制等级及以上的，
        /// 1： 按名称搜索
        /// 2， 拉去所有等级的公会(暂时不可用)
        /// </summary>
        public byte cGuildGetType = 2;

        /// <summary>
        /// Starts as an empty string and is sent whatever cGuildGetType holds.
        /// </summary>
        public string GuildName = string.Empty;

        /// <summary>
        /// An extra string compared with C2M_GoToGuild, placed between GuildName and bHaveGuild on
        /// the wire.
        /// </summary>
        public string pInviteCode = string.Empty;

        /// <summary>
        /// 0：没有 //1，有
        /// </summary>
        public bool bHaveGuild;


        /// <summary>
        /// Data holds the members, preceded by the 32-bit ID only when packID is true.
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
        /// Order is base, login_id, cGuildGetType, GuildName, pInviteCode, bHaveGuild. Two
        /// variable-length strings come before the flag, so the flag can only be found by reading
        /// both strings.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            packer.Pack_int64(this.login_id);

            packer.Pack_byte(this.cGuildGetType);

            packer.Pack_string(this.GuildName);

            packer.Pack_string(this.pInviteCode);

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
            // The saved position tells the caller where this message ends in UnpackData.
            this.UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            this.login_id = Unpacker.Get_int64();

            this.cGuildGetType = Unpacker.Get_byte();

            this.GuildName = Unpacker.Get_string();

            this.pInviteCode = Unpacker.Get_string();

            this.bHaveGuild = Unpacker.Get_boolean();
        }

        /// <summary>
        /// Example with an empty base, login_id 255, cGuildGetType 0, GuildName g, an empty
        /// pInviteCode and bHaveGuild false: the result is ff,0,g,,0,.
        /// </summary>
        public override string DefaultToString()
        {
            string str = base.DefaultToString();


            if (str != string.Empty)
            {
                str = "{" + str + "},";
            }
            
            
            str += this.login_id.ToString("x") + ",";
            
            str += this.cGuildGetType.ToString("x") + ",";
            str += this.GuildName + ",";
            str += this.pInviteCode + ",";
            str += this.bHaveGuild ? "1," : "0,";

            return str;
        }

        /// <summary>
        /// An empty p returns true and keeps the defaults, with cGuildGetType at 2. Otherwise each
        /// field is consumed in order, and the first failed step returns false.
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


            if (!ProtocolBase.ParseByte(ref p, ref this.cGuildGetType))
            {
                return false;
            }


            if (!ProtocolBase.ParseString(ref p, ref this.GuildName))
            {
                return false;
            }

            // pInviteCode sits between the two strings and the flag in the text, just as it does
            // in the binary order.
            if (!ProtocolBase.ParseString(ref p, ref this.pInviteCode))
            {
                return false;
            }

            if (!ProtocolBase.ParseBool(ref p, ref this.bHaveGuild))
            {
                return false;
            }


            return true;
        }

    }
}
