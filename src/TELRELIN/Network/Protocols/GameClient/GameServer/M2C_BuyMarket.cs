/*
 * Carries the server's reply to a market purchase as three nested messages: resources, heroes and
 * items. Each nested message is packed and unpacked through PackProtocolBase and GetProtocolBase
 * with the same false flag, in the same order, so both sides agree on the layout. The text form
 * wraps each nested message's ToString() output in braces, and DefaultParse reads the three back
 * in that order with ParseProtocol.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_BuyMarket : ProtocolBase
    {
        /// <summary>
        /// These three start as new instances, so DefaultToString on a fresh object does not meet
        /// nulls; unpacking and parsing replace them with new objects.
        /// </summary>
        public M2C_Resources resources = new M2C_Resources();
        public M2C_Heros heros = new M2C_Heros();
        public M2C_Items items = new M2C_Items();
        public M2C_BuyMarket()
        {
            ID = ProtocolID.M2C_BuyMarket;
        }

        /// <summary>
        /// Writes the optional 32-bit ID, then the base and nested members, and stores the bytes in
        /// Data.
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
            // Order is resources, heros, items; UnpackMembers reads the same order, and changing
            // one side alone breaks decoding.
            packer.PackProtocolBase(resources, false);
            packer.PackProtocolBase(heros, false);
            packer.PackProtocolBase(items, false);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            var Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)Unpacker.GetU32();
            }
            UnpackMembers(ref Unpacker);
            // UnpackedIndex covers the bytes of all three nested messages.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            resources = Unpacker.GetProtocolBase<M2C_Resources>(false);
            heros = Unpacker.GetProtocolBase<M2C_Heros>(false);
            items = Unpacker.GetProtocolBase<M2C_Items>(false);
        }

        public override string DefaultToString()
        {
            string buff = base.DefaultToString();
            if (buff != string.Empty) { buff = "{" + buff + "},"; }
            // Each nested message becomes "{...}," so its own commas do not mix with this
            // message's fields.
            buff += "{" + resources.ToString() + "},";
            buff += "{" + heros.ToString() + "},";
            buff += "{" + items.ToString() + "},";
            return buff;
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty text succeeds and keeps the current nested objects.
            if (p == string.Empty) { return true; }

            // Optional base text in braces is handled before the nested messages; p moves past the
            // first "}," found.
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
            // Each ParseProtocol call assigns its field through out, and the first failure returns
            // false.
            if (!ParseProtocol(ref p, out resources))
            {
                return false;
            }
            if (!ParseProtocol(ref p, out heros))
            {
                return false;
            }
            if (!ParseProtocol(ref p, out items))
            {
                return false;
            }
            return true;
        }

    }
}
