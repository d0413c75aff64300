/*
 * Carries a client request listing 64-bit item ids to sell. The array is packed after the base
 * members and read back in the same place, and the text form writes it through ArrayToString
 * followed by a comma. DefaultParse reads the array back from that text.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class C2M_SellItems : ProtocolBase
    {
        /// <summary>
        /// Starts as an empty array, so a new instance has an empty list and not null until it is
        /// filled.
        /// </summary>
        public long[] items = new long [0];  //出售物品列表
        public C2M_SellItems()
        {
            ID = ProtocolID.C2M_SellItems;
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
            // The array is written as one value and must match GetArray_int64 in UnpackMembers.
            packer.PackArray(items);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            var Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)Unpacker.GetU32();
            }
            UnpackMembers(ref Unpacker);
            // UnpackedIndex keeps the unpacker's end position.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            items = Unpacker.GetArray_int64();
        }

        public override string DefaultToString()
        {
            string buff = base.DefaultToString();
            if (buff != string.Empty) { buff = "{" + buff + "},"; }
            // The list becomes one text entry, then a comma.
            buff += ArrayToString(items) + ",";
            return buff;
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty input succeeds and keeps the current items.
            if (p == string.Empty) { return true; }

            // Handles optional base text in braces, then moves p past the first "}," found.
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
            // As an out argument, items is reassigned by this call even if parsing fails.
            if (!ParseArray(ref p, out items))
            {
                return false;
            }
            return true;
        }

    }
}
