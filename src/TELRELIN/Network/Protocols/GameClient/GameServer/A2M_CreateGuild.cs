/*
 * Carries a guild-creation result tagged with a player id: login_id, the create flag, the guild
 * and member records, two outcome flags and a message. DefaultPack writes an optional protocol ID
 * and then PackMembers into Data. DefaultUnpack reads the fields back in the same order and
 * records where it stopped. DefaultToString and DefaultParse form a matching comma-separated text
 * form. The field order matches M2C_CreateGuild, with login_id added at the front.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class A2M_CreateGuild : ProtocolBase
    {
        public A2M_CreateGuild()
        {
            ID = ProtocolID.A2M_CreateGuild;
        }

        /// <summary>
        /// 玩家id
        /// </summary>
        public long login_id;

        public bool bIsCreate;

        public bool bIsSuccess;

        public bool bIsChangeName;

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
        /// Writes the 32-bit protocol ID only when packID is true. The reader must pass the same
        /// choice as unpackID to DefaultUnpack, or every later field is read shifted by the width
        /// of the ID.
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
        /// Wire order is base members, login_id, bIsCreate, Guild, Member, bIsSuccess,
        /// bIsChangeName, pMsg. This is not the declaration order, and UnpackMembers,
        /// DefaultToString and DefaultParse must keep exactly this sequence.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            packer.Pack_int64(this.login_id);

            packer.Pack_boolean(this.bIsCreate);

            // The nested records sit between the create flag and the outcome flags. Their packed
            // length depends on those types, so the trailing booleans and pMsg can only be found
            // by reading both records in full.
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
            // Keeps the unpacker's position after the last field, including the ID when it was
            // read, so the end of this message inside UnpackData is known.
            this.UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            this.login_id = Unpacker.Get_int64();

            this.bIsCreate = Unpacker.Get_boolean();

            // Assigns whatever object the unpacker returns, replacing the instance made by the
            // field initializer rather than filling it in.
            this.Guild = Unpacker.GetProtocolBase<M2C_DB_GUILD_DATA>();

            this.Member = Unpacker.GetProtocolBase<M2C_DB_GUILDMEMBER_DATA>();


            this.bIsSuccess = Unpacker.Get_boolean();


            this.bIsChangeName = Unpacker.Get_boolean();

            this.pMsg = Unpacker.Get_string();
        }

        /// <summary>
        /// Builds the text form. A non-empty base string is wrapped as {base}, and is followed by
        /// login_id in lowercase hex, booleans as 1 or 0, each nested record in braces, and pMsg as
        /// is, each followed by a comma. Example with an empty base, login_id 26 and bIsCreate
        /// true: the result begins with 1a,1,{.
        /// </summary>
        public override string DefaultToString()
        {
            string str = base.DefaultToString();


            if (str != string.Empty)
            {
                str = "{" + str + "},";
            }


            str += this.login_id.ToString("x") + ",";


            str += this.bIsCreate ? "1," : "0,";


            str += "{" + this.Guild.ToString() + "},";


            str += "{" + this.Member.ToString() + "},";


            str += this.bIsSuccess ? "1," : "0,";


            str += this.bIsChangeName ? "1," : "0,";
            str += this.pMsg + ",";

            return str;
        }

        /// <summary>
        /// Reads fields back in the DefaultToString order, consuming p as it goes. An empty p
        /// returns true and leaves every field unchanged. The first failing step returns false,
        /// with the fields before it already overwritten.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty)
            {
                return true;
            }

            // A leading brace marks the base part. The base parses the text after the brace, and p
            // skips past the first }, only when that parse succeeds and the marker exists;
            // otherwise p is left untouched.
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



            if (!ProtocolBase.ParseBool(ref p, ref this.bIsCreate))
            {
                return false;
            }



            // Guild and Member are out arguments, so they are reassigned by ParseProtocol even
            // when it returns false.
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
