/*
 * Request that adds no fields to its base class. Packing writes the optional 32-bit ID and then
 * the base content. Unpacking reads the same two parts and keeps the reader position. Its text
 * form and parser handle only the braced base text.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// C2M_TutorialDraw
    /// </summary>
    public class C2M_TutorialDraw : ProtocolBase
    {
        public C2M_TutorialDraw()
        {
            ID = ProtocolID.C2M_TutorialDraw;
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
            // The ID is read only when unpackID is set, matching the packID flag used when the
            // bytes were written.
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);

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
            if (s != string.Empty) s = "{" + s + "},";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            // An empty string parses successfully with nothing to assign.
            if (p == string.Empty) return true;
            if (p[0] == '{')
            {
                string s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    int i = s.IndexOf("},");
                    // The offset i + 2 skips the two characters of "}," so p resumes just after
                    // the base text.
                    if (i >= 0) p = s.Substring(i + 2);
                }
            }
            return true;
        }
    }
}
