/*
 * Carries the fields of C2M_GuildContribution plus an invite code and a player id. The wire and
 * text order is pInvitecode, lGuild, cType, login_id, which is not the declaration order.
 * PackMembers and UnpackMembers keep that order for binary data, and DefaultToString and
 * DefaultParse keep it for text.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2A_GuildContribution : ProtocolBase
    {
        public M2A_GuildContribution()
        {
            ID = ProtocolID.M2A_GuildContribution;
        }

        /// <summary>
        /// Declared first but packed second, after pInvitecode.
        /// </summary>
        public long lGuild;

        /// <summary>
        /// Starts as an empty string; it is the first member on the wire after the base.
        /// </summary>
        public string pInvitecode = string.Empty;

        /// <summary>
        /// 0：签到捐献，
        /// 1： 汇报战斗力
        /// </summary>
        public byte cType;

        /// <summary>
        /// 玩家id
        /// </summary>
        public long login_id;

        /// <summary>
        /// The ID header is optional. The unpacking side must use the same flag, or the string
        /// length is read from the wrong bytes.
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
        /// The invite code comes first here, unlike C2M_GuildContribution, where cType leads.
        /// UnpackMembers, DefaultToString and DefaultParse must follow this same order.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            packer.Pack_string(this.pInvitecode);

            packer.Pack_int64(this.lGuild);


            packer.Pack_byte(this.cType);


            packer.Pack_int64(this.login_id);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
            {
                this.ID = (ProtocolID)unpacker.GetU32();
            }

            this.UnpackMembers(ref unpacker);
            // Stores the position after login_id as the end of this message.
            this.UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            this.pInvitecode = Unpacker.Get_string();

            this.lGuild = Unpacker.Get_int64();


            this.cType = Unpacker.Get_byte();


            this.login_id = Unpacker.Get_int64();
        }

        /// <summary>
        /// Example with an empty base, pInvitecode abc, lGuild 16, cType 1 and login_id 10: the
        /// result is abc,10,1,a,.
        /// </summary>
        public override string DefaultToString()
        {
            string str = base.DefaultToString();


            if (str != string.Empty)
            {
                str = "{" + str + "},";
            }


            str += this.pInvitecode + ",";


            str += this.lGuild.ToString("x") + ",";

            str += this.cType.ToString("x") + ",";
            str += this.login_id.ToString("x") + ",";

            return str;
        }

        /// <summary>
        /// Parses in the same order as the text. An empty p returns true with no field changed, and
        /// any failing step returns false.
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


            // The invite code is read first because DefaultToString writes it first.
            if (!ProtocolBase.ParseString(ref p, ref this.pInvitecode))
            {
                return false;
            }


            if (!ProtocolBase.ParseLong(ref p, ref this.lGuild))
            {
                return false;
            }



            if (!ProtocolBase.ParseByte(ref p, ref this.cType))
            {
                return false;
            }



            if (!ProtocolBase.ParseLong(ref p, ref this.login_id))
            {
                return false;
            }

            return true;
        }

    }
}
