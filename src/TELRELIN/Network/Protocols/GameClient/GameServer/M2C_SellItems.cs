/*
 * Carries the server's reply to an item sale: the list of sold item ids and the money earned.
 * After the base members, the array comes first and then the 64-bit money, in the bytes and in the
 * text form alike. DefaultParse reads them back in that same order.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_SellItems : ProtocolBase
    {
        public long money;                           //出售所得银两
        /// <summary>
        /// Starts as an empty array, so a new instance has an empty list and not null.
        /// </summary>
        public long[] items = new long [0];  //出售物品列表
        public M2C_SellItems()
        {
            ID = ProtocolID.M2C_SellItems;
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
            // The array comes before money here, the reverse of the declaration order, and
            // UnpackMembers follows the same order.
            packer.PackArray(items);
            packer.Pack_int64(money);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            var Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)Unpacker.GetU32();
            }
            UnpackMembers(ref Unpacker);
            // UnpackedIndex keeps the unpacker position after money.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            items = Unpacker.GetArray_int64();
            money = Unpacker.Get_int64();
        }

        public override string DefaultToString()
        {
            string buff = base.DefaultToString();
            if (buff != string.Empty) { buff = "{" + buff + "},"; }
            // The list becomes one text entry; money follows in hex, so 255 gives "ff,".
            buff += ArrayToString(items) + ",";
            buff += money.ToString("x") + ",";
            return buff;
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty input returns true without changing items or money.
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
            // items is assigned through out by this call even if it fails.
            if (!ParseArray(ref p, out items))
            {
                return false;
            }
            // Returns false if the hex money value cannot be read.
            if (!ParseLong(ref p, ref money))
            {
                return false;
            }
            return true;
        }

    }
}
