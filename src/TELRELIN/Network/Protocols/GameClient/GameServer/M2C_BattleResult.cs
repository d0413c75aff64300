/*
 * Defines network messages that each turn themselves into a binary buffer and into a
 * comma-separated text form, and can read either form back. Each constructor sets the message's
 * ProtocolID. DefaultPack can write that ID as a 32-bit value, then calls PackMembers, which
 * writes the base class's members and then this class's fields in a fixed order. DefaultUnpack and
 * UnpackMembers read the same order back and note where reading stopped. DefaultToString and
 * DefaultParse do the same for text, wrapping the base part in braces, so for a round trip to work
 * each class's field order must match across all four methods.
 */
using TELRELIN.Network;
using TELRELIN.GameData;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// Carries point, money and exp values, a friend record, arrays of dropped hero and item ids,
    /// several further arrays and nested records, and HeroExp. It also resolves point to a
    /// game-data record on demand through PointData.
    /// </summary>
    public class M2C_BattleResult : ProtocolBase
    {
        public uint point;
        public M2C_DB_FRIEND_DATA Friend = new M2C_DB_FRIEND_DATA();
        /// <summary>
        /// The arrays start empty rather than null, so a freshly built instance packs and prints
        /// zero-length arrays until they are assigned.
        /// </summary>
        public long[] drop_heros = new long[] { };
        public long[] drop_items = new long[] { };
        public int money = 0;
        public uint[] uPec = new uint[] { };
        public int exp = 0;
        /// <summary>
        /// Unlike Friend, resources and point_record start null, and DefaultToString prints a null
        /// one as "{}".
        /// </summary>
        public M2C_Resources resources;
        public uint[] map = new uint[] { };
        /// <summary>
        /// Cache behind PointData. It is not part of the binary or text form, so packing and
        /// unpacking never touch it.
        /// </summary>
        protected _POINTDATA_ m_pointdata = null;
        public DB_POINT_RECORD point_record = null;
        public DB_HERO_DATA[] UpdateHeros = new DB_HERO_DATA[] { };
        public long HeroExp = 0;
        public DB_RAID_BOSS_DATA[] RaidBoss = new DB_RAID_BOSS_DATA[] { };
        public M2C_BattleResult()
        {
            // The ID set here is what DefaultPack writes when packID is true, so each message
            // class needs its own ProtocolID value.
            ID = ProtocolID.M2C_BattleResult;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            // With packID false the buffer starts directly with the members, and the reader must
            // then call DefaultUnpack with unpackID false so the two sides stay aligned.
            if (packID)
            {
                packer.PackU32((uint)ID);
            }
            PackMembers(ref packer);
            // Data keeps the finished buffer; nothing is sent here.
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            // Base members go first, and UnpackMembers reads them first too, so a subclass field
            // can never come before them on the wire.
            base.PackMembers(ref packer);
            // Wire order here is point, money, exp, Friend, which differs from the order the
            // fields are declared in; UnpackMembers, DefaultToString and DefaultParse all follow
            // this wire order, not the declaration order.
            packer.Pack_uint32(point);
            packer.Pack_int32(money);
            packer.Pack_int32(exp);
            packer.PackProtocolBase(Friend);
            // The two id arrays are written in this order, so swapping them here without swapping
            // them in UnpackMembers would silently exchange dropped heroes and items.
            packer.PackArray(drop_heros);
            packer.PackArray(drop_items);
            packer.PackArray(uPec);
            packer.PackProtocolBase(resources);
            packer.PackArray(map);
            packer.PackProtocolBase(point_record);
            packer.PackArray(UpdateHeros);
            packer.Pack_int64(HeroExp);
            packer.PackArray(RaidBoss);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                // The 32-bit tag is cast back to ProtocolID and overwrites the ID the constructor
                // set, so after unpacking ID reflects the buffer, not the class.
                ID = (ProtocolID)Unpacker.GetU32();
            }
            UnpackMembers(ref Unpacker);

            // Records the reader position after the last member, so a caller can tell how many
            // bytes of UnpackData this message used.
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            point = Unpacker.Get_uint32();
            money = Unpacker.Get_int32();
            exp = Unpacker.Get_int32();
            // Nested records and record arrays are built by the unpacker as new instances of the
            // given type, replacing whatever the field held before.
            Friend = Unpacker.GetProtocolBase<M2C_DB_FRIEND_DATA>();
            drop_heros = Unpacker.GetArray_int64();
            drop_items = Unpacker.GetArray_int64();
            uPec = Unpacker.GetArray_uint32();
            resources = Unpacker.GetProtocolBase<M2C_Resources>();
            map = Unpacker.GetArray_uint32();
            point_record = Unpacker.GetProtocolBase<DB_POINT_RECORD>();
            // UpdateHeros and RaidBoss are arrays of nested messages, read with the typed array
            // reader so each element is unpacked as its own ProtocolBase subclass.
            UpdateHeros = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
            HeroExp = Unpacker.Get_int64();
            RaidBoss = Unpacker.GetArray_ProtocolBase<DB_RAID_BOSS_DATA>();
        }
        public override string DefaultToString()
        {
            string ret = base.DefaultToString();
            // The base text is wrapped as "{...}," only when non-empty; DefaultParse looks for
            // that leading '{' to know a base part is present.
            if (ret != string.Empty)
                ret = "{" + ret + "},";
            // Numbers are written as lowercase hex with no prefix, so a point of 255 becomes
            // "ff,".
            ret += point.ToString("x") + ",";
            ret += money.ToString("x") + ",";
            ret += exp.ToString("x") + ",";
            // Friend is printed through its own ToString inside braces, giving nested text such as
            // "{...},".
            ret += "{" + Friend.ToString() + "},";
            ret += ArrayToString(drop_heros) + ",";
            ret += ArrayToString(drop_items) + ",";
            ret += ArrayToString(uPec) + ",";
            // Concatenating a null record with strings yields an empty string, so a null resources
            // prints as "{},".
            ret += "{" + resources + "},";
            ret += ArrayToString(map) + ",";
            ret += "{" + point_record + "},";
            ret += ArrayToString(UpdateHeros) + ",";
            // A negative long prints as its two's-complement hex, so a HeroExp of -1 becomes
            // "ffffffffffffffff,".
            ret += HeroExp.ToString("x") + ",";
            ret += ArrayToString(RaidBoss) + ",";
            return ret;
        }
        public override bool DefaultParse(ref string p)
        {
            // Empty text counts as success and leaves every field as it was.
            if (p == string.Empty)
                return true;
            // When a base part is present, the leading '{' is dropped and the base parses a copy.
            // After a successful base parse, p jumps past the first "}," still left in that copy.
            // For "{A},ff,..." with a base that consumes nothing, s2 is "A},ff,...", the index is
            // 1, and p becomes "ff,...". If the base parse fails, p keeps its leading '{' and the
            // field parsing below starts from there.
            if (p[0] == '{')
            {
                string s2 = p.Substring(1);
                if (base.DefaultParse(ref s2))
                {
                    int index = s2.IndexOf("},");
                    if (index >= 0)
                        p = s2.Substring(index + 2);
                }
            }
            // Each helper takes one field off the front of p and returns false when it cannot. The
            // first failure stops parsing, leaving the fields before it already assigned and the
            // rest unchanged.
            if (!ParseUInt(ref p, ref point))
                return false;
            if (!ParseInt(ref p, ref money))
                return false;
            if (!ParseInt(ref p, ref exp))
                return false;
            // Nested records and arrays are parsed through the typed helpers, in the same order
            // DefaultToString wrote them.
            if (!ParseProtocol<M2C_DB_FRIEND_DATA>(ref p, out Friend))
                return false;
            if (!ParseArray(ref p, out drop_heros))
                return false;
            if (!ParseArray(ref p, out drop_items))
                return false;
            if (!ParseArray(ref p, out uPec))
                return false;
            if (!ParseProtocol<M2C_Resources>(ref p, out resources))
                return false;
            if (!ParseArray(ref p, out map))
                return false;
            if (!ParseProtocol<DB_POINT_RECORD>(ref p, out point_record))
                return false;
            if (!ParseArray<DB_HERO_DATA>(ref p, out UpdateHeros))
                return false;
            if (!ParseLong(ref p, ref HeroExp))
                return false;
            if (!ParseArray<DB_RAID_BOSS_DATA>(ref p, out RaidBoss))
                return false;

            return true;
        }
        /// <summary>
        /// Looks up the game-data record keyed by point and caches it in m_pointdata.
        /// </summary>
        public _POINTDATA_ PointData
        {
            get
            {
                // The lookup runs again only when nothing is cached or the cached record reports
                // itself not Valid. A valid cached record is reused even if point has been changed
                // since.
                if (m_pointdata == null || !m_pointdata.Valid)
                {
                    m_pointdata = _GAMEDATA_<uint, _POINTDATA_>.GetData(point);
                }
                return m_pointdata;
            }
        }
    };
    /// <summary>
    /// Message with no fields of its own; its binary and text forms hold only the optional ID and
    /// the base members.
    /// </summary>
    public class M2C_BattleFinish : ProtocolBase
    {
        public M2C_BattleFinish()
        {
            ID = ProtocolID.M2C_BattleFinish;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
            {
                packer.PackU32((uint)ID);
            }
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            // Only the base members are written, so with packID false and an empty base the buffer
            // can be empty.
            base.PackMembers(ref packer);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)Unpacker.GetU32();
            }
            UnpackMembers(ref Unpacker);

            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        }
        public override string DefaultToString()
        {
            string ret = base.DefaultToString();
            if (ret != string.Empty)
                ret = "{" + ret + "},";
            return ret;
        }
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty)
                return true;
            // The same base-part handling as the other messages, but with no own fields to parse.
            if (p[0] == '{')
            {
                string s2 = p.Substring(1);
                if (base.DefaultParse(ref s2))
                {
                    int index = s2.IndexOf("},");
                    if (index >= 0)
                        p = s2.Substring(index + 2);
                }
            }
            // Returns true whether or not the base part parsed, since there is nothing else to
            // check.
            return true;
        }
    };
    /// <summary>
    /// A record with id, date, title, content, a picture number, a start and end time, a link type
    /// with a parameter string, and a banner flag. M2C_Government sends these as an array.
    /// </summary>
    public class M2C_DB_GOVERNMENT_DATA : ProtocolBase
    {
        /// <summary>
        /// Values run from 1 to 11. UrlType is stored as a plain int, not this enum, so its default
        /// of 0 matches none of them, and callers must cast it to compare.
        /// </summary>
        public enum URLTYPE
        {
            QUEST = 1,
            ACTIVITY = 2,
            AWARD = 3,
            EXPLORE = 4,
            SET = 5,
            HERO = 6,
            ITEM = 7,
            DRAW = 8,
            CITY = 9,
            FRIEND = 10,
            URL = 11,
        }
        /// <summary>
        /// These constants are long like id, so they can be compared with id without a cast.
        /// </summary>
        public const long MARQUEE_ID = 1;
        public const long VITEMLOCK_ID = 2;
        public const long PVPSWITCH_ID = 3;
        public const long POINTBET_ID = 4;
        public long id = 0;
        public long date = 0;
        public string title = string.Empty;
        public string content = string.Empty;
        public uint uPic = 0;
        public long lStartTime = 0;
        public long lEndTime = 0;
        /// <summary>
        /// Packed and parsed as a 32-bit int, so any int value survives a round trip, not only the
        /// URLTYPE values.
        /// </summary>
        public int UrlType = 0;
        public string Param = string.Empty;
        /// <summary>
        /// Sent as a single byte; IsBanner reads it.
        /// </summary>
        public byte BannerFlag = 0;
        public M2C_DB_GOVERNMENT_DATA()
        {
            ID = ProtocolID.M2C_DB_GOVERNMENT_DATA;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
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
            // In this class the wire order matches the declaration order: id, date, title,
            // content, uPic, start, end, UrlType, Param, BannerFlag.
            packer.Pack_int64(id);
            packer.Pack_int64(date);
            packer.Pack_string(title);
            packer.Pack_string(content);
            packer.Pack_uint32(uPic);
            packer.Pack_int64(lStartTime);
            packer.Pack_int64(lEndTime);
            packer.Pack_int32(UrlType);
            packer.Pack_string(Param);
            // BannerFlag is the last member, so anything packed after this message begins right
            // after this one byte.
            packer.Pack_byte(BannerFlag);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)Unpacker.GetU32();
            }
            UnpackMembers(ref Unpacker);

            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            id = Unpacker.Get_int64();
            date = Unpacker.Get_int64();
            title = Unpacker.Get_string();
            content = Unpacker.Get_string();
            uPic = Unpacker.Get_uint32();
            lStartTime = Unpacker.Get_int64();
            lEndTime = Unpacker.Get_int64();
            UrlType = Unpacker.Get_int32();
            Param = Unpacker.Get_string();
            // The last read here is one byte, so UnpackedIndex ends one past it.
            BannerFlag = Unpacker.Get_byte();
        }
        public override string DefaultToString()
        {
            string ret = base.DefaultToString();
            if (ret != string.Empty)
                ret = "{" + ret + "},";
            ret += id.ToString("x") + ",";
            ret += date.ToString("x") + ",";
            // Strings are written as they are, with no quoting or escaping, unlike the numbers,
            // which are hex.
            ret += title + ",";
            ret += content + ",";
            ret += uPic.ToString("x") + ",";
            ret += lStartTime.ToString("x") + ",";
            ret += lEndTime.ToString("x") + ",";
            ret += UrlType.ToString("x") + ",";
            ret += Param + ",";
            ret += BannerFlag.ToString("x") + ",";
            return ret;
        }
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty)
                return true;
            if (p[0] == '{')
            {
                string s2 = p.Substring(1);
                if (base.DefaultParse(ref s2))
                {
                    int index = s2.IndexOf("},");
                    if (index >= 0)
                        p = s2.Substring(index + 2);
                }
            }
            if (!ParseLong(ref p, ref id))
                return false;
            if (!ParseLong(ref p, ref date))
                return false;
            // title and content are parsed with the string helper in the same slots where
            // DefaultToString wrote them raw.
            if (!ParseString(ref p, ref title))
                return false;
            if (!ParseString(ref p, ref content))
                return false;
            if (!ParseUInt(ref p, ref uPic))
                return false;
            if (!ParseLong(ref p, ref lStartTime))
                return false;
            if (!ParseLong(ref p, ref lEndTime))
                return false;
            if (!ParseInt(ref p, ref UrlType))
                return false;
            if (!ParseString(ref p, ref Param))
                return false;
            // BannerFlag is parsed last, matching the hex byte DefaultToString wrote last.
            if (!ParseByte(ref p, ref BannerFlag))
                return false;
            return true;
        }
        public bool IsBanner()
        {
            // Only the exact value 1 counts; 0, 2 or any other byte gives false.
            return 1 == BannerFlag;
        }
        public bool IsInTime(long nowTime)
        {
            // Both ends are inclusive. With start 100 and end 200, times 100 and 200 give true and
            // 201 gives false. If lStartTime is greater than lEndTime, no time passes the test.
            return (nowTime >= lStartTime && nowTime <= lEndTime);
        }
    };
    /// <summary>
    /// Message with no fields of its own; only its ID and base members carry meaning.
    /// </summary>
    public class C2M_Government : ProtocolBase
    {
        public C2M_Government()
        {
            ID = ProtocolID.C2M_Government;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
            {
                packer.PackU32((uint)ID);
            }
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            // Nothing beyond the base members is written.
            base.PackMembers(ref packer);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)Unpacker.GetU32();
            }
            UnpackMembers(ref Unpacker);

            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        }
        public override string DefaultToString()
        {
            string ret = base.DefaultToString();
            if (ret != string.Empty)
                ret = "{" + ret + "},";
            return ret;
        }
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty)
                return true;
            if (p[0] == '{')
            {
                string s2 = p.Substring(1);
                if (base.DefaultParse(ref s2))
                {
                    int index = s2.IndexOf("},");
                    if (index >= 0)
                        p = s2.Substring(index + 2);
                }
            }
            return true;
        }
    };
    /// <summary>
    /// Carries a list of M2C_DB_GOVERNMENT_DATA records as one array.
    /// </summary>
    public class M2C_Government : ProtocolBase
    {
        /// <summary>
        /// Starts null, unlike the arrays in M2C_BattleResult, which start empty; it stays null
        /// until assigned or unpacked.
        /// </summary>
        public M2C_DB_GOVERNMENT_DATA[] governmentlist;
        public M2C_Government()
        {
            ID = ProtocolID.M2C_Government;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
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
            // Each element is packed as a nested message, so the element layout comes from
            // M2C_DB_GOVERNMENT_DATA.PackMembers.
            packer.PackArray(governmentlist);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)Unpacker.GetU32();
            }
            UnpackMembers(ref Unpacker);

            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            // Replaces the whole array with a new one built from the buffer; each element is
            // unpacked with M2C_DB_GOVERNMENT_DATA's own member order.
            governmentlist = Unpacker.GetArray_ProtocolBase<M2C_DB_GOVERNMENT_DATA>();
        }
        public override string DefaultToString()
        {
            string ret = base.DefaultToString();
            if (ret != string.Empty)
                ret = "{" + ret + "},";
            // The whole list goes through one array formatting call, followed by a single comma.
            ret += ArrayToString(governmentlist) + ",";
            return ret;
        }
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty)
                return true;
            if (p[0] == '{')
            {
                string s2 = p.Substring(1);
                if (base.DefaultParse(ref s2))
                {
                    int index = s2.IndexOf("},");
                    if (index >= 0)
                        p = s2.Substring(index + 2);
                }
            }
            // Parses the array back with the element type named so each entry uses
            // M2C_DB_GOVERNMENT_DATA.DefaultParse.
            if (!ParseArray<M2C_DB_GOVERNMENT_DATA>(ref p, out governmentlist))
                return false;
            return true;
        }
    };
    /// <summary>
    /// Carries one 64-bit value, lgovernment, after the base members.
    /// </summary>
    public class C2M_UpdateGovernment : ProtocolBase
    {
        public long lgovernment = 0;
        public C2M_UpdateGovernment()
        {
            ID = ProtocolID.C2M_UpdateGovernment;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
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
            // Written as a signed 64-bit value and read back with Get_int64, so the full long
            // range round-trips.
            packer.Pack_int64(lgovernment);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)Unpacker.GetU32();
            }
            UnpackMembers(ref Unpacker);

            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            lgovernment = Unpacker.Get_int64();
        }
        public override string DefaultToString()
        {
            string ret = base.DefaultToString();
            if (ret != string.Empty)
                ret = "{" + ret + "},";
            // Printed in hex like the other numbers, so a value of 16 appears as "10,".
            ret += lgovernment.ToString("x") + ",";
            return ret;
        }
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty)
                return true;
            if (p[0] == '{')
            {
                string s2 = p.Substring(1);
                if (base.DefaultParse(ref s2))
                {
                    int index = s2.IndexOf("},");
                    if (index >= 0)
                        p = s2.Substring(index + 2);
                }
            }
            if (!ParseLong(ref p, ref lgovernment))
                return false;
            return true;
        }
    };
    /// <summary>
    /// Carries one string, password, after the base members.
    /// </summary>
    public class C2M_ProduceContinueCode : ProtocolBase
    {
        public string password = string.Empty;
        public C2M_ProduceContinueCode()
        {
            ID = ProtocolID.C2M_ProduceContinueCode;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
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
            // The string is the only own member, so the buffer holds base members, then this
            // string.
            packer.Pack_string(password);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)Unpacker.GetU32();
            }
            UnpackMembers(ref Unpacker);

            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            password = Unpacker.Get_string();
        }
        public override string DefaultToString()
        {
            string ret = base.DefaultToString();
            if (ret != string.Empty)
                ret = "{" + ret + "},";
            // The string goes into the text form as it is, with nothing but a trailing comma after
            // it.
            ret += password + ",";
            return ret;
        }
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty)
                return true;
            if (p[0] == '{')
            {
                string s2 = p.Substring(1);
                if (base.DefaultParse(ref s2))
                {
                    int index = s2.IndexOf("},");
                    if (index >= 0)
                        p = s2.Substring(index + 2);
                }
            }
            if (!ParseString(ref p, ref password))
                return false;
            return true;
        }
    };
    /// <summary>
    /// Carries one 64-bit value, deadline, after the base members.
    /// </summary>
    public class M2C_ProduceContinueCode : ProtocolBase
    {
        public long deadline = 0;
        public M2C_ProduceContinueCode()
        {
            ID = ProtocolID.M2C_ProduceContinueCode;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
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
            // Packed as a signed 64-bit value; nothing here checks or converts it.
            packer.Pack_int64(deadline);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)Unpacker.GetU32();
            }
            UnpackMembers(ref Unpacker);

            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            deadline = Unpacker.Get_int64();
        }
        public override string DefaultToString()
        {
            string ret = base.DefaultToString();
            if (ret != string.Empty)
                ret = "{" + ret + "},";
            // A deadline of 0, the default, prints as "0,".
            ret += deadline.ToString("x") + ",";
            return ret;
        }
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty)
                return true;
            if (p[0] == '{')
            {
                string s2 = p.Substring(1);
                if (base.DefaultParse(ref s2))
                {
                    int index = s2.IndexOf("},");
                    if (index >= 0)
                        p = s2.Substring(index + 2);
                }
            }
            if (!ParseLong(ref p, ref deadline))
                return false;
            return true;
        }
    };
    /// <summary>
    /// Carries two strings, ContinueID then Password, in that order in every form.
    /// </summary>
    public class C2A_InputContinueCode : ProtocolBase
    {
        public string ContinueID = string.Empty;
        public string Password = string.Empty;
        public C2A_InputContinueCode()
        {
            ID = ProtocolID.C2A_InputContinueCode;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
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
            // ContinueID is written before Password, and UnpackMembers reads them in the same
            // order; swapping only one side would exchange the two values.
            packer.Pack_string(ContinueID);
            packer.Pack_string(Password);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)Unpacker.GetU32();
            }
            UnpackMembers(ref Unpacker);

            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            ContinueID = Unpacker.Get_string();
            Password = Unpacker.Get_string();
        }
        public override string DefaultToString()
        {
            string ret = base.DefaultToString();
            if (ret != string.Empty)
                ret = "{" + ret + "},";
            // Both strings are written raw with a comma after each, in wire order.
            ret += ContinueID + ",";
            ret += Password + ",";
            return ret;
        }
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty)
                return true;
            if (p[0] == '{')
            {
                string s2 = p.Substring(1);
                if (base.DefaultParse(ref s2))
                {
                    int index = s2.IndexOf("},");
                    if (index >= 0)
                        p = s2.Substring(index + 2);
                }
            }
            if (!ParseString(ref p, ref ContinueID))
                return false;
            if (!ParseString(ref p, ref Password))
                return false;
            return true;
        }
    };
    /// <summary>
    /// Carries two strings, Account then ContinueID, in that order in every form.
    /// </summary>
    public class A2C_InputContinueCode : ProtocolBase
    {
        public string Account = string.Empty;
        public string ContinueID = string.Empty;
        public A2C_InputContinueCode()
        {
            ID = ProtocolID.A2C_InputContinueCode;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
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
            // Account comes first on the wire and ContinueID second.
            packer.Pack_string(Account);
            packer.Pack_string(ContinueID);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)Unpacker.GetU32();
            }
            UnpackMembers(ref Unpacker);

            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            Account = Unpacker.Get_string();
            ContinueID = Unpacker.Get_string();
        }
        public override string DefaultToString()
        {
            string ret = base.DefaultToString();
            if (ret != string.Empty)
                ret = "{" + ret + "},";
            ret += Account + ",";
            ret += ContinueID + ",";
            return ret;
        }
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty)
                return true;
            if (p[0] == '{')
            {
                string s2 = p.Substring(1);
                if (base.DefaultParse(ref s2))
                {
                    int index = s2.IndexOf("},");
                    if (index >= 0)
                        p = s2.Substring(index + 2);
                }
            }
            // Account is parsed before ContinueID, matching DefaultToString.
            if (!ParseString(ref p, ref Account))
                return false;
            if (!ParseString(ref p, ref ContinueID))
                return false;
            return true;
        }
    };
    /// <summary>
    /// Carries Account, ContinueID and a 32-bit Version, in that order in every form.
    /// </summary>
    public class C2A_CheckContinueCode : ProtocolBase
    {
        public string Account = string.Empty;
        public string ContinueID = string.Empty;
        public uint Version = 0;
        public C2A_CheckContinueCode()
        {
            ID = ProtocolID.C2A_CheckContinueCode;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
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
            packer.Pack_string(Account);
            packer.Pack_string(ContinueID);
            // Version is written last as an unsigned 32-bit value and read back with Get_uint32.
            packer.Pack_uint32(Version);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)Unpacker.GetU32();
            }
            UnpackMembers(ref Unpacker);

            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            Account = Unpacker.Get_string();
            ContinueID = Unpacker.Get_string();
            Version = Unpacker.Get_uint32();
        }
        public override string DefaultToString()
        {
            string ret = base.DefaultToString();
            if (ret != string.Empty)
                ret = "{" + ret + "},";
            ret += Account + ",";
            ret += ContinueID + ",";
            // Version prints in hex, so a value of 10 appears as "a,".
            ret += Version.ToString("x") + ",";
            return ret;
        }
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty)
                return true;
            if (p[0] == '{')
            {
                string s2 = p.Substring(1);
                if (base.DefaultParse(ref s2))
                {
                    int index = s2.IndexOf("},");
                    if (index >= 0)
                        p = s2.Substring(index + 2);
                }
            }
            if (!ParseString(ref p, ref Account))
                return false;
            if (!ParseString(ref p, ref ContinueID))
                return false;
            // Version is parsed last, after the two strings, matching the write order.
            if (!ParseUInt(ref p, ref Version))
                return false;
            return true;
        }
    };
    /// <summary>
    /// Carries one 64-bit LoginID after the base members.
    /// </summary>
    public class A2M_DelCharacter : ProtocolBase
    {
        public long LoginID = 0;
        public A2M_DelCharacter()
        {
            ID = ProtocolID.A2M_DelCharacter;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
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
            // Packed as a signed 64-bit value and read back with Get_int64.
            packer.Pack_int64(LoginID);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)Unpacker.GetU32();
            }
            UnpackMembers(ref Unpacker);

            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            LoginID = Unpacker.Get_int64();
        }
        public override string DefaultToString()
        {
            string ret = base.DefaultToString();
            if (ret != string.Empty)
                ret = "{" + ret + "},";
            // Printed in hex, so a LoginID of 255 appears as "ff,".
            ret += LoginID.ToString("x") + ",";
            return ret;
        }
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty)
                return true;
            if (p[0] == '{')
            {
                string s2 = p.Substring(1);
                if (base.DefaultParse(ref s2))
                {
                    int index = s2.IndexOf("},");
                    if (index >= 0)
                        p = s2.Substring(index + 2);
                }
            }
            if (!ParseLong(ref p, ref LoginID))
                return false;
            return true;
        }
    };
    /// <summary>
    /// Carries one string, pInviteId, after the base members.
    /// </summary>
    public class C2M_FriendIDSearch : ProtocolBase
    {
        /// <summary>
        /// Has no initializer, so it is null until set or unpacked. DefaultToString then prints
        /// just ",", because concatenating a null string adds nothing.
        /// </summary>
        public string pInviteId;
        public C2M_FriendIDSearch()
        {
            ID = ProtocolID.C2M_FriendIDSearch;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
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
            // pInviteId is the only own member, written after the base members.
            packer.Pack_string(pInviteId);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)Unpacker.GetU32();
            }
            UnpackMembers(ref Unpacker);

            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            // Replaced by the string the unpacker reads from the buffer.
            pInviteId = Unpacker.Get_string();
        }
        public override string DefaultToString()
        {
            string ret = base.DefaultToString();
            if (ret != string.Empty)
                ret = "{" + ret + "},";
            ret += pInviteId + ",";
            return ret;
        }
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty)
                return true;
            if (p[0] == '{')
            {
                string s2 = p.Substring(1);
                if (base.DefaultParse(ref s2))
                {
                    int index = s2.IndexOf("},");
                    if (index >= 0)
                        p = s2.Substring(index + 2);
                }
            }
            // Parses the one string back from the text form in the same slot DefaultToString wrote
            // it.
            if (!ParseString(ref p, ref pInviteId))
                return false;
            return true;

        }
    };
}
