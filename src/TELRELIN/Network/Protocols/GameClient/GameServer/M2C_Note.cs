/*
 * Carries a server notice: an id, an array of strings that the field comment calls placeholder
 * arguments, and a flag for showing the title. Members go out and come back in the order id,
 * array, flag after the base members. The text form writes the id in hex, the array through
 * ArrayToString, and the flag as "1" or "0", each followed by a comma. DefaultParse reads them
 * back in that order.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_Note : ProtocolBase
    {
        public uint uNoteID;                         //提示ID
        public string[] Params;                       //参数, 用于替换{0},{1},{2}...占位符
        public bool bShowTitle;                       //是否显示提示
        public M2C_Note()
        {
            ID = ProtocolID.M2C_Note;
        }

        /// <summary>
        /// Writes the optional 32-bit ID, then the members, and stores the bytes in Data.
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
            // The array is packed as one value between the id and the flag, so the flag's position
            // depends on the array's packed length.
            packer.PackArray(Params);
            packer.Pack_boolean(bShowTitle);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            var Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)Unpacker.GetU32();
            }
            UnpackMembers(ref Unpacker);
            // UnpackedIndex records the unpacker position after the flag.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            uNoteID = Unpacker.Get_uint32();
            Params = Unpacker.GetArray_string();
            bShowTitle = Unpacker.Get_boolean();
        }

        public override string DefaultToString()
        {
            string buff = base.DefaultToString();
            if (buff != string.Empty) { buff = "{" + buff + "},"; }
            buff += uNoteID.ToString("x") + ",";
            buff += ArrayToString(Params) + ",";
            // The flag is written as a digit, so true gives "1," and false gives "0,".
            buff += bShowTitle ? "1," : "0,";
            return buff;
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty text returns true and keeps every field.
            if (p == string.Empty) { return true; }

            // Braced base text is parsed first, and p moves past the first "}," found.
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
            // Params is an out argument and is assigned by this call even when it fails.
            if (!ParseArray(ref p, out Params))
            {
                return false;
            }
            // The flag is read last, in the same place DefaultToString writes it.
            if (!ParseBool(ref p, ref bShowTitle))
            {
                return false;
            }
            return true;
        }

    }
}
