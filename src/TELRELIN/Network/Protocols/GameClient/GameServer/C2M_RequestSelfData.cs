/*
 * Carries a client request that has no fields of its own. Packing writes only the optional
 * protocol ID and the base members, and unpacking reads the same. The text form is just the
 * base-class text in braces, or an empty string when the base writes nothing.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class C2M_RequestSelfData : ProtocolBase
    {
        public C2M_RequestSelfData()
        {
            ID = ProtocolID.C2M_RequestSelfData;
        }

        /// <summary>
        /// With packID true, the message body is the 32-bit protocol ID followed by any base
        /// members.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            var packer = new BinaryPacker();
            if (packID)
            {
                packer.PackU32((uint)ID);
            }
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        /// <summary>
        /// Nothing is added after the base members.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            var Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)Unpacker.GetU32();
            }
            UnpackMembers(ref Unpacker);
            // UnpackedIndex records the reader position after the base members.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        }

        public override string DefaultToString()
        {
            string buff = base.DefaultToString();
            // With no base text, the result is an empty string, because no fields of its own are
            // appended.
            if (buff != string.Empty) { buff = "{" + buff + "},"; }
            return buff;
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty input succeeds immediately.
            if (p == string.Empty) { return true; }

            // Only braced base text can appear; after it is parsed, p moves past the first "},"
            // found.
            if (p[0] == '{')
            {
                string subStr = p.Substring(1);
                if (base.DefaultParse(ref subStr))
                {
                    int pos = subStr.IndexOf("},");
                    if (pos >= 0)
                    {
                        p = subStr.Substring(pos + 2);
                    }
                }
            }
            // Always reports success, since there are no fields of its own to fail on.
            return true;
        }

    }
}
