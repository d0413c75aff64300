/*
 * Defines four log record types that can each turn themselves into a binary buffer and back, and
 * into a comma-separated text line and back. Every class follows one pattern. The constructor
 * fixes the protocol ID. DefaultPack optionally writes that ID as 32 bits and then calls
 * PackMembers. DefaultUnpack mirrors it and stores the read position in UnpackedIndex.
 * DefaultToString and DefaultParse print and read the fields in the same order as PackMembers, so
 * a field added or moved must change all four methods together.
 */
using System;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class LOGCMD_CHAT : ProtocolBase
	{
		/// <summary>
		/// Numeric kinds of chat. cChatType is a plain byte that this code never casts to or checks
		/// against this enum, so any byte value passes through.
		/// </summary>
		public enum CHATTYPE
		{
			NONE = 0,
			CHAT = 1,
			GUILDCHAT = 2,
			GROUPCHAT = 3,
			PRIVATECHAT = 4,
			BORADCAST = 5,
			SYSTEM = 6,
			MESSAGEBOX = 7,
		};

		public Int64 lTalkerID;
		public Int64 lLogTime;
		public byte cChatType;
		public String pTalkerName;
		public Int64 lTalkTargetID;
		public String pTalkTargetName;
		public String pContent;
		public byte cServer;
		public LOGCMD_CHAT()
		{
			ID = ProtocolID.LOGCMD_CHAT;
		}
		/// <summary>
		/// With packID false the buffer starts directly with the base members. The reader must then
		/// call DefaultUnpack with unpackID false, or the first four bytes would be taken as an ID.
		/// </summary>
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID)
			{
			    packer.PackU32((UInt32)ID);
			}
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		#region PackMembers
		/// <summary>
		/// The write order here is the wire format: two 64-bit values, a byte, a string, a 64-bit
		/// value, two strings and a byte. UnpackMembers reads in exactly this order, and moving one
		/// call shifts every later field.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_int64(lTalkerID);
			packer.Pack_int64(lLogTime);
			packer.Pack_byte(cChatType);
			packer.Pack_string(pTalkerName);
			packer.Pack_int64(lTalkTargetID);
			packer.Pack_string(pTalkTargetName);
			packer.Pack_string(pContent);
			packer.Pack_byte(cServer);
		}
		#endregion
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if(unpackID)
			{
			    ID = (ProtocolID)unpacker.GetU32();
			}
			UnpackMembers(ref unpacker);
			// Records the reader's position after the last field, which includes the four ID bytes
			// when unpackID was true.
			UnpackedIndex = unpacker.Index;
		}
		#region UnpackMembers
		
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			lTalkerID = Unpacker.Get_int64();
			lLogTime = Unpacker.Get_int64();
			cChatType = Unpacker.Get_byte();
			pTalkerName = Unpacker.Get_string();
			lTalkTargetID = Unpacker.Get_int64();
			pTalkTargetName = Unpacker.Get_string();
			pContent = Unpacker.Get_string();
			cServer = Unpacker.Get_byte();
		}
		#endregion
		/// <summary>
		/// Prints "{base}," only when the base text is non-empty, then each field followed by a
		/// comma. Numbers use lowercase hex, so 26 prints "1a", and a negative Int64 prints its
		/// two's-complement form, so -1 gives "ffffffffffffffff".
		/// </summary>
		public override String DefaultToString()
		{
			String s = base.DefaultToString();
			if(s != String.Empty) s = "{"+s+"},";
			s = s + lTalkerID.ToString("x") + ",";
			s = s + lLogTime.ToString("x") + ",";
			s = s + cChatType.ToString("x") + ",";
			// Strings are appended as they are. A null string adds nothing, because C#
			// concatenation treats null as empty.
			s = s + pTalkerName + ",";
			s = s + lTalkTargetID.ToString("x") + ",";
			s = s + pTalkTargetName + ",";
			s = s + pContent + ",";
			s = s + cServer.ToString("x") + ",";
			return s;
		}
		/// <summary>
		/// Reads back what DefaultToString wrote. An empty string returns true at once and leaves
		/// every field untouched. A leading brace means base text is present: the base parses from
		/// just after the brace, then p moves past the first "}," still left in tp. Each field
		/// parser then takes one value from the front of p. The method returns false at the first
		/// failure, and the fields after it are not touched.
		/// </summary>
		public override bool DefaultParse(ref String p)
		{
			if (p == String.Empty) return true;
			if (p[0] == '{')
			{
				String tp = p.Substring(1);
				if (base.DefaultParse(ref tp))
				{
					// The search runs on tp as the base left it, so it starts after whatever text
					// the base consumed. Then end + 2 skips both the brace and the comma.
					int end = tp.IndexOf("},");
					if (end >= 0) p = tp.Substring(end + 2);
				}
			}
			if(!ParseLong(ref p, ref lTalkerID)) return false;
			if(!ParseLong(ref p, ref lLogTime)) return false;
			if(!ParseByte(ref p, ref cChatType)) return false;
			if(!ParseString(ref p, ref pTalkerName)) return false;
			if(!ParseLong(ref p, ref lTalkTargetID)) return false;
			if(!ParseString(ref p, ref pTalkTargetName)) return false;
			if(!ParseString(ref p, ref pContent)) return false;
			if(!ParseByte(ref p, ref cServer)) return false;
			return true;
		}
	}
	/// <summary>
	/// Same pattern with fifteen fields of mixed widths: 64-bit ids and times, single bytes, owner
	/// name strings, two unsigned 32-bit values and one signed 32-bit value.
	/// </summary>
	public class LOGCMD_ITEM : ProtocolBase
	{

		public Int64 lFromID;
		public Int64 lLogTime;
		public byte cActionType;
		public byte cFromStorage;
		public String pFromOwnerName;
		public Int64 lToID;
		public byte cToStorage;
		public String pToOwnerName;
		public Int64 lItemUniqulID;
		public Int64 lCreateTime;
		public byte cItemType;
		public UInt32 uItemID;
		public UInt32 uItemCount;
		public Int32 nVariableValue;
		public byte cServer;
		public LOGCMD_ITEM()
		{
			ID = ProtocolID.LOGCMD_ITEM;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID)
			{
			    packer.PackU32((UInt32)ID);
			}
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		#region PackMembers
		/// <summary>
		/// Each width must use the matching reader on the way back: Get_uint32 for uItemID and
		/// uItemCount, and Get_int32 for nVariableValue. A 64-bit read in place of a 32-bit one
		/// would swallow the next field.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_int64(lFromID);
			packer.Pack_int64(lLogTime);
			packer.Pack_byte(cActionType);
			packer.Pack_byte(cFromStorage);
			packer.Pack_string(pFromOwnerName);
			packer.Pack_int64(lToID);
			packer.Pack_byte(cToStorage);
			packer.Pack_string(pToOwnerName);
			packer.Pack_int64(lItemUniqulID);
			packer.Pack_int64(lCreateTime);
			packer.Pack_byte(cItemType);
			packer.Pack_uint32(uItemID);
			packer.Pack_uint32(uItemCount);
			packer.Pack_int32(nVariableValue);
			packer.Pack_byte(cServer);
		}
		#endregion
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if(unpackID)
			{
			    ID = (ProtocolID)unpacker.GetU32();
			}
			UnpackMembers(ref unpacker);
			UnpackedIndex = unpacker.Index;
		}
		#region UnpackMembers
		
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			lFromID = Unpacker.Get_int64();
			lLogTime = Unpacker.Get_int64();
			cActionType = Unpacker.Get_byte();
			cFromStorage = Unpacker.Get_byte();
			pFromOwnerName = Unpacker.Get_string();
			lToID = Unpacker.Get_int64();
			cToStorage = Unpacker.Get_byte();
			pToOwnerName = Unpacker.Get_string();
			lItemUniqulID = Unpacker.Get_int64();
			lCreateTime = Unpacker.Get_int64();
			cItemType = Unpacker.Get_byte();
			uItemID = Unpacker.Get_uint32();
			uItemCount = Unpacker.Get_uint32();
			nVariableValue = Unpacker.Get_int32();
			cServer = Unpacker.Get_byte();
		}
		#endregion
		public override String DefaultToString()
		{
			String s = base.DefaultToString();
			if(s != String.Empty) s = "{"+s+"},";
			s = s + lFromID.ToString("x") + ",";
			s = s + lLogTime.ToString("x") + ",";
			s = s + cActionType.ToString("x") + ",";
			s = s + cFromStorage.ToString("x") + ",";
			s = s + pFromOwnerName + ",";
			s = s + lToID.ToString("x") + ",";
			s = s + cToStorage.ToString("x") + ",";
			s = s + pToOwnerName + ",";
			s = s + lItemUniqulID.ToString("x") + ",";
			s = s + lCreateTime.ToString("x") + ",";
			s = s + cItemType.ToString("x") + ",";
			s = s + uItemID.ToString("x") + ",";
			s = s + uItemCount.ToString("x") + ",";
			// nVariableValue is a signed 32-bit value, so -1 prints as "ffffffff", eight digits
			// rather than sixteen.
			s = s + nVariableValue.ToString("x") + ",";
			s = s + cServer.ToString("x") + ",";
			return s;
		}
		public override bool DefaultParse(ref String p)
		{
			if (p == String.Empty) return true;
			if (p[0] == '{')
			{
				String tp = p.Substring(1);
				if (base.DefaultParse(ref tp))
				{
					int end = tp.IndexOf("},");
					if (end >= 0) p = tp.Substring(end + 2);
				}
			}
			if(!ParseLong(ref p, ref lFromID)) return false;
			if(!ParseLong(ref p, ref lLogTime)) return false;
			if(!ParseByte(ref p, ref cActionType)) return false;
			if(!ParseByte(ref p, ref cFromStorage)) return false;
			if(!ParseString(ref p, ref pFromOwnerName)) return false;
			if(!ParseLong(ref p, ref lToID)) return false;
			if(!ParseByte(ref p, ref cToStorage)) return false;
			if(!ParseString(ref p, ref pToOwnerName)) return false;
			if(!ParseLong(ref p, ref lItemUniqulID)) return false;
			if(!ParseLong(ref p, ref lCreateTime)) return false;
			if(!ParseByte(ref p, ref cItemType)) return false;
			// Unsigned and signed values go through ParseUInt and ParseInt respectively, in step
			// with the unsigned and signed readers in UnpackMembers.
			if(!ParseUInt(ref p, ref uItemID)) return false;
			if(!ParseUInt(ref p, ref uItemCount)) return false;
			if(!ParseInt(ref p, ref nVariableValue)) return false;
			if(!ParseByte(ref p, ref cServer)) return false;
			return true;
		}
	}
	/// <summary>
	/// Same pattern for a record with a 16-bit action code, a name, an array of 64-bit parameters,
	/// a free-text argument and a server byte.
	/// </summary>
	public class LOGCMD_ACTION : ProtocolBase
	{
		/// <summary>
		/// Length of the lParam array that a newly built object starts with.
		/// </summary>
		public const byte MAX_DB_SIZE = 3;

		public Int64 login_id;
		public Int64 lLogTime;
		public Int16 cActionType;
		public String pPlayerName;
		/// <summary>
		/// Starts as three zeros. UnpackMembers and DefaultParse replace the whole array with what
		/// they read, and this code does not check its length, so after reading it may hold a
		/// different count.
		/// </summary>
		public Int64[] lParam = new Int64[MAX_DB_SIZE];
		public String pArg;
		public byte cServer;
		public LOGCMD_ACTION()
		{
			ID = ProtocolID.LOGCMD_ACTION;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID)
			{
			    packer.PackU32((UInt32)ID);
			}
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		#region PackMembers
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_int64(login_id);
			packer.Pack_int64(lLogTime);
			// cActionType is Int16, so it is packed as 16 bits and read back through Get_int16 and
			// ParseShort. Using the byte readers would misalign every later field.
			packer.Pack_int16(cActionType);
			packer.Pack_string(pPlayerName);
			packer.PackArray((Int64[])lParam);
			packer.Pack_string(pArg);
			packer.Pack_byte(cServer);
		}
        #endregion
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if(unpackID)
			{
			    ID = (ProtocolID)unpacker.GetU32();
			}
			UnpackMembers(ref unpacker);
			UnpackedIndex = unpacker.Index;
		}
		#region UnpackMembers
		
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			login_id = Unpacker.Get_int64();
			lLogTime = Unpacker.Get_int64();
			cActionType = Unpacker.Get_int16();
			pPlayerName = Unpacker.Get_string();
			lParam = Unpacker.GetArray_int64();
			pArg = Unpacker.Get_string();
			cServer = Unpacker.Get_byte();
		}
		#endregion
		public override String DefaultToString()
		{
			String s = base.DefaultToString();
			if(s != String.Empty) s = "{"+s+"},";
			s = s + login_id.ToString("x") + ",";
			s = s + lLogTime.ToString("x") + ",";
			// A negative Int16 prints as four hex digits, so -1 gives "ffff".
			s = s + cActionType.ToString("x") + ",";
			s = s + pPlayerName + ",";
			// ArrayToString makes the array's text form, and ParseArray at the same position in
			// DefaultParse reads it back.
			s = s + ArrayToString(lParam) + ",";
			s = s + pArg + ",";
			s = s + cServer.ToString("x") + ",";
			return s;
		}
		public override bool DefaultParse(ref String p)
		{
			if (p == String.Empty) return true;
			if (p[0] == '{')
			{
				String tp = p.Substring(1);
				if (base.DefaultParse(ref tp))
				{
					int end = tp.IndexOf("},");
					if (end >= 0) p = tp.Substring(end + 2);
				}
			}
			if(!ParseLong(ref p, ref login_id)) return false;
			if(!ParseLong(ref p, ref lLogTime)) return false;
			if(!ParseShort(ref p, ref cActionType)) return false;
			if(!ParseString(ref p, ref pPlayerName)) return false;
			// lParam is reassigned on every normal return, even when parsing fails, because the
			// callee must assign an out argument.
			if(!ParseArray(ref p, out lParam)) return false;
			if(!ParseString(ref p, ref pArg)) return false;
			if(!ParseByte(ref p, ref cServer)) return false;
			return true;
		}
	}
	/// <summary>
	/// Same pattern for a record holding a 64-bit time, two bytes, a content string and a server
	/// byte.
	/// </summary>
	public class LOGCMD_SYSMSG : ProtocolBase
	{
		/// <summary>
		/// Numeric kinds of system message. cSystemMsgType is stored as a raw byte and is not
		/// checked against this enum here.
		/// </summary>
		public enum SYSTEMMSGTYPE
		{
			SYS_ALL = 0,
			SYS_BORADCAST = 1,
			SYS_AREA = 2,
			SYS_ITEM = 3,
			SYS_EXP = 4,
			SYS_JOBEXP = 5,
		};

		public Int64 lLogTime;
		public byte cServerSender;
		public byte cSystemMsgType;
		public String pContent;
		public byte cServer;

		public LOGCMD_SYSMSG()
		{
			ID = ProtocolID.LOGCMD_SYSMSG;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID)
			{
			    packer.PackU32((UInt32)ID);
			}
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		#region PackMembers
		/// <summary>
		/// cServerSender and cServer are both single bytes with the content string between them.
		/// Swapping their order would not fail on read; it would only give each field the other's
		/// value.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_int64(lLogTime);
			packer.Pack_byte(cServerSender);
			packer.Pack_byte(cSystemMsgType);
			packer.Pack_string(pContent);
			packer.Pack_byte(cServer);
		}
		#endregion
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if(unpackID)
			{
			    ID = (ProtocolID)unpacker.GetU32();
			}
			UnpackMembers(ref unpacker);
			UnpackedIndex = unpacker.Index;
		}
		#region UnpackMembers
		
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			lLogTime = Unpacker.Get_int64();
			cServerSender = Unpacker.Get_byte();
			cSystemMsgType = Unpacker.Get_byte();
			pContent = Unpacker.Get_string();
			cServer = Unpacker.Get_byte();
		}
		#endregion
		public override String DefaultToString()
		{
			String s = base.DefaultToString();
			if(s != String.Empty) s = "{"+s+"},";
			s = s + lLogTime.ToString("x") + ",";
			s = s + cServerSender.ToString("x") + ",";
			s = s + cSystemMsgType.ToString("x") + ",";
			s = s + pContent + ",";
			s = s + cServer.ToString("x") + ",";
			return s;
		}
		/// <summary>
		/// Follows the same base-prefix handling as the other records, then reads the five fields
		/// in packing order and returns false at the first one that fails.
		/// </summary>
		public override bool DefaultParse(ref String p)
		{
			if (p == String.Empty) return true;
			if (p[0] == '{')
			{
				String tp = p.Substring(1);
				if (base.DefaultParse(ref tp))
				{
					int end = tp.IndexOf("},");
					if (end >= 0) p = tp.Substring(end + 2);
				}
			}
			if(!ParseLong(ref p, ref lLogTime)) return false;
			if(!ParseByte(ref p, ref cServerSender)) return false;
			if(!ParseByte(ref p, ref cSystemMsgType)) return false;
			if(!ParseString(ref p, ref pContent)) return false;
			if(!ParseByte(ref p, ref cServer)) return false;
			return true;
		}
	}
}
