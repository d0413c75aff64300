/*
 * Carries the server's reply to a sale: lists of hero and item ids and the money earned. The wire
 * and text order is heros, items, then Money, which differs from the order the fields are declared
 * in. Packing, unpacking, DefaultToString and DefaultParse all use that order.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_SellHeros : ProtocolBase
    {
        public long Money;                           //出售所得银两
        /// <summary>
        /// Both lists start as empty arrays, so a new instance has empty lists and not null.
        /// </summary>
        public long[] heros = new long [0];  //出售武将列表
        public long[] items = new long [0];  //出售物品列表
        public M2C_SellHeros()
        {
            ID = ProtocolID.M2C_SellHeros;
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
            // Money is written after both arrays even though it is declared first; UnpackMembers
            // must read it last as well.
            packer.PackArray(heros);
            packer.PackArray(items);
            packer.Pack_int64(Money);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            var Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)Unpacker.GetU32();
            }
            UnpackMembers(ref Unpacker);
            // UnpackedIndex records the position after Money.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            heros = Unpacker.GetArray_int64();
            items = Unpacker.GetArray_int64();
            Money = Unpacker.Get_int64();
        }

        public override string DefaultToString()
        {
            string buff = base.DefaultToString();
            if (buff != string.Empty) { buff = "{" + buff + "},"; }
            // Each list becomes one text entry, then Money in hex; 1000 money gives "3e8,".
            buff += ArrayToString(heros) + ",";
            buff += ArrayToString(items) + ",";
            buff += Money.ToString("x") + ",";
            return buff;
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty text succeeds and leaves the lists and Money as they were.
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
            // Each array is an out argument and is reassigned by its call even when parsing fails.
            if (!ParseArray(ref p, out heros))
            {
                return false;
            }
            if (!ParseArray(ref p, out items))
            {
                return false;
            }
            // Money is read last, matching its place in DefaultToString.
            if (!ParseLong(ref p, ref Money))
            {
                return false;
            }
            return true;
        }

    }
}
