/*
 * Carries the same guild fields as C2M_CreateGuild, with login_id at the front. After them comes a
 * second group: pMasterInviteCode, pMasterName, uMasterPic, cMasterLevel and lLoginTime. The same
 * eleven-field order is used by PackMembers and UnpackMembers for binary data, and by
 * DefaultToString and DefaultParse for the comma-separated text. DefaultPack and DefaultUnpack
 * wrap the binary path with an optional ID header and record the read position.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2A_CreateGuild : ProtocolBase
    {
        public M2A_CreateGuild()
        {
            ID = ProtocolID.M2A_CreateGuild;
        }

        /// <summary>
        /// 玩家id
        /// </summary>
        public long login_id = 0;



        public bool bIsCreate = false;



        public long lGuildID = 0;

        public string pGuildName = string.Empty;

        public string pGuildIntroduction = string.Empty;

        public uint uGuildPic = 0;




        /// <summary>
        /// This and the next three fields follow uGuildPic on the wire, in the order they are
        /// declared here.
        /// </summary>
        public string pMasterInviteCode = string.Empty;

        public string pMasterName = string.Empty;

        public uint uMasterPic;

        /// <summary>
        /// One byte on the wire, so only levels 0 to 255 can be carried.
        /// </summary>
        public byte cMasterLevel;



        /// <summary>
        /// Packed as a 64-bit integer and printed in hex; this class gives it no unit or meaning.
        /// </summary>
        public long lLoginTime = 0;

        /// <summary>
        /// Writes the ID first only when packID is true, so DefaultUnpack must be called with the
        /// matching unpackID.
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
        /// Order is base, login_id, bIsCreate, lGuildID, pGuildName, pGuildIntroduction, uGuildPic,
        /// pMasterInviteCode, pMasterName, uMasterPic, cMasterLevel, lLoginTime. Four of these are
        /// variable-length strings, so every later field is found only by reading the earlier ones
        /// first.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            packer.Pack_int64(this.login_id);

            packer.Pack_boolean(this.bIsCreate);

            packer.Pack_int64(this.lGuildID);

            packer.Pack_string(this.pGuildName);

            packer.Pack_string(this.pGuildIntroduction);

            packer.Pack_uint32(this.uGuildPic);

            packer.Pack_string(this.pMasterInviteCode);

            packer.Pack_string(this.pMasterName);

            packer.Pack_uint32(this.uMasterPic);

            packer.Pack_byte(this.cMasterLevel);

            packer.Pack_int64(this.lLoginTime);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
            {
                this.ID = (ProtocolID)unpacker.GetU32();
            }

            this.UnpackMembers(ref unpacker);
            // Keeps how far the unpacker got, which marks the end of this message in the buffer.
            this.UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            this.login_id = Unpacker.Get_int64();

            this.bIsCreate = Unpacker.Get_boolean();

            this.lGuildID = Unpacker.Get_int64();

            this.pGuildName = Unpacker.Get_string();

            this.pGuildIntroduction = Unpacker.Get_string();

            this.uGuildPic = Unpacker.Get_uint32();


            this.pMasterInviteCode = Unpacker.Get_string();

            this.pMasterName = Unpacker.Get_string();

            this.uMasterPic = Unpacker.Get_uint32();

            this.cMasterLevel = Unpacker.Get_byte();

            this.lLoginTime = Unpacker.Get_int64();
        }

        /// <summary>
        /// Numbers are written in lowercase hex, booleans as 1 or 0, and strings as they are, each
        /// followed by a comma. Example with an empty base, login_id 1, bIsCreate true, lGuildID 2,
        /// names A and B, an empty introduction, uGuildPic 3, an empty invite code, uMasterPic 4,
        /// cMasterLevel 10 and lLoginTime 0: the result is 1,1,2,A,,3,,B,4,a,0,.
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


            str += this.lGuildID.ToString("x") + ",";

            str += this.pGuildName + ",";

            str += this.pGuildIntroduction + ",";

            str += this.uGuildPic.ToString("x") + ",";


            str += this.pMasterInviteCode + ",";

            str += this.pMasterName + ",";

            str += this.uMasterPic.ToString("x") + ",";

            str += this.cMasterLevel.ToString("x") + ",";

            str += this.lLoginTime.ToString("x") + ",";

            return str;
        }

        /// <summary>
        /// Reads fields in the DefaultToString order. An empty p returns true without touching any
        /// field. A failure part-way returns false, with the fields before it already replaced.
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


            if (!ProtocolBase.ParseUInt(ref p, ref this.uGuildPic))
            {
                return false;
            }


            // The invite code and master name are read as strings between commas, like the guild
            // name above.
            if (!ProtocolBase.ParseString(ref p, ref this.pMasterInviteCode))
            {
                return false;
            }

            if (!ProtocolBase.ParseString(ref p, ref this.pMasterName))
            {
                return false;
            }


            if (!ProtocolBase.ParseUInt(ref p, ref this.uMasterPic))
            {
                return false;
            }


            if (!ProtocolBase.ParseByte(ref p, ref this.cMasterLevel))
            {
                return false;
            }


            if (!ProtocolBase.ParseLong(ref p, ref this.lLoginTime))
            {
                return false;
            }

            return true;
        }

    }
}
