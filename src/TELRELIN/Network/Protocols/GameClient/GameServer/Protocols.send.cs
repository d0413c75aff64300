/*
 * Defines guild-member request and reply messages, each convertible to bytes and to
 * comma-separated text and back. Each class sets its ProtocolID in the constructor. DefaultPack
 * creates a fresh BinaryPacker, optionally writes that ID as an unsigned 32-bit value, lets
 * PackMembers write the base-class fields and then its own, and stores the result in Data.
 * DefaultUnpack reads the bytes in exactly the same order and records in UnpackedIndex where
 * reading stopped, so the pack and unpack field orders must stay identical. DefaultToString and
 * DefaultParse form the text pair: base fields wrapped in braces, then every field followed by a
 * comma, with integers in hexadecimal.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// Carries login_id and pInviteCode. Both the binary form and the text form put login_id first,
	/// so all four serializing methods must list the two fields in the same order.
	/// </summary>
	public class A2M_DelMember : ProtocolBase
	{
		public long login_id;
		/// <summary>
		/// Has no initializer, so it is null until assigned. String concatenation in
		/// DefaultToString treats null as empty, which yields just ",".
		/// </summary>
		public string pInviteCode;
		public A2M_DelMember() { ID = ProtocolID.A2M_DelMember; }

		/// <summary>
		/// Builds a new packer on every call, so calling it again replaces Data rather than
		/// appending to it. When packID is true, the ID comes first, and DefaultUnpack must then be
		/// called with unpackID true to step over it.
		/// </summary>
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) { packer.PackU32((uint)ID); }
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}

		/// <summary>
		/// Takes the packer by ref so a caller can have these fields written into a buffer it
		/// already holds. Base fields go first, which is the same layering that UnpackMembers reads
		/// back.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);

			packer.Pack_int64(login_id);
			packer.Pack_string(pInviteCode);
		}

		/// <summary>
		/// Mirrors DefaultPack step for step. Afterwards UnpackedIndex holds the reader position
		/// just past the last field, measured from the start of UnpackData, and it includes the ID
		/// when unpackID is true.
		/// </summary>
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) { ID = (ProtocolID)Unpacker.GetU32(); }
			UnpackMembers(ref Unpacker);
			UnpackedIndex = Unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);

			login_id = Unpacker.Get_int64();
			pInviteCode = Unpacker.Get_string();
		}

		/// <summary>
		/// With an empty base string, login_id 255 and pInviteCode "AB", the result is "ff,AB,". A
		/// non-empty base string s is first turned into "{s},", which keeps the base fields grouped
		/// apart from this class's fields.
		/// </summary>
		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != (string)string.Empty) { str = "{" + str + "},"; }

			str += login_id.ToString("x") + ",";
			str += pInviteCode + ",";
			return str;
		}

		/// <summary>
		/// Consumes p from the front, in the text layout DefaultToString produces. An empty p
		/// returns true and leaves every field as it was. A leading brace means base fields come
		/// first: the base parses the text after the brace, and p then resumes after the first "},"
		/// in whatever the base left unread. If the base parse fails, or no "}," is found, p is
		/// left unchanged. Fields are then read in written order. Parsing stops with false at the
		/// first field that fails, and any earlier fields keep the values already assigned.
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			if (p == (string)string.Empty) { return true; }
			if (p[0] == '{')
			{
				string str = p.Substring(1);
				// Example: p "{x},ff,AB," gives str "x},ff,AB,". Once the base has read its part
				// and "}," is located, p becomes "ff,AB,".
				if (base.DefaultParse(ref str))
				{
					int index = str.IndexOf("},");
					if (index >= 0)
						p = str.Substring(index + 2);
				}
			}

			if (!ParseLong(ref p, ref login_id)) { return false; }
			if (!ParseString(ref p, ref pInviteCode)) { return false; }
			return true;
		}
	}

	/// <summary>
	/// The reply counterpart that drops login_id. Its only field is pInviteCode, so both forms hold
	/// the base fields followed by that single string.
	/// </summary>
	public class M2C_DelMember : ProtocolBase
	{
		public string pInviteCode;
		public M2C_DelMember() { ID = ProtocolID.M2C_DelMember; }

		/// <summary>
		/// With packID false, Data starts directly with the base fields, followed by pInviteCode.
		/// </summary>
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) { packer.PackU32((uint)ID); }
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);

			packer.Pack_string(pInviteCode);
		}

		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) { ID = (ProtocolID)Unpacker.GetU32(); }
			UnpackMembers(ref Unpacker);
			// Records how far reading got. Any bytes in UnpackData beyond this point are not
			// touched by this message.
			UnpackedIndex = Unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);

			pInviteCode = Unpacker.Get_string();
		}

		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != (string)string.Empty) { str = "{" + str + "},"; }

			// A null pInviteCode renders as "," in the same way an empty one does.
			str += pInviteCode + ",";
			return str;
		}

		public override bool DefaultParse(ref string p)
		{
			// Empty input returns true without assigning pInviteCode, so a previously set value
			// survives.
			if (p == (string)string.Empty) { return true; }
			if (p[0] == '{')
			{
				string str = p.Substring(1);
				if (base.DefaultParse(ref str))
				{
					int index = str.IndexOf("},");
					if (index >= 0)
						p = str.Substring(index + 2);
				}
			}

			if (!ParseString(ref p, ref pInviteCode)) { return false; }
			return true;
		}
	}

	/// <summary>
	/// Carries only lGuildID. M2A_GetMember carries the same field with login_id written before it.
	/// </summary>
	public class C2M_GetMember : ProtocolBase
	{
		public long lGuildID;
		public C2M_GetMember() { ID = ProtocolID.C2M_GetMember; }

		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) { packer.PackU32((uint)ID); }
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);

			// A single 64-bit value after the base fields makes up the whole payload.
			packer.Pack_int64(lGuildID);
		}

		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) { ID = (ProtocolID)Unpacker.GetU32(); }
			UnpackMembers(ref Unpacker);
			UnpackedIndex = Unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);

			lGuildID = Unpacker.Get_int64();
		}

		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != (string)string.Empty) { str = "{" + str + "},"; }

			// Formats in hexadecimal without padding or prefix: lGuildID 4096 becomes "1000,". A
			// negative value such as -1 becomes "ffffffffffffffff,", because "x" formats the
			// two's-complement bits.
			str += lGuildID.ToString("x") + ",";
			return str;
		}

		public override bool DefaultParse(ref string p)
		{
			// Same parsing scheme as the other messages, with lGuildID as the only field to read
			// after any base block.
			if (p == (string)string.Empty) { return true; }
			if (p[0] == '{')
			{
				string str = p.Substring(1);
				if (base.DefaultParse(ref str))
				{
					int index = str.IndexOf("},");
					if (index >= 0)
						p = str.Substring(index + 2);
				}
			}

			if (!ParseLong(ref p, ref lGuildID)) { return false; }
			return true;
		}
	}

	/// <summary>
	/// Holds login_id and lGuildID, both 64-bit and written back to back. Swapping their order in
	/// only one of PackMembers or UnpackMembers would silently exchange the two values rather than
	/// cause a failure.
	/// </summary>
	public class M2A_GetMember : ProtocolBase
	{
		public long login_id;
		public long lGuildID;
		public M2A_GetMember() { ID = ProtocolID.M2A_GetMember; }

		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) { packer.PackU32((uint)ID); }
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);

			packer.Pack_int64(login_id);
			packer.Pack_int64(lGuildID);
		}

		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) { ID = (ProtocolID)Unpacker.GetU32(); }
			UnpackMembers(ref Unpacker);
			UnpackedIndex = Unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);

			login_id = Unpacker.Get_int64();
			lGuildID = Unpacker.Get_int64();
		}

		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != (string)string.Empty) { str = "{" + str + "},"; }

			// Example: login_id 10 and lGuildID 26 give "a,1a,".
			str += login_id.ToString("x") + ",";
			str += lGuildID.ToString("x") + ",";
			return str;
		}

		public override bool DefaultParse(ref string p)
		{
			if (p == (string)string.Empty) { return true; }
			if (p[0] == '{')
			{
				string str = p.Substring(1);
				if (base.DefaultParse(ref str))
				{
					int index = str.IndexOf("},");
					if (index >= 0)
						p = str.Substring(index + 2);
				}
			}

			// The text order must match DefaultToString: login_id first, then lGuildID.
			if (!ParseLong(ref p, ref login_id)) { return false; }
			if (!ParseLong(ref p, ref lGuildID)) { return false; }
			return true;
		}
	}

	/// <summary>
	/// Pairs login_id with a list of member records. The list is read through
	/// GetArray_ProtocolBase, so each element is built as an M2C_DB_GUILDMEMBER_DATA.
	/// </summary>
	public class A2M_GetMember : ProtocolBase
	{
		public long login_id;
		/// <summary>
		/// Starts as an empty array, so packing or printing a fresh instance has a list to work on.
		/// UnpackMembers and DefaultParse replace the reference instead of filling the existing
		/// array.
		/// </summary>
		public M2C_DB_GUILDMEMBER_DATA[] Members = new M2C_DB_GUILDMEMBER_DATA[0];
		public A2M_GetMember() { ID = ProtocolID.A2M_GetMember; }

		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) { packer.PackU32((uint)ID); }
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);

			packer.Pack_int64(login_id);
			// The array follows login_id directly. Its elements are written by PackArray, and
			// GetArray_ProtocolBase in UnpackMembers must read them with the same element type.
			packer.PackArray(Members);
		}

		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) { ID = (ProtocolID)Unpacker.GetU32(); }
			UnpackMembers(ref Unpacker);
			UnpackedIndex = Unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);

			login_id = Unpacker.Get_int64();
			Members = Unpacker.GetArray_ProtocolBase<M2C_DB_GUILDMEMBER_DATA>();
		}

		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != (string)string.Empty) { str = "{" + str + "},"; }

			str += login_id.ToString("x") + ",";
			// ArrayToString renders the whole list, and the trailing comma separates it from any
			// following text in the same way as for scalar fields.
			str += ProtocolBase.ArrayToString(Members) + ",";
			return str;
		}

		public override bool DefaultParse(ref string p)
		{
			if (p == (string)string.Empty) { return true; }
			if (p[0] == '{')
			{
				string str = p.Substring(1);
				if (base.DefaultParse(ref str))
				{
					int index = str.IndexOf("},");
					if (index >= 0)
						p = str.Substring(index + 2);
				}
			}

			if (!ParseLong(ref p, ref login_id)) { return false; }
			// Because ParseArray takes Members as an out parameter, the field is reassigned
			// whenever this call runs, even when the call returns false.
			if (!ParseArray(ref p, out Members)) { return false; }
			return true;
		}
	}

	/// <summary>
	/// Carries the same member list as A2M_GetMember without login_id, so its payload is the base
	/// fields plus the array.
	/// </summary>
	public class M2C_GetMember : ProtocolBase
	{
		public M2C_DB_GUILDMEMBER_DATA[] Members = new M2C_DB_GUILDMEMBER_DATA[0];
		public M2C_GetMember() { ID = ProtocolID.M2C_GetMember; }

		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) { packer.PackU32((uint)ID); }
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);

			// The array is the only field after the base fields.
			packer.PackArray(Members);
		}

		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) { ID = (ProtocolID)Unpacker.GetU32(); }
			UnpackMembers(ref Unpacker);
			UnpackedIndex = Unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);

			// Replaces the default empty array with whatever GetArray_ProtocolBase returns.
			Members = Unpacker.GetArray_ProtocolBase<M2C_DB_GUILDMEMBER_DATA>();
		}

		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != (string)string.Empty) { str = "{" + str + "},"; }

			str += ProtocolBase.ArrayToString(Members) + ",";
			return str;
		}

		public override bool DefaultParse(ref string p)
		{
			if (p == (string)string.Empty) { return true; }
			if (p[0] == '{')
			{
				string str = p.Substring(1);
				if (base.DefaultParse(ref str))
				{
					int index = str.IndexOf("},");
					if (index >= 0)
						p = str.Substring(index + 2);
				}
			}

			// Like A2M_GetMember, this out call overwrites Members whether or not it succeeds.
			if (!ParseArray(ref p, out Members)) { return false; }
			return true;
		}
	}

	/// <summary>
	/// Has the same shape as C2M_GetMember, a lone lGuildID, under a different ProtocolID. With
	/// packID false, the two classes produce identical bytes for the same value, so only the ID
	/// distinguishes them.
	/// </summary>
	public class C2M_GetApply : ProtocolBase
	{
		public long lGuildID;
		public C2M_GetApply() { ID = ProtocolID.C2M_GetApply; }

		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) { packer.PackU32((uint)ID); }
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);

			packer.Pack_int64(lGuildID);
		}

		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) { ID = (ProtocolID)Unpacker.GetU32(); }
			UnpackMembers(ref Unpacker);
			UnpackedIndex = Unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);

			lGuildID = Unpacker.Get_int64();
		}

		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != (string)string.Empty) { str = "{" + str + "},"; }

			// The hexadecimal form matches the other lGuildID fields: a value of 10 gives "a,".
			str += lGuildID.ToString("x") + ",";
			return str;
		}

		public override bool DefaultParse(ref string p)
		{
			if (p == (string)string.Empty) { return true; }
			if (p[0] == '{')
			{
				string str = p.Substring(1);
				if (base.DefaultParse(ref str))
				{
					int index = str.IndexOf("},");
					if (index >= 0)
						p = str.Substring(index + 2);
				}
			}

			if (!ParseLong(ref p, ref lGuildID)) { return false; }
			return true;
		}
	}

	/// <summary>
	/// Same layout as M2A_GetMember: login_id followed by lGuildID, both 64-bit, in both the binary
	/// and text forms.
	/// </summary>
	public class M2A_GetApply : ProtocolBase
	{
		public long login_id;
		public long lGuildID;
		public M2A_GetApply() { ID = ProtocolID.M2A_GetApply; }

		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) { packer.PackU32((uint)ID); }
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);

			packer.Pack_int64(login_id);
			packer.Pack_int64(lGuildID);
		}

		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) { ID = (ProtocolID)Unpacker.GetU32(); }
			UnpackMembers(ref Unpacker);
			UnpackedIndex = Unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);

			login_id = Unpacker.Get_int64();
			lGuildID = Unpacker.Get_int64();
		}

		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != (string)string.Empty) { str = "{" + str + "},"; }

			// Example: login_id 1 and lGuildID 255 give "1,ff,".
			str += login_id.ToString("x") + ",";
			str += lGuildID.ToString("x") + ",";
			return str;
		}

		public override bool DefaultParse(ref string p)
		{
			if (p == (string)string.Empty) { return true; }
			if (p[0] == '{')
			{
				string str = p.Substring(1);
				if (base.DefaultParse(ref str))
				{
					int index = str.IndexOf("},");
					if (index >= 0)
						p = str.Substring(index + 2);
				}
			}

			if (!ParseLong(ref p, ref login_id)) { return false; }
			if (!ParseLong(ref p, ref lGuildID)) { return false; }
			return true;
		}
	}

	/// <summary>
	/// Pairs login_id with a list of the same record type used for member lists,
	/// M2C_DB_GUILDMEMBER_DATA.
	/// </summary>
	public class A2M_GetApply : ProtocolBase
	{
		public long login_id;
		/// <summary>
		/// Starts empty, so a new instance packs and prints as a list with no elements until
		/// filled.
		/// </summary>
		public M2C_DB_GUILDMEMBER_DATA[] Applys = new M2C_DB_GUILDMEMBER_DATA[0];
		public A2M_GetApply() { ID = ProtocolID.A2M_GetApply; }

		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) { packer.PackU32((uint)ID); }
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);

			packer.Pack_int64(login_id);
			packer.PackArray(Applys);
		}

		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) { ID = (ProtocolID)Unpacker.GetU32(); }
			UnpackMembers(ref Unpacker);
			UnpackedIndex = Unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);

			login_id = Unpacker.Get_int64();
			// Must stay after login_id because the bytes are read strictly in the order
			// PackMembers wrote them.
			Applys = Unpacker.GetArray_ProtocolBase<M2C_DB_GUILDMEMBER_DATA>();
		}

		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != (string)string.Empty) { str = "{" + str + "},"; }

			str += login_id.ToString("x") + ",";
			str += ProtocolBase.ArrayToString(Applys) + ",";
			return str;
		}

		public override bool DefaultParse(ref string p)
		{
			if (p == (string)string.Empty) { return true; }
			if (p[0] == '{')
			{
				string str = p.Substring(1);
				if (base.DefaultParse(ref str))
				{
					int index = str.IndexOf("},");
					if (index >= 0)
						p = str.Substring(index + 2);
				}
			}

			if (!ParseLong(ref p, ref login_id)) { return false; }
			// The out parameter means Applys is reassigned by this call even if parsing fails at
			// this step.
			if (!ParseArray(ref p, out Applys)) { return false; }
			return true;
		}
	}

	/// <summary>
	/// Carries the application list alone, following the base fields.
	/// </summary>
	public class M2C_GetApply : ProtocolBase
	{
		public M2C_DB_GUILDMEMBER_DATA[] Applys = new M2C_DB_GUILDMEMBER_DATA[0];
		public M2C_GetApply() { ID = ProtocolID.M2C_GetApply; }

		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) { packer.PackU32((uint)ID); }
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);

			packer.PackArray(Applys);
		}

		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) { ID = (ProtocolID)Unpacker.GetU32(); }
			UnpackMembers(ref Unpacker);
			UnpackedIndex = Unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);

			// Replaces the whole array reference rather than appending.
			Applys = Unpacker.GetArray_ProtocolBase<M2C_DB_GUILDMEMBER_DATA>();
		}

		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != (string)string.Empty) { str = "{" + str + "},"; }

			str += ProtocolBase.ArrayToString(Applys) + ",";
			return str;
		}

		public override bool DefaultParse(ref string p)
		{
			if (p == (string)string.Empty) { return true; }
			if (p[0] == '{')
			{
				string str = p.Substring(1);
				if (base.DefaultParse(ref str))
				{
					int index = str.IndexOf("},");
					if (index >= 0)
						p = str.Substring(index + 2);
				}
			}

			if (!ParseArray(ref p, out Applys)) { return false; }
			return true;
		}
	}

	/// <summary>
	/// Fields are declared as lGuildID, cType, pInviteCode, but they are written as pInviteCode,
	/// lGuildID, cType. Both the byte order and the text order follow PackMembers and
	/// DefaultToString, not declaration order.
	/// </summary>
	public class C2M_MemberTypeSet : ProtocolBase
	{
		public long lGuildID;
		/// <summary>
		/// A single byte, so values run from 0 to 255. It is printed in hexadecimal, so 12 appears
		/// as "c,".
		/// </summary>
		public byte cType;
		/// <summary>
		/// Starts as an empty string, so a fresh instance prints "," for this field.
		/// </summary>
		public string pInviteCode = string.Empty;
		public C2M_MemberTypeSet() { ID = ProtocolID.C2M_MemberTypeSet; }

		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) { packer.PackU32((uint)ID); }
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);

			// pInviteCode leads here, so UnpackMembers reads the string first and then the long
			// and the byte.
			packer.Pack_string(pInviteCode);
			packer.Pack_int64(lGuildID);
			packer.Pack_byte(cType);
		}

		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) { ID = (ProtocolID)Unpacker.GetU32(); }
			UnpackMembers(ref Unpacker);
			UnpackedIndex = Unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);

			pInviteCode = Unpacker.Get_string();
			lGuildID = Unpacker.Get_int64();
			cType = Unpacker.Get_byte();
		}

		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != (string)string.Empty) { str = "{" + str + "},"; }

			str += pInviteCode + ",";
			str += lGuildID.ToString("x") + ",";
			// Example: invite "Q7", lGuildID 16 and cType 2 give "Q7,10,2,".
			str += cType.ToString("x") + ",";
			return str;
		}

		public override bool DefaultParse(ref string p)
		{
			if (p == (string)string.Empty) { return true; }
			if (p[0] == '{')
			{
				string str = p.Substring(1);
				if (base.DefaultParse(ref str))
				{
					int index = str.IndexOf("},");
					if (index >= 0)
						p = str.Substring(index + 2);
				}
			}

			// The read order matches DefaultToString: string, then long, then byte.
			if (!ParseString(ref p, ref pInviteCode)) { return false; }
			if (!ParseLong(ref p, ref lGuildID)) { return false; }
			if (!ParseByte(ref p, ref cType)) { return false; }
			return true;
		}
	}

	/// <summary>
	/// Puts login_id first and then the three fields of C2M_MemberTypeSet in that class's wire
	/// order.
	/// </summary>
	public class M2A_MemberTypeSet : ProtocolBase
	{
		public long login_id;
		public long lGuildID;
		public byte cType;
		public string pInviteCode = string.Empty;
		public M2A_MemberTypeSet() { ID = ProtocolID.M2A_MemberTypeSet; }

		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) { packer.PackU32((uint)ID); }
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);

			// The order is login_id, pInviteCode, lGuildID, cType, and UnpackMembers and the text
			// methods repeat that sequence.
			packer.Pack_int64(login_id);
			packer.Pack_string(pInviteCode);
			packer.Pack_int64(lGuildID);
			packer.Pack_byte(cType);
		}

		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) { ID = (ProtocolID)Unpacker.GetU32(); }
			UnpackMembers(ref Unpacker);
			UnpackedIndex = Unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);

			login_id = Unpacker.Get_int64();
			pInviteCode = Unpacker.Get_string();
			lGuildID = Unpacker.Get_int64();
			cType = Unpacker.Get_byte();
		}

		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != (string)string.Empty) { str = "{" + str + "},"; }

			str += login_id.ToString("x") + ",";
			str += pInviteCode + ",";
			str += lGuildID.ToString("x") + ",";
			// Example: login_id 1, invite "Q7", lGuildID 16 and cType 2 give "1,Q7,10,2,".
			str += cType.ToString("x") + ",";
			return str;
		}

		public override bool DefaultParse(ref string p)
		{
			if (p == (string)string.Empty) { return true; }
			if (p[0] == '{')
			{
				string str = p.Substring(1);
				if (base.DefaultParse(ref str))
				{
					int index = str.IndexOf("},");
					if (index >= 0)
						p = str.Substring(index + 2);
				}
			}

			// Each step advances p only on success, and the first false return leaves the
			// remaining fields untouched.
			if (!ParseLong(ref p, ref login_id)) { return false; }
			if (!ParseString(ref p, ref pInviteCode)) { return false; }
			if (!ParseLong(ref p, ref lGuildID)) { return false; }
			if (!ParseByte(ref p, ref cType)) { return false; }
			return true;
		}
	}

	/// <summary>
	/// Pairs login_id with a single member record instead of a list.
	/// </summary>
	public class A2M_MemberTypeSet : ProtocolBase
	{
		public long login_id;
		/// <summary>
		/// Starts as a new instance, and it must stay non-null, because DefaultToString calls
		/// Member.ToString() directly.
		/// </summary>
		public M2C_DB_GUILDMEMBER_DATA Member = new M2C_DB_GUILDMEMBER_DATA();
		public A2M_MemberTypeSet() { ID = ProtocolID.A2M_MemberTypeSet; }

		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) { packer.PackU32((uint)ID); }
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);

			packer.Pack_int64(login_id);
			// The same false argument is passed here and to GetProtocolBase in UnpackMembers, so
			// the embedded record is written and read in the same form.
			packer.PackProtocolBase(Member, false);
		}

		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) { ID = (ProtocolID)Unpacker.GetU32(); }
			UnpackMembers(ref Unpacker);
			UnpackedIndex = Unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);

			login_id = Unpacker.Get_int64();
			Member = Unpacker.GetProtocolBase<M2C_DB_GUILDMEMBER_DATA>(false);
		}

		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != (string)string.Empty) { str = "{" + str + "},"; }

			str += login_id.ToString("x") + ",";
			// The record's text is wrapped in its own braces so that its internal commas stay
			// grouped. For example, record text "r" gives "{r},".
			str += "{" + Member.ToString() + "},";
			return str;
		}

		public override bool DefaultParse(ref string p)
		{
			if (p == (string)string.Empty) { return true; }
			if (p[0] == '{')
			{
				string str = p.Substring(1);
				if (base.DefaultParse(ref str))
				{
					int index = str.IndexOf("},");
					if (index >= 0)
						p = str.Substring(index + 2);
				}
			}

			if (!ParseLong(ref p, ref login_id)) { return false; }
			// ParseProtocol assigns Member through out, so the field is replaced whenever this
			// step runs.
			if (!ParseProtocol(ref p, out Member)) { return false; }
			return true;
		}
	}

	/// <summary>
	/// Carries the single member record without login_id.
	/// </summary>
	public class M2C_MemberTypeSet : ProtocolBase
	{
		public M2C_DB_GUILDMEMBER_DATA Member = new M2C_DB_GUILDMEMBER_DATA();
		public M2C_MemberTypeSet() { ID = ProtocolID.M2C_MemberTypeSet; }

		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) { packer.PackU32((uint)ID); }
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);

			// The record is the only field after the base fields, and it is packed with the same
			// false argument used when reading.
			packer.PackProtocolBase(Member, false);
		}

		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) { ID = (ProtocolID)Unpacker.GetU32(); }
			UnpackMembers(ref Unpacker);
			UnpackedIndex = Unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);

			Member = Unpacker.GetProtocolBase<M2C_DB_GUILDMEMBER_DATA>(false);
		}

		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != (string)string.Empty) { str = "{" + str + "},"; }

			// Braces around the record separate its text from the base block and from any
			// following text.
			str += "{" + Member.ToString() + "},";
			return str;
		}

		public override bool DefaultParse(ref string p)
		{
			if (p == (string)string.Empty) { return true; }
			if (p[0] == '{')
			{
				string str = p.Substring(1);
				if (base.DefaultParse(ref str))
				{
					int index = str.IndexOf("},");
					if (index >= 0)
						p = str.Substring(index + 2);
				}
			}

			if (!ParseProtocol(ref p, out Member)) { return false; }
			return true;
		}
	}

	/// <summary>
	/// Writes pInviteCode, lGuildID and pTitle in that order, so two strings sit on either side of
	/// a 64-bit value.
	/// </summary>
	public class C2M_MemberEditTitle : ProtocolBase
	{
		public long lGuildID;
		/// <summary>
		/// Has no initializer, unlike pInviteCode, so it is null on a fresh instance until
		/// assigned.
		/// </summary>
		public string pTitle;
		public string pInviteCode = string.Empty;
		public C2M_MemberEditTitle() { ID = ProtocolID.C2M_MemberEditTitle; }

		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) { packer.PackU32((uint)ID); }
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);

			// The order here must match UnpackMembers: string, long, string.
			packer.Pack_string(pInviteCode);
			packer.Pack_int64(lGuildID);
			packer.Pack_string(pTitle);
		}

		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) { ID = (ProtocolID)Unpacker.GetU32(); }
			UnpackMembers(ref Unpacker);
			UnpackedIndex = Unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);

			pInviteCode = Unpacker.Get_string();
			lGuildID = Unpacker.Get_int64();
			pTitle = Unpacker.Get_string();
		}

		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != (string)string.Empty) { str = "{" + str + "},"; }

			str += pInviteCode + ",";
			str += lGuildID.ToString("x") + ",";
			// pTitle is appended without any escaping, so any comma or brace inside it goes into
			// the output unchanged.
			str += pTitle + ",";
			return str;
		}

		public override bool DefaultParse(ref string p)
		{
			if (p == (string)string.Empty) { return true; }
			if (p[0] == '{')
			{
				string str = p.Substring(1);
				if (base.DefaultParse(ref str))
				{
					int index = str.IndexOf("},");
					if (index >= 0)
						p = str.Substring(index + 2);
				}
			}

			// Reads the fields in the same order DefaultToString wrote them, stopping at the first
			// step that returns false.
			if (!ParseString(ref p, ref pInviteCode)) { return false; }
			if (!ParseLong(ref p, ref lGuildID)) { return false; }
			if (!ParseString(ref p, ref pTitle)) { return false; }
			return true;
		}
	}
}
