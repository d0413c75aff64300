/*
 * Defines the map server's reply to a map login, which carries a single success flag. Binary
 * packing writes the optional u32 ID, then the base members, then the flag, and unpacking reads
 * them back in the same order. The text form is an optional braced base section followed by the
 * flag as 1 or 0.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_MapLogin : ProtocolBase
    {
        public bool is_succeeded;

        public M2C_MapLogin()
        {
            ID = ProtocolID.M2C_MapLogin;
        }

        /// <summary>
        /// With packID true, the ID goes first as a u32; DefaultUnpack must get the same flag, or
        /// the ID is read as the base members or the flag.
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
            packer.Pack_boolean(is_succeeded);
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
            is_succeeded = Unpacker.Get_boolean();
        }

        public override string DefaultToString()
        {
            string str = base.DefaultToString();
            if (str != string.Empty)
                str = "{" + str + "},";
            // Example: with an empty base string, a success reply prints "1," and a failure prints
            // "0,".
            str += is_succeeded ? "1," : "0,";
            return str;
        }

        public override bool DefaultParse(ref string p)
        {
            // An empty string returns true and leaves is_succeeded unchanged.
            if (p == string.Empty)
                return true;

            // A leading brace means a base section: it is parsed and p moves past the first "},",
            // but a failed base parse leaves p unchanged.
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

            if (!ParseBool(ref p, ref is_succeeded))
                return false;

            return true;
        }
    }
}
