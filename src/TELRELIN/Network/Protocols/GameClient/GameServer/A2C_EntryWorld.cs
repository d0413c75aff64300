/*
 * Carries the server's reply when the client enters the world: a login id, an address string, a
 * 16-bit port and the server time. DefaultPack and DefaultUnpack wrap PackMembers and
 * UnpackMembers, which must read and write fields in the same order (id, address, port, time).
 * DefaultToString and DefaultParse give a comma-separated text form in that same order, with
 * integers in hex and any base-class text wrapped in braces.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class A2C_EntryWorld : ProtocolBase
    {
        public long login_id;                          //登录ID
        public string pIP;                           //IP
        /// <summary>
        /// The port is 16 bits, so it ranges from 0 to 65535; in the text form 8080 appears as
        /// "1f90".
        /// </summary>
        public ushort wPort;                          //port
        public long server_time;                        //服务器时间
        public A2C_EntryWorld()
        {
            ID = ProtocolID.A2C_EntryWorld;
        }

        /// <summary>
        /// The optional leading 32-bit protocol ID is written before the members, and the finished
        /// bytes are kept in Data.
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
        /// The base members go first, then the four fields in a fixed order that UnpackMembers
        /// reads back in the same sequence; reordering either side breaks decoding.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(login_id);
            packer.Pack_string(pIP);
            packer.Pack_uint16(wPort);
            packer.Pack_int64(server_time);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            var Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)Unpacker.GetU32();
            }
            UnpackMembers(ref Unpacker);
            // UnpackedIndex keeps the position where reading stopped, which shows how many bytes
            // this message used.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            login_id = Unpacker.Get_int64();
            pIP = Unpacker.Get_string();
            wPort = Unpacker.Get_uint16();
            server_time = Unpacker.Get_int64();
        }

        public override string DefaultToString()
        {
            string buff = base.DefaultToString();
            if (buff != string.Empty) { buff = "{" + buff + "},"; }
            // Hex of a long is unsigned-looking for negatives, so -1 becomes "ffffffffffffffff"
            // and 255 becomes "ff".
            buff += login_id.ToString("x") + ",";
            buff += pIP + ",";
            buff += wPort.ToString("x") + ",";
            buff += server_time.ToString("x") + ",";
            return buff;
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty text counts as success and leaves every field as it was.
            if (p == string.Empty) { return true; }

            // A leading brace holds the base-class text: the base parses after the brace, then p
            // moves past the first "}," found.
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
            // Fields are read in the order DefaultToString writes them, and the first failure
            // stops parsing with false.
            if (!ParseLong(ref p, ref login_id))
            {
                return false;
            }
            if (!ParseString(ref p, ref pIP))
            {
                return false;
            }
            if (!ParseUShort(ref p, ref wPort))
            {
                return false;
            }
            if (!ParseLong(ref p, ref server_time))
            {
                return false;
            }
            return true;
        }

    }
}
