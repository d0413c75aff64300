/*
 * Defines the guild messages for editing a member's title and for posting, fetching and deleting
 * guild messages, with one set of classes per operation whose names begin with C2M_, M2A_, A2M_ or
 * M2C_. Every class derives from ProtocolBase, sets its ID in the constructor, and has four paths:
 * DefaultPack and PackMembers write a binary form, DefaultUnpack and UnpackMembers read it back,
 * DefaultToString writes a comma-separated text form, and DefaultParse reads that text back. In
 * each path the base class members come first and the class's own fields follow in one fixed order
 * that all four paths must share. Several classes nest M2C_DB_GUILDMEMBER_DATA or
 * M2C_DB_GUILDMSG_DATA objects, or arrays of them, and hand their encoding to the packer, unpacker
 * and parse helpers.
 */
using System;
using System.Xml.Serialization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// Carries a title change for a guild member along with login_id and pInviteCode. Its layout is
    /// login_id, pInviteCode, lGuildID, pTitle, which is not the order the fields are declared in.
    /// Every method below uses the layout order.
    /// </summary>
    public class M2A_MemberEditTitle : ProtocolBase
    {
		public Int64 login_id;
		public Int64 lGuildID;
		/// <summary>
		/// This field has no initializer, so it is null until a caller assigns it. pInviteCode, by
		/// contrast, starts as String.Empty.
		/// </summary>
		public string pTitle;
		public string pInviteCode = String.Empty;
		
		/// <summary>
		/// Setting ID here lets DefaultPack write it and lets DefaultToString and the base class
		/// report it without any further setup.
		/// </summary>
		public M2A_MemberEditTitle()
		    : base()
		{
		    ID = ProtocolID.M2A_MemberEditTitle;
		}

		/// <summary>
		/// Builds a new packer on each call and replaces Data with its buffer, so packing twice
		/// never appends. When packID is true, the ID goes first as an unsigned 32-bit value. The
		/// reader must then pass true to DefaultUnpack, or every later field is read from the wrong
		/// position.
		/// </summary>
		public override void DefaultPack( bool packID)
		{
		    BinaryPacker p = new BinaryPacker();
		    if (packID)
		    {
		        p.PackU32((UInt32)ID);
		    }
		    PackMembers(ref p);
		    Data = p.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
		    // Base members are written before this class's fields. UnpackMembers calls the base
		    // first for the same reason, so the two sides line up.
		    base.PackMembers(ref packer);
                // This sequence, not the declaration order, defines the binary layout.
                // UnpackMembers, DefaultToString and DefaultParse list the same four fields in the
                // same order. Reordering any one of them without the others shifts every later
                // value.
                packer.Pack_int64(login_id);
                packer.Pack_string(pInviteCode);
                packer.Pack_int64(lGuildID);
                packer.Pack_string(pTitle);
				
		}
        /// <summary>
        /// Mirrors DefaultPack. It reads the ID only when unpackID is true, then the members, and
        /// then stores the unpacker's Index in UnpackedIndex once every member has been consumed.
        /// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)u.GetU32();
            }
            UnpackMembers(ref u);
            UnpackedIndex = u.Index;
        }

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
		    base.UnpackMembers(ref Unpacker);
                // Each Get call consumes the next value from the unpacker, so these reads must
                // match the write order in PackMembers exactly.
                login_id= Unpacker.Get_int64();
                pInviteCode= Unpacker.Get_string();
                lGuildID= Unpacker.Get_int64();
                pTitle= Unpacker.Get_string();
		}

		/// <summary>
		/// Produces the text that DefaultParse reads. A non-empty base string is wrapped as {base},
		/// and every field after it ends with a comma. Integers are written in lowercase hex with
		/// no prefix, and strings are written as they are. Worked example: with an empty base
		/// string, login_id 26, pInviteCode ab, lGuildID 255 and pTitle t, the result is
		/// 1a,ab,ff,t, ending in a trailing comma.
		/// </summary>
		public override string DefaultToString( )
		{
		    String s = base.DefaultToString();
		    if (s != String.Empty)
		    {
		        s = "{" + s + "},";
		    }
        // ToString("x") writes a negative Int64 in two's-complement form, so -1 appears as
        // ffffffffffffffff.
        s += login_id.ToString("x") + ",";
        s += pInviteCode + ",";
        s += lGuildID.ToString("x") + ",";
        s += pTitle + ",";
		    return s;
		}
        /// <summary>
        /// Reads the text form back into the fields, moving p past each value it consumes. An empty
        /// string returns true and changes no field. Parsing stops at the first field that fails
        /// and returns false. Fields after that one are not touched.
        /// </summary>
        public override bool DefaultParse(ref String p)
        {
            if (p == String.Empty)
            {
                return true;
            }
            // A leading brace marks the base section. The brace is dropped, the base class parses
            // from there, and p then jumps past the first "}," left in temp after the base parser
            // has advanced it. If the base parse fails or no "}," is found, p keeps its original
            // value.
            if (p[0] == '{')
            {
                String temp = p.Substring(1);
                if (base.DefaultParse(ref temp))
                {

                    int i = temp.IndexOf("},");
                    if (i >= 0)
                    {
                        p = temp.Substring(i + 2);
                    }
                }
            }
            // The parse helpers take both p and the field by ref. Each call consumes one value, in
            // the same order DefaultToString wrote them.
            if (!ParseLong(ref p, ref login_id))
                {
                    return false;
                }
            if (!ParseString (ref p, ref pInviteCode))
                {
                    return false;
                }
            if (!ParseLong(ref p, ref lGuildID))
                {
                    return false;
                }
            if (!ParseString (ref p, ref pTitle))
                {
                    return false;
                }
            return true;
        }
    }

    /// <summary>
    /// Returns the member record for a title change, packed as login_id followed by the nested
    /// M2C_DB_GUILDMEMBER_DATA.
    /// </summary>
    public class A2M_MemberEditTitle : ProtocolBase
    {
		public Int64 login_id;
		/// <summary>
		/// Starts as a new empty record, so packing and ToString have an object before any data
		/// arrives. UnpackMembers and DefaultParse replace this reference rather than filling in
		/// the existing instance.
		/// </summary>
		public M2C_DB_GUILDMEMBER_DATA Member = new M2C_DB_GUILDMEMBER_DATA();
		
		public A2M_MemberEditTitle()
		    : base()
		{
		    ID = ProtocolID.A2M_MemberEditTitle;
		}

		/// <summary>
		/// Same flow as every DefaultPack here: an optional ID, then the members, then Data is
		/// replaced with the new buffer.
		/// </summary>
		public override void DefaultPack( bool packID)
		{
		    BinaryPacker p = new BinaryPacker();
		    if (packID)
		    {
		        p.PackU32((UInt32)ID);
		    }
		    PackMembers(ref p);
		    Data = p.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
		    base.PackMembers(ref packer);
                packer.Pack_int64(login_id);
                // The nested record is written by PackProtocolBase, so its inner layout is
                // whatever M2C_DB_GUILDMEMBER_DATA defines. It always comes after login_id.
                packer.PackProtocolBase(Member);
				
		}
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)u.GetU32();
            }
            UnpackMembers(ref u);
            UnpackedIndex = u.Index;
        }

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
		    base.UnpackMembers(ref Unpacker);
                login_id= Unpacker.Get_int64();
                // GetProtocolBase returns an object and the assignment swaps it in. Any reference
                // a caller kept to the previous Member is not updated.
                Member= Unpacker.GetProtocolBase<M2C_DB_GUILDMEMBER_DATA>();
		}

		public override string DefaultToString( )
		{
		    String s = base.DefaultToString();
		    if (s != String.Empty)
		    {
		        s = "{" + s + "},";
		    }
        s += login_id.ToString("x") + ",";
        // The nested record's text is wrapped in braces and followed by a comma, the same {…},
        // form used for the base section.
        s += "{" + Member.ToString() + "},";
		    return s;
		}
        public override bool DefaultParse(ref String p)
        {
            if (p == String.Empty)
            {
                return true;
            }
            if (p[0] == '{')
            {
                String temp = p.Substring(1);
                if (base.DefaultParse(ref temp))
                {

                    int i = temp.IndexOf("},");
                    if (i >= 0)
                    {
                        p = temp.Substring(i + 2);
                    }
                }
            }
            if (!ParseLong(ref p, ref login_id))
                {
                    return false;
                }
            // Member is passed as an out argument, so the call assigns it whenever it returns,
            // whether parsing succeeded or not.
            if (!ParseProtocol<M2C_DB_GUILDMEMBER_DATA>(ref p, out Member))
                {
                    return false;
                }
            return true;
        }
    }

    /// <summary>
    /// Carries only the updated member record. Unlike A2M_MemberEditTitle, it has no login_id ahead
    /// of it.
    /// </summary>
    public class M2C_MemberEditTitle : ProtocolBase
    {
		public M2C_DB_GUILDMEMBER_DATA Member = new M2C_DB_GUILDMEMBER_DATA();
		
		public M2C_MemberEditTitle()
		    : base()
		{
		    ID = ProtocolID.M2C_MemberEditTitle;
		}

		public override void DefaultPack( bool packID)
		{
		    BinaryPacker p = new BinaryPacker();
		    if (packID)
		    {
		        p.PackU32((UInt32)ID);
		    }
		    PackMembers(ref p);
		    Data = p.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
		    base.PackMembers(ref packer);
                // The only member after the base fields. The binary form is the base members
                // followed directly by the nested record.
                packer.PackProtocolBase(Member);
				
		}
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)u.GetU32();
            }
            UnpackMembers(ref u);
            UnpackedIndex = u.Index;
        }

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
		    base.UnpackMembers(ref Unpacker);
                // Replaces Member with the object the unpacker returns, just as
                // A2M_MemberEditTitle does.
                Member= Unpacker.GetProtocolBase<M2C_DB_GUILDMEMBER_DATA>();
		}

		public override string DefaultToString( )
		{
		    String s = base.DefaultToString();
		    if (s != String.Empty)
		    {
		        s = "{" + s + "},";
		    }
        // With an empty base string, the whole text is the braced record followed by one comma.
        s += "{" + Member.ToString() + "},";
		    return s;
		}
        public override bool DefaultParse(ref String p)
        {
            if (p == String.Empty)
            {
                return true;
            }
            if (p[0] == '{')
            {
                String temp = p.Substring(1);
                if (base.DefaultParse(ref temp))
                {

                    int i = temp.IndexOf("},");
                    if (i >= 0)
                    {
                        p = temp.Substring(i + 2);
                    }
                }
            }
            // Because there is no leading field, the braced record must come first in p once any
            // base section has been skipped.
            if (!ParseProtocol<M2C_DB_GUILDMEMBER_DATA>(ref p, out Member))
                {
                    return false;
                }
            return true;
        }
    }

    /// <summary>
    /// Carries a post request: guild, title, content, lPostID and bIsPost. It has no login_id and
    /// no poster details. M2A_PostGuildMsg repeats these fields and adds those extras.
    /// </summary>
    public class C2M_PostGuildMsg : ProtocolBase
    {
		public Int64 lGuildID;
		/// <summary>
		/// Title and content start as String.Empty rather than null.
		/// </summary>
		public string pTitle = String.Empty;
		public string pContent = String.Empty;
		public Int64 lPostID;
		public bool bIsPost;
		
		public C2M_PostGuildMsg()
		    : base()
		{
		    ID = ProtocolID.C2M_PostGuildMsg;
		}

		public override void DefaultPack( bool packID)
		{
		    BinaryPacker p = new BinaryPacker();
		    if (packID)
		    {
		        p.PackU32((UInt32)ID);
		    }
		    PackMembers(ref p);
		    Data = p.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
		    base.PackMembers(ref packer);
                // The layout is lGuildID, pTitle, pContent, lPostID, bIsPost. UnpackMembers and
                // both text methods use this same sequence.
                packer.Pack_int64(lGuildID);
                packer.Pack_string(pTitle);
                packer.Pack_string(pContent);
                packer.Pack_int64(lPostID);
                // The flag is the last value written, so it is also the last one UnpackMembers
                // reads.
                packer.Pack_boolean(bIsPost);
				
		}
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)u.GetU32();
            }
            UnpackMembers(ref u);
            UnpackedIndex = u.Index;
        }

		/// <summary>
		/// Reads the five fields in the order PackMembers wrote them, after the base members.
		/// </summary>
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
		    base.UnpackMembers(ref Unpacker);
                lGuildID= Unpacker.Get_int64();
                pTitle= Unpacker.Get_string();
                pContent= Unpacker.Get_string();
                lPostID= Unpacker.Get_int64();
                bIsPost= Unpacker.Get_boolean();
		}

		public override string DefaultToString( )
		{
		    String s = base.DefaultToString();
		    if (s != String.Empty)
		    {
		        s = "{" + s + "},";
		    }
        s += lGuildID.ToString("x") + ",";
        s += pTitle + ",";
        s += pContent + ",";
        s += lPostID.ToString("x") + ",";
        // Booleans are written as 1 or 0 rather than true or false. For example, lPostID 16 with
        // bIsPost true ends the text with 10,1, where 10 is 16 in hex.
        s += (bIsPost ? "1" : "0") + ",";
		    return s;
		}
        public override bool DefaultParse(ref String p)
        {
            if (p == String.Empty)
            {
                return true;
            }
            if (p[0] == '{')
            {
                String temp = p.Substring(1);
                if (base.DefaultParse(ref temp))
                {

                    int i = temp.IndexOf("},");
                    if (i >= 0)
                    {
                        p = temp.Substring(i + 2);
                    }
                }
            }
            // If the guild value fails to parse, false is returned at once and title, content,
            // lPostID and bIsPost keep their previous values.
            if (!ParseLong(ref p, ref lGuildID))
                {
                    return false;
                }
            if (!ParseString (ref p, ref pTitle))
                {
                    return false;
                }
            if (!ParseString (ref p, ref pContent))
                {
                    return false;
                }
            if (!ParseLong(ref p, ref lPostID))
                {
                    return false;
                }
            if (!ParseBool(ref p, ref bIsPost))
                {
                    return false;
                }
            return true;
        }
    }

    /// <summary>
    /// Extends the post request with login_id, pPostName, uPostPic and pInviteCode. Its nine fields
    /// are laid out as login_id, pPostName, uPostPic, lGuildID, pTitle, pContent, lPostID,
    /// pInviteCode, bIsPost.
    /// </summary>
    public class M2A_PostGuildMsg : ProtocolBase
    {
		public Int64 login_id;
		public string pPostName = String.Empty;
		/// <summary>
		/// An unsigned 32-bit value, unlike the Int64 fields around it. It is written with
		/// Pack_uint32, read with Get_uint32 and parsed with ParseUInt, and all three must stay
		/// paired.
		/// </summary>
		public uint uPostPic;
		public Int64 lGuildID;
		public string pTitle = String.Empty;
		public string pContent = String.Empty;
		public Int64 lPostID;
		/// <summary>
		/// Starts as String.Empty, like the other strings in this class.
		/// </summary>
		public string pInviteCode = String.Empty;
		public bool bIsPost;
		
		public M2A_PostGuildMsg()
		    : base()
		{
		    ID = ProtocolID.M2A_PostGuildMsg;
		}

		public override void DefaultPack( bool packID)
		{
		    BinaryPacker p = new BinaryPacker();
		    if (packID)
		    {
		        p.PackU32((UInt32)ID);
		    }
		    PackMembers(ref p);
		    Data = p.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
		    base.PackMembers(ref packer);
                // login_id leads here, while in C2M_PostGuildMsg lGuildID comes first. The two
                // layouts cannot be read with each other's unpacker.
                packer.Pack_int64(login_id);
                packer.Pack_string(pPostName);
                packer.Pack_uint32(uPostPic);
                packer.Pack_int64(lGuildID);
                packer.Pack_string(pTitle);
                packer.Pack_string(pContent);
                packer.Pack_int64(lPostID);
                packer.Pack_string(pInviteCode);
                packer.Pack_boolean(bIsPost);
				
		}
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)u.GetU32();
            }
            UnpackMembers(ref u);
            UnpackedIndex = u.Index;
        }

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
		    base.UnpackMembers(ref Unpacker);
                login_id= Unpacker.Get_int64();
                pPostName= Unpacker.Get_string();
                // Read with Get_uint32 to match the Pack_uint32 write. An Int64 read here would
                // consume the wrong number of bytes for every field that follows.
                uPostPic= Unpacker.Get_uint32();
                lGuildID= Unpacker.Get_int64();
                pTitle= Unpacker.Get_string();
                pContent= Unpacker.Get_string();
                lPostID= Unpacker.Get_int64();
                pInviteCode= Unpacker.Get_string();
                bIsPost= Unpacker.Get_boolean();
		}

		public override string DefaultToString( )
		{
		    String s = base.DefaultToString();
		    if (s != String.Empty)
		    {
		        s = "{" + s + "},";
		    }
        s += login_id.ToString("x") + ",";
        s += pPostName + ",";
        // uPostPic is also written in hex, so 10 becomes a.
        s += uPostPic.ToString("x") + ",";
        s += lGuildID.ToString("x") + ",";
        s += pTitle + ",";
        s += pContent + ",";
        s += lPostID.ToString("x") + ",";
        s += pInviteCode + ",";
        s += (bIsPost ? "1" : "0") + ",";
		    return s;
		}
        public override bool DefaultParse(ref String p)
        {
            if (p == String.Empty)
            {
                return true;
            }
            if (p[0] == '{')
            {
                String temp = p.Substring(1);
                if (base.DefaultParse(ref temp))
                {

                    int i = temp.IndexOf("},");
                    if (i >= 0)
                    {
                        p = temp.Substring(i + 2);
                    }
                }
            }
            if (!ParseLong(ref p, ref login_id))
                {
                    return false;
                }
            if (!ParseString (ref p, ref pPostName))
                {
                    return false;
                }
            // ParseUInt pairs with the hex text written for uPostPic in DefaultToString.
            if (!ParseUInt(ref p, ref uPostPic))
                {
                    return false;
                }
            if (!ParseLong(ref p, ref lGuildID))
                {
                    return false;
                }
            if (!ParseString (ref p, ref pTitle))
                {
                    return false;
                }
            if (!ParseString (ref p, ref pContent))
                {
                    return false;
                }
            if (!ParseLong(ref p, ref lPostID))
                {
                    return false;
                }
            if (!ParseString (ref p, ref pInviteCode))
                {
                    return false;
                }
            if (!ParseBool(ref p, ref bIsPost))
                {
                    return false;
                }
            return true;
        }
    }

    /// <summary>
    /// Pairs the stored message with the poster's member record, both after login_id. GuildMsg
    /// always comes before Member, and every path below keeps that order.
    /// </summary>
    public class A2M_PostGuildMsg : ProtocolBase
    {
		public Int64 login_id;
		/// <summary>
		/// Starts as an empty record so PackProtocolBase and ToString have an object before any
		/// unpack or parse replaces it.
		/// </summary>
		public M2C_DB_GUILDMSG_DATA GuildMsg = new M2C_DB_GUILDMSG_DATA();
		public M2C_DB_GUILDMEMBER_DATA Member = new M2C_DB_GUILDMEMBER_DATA();
		
		public A2M_PostGuildMsg()
		    : base()
		{
		    ID = ProtocolID.A2M_PostGuildMsg;
		}

		public override void DefaultPack( bool packID)
		{
		    BinaryPacker p = new BinaryPacker();
		    if (packID)
		    {
		        p.PackU32((UInt32)ID);
		    }
		    PackMembers(ref p);
		    Data = p.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
		    base.PackMembers(ref packer);
                packer.Pack_int64(login_id);
                // The two nested records are written back to back. Their boundaries come from each
                // record's own encoding, not from any marker added here.
                packer.PackProtocolBase(GuildMsg);
                packer.PackProtocolBase(Member);
				
		}
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)u.GetU32();
            }
            UnpackMembers(ref u);
            UnpackedIndex = u.Index;
        }

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
		    base.UnpackMembers(ref Unpacker);
                login_id= Unpacker.Get_int64();
                // Each GetProtocolBase call reads one record and replaces the field. Reading
                // Member first would misread both.
                GuildMsg= Unpacker.GetProtocolBase<M2C_DB_GUILDMSG_DATA>();
                Member= Unpacker.GetProtocolBase<M2C_DB_GUILDMEMBER_DATA>();
		}

		public override string DefaultToString( )
		{
		    String s = base.DefaultToString();
		    if (s != String.Empty)
		    {
		        s = "{" + s + "},";
		    }
        s += login_id.ToString("x") + ",";
        // Each nested record gets its own {…}, section, so the text holds login_id followed by two
        // braced records.
        s += "{" + GuildMsg.ToString() + "},";
        s += "{" + Member.ToString() + "},";
		    return s;
		}
        public override bool DefaultParse(ref String p)
        {
            if (p == String.Empty)
            {
                return true;
            }
            if (p[0] == '{')
            {
                String temp = p.Substring(1);
                if (base.DefaultParse(ref temp))
                {

                    int i = temp.IndexOf("},");
                    if (i >= 0)
                    {
                        p = temp.Substring(i + 2);
                    }
                }
            }
            if (!ParseLong(ref p, ref login_id))
                {
                    return false;
                }
            // GuildMsg and Member are out arguments, each reassigned by its own call. If the
            // GuildMsg parse fails, the Member call is never reached and Member keeps its previous
            // object.
            if (!ParseProtocol<M2C_DB_GUILDMSG_DATA>(ref p, out GuildMsg))
                {
                    return false;
                }
            if (!ParseProtocol<M2C_DB_GUILDMEMBER_DATA>(ref p, out Member))
                {
                    return false;
                }
            return true;
        }
    }

    /// <summary>
    /// Holds the same two nested records as A2M_PostGuildMsg, in the same order, but without
    /// login_id.
    /// </summary>
    public class M2C_PostGuildMsg : ProtocolBase
    {
		public M2C_DB_GUILDMSG_DATA GuildMsg = new M2C_DB_GUILDMSG_DATA();
		public M2C_DB_GUILDMEMBER_DATA Member = new M2C_DB_GUILDMEMBER_DATA();
		
		public M2C_PostGuildMsg()
		    : base()
		{
		    ID = ProtocolID.M2C_PostGuildMsg;
		}

		public override void DefaultPack( bool packID)
		{
		    BinaryPacker p = new BinaryPacker();
		    if (packID)
		    {
		        p.PackU32((UInt32)ID);
		    }
		    PackMembers(ref p);
		    Data = p.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
		    base.PackMembers(ref packer);
                // GuildMsg goes first, then Member. UnpackMembers, DefaultToString and
                // DefaultParse all follow that order.
                packer.PackProtocolBase(GuildMsg);
                packer.PackProtocolBase(Member);
				
		}
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)u.GetU32();
            }
            UnpackMembers(ref u);
            UnpackedIndex = u.Index;
        }

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
		    base.UnpackMembers(ref Unpacker);
                // Both references are replaced with the objects the unpacker returns.
                GuildMsg= Unpacker.GetProtocolBase<M2C_DB_GUILDMSG_DATA>();
                Member= Unpacker.GetProtocolBase<M2C_DB_GUILDMEMBER_DATA>();
		}

		public override string DefaultToString( )
		{
		    String s = base.DefaultToString();
		    if (s != String.Empty)
		    {
		        s = "{" + s + "},";
		    }
        s += "{" + GuildMsg.ToString() + "},";
        s += "{" + Member.ToString() + "},";
		    return s;
		}
        public override bool DefaultParse(ref String p)
        {
            if (p == String.Empty)
            {
                return true;
            }
            if (p[0] == '{')
            {
                String temp = p.Substring(1);
                if (base.DefaultParse(ref temp))
                {

                    int i = temp.IndexOf("},");
                    if (i >= 0)
                    {
                        p = temp.Substring(i + 2);
                    }
                }
            }
            // With no scalar field ahead of it, p must start with the braced GuildMsg text once
            // any base section has been skipped.
            if (!ParseProtocol<M2C_DB_GUILDMSG_DATA>(ref p, out GuildMsg))
                {
                    return false;
                }
            if (!ParseProtocol<M2C_DB_GUILDMEMBER_DATA>(ref p, out Member))
                {
                    return false;
                }
            return true;
        }
    }

    /// <summary>
    /// Requests a guild's messages using lGuildID alone.
    /// </summary>
    public class C2M_GetGuildMsg : ProtocolBase
    {
		public Int64 lGuildID;
		
		public C2M_GetGuildMsg()
		    : base()
		{
		    ID = ProtocolID.C2M_GetGuildMsg;
		}

		public override void DefaultPack( bool packID)
		{
		    BinaryPacker p = new BinaryPacker();
		    if (packID)
		    {
		        p.PackU32((UInt32)ID);
		    }
		    PackMembers(ref p);
		    Data = p.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
		    base.PackMembers(ref packer);
                // The only field after the base members.
                packer.Pack_int64(lGuildID);
				
		}
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)u.GetU32();
            }
            UnpackMembers(ref u);
            UnpackedIndex = u.Index;
        }

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
		    base.UnpackMembers(ref Unpacker);
                lGuildID= Unpacker.Get_int64();
		}

		public override string DefaultToString( )
		{
		    String s = base.DefaultToString();
		    if (s != String.Empty)
		    {
		        s = "{" + s + "},";
		    }
        // Worked example: with an empty base string and lGuildID 255, the result is ff, and with
        // base text abc it is {abc},ff, instead.
        s += lGuildID.ToString("x") + ",";
		    return s;
		}
        public override bool DefaultParse(ref String p)
        {
            if (p == String.Empty)
            {
                return true;
            }
            if (p[0] == '{')
            {
                String temp = p.Substring(1);
                if (base.DefaultParse(ref temp))
                {

                    int i = temp.IndexOf("},");
                    if (i >= 0)
                    {
                        p = temp.Substring(i + 2);
                    }
                }
            }
            // The single field, so the return value depends only on this parse and on p being
            // non-empty.
            if (!ParseLong(ref p, ref lGuildID))
                {
                    return false;
                }
            return true;
        }
    }

    /// <summary>
    /// The same request with login_id placed ahead of lGuildID.
    /// </summary>
    public class M2A_GetGuildMsg : ProtocolBase
    {
		public Int64 login_id;
		public Int64 lGuildID;
		
		public M2A_GetGuildMsg()
		    : base()
		{
		    ID = ProtocolID.M2A_GetGuildMsg;
		}

		public override void DefaultPack( bool packID)
		{
		    BinaryPacker p = new BinaryPacker();
		    if (packID)
		    {
		        p.PackU32((UInt32)ID);
		    }
		    PackMembers(ref p);
		    Data = p.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
		    base.PackMembers(ref packer);
                // login_id must be written first. UnpackMembers and DefaultParse read it before
                // lGuildID.
                packer.Pack_int64(login_id);
                packer.Pack_int64(lGuildID);
				
		}
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)u.GetU32();
            }
            UnpackMembers(ref u);
            UnpackedIndex = u.Index;
        }

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
		    base.UnpackMembers(ref Unpacker);
                login_id= Unpacker.Get_int64();
                lGuildID= Unpacker.Get_int64();
		}

		public override string DefaultToString( )
		{
		    String s = base.DefaultToString();
		    if (s != String.Empty)
		    {
		        s = "{" + s + "},";
		    }
        // Both identifiers are written in hex, for example login_id 10 and lGuildID 11 give a,b,
        // with an empty base string.
        s += login_id.ToString("x") + ",";
        s += lGuildID.ToString("x") + ",";
		    return s;
		}
        public override bool DefaultParse(ref String p)
        {
            if (p == String.Empty)
            {
                return true;
            }
            if (p[0] == '{')
            {
                String temp = p.Substring(1);
                if (base.DefaultParse(ref temp))
                {

                    int i = temp.IndexOf("},");
                    if (i >= 0)
                    {
                        p = temp.Substring(i + 2);
                    }
                }
            }
            if (!ParseLong(ref p, ref login_id))
                {
                    return false;
                }
            if (!ParseLong(ref p, ref lGuildID))
                {
                    return false;
                }
            return true;
        }
    }

    /// <summary>
    /// Returns a list of message records after login_id.
    /// </summary>
    public class A2M_GetGuildMsg : ProtocolBase
    {
		public Int64 login_id;
		/// <summary>
		/// Starts as a zero-length array rather than null, so PackArray and ArrayToString get an
		/// array even when no messages were set.
		/// </summary>
		public M2C_DB_GUILDMSG_DATA[] GuildMsgs = new M2C_DB_GUILDMSG_DATA[0];
		
		public A2M_GetGuildMsg()
		    : base()
		{
		    ID = ProtocolID.A2M_GetGuildMsg;
		}

		public override void DefaultPack( bool packID)
		{
		    BinaryPacker p = new BinaryPacker();
		    if (packID)
		    {
		        p.PackU32((UInt32)ID);
		    }
		    PackMembers(ref p);
		    Data = p.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
		    base.PackMembers(ref packer);
                packer.Pack_int64(login_id);
                // PackArray writes the whole array as one member. GetArray_ProtocolBase in
                // UnpackMembers reads it back as a new M2C_DB_GUILDMSG_DATA array.
                packer.PackArray(GuildMsgs);
				
		}
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)u.GetU32();
            }
            UnpackMembers(ref u);
            UnpackedIndex = u.Index;
        }

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
		    base.UnpackMembers(ref Unpacker);
                login_id= Unpacker.Get_int64();
                // The unpacked array replaces the field, and the initial empty array is dropped.
                GuildMsgs= Unpacker.GetArray_ProtocolBase<M2C_DB_GUILDMSG_DATA>();
		}

		public override string DefaultToString( )
		{
		    String s = base.DefaultToString();
		    if (s != String.Empty)
		    {
		        s = "{" + s + "},";
		    }
        s += login_id.ToString("x") + ",";
        // ArrayToString produces the whole array's text, and one comma follows it, so the array
        // counts as a single field in the text form.
        s += ArrayToString(GuildMsgs) + ",";
		    return s;
		}
        public override bool DefaultParse(ref String p)
        {
            if (p == String.Empty)
            {
                return true;
            }
            if (p[0] == '{')
            {
                String temp = p.Substring(1);
                if (base.DefaultParse(ref temp))
                {

                    int i = temp.IndexOf("},");
                    if (i >= 0)
                    {
                        p = temp.Substring(i + 2);
                    }
                }
            }
            if (!ParseLong(ref p, ref login_id))
                {
                    return false;
                }
            // GuildMsgs is an out argument, so ParseArray reassigns it whether the parse succeeds
            // or fails.
            if (!ParseArray<M2C_DB_GUILDMSG_DATA>(ref p, out GuildMsgs))
                {
                    return false;
                }
            return true;
        }
    }

    /// <summary>
    /// Holds the message list alone, without login_id.
    /// </summary>
    public class M2C_GetGuildMsg : ProtocolBase
    {
		public M2C_DB_GUILDMSG_DATA[] GuildMsgs = new M2C_DB_GUILDMSG_DATA[0];
		
		public M2C_GetGuildMsg()
		    : base()
		{
		    ID = ProtocolID.M2C_GetGuildMsg;
		}

		public override void DefaultPack( bool packID)
		{
		    BinaryPacker p = new BinaryPacker();
		    if (packID)
		    {
		        p.PackU32((UInt32)ID);
		    }
		    PackMembers(ref p);
		    Data = p.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
		    base.PackMembers(ref packer);
                // The array is the only member after the base fields.
                packer.PackArray(GuildMsgs);
				
		}
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)u.GetU32();
            }
            UnpackMembers(ref u);
            UnpackedIndex = u.Index;
        }

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
		    base.UnpackMembers(ref Unpacker);
                // Replaces the array with the one the unpacker builds.
                GuildMsgs= Unpacker.GetArray_ProtocolBase<M2C_DB_GUILDMSG_DATA>();
		}

		public override string DefaultToString( )
		{
		    String s = base.DefaultToString();
		    if (s != String.Empty)
		    {
		        s = "{" + s + "},";
		    }
        // With an empty base string, the text is the array's text followed by one comma.
        s += ArrayToString(GuildMsgs) + ",";
		    return s;
		}
        public override bool DefaultParse(ref String p)
        {
            if (p == String.Empty)
            {
                return true;
            }
            if (p[0] == '{')
            {
                String temp = p.Substring(1);
                if (base.DefaultParse(ref temp))
                {

                    int i = temp.IndexOf("},");
                    if (i >= 0)
                    {
                        p = temp.Substring(i + 2);
                    }
                }
            }
            // Both the result and the array come from this single call.
            if (!ParseArray<M2C_DB_GUILDMSG_DATA>(ref p, out GuildMsgs))
                {
                    return false;
                }
            return true;
        }
    }

    /// <summary>
    /// Identifies a message to delete by three Int64 values: lGuildID, lPostID and lUniqueID,
    /// always in that order.
    /// </summary>
    public class C2M_DelMsg : ProtocolBase
    {
		public Int64 lGuildID;
		public Int64 lPostID;
		public Int64 lUniqueID;
		
		public C2M_DelMsg()
		    : base()
		{
		    ID = ProtocolID.C2M_DelMsg;
		}

		public override void DefaultPack( bool packID)
		{
		    BinaryPacker p = new BinaryPacker();
		    if (packID)
		    {
		        p.PackU32((UInt32)ID);
		    }
		    PackMembers(ref p);
		    Data = p.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
		    base.PackMembers(ref packer);
                packer.Pack_int64(lGuildID);
                packer.Pack_int64(lPostID);
                // The third identifier goes last. Swapping any two of these writes would silently
                // exchange their values on the reading side, since all three share one type.
                packer.Pack_int64(lUniqueID);
				
		}
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)u.GetU32();
            }
            UnpackMembers(ref u);
            UnpackedIndex = u.Index;
        }

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
		    base.UnpackMembers(ref Unpacker);
                lGuildID= Unpacker.Get_int64();
                lPostID= Unpacker.Get_int64();
                // The reads mirror the writes exactly. A type check cannot catch a swap here,
                // because every value is an Int64.
                lUniqueID= Unpacker.Get_int64();
		}

		public override string DefaultToString( )
		{
		    String s = base.DefaultToString();
		    if (s != String.Empty)
		    {
		        s = "{" + s + "},";
		    }
        s += lGuildID.ToString("x") + ",";
        s += lPostID.ToString("x") + ",";
        // Worked example: lGuildID 1, lPostID 2 and lUniqueID 3 with an empty base string give
        // 1,2,3, as the text.
        s += lUniqueID.ToString("x") + ",";
		    return s;
		}
        public override bool DefaultParse(ref String p)
        {
            if (p == String.Empty)
            {
                return true;
            }
            if (p[0] == '{')
            {
                String temp = p.Substring(1);
                if (base.DefaultParse(ref temp))
                {

                    int i = temp.IndexOf("},");
                    if (i >= 0)
                    {
                        p = temp.Substring(i + 2);
                    }
                }
            }
            if (!ParseLong(ref p, ref lGuildID))
                {
                    return false;
                }
            if (!ParseLong(ref p, ref lPostID))
                {
                    return false;
                }
            // The final field, so true is returned only after all three values have parsed.
            if (!ParseLong(ref p, ref lUniqueID))
                {
                    return false;
                }
            return true;
        }
    }

    /// <summary>
    /// Carries the same three identifiers as C2M_DelMsg, preceded by login_id.
    /// </summary>
    public class M2A_DelMsg : ProtocolBase
    {
		public Int64 login_id;
		public Int64 lGuildID;
		public Int64 lPostID;
		public Int64 lUniqueID;
		
		public M2A_DelMsg()
		    : base()
		{
		    ID = ProtocolID.M2A_DelMsg;
		}

		public override void DefaultPack( bool packID)
		{
		    BinaryPacker p = new BinaryPacker();
		    if (packID)
		    {
		        p.PackU32((UInt32)ID);
		    }
		    PackMembers(ref p);
		    Data = p.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
		    base.PackMembers(ref packer);
                // login_id leads, then the three identifiers from C2M_DelMsg in their original
                // order.
                packer.Pack_int64(login_id);
                packer.Pack_int64(lGuildID);
                packer.Pack_int64(lPostID);
                packer.Pack_int64(lUniqueID);
				
		}
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                ID = (ProtocolID)u.GetU32();
            }
            UnpackMembers(ref u);
            UnpackedIndex = u.Index;
        }

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
		    base.UnpackMembers(ref Unpacker);
                login_id= Unpacker.Get_int64();
                lGuildID= Unpacker.Get_int64();
                lPostID= Unpacker.Get_int64();
                lUniqueID= Unpacker.Get_int64();
		}

		public override string DefaultToString( )
		{
		    String s = base.DefaultToString();
		    if (s != String.Empty)
		    {
		        s = "{" + s + "},";
		    }
        s += login_id.ToString("x") + ",";
        s += lGuildID.ToString("x") + ",";
        s += lPostID.ToString("x") + ",";
        // All four values are hex. For example, 5, 1, 2 and 3 give 5,1,2,3, with an empty base
        // string.
        s += lUniqueID.ToString("x") + ",";
		    return s;
		}
        public override bool DefaultParse(ref String p)
        {
            if (p == String.Empty)
            {
                return true;
            }
            if (p[0] == '{')
            {
                String temp = p.Substring(1);
                if (base.DefaultParse(ref temp))
                {

                    int i = temp.IndexOf("},");
                    if (i >= 0)
                    {
                        p = temp.Substring(i + 2);
                    }
                }
            }
            if (!ParseLong(ref p, ref login_id))
                {
                    return false;
                }
            if (!ParseLong(ref p, ref lGuildID))
                {
                    return false;
                }
            if (!ParseLong(ref p, ref lPostID))
                {
                    return false;
                }
            // The last of the four fields. A failure here leaves login_id, lGuildID and lPostID
            // holding the values already parsed.
            if (!ParseLong(ref p, ref lUniqueID))
                {
                    return false;
                }
            return true;
        }
    }

}
