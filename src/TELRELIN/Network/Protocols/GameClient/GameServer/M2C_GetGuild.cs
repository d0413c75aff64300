/*
 * Wraps a single guild record. PackMembers and UnpackMembers move it as a nested protocol after
 * the base members, and DefaultToString and DefaultParse give its text form in braces.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_GetGuild : ProtocolBase
    {
        public M2C_GetGuild()
        {
            ID = ProtocolID.M2C_GetGuild;
        }

        /// <summary>
        /// Replaced by the unpacker or parser rather than filled in place.
        /// </summary>
        public M2C_DB_GUILD_DATA Guild= new M2C_DB_GUILD_DATA();

        /// <summary>
        /// The ID header is written only when packID is true.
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
        /// The only member after the base is the nested record, whose packed length depends on that
        /// record's own fields.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            
            packer.PackProtocolBase(this.Guild);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
            {
                this.ID = (ProtocolID)unpacker.GetU32();
            }

            this.UnpackMembers(ref unpacker);
            // The final read position shows how many bytes of UnpackData the record used.
            this.UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            
            this.Guild = Unpacker.GetProtocolBase<M2C_DB_GUILD_DATA>();
        }


        /// <summary>
        /// With an empty base the result is the guild text inside braces, followed by a comma.
        /// </summary>
        public override string DefaultToString()
        {
            string str = base.DefaultToString();


            if (str != string.Empty)
            {
                str = "{" + str + "},";
            }

            str = str + "{" + Guild.ToString() + "}," ; 

            return str;
        }

        /// <summary>
        /// An empty p returns true and keeps the existing Guild; otherwise the braced record is
        /// parsed after any base part.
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

            // Guild is an out argument, so it is reassigned even when parsing fails.
            if (!ProtocolBase.ParseProtocol<M2C_DB_GUILD_DATA>(ref p, out this.Guild))
            {
                return false;
            }

            return true;
        }

    }
}
