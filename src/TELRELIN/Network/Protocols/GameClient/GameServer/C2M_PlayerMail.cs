/*
 * Converts a message with no fields of its own to and from a binary buffer and a comma-separated
 * text form. Every method only calls the base type and adds nothing. The type ID set in the
 * constructor is the only thing that tells it apart from its base.
 */
using System;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class C2M_PlayerMail : ProtocolBase
	{
		public C2M_PlayerMail()
		{
			ID = ProtocolID.C2M_PlayerMail;
		}
		/// <summary>
		/// With packID true the buffer starts with the 32-bit ID. The reader must pass the same
		/// choice as unpackID, or the first four bytes are read as the wrong thing.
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
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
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
		}
		#endregion
		public override String DefaultToString()
		{
			String s = base.DefaultToString();
			if(s != String.Empty) s = "{"+s+"},";
			return s;
		}
		/// <summary>
		/// Returns true for any input, because there are no own fields to read. Text that is
		/// neither empty nor starts with a brace leaves p as it was.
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
			return true;
		}
	}
}
