/*
 * Defines message classes on top of ProtocolBase that each turn a fixed list of fields into a byte
 * buffer and back, and into a comma-separated text form and back. Each constructor stamps the
 * class's ProtocolID. DefaultPack creates a BinaryPacker, optionally writes that ID as a uint,
 * then calls PackMembers, which lets the base class write first and then writes this class's
 * fields in a fixed order; the result goes into Data. DefaultUnpack mirrors this with a
 * BinaryUnpacker and UnpackMembers, reading in the same order and recording the final position in
 * UnpackedIndex. DefaultToString and DefaultParse walk the same field order for text, delegating
 * nested messages and arrays to their own helpers.
 */
using UnityEngine;

using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary> 
	/// 奖励记录 
	/// </summary> 
	public class DB_AWARD_RECORD : ProtocolBase {
		/// <summary>
		/// class : ProtocolBase
		///  
		/// 奖励记录 
		///  
		/// 
		/// </summary>
		public DB_AWARD_RECORD() {
			// Setting ID here is what DefaultPack writes when packID is true, so a receiver
			// reading the ID first can tell this record apart from the other messages.
			ID = ProtocolID.DB_AWARD_RECORD;
		}
		/// <summary>
		/// 奖励类 
		/// </summary>
		public byte AwardType; 
		/// <summary>
		/// AwardType is stored as a plain byte, not as this enum, so callers cast, e.g.
		/// (AWARD_TYPE)AwardType; nothing in this class checks that the byte falls in 1..27, so any
		/// byte value unpacks and packs unchanged.
		/// </summary>
		public enum AWARD_TYPE : byte {
			REBORN = 1, 
			LOGIN_COUNT = 2, 
			KEEP_LOGIN = 3, 
			POINT_BUY = 4, 
			REPUTATION_DRAW = 5, 
			EVERY_REPUTATION_DRAW = 6, 
			REPUTATION_TEN_DRAW = 7, 
			EVERY_REPUTATION_TEN_DRAW = 8, 
			POINT_DRAW = 9, 
			EVERY_POINT_DRAW = 10, 
			POINT_TEN_DRAW = 11, 
			EVERY_POINT_TEN_DRAW = 12, 
			COMBINE_HERO = 13, 
			EVERY_COMBINE_HERO = 14, 
			HERO_EXCEED = 15, 
			EVERY_HERO_EXCEED = 16, 
			RANKUP_ITEM = 17, 
			COMBINE_ITEM = 18, 
			BATTLE_WIN = 19, 
			BATTLE_COUNT = 20, 
			STRANGER_HELP = 21, 
			LOGIN_SIGN = 22, 
			PVP_RANK = 23, 
			DAILY_AP = 24, 
			PVP_BATTLE = 25, 
			EXPLORE = 26, 
			VIP = 27, 
		}
		
		/// <summary>
		/// 上一次领取时间 
		/// </summary>
		public long UpdateTime; 
		
		/// <summary>
		/// 连续领取天数 
		/// </summary>
		public int Count; 
		
		
		/// <summary>
		/// Builds a fresh buffer on each call; with packID true the output is the 32-bit ID
		/// followed by the base members, then AwardType, UpdateTime and Count.
		/// </summary>
		public override void DefaultPack(bool packID) {
			BinaryPacker packer = new BinaryPacker();
			// With packID false the buffer starts directly with member data, so the reader must
			// pass the same flag to DefaultUnpack or it would read the first member bytes as an
			// ID.
			if (packID)
				packer.PackU32(((uint)(ID)));
			PackMembers(ref packer);
			// Data is replaced, not appended to, so after changing a field DefaultPack has to run
			// again before the new value appears in Data.
			this.Data = packer.GetBuffer();
		}
		
		/// <summary>
		/// Base members are written before this class's own fields; UnpackMembers reads in exactly
		/// this order, so reordering or retyping a line here without the matching change there
		/// shifts every later read.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer) {
			base.PackMembers (ref packer);
			// Written in the sequence byte, 64-bit, 32-bit; the peer decoding this record expects
			// that same sequence.
			packer.Pack_byte(AwardType);
			packer.Pack_int64(UpdateTime);
			packer.Pack_int32(Count);
		}
		
		/// <summary>
		/// unpackID must match the packID used when the buffer was built, otherwise the ID and the
		/// first field would be read from the wrong bytes.
		/// </summary>
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID) {
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID)
				ID = (ProtocolID)Unpacker.GetU32();
			
			UnpackMembers ( ref  Unpacker );
			// Stores the unpacker's Index after the last field was read, showing how far into
			// UnpackData this message's fields reached.
			UnpackedIndex = Unpacker.Index;
		}
		
		
		/// <summary>
		/// Reads AwardType, UpdateTime and Count in the same order PackMembers writes them, after
		/// the base class has read its own part.
		/// </summary>
		public override void UnpackMembers(ref BinaryUnpacker Unpacker) {
			base.UnpackMembers ( ref  Unpacker );
			AwardType = Unpacker.Get_byte();
			UpdateTime = Unpacker.Get_int64();
			Count = Unpacker.Get_int32();
		}
		
		/// <summary>
		/// Produces hex values each followed by a comma; e.g. AwardType 3, UpdateTime 255, Count 10
		/// with an empty base string give "3,ff,a,". Negative values print in two's complement, so
		/// Count -1 becomes "ffffffff".
		/// </summary>
		public override string DefaultToString() {
			string protocolString = base.DefaultToString ( );
			// The parent's text is wrapped as "{...}," only when it is non-empty, so a record with
			// no base output starts straight with its own fields.
			if (protocolString != String.Empty)
				protocolString = "{" + protocolString + "}," ;
			protocolString += AwardType.ToString("x") + "," ;
			protocolString += UpdateTime.ToString("x") + "," ;
			protocolString += Count.ToString("x") + "," ;
			return protocolString ;
		}
		
		/// <summary>
		/// Parse string into Protocol,Return true if success,false if failed.
		/// As string like {XXX},1,2,3, XXX is parent's ToString() content.
		/// if has no parent, 1,2,3
		/// </summary>
		public override bool DefaultParse(ref string p) {
			// An empty string counts as success and leaves every field at its previous value.
			if (p == String.Empty)
				return true;
			// For "{X},3,ff,a," the text after the brace, "X},3,ff,a,", goes to base.DefaultParse;
			// then p is moved past the first "}," left in baseText, leaving "3,ff,a," for this
			// class's fields.
			if (p[0] == '{') {
				string baseText = p.Substring (1) ;
				if (base.DefaultParse (ref baseText)) {
					int end = baseText.IndexOf("},");
					// If base.DefaultParse returns false or no "}," remains, p is left unchanged,
					// still starting with the brace, and the field parsers below start reading
					// from there.
					if (end >= 0) p = baseText.Substring(end+2);
				}
			}
			// Each Parse call consumes its value from the front of p through ref and the method
			// stops at the first false; fields changed by earlier calls are not restored.
			if (!ParseByte(ref p, ref AwardType)) return false;
			if (!ParseLong(ref p, ref UpdateTime)) return false;
			if (!ParseInt(ref p, ref Count)) return false;
			return true;
		}
		
		
	};
	
	
	
	
	/// <summary>
	/// 夜间信息请求
	/// </summary>
	public class C2M_Night : ProtocolBase {
		/// <summary>
		/// class : ProtocolBase
		///  
		/// 夜间信息请求
		///  
		/// 
		/// </summary>
		public C2M_Night() {
			// Like the other request classes here, the only thing the constructor does is stamp
			// the message ID used by DefaultPack.
			ID = ProtocolID.C2M_Night;
		}
		/// <summary>
		/// 夜间id 
		/// </summary>
		public uint night; 
		
		
		public override void DefaultPack(bool packID) {
			BinaryPacker packer = new BinaryPacker();
			if (packID)
				packer.PackU32(((uint)(ID)));
			PackMembers(ref packer);
			this.Data = packer.GetBuffer();
		}
		
		/// <summary>
		/// The wire form is the base members followed by a single unsigned 32-bit night value.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer) {
			base.PackMembers (ref packer);
			packer.Pack_uint32(night);
		}
		
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID) {
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID)
				ID = (ProtocolID)Unpacker.GetU32();
			
			UnpackMembers ( ref  Unpacker );
			UnpackedIndex = Unpacker.Index;
		}
		
		
		public override void UnpackMembers(ref BinaryUnpacker Unpacker) {
			base.UnpackMembers ( ref  Unpacker );
			// Must stay in step with PackMembers; an extra or missing read here would throw off
			// UnpackedIndex and any data read after it.
			night = Unpacker.Get_uint32();
		}
		
		public override string DefaultToString() {
			string protocolString = base.DefaultToString ( );
			if (protocolString != String.Empty)
				protocolString = "{" + protocolString + "}," ;
			// e.g. night 26 becomes "1a," after any braced parent text.
			protocolString += night.ToString("x") + "," ;
			return protocolString ;
		}
		
		/// <summary>
		/// Parse string into Protocol,Return true if success,false if failed.
		/// As string like {XXX},1, XXX is parent's ToString() content.
		/// if has no parent, 1
		/// </summary>
		public override bool DefaultParse(ref string p) {
			if (p == String.Empty)
				return true;
			if (p[0] == '{') {
				string baseText = p.Substring (1) ;
				if (base.DefaultParse (ref baseText)) {
					int end = baseText.IndexOf("},");
					if (end >= 0) p = baseText.Substring(end+2);
				}
			}
			// The single field is read from whatever remains of p after the optional parent group.
			if (!ParseUInt(ref p, ref night)) return false;
			return true;
		}
		
	};
	
	
	
	
	/// <summary>
	/// 夜间信息返回
	/// </summary>
	public class M2C_Night : ProtocolBase {
		/// <summary>
		/// class : ProtocolBase
		///  
		/// 夜间信息返回
		///  
		/// 
		/// </summary>
		public M2C_Night() {
			// feeling starts as an empty array so a fresh message already has an array to pack and
			// print, while resources has no initializer and stays null until assigned or unpacked.
			ID = ProtocolID.M2C_Night;
		}
		/// <summary>
		/// 可能性 
		/// </summary>
		public short[] feeling = new short[0]; 
		
		/// <summary>
		/// 资源 
		/// </summary>
		public M2C_Resources resources;
		
		
		public override void DefaultPack(bool packID) {
			BinaryPacker packer = new BinaryPacker();
			if (packID)
				packer.PackU32(((uint)(ID)));
			PackMembers(ref packer);
			this.Data = packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker packer) {
			base.PackMembers (ref packer);
			// The array is written before the nested M2C_Resources; GetArray_int16 and
			// GetProtocolBase in UnpackMembers read them back in that order.
			packer.PackArray(feeling);
			// The nested message is written through PackProtocolBase with false, and UnpackMembers
			// passes the same false to GetProtocolBase so both sides agree on the nested layout.
			packer.PackProtocolBase(resources, false);
		}
		
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID) {
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID)
				ID = (ProtocolID)Unpacker.GetU32();
			
			UnpackMembers ( ref  Unpacker );
			UnpackedIndex = Unpacker.Index;
		}
		
		
		public override void UnpackMembers(ref BinaryUnpacker Unpacker) {
			base.UnpackMembers ( ref  Unpacker );
			// Reading assigns new objects to feeling and resources rather than filling the
			// existing ones, so references held from before unpacking keep the old contents.
			feeling = Unpacker.GetArray_int16();
			resources = Unpacker.GetProtocolBase <M2C_Resources> (false);
		}
		
		public override string DefaultToString() {
			string protocolString = base.DefaultToString ( );
			if (protocolString != String.Empty)
				protocolString = "{" + protocolString + "}," ;
			// The array is rendered by ProtocolBase.ArrayToString and the nested message inside
			// its own "{...}," group, which is how DefaultParse expects to find them.
			protocolString += ProtocolBase.ArrayToString(feeling) + "," ;
			protocolString += "{" + resources.ToString () + "}," ;
			return protocolString ;
		}
		
		/// <summary>
		/// Parse string into Protocol,Return true if success,false if failed.
		/// As string like {XXX},1,2, XXX is parent's ToString() content.
		/// if has no parent, 1,2
		/// </summary>
		public override bool DefaultParse(ref string p) {
			if (p == String.Empty)
				return true;
			if (p[0] == '{') {
				string baseText = p.Substring (1) ;
				if (base.DefaultParse (ref baseText)) {
					int end = baseText.IndexOf("},");
					if (end >= 0) p = baseText.Substring(end+2);
				}
			}
			// Both helpers take out parameters, so on any normal return feeling and resources are
			// reassigned, even when the result is false.
			if (!ParseArray(ref p, out feeling)) return false;
			if (!ParseProtocol <M2C_Resources> (ref p, out resources)) return false;
			return true;
		}
		
		
	};
	
	
	
	
	/// <summary>
	/// 领取冒险家图鉴奖励信息请求 
	/// </summary>
	public class C2M_GetAdventurerBookBonus : ProtocolBase {
		/// <summary>
		/// class : ProtocolBase
		///  
		/// 领取冒险家图鉴奖励信息请求 
		///  
		/// 
		/// </summary>
		public C2M_GetAdventurerBookBonus() {
			// The request carries only the uBookID chosen by the caller, written after the base
			// members.
			ID = ProtocolID.C2M_GetAdventurerBookBonus;
		}
		/// <summary>
		/// 图鉴ID 
		/// </summary>
		public uint uBookID; 
		
		
		public override void DefaultPack(bool packID) {
			BinaryPacker packer = new BinaryPacker();
			if (packID)
				packer.PackU32(((uint)(ID)));
			PackMembers(ref packer);
			this.Data = packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker packer) {
			base.PackMembers (ref packer);
			// One unsigned 32-bit value after the base members makes up the whole body of this
			// request.
			packer.Pack_uint32(uBookID);
		}
		
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID) {
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID)
				ID = (ProtocolID)Unpacker.GetU32();
			
			UnpackMembers ( ref  Unpacker );
			UnpackedIndex = Unpacker.Index;
		}
		
		
		public override void UnpackMembers(ref BinaryUnpacker Unpacker) {
			base.UnpackMembers ( ref  Unpacker );
			uBookID = Unpacker.Get_uint32();
		}
		
		public override string DefaultToString() {
			string protocolString = base.DefaultToString ( );
			if (protocolString != String.Empty)
				protocolString = "{" + protocolString + "}," ;
			// e.g. uBookID 4096 is written as "1000,".
			protocolString += uBookID.ToString("x") + "," ;
			return protocolString ;
		}
		
		/// <summary>
		/// Parse string into Protocol,Return true if success,false if failed.
		/// As string like {XXX},1, XXX is parent's ToString() content.
		/// if has no parent, 1
		/// </summary>
		public override bool DefaultParse(ref string p) {
			if (p == String.Empty)
				return true;
			if (p[0] == '{') {
				string baseText = p.Substring (1) ;
				if (base.DefaultParse (ref baseText)) {
					int end = baseText.IndexOf("},");
					if (end >= 0) p = baseText.Substring(end+2);
				}
			}
			// Parsing succeeds only if a uint can be read from what is left of p; an empty p was
			// already accepted above without touching uBookID.
			if (!ParseUInt(ref p, ref uBookID)) return false;
			return true;
		}
		
	};
	
	
	
	
	/// <summary>
	/// 领取冒险家图鉴奖励信息返回
	/// </summary>
	public class M2C_GettAdventurerBookBonus : ProtocolBase {
		/// <summary>
		/// class : ProtocolBase
		///  
		/// 领取冒险家图鉴奖励信息返回
		///  
		/// 
		/// </summary>
		public M2C_GettAdventurerBookBonus() {
			// Both nested records start as new instances, so a freshly built reply can be packed
			// or printed before any field is set.
			ID = ProtocolID.M2C_GettAdventurerBookBonus;
		}
		/// <summary>
		/// 英雄图鉴信息 
		/// </summary>
		public DB_HEROBOOK_DATA dbBookData = new DB_HEROBOOK_DATA();
		
		/// <summary>
		/// 图鉴完成的奖励 
		/// </summary>
		public DB_ACTIVITYAWARD_DATA bonusData = new DB_ACTIVITYAWARD_DATA();
		
		
		public override void DefaultPack(bool packID) {
			BinaryPacker packer = new BinaryPacker();
			if (packID)
				packer.PackU32(((uint)(ID)));
			PackMembers(ref packer);
			this.Data = packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker packer) {
			base.PackMembers (ref packer);
			// dbBookData is written before bonusData, and UnpackMembers, DefaultToString and
			// DefaultParse all follow that same order.
			packer.PackProtocolBase(dbBookData, false);
			packer.PackProtocolBase(bonusData, false);
		}
		
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID) {
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID)
				ID = (ProtocolID)Unpacker.GetU32();
			
			UnpackMembers ( ref  Unpacker );
			UnpackedIndex = Unpacker.Index;
		}
		
		
		public override void UnpackMembers(ref BinaryUnpacker Unpacker) {
			base.UnpackMembers ( ref  Unpacker );
			// GetProtocolBase returns new DB_HEROBOOK_DATA and DB_ACTIVITYAWARD_DATA objects that
			// replace the instances created by the field initialisers.
			dbBookData = Unpacker.GetProtocolBase <DB_HEROBOOK_DATA> (false);
			bonusData = Unpacker.GetProtocolBase <DB_ACTIVITYAWARD_DATA> (false);
		}
		
		public override string DefaultToString() {
			string protocolString = base.DefaultToString ( );
			if (protocolString != String.Empty)
				protocolString = "{" + protocolString + "}," ;
			// Each nested record's own ToString output is wrapped in braces and followed by a
			// comma, giving "{book},{bonus}," after any parent group.
			protocolString += "{" + dbBookData.ToString () + "}," ;
			protocolString += "{" + bonusData.ToString () + "}," ;
			return protocolString ;
		}
		
		/// <summary>
		/// Parse string into Protocol,Return true if success,false if failed.
		/// As string like {XXX},1,2, XXX is parent's ToString() content.
		/// if has no parent, 1,2
		/// </summary>
		public override bool DefaultParse(ref string p) {
			if (p == String.Empty)
				return true;
			if (p[0] == '{') {
				string baseText = p.Substring (1) ;
				if (base.DefaultParse (ref baseText)) {
					int end = baseText.IndexOf("},");
					if (end >= 0) p = baseText.Substring(end+2);
				}
			}
			// ParseProtocol reads one braced nested record per call; the second call starts where
			// the first one left p.
			if (!ParseProtocol <DB_HEROBOOK_DATA> (ref p, out dbBookData)) return false;
			if (!ParseProtocol <DB_ACTIVITYAWARD_DATA> (ref p, out bonusData)) return false;
			return true;
		}
		
		
	};
	
	
	
	
	/// <summary>
	/// 初始化冒险家图鉴请求
	/// </summary>
	public class C2M_RequestInitAdventurerBook : ProtocolBase {
		/// <summary>
		/// class : ProtocolBase
		///  
		/// 初始化冒险家图鉴请求
		///  
		/// 
		/// </summary>
		public C2M_RequestInitAdventurerBook() {
			// The class has no fields of its own; the message ID and any base members are all it
			// carries.
			ID = ProtocolID.C2M_RequestInitAdventurerBook;
		}
		
		
		/// <summary>
		/// With packID true the buffer holds just the ID plus whatever the base class writes; with
		/// false it holds only the base members.
		/// </summary>
		public override void DefaultPack(bool packID) {
			BinaryPacker packer = new BinaryPacker();
			if (packID)
				packer.PackU32(((uint)(ID)));
			PackMembers(ref packer);
			this.Data = packer.GetBuffer();
		}
		
		/// <summary>
		/// Only the base members are written; there is nothing of this class's own to add.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer) {
			base.PackMembers (ref packer);
		}
		
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID) {
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID)
				ID = (ProtocolID)Unpacker.GetU32();
			
			UnpackMembers ( ref  Unpacker );
			UnpackedIndex = Unpacker.Index;
		}
		
		
		public override void UnpackMembers(ref BinaryUnpacker Unpacker) {
			// Reads only base members, so UnpackedIndex ends right after them.
			base.UnpackMembers ( ref  Unpacker );
		}
		
		public override string DefaultToString() {
			string protocolString = base.DefaultToString ( );
			if (protocolString != String.Empty)
				protocolString = "{" + protocolString + "}," ;
			// Returns either an empty string or the parent text as "{...},", with nothing
			// appended.
			return protocolString ;
		}
		
		/// <summary>
		/// Parse string into Protocol,Return true if success,false if failed.
		/// As string like {XXX}, XXX is parent's ToString() content.
		/// </summary>
		public override bool DefaultParse(ref string p) {
			if (p == String.Empty)
				return true;
			if (p[0] == '{') {
				string baseText = p.Substring (1) ;
				if (base.DefaultParse (ref baseText)) {
					int end = baseText.IndexOf("},");
					if (end >= 0) p = baseText.Substring(end+2);
				}
			}
			// Past the empty check this always returns true, whether or not base.DefaultParse
			// succeeded, since there are no fields of its own to parse.
			return true;
		}
		
		
	};
	
	
	
	
	/// <summary>
	/// 冒险家图鉴数据返回
	/// </summary>
	public class M2C_UpdateAdventurerBook : ProtocolBase {
		/// <summary>
		/// class : ProtocolBase
		///  
		/// 冒险家图鉴数据返回
		///  
		/// 
		/// </summary>
		public M2C_UpdateAdventurerBook() {
			// dbBookData starts as a zero-length array so packing a fresh message writes an empty
			// list rather than reading a null field.
			ID = ProtocolID.M2C_UpdateAdventurerBook;
		}
		/// <summary>
		/// 英雄图鉴信息 
		/// </summary>
		public DB_HEROBOOK_DATA[] dbBookData = new DB_HEROBOOK_DATA[0]; 
		
		
		public override void DefaultPack(bool packID) {
			BinaryPacker packer = new BinaryPacker();
			if (packID)
				packer.PackU32(((uint)(ID)));
			PackMembers(ref packer);
			this.Data = packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker packer) {
			base.PackMembers (ref packer);
			// The whole array of hero book records is written by one PackArray call;
			// GetArray_ProtocolBase reads it back as one unit.
			packer.PackArray(dbBookData);
		}
		
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID) {
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID)
				ID = (ProtocolID)Unpacker.GetU32();
			
			UnpackMembers ( ref  Unpacker );
			UnpackedIndex = Unpacker.Index;
		}
		
		
		public override void UnpackMembers(ref BinaryUnpacker Unpacker) {
			base.UnpackMembers ( ref  Unpacker );
			// The unpacked array replaces the previous one entirely, so entries are not merged
			// with earlier data.
			dbBookData = Unpacker.GetArray_ProtocolBase <DB_HEROBOOK_DATA> ();
		}
		
		public override string DefaultToString() {
			string protocolString = base.DefaultToString ( );
			if (protocolString != String.Empty)
				protocolString = "{" + protocolString + "}," ;
			// The array is formatted by ProtocolBase.ArrayToString and followed by a single comma.
			protocolString += ProtocolBase.ArrayToString(dbBookData) + "," ;
			return protocolString ;
		}
		
		/// <summary>
		/// Parse string into Protocol,Return true if success,false if failed.
		/// As string like {XXX},1, XXX is parent's ToString() content.
		/// if has no parent, 1
		/// </summary>
		public override bool DefaultParse(ref string p) {
			if (p == String.Empty)
				return true;
			if (p[0] == '{') {
				string baseText = p.Substring (1) ;
				if (base.DefaultParse (ref baseText)) {
					int end = baseText.IndexOf("},");
					if (end >= 0) p = baseText.Substring(end+2);
				}
			}
			// The generic argument tells ParseArray which record type to build for each element;
			// dbBookData is reassigned through out.
			if (!ParseArray <DB_HEROBOOK_DATA> (ref p, out dbBookData)) return false;
			return true;
		}
		
		
	};
	
	
	
	
	/// <summary>
	/// 冒险家派遣请求 
	/// </summary>
	public class C2M_HeroExplore : ProtocolBase {
		/// <summary>
		/// class : ProtocolBase
		///  
		/// 冒险家派遣请求 
		///  
		/// 
		/// </summary>
		public C2M_HeroExplore() {
			// The request names one hero by HeroID plus two uint selectors, ExploreLevel and
			// ExploreTimeID.
			ID = ProtocolID.C2M_HeroExplore;
		}
		/// <summary>
		/// 冒险家id 
		/// </summary>
		public long HeroID; 
		
		/// <summary>
		/// 冒险等级 
		/// </summary>
		public uint ExploreLevel; 
		
		/// <summary>
		/// 冒险时间类型 
		/// </summary>
		public uint ExploreTimeID; 
		
		
		public override void DefaultPack(bool packID) {
			BinaryPacker packer = new BinaryPacker();
			if (packID)
				packer.PackU32(((uint)(ID)));
			PackMembers(ref packer);
			this.Data = packer.GetBuffer();
		}
		
		/// <summary>
		/// Sequence on the wire: HeroID as 64-bit signed, then ExploreLevel and ExploreTimeID as
		/// unsigned 32-bit values.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer) {
			base.PackMembers (ref packer);
			packer.Pack_int64(HeroID);
			packer.Pack_uint32(ExploreLevel);
			packer.Pack_uint32(ExploreTimeID);
		}
		
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID) {
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID)
				ID = (ProtocolID)Unpacker.GetU32();
			
			UnpackMembers ( ref  Unpacker );
			UnpackedIndex = Unpacker.Index;
		}
		
		
		public override void UnpackMembers(ref BinaryUnpacker Unpacker) {
			base.UnpackMembers ( ref  Unpacker );
			// Reads the three fields in the order PackMembers wrote them.
			HeroID = Unpacker.Get_int64();
			ExploreLevel = Unpacker.Get_uint32();
			ExploreTimeID = Unpacker.Get_uint32();
		}
		
		public override string DefaultToString() {
			string protocolString = base.DefaultToString ( );
			if (protocolString != String.Empty)
				protocolString = "{" + protocolString + "}," ;
			// e.g. HeroID 255, ExploreLevel 10, ExploreTimeID 3 with no parent text give
			// "ff,a,3,".
			protocolString += HeroID.ToString("x") + "," ;
			protocolString += ExploreLevel.ToString("x") + "," ;
			protocolString += ExploreTimeID.ToString("x") + "," ;
			return protocolString ;
		}
		
		/// <summary>
		/// Parse string into Protocol,Return true if success,false if failed.
		/// As string like {XXX},1,2,3, XXX is parent's ToString() content.
		/// if has no parent, 1,2,3
		/// </summary>
		public override bool DefaultParse(ref string p) {
			if (p == String.Empty)
				return true;
			if (p[0] == '{') {
				string baseText = p.Substring (1) ;
				if (base.DefaultParse (ref baseText)) {
					int end = baseText.IndexOf("},");
					if (end >= 0) p = baseText.Substring(end+2);
				}
			}
			// For "ff,a,3," the three calls consume one value each from the front of p; if the
			// second fails, HeroID has already been overwritten.
			if (!ParseLong(ref p, ref HeroID)) return false;
			if (!ParseUInt(ref p, ref ExploreLevel)) return false;
			if (!ParseUInt(ref p, ref ExploreTimeID)) return false;
			return true;
		}
		
		
	};
	
	
	
	
	/// <summary>
	/// 冒险家派遣返回 
	/// </summary>
	public class M2C_HeroExplore : ProtocolBase {
		/// <summary>
		/// class : ProtocolBase
		///  
		/// 冒险家派遣返回 
		///  
		/// 
		/// </summary>
		public M2C_HeroExplore() {
			// Hero starts as a new DB_HERO_DATA so printing or packing a fresh reply has an object
			// to work on.
			ID = ProtocolID.M2C_HeroExplore;
		}
		/// <summary>
		/// 冒险家信息 
		/// </summary>
		public DB_HERO_DATA Hero = new DB_HERO_DATA();
		
		
		public override void DefaultPack(bool packID) {
			BinaryPacker packer = new BinaryPacker();
			if (packID)
				packer.PackU32(((uint)(ID)));
			PackMembers(ref packer);
			this.Data = packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker packer) {
			base.PackMembers (ref packer);
			// The single hero record is the whole body after the base members.
			packer.PackProtocolBase(Hero, false);
		}
		
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID) {
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID)
				ID = (ProtocolID)Unpacker.GetU32();
			
			UnpackMembers ( ref  Unpacker );
			UnpackedIndex = Unpacker.Index;
		}
		
		
		public override void UnpackMembers(ref BinaryUnpacker Unpacker) {
			base.UnpackMembers ( ref  Unpacker );
			// The unpacked record replaces the initial instance.
			Hero = Unpacker.GetProtocolBase <DB_HERO_DATA> (false);
		}
		
		public override string DefaultToString() {
			string protocolString = base.DefaultToString ( );
			if (protocolString != String.Empty)
				protocolString = "{" + protocolString + "}," ;
			// The hero's own text is wrapped in braces, e.g. "{...}," when the parent adds
			// nothing.
			protocolString += "{" + Hero.ToString () + "}," ;
			return protocolString ;
		}
		
		/// <summary>
		/// Parse string into Protocol,Return true if success,false if failed.
		/// As string like {XXX},1, XXX is parent's ToString() content.
		/// if has no parent, 1
		/// </summary>
		public override bool DefaultParse(ref string p) {
			if (p == String.Empty)
				return true;
			if (p[0] == '{') {
				string baseText = p.Substring (1) ;
				if (base.DefaultParse (ref baseText)) {
					int end = baseText.IndexOf("},");
					if (end >= 0) p = baseText.Substring(end+2);
				}
			}
			// Hero is reassigned through out on any normal return, including a false result.
			if (!ParseProtocol <DB_HERO_DATA> (ref p, out Hero)) return false;
			return true;
		}
		
		
	};
	
	
	
	
	/// <summary>
	/// 冒险家派遣结果请求
	/// </summary>
	public class C2M_GetExploreResult : ProtocolBase {
		/// <summary>
		/// class : ProtocolBase
		///  
		/// 冒险家派遣结果请求
		///  
		/// 
		/// </summary>
		public C2M_GetExploreResult() {
			// The request carries HeroID and a uint CallBackCost, in that order on the wire.
			ID = ProtocolID.C2M_GetExploreResult;
		}
		/// <summary>
		/// 冒险家id 
		/// </summary>
		public long HeroID; 
		
		/// <summary>
		/// 是否立即返回 
		/// </summary>
		public uint CallBackCost; 
		
		
		public override void DefaultPack(bool packID) {
			BinaryPacker packer = new BinaryPacker();
			if (packID)
				packer.PackU32(((uint)(ID)));
			PackMembers(ref packer);
			this.Data = packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker packer) {
			base.PackMembers (ref packer);
			// HeroID goes first as a 64-bit signed value, CallBackCost second as unsigned 32-bit.
			packer.Pack_int64(HeroID);
			packer.Pack_uint32(CallBackCost);
		}
		
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID) {
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID)
				ID = (ProtocolID)Unpacker.GetU32();
			
			UnpackMembers ( ref  Unpacker );
			UnpackedIndex = Unpacker.Index;
		}
		
		
		public override void UnpackMembers(ref BinaryUnpacker Unpacker) {
			base.UnpackMembers ( ref  Unpacker );
			HeroID = Unpacker.Get_int64();
			// Read in the same two steps, so the base members, HeroID and CallBackCost line up
			// with the sender's layout.
			CallBackCost = Unpacker.Get_uint32();
		}
		
		public override string DefaultToString() {
			string protocolString = base.DefaultToString ( );
			if (protocolString != String.Empty)
				protocolString = "{" + protocolString + "}," ;
			// e.g. HeroID 4660 and CallBackCost 1 give "1234,1,".
			protocolString += HeroID.ToString("x") + "," ;
			protocolString += CallBackCost.ToString("x") + "," ;
			return protocolString ;
		}
		
		/// <summary>
		/// Parse string into Protocol,Return true if success,false if failed.
		/// As string like {XXX},1,2, XXX is parent's ToString() content.
		/// if has no parent, 1,2
		/// </summary>
		public override bool DefaultParse(ref string p) {
			if (p == String.Empty)
				return true;
			if (p[0] == '{') {
				string baseText = p.Substring (1) ;
				if (base.DefaultParse (ref baseText)) {
					int end = baseText.IndexOf("},");
					if (end >= 0) p = baseText.Substring(end+2);
				}
			}
			// CallBackCost is parsed only if HeroID parsed, because the first false returns
			// immediately.
			if (!ParseLong(ref p, ref HeroID)) return false;
			if (!ParseUInt(ref p, ref CallBackCost)) return false;
			return true;
		}
		
		
	};
	
	
	
	
	/// <summary>
	/// 冒险家派遣结果返回 
	/// </summary>
	public class M2C_GetExploreResult : ProtocolBase {
		/// <summary>
		/// class : ProtocolBase
		///  
		/// 冒险家派遣结果返回 
		///  
		/// 
		/// </summary>
		public M2C_GetExploreResult() {
			// The reply combines a hero record, scalar results, three arrays and a nested
			// M2C_UpdatePoint; every reference field starts non-null so a fresh instance can be
			// packed.
			ID = ProtocolID.M2C_GetExploreResult;
		}
		/// <summary>
		/// 冒险家信息 
		/// </summary>
		public DB_HERO_DATA Hero = new DB_HERO_DATA();
		
		/// <summary>
		/// 冒险结果等级 
		/// </summary>
		public uint ExplorerResultID; 
		
		/// <summary>
		/// 声望 
		/// </summary>
		public long Reputation; 
		
		/// <summary>
		/// 金币 
		/// </summary>
		public long Money; 
		
		/// <summary>
		/// 新获得的英雄信息 
		/// </summary>
		public DB_HERO_DATA[] NewHeros = new DB_HERO_DATA[0];
		
		/// <summary>
		/// 新获得的物品信息 
		/// </summary>
		public DB_ITEM_DATA[] NewItems = new DB_ITEM_DATA[0];
		
		/// <summary>
		/// 额外奖励信息 
		/// </summary>
		public int[] Awards = new int[0];
		
		/// <summary>
		/// 总体类型体力点数信息 
		/// </summary>
		public M2C_UpdatePoint Points = new M2C_UpdatePoint();
		
		
		public override void DefaultPack(bool packID) {
			BinaryPacker packer = new BinaryPacker();
			if (packID)
				packer.PackU32(((uint)(ID)));
			PackMembers(ref packer);
			this.Data = packer.GetBuffer();
		}
		
		/// <summary>
		/// Wire order is Hero, ExplorerResultID, Reputation, Money, NewHeros, NewItems, Awards,
		/// Points; UnpackMembers, DefaultToString and DefaultParse all depend on this exact
		/// sequence.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer) {
			base.PackMembers (ref packer);
			packer.PackProtocolBase(Hero, false);
			packer.Pack_uint32(ExplorerResultID);
			packer.Pack_int64(Reputation);
			packer.Pack_int64(Money);
			packer.PackArray(NewHeros);
			packer.PackArray(NewItems);
			// Awards is a plain int array packed with the same PackArray call used for the record
			// arrays above; on the reading side it comes back through GetArray_int32.
			packer.PackArray(Awards);
			packer.PackProtocolBase(Points, false);
		}
		
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID) {
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID)
				ID = (ProtocolID)Unpacker.GetU32();
			
			UnpackMembers ( ref  Unpacker );
			UnpackedIndex = Unpacker.Index;
		}
		
		
		public override void UnpackMembers(ref BinaryUnpacker Unpacker) {
			base.UnpackMembers ( ref  Unpacker );
			// Each nested record and array is replaced by a newly read object; a change to any
			// type here has to be matched in PackMembers or the later fields would be read from
			// the wrong offset.
			Hero = Unpacker.GetProtocolBase <DB_HERO_DATA> (false);
			ExplorerResultID = Unpacker.Get_uint32();
			Reputation = Unpacker.Get_int64();
			Money = Unpacker.Get_int64();
			NewHeros = Unpacker.GetArray_ProtocolBase <DB_HERO_DATA> ();
			NewItems = Unpacker.GetArray_ProtocolBase <DB_ITEM_DATA> ();
			Awards = Unpacker.GetArray_int32();
			Points = Unpacker.GetProtocolBase <M2C_UpdatePoint> (false);
		}
		
		public override string DefaultToString() {
			string protocolString = base.DefaultToString ( );
			if (protocolString != String.Empty)
				protocolString = "{" + protocolString + "}," ;
			// The text form has eight comma-terminated parts: braced Hero, three hex numbers,
			// three arrays from ArrayToString, then braced Points.
			protocolString += "{" + Hero.ToString () + "}," ;
			protocolString += ExplorerResultID.ToString("x") + "," ;
			// Reputation and Money are longs, so a negative value prints as 16 hex digits, e.g. -1
			// becomes "ffffffffffffffff".
			protocolString += Reputation.ToString("x") + "," ;
			protocolString += Money.ToString("x") + "," ;
			protocolString += ProtocolBase.ArrayToString(NewHeros) + "," ;
			protocolString += ProtocolBase.ArrayToString(NewItems) + "," ;
			protocolString += ProtocolBase.ArrayToString(Awards) + "," ;
			protocolString += "{" + Points.ToString () + "}," ;
			return protocolString ;
		}
		
		/// <summary>
		/// Parse string into Protocol,Return true if success,false if failed.
		/// As string like {XXX},1,2,3,4,5,6,7,8, XXX is parent's ToString() content.
		/// if has no parent, 1,2,3,4,5,6,7,8
		/// </summary>
		public override bool DefaultParse(ref string p) {
			if (p == String.Empty)
				return true;
			if (p[0] == '{') {
				string baseText = p.Substring (1) ;
				if (base.DefaultParse (ref baseText)) {
					int end = baseText.IndexOf("},");
					if (end >= 0) p = baseText.Substring(end+2);
				}
			}
			// Fields are parsed in wire order and the first failure returns false; everything
			// parsed before it keeps its new value.
			if (!ParseProtocol <DB_HERO_DATA> (ref p, out Hero)) return false;
			if (!ParseUInt(ref p, ref ExplorerResultID)) return false;
			if (!ParseLong(ref p, ref Reputation)) return false;
			if (!ParseLong(ref p, ref Money)) return false;
			// The generic argument selects the record type for each element, while Awards below
			// uses the non-generic overload for its int elements.
			if (!ParseArray <DB_HERO_DATA> (ref p, out NewHeros)) return false;
			if (!ParseArray <DB_ITEM_DATA> (ref p, out NewItems)) return false;
			if (!ParseArray(ref p, out Awards)) return false;
			if (!ParseProtocol <M2C_UpdatePoint> (ref p, out Points)) return false;
			return true;
		}
		
		
	};
	
	
	
	
	/// <summary>
	/// 冒险家派遣加速请求
	/// </summary>
	public class C2M_ExploreAcce : ProtocolBase {
		/// <summary>
		/// class : ProtocolBase
		///  
		/// 冒险家派遣加速请求
		///  
		/// 
		/// </summary>
		public C2M_ExploreAcce() {
			// The request body is just lAdventurerID after the base members.
			ID = ProtocolID.C2M_ExploreAcce;
		}
		/// <summary>
		/// 冒险家ID 
		/// </summary>
		public long lAdventurerID; 
		
		
		public override void DefaultPack(bool packID) {
			BinaryPacker packer = new BinaryPacker();
			if (packID)
				packer.PackU32(((uint)(ID)));
			PackMembers(ref packer);
			this.Data = packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker packer) {
			base.PackMembers (ref packer);
			// One 64-bit signed value is the entire body after the base members.
			packer.Pack_int64(lAdventurerID);
		}
		
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID) {
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID)
				ID = (ProtocolID)Unpacker.GetU32();
			
			UnpackMembers ( ref  Unpacker );
			UnpackedIndex = Unpacker.Index;
		}
		
		
		public override void UnpackMembers(ref BinaryUnpacker Unpacker) {
			base.UnpackMembers ( ref  Unpacker );
			// Read back as the same single 64-bit value.
			lAdventurerID = Unpacker.Get_int64();
		}
		
		public override string DefaultToString() {
			string protocolString = base.DefaultToString ( );
			if (protocolString != String.Empty)
				protocolString = "{" + protocolString + "}," ;
			// e.g. lAdventurerID 16 gives "10,".
			protocolString += lAdventurerID.ToString("x") + "," ;
			return protocolString ;
		}
		
		/// <summary>
		/// Parse string into Protocol,Return true if success,false if failed.
		/// As string like {XXX},1, XXX is parent's ToString() content.
		/// if has no parent, 1
		/// </summary>
		public override bool DefaultParse(ref string p) {
			if (p == String.Empty)
				return true;
			if (p[0] == '{') {
				string baseText = p.Substring (1) ;
				if (base.DefaultParse (ref baseText)) {
					int end = baseText.IndexOf("},");
					if (end >= 0) p = baseText.Substring(end+2);
				}
			}
			// Succeeds only if a long can be taken from the front of what remains of p.
			if (!ParseLong(ref p, ref lAdventurerID)) return false;
			return true;
		}
		
		
	};
	
	
	
	
	/// <summary>
	/// 冒险家派遣加速返回
	/// </summary>
	public class M2C_ExploreAcce : ProtocolBase {
		/// <summary>
		/// class : ProtocolBase
		///  
		/// 冒险家派遣加速返回
		///  
		/// 
		/// </summary>
		public M2C_ExploreAcce() {
			// PlayerData starts as null while adventurerData starts as a new instance; both are
			// replaced when the message is unpacked.
			ID = ProtocolID.M2C_ExploreAcce;
		}
		/// <summary>
		/// 冒险家信息 
		/// </summary>
		public M2C_SelfData PlayerData = null;
		
		/// <summary>
		/// 冒险家信息 
		/// </summary>
		public M2C_DB_ADVENTURER_DATA adventurerData = new M2C_DB_ADVENTURER_DATA();
		
		
		public override void DefaultPack(bool packID) {
			BinaryPacker packer = new BinaryPacker();
			if (packID)
				packer.PackU32(((uint)(ID)));
			PackMembers(ref packer);
			this.Data = packer.GetBuffer();
		}
		
		/// <summary>
		/// adventurerData is written before PlayerData, the reverse of their declaration order; the
		/// wire order follows these calls, not the field order.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer) {
			base.PackMembers (ref packer);
			packer.PackProtocolBase(adventurerData, false);
			packer.PackProtocolBase(PlayerData, false);
		}
		
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID) {
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID)
				ID = (ProtocolID)Unpacker.GetU32();
			
			UnpackMembers ( ref  Unpacker );
			UnpackedIndex = Unpacker.Index;
		}
		
		
		public override void UnpackMembers(ref BinaryUnpacker Unpacker) {
			base.UnpackMembers ( ref  Unpacker );
			// Reads adventurerData first and PlayerData second, matching PackMembers; swapping
			// these two lines would read each record from the other's bytes.
			adventurerData = Unpacker.GetProtocolBase <M2C_DB_ADVENTURER_DATA> (false);
			PlayerData = Unpacker.GetProtocolBase <M2C_SelfData> (false);
		}
		
		public override string DefaultToString() {
			string protocolString = base.DefaultToString ( );
			if (protocolString != String.Empty)
				protocolString = "{" + protocolString + "}," ;
			// The text form keeps the wire order: adventurerData's braced group, then
			// PlayerData's.
			protocolString += "{" + adventurerData.ToString () + "}," ;
			protocolString += "{" + PlayerData.ToString () + "}," ;
			return protocolString ;
		}
		
		/// <summary>
		/// Parse string into Protocol,Return true if success,false if failed.
		/// As string like {XXX},1,2, XXX is parent's ToString() content.
		/// if has no parent, 1,2
		/// </summary>
		public override bool DefaultParse(ref string p) {
			if (p == String.Empty)
				return true;
			if (p[0] == '{') {
				string baseText = p.Substring (1) ;
				if (base.DefaultParse (ref baseText)) {
					int end = baseText.IndexOf("},");
					if (end >= 0) p = baseText.Substring(end+2);
				}
			}
			// Both nested records are parsed in wire order and reassigned through out.
			if (!ParseProtocol <M2C_DB_ADVENTURER_DATA> (ref p, out adventurerData)) return false;
			if (!ParseProtocol <M2C_SelfData> (ref p, out PlayerData)) return false;
			return true;
		}
		
		
	};
	
	
	
	
	/// <summary>
	/// 冒险家派遣取消请求
	/// </summary>
	public class C2M_ExploreCancel : ProtocolBase {
		/// <summary>
		/// class : ProtocolBase
		///  
		/// 冒险家派遣取消请求
		///  
		/// 
		/// </summary>
		public C2M_ExploreCancel() {
			// Same layout as C2M_ExploreAcce, a single lAdventurerID; only the message ID set here
			// tells the two requests apart.
			ID = ProtocolID.C2M_ExploreCancel;
		}
		/// <summary>
		/// 冒险家ID 
		/// </summary>
		public long lAdventurerID; 
		
		
		public override void DefaultPack(bool packID) {
			BinaryPacker packer = new BinaryPacker();
			if (packID)
				packer.PackU32(((uint)(ID)));
			PackMembers(ref packer);
			this.Data = packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker packer) {
			base.PackMembers (ref packer);
			// One 64-bit signed value follows the base members.
			packer.Pack_int64(lAdventurerID);
		}
		
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID) {
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID)
				ID = (ProtocolID)Unpacker.GetU32();
			
			UnpackMembers ( ref  Unpacker );
			UnpackedIndex = Unpacker.Index;
		}
		
		
		public override void UnpackMembers(ref BinaryUnpacker Unpacker) {
			base.UnpackMembers ( ref  Unpacker );
			// Read back as the single 64-bit value PackMembers wrote.
			lAdventurerID = Unpacker.Get_int64();
		}
		
		public override string DefaultToString() {
			string protocolString = base.DefaultToString ( );
			if (protocolString != String.Empty)
				protocolString = "{" + protocolString + "}," ;
			// e.g. lAdventurerID 300 gives "12c,".
			protocolString += lAdventurerID.ToString("x") + "," ;
			return protocolString ;
		}
		
		/// <summary>
		/// Parse string into Protocol,Return true if success,false if failed.
		/// As string like {XXX},1, XXX is parent's ToString() content.
		/// if has no parent, 1
		/// </summary>
		public override bool DefaultParse(ref string p) {
			if (p == String.Empty)
				return true;
			if (p[0] == '{') {
				string baseText = p.Substring (1) ;
				if (base.DefaultParse (ref baseText)) {
					int end = baseText.IndexOf("},");
					if (end >= 0) p = baseText.Substring(end+2);
				}
			}
			// The one field is read from whatever is left of p after the optional parent group.
			if (!ParseLong(ref p, ref lAdventurerID)) return false;
			return true;
		}
		
		
	};
	
}
