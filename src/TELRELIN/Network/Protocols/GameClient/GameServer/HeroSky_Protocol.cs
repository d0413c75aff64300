/*
 * Defines four binary and text codecs for game records: a world boss standing, an owned item, a
 * mail message, and a self-data message that nests arrays of other records and one world boss
 * record. Every class follows one pattern. DefaultPack writes an optional protocol ID and then the
 * members through PackMembers into Data. DefaultUnpack reads them back in the same order.
 * DefaultToString and DefaultParse convert to and from a comma-separated text form with integers
 * in hex. Any field added or moved must change all four paths identically, base members first.
 * Helper methods read static game tables through _GAMEDATA_ for awards, item stats, experience and
 * prices, and use flag bits for lock and read state.
 */
using System;
using System.Xml.Serialization;
using TELRELIN.GameData;
using UnityEngine;

/// <summary>
/// 协议类有两个主要功能。
/// 1.将这个类序列化成字符串，然后写为文件或者发送协议。
/// 2.将字符串反序列化为类，这样可以读取并构建类。
/// 核心问题是序列化反序列化的规则，
/// 采用递归的方法，
/// 有两个关键部分。比如一个结构：
/// class A
/// {
/// 	int an;
/// 	string as;
/// };
/// 1.声明一个变量： 
/// A someA;
/// 2.对A进行识别与操作：
/// void SomeFunc(ref string p, ref A a)
/// {
/// 	if (p == String.Empty)
/// 	return true;
/// 	if (p[0] == '{') //将该类用{}括起来
/// 	{
/// 		string pval = String(p.SubString(1,p.Length-2)); //去掉{}括号
/// 		if (ParseInt(ref pval, ref a.an)) //第一个变量，整数
/// 		{
/// 			if (pval[0] == ',')
/// 			pval = pval.SubString(1,pval.Length-1);
/// 			if (ParseString(ref pval, ref a.as)) //第二个变量，字符串
/// 			{
/// 			}
/// 		}
/// 	}
/// }
/// }
/// 以上两部分中，重作的部分就是将SomeFunc做模板：
/// ，变为类之间对齐的一个静态模板调用DefaultParse模板;
/// ，对成员变量的处理，根据变量类型决定如何分析;
/// </summary>
/// 

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// Holds a current and a previous standing (score, rank, percent), a daily counter and an award
	/// list, plus the owner's leader hero. CalResult moves current values into the Last fields, and
	/// GetAward maps the current Rank or Percent to a table row id.
	/// </summary>
	public class DB_WORLDBOSS_DATA : ProtocolBase
	{
		public string	InviteID = String.Empty;
		public string	Name = String.Empty;
		public byte		Level = 0;
		/// <summary>
		/// The nested hero record is written with PackProtocolBase and read back as a fresh
		/// instance, so after unpacking Leader is a new object rather than the one set here.
		/// </summary>
		public DB_HERO_DATA Leader = new DB_HERO_DATA();

		public Int64 	Score = 0;
		public uint 	Rank = 0;

		public Int64 	LastScore = 0;
		public uint 	LastRank = 0;

		public uint 	Times = 0;
		/// <summary>
		/// Starts as an empty array rather than null, and Create resets it the same way, so packing
		/// and text output always receive an array even if nothing was assigned.
		/// </summary>
		public uint[] 	Awards = new uint[0];
		public int		Percent = 0;
		public int		LastPercent = 0;

		/// <summary>
		/// Holds DateTime ticks: CalResult stores DateTime.Now.Ticks and IsTimesLimit rebuilds a
		/// DateTime from the value, so it must stay within the DateTime tick range.
		/// </summary>
		public Int64 	UpdateTime = 0;

		public DB_WORLDBOSS_DATA()
		{
			// The constructor sets ID so that DefaultPack with packID true writes this class's
			// protocol ID.
			ID = ProtocolID.DB_WORLDBOSS_DATA;
		}

		/// <summary>
		/// A new packer is built on each call, so Data is replaced rather than appended to. A
		/// reader must pass the same flag to DefaultUnpack, or the ID would be read as member data,
		/// or a member as the ID.
		/// </summary>
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
    		if (packID)
        		packer.PackU32((uint)ID);
    		PackMembers(ref packer);
    		Data = packer.GetBuffer();
		}

		/// <summary>
		/// Base members go first, then each field in declared order. UnpackMembers must read
		/// exactly the same sequence and widths, because the binary form has no field names or
		/// tags.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
		{
 			base.PackMembers(ref packer);
 			packer.Pack_string(InviteID);
			packer.Pack_string(Name);
			packer.Pack_byte(Level);
			packer.PackProtocolBase(Leader);
			packer.Pack_int64(Score);
			packer.Pack_uint32(Rank);
			packer.Pack_int64(LastScore);
			packer.Pack_uint32(LastRank);
			packer.Pack_uint32(Times);
			packer.PackArray(Awards);
			packer.Pack_int32(Percent);
			packer.Pack_int32(LastPercent);
			packer.Pack_int64(UpdateTime);
		}

		/// UnPack基本函数
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
    		if (unpackID) {
        		ID = (ProtocolID)unpacker.GetU32();
    		}
    		UnpackMembers(ref unpacker);
    		// Records how far the reader got in UnpackData, so a caller can tell how many bytes
    		// this record consumed.
    		UnpackedIndex = unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			InviteID = Unpacker.Get_string();
			Name = Unpacker.Get_string();
			Level = Unpacker.Get_byte();
			Leader = Unpacker.GetProtocolBase<DB_HERO_DATA>();
			Score = Unpacker.Get_int64();
			Rank = Unpacker.Get_uint32();
			LastScore = Unpacker.Get_int64();
			LastRank = Unpacker.Get_uint32();
			Times = Unpacker.Get_uint32();
			Awards = Unpacker.GetArray_uint32();
			Percent = Unpacker.Get_int32();
			LastPercent = Unpacker.Get_int32();
			UpdateTime = Unpacker.Get_int64();
		}

		/// ToString函数，变为好读的ASCII格式的字符串
		public override string DefaultToString()
		{
 			// A non-empty base text is wrapped as "{base}," so DefaultParse can recognise it by
 			// its leading brace and skip past the closing "},".
 			string pre = base.DefaultToString();
    		if (pre != String.Empty) pre = "{" + pre + "},";			
			pre = pre + InviteID + ",";			
			pre = pre + Name + ",";			
			// Numbers are written in hex with no prefix, so a Level of 20 appears as 14 and a
			// Score of 255 appears as ff.
			pre = pre + Level.ToString("x") + ",";			
			pre = pre + "{" + Leader.ToString() + "},";			
			pre = pre + Score.ToString("x") + ",";			
			pre = pre + Rank.ToString("x") + ",";			
			pre = pre + LastScore.ToString("x") + ",";			
			pre = pre + LastRank.ToString("x") + ",";			
			pre = pre + Times.ToString("x") + ",";			
			pre = pre + ProtocolBase.ArrayToString(Awards) + ",";			
			pre = pre + Percent.ToString("x") + ",";			
			pre = pre + LastPercent.ToString("x") + ",";			
			// Every field, the last one included, ends with a comma. This trailing separator is
			// the shape the Parse helpers consume.
			pre = pre + UpdateTime.ToString("x") + ",";			
			return (pre);
		}

		/// 从生成的ASCII格式的字符串恢复协议类
		public override bool DefaultParse(ref string p)
		{
			// Empty text counts as success and leaves every field at its current value.
			if (p == String.Empty)
				return true;

			// When a base prefix is present, it is parsed from the text after the brace, and p
			// jumps past the next "}," found in what base parsing left in pval. If base parsing
			// fails or no "}," is found, p is left unchanged and member parsing starts at the
			// brace.
			if (p[0] == '{')
			{
				string pval = p.Substring(1);
				if (base.DefaultParse(ref pval))
				{
					int end = pval.IndexOf("},");
					if (end >= 0)
						p = pval.Substring(end + 2);
				}
			}

			// Each helper consumes its field from p by reference and returns false on failure.
			// Parsing stops at the first failure, and fields set before that point are not
			// restored.
			if (!ProtocolBase.ParseString(ref p, ref InviteID)) //char[]类型，转为String处理
				return false;

			if (!ProtocolBase.ParseString(ref p, ref Name)) //string类型
				return false;

			if (!ProtocolBase.ParseByte(ref p, ref Level)) //byte类型
				return false;

			// The out parameter replaces Leader with the parsed instance.
			if (!ProtocolBase.ParseProtocol<DB_HERO_DATA>(ref p, out Leader)) //DB_HERO_DATA类型
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref Score)) //int64类型
				return false;

			if (!ProtocolBase.ParseUInt(ref p, ref Rank)) //uint类型
				return false;

			if (!ProtocolBase.ParseLong(ref p, ref LastScore)) //int64类型
				return false;

			if (!ProtocolBase.ParseUInt(ref p, ref LastRank)) //uint类型
				return false;

			if (!ProtocolBase.ParseUInt(ref p, ref Times)) //uint类型
				return false;

			if (!ProtocolBase.ParseArray(ref p, out Awards))
				return false;

			if (!ProtocolBase.ParseInt(ref p, ref Percent)) //int32类型
				return false;

			if (!ProtocolBase.ParseInt(ref p, ref LastPercent)) //int32类型
				return false;

			if (!ProtocolBase.ParseLong(ref p, ref UpdateTime)) //int64类型
				return false;

			return true;
		}
		
		/// <summary>
		/// Returns true only when UpdateTime falls on the same calendar date as SysteTime and Times
		/// has reached nParam[0] of price row 400. For example, with that limit at 3 and Times 3,
		/// it is true on the same day and false on any other day. Because &amp;&amp;
		/// short-circuits, the table is read only on a same-day match.
		/// </summary>
		public bool IsTimesLimit(DateTime SysteTime)
		{
			// An UpdateTime of 0 gives DateTime.MinValue, so a record that was never stamped never
			// matches the current date.
			DateTime lastday = new DateTime(UpdateTime);
			if( lastday.Date == SysteTime.Date && Times >= _GAMEDATA_<uint,_PRICEDATA_>.GetData(400).nParam[0] )
				return true;

			return false;
		}

		/// <summary>
		/// Archives the current rank, score and percent into the Last fields, then zeroes them and
		/// Times, and stamps UpdateTime with the local current ticks. Awards is left untouched.
		/// </summary>
		public void CalResult()
		{
			LastRank = Rank;
			LastScore = Score;
			LastPercent = Percent;

			Times = 0;
			Rank = 0;
			Score = 0;
			Percent = 0;
			UpdateTime = DateTime.Now.Ticks;
		}

		/// <summary>
		/// Walks the world boss table by index from 0 until GetByIndex returns null, and returns
		/// the id of the first row that matches, or 0 if none does. Where ranges overlap, earlier
		/// rows win.
		/// </summary>
		public uint GetAward()
		{
			int i=0;
			while(true)
			{
				_WORLDBOSSDATA_ data = _GAMEDATA_<uint,_WORLDBOSSDATA_>.GetByIndex(i);
				if( data == null )
					break;

				// A rank row has RankUp above 0 and not above RankDown, and matches Rank
				// inclusively. For example, Rank 5 matches RankUp 1, RankDown 10. A Rank of 0
				// never matches a rank row.
				if( data.RankUp > 0 && data.RankUp <= data.RankDown &&
				    Rank >= data.RankUp && Rank <= data.RankDown )
				{
					return data.id;
				}
				else if( data.RankUp == 0 && data.RankDown == 0 &&
				    	 data.PercentUP >= 0 && data.PercentUP < data.PercentDown &&
				    	 Percent*1000 >= data.PercentUP && Percent*1000 <= data.PercentDown )
				{
					// A percent row has both rank bounds at 0 and compares Percent*1000 against
					// its bounds. For example, Percent 3 gives 3000, which matches PercentUP 0,
					// PercentDown 5000.
					return data.id;
				}

				i++;
			}
			return 0;
		}

		/// <summary>
		/// Builds a fresh record with zeroed counters. UpdateTime keeps its initializer value of 0.
		/// </summary>
		public static DB_WORLDBOSS_DATA Create(string Name, string InviteID, DB_HERO_DATA Leader, byte Level)
		{
			DB_WORLDBOSS_DATA data = new DB_WORLDBOSS_DATA();
			data.InviteID = InviteID;
			data.Name = Name;
			data.Level = Level;
			// The caller's hero object is stored by reference, not copied.
			data.Leader = Leader;

			data.Score = 0;
			data.Rank = 0;
			data.LastScore = 0;
			data.LastRank = 0;
			data.Times = 0;
			data.Awards = new uint[0];
			data.Percent = 0;
			data.LastPercent = 0;

			return data;
		}
	}

	/////////////////////////////////////////////////////////////////////

	public class DB_ITEM_DATA : ProtocolBase
	{
		/// <summary>
		/// Holds one owned item: persisted fields that are packed and shown as text, plus two lazy
		/// caches built from the item table. UniqID comes from Utility.BigTime() in CreateItem, and
		/// Clone copies it unchanged.
		/// </summary>
		public Int64 	UniqID = 0;
		public string	PlayerID = String.Empty;
		/// <summary>
		/// Key used by ItemData to fetch this item's table row.
		/// </summary>
		public uint		ItemID = 1000;
		public byte		Level = 0;
		public Int64 	Exp = 0;
		/// <summary>
		/// Bit 31 (0x80000000) is the lock bit used by IsLock and SetLock. Other bits are carried
		/// through packing and text but not read here.
		/// </summary>
		public uint		Flag = 0;

		/// <summary>
		/// Neither cache is packed, parsed or copied by Clone. An unpacked or cloned item rebuilds
		/// both on first access.
		/// </summary>
		private _ITEMDATA_ itemdata = null;
		private _ATTRIBDATA_ attr = null;

		public DB_ITEM_DATA()
		{
			ID = ProtocolID.DB_ITEM_DATA;
		}

		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
    		if (packID)
        		packer.PackU32((uint)ID);
    		PackMembers(ref packer);
    		Data = packer.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
 			base.PackMembers(ref packer);
 			packer.Pack_int64(UniqID);
			packer.Pack_string(PlayerID);
			packer.Pack_uint32(ItemID);
			packer.Pack_byte(Level);
			packer.Pack_int64(Exp);
			packer.Pack_uint32(Flag);
		}

		/// UnPack基本函数
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
    		if (unpackID) {
        		ID = (ProtocolID)unpacker.GetU32();
    		}
    		UnpackMembers(ref unpacker);
    		UnpackedIndex = unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			UniqID = Unpacker.Get_int64();
			PlayerID = Unpacker.Get_string();
			ItemID = Unpacker.Get_uint32();
			Level = Unpacker.Get_byte();
			Exp = Unpacker.Get_int64();
			Flag = Unpacker.Get_uint32();
		}

		/// ToString函数，变为好读的ASCII格式的字符串
		public override string DefaultToString()
		{
 			string pre = base.DefaultToString();
    		if (pre != String.Empty) pre = "{" + pre + "},";			
			pre = pre + UniqID.ToString("x") + ",";			
			pre = pre + PlayerID + ",";			
			pre = pre + ItemID.ToString("x") + ",";			
			pre = pre + Level.ToString("x") + ",";			
			pre = pre + Exp.ToString("x") + ",";			
			pre = pre + Flag.ToString("x") + ",";			
			return (pre);
		}

		/// 从生成的ASCII格式的字符串恢复协议类
		public override bool DefaultParse(ref string p)
		{
			if (p == String.Empty)
				return true;

			if (p[0] == '{')
			{
				string pval = p.Substring(1);
				if (base.DefaultParse(ref pval))
				{
					int end = pval.IndexOf("},");
					if (end >= 0)
						p = pval.Substring(end + 2);
				}
			}

			if (!ProtocolBase.ParseLong(ref p, ref UniqID)) //int64类型
				return false;

			if (!ProtocolBase.ParseString(ref p, ref PlayerID)) //string类型
				return false;

			if (!ProtocolBase.ParseUInt(ref p, ref ItemID)) //uint类型
				return false;

			if (!ProtocolBase.ParseByte(ref p, ref Level)) //byte类型
				return false;

			if (!ProtocolBase.ParseLong(ref p, ref Exp)) //int64类型
				return false;

			if (!ProtocolBase.ParseUInt(ref p, ref Flag)) //uint类型
				return false;


			return true;
		}

		public _ITEMDATA_ ItemData
		{
			get {
				// The row is fetched again only when the cache is empty or reports itself not
				// Valid. Changing ItemID alone does not refresh a cache that is still valid.
				if( itemdata == null || !itemdata.Valid )
				{
					itemdata = _GAMEDATA_<uint, _ITEMDATA_>.GetData(ItemID);
				}
				return itemdata;
			}
		}

		public _ATTRIBDATA_ Attr
		{
			set {
				attr = value;
			}
			get {
				// Recomputes when attr is empty or when the itemdata field is empty or invalid. A
				// freshly unpacked item therefore builds both caches on its first read. A value
				// stored through the setter while itemdata is empty is replaced on the next read.
				// Later Level changes are not reflected while both caches hold.
				if( attr == null || itemdata == null || !itemdata.Valid ) 
				{
					attr = GetAttr(ItemData, Level);
				}
				return attr;
			}
		}

		/// <summary>
		/// Rules 1, 2 and 3 differ only in the divisor 800, 600 or 500, and any other rule returns
		/// BaseValue unchanged. Level 1 also returns BaseValue, since (level-1) is 0. Example with
		/// rule 1, BaseValue 100, level 11, rank 3, Coeff 110: 400/800 is 0, 110/100 is 1, then
		/// 1*10*100*5 = 5000, /100 = 50, giving 150.
		/// </summary>
		public static Int64 GetRule(Int64 BaseValue, int level, byte rank, Int64 rule, Int64 Coeff)
		{
			if( rule == 1 )
			{
				return BaseValue + ((BaseValue*(rank+1)/800+Coeff/100))*(level-1)*BaseValue*(5+level/15)/100;
			}
			else if( rule == 2 )
			{
				return BaseValue + ((BaseValue*(rank+1)/600+Coeff/100))*(level-1)*BaseValue*(5+level/15)/100;
			}
			else if( rule == 3 )
			{
				return BaseValue + ((BaseValue*(rank+1)/500+Coeff/100))*(level-1)*BaseValue*(5+level/15)/100;
			}
			return BaseValue;
		}

		/// <summary>
		/// Element types 1 to 6 map to fixed six-value sets, and anything else gets 100 for all
		/// six. GetRule uses the first four after integer division by 100, so 110 and 150 each add
		/// 1 and 50 adds 0.
		/// </summary>
		public static _ATTRIBDATA_ GetElementCoeff(byte type)
		{
			if( type == 1 )
			{
				return new _ATTRIBDATA_(110, 110, 50, 30, 100, 100);
			}
			else if(type == 2 )
			{
				return new _ATTRIBDATA_(50, 100, 110, 40, 100, 100);
			}
			else if(type == 3 )
			{
				return new _ATTRIBDATA_(150, 70, 30, 50, 100, 100);
			}
			else if(type == 4 )
			{
				return new _ATTRIBDATA_(50, 140, 90, 20, 100, 100);
			}
			else if(type == 5 )
			{
				return new _ATTRIBDATA_(80, 140, 30, 50, 100, 100);
			}
			else if(type == 6 )
			{
				return new _ATTRIBDATA_(50, 90, 120, 40, 100, 100);
			}

			return new _ATTRIBDATA_(100, 100, 100, 100, 100, 100);
		}

		/// <summary>
		/// The four stats with growth go through GetRule, each using its own rule value from
		/// itemdata.Rule. nCritical and nResist are copied unchanged. itemdata must not be null,
		/// since its Element is read at once.
		/// </summary>
		public static _ATTRIBDATA_ GetAttr(_ITEMDATA_ itemdata, int level)
		{
			_ATTRIBDATA_ Coeff = GetElementCoeff(itemdata.Element);

			return new _ATTRIBDATA_(GetRule(itemdata.Attr.nMaxHP, level, itemdata.Rank, itemdata.Rule.nMaxHP, Coeff.nMaxHP),
								GetRule(itemdata.Attr.nATK, level, itemdata.Rank, itemdata.Rule.nATK, Coeff.nATK),
								GetRule(itemdata.Attr.nResume, level, itemdata.Rank, itemdata.Rule.nResume, Coeff.nResume),
								GetRule(itemdata.Attr.nDEF, level, itemdata.Rank, itemdata.Rule.nDEF, Coeff.nDEF),
								itemdata.Attr.nCritical, itemdata.Attr.nResist);
		}

		public bool IsLock()
		{
			if( (Flag & 0x80000000) != 0 )
				return true;
			return false;
		}

		/// <summary>
		/// Only bit 31 changes, and all other flag bits are kept.
		/// </summary>
		public void SetLock(bool Lock)
		{
			if( Lock )
				Flag |= 0x80000000;
			else
				Flag &= ~0x80000000;
		}

		/// <summary>
		/// Level 10 with FoodNumber 3 gives 15000. Level 0 gives 0.
		/// </summary>
		public Int64 GetNeedMoney(int FoodNumber)
		{
			return Level * 500 * FoodNumber;
		}

		/// <summary>
		/// Compares the argument with this item's own element to choose the higher or lower
		/// multiplier of the static overload.
		/// </summary>
		public Int64 GetCombineExp(byte Element)
		{
			return GetCombineExp(ItemData, Level, (ItemData.Element == Element));
		}

		/// <summary>
		/// Example with Rank 3, level 10, Merge 20: 3*10*20*5 = 3000. Same element gives
		/// 3000*15/1000 = 45, otherwise 3000*10/1000 = 30. Integer division drops fractions.
		/// </summary>
		public static Int64 GetCombineExp(_ITEMDATA_ itemdata, byte level, bool same_element)
		{
			// With no table row, the result is simply the level.
			if( itemdata == null )
				return 1 * level;
			///	base_exp = [rank] * [level] * [merge] * 5
			/// 同属性 15/10
			if( same_element )
				return itemdata.Rank * level * itemdata.Merge * 5 * 15 / 1000;
			return itemdata.Rank * level * itemdata.Merge * 5 * 10 / 1000;;
		}

		/// <summary>
		/// Rank 3 gives 30. The cast keeps only the low 8 bits of the result.
		/// </summary>
		public byte GetLevelLimit()
		{
			return (byte)(15+5*ItemData.Rank);
		}

		/// <summary>
		/// Example with Rank 3, Level 10, Price 200: 3*50*10*200 = 300000, /1000 = 300. A missing
		/// table row yields 1.
		/// </summary>
		public int GetSellPrice()
		{
			if(ItemData != null)
			{
				return ItemData.Rank * 50 * Level * ItemData.Price / 1000;
			}
			return 1;
		}

		/// <summary>
		/// Returns null when the id has no table row. A new item starts at level 1, unlocked, with
		/// no experience.
		/// </summary>
		public static DB_ITEM_DATA CreateItem(uint item, string inviteID)
		{
			_ITEMDATA_ data = _GAMEDATA_<uint, _ITEMDATA_>.GetData(item);
			if( data == null )
				return null;

			DB_ITEM_DATA itemdata = new DB_ITEM_DATA();
			itemdata.UniqID = Utility.BigTime(); 
			itemdata.PlayerID = inviteID; 
			itemdata.ItemID = item; 
			itemdata.Level = 1; 
			itemdata.Exp = 0; 
			itemdata.Flag = 0;
			// Presetting the cache lets ItemData skip a lookup while the row stays valid.
			itemdata.itemdata = data;
			return itemdata;
		}

		/// <summary>
		/// Copies only the persisted fields, so the copy shares UniqID with the original and
		/// rebuilds its caches on demand.
		/// </summary>
		public DB_ITEM_DATA Clone()
		{
			DB_ITEM_DATA newdata = new DB_ITEM_DATA();
			newdata.UniqID = UniqID; 
			newdata.PlayerID = PlayerID; 
			newdata.ItemID = ItemID; 
			newdata.Level = Level; 
			newdata.Exp = Exp; 
			newdata.Flag = Flag; 
			return newdata;
		}

	}

	//////////////////////////////////////////////////////////////

	public class M2C_DB_MAIL_DATA : ProtocolBase
	{
		/// <summary>
		/// Byte-backed values GOVERNMENT = 0 and PLAYER = 1. The fields below store raw bytes, not
		/// this enum.
		/// </summary>
		public enum MAIL_TYPE : byte
		{
			GOVERNMENT,
			PLAYER
		};

		public Int64 	UniqID = 0;
		public byte 	Type = 0;
		public string 	SenderID = String.Empty;
		public string 	Sender = String.Empty;
		public byte 	SenderType = 0; //MAIL_TYPE: 0-system, 1-user
		public string 	ReceiverID = String.Empty;
		public string 	Receiver = String.Empty;
		public string 	Title = String.Empty;
		public string 	Content = String.Empty;
		/// <summary>
		/// Bit 31 (0x80000000) marks locked and bit 30 (0x40000000) marks read. Each setter touches
		/// only its own bit.
		/// </summary>
		public uint		flag = 0;
		public Int64 	SendTime = 0;
		public DB_HERO_DATA Leader = new DB_HERO_DATA();

		public M2C_DB_MAIL_DATA()
		{
			ID = ProtocolID.M2C_DB_MAIL_DATA;
		}

		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
    		if (packID)
        		packer.PackU32((uint)ID);
    		PackMembers(ref packer);
    		Data = packer.GetBuffer();
		}

		/// <summary>
		/// Leader comes last in this record, unlike the world boss record, and UnpackMembers,
		/// DefaultToString and DefaultParse keep that same position.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
		{
 			base.PackMembers(ref packer);
 			packer.Pack_int64(UniqID);
			packer.Pack_byte(Type);
			packer.Pack_string(SenderID);
			packer.Pack_string(Sender);
			packer.Pack_byte(SenderType);
			packer.Pack_string(ReceiverID);
			packer.Pack_string(Receiver);
			packer.Pack_string(Title);
			packer.Pack_string(Content);
			packer.Pack_uint32(flag);
			packer.Pack_int64(SendTime);
			packer.PackProtocolBase(Leader);
		}

		/// UnPack基本函数
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
    		if (unpackID) {
        		ID = (ProtocolID)unpacker.GetU32();
    		}
    		UnpackMembers(ref unpacker);
    		UnpackedIndex = unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			UniqID = Unpacker.Get_int64();
			Type = Unpacker.Get_byte();
			SenderID = Unpacker.Get_string();
			Sender = Unpacker.Get_string();
			SenderType = Unpacker.Get_byte();
			ReceiverID = Unpacker.Get_string();
			Receiver = Unpacker.Get_string();
			Title = Unpacker.Get_string();
			Content = Unpacker.Get_string();
			flag = Unpacker.Get_uint32();
			SendTime = Unpacker.Get_int64();
			Leader = Unpacker.GetProtocolBase<DB_HERO_DATA>();
		}

		/// ToString函数，变为好读的ASCII格式的字符串
		public override string DefaultToString()
		{
 			string pre = base.DefaultToString();
    		if (pre != String.Empty) pre = "{" + pre + "},";			
			pre = pre + UniqID.ToString("x") + ",";			
			pre = pre + Type.ToString("x") + ",";			
			pre = pre + SenderID + ",";			
			pre = pre + Sender + ",";			
			pre = pre + SenderType.ToString("x") + ",";			
			pre = pre + ReceiverID + ",";			
			pre = pre + Receiver + ",";			
			pre = pre + Title + ",";			
			pre = pre + Content + ",";			
			pre = pre + flag.ToString("x") + ",";			
			pre = pre + SendTime.ToString("x") + ",";			
			pre = pre + "{" + Leader.ToString() + "},";			
			return (pre);
		}

		/// 从生成的ASCII格式的字符串恢复协议类
		public override bool DefaultParse(ref string p)
		{
			if (p == String.Empty)
				return true;

			if (p[0] == '{')
			{
				string pval = p.Substring(1);
				if (base.DefaultParse(ref pval))
				{
					int end = pval.IndexOf("},");
					if (end >= 0)
						p = pval.Substring(end + 2);
				}
			}

			if (!ProtocolBase.ParseLong(ref p, ref UniqID)) //int64类型
				return false;

			if (!ProtocolBase.ParseByte(ref p, ref Type)) //byte类型
				return false;

			if (!ProtocolBase.ParseString(ref p, ref SenderID)) //string类型
				return false;

			if (!ProtocolBase.ParseString(ref p, ref Sender)) //string类型
				return false;

			if (!ProtocolBase.ParseByte(ref p, ref SenderType)) //byte类型
				return false;

			if (!ProtocolBase.ParseString(ref p, ref ReceiverID)) //string类型
				return false;

			if (!ProtocolBase.ParseString(ref p, ref Receiver)) //string类型
				return false;

			if (!ProtocolBase.ParseString(ref p, ref Title)) //string类型
				return false;

			if (!ProtocolBase.ParseString(ref p, ref Content)) //string类型
				return false;

			if (!ProtocolBase.ParseUInt(ref p, ref flag)) //uint类型
				return false;

			if (!ProtocolBase.ParseLong(ref p, ref SendTime)) //int64类型
				return false;

			if (!ProtocolBase.ParseProtocol<DB_HERO_DATA>(ref p, out Leader)) //DB_HERO_DATA类型
				return false;

			return true;
		}
		
		public bool IsLock()
		{
			if( (flag & 0x80000000) != 0 )
				return true;
			return false;
		}

		public void SetLock(bool Lock)
		{
			if( Lock )
				flag |= 0x80000000;
			else
				flag &= ~0x80000000;
		}

		public bool IsRead()
		{
			if( (flag & 0x40000000) != 0 )
				return true;
			return false;
		}

		/// <summary>
		/// The u suffix keeps the complement unsigned so it can be combined with the uint flag.
		/// </summary>
		public void SetRead(bool read)
		{
			if( read )
				flag |= 0x40000000;
			else
				flag &= ~0x40000000u;
		}
	}

	/////////////////////////////////////////////////////////////////////

	public class M2C_SelfData : ProtocolBase
	{
		/// <summary>
		/// Aggregates the player's own data, with nested resource and world boss records and arrays
		/// of friend, activity, hero book and mail records. The arrays start empty. pName,
		/// pMessage, pInviteId and ResourcesData have no initializer and stay null until assigned,
		/// unpacked or parsed.
		/// </summary>
		public Int64 	login_id = 0;
		public Int64 	lPoints = 0;
		public Int64 	lFreePoints = 0;
		public Int64 	lTotalPoints = 0;
		public Int64 	lTotalFreePoints = 0;
		public string 	pName;
		public uint 	uFlag = 0;
		public byte 	cType = 0;
		public byte 	cServant = 0;
		public short[] 	NightFeeling = new short[0];
		public M2C_Resources ResourcesData;
		public string 	pMessage;
		public Int64 	lCreateTime = 0;
		public byte 	cPointBetTimes = 0;
		public Int64 	lgovernment = 0;
		public string 	pInviteId;
		public Int64 	lFriendNumber = 0;
		public int 		HeroLimit = 0;
		public int 		ItemLimit = 0;
		public int 		FriendLimitEx = 0;
		public Int64 	lLeader = 0;
		public uint		uBuyEnergyTimes = 0;
		public Int64	lBuyEnergyTimesDate = 0;
		public M2C_DB_FRIEND_DATA[] FriendList = new M2C_DB_FRIEND_DATA[0];
		public M2C_DB_CHECKFRIEND_DATA[] CheckCFriendList = new M2C_DB_CHECKFRIEND_DATA[0];
		public M2C_ACTIVITYLOG_DATA[] ActivityLogData = new M2C_ACTIVITYLOG_DATA[0];
		public uint		InviteNumber = 0;
		public bool 	IsInvite = false;
		public DB_HEROBOOK_DATA[] HeroBook = new DB_HEROBOOK_DATA[0];
		public M2C_DB_MAIL_DATA[] MailData = new M2C_DB_MAIL_DATA[0];
		public DB_WORLDBOSS_DATA WorldBoss = new DB_WORLDBOSS_DATA();

		public M2C_SelfData()
		{
			ID = ProtocolID.M2C_SelfData;
		}

		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
    		if (packID)
        		packer.PackU32((uint)ID);
    		PackMembers(ref packer);
    		Data = packer.GetBuffer();
		}

		/// <summary>
		/// Arrays and nested records follow the scalars in a fixed order, and UnpackMembers reads
		/// each with the matching element type: short for NightFeeling, typed record arrays for the
		/// lists.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
		{
 			base.PackMembers(ref packer);
 			packer.Pack_int64(login_id);
			packer.Pack_int64(lPoints);
			packer.Pack_int64(lFreePoints);
			packer.Pack_int64(lTotalPoints);
			packer.Pack_int64(lTotalFreePoints);
			packer.Pack_string(pName);
			packer.Pack_uint32(uFlag);
			packer.Pack_byte(cType);
			packer.Pack_byte(cServant);
			packer.PackArray(NightFeeling);
			packer.PackProtocolBase(ResourcesData);
			packer.Pack_string(pMessage);
			packer.Pack_int64(lCreateTime);
			packer.Pack_byte(cPointBetTimes);
			packer.Pack_int64(lgovernment);
			packer.Pack_string(pInviteId);
			packer.Pack_int64(lFriendNumber);
			packer.Pack_int32(HeroLimit);
			packer.Pack_int32(ItemLimit);
			packer.Pack_int32(FriendLimitEx);
			packer.Pack_int64(lLeader);
			packer.Pack_uint32(uBuyEnergyTimes);
			packer.Pack_int64(lBuyEnergyTimesDate);
			packer.Pack_uint32(InviteNumber);
			packer.Pack_boolean(IsInvite);
			packer.PackArray(FriendList);
			packer.PackArray(CheckCFriendList);
			packer.PackArray(ActivityLogData);
			packer.PackArray(HeroBook);
			packer.PackArray(MailData);
			packer.PackProtocolBase(WorldBoss);
		}

		/// UnPack基本函数
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
    		if (unpackID) {
        		ID = (ProtocolID)unpacker.GetU32();
    		}
    		UnpackMembers(ref unpacker);
    		UnpackedIndex = unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			login_id = Unpacker.Get_int64();
			lPoints = Unpacker.Get_int64();
			lFreePoints = Unpacker.Get_int64();
			lTotalPoints = Unpacker.Get_int64();
			lTotalFreePoints = Unpacker.Get_int64();
			pName = Unpacker.Get_string();
			uFlag = Unpacker.Get_uint32();
			cType = Unpacker.Get_byte();
			cServant = Unpacker.Get_byte();
			NightFeeling = Unpacker.GetArray_int16();
			ResourcesData = Unpacker.GetProtocolBase<M2C_Resources>();
			pMessage = Unpacker.Get_string();
			lCreateTime = Unpacker.Get_int64();
			cPointBetTimes = Unpacker.Get_byte();
			lgovernment = Unpacker.Get_int64();
			pInviteId = Unpacker.Get_string();
			lFriendNumber = Unpacker.Get_int64();
			HeroLimit = Unpacker.Get_int32();
			ItemLimit = Unpacker.Get_int32();
			FriendLimitEx = Unpacker.Get_int32();
			lLeader = Unpacker.Get_int64();
			uBuyEnergyTimes = Unpacker.Get_uint32();
			lBuyEnergyTimesDate = Unpacker.Get_int64();
			InviteNumber = Unpacker.Get_uint32();
			IsInvite = Unpacker.Get_boolean();
			// Each list is read as protocol records of the stated type and cast to the typed field
			// array.
			FriendList = (M2C_DB_FRIEND_DATA[])Unpacker.GetArray_ProtocolBase<M2C_DB_FRIEND_DATA>();
			CheckCFriendList = (M2C_DB_CHECKFRIEND_DATA[])Unpacker.GetArray_ProtocolBase<M2C_DB_CHECKFRIEND_DATA>();
			ActivityLogData = (M2C_ACTIVITYLOG_DATA[])Unpacker.GetArray_ProtocolBase<M2C_ACTIVITYLOG_DATA>();
			HeroBook = (DB_HEROBOOK_DATA[])Unpacker.GetArray_ProtocolBase<DB_HEROBOOK_DATA>();
			MailData = (M2C_DB_MAIL_DATA[])Unpacker.GetArray_ProtocolBase<M2C_DB_MAIL_DATA>();
			WorldBoss = Unpacker.GetProtocolBase<DB_WORLDBOSS_DATA>();
		}

		/// ToString函数，变为好读的ASCII格式的字符串
		public override string DefaultToString()
		{
 			string pre = base.DefaultToString();
    		if (pre != String.Empty) pre = "{" + pre + "},";			
			pre = pre + login_id.ToString("x") + ",";			
			pre = pre + lPoints.ToString("x") + ",";			
			pre = pre + lFreePoints.ToString("x") + ",";			
			pre = pre + lTotalPoints.ToString("x") + ",";			
			pre = pre + lTotalFreePoints.ToString("x") + ",";			
			// String concatenation treats a null pName as empty text.
			pre = pre + pName + ",";			
			pre = pre + uFlag.ToString("x") + ",";			
			pre = pre + cType.ToString("x") + ",";			
			pre = pre + cServant.ToString("x") + ",";			
			pre = pre + ProtocolBase.ArrayToString(NightFeeling) + ",";			
			// ResourcesData is concatenated without an explicit ToString call, so a null value
			// produces "{}" instead of throwing, while WorldBoss.ToString() below needs a non-null
			// record.
			pre = pre + "{" + ResourcesData + "},";			
			pre = pre + pMessage + ",";			
			pre = pre + lCreateTime.ToString("x") + ",";			
			pre = pre + cPointBetTimes.ToString("x") + ",";			
			pre = pre + lgovernment.ToString("x") + ",";			
			pre = pre + pInviteId + ",";			
			pre = pre + lFriendNumber.ToString("x") + ",";			
			pre = pre + HeroLimit.ToString("x") + ",";			
			pre = pre + ItemLimit.ToString("x") + ",";			
			pre = pre + FriendLimitEx.ToString("x") + ",";			
			pre = pre + lLeader.ToString("x") + ",";			
			pre = pre + uBuyEnergyTimes.ToString("x") + ",";			
			pre = pre + lBuyEnergyTimesDate.ToString("x") + ",";			
			pre = pre + InviteNumber.ToString("x") + ",";		
			// The flag is written as 1 or 0 rather than in hex.
			pre = pre + (IsInvite == true?"1":"0") + ",";		
			pre = pre + ProtocolBase.ArrayToString(FriendList) + ",";			
			pre = pre + ProtocolBase.ArrayToString(CheckCFriendList) + ",";			
			pre = pre + ProtocolBase.ArrayToString(ActivityLogData) + ",";			
			pre = pre + ProtocolBase.ArrayToString(HeroBook) + ",";			
			pre = pre + ProtocolBase.ArrayToString(MailData) + ",";			
			pre = pre + "{" + WorldBoss.ToString() + "},";			
			return (pre);
		}

		/// 从生成的ASCII格式的字符串恢复协议类
		public override bool DefaultParse(ref string p)
		{
			if (p == String.Empty)
				return true;

			if (p[0] == '{')
			{
				string pval = p.Substring(1);
				if (base.DefaultParse(ref pval))
				{
					int end = pval.IndexOf("},");
					if (end >= 0)
						p = pval.Substring(end + 2);
				}
			}

			if (!ProtocolBase.ParseLong(ref p, ref login_id)) //int64类型
				return false;

			if (!ProtocolBase.ParseLong(ref p, ref lPoints)) //int64类型
				return false;

			if (!ProtocolBase.ParseLong(ref p, ref lFreePoints)) //int64类型
				return false;

			if (!ProtocolBase.ParseLong(ref p, ref lTotalPoints)) //int64类型
				return false;

			if (!ProtocolBase.ParseLong(ref p, ref lTotalFreePoints)) //int64类型
				return false;

			if (!ProtocolBase.ParseString(ref p, ref pName)) //string类型
				return false;

			if (!ProtocolBase.ParseUInt(ref p, ref uFlag)) //uint类型
				return false;

			if (!ProtocolBase.ParseByte(ref p, ref cType)) //byte类型
				return false;

			if (!ProtocolBase.ParseByte(ref p, ref cServant)) //byte类型
				return false;

			if (!ProtocolBase.ParseArray(ref p, out NightFeeling))
				return false;

			if (!ProtocolBase.ParseProtocol<M2C_Resources>(ref p, out ResourcesData)) //M2C_Resources类型
				return false;

			if (!ProtocolBase.ParseString(ref p, ref pMessage)) //string类型
				return false;

			if (!ProtocolBase.ParseLong(ref p, ref lCreateTime)) //int64类型
				return false;

			if (!ProtocolBase.ParseByte(ref p, ref cPointBetTimes)) //byte类型
				return false;

			if (!ProtocolBase.ParseLong(ref p, ref lgovernment)) //int64类型
				return false;

			if (!ProtocolBase.ParseString(ref p, ref pInviteId)) //string类型
				return false;

			if (!ProtocolBase.ParseLong(ref p, ref lFriendNumber)) //int64类型
				return false;

			if (!ProtocolBase.ParseInt(ref p, ref HeroLimit)) //int32类型
				return false;

			if (!ProtocolBase.ParseInt(ref p, ref ItemLimit)) //int32类型
				return false;

			if (!ProtocolBase.ParseInt(ref p, ref FriendLimitEx)) //int32类型
				return false;

			if (!ProtocolBase.ParseLong(ref p, ref lLeader)) //int64类型
				return false;

			if (!ProtocolBase.ParseUInt(ref p, ref uBuyEnergyTimes)) //uint类型
				return false;

			if (!ProtocolBase.ParseLong(ref p, ref lBuyEnergyTimesDate)) //int64类型
				return false;

			if (!ProtocolBase.ParseUInt(ref p, ref InviteNumber)) //uint类型
				return false;

			if (!ProtocolBase.ParseBool(ref p, ref IsInvite)) //bool类型
				return false;

			// Record arrays use the generic overload for the element type, matching the
			// ArrayToString output above.
			if (!ProtocolBase.ParseArray<M2C_DB_FRIEND_DATA>(ref p, out FriendList))//m2c_DB_FRIEND_DATA变长数组
				return false;

			if (!ProtocolBase.ParseArray<M2C_DB_CHECKFRIEND_DATA>(ref p, out CheckCFriendList))//m2c_DB_CHECKFRIEND_DATA变长数组
				return false;

			if (!ProtocolBase.ParseArray<M2C_ACTIVITYLOG_DATA>(ref p, out ActivityLogData))//m2c_ACTIVITYLOG_DATA变长数组
				return false;

			if (!ProtocolBase.ParseArray<DB_HEROBOOK_DATA>(ref p, out HeroBook))//DB_HEROBOOK_DATA变长数组
				return false;

			if (!ProtocolBase.ParseArray<M2C_DB_MAIL_DATA>(ref p, out MailData))//M2C_DB_MAIL_DATA变长数组
				return false;

			// The nested world boss record is the final field, as in the binary order.
			if (!ProtocolBase.ParseProtocol<DB_WORLDBOSS_DATA>(ref p, out WorldBoss)) //DB_WORLDBOSS_DATA类型
				return false;

			return true;
		}
	}
}
