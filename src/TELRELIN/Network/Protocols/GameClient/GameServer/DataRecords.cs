// Data records, the points reply, the notify token, the base of the to-client messages and the
// award enums.
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// A friend (or a stranger offered as helper). IsLock/SetLock use bit 31 of flag, as
    /// M2C_DB_MAIL_DATA does. ColdTime is the tick until which the friend cannot help again.
    /// </summary>
    public class M2C_DB_FRIEND_DATA : ProtocolBase
    {
        public long lUniqueID;
        public string pUserID = string.Empty;
        public string pUserName = string.Empty;
        public string pFriendID = string.Empty;
        public string pFriendName = string.Empty;
        public byte Type;
        public byte cLevel;
        public long lLoginTime;
        public long ColdTime;
        public uint flag;
        public DB_HERO_DATA Leader = new DB_HERO_DATA();

        public M2C_DB_FRIEND_DATA()
        {
            ID = ProtocolID.M2C_DB_FRIEND_DATA;
        }

        /// <summary>
        /// Builds the wire form into Data with a new packer on each call, so repeated calls never
        /// append to an earlier buffer. When packID is true the protocol id goes first as an
        /// unsigned 32-bit value, and the reader must then call DefaultUnpack with unpackID true,
        /// or every later field is read four bytes off.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        /// <summary>
        /// Mirrors DefaultPack: it reads the optional id, then the members, and stores in
        /// UnpackedIndex the position where the unpacker stopped, which marks where this record
        /// ends within UnpackData.
        /// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }

        /// <summary>
        /// The base members come first, then this record's fields. UnpackMembers must read the same
        /// fields in the same order and at the same widths (int64, string, byte, uint32), because
        /// nothing in the stream names a field. A new field has to go in at the matching place
        /// here, in UnpackMembers, in DefaultToString and in DefaultParse.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(lUniqueID);
            packer.Pack_string(pUserID);
            packer.Pack_string(pUserName);
            packer.Pack_string(pFriendID);
            packer.Pack_string(pFriendName);
            packer.Pack_byte(Type);
            packer.Pack_byte(cLevel);
            packer.Pack_int64(lLoginTime);
            packer.Pack_int64(ColdTime);
            packer.Pack_uint32(flag);
            // The leading hero is nested as a whole protocol record after flag, so it is always
            // the last thing this record writes.
            packer.PackProtocolBase(Leader);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            lUniqueID = Unpacker.Get_int64();
            pUserID = Unpacker.Get_string();
            pUserName = Unpacker.Get_string();
            pFriendID = Unpacker.Get_string();
            pFriendName = Unpacker.Get_string();
            Type = Unpacker.Get_byte();
            cLevel = Unpacker.Get_byte();
            lLoginTime = Unpacker.Get_int64();
            ColdTime = Unpacker.Get_int64();
            flag = Unpacker.Get_uint32();
            // GetProtocolBase returns a new DB_HERO_DATA, which replaces the instance from the
            // field initializer rather than filling it in.
            Leader = Unpacker.GetProtocolBase<DB_HERO_DATA>();
        }

        /// <summary>
        /// Builds one line of text: numbers in lowercase hex without a prefix, strings as they
        /// stand, each item followed by a comma, and the hero wrapped in braces. For example,
        /// lUniqueID 255 and Type 10 come out as "ff," and "a,".
        /// </summary>
        public override string DefaultToString()
        {
            string s = string.Empty;
            s += lUniqueID.ToString("x") + ",";
            s += pUserID + ",";
            s += pUserName + ",";
            s += pFriendID + ",";
            s += pFriendName + ",";
            s += Type.ToString("x") + ",";
            s += cLevel.ToString("x") + ",";
            s += lLoginTime.ToString("x") + ",";
            s += ColdTime.ToString("x") + ",";
            s += flag.ToString("x") + ",";
            s += "{" + Leader.ToString() + "},";
            return s;
        }

        /// <summary>
        /// Reads the items back in the order DefaultToString writes them, each Parse call consuming
        /// its item from p. It stops with false at the first failure, and nothing is rolled back,
        /// so fields parsed before the failing one stay changed. An empty p returns true at once
        /// and leaves every field as it was.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseLong(ref p, ref lUniqueID)) return false;
            if (!ParseString(ref p, ref pUserID)) return false;
            if (!ParseString(ref p, ref pUserName)) return false;
            if (!ParseString(ref p, ref pFriendID)) return false;
            if (!ParseString(ref p, ref pFriendName)) return false;
            if (!ParseByte(ref p, ref Type)) return false;
            if (!ParseByte(ref p, ref cLevel)) return false;
            if (!ParseLong(ref p, ref lLoginTime)) return false;
            if (!ParseLong(ref p, ref ColdTime)) return false;
            if (!ParseUInt(ref p, ref flag)) return false;
            if (!ParseProtocol(ref p, out Leader)) return false;
            return true;
        }

        /// <summary>
        /// True when bit 31 of flag is set, and the low 31 bits play no part: flag 0x80000001 gives
        /// true and 0x7FFFFFFF gives false.
        /// </summary>
        public bool IsLock()
        {
            return (flag & 0x80000000u) != 0;
        }

        /// <summary>
        /// Changes only bit 31 and keeps the other bits, so flag 0x5 becomes 0x80000005 with true
        /// and goes back to 0x5 with false. A second call with the same value changes nothing.
        /// </summary>
        public void SetLock(bool Lock)
        {
            if (Lock)
                flag |= 0x80000000u;
            else
                flag &= ~0x80000000u;
        }

        /// <summary>
        /// Uses a strict comparison. With ColdTime 1000, ticks 999 still counts as cooling while
        /// ticks 1000 does not, so the friend is free again exactly at ColdTime. A ColdTime of zero
        /// never counts as cooling for a non-negative tick count.
        /// </summary>
        public bool IsColding(long ticks)
        {
            return ColdTime > ticks;
        }
    }

    /// <summary>
    /// A friend request waiting for the player to accept or refuse it.
    /// </summary>
    public class M2C_DB_CHECKFRIEND_DATA : ProtocolBase
    {
        public long UniqID;
        public string InviteID = string.Empty;
        public string InviteName = string.Empty;
        public byte InviteLevel;
        public long InviteLoginTime;
        /// <summary>
        /// Starts as an empty hero so a request built in code has something to pack; UnpackMembers
        /// and DefaultParse replace it.
        /// </summary>
        public DB_HERO_DATA InviteLeader = new DB_HERO_DATA();

        /// <summary>
        /// Sets the id that DefaultPack writes when packID is true.
        /// </summary>
        public M2C_DB_CHECKFRIEND_DATA()
        {
            ID = ProtocolID.M2C_DB_CHECKFRIEND_DATA;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }

        /// <summary>
        /// The wire layout of a request is the base members, then the id, the inviter's id and
        /// name, level, login tick and finally the inviter's leading hero. UnpackMembers reads
        /// these back in the same order.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(UniqID);
            packer.Pack_string(InviteID);
            packer.Pack_string(InviteName);
            packer.Pack_byte(InviteLevel);
            packer.Pack_int64(InviteLoginTime);
            packer.PackProtocolBase(InviteLeader);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            UniqID = Unpacker.Get_int64();
            InviteID = Unpacker.Get_string();
            InviteName = Unpacker.Get_string();
            InviteLevel = Unpacker.Get_byte();
            InviteLoginTime = Unpacker.Get_int64();
            InviteLeader = Unpacker.GetProtocolBase<DB_HERO_DATA>();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            s += UniqID.ToString("x") + ",";
            s += InviteID + ",";
            s += InviteName + ",";
            s += InviteLevel.ToString("x") + ",";
            s += InviteLoginTime.ToString("x") + ",";
            s += "{" + InviteLeader.ToString() + "},";
            return s;
        }

        /// <summary>
        /// Empty text leaves the request unchanged and counts as success. Otherwise all six items
        /// must parse, in the order DefaultToString emits them, and parsing stops at the first one
        /// that fails.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseLong(ref p, ref UniqID)) return false;
            if (!ParseString(ref p, ref InviteID)) return false;
            if (!ParseString(ref p, ref InviteName)) return false;
            if (!ParseByte(ref p, ref InviteLevel)) return false;
            if (!ParseLong(ref p, ref InviteLoginTime)) return false;
            if (!ParseProtocol(ref p, out InviteLeader)) return false;
            return true;
        }
    }

    /// <summary>
    /// A guild record. The client reads none of its fields.
    /// </summary>
    public class M2C_DB_GUILD_DATA : ProtocolBase
    {
        /// <summary>
        /// Declares no fields and overrides neither PackMembers nor UnpackMembers, so its packed
        /// form holds only the optional id and whatever the base PackMembers writes.
        /// </summary>
        public M2C_DB_GUILD_DATA()
        {
            ID = ProtocolID.M2C_DB_GUILD_DATA;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }

        /// <summary>
        /// Accepts any text and consumes none of it, so it never fails and leaves p untouched for
        /// whatever follows.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            return true;
        }
    }

    /// <summary>
    /// A guild member record. The client reads none of its fields.
    /// </summary>
    public class M2C_DB_GUILDMEMBER_DATA : ProtocolBase
    {
        /// <summary>
        /// Like the guild record, it has no fields of its own, so packing and unpacking go through
        /// the base members alone.
        /// </summary>
        public M2C_DB_GUILDMEMBER_DATA()
        {
            ID = ProtocolID.M2C_DB_GUILDMEMBER_DATA;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }

        /// <summary>
        /// Always succeeds without reading from p.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            return true;
        }
    }

    /// <summary>
    /// A guild message record. The client reads none of its fields.
    /// </summary>
    public class M2C_DB_GUILDMSG_DATA : ProtocolBase
    {
        /// <summary>
        /// Has no fields of its own either; its wire form is the optional id plus the base members.
        /// </summary>
        public M2C_DB_GUILDMSG_DATA()
        {
            ID = ProtocolID.M2C_DB_GUILDMSG_DATA;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }

        /// <summary>
        /// Always succeeds and leaves p as it was.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            return true;
        }
    }

    /// <summary>
    /// An event: its type (ACTIVITY_TYPE), target, three parameters and the ticks it runs
    /// between.
    /// </summary>
    public class DB_ACTIVITY_DATA : ProtocolBase
    {
        /// <summary>
        /// The type is kept as a raw byte, and nothing here checks it against a defined value.
        /// </summary>
        public byte type;
        public uint target;
        public int param0;
        public int param1;
        public int param2;
        /// <summary>
        /// Both bounds are DateTime tick counts: IsActive compares them with now.Ticks, and Remains
        /// turns lEndTime back into a DateTime.
        /// </summary>
        public long lStartTime;
        public long lEndTime;

        public DB_ACTIVITY_DATA()
        {
            ID = ProtocolID.DB_ACTIVITY_DATA;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }

        /// <summary>
        /// The layout is a byte, a uint32, three int32 parameters and then the two int64 ticks,
        /// start before end. Changing the width of any of them shifts every field after it for the
        /// reader.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_byte(type);
            packer.Pack_uint32(target);
            packer.Pack_int32(param0);
            packer.Pack_int32(param1);
            packer.Pack_int32(param2);
            packer.Pack_int64(lStartTime);
            packer.Pack_int64(lEndTime);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            type = Unpacker.Get_byte();
            target = Unpacker.Get_uint32();
            param0 = Unpacker.Get_int32();
            param1 = Unpacker.Get_int32();
            param2 = Unpacker.Get_int32();
            lStartTime = Unpacker.Get_int64();
            lEndTime = Unpacker.Get_int64();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            s += type.ToString("x") + ",";
            s += target.ToString("x") + ",";
            s += param0.ToString("x") + ",";
            s += param1.ToString("x") + ",";
            s += param2.ToString("x") + ",";
            s += lStartTime.ToString("x") + ",";
            s += lEndTime.ToString("x") + ",";
            return s;
        }

        /// <summary>
        /// An empty p keeps the event as it was and reports success. Otherwise the seven items are
        /// taken in the DefaultToString order, with the same stop on the first failure.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseByte(ref p, ref type)) return false;
            if (!ParseUInt(ref p, ref target)) return false;
            if (!ParseInt(ref p, ref param0)) return false;
            if (!ParseInt(ref p, ref param1)) return false;
            if (!ParseInt(ref p, ref param2)) return false;
            if (!ParseLong(ref p, ref lStartTime)) return false;
            if (!ParseLong(ref p, ref lEndTime)) return false;
            return true;
        }

        /// <summary>
        /// Uses a half-open range: with start 100 and end 200, ticks 100 and 199 are active and 200
        /// is not. When lEndTime is not above lStartTime, no moment is active. Only Ticks are
        /// compared and now.Kind is ignored, so now must be on the same clock basis as the stored
        /// ticks.
        /// </summary>
        public bool IsActive(DateTime now)
        {
            return lStartTime <= now.Ticks && now.Ticks < lEndTime;
        }

        /// <summary>
        /// The result turns negative once now passes the end; one second after lEndTime it is minus
        /// one second. The DateTime constructor throws ArgumentOutOfRangeException when lEndTime is
        /// negative or above DateTime.MaxValue.Ticks.
        /// </summary>
        public TimeSpan Remains(DateTime now)
        {
            return new DateTime(lEndTime) - now;
        }
    }

    /// <summary>
    /// An event award and what it gives.
    /// </summary>
    public class DB_ACTIVITYAWARD_DATA : ProtocolBase
    {
        /// <summary>
        /// This id is 32-bit and packed as uint32, unlike the 64-bit ids of the friend records, so
        /// both pack and unpack must keep that width.
        /// </summary>
        public uint UniqID;
        public string Name = string.Empty;
        public string Condition = string.Empty;
        public uint Reputation;
        public uint Money;
        public uint Point;
        public uint AP;
        public uint Exp;
        public uint Item;
        public uint Hero;

        public DB_ACTIVITYAWARD_DATA()
        {
            ID = ProtocolID.DB_ACTIVITYAWARD_DATA;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }

        /// <summary>
        /// After the two strings come seven uint32 amounts in a fixed order, from Reputation
        /// through Hero. Swapping two of them here but not in UnpackMembers would give one reward's
        /// value to another without any error.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_uint32(UniqID);
            packer.Pack_string(Name);
            packer.Pack_string(Condition);
            packer.Pack_uint32(Reputation);
            packer.Pack_uint32(Money);
            packer.Pack_uint32(Point);
            packer.Pack_uint32(AP);
            packer.Pack_uint32(Exp);
            packer.Pack_uint32(Item);
            packer.Pack_uint32(Hero);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            UniqID = Unpacker.Get_uint32();
            Name = Unpacker.Get_string();
            Condition = Unpacker.Get_string();
            Reputation = Unpacker.Get_uint32();
            Money = Unpacker.Get_uint32();
            Point = Unpacker.Get_uint32();
            AP = Unpacker.Get_uint32();
            Exp = Unpacker.Get_uint32();
            Item = Unpacker.Get_uint32();
            Hero = Unpacker.Get_uint32();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            s += UniqID.ToString("x") + ",";
            s += Name + ",";
            s += Condition + ",";
            s += Reputation.ToString("x") + ",";
            s += Money.ToString("x") + ",";
            s += Point.ToString("x") + ",";
            s += AP.ToString("x") + ",";
            s += Exp.ToString("x") + ",";
            s += Item.ToString("x") + ",";
            s += Hero.ToString("x") + ",";
            return s;
        }

        /// <summary>
        /// Ten items follow the DefaultToString order. Empty text counts as success and changes
        /// nothing.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseUInt(ref p, ref UniqID)) return false;
            if (!ParseString(ref p, ref Name)) return false;
            if (!ParseString(ref p, ref Condition)) return false;
            if (!ParseUInt(ref p, ref Reputation)) return false;
            if (!ParseUInt(ref p, ref Money)) return false;
            if (!ParseUInt(ref p, ref Point)) return false;
            if (!ParseUInt(ref p, ref AP)) return false;
            if (!ParseUInt(ref p, ref Exp)) return false;
            if (!ParseUInt(ref p, ref Item)) return false;
            if (!ParseUInt(ref p, ref Hero)) return false;
            return true;
        }
    }

    /// <summary>
    /// A hero-book entry: the hero id and its feeling.
    /// </summary>
    public class DB_HEROBOOK_DATA : ProtocolBase
    {
        public uint hero;
        /// <summary>
        /// Feeling is signed 16-bit, so it can go below zero within -32768 to 32767.
        /// </summary>
        public short feeling;

        public DB_HEROBOOK_DATA()
        {
            ID = ProtocolID.DB_HEROBOOK_DATA;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_uint32(hero);
            packer.Pack_int16(feeling);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            hero = Unpacker.Get_uint32();
            feeling = Unpacker.Get_int16();
        }

        /// <summary>
        /// A negative feeling prints in two's-complement hex, so -1 appears as "ffff" and 10 as
        /// "a".
        /// </summary>
        public override string DefaultToString()
        {
            string s = string.Empty;
            s += hero.ToString("x") + ",";
            s += feeling.ToString("x") + ",";
            return s;
        }

        /// <summary>
        /// Reads the hero id and then the feeling. Empty text is accepted and leaves both as they
        /// were.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseUInt(ref p, ref hero)) return false;
            if (!ParseShort(ref p, ref feeling)) return false;
            return true;
        }
    }

    /// <summary>
    /// How often a stage point was cleared, and when last.
    /// </summary>
    public class DB_POINT_RECORD : ProtocolBase
    {
        public uint point;
        /// <summary>
        /// Count is signed 32-bit, and a value of -1 would print as "ffffffff" in DefaultToString.
        /// </summary>
        public int count;
        public long update_time;

        public DB_POINT_RECORD()
        {
            ID = ProtocolID.DB_POINT_RECORD;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }

        /// <summary>
        /// The wire order is point (uint32), count (int32) and update_time (int64), matched field
        /// by field in UnpackMembers.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_uint32(point);
            packer.Pack_int32(count);
            packer.Pack_int64(update_time);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            point = Unpacker.Get_uint32();
            count = Unpacker.Get_int32();
            update_time = Unpacker.Get_int64();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            s += point.ToString("x") + ",";
            s += count.ToString("x") + ",";
            s += update_time.ToString("x") + ",";
            return s;
        }

        /// <summary>
        /// Reads the three items in order and stops with false at the first that fails to parse.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseUInt(ref p, ref point)) return false;
            if (!ParseInt(ref p, ref count)) return false;
            if (!ParseLong(ref p, ref update_time)) return false;
            return true;
        }
    }

    /// <summary>
    /// The best score of one battle of an event.
    /// </summary>
    public class M2C_ACTIVITYLOG_DATA : ProtocolBase
    {
        public int nActivityID;
        public int nBattleID;
        /// <summary>
        /// The score is one byte, so it ranges from 0 to 255.
        /// </summary>
        public byte cScore;

        public M2C_ACTIVITYLOG_DATA()
        {
            ID = ProtocolID.M2C_ACTIVITYLOG_DATA;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }

        /// <summary>
        /// Packs the event id, the battle id and then the score, and the reader takes them in that
        /// order.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int32(nActivityID);
            packer.Pack_int32(nBattleID);
            packer.Pack_byte(cScore);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            nActivityID = Unpacker.Get_int32();
            nBattleID = Unpacker.Get_int32();
            cScore = Unpacker.Get_byte();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            s += nActivityID.ToString("x") + ",";
            s += nBattleID.ToString("x") + ",";
            s += cScore.ToString("x") + ",";
            return s;
        }

        /// <summary>
        /// Empty text counts as success with no change; otherwise it reads the event id, the battle
        /// id and the score, in that order.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseInt(ref p, ref nActivityID)) return false;
            if (!ParseInt(ref p, ref nBattleID)) return false;
            if (!ParseByte(ref p, ref cScore)) return false;
            return true;
        }
    }

    /// <summary>
    /// The player's points; sent alone and inside other replies.
    /// </summary>
    public class M2C_UpdatePoint : ProtocolBase
    {
        /// <summary>
        /// All four totals are signed 64-bit and travel in this order: lPoint, lFreePoint,
        /// lTotalPoint, lTotalFreePoint. Because the record is also carried inside other replies,
        /// changing this layout changes theirs too.
        /// </summary>
        public long lPoint;
        public long lFreePoint;
        public long lTotalPoint;
        public long lTotalFreePoint;

        public M2C_UpdatePoint()
        {
            ID = ProtocolID.M2C_UpdatePoint;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }

        /// <summary>
        /// Writes the four totals in declaration order after the base members, with no length or
        /// tag between them.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(lPoint);
            packer.Pack_int64(lFreePoint);
            packer.Pack_int64(lTotalPoint);
            packer.Pack_int64(lTotalFreePoint);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            lPoint = Unpacker.Get_int64();
            lFreePoint = Unpacker.Get_int64();
            lTotalPoint = Unpacker.Get_int64();
            lTotalFreePoint = Unpacker.Get_int64();
        }

        /// <summary>
        /// For example, lPoint 4096 prints as "1000,".
        /// </summary>
        public override string DefaultToString()
        {
            string s = string.Empty;
            s += lPoint.ToString("x") + ",";
            s += lFreePoint.ToString("x") + ",";
            s += lTotalPoint.ToString("x") + ",";
            s += lTotalFreePoint.ToString("x") + ",";
            return s;
        }

        /// <summary>
        /// Empty text keeps the current totals and succeeds. Otherwise each of the four must parse,
        /// in order.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseLong(ref p, ref lPoint)) return false;
            if (!ParseLong(ref p, ref lFreePoint)) return false;
            if (!ParseLong(ref p, ref lTotalPoint)) return false;
            if (!ParseLong(ref p, ref lTotalFreePoint)) return false;
            return true;
        }
    }

    /// <summary>
    /// The push-notification token, parsed from the text "type, token," that Native reports.
    /// </summary>
    public class C2A_NotifyToken : ProtocolBase
    {
        /// <summary>
        /// The token type is a single byte, so the type item in the text must fit in one byte for
        /// ParseByte to accept it.
        /// </summary>
        public byte cType;
        public string pToken = string.Empty;

        public C2A_NotifyToken()
        {
            ID = ProtocolID.C2A_NotifyToken;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }

        /// <summary>
        /// Packs the type byte first and then the token string, the same order DefaultParse expects
        /// in the text.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_byte(cType);
            packer.Pack_string(pToken);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            cType = Unpacker.Get_byte();
            pToken = Unpacker.Get_string();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            s += cType.ToString("x") + ",";
            s += pToken + ",";
            return s;
        }

        /// <summary>
        /// Reads the type and then the token. Empty text keeps both as they are and still reports
        /// success.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseByte(ref p, ref cType)) return false;
            if (!ParseString(ref p, ref pToken)) return false;
            return true;
        }
    }

    /// <summary>
    /// Base of the account-server messages meant for one client. It adds no fields.
    /// </summary>
    public class ProtocolToClient : ProtocolBase
    {
        /// <summary>
        /// Base constructors run before derived ones, so a subclass constructor that sets its own
        /// ID overwrites this value.
        /// </summary>
        public ProtocolToClient()
        {
            ID = ProtocolID.ProtocolToClient;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }

        /// <summary>
        /// With no fields, parsing always succeeds and consumes nothing.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            return true;
        }
    }

    /// <summary>
    /// Award categories of the award list: the finish types of _AWARDDATA_ run from 1 up to
    /// e_AFT_Max - 1, and e_AFT_AwardKey (the activity awards, finish type 33) is listed after them.
    /// </summary>
    public enum ENUM_AWARD_FINISHTYPE : byte
    {
        /// <summary>
        /// Both names share the value 33. Comparing by value cannot tell them apart, a switch
        /// cannot hold a case for each, and Enum.ToString for 33 may give either name. A loop from
        /// 1 while below e_AFT_Max covers 1 to 32, and the award key sits at the value just past
        /// it.
        /// </summary>
        e_AFT_Max = 33,
        e_AFT_AwardKey = 33,
    }

    /// <summary>
    /// C2M_SaveAward.cType: 0 claims a normal award, 1 an activity (online-time hero) award.
    /// </summary>
    public enum ENUM_AWARD_CONDITION : byte
    {
        /// <summary>
        /// The values are single bytes and map directly onto cType: 0 for a normal award and 1 for
        /// the online-time hero award.
        /// </summary>
        e_AC_Normal = 0,
        e_AC_OnLineTimeHero = 1,
    }
}
