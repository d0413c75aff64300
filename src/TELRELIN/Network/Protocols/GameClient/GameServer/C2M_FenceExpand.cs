/*
 * Request with no payload fields. Its wire form is the optional 32-bit ID followed by the
 * base-class content, and its text form is the base text in braces. Pack and unpack must receive
 * the same ID flag, or the base content is read from the wrong offset.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// C2M_FenceExpand
    /// </summary>
    public class C2M_FenceExpand : ProtocolBase
    {
        public C2M_FenceExpand()
        {
            ID = ProtocolID.C2M_FenceExpand;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {

            // < packet's bytes
            base.PackMembers(ref packer);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);

            // Stored so that a caller reading several messages from one buffer knows where this
            // one ended.
            UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {

            // < packet's bytes
            base.UnpackMembers(ref Unpacker);
        }

        public override string DefaultToString()
        {
            string s = base.DefaultToString();
            // Braces are added only around non-empty base text.
            if (s != string.Empty) s = "{" + s + "},";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (p[0] == '{')
            {
                string s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    int i = s.IndexOf("},");
                    // When no "}," closes the base text, p is left as it was.
                    if (i >= 0) p = s.Substring(i + 2);
                }
            }
            return true;
        }
    }
}
