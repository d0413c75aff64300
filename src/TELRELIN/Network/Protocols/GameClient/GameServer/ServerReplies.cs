// Replies the game server sends to the client (the M2C_ messages).
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// Result of a friend request.
    /// </summary>
    public class M2C_AddFriendApply : ProtocolBase
    {
        /// <summary>
        /// Packed first after the base members and read back in the same position by UnpackMembers.
        /// In the text form it is written as "1" or "0".
        /// </summary>
        public bool IsSucced;
        /// <summary>
        /// Starts as an empty string, not null, so a newly built reply can be packed or turned into
        /// text before any message is assigned.
        /// </summary>
        public string pMsg = string.Empty;

        /// <summary>
        /// DefaultPack writes whatever ID holds when packID is true, so this assignment is what
        /// makes a new reply go out under its own identifier.
        /// </summary>
        public M2C_AddFriendApply()
        {
            ID = ProtocolID.M2C_AddFriendApply;
        }

        /// <summary>
        /// A new packer is made on every call, so Data is replaced as a whole, never appended to.
        /// Packing twice with unchanged fields gives the same buffer. With packID true the ID goes
        /// first as an unsigned 32-bit value, then the members. With packID false the buffer holds
        /// the members only.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        /// <summary>
        /// The unpackID flag must match the packID flag used when the bytes were built. If it
        /// doesn't, the ID is read as the first member, or the first member's bytes are taken as
        /// the ID, and every later field shifts. The cast to ProtocolID does not check the number,
        /// so an unknown value still becomes an enum value.
        /// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            // Records the unpacker's Index after the last member was read, which is how far into
            // UnpackData this message reached.
            UnpackedIndex = unpacker.Index;
        }

        /// <summary>
        /// This order is the wire layout: base members, then IsSucced, then pMsg. UnpackMembers
        /// reads in the same order, and the text methods below follow it too. A new field has to go
        /// into the same place in all four methods.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_boolean(IsSucced);
            packer.Pack_string(pMsg);
        }

        /// <summary>
        /// Values are matched to fields only by their position in the data. If a line is reordered
        /// on one side but not the other, values land silently in the wrong fields.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            IsSucced = Unpacker.Get_boolean();
            pMsg = Unpacker.Get_string();
        }

        /// <summary>
        /// Every value is followed by a comma, including the last. Example: IsSucced true with pMsg
        /// "ok" gives "1,ok,", and IsSucced false with an empty pMsg gives "0,,".
        /// </summary>
        public override string DefaultToString()
        {
            string s = string.Empty;
            s += (IsSucced ? "1" : "0") + ",";
            s += pMsg + ",";
            return s;
        }

        /// <summary>
        /// An empty input counts as success and leaves both fields as they are. Otherwise the
        /// parsers take p by ref and run in order, and the first failure returns false at once.
        /// Fields parsed before the failure keep their new values, and later ones stay untouched.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseBool(ref p, ref IsSucced)) return false;
            if (!ParseString(ref p, ref pMsg)) return false;
            return true;
        }
    }

    /// <summary>
    /// The award records (the name is spelled as in ProtocolID).
    /// </summary>
    public class M2C_AwardReocrd : ProtocolBase
    {
        /// <summary>
        /// Defaults to an empty array rather than null, so packing or printing a new reply needs no
        /// null check. Unpacking and parsing overwrite the field with the array they return.
        /// </summary>
        public DB_AWARD_RECORD[] AwardRecords = new DB_AWARD_RECORD[0];

        public M2C_AwardReocrd()
        {
            ID = ProtocolID.M2C_AwardReocrd;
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
            // The only member, so after the base members the body is exactly what PackArray writes
            // for AwardRecords. GetArray_ProtocolBase is called with no count, so the element
            // count must travel inside that packed data.
            packer.PackArray(AwardRecords);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            // The type argument has to be DB_AWARD_RECORD, the same element type that was packed,
            // because each element is read as a nested protocol of that type.
            AwardRecords = Unpacker.GetArray_ProtocolBase<DB_AWARD_RECORD>();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            // The whole array is rendered by ArrayToString as one field and closed with a single
            // comma.
            s += ArrayToString(AwardRecords) + ",";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            // ParseArray takes the field as out, so C# requires it to assign AwardRecords before
            // returning normally, even when it reports failure.
            if (!ParseArray(ref p, out AwardRecords)) return false;
            return true;
        }
    }

    /// <summary>
    /// Result of answering a friend request.
    /// </summary>
    public class M2C_CheckAdd : ProtocolBase
    {
        /// <summary>
        /// IsAgree and IsAdd are two separate flags packed in this order. Swapping their lines in
        /// one method but not in its partner would exchange their meanings on the wire.
        /// </summary>
        public bool IsAgree;
        public bool IsAdd;
        /// <summary>
        /// Has a non-null default, so PackProtocolBase and Friend.ToString() always have an object
        /// to work on even if no friend data was set.
        /// </summary>
        public M2C_DB_FRIEND_DATA Friend = new M2C_DB_FRIEND_DATA();

        public M2C_CheckAdd()
        {
            ID = ProtocolID.M2C_CheckAdd;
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
            packer.Pack_boolean(IsAgree);
            packer.Pack_boolean(IsAdd);
            // Friend is packed as a nested protocol after both flags. UnpackMembers must ask
            // GetProtocolBase for the same type to read it back.
            packer.PackProtocolBase(Friend);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            IsAgree = Unpacker.Get_boolean();
            IsAdd = Unpacker.Get_boolean();
            Friend = Unpacker.GetProtocolBase<M2C_DB_FRIEND_DATA>();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            s += (IsAgree ? "1" : "0") + ",";
            s += (IsAdd ? "1" : "0") + ",";
            // Nested messages are wrapped in braces so their own comma-separated fields stay
            // grouped. Example: IsAgree true, IsAdd false and a friend whose text is "x," give
            // "1,0,{x,},".
            s += "{" + Friend.ToString() + "},";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseBool(ref p, ref IsAgree)) return false;
            if (!ParseBool(ref p, ref IsAdd)) return false;
            // Friend is passed as out, so once ParseProtocol returns normally the field holds
            // whatever it assigned, whether or not parsing succeeded.
            if (!ParseProtocol(ref p, out Friend)) return false;
            return true;
        }
    }

    /// <summary>
    /// The first tutorial battle: an M2C_CreateBattle under its own ID.
    /// </summary>
    public class M2C_CreateTutorialBattle : M2C_CreateBattle
    {
        /// <summary>
        /// C# runs the base constructor before this body, so any ID set there is overwritten here.
        /// Packing, unpacking and text handling are all inherited, so the payload layout matches
        /// M2C_CreateBattle and only the ID differs.
        /// </summary>
        public M2C_CreateTutorialBattle()
        {
            ID = ProtocolID.M2C_CreateTutorialBattle;
        }
    }

    /// <summary>
    /// The second tutorial battle: an M2C_CreateBattle under its own ID.
    /// </summary>
    public class M2C_CreateTutorialBattle2 : M2C_CreateBattle
    {
        public M2C_CreateTutorialBattle2()
        {
            // Apart from this ID it is identical to M2C_CreateTutorialBattle. The two can be told
            // apart only by the ID, because their members are laid out the same way.
            ID = ProtocolID.M2C_CreateTutorialBattle2;
        }
    }

    /// <summary>
    /// A friend was removed.
    /// </summary>
    public class M2C_DelFriend : ProtocolBase
    {
        /// <summary>
        /// The single member, so after the base members the packed body is just this one string.
        /// </summary>
        public string pFriendID = string.Empty;

        public M2C_DelFriend()
        {
            ID = ProtocolID.M2C_DelFriend;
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
            // The string is packed as is and read back by Get_string. No checks are made on its
            // content.
            packer.Pack_string(pFriendID);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            pFriendID = Unpacker.Get_string();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            // Example: pFriendID "abc" gives "abc,", and an empty id gives ",".
            s += pFriendID + ",";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseString(ref p, ref pFriendID)) return false;
            return true;
        }
    }

    /// <summary>
    /// A mail was deleted.
    /// </summary>
    public class M2C_DelMail : ProtocolBase
    {
        /// <summary>
        /// Signed 64-bit mail identifier. It is packed with Pack_int64 and read back with
        /// Get_int64, so both sides see the full 64-bit value.
        /// </summary>
        public long UniqID;

        public M2C_DelMail()
        {
            ID = ProtocolID.M2C_DelMail;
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
            packer.Pack_int64(UniqID);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            UniqID = Unpacker.Get_int64();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            // The "x" format gives lowercase hexadecimal with no prefix, so 255 becomes "ff,". For
            // a negative value .NET writes the two's-complement bits, so -1 becomes
            // "ffffffffffffffff,".
            s += UniqID.ToString("x") + ",";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            // UniqID is passed by ref, so ParseLong can write into the field directly. A false
            // result ends parsing and is passed on to the caller.
            if (!ParseLong(ref p, ref UniqID)) return false;
            return true;
        }
    }

    /// <summary>
    /// What the player has after the tutorial.
    /// </summary>
    public class M2C_FinishTutorial : ProtocolBase
    {
        /// <summary>
        /// Four members are packed in this order: the hero array, a nested M2C_Resources message,
        /// the point records and the hero books. The unpack, text and parse methods use the same
        /// sequence.
        /// </summary>
        public DB_HERO_DATA[] heros = new DB_HERO_DATA[0];
        public M2C_Resources resources = new M2C_Resources();
        public DB_POINT_RECORD[] point_record = new DB_POINT_RECORD[0];
        public DB_HEROBOOK_DATA[] herobooks = new DB_HEROBOOK_DATA[0];

        public M2C_FinishTutorial()
        {
            ID = ProtocolID.M2C_FinishTutorial;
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
            packer.PackArray(heros);
            // resources sits between two arrays, so the unpacker reaches it only after reading the
            // whole hero array. Its members must also be read completely before the point records
            // can be found.
            packer.PackProtocolBase(resources);
            packer.PackArray(point_record);
            packer.PackArray(herobooks);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            // Each array is read with the element type it was packed with. Using the wrong type
            // argument for heros would throw off resources and everything after it.
            heros = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
            resources = Unpacker.GetProtocolBase<M2C_Resources>();
            point_record = Unpacker.GetArray_ProtocolBase<DB_POINT_RECORD>();
            herobooks = Unpacker.GetArray_ProtocolBase<DB_HEROBOOK_DATA>();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            s += ArrayToString(heros) + ",";
            // The nested resources message gets braces in the text form, while each of the three
            // arrays is rendered by ArrayToString.
            s += "{" + resources.ToString() + "},";
            s += ArrayToString(point_record) + ",";
            s += ArrayToString(herobooks) + ",";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseArray(ref p, out heros)) return false;
            if (!ParseProtocol(ref p, out resources)) return false;
            if (!ParseArray(ref p, out point_record)) return false;
            if (!ParseArray(ref p, out herobooks)) return false;
            // Reaching this line means all four parsers succeeded. A failure at point_record, for
            // instance, leaves heros and resources already replaced and herobooks as it was.
            return true;
        }
    }

    /// <summary>
    /// The player found by a friend-id search.
    /// </summary>
    public class M2C_FriendIDSearch : ProtocolBase
    {
        /// <summary>
        /// Two strings come first, then level as a single byte, then login_time as 64 bits, then
        /// the leader hero. Every method in this class keeps this order.
        /// </summary>
        public string invite_id = string.Empty;
        public string name = string.Empty;
        /// <summary>
        /// A byte, so it ranges from 0 to 255 and takes one byte on the wire. In the text form it
        /// is hexadecimal, so level 10 shows as "a" and 255 as "ff".
        /// </summary>
        public byte level;
        /// <summary>
        /// Kept as a signed 64-bit value and only copied and formatted here. No unit conversion is
        /// applied.
        /// </summary>
        public long login_time;
        /// <summary>
        /// A single hero sent as a nested protocol, packed last, so it is the final thing the
        /// unpacker reads.
        /// </summary>
        public DB_HERO_DATA Leader = new DB_HERO_DATA();

        public M2C_FriendIDSearch()
        {
            ID = ProtocolID.M2C_FriendIDSearch;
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
            packer.Pack_string(invite_id);
            packer.Pack_string(name);
            packer.Pack_byte(level);
            packer.Pack_int64(login_time);
            packer.PackProtocolBase(Leader);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            invite_id = Unpacker.Get_string();
            name = Unpacker.Get_string();
            level = Unpacker.Get_byte();
            login_time = Unpacker.Get_int64();
            // Leader is read last. Its nested members therefore decide where this message's data
            // ends, and so the value stored in UnpackedIndex.
            Leader = Unpacker.GetProtocolBase<DB_HERO_DATA>();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            s += invite_id + ",";
            s += name + ",";
            s += level.ToString("x") + ",";
            s += login_time.ToString("x") + ",";
            // Example: invite_id "A1", name "Bo", level 12, login_time 4096 and a leader whose
            // text is "h," give "A1,Bo,c,1000,{h,},".
            s += "{" + Leader.ToString() + "},";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseString(ref p, ref invite_id)) return false;
            if (!ParseString(ref p, ref name)) return false;
            // level is filled through ref by ParseByte. The two string parsers before it have
            // already consumed their parts of p.
            if (!ParseByte(ref p, ref level)) return false;
            if (!ParseLong(ref p, ref login_time)) return false;
            if (!ParseProtocol(ref p, out Leader)) return false;
            return true;
        }
    }

    /// <summary>
    /// The events.
    /// </summary>
    public class M2C_GetActivity : ProtocolBase
    {
        /// <summary>
        /// The only member. An empty default array packs as an array with no elements, not as a
        /// missing field.
        /// </summary>
        public DB_ACTIVITY_DATA[] activityData = new DB_ACTIVITY_DATA[0];

        public M2C_GetActivity()
        {
            ID = ProtocolID.M2C_GetActivity;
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
            packer.PackArray(activityData);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            // The element type passed here must match the packed DB_ACTIVITY_DATA elements,
            // because each one is read as a nested protocol.
            activityData = Unpacker.GetArray_ProtocolBase<DB_ACTIVITY_DATA>();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            s += ArrayToString(activityData) + ",";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            // The whole text form is one array field. Anything ParseArray doesn't consume stays in
            // p.
            if (!ParseArray(ref p, out activityData)) return false;
            return true;
        }
    }

    /// <summary>
    /// The awards.
    /// </summary>
    public class M2C_GetAward : ProtocolBase
    {
        /// <summary>
        /// Three members: two arrays of different element types, then an unsigned 32-bit number.
        /// </summary>
        public M2C_DB_AWARD_DATA[] Award = new M2C_DB_AWARD_DATA[0];
        public DB_ACTIVITYAWARD_DATA[] ActivityAward = new DB_ACTIVITYAWARD_DATA[0];
        /// <summary>
        /// Packed after both arrays with Pack_uint32. In the text form it is hexadecimal, so 26
        /// appears as "1a".
        /// </summary>
        public uint uInviteNumber;

        public M2C_GetAward()
        {
            ID = ProtocolID.M2C_GetAward;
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
            packer.PackArray(Award);
            packer.PackArray(ActivityAward);
            packer.Pack_uint32(uInviteNumber);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            Award = Unpacker.GetArray_ProtocolBase<M2C_DB_AWARD_DATA>();
            // Each array is read with its own element type. Reading ActivityAward as
            // M2C_DB_AWARD_DATA would misread every byte after it, uInviteNumber included.
            ActivityAward = Unpacker.GetArray_ProtocolBase<DB_ACTIVITYAWARD_DATA>();
            uInviteNumber = Unpacker.Get_uint32();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            s += ArrayToString(Award) + ",";
            s += ArrayToString(ActivityAward) + ",";
            s += uInviteNumber.ToString("x") + ",";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseArray(ref p, out Award)) return false;
            if (!ParseArray(ref p, out ActivityAward)) return false;
            // ParseUInt runs only if both array parsers succeeded, so uInviteNumber keeps its old
            // value whenever either array fails.
            if (!ParseUInt(ref p, ref uInviteNumber)) return false;
            return true;
        }
    }

    /// <summary>
    /// The waiting friend requests.
    /// </summary>
    public class M2C_GetCheckFriend : ProtocolBase
    {
        /// <summary>
        /// Each element is a nested protocol record. An empty array means no entries and is still
        /// packed.
        /// </summary>
        public M2C_DB_CHECKFRIEND_DATA[] CheckFriends = new M2C_DB_CHECKFRIEND_DATA[0];

        public M2C_GetCheckFriend()
        {
            ID = ProtocolID.M2C_GetCheckFriend;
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
            packer.PackArray(CheckFriends);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            // The type argument M2C_DB_CHECKFRIEND_DATA has to match the element type that was
            // packed.
            CheckFriends = Unpacker.GetArray_ProtocolBase<M2C_DB_CHECKFRIEND_DATA>();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            s += ArrayToString(CheckFriends) + ",";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseArray(ref p, out CheckFriends)) return false;
            return true;
        }
    }

    /// <summary>
    /// The friends.
    /// </summary>
    public class M2C_GetFriend : ProtocolBase
    {
        /// <summary>
        /// A new reply carries an empty array, not null, until the list is filled.
        /// </summary>
        public M2C_DB_FRIEND_DATA[] FriendList = new M2C_DB_FRIEND_DATA[0];

        public M2C_GetFriend()
        {
            ID = ProtocolID.M2C_GetFriend;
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
            packer.PackArray(FriendList);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            // Overwrites FriendList with the array returned by the unpacker. Elements are read as
            // M2C_DB_FRIEND_DATA, the same type M2C_CheckAdd uses for its single Friend.
            FriendList = Unpacker.GetArray_ProtocolBase<M2C_DB_FRIEND_DATA>();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            s += ArrayToString(FriendList) + ",";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            // FriendList is assigned through out before ParseArray returns normally, whatever the
            // parse result.
            if (!ParseArray(ref p, out FriendList)) return false;
            return true;
        }
    }

    /// <summary>
    /// Notification time differences (hour, minute).
    /// </summary>
    public class M2C_GetNotifyData : ProtocolBase
    {
        /// <summary>
        /// An array of plain unsigned numbers, not nested records.
        /// </summary>
        public uint[] uTimeDiffMinute = new uint[0];

        public M2C_GetNotifyData()
        {
            ID = ProtocolID.M2C_GetNotifyData;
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
            packer.PackArray(uTimeDiffMinute);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            // Read with GetArray_uint, not the ProtocolBase variant, because the elements are
            // plain numbers. The count comes from the packed data, since no count is passed.
            uTimeDiffMinute = Unpacker.GetArray_uint();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            s += ArrayToString(uTimeDiffMinute) + ",";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            // As in the other array replies, the field is assigned through out and a false result
            // stops parsing.
            if (!ParseArray(ref p, out uTimeDiffMinute)) return false;
            return true;
        }
    }

    /// <summary>
    /// The world-boss award.
    /// </summary>
    public class M2C_GetWorldBossAward : ProtocolBase
    {
        /// <summary>
        /// One nested world-boss record, then five 64-bit amounts, then the item and hero arrays.
        /// All eight members must stay in this order across the four methods.
        /// </summary>
        public DB_WORLDBOSS_DATA WorldBoss = new DB_WORLDBOSS_DATA();
        public long Reputation;
        /// <summary>
        /// Reputation, Money, FreePoint, AP and Exp are packed back to back as 64-bit values. The
        /// receiver assigns each value to a field only by its position.
        /// </summary>
        public long Money;
        public long FreePoint;
        public long AP;
        public long Exp;
        public DB_ITEM_DATA[] Item = new DB_ITEM_DATA[0];
        public DB_HERO_DATA[] Hero = new DB_HERO_DATA[0];

        public M2C_GetWorldBossAward()
        {
            ID = ProtocolID.M2C_GetWorldBossAward;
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
            packer.PackProtocolBase(WorldBoss);
            packer.Pack_int64(Reputation);
            packer.Pack_int64(Money);
            packer.Pack_int64(FreePoint);
            packer.Pack_int64(AP);
            packer.Pack_int64(Exp);
            packer.PackArray(Item);
            packer.PackArray(Hero);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            // WorldBoss is read first, so every later field depends on the nested record consuming
            // exactly the bytes it packed.
            WorldBoss = Unpacker.GetProtocolBase<DB_WORLDBOSS_DATA>();
            Reputation = Unpacker.Get_int64();
            Money = Unpacker.Get_int64();
            FreePoint = Unpacker.Get_int64();
            AP = Unpacker.Get_int64();
            Exp = Unpacker.Get_int64();
            Item = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
            // Hero is read last, after the items. Its element type matches the DB_HERO_DATA arrays
            // used by M2C_FinishTutorial and M2C_RequestMate.
            Hero = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            s += "{" + WorldBoss.ToString() + "},";
            s += Reputation.ToString("x") + ",";
            s += Money.ToString("x") + ",";
            s += FreePoint.ToString("x") + ",";
            s += AP.ToString("x") + ",";
            s += Exp.ToString("x") + ",";
            s += ArrayToString(Item) + ",";
            s += ArrayToString(Hero) + ",";
            // Example: with all five amounts at 16, the text has the braced world-boss record
            // followed by "10,10,10,10,10,", then the item and hero renderings, each closed with a
            // comma.
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            // WorldBoss is assigned through out before any amount is parsed, so a failure among
            // the longs leaves it already replaced.
            if (!ParseProtocol(ref p, out WorldBoss)) return false;
            if (!ParseLong(ref p, ref Reputation)) return false;
            if (!ParseLong(ref p, ref Money)) return false;
            if (!ParseLong(ref p, ref FreePoint)) return false;
            if (!ParseLong(ref p, ref AP)) return false;
            if (!ParseLong(ref p, ref Exp)) return false;
            if (!ParseArray(ref p, out Item)) return false;
            if (!ParseArray(ref p, out Hero)) return false;
            return true;
        }
    }

    /// <summary>
    /// The world-boss ranking.
    /// </summary>
    public class M2C_GetWorldBossRank : ProtocolBase
    {
        /// <summary>
        /// The array comes first, then the IsLast flag.
        /// </summary>
        public DB_WORLDBOSS_DATA[] WorldBosses = new DB_WORLDBOSS_DATA[0];
        public bool IsLast;

        public M2C_GetWorldBossRank()
        {
            ID = ProtocolID.M2C_GetWorldBossRank;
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
            packer.PackArray(WorldBosses);
            // IsLast is packed after the array, so a receiver can reach it only after reading
            // every record.
            packer.Pack_boolean(IsLast);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            WorldBosses = Unpacker.GetArray_ProtocolBase<DB_WORLDBOSS_DATA>();
            IsLast = Unpacker.Get_boolean();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            s += ArrayToString(WorldBosses) + ",";
            // Example: if ArrayToString renders the array as "R", IsLast true gives "R,1,".
            s += (IsLast ? "1" : "0") + ",";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseArray(ref p, out WorldBosses)) return false;
            if (!ParseBool(ref p, ref IsLast)) return false;
            return true;
        }
    }

    /// <summary>
    /// Confirmed purchases and the points after them.
    /// </summary>
    public class M2C_InAppBilling : ProtocolBase
    {
        /// <summary>
        /// An array of strings followed by a nested M2C_UpdatePoint message.
        /// </summary>
        public string[] pToken = new string[0];
        public M2C_UpdatePoint point = new M2C_UpdatePoint();

        public M2C_InAppBilling()
        {
            ID = ProtocolID.M2C_InAppBilling;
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
            packer.PackArray(pToken);
            packer.PackProtocolBase(point);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            // GetArray_string matches PackArray on a string array. The tokens are read as strings,
            // one per element.
            pToken = Unpacker.GetArray_string();
            point = Unpacker.GetProtocolBase<M2C_UpdatePoint>();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            s += ArrayToString(pToken) + ",";
            // point gets braces like other nested messages, while the token array is rendered by
            // ArrayToString.
            s += "{" + point.ToString() + "},";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseArray(ref p, out pToken)) return false;
            // point is parsed only if the token array parsed, and it is assigned through out.
            if (!ParseProtocol(ref p, out point)) return false;
            return true;
        }
    }

    /// <summary>
    /// A friend was locked or unlocked.
    /// </summary>
    public class M2C_LockFriend : ProtocolBase
    {
        /// <summary>
        /// The friend's id as a string, followed on the wire by the lock flag.
        /// </summary>
        public string FriendID = string.Empty;
        public bool IsLock;

        public M2C_LockFriend()
        {
            ID = ProtocolID.M2C_LockFriend;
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
            packer.Pack_string(FriendID);
            // The flag is packed after the id string, so the unpacker must read the whole string
            // before it reaches IsLock.
            packer.Pack_boolean(IsLock);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            FriendID = Unpacker.Get_string();
            IsLock = Unpacker.Get_boolean();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            s += FriendID + ",";
            // Example: FriendID "f9" and IsLock true give "f9,1,".
            s += (IsLock ? "1" : "0") + ",";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseString(ref p, ref FriendID)) return false;
            if (!ParseBool(ref p, ref IsLock)) return false;
            return true;
        }
    }

    /// <summary>
    /// A mail was locked or unlocked.
    /// </summary>
    public class M2C_LockMail : ProtocolBase
    {
        /// <summary>
        /// The same signed 64-bit mail id used by M2C_DelMail and M2C_ReadMail, here followed by a
        /// lock flag.
        /// </summary>
        public long UniqID;
        public bool IsLock;

        public M2C_LockMail()
        {
            ID = ProtocolID.M2C_LockMail;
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
            packer.Pack_int64(UniqID);
            packer.Pack_boolean(IsLock);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            UniqID = Unpacker.Get_int64();
            IsLock = Unpacker.Get_boolean();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            s += UniqID.ToString("x") + ",";
            // Example: UniqID 4096 and IsLock false give "1000,0,".
            s += (IsLock ? "1" : "0") + ",";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseLong(ref p, ref UniqID)) return false;
            if (!ParseBool(ref p, ref IsLock)) return false;
            return true;
        }
    }

    /// <summary>
    /// The player flags.
    /// </summary>
    public class M2C_ModifyFlag : ProtocolBase
    {
        /// <summary>
        /// Unsigned 32-bit value packed with Pack_uint32. No bit in it is interpreted here.
        /// </summary>
        public uint flag;

        public M2C_ModifyFlag()
        {
            ID = ProtocolID.M2C_ModifyFlag;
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
            packer.Pack_uint32(flag);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            flag = Unpacker.Get_uint32();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            // Hexadecimal makes each bit group easy to read: a value of 5 shows as "5," and 26 as
            // "1a,".
            s += flag.ToString("x") + ",";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            // flag is passed by ref to ParseUInt.
            if (!ParseUInt(ref p, ref flag)) return false;
            return true;
        }
    }

    /// <summary>
    /// The mails.
    /// </summary>
    public class M2C_PlayerMail : ProtocolBase
    {
        /// <summary>
        /// An array of nested mail records. It is empty, not null, by default.
        /// </summary>
        public M2C_DB_MAIL_DATA[] playerMailDBData = new M2C_DB_MAIL_DATA[0];

        public M2C_PlayerMail()
        {
            ID = ProtocolID.M2C_PlayerMail;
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
            packer.PackArray(playerMailDBData);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            // Elements are read as M2C_DB_MAIL_DATA. The count comes from the packed data.
            playerMailDBData = Unpacker.GetArray_ProtocolBase<M2C_DB_MAIL_DATA>();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            s += ArrayToString(playerMailDBData) + ",";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseArray(ref p, out playerMailDBData)) return false;
            return true;
        }
    }

    /// <summary>
    /// The stage point records.
    /// </summary>
    public class M2C_PointRecord : ProtocolBase
    {
        /// <summary>
        /// Same element type as the point_record array in M2C_FinishTutorial, so the records are
        /// read the same way in both.
        /// </summary>
        public DB_POINT_RECORD[] point_records = new DB_POINT_RECORD[0];

        public M2C_PointRecord()
        {
            ID = ProtocolID.M2C_PointRecord;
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
            packer.PackArray(point_records);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            // The element type passed here has to match DB_POINT_RECORD, as packed.
            point_records = Unpacker.GetArray_ProtocolBase<DB_POINT_RECORD>();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            s += ArrayToString(point_records) + ",";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseArray(ref p, out point_records)) return false;
            return true;
        }
    }

    /// <summary>
    /// Raid bosses that changed.
    /// </summary>
    public class M2C_RaidBoss : ProtocolBase
    {
        /// <summary>
        /// Same element type as M2C_RequestRaidBossInvited, so the two bodies have the same layout
        /// and only the ID differs.
        /// </summary>
        public DB_RAID_BOSS_DATA[] raid_bosses = new DB_RAID_BOSS_DATA[0];

        public M2C_RaidBoss()
        {
            ID = ProtocolID.M2C_RaidBoss;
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
            packer.PackArray(raid_bosses);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            // Each raid boss is read as a nested DB_RAID_BOSS_DATA.
            raid_bosses = Unpacker.GetArray_ProtocolBase<DB_RAID_BOSS_DATA>();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            s += ArrayToString(raid_bosses) + ",";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseArray(ref p, out raid_bosses)) return false;
            return true;
        }
    }

    /// <summary>
    /// A mail was read.
    /// </summary>
    public class M2C_ReadMail : ProtocolBase
    {
        /// <summary>
        /// The payload layout is identical to M2C_DelMail's, a single signed 64-bit id, so only the
        /// ID tells the two apart.
        /// </summary>
        public long UniqID;

        public M2C_ReadMail()
        {
            ID = ProtocolID.M2C_ReadMail;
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
            packer.Pack_int64(UniqID);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            UniqID = Unpacker.Get_int64();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            // Example: UniqID 10 gives "a,".
            s += UniqID.ToString("x") + ",";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseLong(ref p, ref UniqID)) return false;
            return true;
        }
    }

    /// <summary>
    /// Reply to C2M_RequestFriendInfo. The client reads no field.
    /// </summary>
    public class M2C_RequestFriendInfo : ProtocolBase
    {
        public M2C_RequestFriendInfo()
        {
            ID = ProtocolID.M2C_RequestFriendInfo;
        }

        /// <summary>
        /// PackMembers isn't overridden here, so the packed body holds only the base class members,
        /// with the ID in front when packID is true.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        /// <summary>
        /// UnpackMembers is inherited too, so only base members are read. UnpackedIndex still
        /// records where reading stopped.
        /// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }

        /// <summary>
        /// Returns true for any input and never reads or changes p, so nothing is consumed or
        /// checked. DefaultToString is not overridden in this class.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            return true;
        }
    }

    /// <summary>
    /// Helper candidates: strangers as parallel arrays, friends that changed and friends removed.
    /// </summary>
    public class M2C_RequestMate : ProtocolBase
    {
        /// <summary>
        /// Eight arrays in a fixed order. Each is packed with its own count, so their lengths are
        /// carried separately.
        /// </summary>
        public DB_HERO_DATA[] HeroData = new DB_HERO_DATA[0];
        /// <summary>
        /// Per the class comment, these five arrays run in parallel: entry i of cType, pName,
        /// pInviteID, cLevel and lLoginTime belongs with entry i of each of the others.
        /// </summary>
        public byte[] cType = new byte[0];
        public string[] pName = new string[0];
        public string[] pInviteID = new string[0];
        /// <summary>
        /// Bytes, so each level lies between 0 and 255.
        /// </summary>
        public byte[] cLevel = new byte[0];
        public long[] lLoginTime = new long[0];
        /// <summary>
        /// Friends holds full friend records, while DelFriends holds only string ids, the same
        /// shape as pFriendID in M2C_DelFriend.
        /// </summary>
        public M2C_DB_FRIEND_DATA[] Friends = new M2C_DB_FRIEND_DATA[0];
        public string[] DelFriends = new string[0];

        public M2C_RequestMate()
        {
            ID = ProtocolID.M2C_RequestMate;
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
            packer.PackArray(HeroData);
            packer.PackArray(cType);
            packer.PackArray(pName);
            packer.PackArray(pInviteID);
            packer.PackArray(cLevel);
            packer.PackArray(lLoginTime);
            packer.PackArray(Friends);
            packer.PackArray(DelFriends);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            HeroData = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
            // Each read uses the getter for its element type: byte, string, string, byte, long.
            // Reading cLevel with GetArray_string, for instance, would throw off Friends and
            // DelFriends.
            cType = Unpacker.GetArray_byte();
            pName = Unpacker.GetArray_string();
            pInviteID = Unpacker.GetArray_string();
            cLevel = Unpacker.GetArray_byte();
            lLoginTime = Unpacker.GetArray_long();
            Friends = Unpacker.GetArray_ProtocolBase<M2C_DB_FRIEND_DATA>();
            DelFriends = Unpacker.GetArray_string();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            s += ArrayToString(HeroData) + ",";
            s += ArrayToString(cType) + ",";
            s += ArrayToString(pName) + ",";
            s += ArrayToString(pInviteID) + ",";
            s += ArrayToString(cLevel) + ",";
            s += ArrayToString(lLoginTime) + ",";
            // Each array becomes one comma-closed field, so the text form always has eight fields,
            // even when every array is empty.
            s += ArrayToString(Friends) + ",";
            s += ArrayToString(DelFriends) + ",";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseArray(ref p, out HeroData)) return false;
            if (!ParseArray(ref p, out cType)) return false;
            if (!ParseArray(ref p, out pName)) return false;
            if (!ParseArray(ref p, out pInviteID)) return false;
            if (!ParseArray(ref p, out cLevel)) return false;
            if (!ParseArray(ref p, out lLoginTime)) return false;
            if (!ParseArray(ref p, out Friends)) return false;
            // All eight arrays must parse for a true result. A failure partway leaves the earlier
            // arrays replaced and the later ones unchanged.
            if (!ParseArray(ref p, out DelFriends)) return false;
            return true;
        }
    }

    /// <summary>
    /// The raid bosses the player was invited to.
    /// </summary>
    public class M2C_RequestRaidBossInvited : ProtocolBase
    {
        /// <summary>
        /// An array of raid bosses, in contrast to the single record in
        /// M2C_RequestRaidBossInviting.
        /// </summary>
        public DB_RAID_BOSS_DATA[] raid_bosses = new DB_RAID_BOSS_DATA[0];

        public M2C_RequestRaidBossInvited()
        {
            ID = ProtocolID.M2C_RequestRaidBossInvited;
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
            packer.PackArray(raid_bosses);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            raid_bosses = Unpacker.GetArray_ProtocolBase<DB_RAID_BOSS_DATA>();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            s += ArrayToString(raid_bosses) + ",";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseArray(ref p, out raid_bosses)) return false;
            return true;
        }
    }

    /// <summary>
    /// The player's raid boss after inviting.
    /// </summary>
    public class M2C_RequestRaidBossInviting : ProtocolBase
    {
        /// <summary>
        /// A single nested record, not an array. It defaults to an empty DB_RAID_BOSS_DATA so
        /// packing and printing always have an object.
        /// </summary>
        public DB_RAID_BOSS_DATA raid_boss = new DB_RAID_BOSS_DATA();

        public M2C_RequestRaidBossInviting()
        {
            ID = ProtocolID.M2C_RequestRaidBossInviting;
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
            // Packed as a nested protocol with no count in front, unlike the array replies.
            packer.PackProtocolBase(raid_boss);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            raid_boss = Unpacker.GetProtocolBase<DB_RAID_BOSS_DATA>();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            // A single nested record is wrapped in braces, the same as WorldBoss in
            // M2C_UpdateWorldBoss.
            s += "{" + raid_boss.ToString() + "},";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseProtocol(ref p, out raid_boss)) return false;
            return true;
        }
    }

    /// <summary>
    /// Result of sending a mail.
    /// </summary>
    public class M2C_SendMail : ProtocolBase
    {
        /// <summary>
        /// A boolean then a string, the same layout as M2C_AddFriendApply. Only the field names and
        /// the ID differ.
        /// </summary>
        public bool IsSuccess;
        public string Msg = string.Empty;

        public M2C_SendMail()
        {
            ID = ProtocolID.M2C_SendMail;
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
            packer.Pack_boolean(IsSuccess);
            packer.Pack_string(Msg);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            IsSuccess = Unpacker.Get_boolean();
            Msg = Unpacker.Get_string();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            s += (IsSuccess ? "1" : "0") + ",";
            // Example: IsSuccess false with Msg "full" gives "0,full,".
            s += Msg + ",";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseBool(ref p, ref IsSuccess)) return false;
            if (!ParseString(ref p, ref Msg)) return false;
            return true;
        }
    }

    /// <summary>
    /// The friend number (the name is spelled as in ProtocolID).
    /// </summary>
    public class M2C_UPdateFriendNumber : ProtocolBase
    {
        /// <summary>
        /// Signed 64-bit count, packed with Pack_int64 and written in hexadecimal, so 20 shows as
        /// "14,".
        /// </summary>
        public long lFriendNumber;

        public M2C_UPdateFriendNumber()
        {
            ID = ProtocolID.M2C_UPdateFriendNumber;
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
            packer.Pack_int64(lFriendNumber);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            lFriendNumber = Unpacker.Get_int64();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            s += lFriendNumber.ToString("x") + ",";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseLong(ref p, ref lFriendNumber)) return false;
            return true;
        }
    }

    /// <summary>
    /// The player's message.
    /// </summary>
    public class M2C_UpdateMessage : ProtocolBase
    {
        /// <summary>
        /// The only member. An empty string is packed as is and printed as ",".
        /// </summary>
        public string pMessage = string.Empty;

        public M2C_UpdateMessage()
        {
            ID = ProtocolID.M2C_UpdateMessage;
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
            packer.Pack_string(pMessage);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            pMessage = Unpacker.Get_string();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            // The message text goes in as is, followed by the closing comma.
            s += pMessage + ",";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseString(ref p, ref pMessage)) return false;
            return true;
        }
    }

    /// <summary>
    /// The world-boss state.
    /// </summary>
    public class M2C_UpdateWorldBoss : ProtocolBase
    {
        /// <summary>
        /// The same single nested record that M2C_GetWorldBossAward carries as its first member.
        /// </summary>
        public DB_WORLDBOSS_DATA WorldBoss = new DB_WORLDBOSS_DATA();

        public M2C_UpdateWorldBoss()
        {
            ID = ProtocolID.M2C_UpdateWorldBoss;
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
            // The whole body after the base members is this nested record, so its own layout
            // decides how many bytes follow.
            packer.PackProtocolBase(WorldBoss);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            WorldBoss = Unpacker.GetProtocolBase<DB_WORLDBOSS_DATA>();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            s += "{" + WorldBoss.ToString() + "},";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            // WorldBoss is assigned through out by ParseProtocol, and its result is this method's
            // result.
            if (!ParseProtocol(ref p, out WorldBoss)) return false;
            return true;
        }
    }
}
