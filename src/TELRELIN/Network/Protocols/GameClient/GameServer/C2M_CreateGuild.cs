/*
 * Holds the create flag, guild id, guild name, introduction and picture number. DefaultPack and
 * PackMembers write them to binary, DefaultUnpack and UnpackMembers read them back, and
 * DefaultToString and DefaultParse give a comma-separated text form. All four paths use the
 * declaration order of the fields.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class C2M_CreateGuild : ProtocolBase
    {
        public C2M_CreateGuild()
        {
            ID = ProtocolID.C2M_CreateGuild;
        }

        public bool bIsCreate;

        public long lGuildID;

        public string pGuildName = string.Empty;

        public string pGuildIntroduction = string.Empty;

        public uint uGuildPic;

        /// <summary>
        /// Prefixes the 32-bit ID only when packID is true, then stores the packed buffer in Data.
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
        /// Both strings have variable encoded length, so the position of uGuildPic depends on
        /// pGuildName and pGuildIntroduction. Unpacking must read these fields in exactly this
        /// order.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            packer.Pack_boolean(this.bIsCreate);

            packer.Pack_int64(this.lGuildID);

            packer.Pack_string(this.pGuildName);

            packer.Pack_string(this.pGuildIntroduction);

            packer.Pack_uint32(this.uGuildPic);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
            {
                this.ID = (ProtocolID)unpacker.GetU32();
            }

            this.UnpackMembers(ref unpacker);
            // Keeps the final read position so the caller knows how many bytes this message used.
            this.UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            this.bIsCreate = Unpacker.Get_boolean();

            this.lGuildID = Unpacker.Get_int64();

            this.pGuildName = Unpacker.Get_string();

            this.pGuildIntroduction = Unpacker.Get_string();

            this.uGuildPic = Unpacker.Get_uint32();
        }


        /// <summary>
        /// Example with an empty base, bIsCreate false, lGuildID 300, name Abc, an empty
        /// introduction and uGuildPic 5: the result is 0,12c,Abc,,5, since numbers are lowercase
        /// hex.
        /// </summary>
        public override string DefaultToString()
        {
            string str = base.DefaultToString();


            if (str != string.Empty)
            {
                str = "{" + str + "},";
            }



            str += this.bIsCreate ? "1," : "0,";


            str += this.lGuildID.ToString("x") + ",";

            // The name and introduction are appended as they are, with no escaping, so any comma
            // inside them appears unchanged in the text.
            str += this.pGuildName + ",";

            str += this.pGuildIntroduction + ",";

            str += this.uGuildPic.ToString("x") + ",";

            return str;
        }

        /// <summary>
        /// Consumes p field by field in the DefaultToString order. An empty p returns true with
        /// nothing changed. If a brace-wrapped base part fails to parse, p keeps that prefix for
        /// the field parsers.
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


            if (!ProtocolBase.ParseLong(ref p, ref this.lGuildID))
            {
                return false;
            }


            if (!ProtocolBase.ParseString(ref p, ref this.pGuildName))
            {
                return false;
            }


            if (!ProtocolBase.ParseString(ref p, ref this.pGuildIntroduction))
            {
                return false;
            }


            // ParseUInt matches the unsigned hex that DefaultToString writes for uGuildPic.
            if (!ProtocolBase.ParseUInt(ref p, ref this.uGuildPic))
            {
                return false;
            }

            return true;
        }

    }
}
