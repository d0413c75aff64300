/*
 * Carries a player's resource values: level (one byte), four 64-bit counters and a float called
 * energy. PackMembers writes them after the base members in the order level, exp, money,
 * reputation, energy, ticket, and UnpackMembers reads the same order. DefaultToString writes the
 * integers in hex and energy in decimal, and DefaultParse reads them back in that order with a
 * type-specific parse for each.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_Resources : ProtocolBase
    {
        /// <summary>
        /// A byte, so the level ranges from 0 to 255 and prints as at most two hex digits, such as
        /// "ff".
        /// </summary>
        public byte level;                           // 玩家等级
        public long exp;                             // 玩家经验
        public long money;                           // 玩家银两
        public long reputation;                        // 玩家声望
        public float energy;                          // 玩家精力
        public long ticket;                           // 玩家元宝
        public M2C_Resources()
        {
            ID = ProtocolID.M2C_Resources;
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
            // The fields have mixed widths (byte, then 64-bit values, a float and another 64-bit
            // value), so each read in UnpackMembers must use the matching type in this same order.
            packer.Pack_byte(level);
            packer.Pack_int64(exp);
            packer.Pack_int64(money);
            packer.Pack_int64(reputation);
            packer.Pack_single(energy);
            packer.Pack_int64(ticket);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            var Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)Unpacker.GetU32();
            }
            UnpackMembers(ref Unpacker);
            // UnpackedIndex keeps the end position after ticket, the last field.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            level = Unpacker.Get_byte();
            exp = Unpacker.Get_int64();
            money = Unpacker.Get_int64();
            reputation = Unpacker.Get_int64();
            energy = Unpacker.Get_single();
            ticket = Unpacker.Get_int64();
        }

        /// <summary>
        /// Integers are written in hex, but energy is written in decimal with the invariant culture.
        /// For example, level 10 and energy 2.5 give "a,...,2.5,".
        /// </summary>
        public override string DefaultToString()
        {
            string buff = base.DefaultToString();
            if (buff != string.Empty) { buff = "{" + buff + "},"; }
            buff += level.ToString("x") + ",";
            // A negative long prints as its two's-complement hex, so -1 becomes
            // "ffffffffffffffff".
            buff += exp.ToString("x") + ",";
            buff += money.ToString("x") + ",";
            buff += reputation.ToString("x") + ",";
            // energy uses no hex format because it is a float.
            buff += energy.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
            buff += ticket.ToString("x") + ",";
            return buff;
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty input returns true and leaves every field unchanged.
            if (p == string.Empty) { return true; }

            // Braced base text is parsed first, then p moves past the first "}," it contains.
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
            // Each field is read with a parser for its own type, in the order DefaultToString
            // wrote it.
            if (!ParseByte(ref p, ref level))
            {
                return false;
            }
            if (!ParseLong(ref p, ref exp))
            {
                return false;
            }
            if (!ParseLong(ref p, ref money))
            {
                return false;
            }
            if (!ParseLong(ref p, ref reputation))
            {
                return false;
            }
            // energy is read with ParseFloat because it was written as a decimal, not in hex.
            if (!ParseFloat(ref p, ref energy))
            {
                return false;
            }
            if (!ParseLong(ref p, ref ticket))
            {
                // A failure on any field returns false, and fields read before it keep their new
                // values.
                return false;
            }
            return true;
        }

    }
}
