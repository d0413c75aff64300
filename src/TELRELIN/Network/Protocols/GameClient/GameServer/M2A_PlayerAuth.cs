/*
 * Carries an authentication request and its reply as binary and text messages. M2A_PlayerAuth
 * holds a login_id, an EndPointID and a nested C2A_NotifyToken. A2M_PlayerAuth holds the same
 * three fields under the same names and types, plus a success flag and a nested PlayerDBData
 * record. Nested objects are packed with a false flag that must match on reading, and in text each
 * is wrapped in braces.
 */
using System;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class M2A_PlayerAuth : ProtocolBase
	{
		public Int64 login_id;
		public UInt64 EndPointID;
		public C2A_NotifyToken notify_token;

		public M2A_PlayerAuth()
		{
			ID = ProtocolID.M2A_PlayerAuth;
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
			packer.Pack_uint64(EndPointID);
			// Writer and reader both pass false for the nested object. The flag must stay the same
			// on both sides, or they disagree about the nested layout.
			packer.PackProtocolBase(notify_token, false);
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
			EndPointID = Unpacker.Get_uint64();
			// Reads the nested token at the current position, right after EndPointID, in the order
			// PackMembers wrote it.
			notify_token = Unpacker.GetProtocolBase<C2A_NotifyToken>(false);
		}
		#endregion
		public override String DefaultToString()
		{
			String s = base.DefaultToString();
			if(s != String.Empty) s = "{"+s+"},";
			s = s + login_id.ToString("x") + ",";
			s = s + EndPointID.ToString("x") + ",";
			// The token's text is wrapped in braces, the form ParseProtocol reads back. A null
			// notify_token is printed as "{}".
			s = s + "{" + notify_token + "},";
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
			if(!ParseULong(ref p, ref EndPointID)) return false;
			// ParseProtocol reads the braced token text produced by DefaultToString. As an out
			// argument, notify_token is reassigned on every normal return.
			if(!ParseProtocol<C2A_NotifyToken>(ref p, out notify_token)) return false;
			return true;
		}
	}
	public class A2M_PlayerAuth : ProtocolBase
	{
		public Boolean is_succeeded;
		public Int64 login_id;
		public UInt64 EndPointID;
		public PlayerDBData playerDBData;
		public C2A_NotifyToken notify_token;

		public A2M_PlayerAuth()
		{
			ID = ProtocolID.A2M_PlayerAuth;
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
		/// Writes the boolean first, then the two ids, then the two nested records. UnpackMembers
		/// follows the same order, and the nested reads must keep the same false flag.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_boolean(is_succeeded);
			packer.Pack_int64(login_id);
			packer.Pack_uint64(EndPointID);
			packer.PackProtocolBase(playerDBData, false);
			packer.PackProtocolBase(notify_token, false);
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
			is_succeeded = Unpacker.Get_boolean();
			login_id = Unpacker.Get_int64();
			EndPointID = Unpacker.Get_uint64();
			// PlayerDBData comes before the token here, the same order PackMembers and
			// DefaultToString use.
			playerDBData = Unpacker.GetProtocolBase<PlayerDBData>(false);
			notify_token = Unpacker.GetProtocolBase<C2A_NotifyToken>(false);
		}
		#endregion
		public override String DefaultToString()
		{
			String s = base.DefaultToString();
			if(s != String.Empty) s = "{"+s+"},";
			// The flag prints as "1," or "0," rather than as hex or True/False, and ParseBool
			// reads it back at this position.
			s += is_succeeded  ? "1," : "0,";
			s = s + login_id.ToString("x") + ",";
			s = s + EndPointID.ToString("x") + ",";
			// A null playerDBData or notify_token is printed as "{}".
			s = s + "{" + playerDBData + "},";
			s = s + "{" + notify_token + "},";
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
			if(!ParseBool(ref p, ref is_succeeded)) return false;
			if(!ParseLong(ref p, ref login_id)) return false;
			if(!ParseULong(ref p, ref EndPointID)) return false;
			// Both nested objects are out arguments, so each is reassigned whenever the method
			// gets as far as its call.
			if(!ParseProtocol<PlayerDBData>(ref p, out playerDBData)) return false;
			if(!ParseProtocol<C2A_NotifyToken>(ref p, out notify_token)) return false;
			return true;
		}
	}
}
