// Requests the client sends: the account login, the disconnect command and the C2M_ messages.
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// Login to the account server.
    /// </summary>
    public class C2A_Login : ProtocolBase
    {
        /// <summary>
        /// Defaults to an empty string, so a request packed or printed before the caller sets an
        /// account still writes a value.
        /// </summary>
        public string pAccount = string.Empty;
        /// <summary>
        /// Stays zero unless set; DefaultToString shows it in hex, so version 256 prints as 100.
        /// </summary>
        public uint uVersion;

        /// <summary>
        /// Sets only the message ID; the fields keep their initializers until the caller fills them
        /// or an unpack or parse overwrites them.
        /// </summary>
        public C2A_Login()
        {
            ID = ProtocolID.C2A_Login;
        }

        /// <summary>
        /// Builds Data in one pass: the ID as an unsigned 32-bit value first when packID is true,
        /// then the members through the virtual PackMembers; with false, Data starts directly with
        /// the members and must be read back with unpackID false.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        /// <summary>
        /// Mirrors DefaultPack: reads the ID only when unpackID is true, fills the members in
        /// packing order, then stores the unpacker's final Index in UnpackedIndex so the caller
        /// knows where reading stopped.
        /// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }

        /// <summary>
        /// Base members go first, then the account, then the version; UnpackMembers must read the
        /// same types in exactly this order, or every later field shifts.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_string(pAccount);
            packer.Pack_uint32(uVersion);
        }

        /// <summary>
        /// Reads in the same order PackMembers wrote, base members first.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            pAccount = Unpacker.Get_string();
            uVersion = Unpacker.Get_uint32();
        }

        /// <summary>
        /// Writes each field followed by a comma, with numbers in lowercase hex: account abc with
        /// version 10 gives "abc,a,".
        /// </summary>
        public override string DefaultToString()
        {
            string s = string.Empty;
            s += pAccount + ",";
            s += uVersion.ToString("x") + ",";
            return s;
        }

        /// <summary>
        /// Reads fields back in the DefaultToString order, each Parse call consuming from p; an
        /// empty string counts as success and leaves every field untouched, and the first failing
        /// field stops parsing with the fields before it already overwritten.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseString(ref p, ref pAccount)) return false;
            if (!ParseUInt(ref p, ref uVersion)) return false;
            return true;
        }
    }

    /// <summary>
    /// Tells the server the client disconnects.
    /// </summary>
    public class CMD_Disconnect : ProtocolBase
    {
        /// <summary>
        /// Has no fields of its own; PackMembers and UnpackMembers are not overridden, so only
        /// whatever ProtocolBase packs follows the optional ID.
        /// </summary>
        public CMD_Disconnect()
        {
            ID = ProtocolID.CMD_Disconnect;
        }

        /// <summary>
        /// With packID true, Data holds the ID and then the base members; with false, it holds only
        /// the base members.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        /// <summary>
        /// UnpackedIndex still records where reading stopped, even though no fields are read here.
        /// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }

        /// <summary>
        /// Returns true without touching p, so any text passed in stays unconsumed.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            return true;
        }
    }

    /// <summary>
    /// Friend request.
    /// </summary>
    public class C2M_AddFriendApply : ProtocolBase
    {
        /// <summary>
        /// invitee_id and invite_id differ by one letter; PackMembers sends invitee_id first, so
        /// mixing them up swaps the two values on the wire without any error.
        /// </summary>
        public string invitee_id = string.Empty;
        public string invite_id = string.Empty;
        public string invite_name = string.Empty;
        /// <summary>
        /// Packed as a signed 64-bit value; DefaultToString shows a negative value in two's
        /// complement hex, so -1 prints as ffffffffffffffff.
        /// </summary>
        public long invite_leader;
        /// <summary>
        /// A byte, so only 0 to 255 fit; it is the last field on the wire.
        /// </summary>
        public byte invite_level;

        /// <summary>
        /// The three strings start empty and the two numbers start at zero until the caller fills
        /// them.
        /// </summary>
        public C2M_AddFriendApply()
        {
            ID = ProtocolID.C2M_AddFriendApply;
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
        /// Three strings, then the 64-bit value and the byte; UnpackMembers reads the same sequence
        /// with the same widths.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_string(invitee_id);
            packer.Pack_string(invite_id);
            packer.Pack_string(invite_name);
            packer.Pack_int64(invite_leader);
            packer.Pack_byte(invite_level);
        }

        /// <summary>
        /// Changing any Get_ call here without the matching Pack_ call breaks every field after it.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            invitee_id = Unpacker.Get_string();
            invite_id = Unpacker.Get_string();
            invite_name = Unpacker.Get_string();
            invite_leader = Unpacker.Get_int64();
            invite_level = Unpacker.Get_byte();
        }

        /// <summary>
        /// A leader value of 255 with level 10 ends the text as "ff,a,".
        /// </summary>
        public override string DefaultToString()
        {
            string s = string.Empty;
            s += invitee_id + ",";
            s += invite_id + ",";
            s += invite_name + ",";
            s += invite_leader.ToString("x") + ",";
            s += invite_level.ToString("x") + ",";
            return s;
        }

        /// <summary>
        /// Parses in packing order; ParseLong and ParseByte must accept what DefaultToString wrote
        /// for a text round trip to restore the same values.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseString(ref p, ref invitee_id)) return false;
            if (!ParseString(ref p, ref invite_id)) return false;
            if (!ParseString(ref p, ref invite_name)) return false;
            if (!ParseLong(ref p, ref invite_leader)) return false;
            if (!ParseByte(ref p, ref invite_level)) return false;
            return true;
        }
    }

    /// <summary>
    /// Asks for the award records.
    /// </summary>
    public class C2M_AwardRecord : ProtocolBase
    {
        /// <summary>
        /// A request with no fields; its payload is only the ID and the base members.
        /// </summary>
        public C2M_AwardRecord()
        {
            ID = ProtocolID.C2M_AwardRecord;
        }

        /// <summary>
        /// Same layout as every field-less request here: optional ID, then the base members.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        /// <summary>
        /// Reads no fields of its own, so UnpackedIndex ends just past the ID and base members.
        /// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }

        /// <summary>
        /// Ignores p entirely and reports success.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            return true;
        }
    }

    /// <summary>
    /// Answers a friend request.
    /// </summary>
    public class C2M_CheckAdd : ProtocolBase
    {
        /// <summary>
        /// UserID and UserName come first on the wire, FriendID and FriendName after them.
        /// </summary>
        public string UserID = string.Empty;
        public string UserName = string.Empty;
        public string FriendID = string.Empty;
        public string FriendName = string.Empty;
        /// <summary>
        /// Stays false unless set, so a request built without it packs false.
        /// </summary>
        public bool IsAgree;

        public C2M_CheckAdd()
        {
            ID = ProtocolID.C2M_CheckAdd;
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
        /// Four strings, then one boolean through Pack_boolean; the boolean travels last.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_string(UserID);
            packer.Pack_string(UserName);
            packer.Pack_string(FriendID);
            packer.Pack_string(FriendName);
            packer.Pack_boolean(IsAgree);
        }

        /// <summary>
        /// Get_boolean reads the final field, matching the Pack_boolean call in PackMembers.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            UserID = Unpacker.Get_string();
            UserName = Unpacker.Get_string();
            FriendID = Unpacker.Get_string();
            FriendName = Unpacker.Get_string();
            IsAgree = Unpacker.Get_boolean();
        }

        /// <summary>
        /// IsAgree is written as "1" or "0", so the strings a, b, c and d with agreement give
        /// "a,b,c,d,1,".
        /// </summary>
        public override string DefaultToString()
        {
            string s = string.Empty;
            s += UserID + ",";
            s += UserName + ",";
            s += FriendID + ",";
            s += FriendName + ",";
            s += (IsAgree ? "1" : "0") + ",";
            return s;
        }

        /// <summary>
        /// ParseBool reads the last field; if it fails, the four strings have already been
        /// replaced.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseString(ref p, ref UserID)) return false;
            if (!ParseString(ref p, ref UserName)) return false;
            if (!ParseString(ref p, ref FriendID)) return false;
            if (!ParseString(ref p, ref FriendName)) return false;
            if (!ParseBool(ref p, ref IsAgree)) return false;
            return true;
        }
    }

    /// <summary>
    /// Removes a friend.
    /// </summary>
    public class C2M_DelFriend : ProtocolBase
    {
        /// <summary>
        /// Both identifiers start empty, so an unfilled request packs two empty strings.
        /// </summary>
        public string pUserID = string.Empty;
        public string pFriendID = string.Empty;

        public C2M_DelFriend()
        {
            ID = ProtocolID.C2M_DelFriend;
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
        /// Two strings, user first; UnpackMembers depends on that order.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_string(pUserID);
            packer.Pack_string(pFriendID);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            pUserID = Unpacker.Get_string();
            pFriendID = Unpacker.Get_string();
        }

        /// <summary>
        /// User then friend, each followed by a comma, such as "a,b,".
        /// </summary>
        public override string DefaultToString()
        {
            string s = string.Empty;
            s += pUserID + ",";
            s += pFriendID + ",";
            return s;
        }

        /// <summary>
        /// An empty p leaves both identifiers as they were.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseString(ref p, ref pUserID)) return false;
            if (!ParseString(ref p, ref pFriendID)) return false;
            return true;
        }
    }

    /// <summary>
    /// Deletes a mail.
    /// </summary>
    public class C2M_DelMail : ProtocolBase
    {
        /// <summary>
        /// The mail's identifier as a signed 64-bit value; it is the only field after the base
        /// members.
        /// </summary>
        public long UniqID;

        public C2M_DelMail()
        {
            ID = ProtocolID.C2M_DelMail;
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
            // Eight bytes per the int64 packer call, with nothing after it.
            packer.Pack_int64(UniqID);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            UniqID = Unpacker.Get_int64();
        }

        /// <summary>
        /// An id of 4096 prints as "1000,".
        /// </summary>
        public override string DefaultToString()
        {
            string s = string.Empty;
            s += UniqID.ToString("x") + ",";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            // ParseLong must read back the hex text written above for the id to survive a round
            // trip.
            if (!ParseLong(ref p, ref UniqID)) return false;
            return true;
        }
    }

    /// <summary>
    /// Ends the tutorial, with the invite code entered (if any).
    /// </summary>
    public class C2M_FinishTutorial : ProtocolBase
    {
        /// <summary>
        /// Empty by default, so finishing without an invite code still sends an empty string rather
        /// than leaving the field out.
        /// </summary>
        public string pInvite = string.Empty;

        public C2M_FinishTutorial()
        {
            ID = ProtocolID.C2M_FinishTutorial;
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
        /// One string after the base members; the field is always present even when empty.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_string(pInvite);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            pInvite = Unpacker.Get_string();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            s += pInvite + ",";
            return s;
        }

        /// <summary>
        /// An empty p returns before ParseString, so pInvite keeps its current value instead of
        /// being cleared.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseString(ref p, ref pInvite)) return false;
            return true;
        }
    }

    /// <summary>
    /// Asks for the events.
    /// </summary>
    public class C2M_GetActivity : ProtocolBase
    {
        /// <summary>
        /// Another request with no fields; only the ID tells it apart from the other field-less
        /// requests.
        /// </summary>
        public C2M_GetActivity()
        {
            ID = ProtocolID.C2M_GetActivity;
        }

        /// <summary>
        /// Data holds the ID and base members when packID is true, otherwise only the base members.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        /// <summary>
        /// UnpackedIndex marks the end of the ID and base members, since nothing else is read.
        /// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }

        /// <summary>
        /// Returns true and consumes nothing from p.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            return true;
        }
    }

    /// <summary>
    /// Asks for the awards.
    /// </summary>
    public class C2M_GetAward : ProtocolBase
    {
        /// <summary>
        /// Has no fields; the ID set here is all that distinguishes it from the other empty
        /// requests.
        /// </summary>
        public C2M_GetAward()
        {
            ID = ProtocolID.C2M_GetAward;
        }

        /// <summary>
        /// Packing follows the shared pattern: optional ID, then PackMembers from ProtocolBase.
        /// </summary>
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
        /// Accepts any text without reading it.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            return true;
        }
    }

    /// <summary>
    /// Asks for the notification times.
    /// </summary>
    public class C2M_GetNotifyData : ProtocolBase
    {
        /// <summary>
        /// Only the ID is set; there are no fields to fill before sending.
        /// </summary>
        public C2M_GetNotifyData()
        {
            ID = ProtocolID.C2M_GetNotifyData;
        }

        /// <summary>
        /// The buffer in Data is rebuilt from scratch on every call, replacing any earlier one.
        /// </summary>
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
        /// Always succeeds and leaves p as given.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            return true;
        }
    }

    /// <summary>
    /// Claims the world-boss award.
    /// </summary>
    public class C2M_GetWorldBossAward : ProtocolBase
    {
        /// <summary>
        /// Carries no fields; calling DefaultPack is enough to produce Data.
        /// </summary>
        public C2M_GetWorldBossAward()
        {
            ID = ProtocolID.C2M_GetWorldBossAward;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        /// <summary>
        /// The ID is read only when unpackID is true, so the flag must match the one used when
        /// packing.
        /// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }

        /// <summary>
        /// Returns true without reading p.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            return true;
        }
    }

    /// <summary>
    /// Asks for the world-boss ranking (IsLast: of the last turn).
    /// </summary>
    public class C2M_GetWorldBossRank : ProtocolBase
    {
        /// <summary>
        /// Stays false unless set, so a bare request sends false.
        /// </summary>
        public bool IsLast;

        public C2M_GetWorldBossRank()
        {
            ID = ProtocolID.C2M_GetWorldBossRank;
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
        /// One boolean after the base members.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_boolean(IsLast);
        }

        /// <summary>
        /// Get_boolean must read exactly the value Pack_boolean wrote.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            IsLast = Unpacker.Get_boolean();
        }

        /// <summary>
        /// Prints "1," when IsLast is true and "0," when it is false.
        /// </summary>
        public override string DefaultToString()
        {
            string s = string.Empty;
            s += (IsLast ? "1" : "0") + ",";
            return s;
        }

        /// <summary>
        /// An empty p keeps IsLast at its current value.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseBool(ref p, ref IsLast)) return false;
            return true;
        }
    }

    /// <summary>
    /// Purchases to confirm: receipts and their signatures.
    /// </summary>
    public class C2M_InAppBilling : ProtocolBase
    {
        /// <summary>
        /// Both start as empty arrays, so PackArray and ArrayToString get an array even if the
        /// caller never fills them.
        /// </summary>
        public string[] pJson = new string[0];
        public string[] pSignature = new string[0];

        public C2M_InAppBilling()
        {
            ID = ProtocolID.C2M_InAppBilling;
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
        /// pJson goes out first and pSignature second through separate PackArray calls; nothing
        /// here checks that the two have the same length, so the caller keeps each receipt at the
        /// same index as its signature.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.PackArray(pJson);
            packer.PackArray(pSignature);
        }

        /// <summary>
        /// Replaces both field references with what GetArray_string returns, in the same order they
        /// were packed.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            pJson = Unpacker.GetArray_string();
            pSignature = Unpacker.GetArray_string();
        }

        /// <summary>
        /// Each array is turned to text by ArrayToString and followed by a comma.
        /// </summary>
        public override string DefaultToString()
        {
            string s = string.Empty;
            s += ArrayToString(pJson) + ",";
            s += ArrayToString(pSignature) + ",";
            return s;
        }

        /// <summary>
        /// ParseArray uses out, so pJson is already reassigned if parsing then fails at pSignature.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseArray(ref p, out pJson)) return false;
            if (!ParseArray(ref p, out pSignature)) return false;
            return true;
        }
    }

    /// <summary>
    /// Locks or unlocks a friend.
    /// </summary>
    public class C2M_LockFriend : ProtocolBase
    {
        /// <summary>
        /// Starts empty; the lock flag follows it on the wire.
        /// </summary>
        public string FriendID = string.Empty;
        /// <summary>
        /// Stays false unless set, so a request built without it sends false.
        /// </summary>
        public bool IsLock;

        public C2M_LockFriend()
        {
            ID = ProtocolID.C2M_LockFriend;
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
        /// The string first, then the boolean; UnpackMembers reads them in that order.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_string(FriendID);
            packer.Pack_boolean(IsLock);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            FriendID = Unpacker.Get_string();
            IsLock = Unpacker.Get_boolean();
        }

        /// <summary>
        /// The friend id, then "1" or "0" for the flag, such as "a,1,".
        /// </summary>
        public override string DefaultToString()
        {
            string s = string.Empty;
            s += FriendID + ",";
            s += (IsLock ? "1" : "0") + ",";
            return s;
        }

        /// <summary>
        /// A failure on the flag still leaves FriendID replaced.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseString(ref p, ref FriendID)) return false;
            if (!ParseBool(ref p, ref IsLock)) return false;
            return true;
        }
    }

    /// <summary>
    /// Locks or unlocks a mail.
    /// </summary>
    public class C2M_LockMail : ProtocolBase
    {
        /// <summary>
        /// The same kind of 64-bit identifier that C2M_DelMail sends, followed on the wire by the
        /// lock flag.
        /// </summary>
        public long UniqID;
        public bool IsLock;

        public C2M_LockMail()
        {
            ID = ProtocolID.C2M_LockMail;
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
        /// Eight-byte id first, then the boolean; swapping these two calls would break the unpack.
        /// </summary>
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

        /// <summary>
        /// UniqID 255 with IsLock true gives "ff,1,".
        /// </summary>
        public override string DefaultToString()
        {
            string s = string.Empty;
            s += UniqID.ToString("x") + ",";
            s += (IsLock ? "1" : "0") + ",";
            return s;
        }

        /// <summary>
        /// ParseLong runs before ParseBool, matching the text order above.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseLong(ref p, ref UniqID)) return false;
            if (!ParseBool(ref p, ref IsLock)) return false;
            return true;
        }
    }

    /// <summary>
    /// Sets player flag bits.
    /// </summary>
    public class C2M_ModifyFlag : ProtocolBase
    {
        /// <summary>
        /// A 32-bit mask sent as is; DefaultToString writes 5 as "5," and 26 as "1a,".
        /// </summary>
        public uint add;

        public C2M_ModifyFlag()
        {
            ID = ProtocolID.C2M_ModifyFlag;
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
        /// A single unsigned 32-bit value after the base members.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_uint32(add);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            add = Unpacker.Get_uint32();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            s += add.ToString("x") + ",";
            return s;
        }

        /// <summary>
        /// An empty p keeps add at its current value.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseUInt(ref p, ref add)) return false;
            return true;
        }
    }

    /// <summary>
    /// Asks for the stage point records.
    /// </summary>
    public class C2M_PointRecord : ProtocolBase
    {
        /// <summary>
        /// A request with no fields; the ID alone marks it.
        /// </summary>
        public C2M_PointRecord()
        {
            ID = ProtocolID.C2M_PointRecord;
        }

        /// <summary>
        /// Like the other empty requests, Data is the optional ID plus the base members.
        /// </summary>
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
        /// Returns true without consuming p.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            return true;
        }
    }

    /// <summary>
    /// Asks for the raid bosses the player was invited to.
    /// </summary>
    public class C2M_RequestRaidBossInvited : ProtocolBase
    {
        /// <summary>
        /// Has no fields; only the ID is set.
        /// </summary>
        public C2M_RequestRaidBossInvited()
        {
            ID = ProtocolID.C2M_RequestRaidBossInvited;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        /// <summary>
        /// UnpackedIndex marks where the base members end.
        /// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }

        /// <summary>
        /// Accepts any text and reads none of it.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            return true;
        }
    }

    /// <summary>
    /// Invites friends to the player's raid boss.
    /// </summary>
    public class C2M_RequestRaidBossInviting : ProtocolBase
    {
        /// <summary>
        /// Starts as an empty array, so a request sent before anyone is added packs an empty array.
        /// </summary>
        public string[] inviting = new string[0];

        public C2M_RequestRaidBossInviting()
        {
            ID = ProtocolID.C2M_RequestRaidBossInviting;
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
        /// The whole array goes through one PackArray call after the base members.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.PackArray(inviting);
        }

        /// <summary>
        /// GetArray_string returns the array that replaces the field.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            inviting = Unpacker.GetArray_string();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            s += ArrayToString(inviting) + ",";
            return s;
        }

        /// <summary>
        /// ParseArray assigns inviting through out, replacing the old array whenever it returns.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseArray(ref p, out inviting)) return false;
            return true;
        }
    }

    /// <summary>
    /// Claims an award (cType: ENUM_AWARD_CONDITION).
    /// </summary>
    public class C2M_SaveAward : ProtocolBase
    {
        /// <summary>
        /// The award as an unsigned 32-bit id.
        /// </summary>
        public uint uAwardID;
        /// <summary>
        /// Kept as a raw byte, so a caller passing an enum value must cast it, and only 0 to 255
        /// fit.
        /// </summary>
        public byte cType;

        public C2M_SaveAward()
        {
            ID = ProtocolID.C2M_SaveAward;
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
        /// Award id first as 32 bits, then the type byte; the unpack order matches.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_uint32(uAwardID);
            packer.Pack_byte(cType);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            uAwardID = Unpacker.Get_uint32();
            cType = Unpacker.Get_byte();
        }

        /// <summary>
        /// Id 300 with type 2 prints "12c,2,".
        /// </summary>
        public override string DefaultToString()
        {
            string s = string.Empty;
            s += uAwardID.ToString("x") + ",";
            s += cType.ToString("x") + ",";
            return s;
        }

        /// <summary>
        /// A failure in ParseByte leaves uAwardID already updated.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseUInt(ref p, ref uAwardID)) return false;
            if (!ParseByte(ref p, ref cType)) return false;
            return true;
        }
    }

    /// <summary>
    /// Sends a mail.
    /// </summary>
    public class C2M_SendMail : ProtocolBase
    {
        /// <summary>
        /// ReceiverID and Receiver are separate strings; both are packed, ReceiverID first.
        /// </summary>
        public string ReceiverID = string.Empty;
        public string Receiver = string.Empty;
        /// <summary>
        /// Title and Content also start empty, so an unfilled mail packs four empty strings.
        /// </summary>
        public string Title = string.Empty;
        public string Content = string.Empty;

        public C2M_SendMail()
        {
            ID = ProtocolID.C2M_SendMail;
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
        /// Four strings in fixed order, the receiver pair ahead of Title and Content.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_string(ReceiverID);
            packer.Pack_string(Receiver);
            packer.Pack_string(Title);
            packer.Pack_string(Content);
        }

        /// <summary>
        /// Reads the four strings in the same order they were packed.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            ReceiverID = Unpacker.Get_string();
            Receiver = Unpacker.Get_string();
            Title = Unpacker.Get_string();
            Content = Unpacker.Get_string();
        }

        /// <summary>
        /// Each field is appended as it is, followed by a comma.
        /// </summary>
        public override string DefaultToString()
        {
            string s = string.Empty;
            s += ReceiverID + ",";
            s += Receiver + ",";
            s += Title + ",";
            s += Content + ",";
            return s;
        }

        /// <summary>
        /// Stops at the first failing field, leaving the earlier ones replaced.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseString(ref p, ref ReceiverID)) return false;
            if (!ParseString(ref p, ref Receiver)) return false;
            if (!ParseString(ref p, ref Title)) return false;
            if (!ParseString(ref p, ref Content)) return false;
            return true;
        }
    }

    /// <summary>
    /// Reports a tutorial step by name.
    /// </summary>
    public class C2M_Tutorial : ProtocolBase
    {
        /// <summary>
        /// Starts empty; the caller sets the step name before packing.
        /// </summary>
        public string name = string.Empty;

        public C2M_Tutorial()
        {
            ID = ProtocolID.C2M_Tutorial;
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
        /// One string after the base members.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_string(name);
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            name = Unpacker.Get_string();
        }

        public override string DefaultToString()
        {
            string s = string.Empty;
            s += name + ",";
            return s;
        }

        /// <summary>
        /// An empty p keeps name unchanged.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseString(ref p, ref name)) return false;
            return true;
        }
    }

    /// <summary>
    /// The highest friend number the player has seen.
    /// </summary>
    public class C2M_UpdateFriendNumber : ProtocolBase
    {
        /// <summary>
        /// Signed 64-bit; DefaultToString writes it in hex, so 31 prints as 1f.
        /// </summary>
        public long lFriendNumber;

        public C2M_UpdateFriendNumber()
        {
            ID = ProtocolID.C2M_UpdateFriendNumber;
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
        /// Sent as eight bytes, the only field after the base members.
        /// </summary>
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

        /// <summary>
        /// ParseLong must read back the hex form written by DefaultToString.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (!ParseLong(ref p, ref lFriendNumber)) return false;
            return true;
        }
    }

    /// <summary>
    /// Asks for the world-boss state.
    /// </summary>
    public class C2M_UpdateWorldBoss : ProtocolBase
    {
        /// <summary>
        /// A request with no fields; only the ID is set.
        /// </summary>
        public C2M_UpdateWorldBoss()
        {
            ID = ProtocolID.C2M_UpdateWorldBoss;
        }

        /// <summary>
        /// Data holds the optional ID and the base members.
        /// </summary>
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
        /// Like the other field-less requests, accepts any text and consumes none of it.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            return true;
        }
    }
}
