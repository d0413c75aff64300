/*
 * Carries a reconnect request holding a 64-bit login_id and a one-byte patch_type. DefaultPack
 * writes an optional 32-bit ID, then the base members, then the two fields, and DefaultUnpack
 * reads them back in that order. DefaultToString and DefaultParse do the same in text, with each
 * number as lowercase hex followed by a comma: login_id 255 with patch_type 1 gives "ff,1,".
 */
using System;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class C2M_Reconnect : ProtocolBase
	{
		public long login_id;
		public byte patch_type;

		public C2M_Reconnect()
		{
			ID = ProtocolID.C2M_Reconnect;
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
			packer.Pack_byte(patch_type);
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
			// Stores how many bytes were read, counting the ID when unpackID was set, so a caller
			// can find any data that follows this message.
			UnpackedIndex = unpacker.Index;
		}
		#region UnpackMembers
		
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			login_id = Unpacker.Get_int64();
			patch_type = Unpacker.Get_byte();
		}
		#endregion
		public override String DefaultToString()
		{
			String s = base.DefaultToString();
			if(s != String.Empty) s = "{"+s+"},";
			s = s + login_id.ToString("x") + ",";
			s = s + patch_type.ToString("x") + ",";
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
			if(!ParseByte(ref p, ref patch_type)) return false;
			return true;
		}
	}
}
