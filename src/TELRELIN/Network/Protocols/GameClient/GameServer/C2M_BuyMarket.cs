/*
 * Carries a client request naming one market by a 32-bit id. Packing writes the optional protocol
 * ID, then the base members, then the id, and unpacking reads them back in that order and records
 * the end position. The text form is the base text in braces when there is any, then the id in
 * hex.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class C2M_BuyMarket : ProtocolBase
    {
        public uint market;                          //市场id
        public C2M_BuyMarket()
        {
            ID = ProtocolID.C2M_BuyMarket;
        }

        /// <summary>
        /// When packID is true, the first four bytes are the protocol ID; the receiver must pass
        /// the same flag to DefaultUnpack.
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
        /// Only one field follows the base members, so the body is a single 32-bit value.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_uint32(market);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            var Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)Unpacker.GetU32();
            }
            UnpackMembers(ref Unpacker);
            // UnpackedIndex holds the unpacker's final position after the members were read.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            market = Unpacker.Get_uint32();
        }

        public override string DefaultToString()
        {
            string buff = base.DefaultToString();
            if (buff != string.Empty) { buff = "{" + buff + "},"; }
            // A market id of 10 is written as "a,".
            buff += market.ToString("x") + ",";
            return buff;
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty input is accepted and leaves market unchanged.
            if (p == string.Empty) { return true; }

            if (p[0] == '{')
            {
                // The base text starts after the opening brace, and p continues after the first
                // "}," once the base parse succeeds.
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
            // Returns false if the hex market id cannot be read.
            if (!ParseUInt(ref p, ref market))
            {
                return false;
            }
            return true;
        }

    }
}
