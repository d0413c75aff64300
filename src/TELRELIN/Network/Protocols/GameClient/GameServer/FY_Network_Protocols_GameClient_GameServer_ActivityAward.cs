/*
 * Defines message classes for activity-data cache updates, account-lock queries and serial-number
 * redemption, each a ProtocolBase subclass that moves its public fields along two paths. On the
 * binary path, DefaultPack creates a BinaryPacker, writes the protocol ID as an unsigned 32-bit
 * value when asked, then calls PackMembers, which lets the base class write first and appends this
 * class's fields in a fixed order; DefaultUnpack does the reverse with a BinaryUnpacker and
 * records in UnpackedIndex how far it read. On the text path, DefaultToString joins the fields as
 * comma-terminated text and DefaultParse reads them back in the same order. Within a class,
 * PackMembers, UnpackMembers, DefaultToString and DefaultParse must list the fields in the same
 * sequence.
 */
using System;
using TELRELIN.Network;
using UnityEngine;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System.Net.Sockets;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
//【此协议没有实际用途，仅作为缓存结构，在账号发生变化时更新 GameServer所保存的账号缓冲池】
//【协议方向】：Activity（AindUnique）>> Manager（GameServer）
//【功能说明】：更新活动奖励数据
public class A2M_UpdataActivityAward: ProtocolBase
{
	/// <summary>
	/// A nested record carried whole. PackProtocolBase writes it and GetProtocolBase rebuilds it,
	/// so its own layout travels inside this message. It stays null until it is assigned or
	/// unpacked.
	/// </summary>
	public DB_ACTIVITYAWARD_DATA		activityAwardData;
	
	public A2M_UpdataActivityAward()
	:base()
	{
		// Sets the tag that DefaultPack writes when packID is true. DefaultUnpack with unpackID
		// true overwrites it with the value read from the buffer.
		ID = ProtocolID.A2M_UpdataActivityAward;
	}
	
	/// <summary>
	/// Each call builds a new buffer and stores it in Data. With packID false the buffer holds only
	/// the members, so the receiver must already know the message type and call DefaultUnpack with
	/// unpackID false; otherwise the first four member bytes would be read as an ID.
	/// </summary>
	public override void DefaultPack( bool packID)
	{
		BinaryPacker packer = new BinaryPacker();
		
        // first set protocol id base on "packID"
        if (packID)
            packer.PackU32((uint)ID);
        
        // PackMembers is virtual, so a subclass that adds fields is packed here without changing
        // this method. GetBuffer is taken only after every member has been written.
        PackMembers(ref packer);
        Data = packer.GetBuffer();
	}
	public override void PackMembers(ref BinaryPacker packer)
	{
		// Base members are written before this class's field, and UnpackMembers reads them in the
		// same order. Swapping the two calls on one side only would shift every field that
		// follows.
		base.PackMembers(ref packer);
		
		packer.PackProtocolBase(activityAwardData);
	}
	public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
	{
		BinaryUnpacker unpack = new BinaryUnpacker(UnpackData);
		
        // unpack protocol id if "unpackID" = true
        if (unpackID)
            ID = (ProtocolID)unpack.GetU32();

        UnpackMembers(ref unpack);
        // Keeps the reader position after the last member, which tells the caller how many bytes
        // of UnpackData this message used, for example when more data follows in the same array.
        UnpackedIndex = unpack.Index;
	}
	public override void UnpackMembers(ref BinaryUnpacker Unpacker)
	{
		base.UnpackMembers(ref Unpacker);
		
		// Assigns a newly built object, replacing whatever the field held before.
		activityAwardData = Unpacker.GetProtocolBase<DB_ACTIVITYAWARD_DATA>();
	}
	
	public override string DefaultToString( )
	{
		// When the base contributes text, it is wrapped as "{...}," so DefaultParse can spot it by
		// the leading brace and skip it. An empty base string adds nothing, and the text then
		// starts directly with this class's fields.
		string str = base.DefaultToString();
		if (str != string.Empty)
            str = "{" + str + "},";
		
		// The nested record goes inside braces using its ToString text. A null field gives "{},"
		// because concatenating a null reference adds an empty string.
		str = str +  "{" + activityAwardData + "},";
		
		return str;
	}
	
	public override bool DefaultParse( ref string p)
	{
		// Empty input counts as success and leaves every field as it was.
		if (p == string.Empty)
            return true;
        // Example: for p = "{B},{X}," the text after the brace, "B},{X},", goes to
        // base.DefaultParse. If that succeeds, everything up to and including the first "}," still
        // left in str is dropped, and p becomes "{X},". If the base fails or no "}," is found, p
        // is left unchanged.
        if (p[0] == '{')
        {
            string str = p.Substring(1);
            if (base.DefaultParse(ref str))
            {
                int index = str.IndexOf("},");
                if (index >= 0)
                {
                    p = str.Substring(index + 2);
                }
            }
        }
		
		// ParseProtocol gets p by reference and the field through out. The out parameter
		// guarantees that activityAwardData is assigned whenever this call returns, even when it
		// returns false.
		if( false == ParseProtocol<DB_ACTIVITYAWARD_DATA>(ref p, out activityAwardData))
            return false;
		
		return true;
	}
}


//【此协议没有实际用途，仅作为缓存结构，在账号发生变化时更新 GameServer所保存的账号缓冲池】
//【协议方向】：Activity（AindUnique）>> Manager（GameServer）
//【功能说明】：更新活动冒险家数据
public class A2M_UpdataAdventurer: ProtocolBase
{
	/// <summary>
	/// Plays the same role as activityAwardData in the class above, but holds an
	/// M2C_DB_ADVENTURER_DATA. PackMembers and UnpackMembers name the same type, so both ends agree
	/// on the nested layout.
	/// </summary>
	public M2C_DB_ADVENTURER_DATA		adventurerData;
	
	public A2M_UpdataAdventurer()
	:base()
	{
		// This tag is the only thing in the binary header that tells this message apart from the
		// other two cache-update messages, whose bodies are likewise one nested record.
		ID = ProtocolID.A2M_UpdataAdventurer;
	}
	
	public override void DefaultPack( bool packID)
	{
		BinaryPacker packer = new BinaryPacker();
		
        // first set protocol id base on "packID"
        if (packID)
            packer.PackU32((uint)ID);
        
        // Writes members after the optional ID. The same packer is passed by reference so that
        // base and subclass members end up in one buffer.
        PackMembers(ref packer);
        Data = packer.GetBuffer();
	}
	public override void PackMembers(ref BinaryPacker packer)
	{
		base.PackMembers(ref packer);
		
		// The single payload field. The ID, when present, and any base members come before it.
		packer.PackProtocolBase(adventurerData);
	}
	public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
	{
		BinaryUnpacker unpack = new BinaryUnpacker(UnpackData);
		
        // unpack protocol id if "unpackID" = true
        if (unpackID)
            ID = (ProtocolID)unpack.GetU32();

        UnpackMembers(ref unpack);
        // Records how far the unpacker advanced past the nested record, so a caller can continue
        // reading from that offset.
        UnpackedIndex = unpack.Index;
	}
	public override void UnpackMembers(ref BinaryUnpacker Unpacker)
	{
		base.UnpackMembers(ref Unpacker);
		
		// Reads exactly as much as the nested record's own layout requires, so this class's layout
		// depends on that type's layout.
		adventurerData = Unpacker.GetProtocolBase<M2C_DB_ADVENTURER_DATA>();
	}
	
	public override string DefaultToString( )
	{
		string str = base.DefaultToString();
		if (str != string.Empty)
            str = "{" + str + "},";
		
		// Follows the same braces-around-record form as the other cache-update messages, so text
		// produced here can be read back by the DefaultParse below.
		str = str +  "{" + adventurerData + "},";
		
		return str;
	}
	
	public override bool DefaultParse( ref string p)
	{
		if (p == string.Empty)
            return true;
        // Base text is recognised only when p starts with '{'. Otherwise parsing goes straight to
        // the adventurer record.
        if (p[0] == '{')
        {
            string str = p.Substring(1);
            if (base.DefaultParse(ref str))
            {
                int index = str.IndexOf("},");
                if (index >= 0)
                {
                    p = str.Substring(index + 2);
                }
            }
        }
		
		// Returns false if the nested record cannot be parsed. The out argument still leaves
		// adventurerData assigned.
		if( false == ParseProtocol<M2C_DB_ADVENTURER_DATA>(ref p, out adventurerData))
            return false;
		
		return true;
	}
}


//【此协议没有实际用途，仅作为缓存结构，在账号发生变化时更新 GameServer所保存的账号缓冲池】
//【协议方向】：Activity（AindUnique）>> Manager（GameServer）
//【功能说明】：更新冲一发活动数据
public class A2M_UpdataDrawUp: ProtocolBase
{
	/// <summary>
	/// Nested record for this update. Serialization and text formatting handle it exactly like the
	/// other two cache-update messages; only the record type and protocol ID differ.
	/// </summary>
	public DB_DRAWACTIVITY_DATA		drawupData;
	
	public A2M_UpdataDrawUp()
	:base()
	{
		// Distinct tag for this update so a receiver reading with unpackID true can tell it apart
		// from the other cache updates.
		ID = ProtocolID.A2M_UpdataDrawUp;
	}
	
	public override void DefaultPack( bool packID)
	{
		BinaryPacker packer = new BinaryPacker();
		
        // first set protocol id base on "packID"
        if (packID)
            packer.PackU32((uint)ID);
        
        PackMembers(ref packer);
        // Data holds the finished buffer until the next DefaultPack call replaces it.
        Data = packer.GetBuffer();
	}
	public override void PackMembers(ref BinaryPacker packer)
	{
		base.PackMembers(ref packer);
		
		// Its nested layout follows the ID and the base members in the same buffer.
		packer.PackProtocolBase(drawupData);
	}
	public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
	{
		BinaryUnpacker unpack = new BinaryUnpacker(UnpackData);
		
        // unpack protocol id if "unpackID" = true
        if (unpackID)
            ID = (ProtocolID)unpack.GetU32();

        UnpackMembers(ref unpack);
        // Read position after drawupData; with unpackID true it also counts the four-byte ID.
        UnpackedIndex = unpack.Index;
	}
	public override void UnpackMembers(ref BinaryUnpacker Unpacker)
	{
		base.UnpackMembers(ref Unpacker);
		
		// Must stay the same type as the one packed in PackMembers, or the bytes would be read
		// with the wrong layout.
		drawupData = Unpacker.GetProtocolBase<DB_DRAWACTIVITY_DATA>();
	}
	
	public override string DefaultToString( )
	{
		string str = base.DefaultToString();
		if (str != string.Empty)
            str = "{" + str + "},";
		
		// A null drawupData yields "{},", as with the other cache-update messages.
		str = str +  "{" + drawupData + "},";
		
		return str;
	}
	
	public override bool DefaultParse( ref string p)
	{
		if (p == string.Empty)
            return true;
        if (p[0] == '{')
        {
            string str = p.Substring(1);
            if (base.DefaultParse(ref str))
            {
                int index = str.IndexOf("},");
                if (index >= 0)
                {
                    p = str.Substring(index + 2);
                }
            }
        }
		
		// Parsing begins right after any base text skipped above and reads only the braces form
		// written by DefaultToString.
		if( false == ParseProtocol<DB_DRAWACTIVITY_DATA>(ref p, out drawupData))
            return false;
		
		return true;
	}
}


//【协议用途】：请求账号锁定状态
//【信息容器】：MG_AccountLock
//【协议方向】：Client >> Manager
public class C2M_AccountLock: ProtocolBase
{
	/// <summary>
	/// Packed as a single byte, so any lock type must fit in 0 to 255.
	/// </summary>
	public byte		cLockType;			// 锁定信息类型
	/// <summary>
	/// Sent as the lock ID to query. The matching response types carry pResult in its place.
	/// </summary>
	public string		pLockID;			// 锁定ID（返回时为空）
	
	public C2M_AccountLock()
	:base()
	{
		// This ID lets the Manager side tell this request apart from the response types that share
		// the lock fields.
		ID = ProtocolID.C2M_AccountLock;
	}
	
	public override void DefaultPack( bool packID)
	{
		BinaryPacker packer = new BinaryPacker();
		
        // first set protocol id base on "packID"
        if (packID)
            packer.PackU32((uint)ID);
        
        PackMembers(ref packer);
        // Each call replaces Data with a new buffer built from the current field values.
        Data = packer.GetBuffer();
	}
	public override void PackMembers(ref BinaryPacker packer)
	{
		base.PackMembers(ref packer);
		
		// Wire order is lock type then lock ID, after the base members. UnpackMembers and
		// DefaultParse below use that same order.
		packer.Pack_byte(cLockType);
		packer.Pack_string(pLockID);
	}
	public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
	{
		BinaryUnpacker unpack = new BinaryUnpacker(UnpackData);
		
        // unpack protocol id if "unpackID" = true
        if (unpackID)
            ID = (ProtocolID)unpack.GetU32();

        UnpackMembers(ref unpack);
        // Stores the reader offset reached after pLockID, the last field.
        UnpackedIndex = unpack.Index;
	}
	public override void UnpackMembers(ref BinaryUnpacker Unpacker)
	{
		base.UnpackMembers(ref Unpacker);
		
		cLockType = Unpacker.Get_byte();
		// The string is read last, after the one-byte type, matching PackMembers.
		pLockID = Unpacker.Get_string();
	}
	
	public override string DefaultToString( )
	{
		string str = base.DefaultToString();
		if (str != string.Empty)
            str = "{" + str + "},";
		
		// Written as hex with no prefix, so a type of 10 becomes "a," and 255 becomes "ff,". The
		// text form only round-trips if ParseByte reads the same base.
		str = str +  cLockType.ToString("x") + ",";
		// The lock ID is inserted as it is, with only a comma after it. A null value leaves
		// nothing before that comma.
		str = str +  pLockID + ",";
		
		return str;
	}
	
	public override bool DefaultParse( ref string p)
	{
		if (p == string.Empty)
            return true;
        if (p[0] == '{')
        {
            string str = p.Substring(1);
            if (base.DefaultParse(ref str))
            {
                int index = str.IndexOf("},");
                if (index >= 0)
                {
                    p = str.Substring(index + 2);
                }
            }
        }
		
		// Each field parser takes p by reference. A false return stops parsing at that field,
		// leaving the later fields with their previous values.
		if( false == ParseByte(ref p, ref cLockType))		return false;
		if( false == ParseString(ref p, ref pLockID))		return false;
		
		return true;
	}
}


//【协议用途】：转发账号锁定状态
//【信息容器】：MG_AccountLock
//【应答容器】：M2A_AccountLock
//【协议方向】：Manager >> QueryAuth
public class M2A_AccountLock: ProtocolBase
{
	/// <summary>
	/// Packed as a signed 64-bit value and carried through, presumably so the Manager can match the
	/// reply to a login.
	/// </summary>
	public long		lLoginID;		// 登录ID
	public byte		cLockType;		// 锁定信息类型
	public string		pLockID;		// 锁定ID（返回时为空）
	
	public M2A_AccountLock()
	:base()
	{
		// The ID written by DefaultPack when packID is true.
		ID = ProtocolID.M2A_AccountLock;
	}
	
	public override void DefaultPack( bool packID)
	{
		BinaryPacker packer = new BinaryPacker();
		
        // first set protocol id base on "packID"
        if (packID)
            packer.PackU32((uint)ID);
        
        PackMembers(ref packer);
        Data = packer.GetBuffer();
	}
	public override void PackMembers(ref BinaryPacker packer)
	{
		base.PackMembers(ref packer);
		
		// Adds the login ID in front of the two fields this class shares with C2M_AccountLock:
		// int64, then byte, then string.
		packer.Pack_int64(lLoginID);
		packer.Pack_byte(cLockType);
		packer.Pack_string(pLockID);
	}
	public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
	{
		BinaryUnpacker unpack = new BinaryUnpacker(UnpackData);
		
        // unpack protocol id if "unpackID" = true
        if (unpackID)
            ID = (ProtocolID)unpack.GetU32();

        UnpackMembers(ref unpack);
        // Offset after the last field read, for callers that keep reading from the same array.
        UnpackedIndex = unpack.Index;
	}
	public override void UnpackMembers(ref BinaryUnpacker Unpacker)
	{
		base.UnpackMembers(ref Unpacker);
		
		// Reads follow PackMembers exactly. Inserting a field in one method without the other
		// would misread everything after it.
		lLoginID = Unpacker.Get_int64();
		cLockType = Unpacker.Get_byte();
		pLockID = Unpacker.Get_string();
	}
	
	public override string DefaultToString( )
	{
		string str = base.DefaultToString();
		if (str != string.Empty)
            str = "{" + str + "},";
		
		// Hex formatting of a signed long uses two's complement, so a login ID of -1 appears as
		// "ffffffffffffffff" and 255 as "ff". ParseLong has to accept that form for text to
		// round-trip.
		str = str +  lLoginID.ToString("x") + ",";
		str = str +  cLockType.ToString("x") + ",";
		str = str +  pLockID + ",";
		
		return str;
	}
	
	public override bool DefaultParse( ref string p)
	{
		if (p == string.Empty)
            return true;
        if (p[0] == '{')
        {
            string str = p.Substring(1);
            if (base.DefaultParse(ref str))
            {
                int index = str.IndexOf("},");
                if (index >= 0)
                {
                    p = str.Substring(index + 2);
                }
            }
        }
		
		// Order matches DefaultToString: login ID, lock type, lock ID.
		if( false == ParseLong(ref p, ref lLoginID))		return false;
		if( false == ParseByte(ref p, ref cLockType))		return false;
		if( false == ParseString(ref p, ref pLockID))		return false;
		
		return true;
	}
}


//【协议用途】：响应账号锁定状态
//【信息容器】：MG_AccountLock
//【协议方向】：QueryAuth >> Manager
public class A2M_AccountLock: ProtocolBase
{
	/// <summary>
	/// Holds the same login ID that came in M2A_AccountLock.
	/// </summary>
	public long		lLoginID;		// 登录ID
	public byte		cLockType;		// 锁定信息类型
	/// <summary>
	/// Occupies the string slot that carries pLockID in M2A_AccountLock.
	/// </summary>
	public string		pResult;		// 空为无此记录；但不为空为有此记录；实质为对ID信息原样返回
	
	public A2M_AccountLock()
	:base()
	{
		// This tag is what separates this reply on the wire from M2A_AccountLock, whose binary
		// layout is the same.
		ID = ProtocolID.A2M_AccountLock;
	}
	
	public override void DefaultPack( bool packID)
	{
		BinaryPacker packer = new BinaryPacker();
		
        // first set protocol id base on "packID"
        if (packID)
            packer.PackU32((uint)ID);
        
        PackMembers(ref packer);
        Data = packer.GetBuffer();
	}
	public override void PackMembers(ref BinaryPacker packer)
	{
		base.PackMembers(ref packer);
		
		// The wire layout, int64 then byte then string, matches M2A_AccountLock field for field.
		// Only the protocol ID and the meaning of the string differ.
		packer.Pack_int64(lLoginID);
		packer.Pack_byte(cLockType);
		packer.Pack_string(pResult);
	}
	public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
	{
		BinaryUnpacker unpack = new BinaryUnpacker(UnpackData);
		
        // unpack protocol id if "unpackID" = true
        if (unpackID)
            ID = (ProtocolID)unpack.GetU32();

        UnpackMembers(ref unpack);
        // Offset past pResult, the last field read.
        UnpackedIndex = unpack.Index;
	}
	public override void UnpackMembers(ref BinaryUnpacker Unpacker)
	{
		base.UnpackMembers(ref Unpacker);
		
		lLoginID = Unpacker.Get_int64();
		cLockType = Unpacker.Get_byte();
		// An empty string read here is kept as it is; no other handling happens in this method.
		pResult = Unpacker.Get_string();
	}
	
	public override string DefaultToString( )
	{
		string str = base.DefaultToString();
		if (str != string.Empty)
            str = "{" + str + "},";
		
		str = str +  lLoginID.ToString("x") + ",";
		str = str +  cLockType.ToString("x") + ",";
		// An empty pResult produces just "," so the field count in the text stays the same.
		str = str +  pResult + ",";
		
		return str;
	}
	
	public override bool DefaultParse( ref string p)
	{
		if (p == string.Empty)
            return true;
        if (p[0] == '{')
        {
            string str = p.Substring(1);
            if (base.DefaultParse(ref str))
            {
                int index = str.IndexOf("},");
                if (index >= 0)
                {
                    p = str.Substring(index + 2);
                }
            }
        }
		
		// Parses in the order of DefaultToString; changing one without the other breaks text
		// round-trips.
		if( false == ParseLong(ref p, ref lLoginID))		return false;
		if( false == ParseByte(ref p, ref cLockType))		return false;
		if( false == ParseString(ref p, ref pResult))		return false;
		
		return true;
	}
}


//【协议用途】：响应账号锁定状态
//【信息容器】：MG_AccountLock
//【协议方向】：Manager >> Client
public class M2C_AccountLock: ProtocolBase
{
	/// <summary>
	/// Same one-byte lock type as in the request, returned to the client.
	/// </summary>
	public byte		cLockType;			// 锁定信息类型
	/// <summary>
	/// Takes the place of pLockID in C2M_AccountLock; the login ID is absent from this message.
	/// </summary>
	public string		pResult;		// 空为无此记录；但不为空为有此记录；实质为对ID信息原样返回
	
	public M2C_AccountLock()
	:base()
	{
		// ID used to tell this client-bound response apart from C2M_AccountLock, which has the
		// same byte-then-string layout.
		ID = ProtocolID.M2C_AccountLock;
	}
	
	public override void DefaultPack( bool packID)
	{
		BinaryPacker packer = new BinaryPacker();
		
        // first set protocol id base on "packID"
        if (packID)
            packer.PackU32((uint)ID);
        
        PackMembers(ref packer);
        Data = packer.GetBuffer();
	}
	public override void PackMembers(ref BinaryPacker packer)
	{
		base.PackMembers(ref packer);
		
		// The layout is byte then string, as in C2M_AccountLock, with no login ID. The binary
		// bodies differ only in the protocol ID.
		packer.Pack_byte(cLockType);
		packer.Pack_string(pResult);
	}
	public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
	{
		BinaryUnpacker unpack = new BinaryUnpacker(UnpackData);
		
        // unpack protocol id if "unpackID" = true
        if (unpackID)
            ID = (ProtocolID)unpack.GetU32();

        UnpackMembers(ref unpack);
        // Position after pResult.
        UnpackedIndex = unpack.Index;
	}
	public override void UnpackMembers(ref BinaryUnpacker Unpacker)
	{
		base.UnpackMembers(ref Unpacker);
		
		cLockType = Unpacker.Get_byte();
		// Read after the type byte, matching the pack order.
		pResult = Unpacker.Get_string();
	}
	
	public override string DefaultToString( )
	{
		string str = base.DefaultToString();
		if (str != string.Empty)
            str = "{" + str + "},";
		
		// Hex as in the other lock messages: a type of 3 is written "3," and 16 is written "10,".
		str = str +  cLockType.ToString("x") + ",";
		str = str +  pResult + ",";
		
		return str;
	}
	
	public override bool DefaultParse( ref string p)
	{
		if (p == string.Empty)
            return true;
        if (p[0] == '{')
        {
            string str = p.Substring(1);
            if (base.DefaultParse(ref str))
            {
                int index = str.IndexOf("},");
                if (index >= 0)
                {
                    p = str.Substring(index + 2);
                }
            }
        }
		
		// Two fields in the order DefaultToString writes them. Empty input was already accepted at
		// the top of the method.
		if( false == ParseByte(ref p, ref cLockType))		return false;
		if( false == ParseString(ref p, ref pResult))		return false;
		
		return true;
	}
}


//【协议用途】：激活序列号转化为VItem的数据   序列号激活
//【信息容器】：DB_VItem_DATA
public class DB_VItem_DATA: ProtocolBase
{
	//----------------------数据库--------------------------
	public uint		uID;		// VItemID
	/// <summary>
	/// Starts as an empty string rather than null, so formatting a new instance writes an empty
	/// field here.
	/// </summary>
	public string	pActivityAwardName = string.Empty;//活动奖励名称
	/// <summary>
	/// One byte on the wire.
	/// </summary>
	public byte		cType;		// 序列码类型
	/// <summary>
	/// Each of the three time fields is a signed 64-bit value on the wire and in hex text. The code
	/// does not fix their unit.
	/// </summary>
	public long		lRegTime;	// 此序列号激活时间
	public long		lStartTime;		// 此序列号生效时间
	public long		lExpireTime;		// 此序列号过期时间
	/// <summary>
	/// From here to uCard, seven unsigned 32-bit amounts are packed back to back in this order.
	/// </summary>
	public uint		uReputation;			// 声望
	public uint		uCrystal;		// 水晶
	public uint		uEnergy;		// 活力
	public uint		uExp;			// 指挥官经验
	public uint		uPoint;			// 英雄修炼点
	public uint		uItem;			// 绑定道具
	public uint		uCard;			// 英雄碎片
	/// <summary>
	/// Packed as one byte; nothing in this class enforces the range given in its description.
	/// </summary>
	public byte		cRank;			// 英雄等级   1-10
	/// <summary>
	/// No initializer, so unlike pActivityAwardName it is null on a new instance until set or
	/// unpacked.
	/// </summary>
	public string		pDescription;	// 描述
	
	public DB_VItem_DATA()
	:base()
	{
		// Even this data container has its own protocol ID. DefaultPack can write it when packID
		// is true.
		ID = ProtocolID.DB_VItem_DATA;
	}
	
	public override void DefaultPack( bool packID)
	{
		BinaryPacker packer = new BinaryPacker();
		
        // first set protocol id base on "packID"
        if (packID)
            packer.PackU32((uint)ID);
        
        PackMembers(ref packer);
        // Stores the fifteen-field buffer in Data.
        Data = packer.GetBuffer();
	}
	public override void PackMembers(ref BinaryPacker packer)
	{
		base.PackMembers(ref packer);
		
		// The 15 fields go in declaration order: uint, string, byte, three longs, seven uints,
		// byte, string. UnpackMembers, DefaultToString and DefaultParse all repeat this sequence.
		packer.Pack_uint32(uID);
		packer.Pack_string(pActivityAwardName);
		packer.Pack_byte(cType);
		packer.Pack_int64(lRegTime);
		packer.Pack_int64(lStartTime);
		packer.Pack_int64(lExpireTime);
		packer.Pack_uint32(uReputation);
		packer.Pack_uint32(uCrystal);
		packer.Pack_uint32(uEnergy);
		packer.Pack_uint32(uExp);
		packer.Pack_uint32(uPoint);
		packer.Pack_uint32(uItem);
		packer.Pack_uint32(uCard);
		packer.Pack_byte(cRank);
		packer.Pack_string(pDescription);
	}
	public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
	{
		BinaryUnpacker unpack = new BinaryUnpacker(UnpackData);
		
        // unpack protocol id if "unpackID" = true
        if (unpackID)
            ID = (ProtocolID)unpack.GetU32();

        UnpackMembers(ref unpack);
        // The offset after pDescription tells how many bytes this record took.
        UnpackedIndex = unpack.Index;
	}
	public override void UnpackMembers(ref BinaryUnpacker Unpacker)
	{
		base.UnpackMembers(ref Unpacker);
		
		// Reads mirror PackMembers one to one. Any new field must be added at the same position in
		// all four methods.
		uID = Unpacker.Get_uint32();
		pActivityAwardName = Unpacker.Get_string();
		cType = Unpacker.Get_byte();
		lRegTime = Unpacker.Get_int64();
		lStartTime = Unpacker.Get_int64();
		lExpireTime = Unpacker.Get_int64();
		uReputation = Unpacker.Get_uint32();
		uCrystal = Unpacker.Get_uint32();
		uEnergy = Unpacker.Get_uint32();
		uExp = Unpacker.Get_uint32();
		uPoint = Unpacker.Get_uint32();
		uItem = Unpacker.Get_uint32();
		uCard = Unpacker.Get_uint32();
		cRank = Unpacker.Get_byte();
		pDescription = Unpacker.Get_string();
	}
	
	public override string DefaultToString( )
	{
		string str = base.DefaultToString();
		if (str != string.Empty)
            str = "{" + str + "},";
		
		// Numbers are written in hex, so a uID of 4096 appears as "1000," and a reputation of 255
		// as "ff,".
		str = str +  uID.ToString("x") + ",";
		str = str +  pActivityAwardName + ",";
		str = str +  cType.ToString("x") + ",";
		// Signed longs print as 16 hex digits when negative, for example -1 as "ffffffffffffffff".
		str = str +  lRegTime.ToString("x") + ",";
		str = str +  lStartTime.ToString("x") + ",";
		str = str +  lExpireTime.ToString("x") + ",";
		str = str +  uReputation.ToString("x") + ",";
		str = str +  uCrystal.ToString("x") + ",";
		str = str +  uEnergy.ToString("x") + ",";
		str = str +  uExp.ToString("x") + ",";
		str = str +  uPoint.ToString("x") + ",";
		str = str +  uItem.ToString("x") + ",";
		str = str +  uCard.ToString("x") + ",";
		str = str +  cRank.ToString("x") + ",";
		// A null pDescription adds an empty field, so the text still ends with exactly fifteen
		// commas.
		str = str +  pDescription + ",";
		
		return str;
	}
	
	public override bool DefaultParse( ref string p)
	{
		if (p == string.Empty)
            return true;
        if (p[0] == '{')
        {
            string str = p.Substring(1);
            if (base.DefaultParse(ref str))
            {
                int index = str.IndexOf("},");
                if (index >= 0)
                {
                    p = str.Substring(index + 2);
                }
            }
        }
		
		// Fifteen parsers run in the same order as DefaultToString. The first one to fail returns
		// false and leaves the later fields untouched.
		if( false == ParseUInt(ref p, ref uID))		return false;
		if( false == ParseString(ref p, ref pActivityAwardName))		return false;
		if( false == ParseByte(ref p, ref cType))		return false;
		if( false == ParseLong(ref p, ref lRegTime))		return false;
		if( false == ParseLong(ref p, ref lStartTime))		return false;
		if( false == ParseLong(ref p, ref lExpireTime))		return false;
		if( false == ParseUInt(ref p, ref uReputation))		return false;
		if( false == ParseUInt(ref p, ref uCrystal))		return false;
		if( false == ParseUInt(ref p, ref uEnergy))		return false;
		if( false == ParseUInt(ref p, ref uExp))		return false;
		if( false == ParseUInt(ref p, ref uPoint))		return false;
		if( false == ParseUInt(ref p, ref uItem))		return false;
		if( false == ParseUInt(ref p, ref uCard))		return false;
		if( false == ParseByte(ref p, ref cRank))		return false;
		if( false == ParseString(ref p, ref pDescription))		return false;
		
		return true;
	}
}


//【协议用途】：请求根据序列号获取VItem  序列号激活
//【协议方向】：Client > Manager > AuthQuery
public class C2M_GetVItemForCardNo: ProtocolBase
{
	/// <summary>
	/// The only payload field of this request.
	/// </summary>
	public string		pCardno;		// 序列号
	
	public C2M_GetVItemForCardNo()
	:base()
	{
		// With packID true this is written before any member bytes.
		ID = ProtocolID.C2M_GetVItemForCardNo;
	}
	
	public override void DefaultPack( bool packID)
	{
		BinaryPacker packer = new BinaryPacker();
		
        // first set protocol id base on "packID"
        if (packID)
            packer.PackU32((uint)ID);
        
        PackMembers(ref packer);
        Data = packer.GetBuffer();
	}
	public override void PackMembers(ref BinaryPacker packer)
	{
		base.PackMembers(ref packer);
		
		// After the base members, the body is this one string.
		packer.Pack_string(pCardno);
	}
	public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
	{
		BinaryUnpacker unpack = new BinaryUnpacker(UnpackData);
		
        // unpack protocol id if "unpackID" = true
        if (unpackID)
            ID = (ProtocolID)unpack.GetU32();

        UnpackMembers(ref unpack);
        // Offset after pCardno.
        UnpackedIndex = unpack.Index;
	}
	public override void UnpackMembers(ref BinaryUnpacker Unpacker)
	{
		base.UnpackMembers(ref Unpacker);
		
		// Read after the base members, matching PackMembers.
		pCardno = Unpacker.Get_string();
	}
	
	public override string DefaultToString( )
	{
		string str = base.DefaultToString();
		if (str != string.Empty)
            str = "{" + str + "},";
		
		// Written as it is, followed by a comma.
		str = str +  pCardno + ",";
		
		return str;
	}
	
	public override bool DefaultParse( ref string p)
	{
		if (p == string.Empty)
            return true;
        if (p[0] == '{')
        {
            string str = p.Substring(1);
            if (base.DefaultParse(ref str))
            {
                int index = str.IndexOf("},");
                if (index >= 0)
                {
                    p = str.Substring(index + 2);
                }
            }
        }
		
		// One string field, parsed after any base text that was skipped.
		if( false == ParseString(ref p, ref pCardno))		return false;
		
		return true;
	}
}


//【协议用途】：转发根据序列号获取VItem  序列号激活
//【信息容器】：M2A_GetVItemForCardNo
//【应答容器】：A2M_GetVItemForCardNo
//【协议方向】：Manager > AuthQuery
public class M2A_GetVItemForCardNo: ProtocolBase
{
	/// <summary>
	/// Added in front of the serial number relative to C2M_GetVItemForCardNo.
	/// </summary>
	public long		lLoginID;		// 登录ID
	/// <summary>
	/// Same string as in the client request.
	/// </summary>
	public string		pCardno;		// 序列号
	
	public M2A_GetVItemForCardNo()
	:base()
	{
		// ID for this forwarded request.
		ID = ProtocolID.M2A_GetVItemForCardNo;
	}
	
	public override void DefaultPack( bool packID)
	{
		BinaryPacker packer = new BinaryPacker();
		
        // first set protocol id base on "packID"
        if (packID)
            packer.PackU32((uint)ID);
        
        PackMembers(ref packer);
        Data = packer.GetBuffer();
	}
	public override void PackMembers(ref BinaryPacker packer)
	{
		base.PackMembers(ref packer);
		
		// Wire order: login ID, then serial number.
		packer.Pack_int64(lLoginID);
		packer.Pack_string(pCardno);
	}
	public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
	{
		BinaryUnpacker unpack = new BinaryUnpacker(UnpackData);
		
        // unpack protocol id if "unpackID" = true
        if (unpackID)
            ID = (ProtocolID)unpack.GetU32();

        UnpackMembers(ref unpack);
        // Reader offset after pCardno.
        UnpackedIndex = unpack.Index;
	}
	public override void UnpackMembers(ref BinaryUnpacker Unpacker)
	{
		base.UnpackMembers(ref Unpacker);
		
		lLoginID = Unpacker.Get_int64();
		// Read after the login ID, in pack order.
		pCardno = Unpacker.Get_string();
	}
	
	public override string DefaultToString( )
	{
		string str = base.DefaultToString();
		if (str != string.Empty)
            str = "{" + str + "},";
		
		// A login ID of 26 is written "1a,".
		str = str +  lLoginID.ToString("x") + ",";
		str = str +  pCardno + ",";
		
		return str;
	}
	
	public override bool DefaultParse( ref string p)
	{
		if (p == string.Empty)
            return true;
        if (p[0] == '{')
        {
            string str = p.Substring(1);
            if (base.DefaultParse(ref str))
            {
                int index = str.IndexOf("},");
                if (index >= 0)
                {
                    p = str.Substring(index + 2);
                }
            }
        }
		
		// Parses login ID then serial number, the order DefaultToString uses.
		if( false == ParseLong(ref p, ref lLoginID))		return false;
		if( false == ParseString(ref p, ref pCardno))		return false;
		
		return true;
	}
}


//【协议用途】：响应根据序列号获取VItem  序列号激活
//【信息容器】：A2M_GetVItemForCardNo
//【协议方向】：AuthQuery > Manager
public class A2M_GetVItemForCardNo: ProtocolBase
{
	/// <summary>
	/// Fields of this class use PascalCase names, unlike the prefixed names of the other classes.
	/// The packing pattern is the same.
	/// </summary>
	public long		LoginID;		// 登录Id
	/// <summary>
	/// One byte written right after the login ID. The code gives no meaning to particular values.
	/// </summary>
	public byte		Result;			// 序列码状态
	public uint		Reputation;			// 声望
	public uint		Money;		// 晶石
	public uint		Point;			// 英雄修炼点
	public uint		AP;		// 绑定道具
	public uint		EXP;		// 指挥官经验
	/// <summary>
	/// Carried as bare numbers. M2C_GetVItemForCardNo carries full item and hero records in their
	/// place.
	/// </summary>
	public uint		ItemID;		// 道具ID
	public uint		HeroID;		// 英雄Type
	/// <summary>
	/// One byte on the wire, last in the layout.
	/// </summary>
	public byte		Rank;			// 英雄等级   1-10
	
	public A2M_GetVItemForCardNo()
	:base()
	{
		// Tag for this reply.
		ID = ProtocolID.A2M_GetVItemForCardNo;
	}
	
	public override void DefaultPack( bool packID)
	{
		BinaryPacker packer = new BinaryPacker();
		
        // first set protocol id base on "packID"
        if (packID)
            packer.PackU32((uint)ID);
        
        PackMembers(ref packer);
        Data = packer.GetBuffer();
	}
	public override void PackMembers(ref BinaryPacker packer)
	{
		base.PackMembers(ref packer);
		
		// Wire order: int64, byte, seven uint32 values, byte. DefaultParse and UnpackMembers
		// follow the same sequence.
		packer.Pack_int64(LoginID);
		packer.Pack_byte(Result);
		packer.Pack_uint32(Reputation);
		packer.Pack_uint32(Money);
		packer.Pack_uint32(Point);
		packer.Pack_uint32(AP);
		packer.Pack_uint32(EXP);
		packer.Pack_uint32(ItemID);
		packer.Pack_uint32(HeroID);
		packer.Pack_byte(Rank);
	}
	public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
	{
		BinaryUnpacker unpack = new BinaryUnpacker(UnpackData);
		
        // unpack protocol id if "unpackID" = true
        if (unpackID)
            ID = (ProtocolID)unpack.GetU32();

        UnpackMembers(ref unpack);
        // Offset after Rank, the last field.
        UnpackedIndex = unpack.Index;
	}
	public override void UnpackMembers(ref BinaryUnpacker Unpacker)
	{
		base.UnpackMembers(ref Unpacker);
		
		// Reads follow the pack order exactly.
		LoginID = Unpacker.Get_int64();
		Result = Unpacker.Get_byte();
		Reputation = Unpacker.Get_uint32();
		Money = Unpacker.Get_uint32();
		Point = Unpacker.Get_uint32();
		AP = Unpacker.Get_uint32();
		EXP = Unpacker.Get_uint32();
		ItemID = Unpacker.Get_uint32();
		HeroID = Unpacker.Get_uint32();
		Rank = Unpacker.Get_byte();
	}
	
	public override string DefaultToString( )
	{
		string str = base.DefaultToString();
		if (str != string.Empty)
            str = "{" + str + "},";
		
		// Every field is hex, so Money = 1000 is written "3e8," and Rank = 10 as "a,".
		str = str +  LoginID.ToString("x") + ",";
		str = str +  Result.ToString("x") + ",";
		str = str +  Reputation.ToString("x") + ",";
		str = str +  Money.ToString("x") + ",";
		str = str +  Point.ToString("x") + ",";
		str = str +  AP.ToString("x") + ",";
		str = str +  EXP.ToString("x") + ",";
		str = str +  ItemID.ToString("x") + ",";
		str = str +  HeroID.ToString("x") + ",";
		str = str +  Rank.ToString("x") + ",";
		
		return str;
	}
	
	public override bool DefaultParse( ref string p)
	{
		if (p == string.Empty)
            return true;
        if (p[0] == '{')
        {
            string str = p.Substring(1);
            if (base.DefaultParse(ref str))
            {
                int index = str.IndexOf("},");
                if (index >= 0)
                {
                    p = str.Substring(index + 2);
                }
            }
        }
		
		// Ten parsers in the DefaultToString order. Parsing stops at the first that returns false.
		if( false == ParseLong(ref p, ref LoginID))		return false;
		if( false == ParseByte(ref p, ref Result))		return false;
		if( false == ParseUInt(ref p, ref Reputation))		return false;
		if( false == ParseUInt(ref p, ref Money))		return false;
		if( false == ParseUInt(ref p, ref Point))		return false;
		if( false == ParseUInt(ref p, ref AP))		return false;
		if( false == ParseUInt(ref p, ref EXP))		return false;
		if( false == ParseUInt(ref p, ref ItemID))		return false;
		if( false == ParseUInt(ref p, ref HeroID))		return false;
		if( false == ParseByte(ref p, ref Rank))		return false;
		
		return true;
	}
}


//【协议用途】：响应根据序列号获取VItem  序列号激活
//【信息容器】：M2C_GetVItemForCardNo
//【协议方向】：Manager > Client
public class M2C_GetVItemForCardNo: ProtocolBase
{
	/// <summary>
	/// Leads the body, ahead of the five amounts.
	/// </summary>
	public byte 	Result;		// 序列码状态
	public uint		Reputation;			// 声望
	public uint		Money;		// 晶石
	public uint		Point;			// 英雄修炼点
	public uint		AP;		// 绑定道具
	public uint		EXP;		// 指挥官经验
	/// <summary>
	/// Starts as a new object so that packing or formatting a freshly built message has a record to
	/// work with. UnpackMembers and DefaultParse both replace it.
	/// </summary>
	public DB_ITEM_DATA		Item = new DB_ITEM_DATA();		// 道具数据
	/// <summary>
	/// Initialised the same way as Item and replaced the same way.
	/// </summary>
	public DB_HERO_DATA		Hero = new DB_HERO_DATA();		// 英雄数据
	
	public M2C_GetVItemForCardNo()
	:base()
	{
		// Tag for the client-bound reply.
		ID = ProtocolID.M2C_GetVItemForCardNo;
	}
	
	public override void DefaultPack( bool packID)
	{
		BinaryPacker packer = new BinaryPacker();
		
        // first set protocol id base on "packID"
        if (packID)
            packer.PackU32((uint)ID);
        
        PackMembers(ref packer);
        Data = packer.GetBuffer();
	}
	public override void PackMembers(ref BinaryPacker packer)
	{
		base.PackMembers(ref packer);
		
		// Wire order: byte, five uint32 values, then the item record and the hero record, each in
		// its own layout. LoginID, ItemID, HeroID and Rank from A2M_GetVItemForCardNo are not
		// sent.
		packer.Pack_byte(Result);
		packer.Pack_uint32(Reputation);
		packer.Pack_uint32(Money);
		packer.Pack_uint32(Point);
		packer.Pack_uint32(AP);
		packer.Pack_uint32(EXP);
		packer.PackProtocolBase(Item);
		packer.PackProtocolBase(Hero);
	}
	public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
	{
		BinaryUnpacker unpack = new BinaryUnpacker(UnpackData);
		
        // unpack protocol id if "unpackID" = true
        if (unpackID)
            ID = (ProtocolID)unpack.GetU32();

        UnpackMembers(ref unpack);
        // The offset includes both nested records, so it depends on their sizes.
        UnpackedIndex = unpack.Index;
	}
	public override void UnpackMembers(ref BinaryUnpacker Unpacker)
	{
		base.UnpackMembers(ref Unpacker);
		
		Result = Unpacker.Get_byte();
		Reputation = Unpacker.Get_uint32();
		Money = Unpacker.Get_uint32();
		Point = Unpacker.Get_uint32();
		AP = Unpacker.Get_uint32();
		EXP = Unpacker.Get_uint32();
		// Each call assigns a new record, so references taken earlier to Item or Hero no longer
		// match these fields afterwards.
		Item = Unpacker.GetProtocolBase<DB_ITEM_DATA>();
		Hero = Unpacker.GetProtocolBase<DB_HERO_DATA>();
	}
	
	public override string DefaultToString( )
	{
		string str = base.DefaultToString();
		if (str != string.Empty)
            str = "{" + str + "},";
		
		str = str +  Result.ToString("x") + ",";
		str = str +  Reputation.ToString("x") + ",";
		str = str +  Money.ToString("x") + ",";
		str = str +  Point.ToString("x") + ",";
		str = str +  AP.ToString("x") + ",";
		str = str +  EXP.ToString("x") + ",";
		// Each nested record is put inside braces using its ToString text, in the same form the
		// cache-update messages use.
		str = str +  "{" + Item.ToString() + "},";
		str = str +  "{" + Hero.ToString() + "},";
		
		return str;
	}
	
	public override bool DefaultParse( ref string p)
	{
		if (p == string.Empty)
            return true;
        if (p[0] == '{')
        {
            string str = p.Substring(1);
            if (base.DefaultParse(ref str))
            {
                int index = str.IndexOf("},");
                if (index >= 0)
                {
                    p = str.Substring(index + 2);
                }
            }
        }
		
		// Six scalars first, then the two braced records. The out arguments assign Item and Hero
		// whenever those calls return.
		if( false == ParseByte(ref p, ref Result))		return false;
		if( false == ParseUInt(ref p, ref Reputation))		return false;
		if( false == ParseUInt(ref p, ref Money))		return false;
		if( false == ParseUInt(ref p, ref Point))		return false;
		if( false == ParseUInt(ref p, ref AP))		return false;
		if( false == ParseUInt(ref p, ref EXP))		return false;
		if( false == ParseProtocol<DB_ITEM_DATA>(ref p, out Item))		return false;
		if( false == ParseProtocol<DB_HERO_DATA>(ref p, out Hero))		return false;
		
		return true;
	}
}

}
