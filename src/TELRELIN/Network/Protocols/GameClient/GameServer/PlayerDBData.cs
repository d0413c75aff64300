/*
 * Defines network messages for a player's stored record, a hero's exploration state and a hero's
 * record, each able to pack itself into a binary buffer, unpack from one, print itself as
 * comma-separated text and parse that text back. Every type keeps one field order across
 * PackMembers/UnpackMembers and another across DefaultToString/DefaultParse, and each writes or
 * reads its base class first. Children are nested: PlayerDBData holds arrays of protocol objects
 * and two single objects, and DB_HERO_DATA holds one DB_EXPLORE_DATA. DB_HERO_DATA also looks up
 * its static hero, skill and trait records by id and caches them in fields that are neither packed
 * nor printed. It derives stats, costs and limits from those records, and packs team positions and
 * status bits into its flag word.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 玩家数据库返回
    /// </summary>
    public class PlayerDBData : ProtocolBase
    {
        public long login_id;			// long
        public long lPoints;			// long
        public long lFreePoints;		// long
        public long lTotalPoints;		// long
        public long lTotalFreePoints;	// long
        public byte cLevel;				// byte
        public long lExp;				// long
        public string pName;			// string
        public uint uFlag;				// uint
        public byte cType;				// byte
        public byte cServant;			// byte
        public long lMoney;				// long
        public long lTicket;			// long
        public long lReputation;		// long
        public long lEnergy;			// long
        /// <summary>
        /// Declared as a short array; it is written with PackArray and read back with
        /// GetArray_int16, so its length travels with the data.
        /// </summary>
        public short[] night_feeling;	// short
        public long lCreateTime;		// long
        public byte cPointBetTimes;		// byte
        public long lLoginTime;			// long
        /// <summary>
        /// Each element is a full protocol object, read back through
        /// GetArray_ProtocolBase&lt;M2C_CreateBattle&gt;.
        /// </summary>
        public M2C_CreateBattle[] BattleData; // M2C_CreateBattle
        public string pMessage;			// string
        public string pIPAddress;		// string
        public string sAccount;			// string
        public long lgovernmet;			// long
        public long lLeader;			// long
        public string pInviteId;		// string
        public long lFriendNumber;		// long
        public int HeroLimit;			// int
        public int ItemLimit;			// int
        public int FriendLimitEx;		// int
        public uint uBuyEnergyTimes;	// uint
        public long lBuyEnergyTimesDate;// long
        public uint InviteNumber;		// uint
        public bool IsInvite;			// bool
        public DB_HEROBOOK_DATA[] HeroBookList;	// protocol
        public DB_POINT_RECORD[] PointRecords;	// protocol
        public M2C_ACTIVITYLOG_DATA[] ActivityLogData;	// protocol
        public DB_ACTIVITYAWARD_DATA[] ActivitySoloAwardList;	// protocol
        public M2C_DB_AWARD_DATA[] Awards; // protocol
        public DB_AWARD_RECORD[] AwardRecords;// protocol
        /// <summary>
        /// WorldBoss and NotifyToken are single nested objects written without their own protocol
        /// ID, as the false passed to PackProtocolBase shows.
        /// </summary>
        public DB_WORLDBOSS_DATA WorldBoss;// protocol
		public C2A_NotifyToken NotifyToken;	// protocol
        public long UpdateTime;

        /// <summary>
        /// Arrays start empty and the two nested objects are built up front, so a fresh instance
        /// has no null members. DefaultToString calls WorldBoss.ToString() and
        /// NotifyToken.ToString() directly and would throw on null.
        /// </summary>
        public PlayerDBData()
        {
            // DefaultPack writes this ID first when packID is true, and DefaultUnpack reads it
            // back when unpackID is true.
            ID = ProtocolID.PlayerDBData;
            pName = string.Empty;
            night_feeling = new short[0];
            BattleData = new M2C_CreateBattle[0];
            pMessage = string.Empty;
            pIPAddress = string.Empty;
            sAccount = string.Empty;
            pInviteId = string.Empty;
            HeroBookList = new DB_HEROBOOK_DATA[0];
            PointRecords = new DB_POINT_RECORD[0];
            ActivityLogData = new M2C_ACTIVITYLOG_DATA[0];
            ActivitySoloAwardList = new DB_ACTIVITYAWARD_DATA[0];
            Awards = new M2C_DB_AWARD_DATA[0];
            AwardRecords = new DB_AWARD_RECORD[0];
            WorldBoss = new DB_WORLDBOSS_DATA();
            NotifyToken = new C2A_NotifyToken();
        }

        public override void DefaultPack(bool packID)
        {
            // A new packer is used on each call, so Data holds only this message and not anything
            // packed earlier.
            BinaryPacker packer = new BinaryPacker();

            // The ID prefix is optional; the reading side must pass the same choice to
            // DefaultUnpack, or every later field is read from the wrong offset.
            if (packID)
                packer.PackU32((uint)ID);

			PackMembers(ref packer);

            // The packed bytes are kept in Data, replacing any previous buffer.
            Data = packer.GetBuffer();
        }

        /// <summary>
        /// UnpackMembers reads exactly this sequence of types in this order. Any field added,
        /// removed, retyped or moved here must change at the same position there, or every field
        /// after it is misread.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            // Base members come first on the wire, matching base.UnpackMembers at the start of
            // UnpackMembers.
            base.PackMembers(ref packer);
            packer.Pack_int64(login_id);
            packer.Pack_int64(lPoints);
            packer.Pack_int64(lFreePoints);
            packer.Pack_int64(lTotalPoints);
            packer.Pack_int64(lTotalFreePoints);
            packer.Pack_byte(cLevel);
            packer.Pack_int64(lExp);
            packer.Pack_string(pName);
            packer.Pack_uint32(uFlag);
            packer.Pack_byte(cType);
            packer.Pack_byte(cServant);
            packer.Pack_int64(lMoney);
            packer.Pack_int64(lTicket);
            packer.Pack_int64(lReputation);
            packer.Pack_int64(lEnergy);
            packer.PackArray(night_feeling);
            packer.Pack_int64(lCreateTime);
            packer.Pack_byte(cPointBetTimes);
            packer.Pack_int64(lLoginTime);
            packer.PackArray(BattleData);
            packer.Pack_string(pMessage);
            packer.Pack_string(pIPAddress);
            packer.Pack_string(sAccount);
            packer.Pack_int64(lgovernmet);
            packer.Pack_int64(lLeader);
            packer.Pack_string(pInviteId);
            packer.Pack_int64(lFriendNumber);
            packer.Pack_int32(HeroLimit);
            packer.Pack_int32(ItemLimit);
            packer.Pack_int32(FriendLimitEx);
            packer.Pack_uint32(uBuyEnergyTimes);
            packer.Pack_int64(lBuyEnergyTimesDate);
            packer.Pack_uint32(InviteNumber);
            packer.Pack_boolean(IsInvite);
            packer.PackArray(HeroBookList);
            packer.PackArray(PointRecords);
            packer.PackArray(ActivityLogData);
            packer.PackArray(ActivitySoloAwardList);
            packer.PackArray(Awards);
            packer.PackArray(AwardRecords);
            // Both nested objects are written with false, meaning no ID prefix; UnpackMembers
            // reads them with GetProtocolBase(false), and the two flags have to agree.
            packer.PackProtocolBase(WorldBoss, false);
            packer.PackProtocolBase(NotifyToken, false);
            packer.Pack_int64(UpdateTime);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            // Reading starts at the beginning of UnpackData.
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
                ID = (ProtocolID)Unpacker.GetU32();

			UnpackMembers(ref Unpacker);

			// UnpackedIndex keeps the unpacker's position after the last field, which tells how
			// many bytes this message used.
			UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            // Base fields are read first, matching the order in PackMembers.
            base.UnpackMembers(ref Unpacker);
            login_id = Unpacker.Get_int64();
            lPoints = Unpacker.Get_int64();
            lFreePoints = Unpacker.Get_int64();
            lTotalPoints = Unpacker.Get_int64();
            lTotalFreePoints = Unpacker.Get_int64();
            cLevel = Unpacker.Get_byte();
            lExp = Unpacker.Get_int64();
            pName = Unpacker.Get_string();
            uFlag = Unpacker.Get_uint32();
            cType = Unpacker.Get_byte();
            cServant = Unpacker.Get_byte();
            lMoney = Unpacker.Get_int64();
            lTicket = Unpacker.Get_int64();
            lReputation = Unpacker.Get_int64();
            lEnergy = Unpacker.Get_int64();
            night_feeling = Unpacker.GetArray_int16();
            lCreateTime = Unpacker.Get_int64();
            cPointBetTimes = Unpacker.Get_byte();
            lLoginTime = Unpacker.Get_int64();
            BattleData = Unpacker.GetArray_ProtocolBase<M2C_CreateBattle>();
            pMessage = Unpacker.Get_string();
            pIPAddress = Unpacker.Get_string();
            sAccount = Unpacker.Get_string();
            lgovernmet = Unpacker.Get_int64();
            lLeader = Unpacker.Get_int64();
            pInviteId = Unpacker.Get_string();
            lFriendNumber = Unpacker.Get_int64();
            HeroLimit = Unpacker.Get_int32();
            ItemLimit = Unpacker.Get_int32();
            FriendLimitEx = Unpacker.Get_int32();
            uBuyEnergyTimes = Unpacker.Get_uint32();
            lBuyEnergyTimesDate = Unpacker.Get_int64();
            InviteNumber = Unpacker.Get_uint32();
            IsInvite = Unpacker.Get_boolean();
            HeroBookList = Unpacker.GetArray_ProtocolBase<DB_HEROBOOK_DATA>();
            PointRecords = Unpacker.GetArray_ProtocolBase<DB_POINT_RECORD>();
            ActivityLogData = Unpacker.GetArray_ProtocolBase<M2C_ACTIVITYLOG_DATA>();
            ActivitySoloAwardList = Unpacker.GetArray_ProtocolBase<DB_ACTIVITYAWARD_DATA>();
            Awards = Unpacker.GetArray_ProtocolBase<M2C_DB_AWARD_DATA>();
            AwardRecords = Unpacker.GetArray_ProtocolBase<DB_AWARD_RECORD>();
            // The false matches the false given to PackProtocolBase in PackMembers: the nested
            // object carries no ID.
            WorldBoss = Unpacker.GetProtocolBase<DB_WORLDBOSS_DATA>(false);
            NotifyToken = Unpacker.GetProtocolBase<C2A_NotifyToken>(false);
            UpdateTime = Unpacker.Get_int64();
        }

        /// <summary>
        /// Builds one line in which each field ends with a comma. Numbers are printed in lowercase
        /// hex, strings as they are, the bool as 1 or 0, and arrays through ArrayToString.
        /// DefaultParse reads the fields back in the same order.
        /// </summary>
        public override string DefaultToString()
        {
            string p = base.DefaultToString();
            // Base text is wrapped as {base}, only when it is not empty. DefaultParse recognises
            // this wrapper by a leading brace.
            if (p != string.Empty)
                p = "{" + p + "},";
            // With ToString("x") a login_id of 255 is written as "ff,", and 4096 as "1000,".
            p += login_id.ToString("x") + ",";
            p += lPoints.ToString("x") + ",";
            p += lFreePoints.ToString("x") + ",";
            p += lTotalPoints.ToString("x") + ",";
            p += lTotalFreePoints.ToString("x") + ",";
            p += cLevel.ToString("x") + ",";
            p += lExp.ToString("x") + ",";
            // Strings are appended without quoting or escaping.
            p += pName + ",";
            p += uFlag.ToString("x") + ",";
            p += cType.ToString("x") + ",";
            p += cServant.ToString("x") + ",";
            p += lMoney.ToString("x") + ",";
            p += lTicket.ToString("x") + ",";
            p += lReputation.ToString("x") + ",";
            p += lEnergy.ToString("x") + ",";
            p += ProtocolBase.ArrayToString(night_feeling) + ",";
            p += lCreateTime.ToString("x") + ",";
            p += cPointBetTimes.ToString("x") + ",";
            p += lLoginTime.ToString("x") + ",";
            p += ProtocolBase.ArrayToString(BattleData) + ",";
            p += pMessage + ",";
            p += pIPAddress + ",";
            p += sAccount + ",";
            p += lgovernmet.ToString("x") + ",";
            p += lLeader.ToString("x") + ",";
            p += pInviteId + ",";
            p += lFriendNumber.ToString("x") + ",";
            p += HeroLimit.ToString("x") + ",";
            p += ItemLimit.ToString("x") + ",";
            p += FriendLimitEx.ToString("x") + ",";
            p += uBuyEnergyTimes.ToString("x") + ",";
            p += lBuyEnergyTimesDate.ToString("x") + ",";
            p += InviteNumber.ToString("x") + ",";
            // The bool is written as a digit and not as True or False.
            p += (IsInvite ? "1" : "0") + ",";
            p += ProtocolBase.ArrayToString(HeroBookList) + ",";
            p += ProtocolBase.ArrayToString(PointRecords) + ",";
            p += ProtocolBase.ArrayToString(ActivityLogData) + ",";
            p += ProtocolBase.ArrayToString(ActivitySoloAwardList) + ",";
            p += ProtocolBase.ArrayToString(Awards) + ",";
            p += ProtocolBase.ArrayToString(AwardRecords) + ",";
            // Nested objects are wrapped in braces followed by a comma, the same shape the base
            // wrapper uses.
            p += "{" + WorldBoss.ToString() + "},";
            p += "{" + NotifyToken.ToString() + "},";
            // The line ends with a trailing comma after UpdateTime.
            p += UpdateTime.ToString("x") + ",";
            return p;

        }

        /// <summary>
        /// Reads text in the format DefaultToString writes. Each helper takes p by ref and consumes
        /// the text for one field, so the calls must stay in the same order as the appends there.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            // Empty text counts as success and leaves every field unchanged.
            if (p == string.Empty)
                return true;

            // A leading brace marks the base wrapper. The base parses the text after the brace,
            // then p moves past the first "}," found in what remains. If the base fails, p is left
            // as it was.
            if (p[0] == '{')
            {
                string child = p.Substring(1);
                if (base.DefaultParse(ref child))
                {
                    int i = child.IndexOf("},");
                    if (i >= 0)
                        p = child.Substring(i + 2);
                }
            }

            // Parsing stops at the first field that fails and returns false. Fields parsed before
            // it keep their new values, and later fields keep their old ones.
            if (!ParseLong(ref p, ref login_id))
                return false;

            if (!ParseLong(ref p, ref lPoints))
                return false;

            if (!ParseLong(ref p, ref lFreePoints))
                return false;

            if (!ParseLong(ref p, ref lTotalPoints))
                return false;

            if (!ParseLong(ref p, ref lTotalFreePoints))
                return false;

            if (!ParseByte(ref p, ref cLevel))
                return false;

            if (!ParseLong(ref p, ref lExp))
                return false;

            if (!ParseString(ref p, ref pName))
                return false;

            if (!ParseUInt(ref p, ref uFlag))
                return false;

            if (!ParseByte(ref p, ref cType))
                return false;

            if (!ParseByte(ref p, ref cServant))
                return false;

            if (!ParseLong(ref p, ref lMoney))
                return false;

            if (!ParseLong(ref p, ref lTicket))
                return false;

            if (!ParseLong(ref p, ref lReputation))
                return false;

            if (!ParseLong(ref p, ref lEnergy))
                return false;

            // Arrays come back through out parameters, so these fields are replaced and not filled
            // in place.
            if (!ParseArray(ref p, out night_feeling))
                return false;

            if (!ParseLong(ref p, ref lCreateTime))
                return false;

            if (!ParseByte(ref p, ref cPointBetTimes))
                return false;

            if (!ParseLong(ref p, ref lLoginTime))
                return false;

            if (!ParseArray<M2C_CreateBattle>(ref p, out BattleData))
                return false;

            if (!ParseString(ref p, ref pMessage))
                return false;

            if (!ParseString(ref p, ref pIPAddress))
                return false;

            if (!ParseString(ref p, ref sAccount))
                return false;

            if (!ParseLong(ref p, ref lgovernmet))
                return false;

            if (!ParseLong(ref p, ref lLeader))
                return false;

            if (!ParseString(ref p, ref pInviteId))
                return false;

            if (!ParseLong(ref p, ref lFriendNumber))
                return false;

            if (!ParseInt(ref p, ref HeroLimit))
                return false;

            if (!ParseInt(ref p, ref ItemLimit))
                return false;

            if (!ParseInt(ref p, ref FriendLimitEx))
                return false;

            if (!ParseUInt(ref p, ref uBuyEnergyTimes))
                return false;

            if (!ParseLong(ref p, ref lBuyEnergyTimesDate))
                return false;

            if (!ParseUInt(ref p, ref InviteNumber))
                return false;

            if (!ParseBool(ref p, ref IsInvite))
                return false;

            if (!ParseArray<DB_HEROBOOK_DATA>(ref p, out HeroBookList))
                return false;

            if (!ParseArray<DB_POINT_RECORD>(ref p, out PointRecords))
                return false;

            if (!ParseArray<M2C_ACTIVITYLOG_DATA>(ref p, out ActivityLogData))
                return false;

            if (!ParseArray<DB_ACTIVITYAWARD_DATA>(ref p, out ActivitySoloAwardList))
                return false;

            if (!ParseArray<M2C_DB_AWARD_DATA>(ref p, out Awards))
                return false;

            if (!ParseArray<DB_AWARD_RECORD>(ref p, out AwardRecords))
                return false;

            // The nested objects are also replaced through out parameters.
            if (!ParseProtocol<DB_WORLDBOSS_DATA>(ref p, out WorldBoss))
                return false;

            if (!ParseProtocol(ref p, out NotifyToken))
                return false;

            if (!ParseLong(ref p, ref UpdateTime))
                return false;

            // Reached only when every field has parsed.
            return true;
        }

        /// <summary>
        /// Each read builds a new instance, so a caller can change the result without affecting any
        /// other caller.
        /// </summary>
        public static PlayerDBData Empty
        {
            get
            {
                return new PlayerDBData();
            }
        }
	}
	
	/// <summary>
	/// Holds one hero's exploration: the exploration id, a uint award list and an end time.
	/// DB_HERO_DATA embeds one of these without an ID prefix, and IsExplore treats an ExploreID of
	/// 0 as not exploring.
	/// </summary>
	public class DB_EXPLORE_DATA : ProtocolBase
    {
		public uint ExploreID; // uint
        public uint[] Award; // uint
        public long EndTime; // long

        public DB_EXPLORE_DATA()
        {
            ID = ProtocolID.DB_EXPLORE_DATA;
            // Award starts with five elements. UnpackMembers and DefaultParse replace it with an
            // array of whatever length was read, so the length is not fixed at five.
            Award = new uint[5];
        }

		public override void DefaultPack(bool packID)
        {
            // Packs like the other types here: an optional ID prefix, then PackMembers, then the
            // result is stored in Data.
            BinaryPacker packer = new BinaryPacker();

            if (packID)
                packer.PackU32((uint)ID);

			PackMembers(ref packer);

            Data = packer.GetBuffer();
        }
		
		public override void PackMembers(ref BinaryPacker packer)
        {
            // The order is base, ExploreID, Award, EndTime; UnpackMembers reads the same three
            // fields in that order after the base.
            base.PackMembers(ref packer);
            packer.Pack_uint32(ExploreID);
            packer.PackArray(Award);
            packer.Pack_int64(EndTime);
        }

		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
                ID = (ProtocolID)Unpacker.GetU32();

			UnpackMembers(ref Unpacker);

			// UnpackedIndex records how far the unpacker read.
			UnpackedIndex = Unpacker.Index;
        }
		
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            ExploreID = Unpacker.Get_uint32();
            // The whole Award array is replaced by the array read from the buffer.
            Award = Unpacker.GetArray_uint32();
            EndTime = Unpacker.Get_int64();
        }
		
		public override string DefaultToString()
        {
            // Uses the same text format as PlayerDBData: an optional {base}, then hex numbers and
            // the array, each followed by a comma.
            string p = base.DefaultToString();
            if (p != string.Empty)
                p = "{" + p + "},";
            p += ExploreID.ToString("x") + ",";
            p += ProtocolBase.ArrayToString(Award) + ",";
            p += EndTime.ToString("x") + ",";
            return p;
        }

		public override bool DefaultParse(ref string p)
        {
            // Empty text succeeds and leaves ExploreID, Award and EndTime unchanged.
            if (p == string.Empty)
                return true;

            // Skips the base wrapper in the same way as PlayerDBData.DefaultParse.
            if (p[0] == '{')
            {
                string child = p.Substring(1);
                if (base.DefaultParse(ref child))
                {
                    int i = child.IndexOf("},");
                    if (i >= 0)
                        p = child.Substring(i + 2);
                }
            }

            if (!ParseUInt(ref p, ref ExploreID))
                return false;
            // Award is replaced through out, with the length found in the text.
            if (!ParseArray(ref p, out Award))
                return false;
            if (!ParseLong(ref p, ref EndTime))
                return false;

            return true;
        }
	}
	
    /// <summary>
    /// Stores one hero instance: identity, level and experience, flag bits, two equipment ids and
    /// its exploration. The private fields below cache table data and computed stats; they are
    /// never packed, printed or parsed.
    /// </summary>
    public class DB_HERO_DATA : ProtocolBase
    {
        /// <summary>
        /// CreateHero fills uniqID from Utility.BigTime(); Clone copies it unchanged.
        /// </summary>
        public long uniqID;				// long
		/// <summary>
		/// CreateHero stores its inviteID argument here.
		/// </summary>
		public string playerID;			// string
        public uint heroID;				// uint
        public uint skill;				// uint
        public byte level;				// byte
        public long exp;				// long
        public uint exceed;				// uint
        /// <summary>
        /// Bit layout used by the methods below: team positions take 3 bits per team for teams 0 to
        /// 7 (bits 0 to 23), bit 29 is the tutorial-draw mark, bit 30 the friend-leader mark and
        /// bit 31 the lock.
        /// </summary>
        public uint flag;	            // uint
        public long equip1;	            // long
        public long equip2;	            // long
        /// <summary>
        /// Written and read without its own ID prefix.
        /// </summary>
        public DB_EXPLORE_DATA Explore; // protocol

        /// <summary>
        /// Cached hero record, filled on first use of HeroData or directly by CreateHero.
        /// </summary>
        TELRELIN.GameData._HERODATA_ herodata;
        /// <summary>
        /// Cached base stats for the level held in attrLevel; equipment stats are not included.
        /// </summary>
        TELRELIN.GameData._ATTRIBDATA_ attr;
        /// <summary>
        /// The level at which attr was last built or set; Attr compares it with level to tell when
        /// attr is stale.
        /// </summary>
        byte attrLevel;
        /// <summary>
        /// Equipment stats are only ever set from outside; the getters give a new _ATTRIBDATA_
        /// while these are null.
        /// </summary>
        TELRELIN.GameData._ATTRIBDATA_ equip1Attr;
        TELRELIN.GameData._ATTRIBDATA_ equip2Attr;
        /// <summary>
        /// Cached skill records; each getter refetches when its cache is null or not Valid.
        /// </summary>
        TELRELIN.GameData._MAGICDATA_ magicdata;
        TELRELIN.GameData._MAGICDATA_ Normal1;
        TELRELIN.GameData._MAGICDATA_ Normal2;
        TELRELIN.GameData._PECULIARITYDATA_ peculiaritydata;

        public DB_HERO_DATA()
        {
            // heroID and skill start with fixed defaults. UnpackMembers, DefaultParse and
            // CreateHero each overwrite them.
            ID = ProtocolID.DB_HERO_DATA;
            playerID = string.Empty;
            heroID = 1000;
            skill = 100;
            // Explore is created here so IsExplore, IsExploreEnd and Clone can read it without a
            // null check.
            Explore = new DB_EXPLORE_DATA();
        }

		public override void DefaultPack(bool packID)
        {
            // Packs like the other types here: an optional ID prefix, then PackMembers, then the
            // bytes stored in Data.
            BinaryPacker packer = new BinaryPacker();

            if (packID)
                packer.PackU32((uint)ID);

			PackMembers(ref packer);

            Data = packer.GetBuffer();
        }
		
		public override void PackMembers(ref BinaryPacker packer)
        {
            // Only the stored fields go on the wire, in the order UnpackMembers reads them; cached
            // table data and stats are left out.
            base.PackMembers(ref packer);
            packer.Pack_int64(uniqID);
            packer.Pack_string(playerID);
            packer.Pack_uint32(heroID);
            packer.Pack_uint32(skill);
            packer.Pack_byte(level);
            packer.Pack_int64(exp);
            packer.Pack_uint32(exceed);
            packer.Pack_uint32(flag);
            packer.Pack_int64(equip1);
            packer.Pack_int64(equip2);
            // Explore is nested without an ID, matching GetProtocolBase<DB_EXPLORE_DATA>(false) in
            // UnpackMembers.
            packer.PackProtocolBase(Explore, false);
        }

		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
                ID = (ProtocolID)Unpacker.GetU32();

			UnpackMembers(ref Unpacker);

			// UnpackedIndex records where reading stopped.
			UnpackedIndex = Unpacker.Index;
        }
		
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            // Base first, then the stored fields in the same order as PackMembers.
            base.UnpackMembers(ref Unpacker);
            uniqID = Unpacker.Get_int64();
            playerID = Unpacker.Get_string();
            heroID = Unpacker.Get_uint32();
            skill = Unpacker.Get_uint32();
            level = Unpacker.Get_byte();
            exp = Unpacker.Get_int64();
            exceed = Unpacker.Get_uint32();
            flag = Unpacker.Get_uint32();
            equip1 = Unpacker.Get_int64();
            equip2 = Unpacker.Get_int64();
            // Explore is replaced by a new object. The cached fields are not reset, so a cache
            // built for an earlier heroID stays until it reports not Valid.
            Explore = Unpacker.GetProtocolBase<DB_EXPLORE_DATA>(false);
        }
		
		public override string DefaultToString()
        {
            // Same text format as the other types. Explore is printed inside braces, and
            // DefaultParse reads it back with ParseProtocol.
            string p = base.DefaultToString();
            if (p != string.Empty)
                p = "{" + p + "},";
            p += uniqID.ToString("x") + ",";
            p += playerID + ",";
            p += heroID.ToString("x") + ",";
            p += skill.ToString("x") + ",";
            p += level.ToString("x") + ",";
            p += exp.ToString("x") + ",";
            p += exceed.ToString("x") + ",";
            p += flag.ToString("x") + ",";
            p += equip1.ToString("x") + ",";
            p += equip2.ToString("x") + ",";
            p += "{" + Explore.ToString() + "},";
            return p;
        }

		public override bool DefaultParse(ref string p)
        {
            // Empty text succeeds and leaves all fields unchanged.
            if (p == string.Empty)
                return true;

            // The base wrapper is skipped the same way as in the other types here.
            if (p[0] == '{')
            {
                string child = p.Substring(1);
                if (base.DefaultParse(ref child))
                {
                    int i = child.IndexOf("},");
                    if (i >= 0)
                        p = child.Substring(i + 2);
                }
            }

            // Each helper consumes one field from p in DefaultToString's order, and parsing stops
            // at the first failure.
            if (!ParseLong(ref p, ref uniqID))
                return false;
            if (!ParseString(ref p, ref playerID))
                return false;
            if (!ParseUInt(ref p, ref heroID))
                return false;
            if (!ParseUInt(ref p, ref skill))
                return false;
            if (!ParseByte(ref p, ref level))
                return false;
            if (!ParseLong(ref p, ref exp))
                return false;
            if (!ParseUInt(ref p, ref exceed))
                return false;
            if (!ParseUInt(ref p, ref flag))
                return false;
            if (!ParseLong(ref p, ref equip1))
                return false;
            if (!ParseLong(ref p, ref equip2))
                return false;
            // Explore is replaced through out.
            if (!ParseProtocol(ref p, out Explore))
                return false;

            return true;
        }

        public TELRELIN.GameData._HERODATA_ HeroData
        {
            get
            {
                // Looked up by heroID when the cache is empty or no longer Valid. The result can
                // be null if the table has no entry, and callers here read members of it without a
                // check.
                if (herodata == null || !herodata.Valid)
                    herodata = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._HERODATA_>.GetData(heroID);                  
                return herodata;
            }
        }
        public TELRELIN.GameData._ATTRIBDATA_ Attr
        {
            get
            {
                // The stats are rebuilt when the level changes or the hero record is not valid.
                if (attr == null || attrLevel != level || !HeroData.Valid)
                {
                    attr = GetAttr(HeroData, level);
                    attrLevel = level;
                }

                // Equipment stats are added to the cached base on every read, so changing
                // Equip1Attr or Equip2Attr takes effect at once, and the sum passes through Clamp.
                return (attr + Equip1Attr + Equip2Attr).Clamp();
            }
            // A value set here counts as current for this level and is kept until level changes or
            // HeroData stops being Valid. Equipment stats are still added on read.
            set
            {
                attr = value;
                attrLevel = level;
            }
        }

        /// <summary>
        /// 装备1属性
        /// </summary>
        public TELRELIN.GameData._ATTRIBDATA_ Equip1Attr
        {
            get
            {
                // A new object is returned each time and is not stored, so changing it does not
                // set the equipment stats; use the setter.
                if (equip1Attr == null)
                    return new TELRELIN.GameData._ATTRIBDATA_();
                return equip1Attr;
            }
            set
            {
                equip1Attr = value;
            }
        }

        /// <summary>
        /// 装备2属性
        /// </summary>
        public TELRELIN.GameData._ATTRIBDATA_ Equip2Attr
        {
            get
            {
                // As with Equip1Attr, the fallback object is not kept.
                if (equip2Attr == null)
                    return new TELRELIN.GameData._ATTRIBDATA_();
                return equip2Attr;
            }
            set
            {
                equip2Attr = value;
            }
        }

        /// <summary>
        /// 体力属性
        /// </summary>
        public int MaxSP()
        {
            // Uses the hero's current level.
            return MaxSP(level);
        }

        /// <summary>
        /// 体力属性
        /// </summary>
        public int MaxSP(byte LV)
        {
            // The growth term is scaled by 1/1000: SP 50, SP_rule 2000 and LV 10 give 50 +
            // 2000*10/1000 = 70.
            return (int)(HeroData.SP + HeroData.SP_rule * LV / 1000);
        }

        /// <summary>
        /// Grows BaseValue with level under rule 1, 2 or 3; any other rule returns BaseValue
        /// unchanged. At level 1 the factor (level-1) is 0, so every rule returns BaseValue.
        /// </summary>
        public static long GetRule(long BaseValue, int level, byte rank, long rule, long Coeff)
        {
            if (rule == 1)
                return BaseValue + (BaseValue * (rank + 1) + 8 * Coeff) * (level-1) * BaseValue * (75 + level) / 1200000;
            else if (rule == 2)
                return BaseValue + (BaseValue * (rank + 1) + 6 * Coeff) * (level-1) * BaseValue * (75 + level) / 900000;
            else if (rule == 3)
                return BaseValue + (BaseValue * (rank + 1) + 5 * Coeff) * (level-1) * BaseValue * (75 + level) / 750000;
            // Rules outside 1 to 3 apply no growth.
            return BaseValue;
        }

        /// <summary>
        /// Picks a six-value coefficient set for element types 1 to 6; any other type gets 100 for
        /// every value.
        /// </summary>
        public static TELRELIN.GameData._ATTRIBDATA_ GetElementCoeff(byte type)
        {
            if (type == 1)
                return new TELRELIN.GameData._ATTRIBDATA_(110, 110, 50, 30, 100, 100);
            else if (type == 2)
                return new TELRELIN.GameData._ATTRIBDATA_(50, 100, 110, 40, 100, 100);
            else if (type == 3)
                return new TELRELIN.GameData._ATTRIBDATA_(150, 70, 30, 50, 100, 100);
            else if (type == 4)
                return new TELRELIN.GameData._ATTRIBDATA_(50, 140, 90, 20, 100, 100);
            else if (type == 5)
                return new TELRELIN.GameData._ATTRIBDATA_(80, 140, 30, 50, 100, 100);
            else if (type == 6)
                return new TELRELIN.GameData._ATTRIBDATA_(50, 90, 120, 40, 100, 100);
            return new TELRELIN.GameData._ATTRIBDATA_(100, 100, 100, 100, 100, 100);
        }

        public static TELRELIN.GameData._ATTRIBDATA_ GetAttr(TELRELIN.GameData._HERODATA_ herodata, int level)
        {
            // The per-stat coefficient for the hero's element becomes GetRule's Coeff argument,
            // and each stat uses its own rule from herodata.Rule.
            var coeff = GetElementCoeff(herodata.Element);
            // Four stats grow with level and rank; the last two values are always 100 here.
            return new TELRELIN.GameData._ATTRIBDATA_(
                GetRule(herodata.Attr.nMaxHP, level, herodata.Rank, herodata.Rule.nMaxHP, coeff.nMaxHP),
                GetRule(herodata.Attr.nATK, level, herodata.Rank, herodata.Rule.nATK, coeff.nATK),
                GetRule(herodata.Attr.nResume, level, herodata.Rank, herodata.Rule.nResume, coeff.nResume),
                GetRule(herodata.Attr.nDEF, level, herodata.Rank, herodata.Rule.nDEF, coeff.nDEF),
                100, 100);
        }

        /// <summary>
        /// 主动技能
        /// </summary>
        public TELRELIN.GameData._MAGICDATA_ MagicData
        {
            get
            {
                // Refetched by the skill id when the cache is empty or not Valid. The setter can
                // place any record, but an invalid one is replaced on the next read.
                if (magicdata == null || !magicdata.Valid)
                    magicdata = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._MAGICDATA_>.GetData(skill);                  
                return magicdata;
            }
            set
            {
                magicdata = value;
            }
        }

        /// <summary>
        /// 1技能
        /// </summary>
        public TELRELIN.GameData._MAGICDATA_ NormalSkill1
        {
            get
            {
                // Same caching as MagicData, keyed by a normal-attack id from HeroData; there is
                // no setter, so only the table fills this cache.
                if (Normal1 == null || !Normal1.Valid)
                    Normal1 = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._MAGICDATA_>.GetData(HeroData.uNormalAttack2);
                return Normal1;
            }
        }

        /// <summary>
        /// 2技能
        /// </summary>
        public TELRELIN.GameData._MAGICDATA_ NormalSkill2
        {
            get
            {
                if (Normal2 == null || !Normal2.Valid)
                    Normal2 = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._MAGICDATA_>.GetData(HeroData.uNormalAttack3);
                return Normal2;
            }
        }

        /// <summary>
        /// 被动技能
        /// </summary>
        public TELRELIN.GameData._PECULIARITYDATA_ PeculiarityData
        {
            get
            {
                // Unlike the other skill getters, this checks HeroData for null. When the record
                // is missing it returns the existing cache, which may be null.
                if (peculiaritydata == null || !peculiaritydata.Valid)
                {
                    if (HeroData != null)
                        peculiaritydata = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._PECULIARITYDATA_>.GetData(HeroData.uPeculiaritie);
                }
                return peculiaritydata;
            }
        }

        /// <summary>
        /// Reads the 3-bit position for a team. With flag 0x1C0, team 2 reads bits 6 to 8 and gets
        /// 7; 0 means no position.
        /// </summary>
        public int GetTeamPos(int team)
        {
            return (int)((flag >> (3 * team)) & 0x07);
        }

        // Flag to check whether it is a friend leader or not
        public bool IsFriendLeader()
        { 
            // Bit 30 of flag; set only by SetFriendLeader, and nothing here clears it.
            return (this.flag & (1 << 30)) != 0; 
        }

        public void SetFriendLeader()
        {
            this.flag |= 1 << 30;
        }

        /// <summary>
        /// Bit 29 of flag; set only by SetTutorialDraw, and nothing here clears it.
        /// </summary>
        public bool IsTutorialDraw()
        {
            return (this.flag & (1 << 29)) != 0;
        }

        public void SetTutorialDraw()
        {
            this.flag |= 1 << 29;
        }

        public void SetTeamPos(int team, int pos)
        {
            // Clears the team's 3-bit field before writing. SetTeamPos(1, 5) clears mask 0x38 and
            // ORs in 5<<3 = 0x28, leaving other teams and the high bits as they were.
            uint mask = (uint)(0x07 << (3 * team));
            flag &= ~mask;
            // pos % 8 keeps a non-negative position inside 3 bits: 9 is stored as 1.
            flag |= (uint)((pos % 8) << ((3 * team) & 0x1f));
        }

        public bool IsOrganize()
        {
            bool organize = false;
            // Checks teams 0 to 7, bits 0 to 23, and stops at the first team with a non-zero
            // position.
            for (int i = 0; i < 8; ++i)
            {
                if (GetTeamPos(i) != 0)
                {
                    organize = true;
                    break;
                }
            }
            return organize;
        }

        public bool IsLock()
        {
            // Bit 31 is the lock.
            return (flag & 0x80000000) != 0;
        }

        public void SetLock(bool Lock)
        {
            // Only bit 31 changes; team positions and the other marks stay as they are.
            if (Lock)
                flag |= 0x80000000;
            else
                flag &= 0x7fffffff;
        }

        public long GetNeedMoney(int FoodNumber)
        {
            // Uses the hero's current level.
            return GetNeedMoney(level, FoodNumber);
        }

        public static long GetNeedMoney(byte level, int FoodNumber)
        {
            // Computed in int and then widened to long: level 10 with 3 food gives 10*500*3 =
            // 15000.
            return level * 500 * FoodNumber;
        }

        public long GetCombineExp(byte Element)
        {
            // The same-element bonus applies when the given Element equals this hero's element.
            return GetCombineExp(HeroData, level, HeroData.Element == Element);
        }

        public static long GetCombineExp(TELRELIN.GameData._HERODATA_ herodata, byte level, bool same_element)
        {
            // Without a hero record the experience is just the level.
            if (herodata == null)
                return 1 * level;

            // Same element uses factor 15 and otherwise 10: Rank 3, level 10 and nMerge 1000 give
            // 2250 for the same element and 1500 for a different one.
            if (same_element)
                return (herodata.Rank * level * herodata.nMerge * 5 * 15) / 1000;
            return (herodata.Rank * level * herodata.nMerge * 5 * 10) / 1000;
        }

        public byte GetLevelLimit()
        {
            // Rank 2 with exceed 1 gives (2+1)*10 + 1*5 = 35.
            return (byte)((HeroData.Rank + 1) * 10 + exceed * 5);
        }

        public int GetSellPrice()
        {
            // Rank 3, level 10 and nPrice 1000 give 3*50*10*1000/1000 = 1500. Without a hero
            // record the price is 1.
            if (HeroData != null)
                return (HeroData.Rank * 50 * level * HeroData.nPrice) / 1000;

            return 1;
        }

        public bool IsExplore()
        {
            // An ExploreID of 0 means the hero is not exploring.
            return Explore.ExploreID != 0;
        }

        public bool IsExploreEnd(long SysteTime)
        {
            // The comparison is strict, so with EndTime 1000 a time of 1000 is not yet the end and
            // 1001 is; a hero not exploring counts as finished.
            if (Explore.ExploreID != 0)
                return SysteTime > Explore.EndTime;
            return true;
        }

        public static DB_HERO_DATA CreateHero(uint hero, string inviteID)
        {
            // Returns null when the table has no record for the id, so callers must check the
            // result.
            TELRELIN.GameData._HERODATA_ HeroData = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._HERODATA_>.GetData(hero);
            if (HeroData == null)
                return null;
            DB_HERO_DATA newHero = new DB_HERO_DATA();
            newHero.uniqID = Utility.BigTime();
            newHero.playerID = inviteID;
            newHero.heroID = hero;
            // The active skill comes from the hero record and not from the constructor's default.
            newHero.skill = HeroData.uSkill;
            newHero.level = 1;
            newHero.exp = 0;
            // The fetched record goes straight into the cache, so the first HeroData read does not
            // look it up again.
            newHero.herodata = HeroData;
            return newHero;
        }

        public DB_HERO_DATA Clone()
        {
            // The constructor gives the copy empty equipment stats and skill caches; the stored
            // fields and the exploration record are copied across.
            DB_HERO_DATA c = new DB_HERO_DATA();
            c.uniqID = this.uniqID;
            c.playerID = this.playerID;
            c.heroID = this.heroID;
            c.skill = this.skill;
            c.level = this.level;
            c.exp = this.exp;
            c.exceed = this.exceed;
            c.flag = this.flag;
            c.equip1 = this.equip1;
            c.equip2 = this.equip2;
            c.Explore.ExploreID = this.Explore.ExploreID;
            // Array.Clone gives the copy its own Award array, so changing the copy's awards leaves
            // the original's untouched.
            c.Explore.Award = (uint[])this.Explore.Award.Clone();
            c.Explore.EndTime = this.Explore.EndTime;
            return c;
        }
    }	
}
