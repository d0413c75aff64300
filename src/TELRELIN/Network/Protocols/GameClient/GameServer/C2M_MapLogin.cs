/*
 * Defines the client-to-map-server login message, carrying a 64-bit login id and a nested
 * C2A_NotifyToken. Packing and unpacking both handle the base members first, then login_id, then
 * the token, so the two sides must keep that order. DefaultToString and DefaultParse give a text
 * form: an optional braced base section, then the id, then the braced token.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class C2M_MapLogin : ProtocolBase
    {
        public long login_id;
        public C2A_NotifyToken notify_token;

        public C2M_MapLogin()
        {
            ID = ProtocolID.C2M_MapLogin;
        }

        /// <summary>
        /// With packID true, the ID goes first as a u32; DefaultUnpack must get the same flag, or
        /// the ID is read as member data.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker Packer = new BinaryPacker();
            if (packID) Packer.PackU32((uint)ID);

            PackMembers(ref Packer);

            Data = Packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(login_id);
            // The token is packed with false and read back with false in UnpackMembers; the two
            // flags must match.
            packer.PackProtocolBase(notify_token, false);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();

            UnpackMembers(ref Unpacker);

            // UnpackedIndex records where reading stopped in UnpackData.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            login_id = Unpacker.Get_int64();
            notify_token = Unpacker.GetProtocolBase<C2A_NotifyToken>(false);
        }

        public override string DefaultToString()
        {
            string  str = base.DefaultToString();
            if (str != string.Empty)
                str = "{" + str + "},";
            // Example: an empty base string and login_id 255 start the text with "ff,", and a null
            // token adds "{},".
            str += login_id.ToString("x") + ",";
            str += "{" + notify_token + "},";
            return str;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty)
                return true;

            // When the text opens with a brace, the base section is parsed and p moves past the
            // first "},"; if the base parse fails, p is left unchanged.
            if (p[0] == '{')
            {
                string s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    int i = s.IndexOf("},");
                    if (i >= 0)
                        p = s.Substring(i + 2);
                }
            }

            if (!ParseLong(ref p, ref login_id))
                return false;
            if (!ParseProtocol<C2A_NotifyToken>(ref p, out notify_token))
                return false;

            return true;
        }
    }
}
