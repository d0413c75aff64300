/*
 * Carries a reconnect reply: one 64-bit word that packs a success flag and a 63-bit CRC, followed
 * by eight arrays, seven of nested record types and one of strings. Packing, unpacking, printing
 * and parsing walk the nine fields in the same order, using the generic ProtocolBase array helpers
 * for the record arrays. The Success and CRC properties read or change the two parts of
 * success1_crc63 without disturbing each other.
 */
using System;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class M2C_Reconnect : ProtocolBase
	{
		/// <summary>
		/// Bit 63 holds the success flag and bits 0–62 hold the CRC. For example,
		/// 0x8000000000000005 means success with a CRC of 5.
		/// </summary>
		public UInt64 success1_crc63;
		/// <summary>
		/// Each array starts empty rather than null. Unpacking and parsing replace it with what
		/// they read.
		/// </summary>
		public M2C_DB_FRIEND_DATA[] new_friends = new M2C_DB_FRIEND_DATA[0];
		public M2C_DB_CHECKFRIEND_DATA[] new_check_friends = new M2C_DB_CHECKFRIEND_DATA[0];
		public String[] del_friends = new String[0];
		public M2C_DB_MAIL_DATA[] new_mails = new M2C_DB_MAIL_DATA[0];
		public M2C_DB_GOVERNMENT_DATA[] new_governments = new M2C_DB_GOVERNMENT_DATA[0];
		public DB_ACTIVITY_DATA[] new_activities = new DB_ACTIVITY_DATA[0];
		public DB_ACTIVITYAWARD_DATA[] new_activityAwards = new DB_ACTIVITYAWARD_DATA[0];
		public DB_RAID_BOSS_DATA[] new_raid_boss = new DB_RAID_BOSS_DATA[0];

		public M2C_Reconnect()
		{
			ID = ProtocolID.M2C_Reconnect;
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
			packer.Pack_uint64(success1_crc63);
			packer.PackArray(new_friends);
			packer.PackArray(new_check_friends);
			packer.PackArray(del_friends);
			packer.PackArray(new_mails);
			packer.PackArray(new_governments);
			packer.PackArray(new_activities);
			packer.PackArray(new_activityAwards);
			packer.PackArray(new_raid_boss);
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
			success1_crc63 = Unpacker.Get_uint64();
			new_friends = Unpacker.GetArray_ProtocolBase<M2C_DB_FRIEND_DATA>();
			new_check_friends = Unpacker.GetArray_ProtocolBase<M2C_DB_CHECKFRIEND_DATA>();
			// del_friends holds plain strings, so it uses GetArray_string here and the non-generic
			// ParseArray overload in DefaultParse, unlike the record arrays.
			del_friends = Unpacker.GetArray_string();
			new_mails = Unpacker.GetArray_ProtocolBase<M2C_DB_MAIL_DATA>();
			new_governments = Unpacker.GetArray_ProtocolBase<M2C_DB_GOVERNMENT_DATA>();
			new_activities = Unpacker.GetArray_ProtocolBase<DB_ACTIVITY_DATA>();
			new_activityAwards = Unpacker.GetArray_ProtocolBase<DB_ACTIVITYAWARD_DATA>();
			new_raid_boss = Unpacker.GetArray_ProtocolBase<DB_RAID_BOSS_DATA>();
		}
        #endregion
		public override String DefaultToString()
		{
			String s = base.DefaultToString();
			if(s != String.Empty) s = "{"+s+"},";
			// The combined word prints as one hex number, so success with CRC 5 shows
			// "8000000000000005".
			s = s + success1_crc63.ToString("x") + ",";
			s = s + ArrayToString(new_friends) + ",";
			s = s + ArrayToString(new_check_friends) + ",";
			s = s + ArrayToString(del_friends) + ",";
			s = s + ArrayToString(new_mails) + ",";
			s = s + ArrayToString(new_governments) + ",";
			s = s + ArrayToString(new_activities) + ",";
			s = s + ArrayToString(new_activityAwards) + ",";
			s = s + ArrayToString(new_raid_boss) + ",";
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
			// The combined word is parsed whole, so the flag and CRC come back together without
			// going through the properties.
			if(!ParseULong(ref p, ref success1_crc63)) return false;
			if(!ParseArray<M2C_DB_FRIEND_DATA>(ref p, out new_friends)) return false;
			if(!ParseArray<M2C_DB_CHECKFRIEND_DATA>(ref p, out new_check_friends)) return false;
			if(!ParseArray(ref p, out del_friends)) return false;
			if(!ParseArray<M2C_DB_MAIL_DATA>(ref p, out new_mails)) return false;
			if(!ParseArray<M2C_DB_GOVERNMENT_DATA>(ref p, out new_governments)) return false;
			if(!ParseArray<DB_ACTIVITY_DATA>(ref p, out new_activities)) return false;
			if(!ParseArray<DB_ACTIVITYAWARD_DATA>(ref p, out new_activityAwards)) return false;
			if(!ParseArray<DB_RAID_BOSS_DATA>(ref p, out new_raid_boss)) return false;
			return true;
		}

		public Boolean Success
		{
			// Flips bit 63 with XOR only when the requested value differs, so the CRC bits are
			// untouched. Setting true on 0x5 gives 0x8000000000000005, and setting true again
			// leaves it unchanged.
			set { if (Success != value) success1_crc63 ^= 0x8000000000000000L; }
			get { return (0L != (success1_crc63 & 0x8000000000000000L)); }
		}
		public UInt64 CRC
		{
			// First clears the CRC bits, keeping only the flag, then ORs in the low 63 bits of
			// value. A value with bit 63 set loses that bit: setting CRC to 0xFFFFFFFFFFFFFFFF
			// stores 0x7FFFFFFFFFFFFFFF in the CRC part and leaves Success as it was.
			set { success1_crc63 &= 0x8000000000000000L; success1_crc63 |= (value & 0x7fffffffffffffffL); }
			// Masks off the flag, so the result is never above 0x7FFFFFFFFFFFFFFF.
			get { return success1_crc63 & 0x7fffffffffffffffL; }
		}
  }
}
