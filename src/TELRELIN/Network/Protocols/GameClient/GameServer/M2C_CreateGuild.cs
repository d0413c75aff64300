/*
 * Carries a guild-creation outcome: the create flag, the guild and member records, success and
 * rename flags, and a message. PackMembers and UnpackMembers move them through the binary packer
 * in one fixed order, and DefaultToString and DefaultParse use the same order for text. The layout
 * equals A2M_CreateGuild without its leading login_id.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_CreateGuild : ProtocolBase
    {
        public M2C_CreateGuild()
        {
            ID = ProtocolID.M2C_CreateGuild;
        }

        /// <summary>
        /// The first member on the wire after the base, ahead of the nested records.
        /// </summary>
        public bool bIsCreate;

        public bool bIsSuccess;

        public bool bIsChangeName;

        /// <summary>
        /// Starts as an empty string and is packed last.
        /// </summary>
        public string pMsg = string.Empty;

        /// <summary>
        /// 公会
        /// </summary>
        public M2C_DB_GUILD_DATA Guild = new M2C_DB_GUILD_DATA();

        /// <summary>
        /// 玩家
        /// </summary>
        public M2C_DB_GUILDMEMBER_DATA Member = new M2C_DB_GUILDMEMBER_DATA();

        
        /// <summary>
        /// The 32-bit ID is written first only when packID is true. Data then receives the whole
        /// buffer.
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
        /// Order is base, bIsCreate, Guild, Member, bIsSuccess, bIsChangeName, pMsg. This does not
        /// follow the declaration order, and the three matching methods must keep it.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            
            packer.Pack_boolean(this.bIsCreate);
            
            // Each nested record packs its own members, so the outcome flags start only after both
            // records are fully written.
            packer.PackProtocolBase(this.Guild);

            packer.PackProtocolBase(this.Member);


            packer.Pack_boolean(this.bIsSuccess);

            packer.Pack_boolean(this.bIsChangeName);

            packer.Pack_string(this.pMsg);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
            {
                this.ID = (ProtocolID)unpacker.GetU32();
            }

            this.UnpackMembers(ref unpacker);
            // The unpacker's final index marks where this message stops within UnpackData.
            this.UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            
            this.bIsCreate = Unpacker.Get_boolean();


            // The returned objects replace the instances created by the field initializers.
            this.Guild = Unpacker.GetProtocolBase<M2C_DB_GUILD_DATA>();

            this.Member = Unpacker.GetProtocolBase<M2C_DB_GUILDMEMBER_DATA>();



            this.bIsSuccess = Unpacker.Get_boolean();


            this.bIsChangeName = Unpacker.Get_boolean();

            this.pMsg = Unpacker.Get_string();
        }


        /// <summary>
        /// Example with an empty base, bIsCreate true, bIsSuccess false, bIsChangeName true and
        /// pMsg ok: the result is 1, then the guild text in braces followed by a comma, then the
        /// member text in braces followed by a comma, then 0,1,ok,.
        /// </summary>
        public override string DefaultToString()
        {
            string str = base.DefaultToString();


            if (str != string.Empty)
            {
                str = "{" + str + "},";
            }

            

            str += this.bIsCreate ? "1," : "0,";



            str += "{" + this.Guild.ToString() + "}," ;


            str += "{" + this.Member.ToString() + "}," ;



            str += this.bIsSuccess ? "1," : "0,";


            str += this.bIsChangeName ? "1," : "0,";
            str += this.pMsg + ",";

            return str;
        }

        /// <summary>
        /// An empty p returns true and keeps the current records and flags. A brace-wrapped base
        /// part is skipped only when it parses and is followed by },.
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

            

            if (!ProtocolBase.ParseBool(ref p, ref this.bIsCreate))
            {
                return false;
            }

            // Guild and Member are out arguments, so ParseProtocol reassigns them even when it
            // fails.
            if (!ProtocolBase.ParseProtocol<M2C_DB_GUILD_DATA>(ref p, out this.Guild))
            {
                return false;
            }

            if (!ProtocolBase.ParseProtocol<M2C_DB_GUILDMEMBER_DATA>(ref p, out this.Member))
            {
                return false;
            }



            if (!ProtocolBase.ParseBool(ref p, ref this.bIsSuccess))
            {
                return false;
            }

           

            if (!ProtocolBase.ParseBool(ref p, ref this.bIsChangeName))
            {
                return false;
            }

        

            if (!ProtocolBase.ParseString(ref p, ref this.pMsg))
            {
                return false;
            }

            return true;
        }

    }
}
