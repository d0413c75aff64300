/*
 * Carries a server notice id plus an array of strings that the field comment calls placeholder
 * arguments. The members are written and read in the same order: id first, then the array as one
 * unit. The text form writes the id in hex, then the array through ArrayToString, each followed by
 * a comma, and DefaultParse reads them back in that order.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class A2C_Note : ProtocolBase
    {
        public uint uNoteID;                         //提示ID
        public string[] Params;                       //参数, 用于替换{0},{1},{2}...占位符
        public A2C_Note()
        {
            ID = ProtocolID.A2C_Note;
        }

        /// <summary>
        /// Writes the optional 32-bit ID, then the members, and stores the result in Data.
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

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_uint32(uNoteID);
            // The whole string array goes through PackArray as a single value, and GetArray_string
            // reads it back on the other side.
            packer.PackArray(Params);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            var Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)Unpacker.GetU32();
            }
            UnpackMembers(ref Unpacker);
            // UnpackedIndex records how far the unpacker advanced, so the byte count this message
            // used is available.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            uNoteID = Unpacker.Get_uint32();
            Params = Unpacker.GetArray_string();
        }

        public override string DefaultToString()
        {
            string buff = base.DefaultToString();
            if (buff != string.Empty) { buff = "{" + buff + "},"; }
            // The notice id is written in hex, so notice 4096 appears as "1000,".
            buff += uNoteID.ToString("x") + ",";
            buff += ArrayToString(Params) + ",";
            return buff;
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty text returns true without touching uNoteID or Params.
            if (p == string.Empty) { return true; }

            // When base-class text is present in braces, it is parsed first and p is moved to just
            // after the first "}," in it.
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
            if (!ParseUInt(ref p, ref uNoteID))
            {
                return false;
            }
            // Params is an out argument, so it is always assigned by this call, even when parsing
            // fails.
            if (!ParseArray(ref p, out Params))
            {
                return false;
            }
            return true;
        }

    }
}
