/*
 * Defines game-server protocol messages, each a class that turns a few public fields into a binary
 * buffer and a comma-separated text form, and back again. Every class follows one pattern.
 * DefaultPack may write the ID as a U32, then PackMembers writes the base fields followed by the
 * class's own fields into Data. DefaultUnpack and UnpackMembers read them back in that same order
 * and record UnpackedIndex. DefaultToString and DefaultParse mirror each other in the text form,
 * wrapping the base output in braces. Several messages have no fields, and two embed other
 * messages that are packed without their IDs.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	//接收者检查消息
	public class A2M_CheckReceiver : ProtocolToClient
    {
        /// <summary>
        /// Setting ID here lets DefaultPack with packID true tag the buffer correctly;
        /// DefaultUnpack with unpackID true then overwrites ID from the data.
        /// </summary>
        public A2M_CheckReceiver() { ID = ProtocolID.A2M_CheckReceiver; }

        /// <summary>
        /// The only field this message adds; it is packed after whatever the base writes.
        /// </summary>
        public bool bExist;

        /// <summary>
        /// Writes the ID as a U32 only when packID is set; DefaultUnpack must get the same flag or
        /// every field after it shifts by four bytes.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            // Each call creates a new packer, so Data is rebuilt from scratch rather than appended
            // to.
            BinaryPacker packer = new BinaryPacker();
            if(packID)
                packer.PackU32((uint)ID);

            // Field order here is the wire order, base fields first; UnpackMembers must read in
            // exactly this order.
            PackMembers(ref packer);
            // Data holds the whole buffer, with the four-byte ID at the front only when packID was
            // true.
            this.Data = packer.GetBuffer();
        }
        /// <summary>
        /// Writes only the fields, never the ID, so the same body serves both branches of
        /// DefaultPack.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            // Base fields go first; swapping this call with the field write would misalign every
            // reader.
            base.PackMembers(ref packer);
			packer.Pack_boolean(bExist);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            // The unpacker is built over UnpackData, and the reads below consume it in the order
            // PackMembers wrote.
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            // When unpackID is false, ID keeps the value set in the constructor.
            if(unpackID)
                ID = (ProtocolID)Unpacker.GetU32();

            UnpackMembers(ref Unpacker);
            // Records how many bytes were used so a caller can find data that follows this message
            // in the same buffer.
            UnpackedIndex = Unpacker.Index;
        }
        /// <summary>
        /// Reads must match PackMembers one for one: base fields first, then bExist.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
			bExist = Unpacker.Get_boolean();
        }

        /// <summary>
        /// Text form is "{base},field,field,"; every field ends with a comma and the base block is
        /// left out when the base writes nothing.
        /// </summary>
        public override string DefaultToString()
        {
            // The base text is built first so it can be wrapped; an empty base leaves just the
            // field list, e.g. "1," for bExist true.
            string strParse = base.DefaultToString();
            if(strParse != string.Empty)
                strParse = "{" + strParse + "},";

           	// Booleans are written as 1 or 0 so ParseBool can read them back.
           	if (bExist) {strParse += "1,";} else {strParse += "0,";}
            return strParse;
        }

        /// <summary>
        /// Returns false only when a field fails to parse. Because p is passed by reference, the
        /// caller sees whatever the base step and the field helper leave in it.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            // An empty string is taken as success and leaves every field at its current value.
            if(p == string.Empty)
                return true;

            // A leading '{' marks the base block; it is parsed on a copy and p moves past the
            // first "}," only if the base parse succeeds.
            if(p[0] == '{')
            {
                // The copy drops the leading '{' so the base parser sees its own text first.
                string p0 = p.Substring(1);
                // If the base parse fails, p keeps its leading '{' and the field parse below
                // starts at that brace.
                if(base.DefaultParse(ref p0)) //解析基类的信息
                {
                    // Searches for the first "},", so a base block that itself holds "}," would
                    // cut the split short.
                    int Index = p0.IndexOf("},");
                    // With no "}," at all, p is left unchanged; for example "{abc" is handed whole
                    // to the field parser even after a successful base parse.
                    if(Index >= 0)
                        p = p0.Substring(Index+2);
                }
            }
			// Fields are read in the same order DefaultToString writes them; a false return stops
			// parsing and leaves the remaining fields as they were.
			if(!ParseBool(ref p, ref bExist)) return false;
            // Reached only after the single field has parsed.
            return true;
        }
    }
	
	//接收者检查消息(角色名字当接收者)
	public class M2A_CheckReceiverEx : ProtocolBase
    {
        /// <summary>
        /// Unlike the reply classes around it, this request derives from ProtocolBase directly.
        /// </summary>
        public M2A_CheckReceiverEx() { ID = ProtocolID.M2A_CheckReceiverEx; }

        /// <summary>
        /// Receiver given by name; it stays null until assigned, unpacked or parsed.
        /// </summary>
        public string	pTalkToName;
        /// <summary>
        /// Packed as a signed 64-bit value right after the name.
        /// </summary>
        public Int64		lLoginID; 

        /// <summary>
        /// Same packing shape as the other messages; packID alone decides whether the ID prefix is
        /// written.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if(packID)
                packer.PackU32((uint)ID);

            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }
        /// <summary>
        /// The name is written before the login ID, and UnpackMembers reads them in that order.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
        packer.Pack_string(pTalkToName);
	packer.Pack_int64(lLoginID);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if(unpackID)
                ID = (ProtocolID)Unpacker.GetU32();

            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        /// <summary>
        /// Reads the string first; reading the int64 first would take its bytes from the string's
        /// encoding instead.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        pTalkToName = Unpacker.Get_string();
	lLoginID = Unpacker.Get_int64();
        }

        /// <summary>
        /// For an empty base, pTalkToName "abc" and lLoginID 255, the result is "abc,ff,".
        /// </summary>
        public override string DefaultToString()
        {
            string strParse = base.DefaultToString();
            if(strParse != string.Empty)
                strParse = "{" + strParse + "},";

           	// The name goes in as raw text with no escaping, so a comma inside it breaks the field
           	// split when parsed.
           	strParse = strParse + pTalkToName + ",";
	// Logged in hexadecimal; ParseLong has to read it back in that same base.
	strParse = strParse + lLoginID.ToString("x") + ",";
            // A negative lLoginID shows as its 64-bit two's-complement hex in the returned text,
            // so -1 appears as "ffffffffffffffff".
            return strParse;
        }

        /// <summary>
        /// Parses the name, then the login ID; if the name parse fails, lLoginID is not touched.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if(p == string.Empty)
                return true;

            // A base block is recognised only when '{' is the very first character of p.
            if(p[0] == '{')
            {
                string p0 = p.Substring(1);
                if(base.DefaultParse(ref p0)) //解析基类的信息
                {
                    int Index = p0.IndexOf("},");
                    if(Index >= 0)
                        p = p0.Substring(Index+2);
                }
            }
			// The name is read before the login ID, matching DefaultToString.
			if(!ParseString(ref p, ref pTalkToName)) return false;
			if(!ParseLong(ref p, ref lLoginID)) return false;
            return true;
        }
    }
	
	//接收者检查消息
	public class A2M_CheckReceiverEx : ProtocolToClient
    {
        /// <summary>
        /// Same shape as A2M_CheckReceiver but tagged with its own ID, so the two replies are told
        /// apart by ID alone.
        /// </summary>
        public A2M_CheckReceiverEx() { ID = ProtocolID.A2M_CheckReceiverEx; }

        /// <summary>
        /// The single boolean this reply carries, packed after the base fields.
        /// </summary>
        public bool bOnline;

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if(packID)
                packer.PackU32((uint)ID);

            // Base fields, then bOnline, form the body that follows the optional ID.
            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
			packer.Pack_boolean(bOnline);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            // The unpacker is built over UnpackData; its final Index becomes UnpackedIndex.
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if(unpackID)
                ID = (ProtocolID)Unpacker.GetU32();

            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        /// <summary>
        /// Reads exactly one boolean after the base, mirroring PackMembers.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
			bOnline = Unpacker.Get_boolean();
        }

        /// <summary>
        /// Produces just "1," or "0," when the base text is empty.
        /// </summary>
        public override string DefaultToString()
        {
            string strParse = base.DefaultToString();
            if(strParse != string.Empty)
                strParse = "{" + strParse + "},";

           	if (bOnline) {strParse += "1,";} else {strParse += "0,";}
            return strParse;
        }

        /// <summary>
        /// Empty input returns true, and bOnline keeps its prior value.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if(p == string.Empty)
                return true;

            if(p[0] == '{')
            {
                string p0 = p.Substring(1);
                if(base.DefaultParse(ref p0)) //解析基类的信息
                {
                    int Index = p0.IndexOf("},");
                    if(Index >= 0)
                        p = p0.Substring(Index+2);
                }
            }
			// A failure here is the only way this method returns false.
			if(!ParseBool(ref p, ref bOnline)) return false;
            return true;
        }
    }
	
	//断开指定玩家的链接
	public class A2M_DisconnectClient : ProtocolToClient
    {
        /// <summary>
        /// The ID set here is what DefaultPack writes when packID is true.
        /// </summary>
        public A2M_DisconnectClient() { ID = ProtocolID.A2M_DisconnectClient; }

        /// <summary>
        /// Unsigned 64-bit endpoint value, packed as uint64 and shown as hex in the text form.
        /// </summary>
        public UInt64 EndPointID;

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if(packID)
                packer.PackU32((uint)ID);

            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
			// The only field after the base, written as eight bytes of uint64.
			packer.Pack_uint64(EndPointID);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if(unpackID)
                ID = (ProtocolID)Unpacker.GetU32();

            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
			// Must be read as uint64 to match Pack_uint64; any other width would shift
			// UnpackedIndex.
			EndPointID = Unpacker.Get_uint64();
        }

        /// <summary>
        /// Example: EndPointID 4096 with an empty base gives "1000,".
        /// </summary>
        public override string DefaultToString()
        {
            string strParse = base.DefaultToString();
            if(strParse != string.Empty)
                strParse = "{" + strParse + "},";

           	// Endpoint ID is written in hexadecimal, e.g. 255 becomes "ff,".
           	strParse = strParse + EndPointID.ToString("x") + ",";
            return strParse;
        }

        /// <summary>
        /// Same base-block handling as the other messages, then one unsigned 64-bit field.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if(p == string.Empty)
                return true;

            if(p[0] == '{')
            {
                string p0 = p.Substring(1);
                if(base.DefaultParse(ref p0)) //解析基类的信息
                {
                    int Index = p0.IndexOf("},");
                    if(Index >= 0)
                        p = p0.Substring(Index+2);
                }
            }
			// Read as unsigned to match the field; the largest value appears in the text as
			// "ffffffffffffffff".
			if(!ParseULong(ref p, ref EndPointID)) return false;
            return true;
        }
    }
	
	//C&S->C:系统消息
	public class A2M_Note : ProtocolToClient
    {
        /// <summary>
        /// Tags the message so an ID-prefixed buffer can be dispatched to this class.
        /// </summary>
        public A2M_Note() { ID = ProtocolID.A2M_Note; }

        /// <summary>
        /// Numeric note identifier, packed as a 32-bit unsigned value before Params.
        /// </summary>
        public uint uNoteID;
        /// <summary>
        /// Parameter strings for the note; the array is packed and parsed as a unit after uNoteID.
        /// </summary>
        public string[] Params;

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if(packID)
                packer.PackU32((uint)ID);

            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }
        /// <summary>
        /// Writes uNoteID, then the whole array, after the base fields.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
			packer.Pack_uint32(uNoteID);
			// The parameter array is packed after the note ID and has to be read back with
			// GetArray_string in the same position.
			packer.PackArray(Params);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if(unpackID)
                ID = (ProtocolID)Unpacker.GetU32();

            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        /// <summary>
        /// uNoteID must be read before the array, matching the write order.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
			uNoteID = Unpacker.Get_uint32();
			Params = Unpacker.GetArray_string();
        }

        /// <summary>
        /// Example: uNoteID 26 with an empty base starts the text with "1a,", followed by the array
        /// text and a comma.
        /// </summary>
        public override string DefaultToString()
        {
            string strParse = base.DefaultToString();
            if(strParse != string.Empty)
                strParse = "{" + strParse + "},";

           	strParse = strParse + uNoteID.ToString("x") + ",";
			// ArrayToString and ParseArray have to agree on the format of the array text.
			strParse = strParse + ArrayToString(Params) + ",";
            return strParse;
        }

        /// <summary>
        /// Parses the ID, then the array; either failure returns false.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if(p == string.Empty)
                return true;

            if(p[0] == '{')
            {
                string p0 = p.Substring(1);
                if(base.DefaultParse(ref p0)) //解析基类的信息
                {
                    int Index = p0.IndexOf("},");
                    if(Index >= 0)
                        p = p0.Substring(Index+2);
                }
            }
			// If the ID fails to parse, the method returns before Params is reached, so Params
			// keeps its old value.
			if(!ParseUInt(ref p, ref uNoteID)) return false;
			// Because Params is an out argument, ParseArray must assign it even when it returns
			// false.
			if(!ParseArray(ref p, out Params)) return false;
            return true;
        }
    }
	
	//通知服务器重新加载政府职位数据
	public class A2M_ReloadGovernment : ProtocolBase
    {
        /// <summary>
        /// Carries no fields of its own; with packID false the buffer holds only what the base
        /// writes.
        /// </summary>
        public A2M_ReloadGovernment() { ID = ProtocolID.A2M_ReloadGovernment; }


        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if(packID)
                packer.PackU32((uint)ID);

            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            // Nothing follows the base fields, so the binary form is just the optional ID and the
            // base data.
            base.PackMembers(ref packer);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if(unpackID)
                ID = (ProtocolID)Unpacker.GetU32();

            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        }

        public override string DefaultToString()
        {
            // With an empty base text this returns an empty string.
            string strParse = base.DefaultToString();
            if(strParse != string.Empty)
                strParse = "{" + strParse + "},";

            return strParse;
        }

        /// <summary>
        /// Every path returns true, since there are no fields that could fail to parse.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if(p == string.Empty)
                return true;

            if(p[0] == '{')
            {
                string p0 = p.Substring(1);
                if(base.DefaultParse(ref p0)) //解析基类的信息
                {
                    int Index = p0.IndexOf("},");
                    if(Index >= 0)
                        p = p0.Substring(Index+2);
                }
            }
            return true;
        }
    }
	
	//通知服务器重新加载活动数据
	public class A2M_ReloadActivity : ProtocolBase
    {
        /// <summary>
        /// Same layout as A2M_ReloadGovernment; only the ID differs, so receivers must dispatch on
        /// ID.
        /// </summary>
        public A2M_ReloadActivity() { ID = ProtocolID.A2M_ReloadActivity; }


        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if(packID)
                packer.PackU32((uint)ID);

            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            // No fields follow the base, so PackMembers adds nothing of its own.
            base.PackMembers(ref packer);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if(unpackID)
                ID = (ProtocolID)Unpacker.GetU32();

            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        }

        public override string DefaultToString()
        {
            // The output is the braced base block or an empty string, nothing more.
            string strParse = base.DefaultToString();
            if(strParse != string.Empty)
                strParse = "{" + strParse + "},";

            return strParse;
        }

        /// <summary>
        /// A failed base parse is not reported: the method still returns true, and p is left
        /// unchanged.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if(p == string.Empty)
                return true;

            if(p[0] == '{')
            {
                string p0 = p.Substring(1);
                if(base.DefaultParse(ref p0)) //解析基类的信息
                {
                    int Index = p0.IndexOf("},");
                    if(Index >= 0)
                        p = p0.Substring(Index+2);
                }
            }
            return true;
        }
    }

	
	//通知服务器重新加载单笔充值活动数据
	public class A2M_ReloadSoloActivity : ProtocolBase
    {
        /// <summary>
        /// Unlike the other reload messages this one carries an ID string, defaulting to empty
        /// rather than null.
        /// </summary>
        public A2M_ReloadSoloActivity() { ID = ProtocolID.A2M_ReloadSoloActivity; }

        /// <summary>
        /// Packed as a string after the base fields and written raw in the text form, so a comma
        /// inside it splits into an extra field when parsed.
        /// </summary>
        public string inviteID = string.Empty;

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if(packID)
                packer.PackU32((uint)ID);

            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
        	// The only field this message adds to the binary body.
        	packer.Pack_string(inviteID);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if(unpackID)
                ID = (ProtocolID)Unpacker.GetU32();

            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        	// Replaces the empty-string default with the unpacked value.
        	inviteID = Unpacker.Get_string();
        }

        public override string DefaultToString()
        {
            string strParse = base.DefaultToString();
            if(strParse != string.Empty)
                strParse = "{" + strParse + "},";

           	// With an empty base and an empty inviteID, the text is a lone ",".
           	strParse = strParse + inviteID + ",";
            return strParse;
        }

        public override bool DefaultParse(ref string p)
        {
            // An empty input returns true and keeps inviteID as it was.
            if(p == string.Empty)
                return true;

            if(p[0] == '{')
            {
                string p0 = p.Substring(1);
                if(base.DefaultParse(ref p0)) //解析基类的信息
                {
                    int Index = p0.IndexOf("},");
                    if(Index >= 0)
                        p = p0.Substring(Index+2);
                }
            }
			// The only field, so its parse result decides the return value.
			if(!ParseString(ref p, ref inviteID)) return false;
            return true;
        }
    }

	
	//通知服务器重新加载setting表
	public class A2M_ReloadSetting : ProtocolBase
    {
        /// <summary>
        /// Another field-less reload message, distinguished from the others only by this ID.
        /// </summary>
        public A2M_ReloadSetting() { ID = ProtocolID.A2M_ReloadSetting; }


        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if(packID)
                packer.PackU32((uint)ID);

            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            // Only base fields are written.
            base.PackMembers(ref packer);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if(unpackID)
                ID = (ProtocolID)Unpacker.GetU32();

            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        }

        public override string DefaultToString()
        {
            string strParse = base.DefaultToString();
            if(strParse != string.Empty)
                strParse = "{" + strParse + "},";

            // Returns the braced base text, or an empty string when the base writes nothing.
            return strParse;
        }

        public override bool DefaultParse(ref string p)
        {
            if(p == string.Empty)
                return true;

            if(p[0] == '{')
            {
                string p0 = p.Substring(1);
                if(base.DefaultParse(ref p0)) //解析基类的信息
                {
                    int Index = p0.IndexOf("},");
                    if(Index >= 0)
                        p = p0.Substring(Index+2);
                }
            }
            // Always true; there is no field to fail.
            return true;
        }
    }

	
	//通知服务器重新加载摇奖数据
	public class A2M_ReloadDraw : ProtocolBase
    {
        /// <summary>
        /// Field-less like the other reload messages; the receiver acts on the ID alone.
        /// </summary>
        public A2M_ReloadDraw() { ID = ProtocolID.A2M_ReloadDraw; }


        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if(packID)
                packer.PackU32((uint)ID);

            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            // Only base fields are written.
            base.PackMembers(ref packer);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if(unpackID)
                ID = (ProtocolID)Unpacker.GetU32();

            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        }

        public override string DefaultToString()
        {
            string strParse = base.DefaultToString();
            if(strParse != string.Empty)
                strParse = "{" + strParse + "},";

            return strParse;
        }

        public override bool DefaultParse(ref string p)
        {
            if(p == string.Empty)
                return true;

            if(p[0] == '{')
            {
                string p0 = p.Substring(1);
                if(base.DefaultParse(ref p0)) //解析基类的信息
                {
                    int Index = p0.IndexOf("},");
                    if(Index >= 0)
                        p = p0.Substring(Index+2);
                }
            }
            // Always true once the optional base block has been handled.
            return true;
        }
    }

	//服务器通知玩家开关状态改变
	public class A2M_ServerSwitchChange : ProtocolBase
    {
      /// <summary>
      /// Defaults to open when the field is never unpacked or parsed.
      /// </summary>
      public bool   IsOpen = true;
        /// <summary>
        /// The field initializer for IsOpen runs before this constructor body, so a new instance is
        /// open and already tagged with its ID.
        /// </summary>
        public A2M_ServerSwitchChange() { ID = ProtocolID.A2M_ServerSwitchChange; }


        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if(packID)
                packer.PackU32((uint)ID);

            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
        // Written as one boolean after the base fields; UnpackMembers overwrites the true default.
        packer.Pack_boolean(IsOpen);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if(unpackID)
                ID = (ProtocolID)Unpacker.GetU32();

            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        // Reads the flag back in the same position it was packed.
        IsOpen = Unpacker.Get_boolean();
        }

        public override string DefaultToString()
        {
            string strParse = base.DefaultToString();
            if(strParse != string.Empty)
                strParse = "{" + strParse + "},";

           	// Since IsOpen starts true, a fresh instance with an empty base prints "1,".
           	if (IsOpen) {strParse += "1,";} else {strParse += "0,";}
            return strParse;
        }

        public override bool DefaultParse(ref string p)
        {
            if(p == string.Empty)
                return true;

            if(p[0] == '{')
            {
                string p0 = p.Substring(1);
                if(base.DefaultParse(ref p0)) //解析基类的信息
                {
                    int Index = p0.IndexOf("},");
                    if(Index >= 0)
                        p = p0.Substring(Index+2);
                }
            }
			// The only field, so a failure here is the only false return.
			if(!ParseBool(ref p, ref IsOpen)) return false;
            return true;
        }
    }

	/// <summary>
	/// Request with no fields; the message ID alone carries the meaning.
	/// </summary>
	public class C2M_PointBet : ProtocolBase
    {
        /// <summary>
        /// The ID alone is what DefaultPack writes when packID is true and the base writes nothing.
        /// </summary>
        public C2M_PointBet() { ID = ProtocolID.C2M_PointBet; }


        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if(packID)
                packer.PackU32((uint)ID);

            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            // Only base fields are written.
            base.PackMembers(ref packer);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if(unpackID)
                ID = (ProtocolID)Unpacker.GetU32();

            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        }

        public override string DefaultToString()
        {
            string strParse = base.DefaultToString();
            if(strParse != string.Empty)
                strParse = "{" + strParse + "},";

            // Returns the braced base text, or an empty string.
            return strParse;
        }

        public override bool DefaultParse(ref string p)
        {
            if(p == string.Empty)
                return true;

            if(p[0] == '{')
            {
                string p0 = p.Substring(1);
                if(base.DefaultParse(ref p0)) //解析基类的信息
                {
                    int Index = p0.IndexOf("},");
                    if(Index >= 0)
                        p = p0.Substring(Index+2);
                }
            }
            // Always true; there is nothing beyond the base block to parse.
            return true;
        }
    }

	/// <summary>
	/// Result message carrying an error code, a signed award amount and an embedded
	/// M2C_UpdatePoint; the binary and text forms both use that order.
	/// </summary>
	public class M2C_PointBetResult : ProtocolBase
    {
        /// <summary>
        /// Values for cError; 0 means no error.
        /// </summary>
        public const byte ERROR_NON = 0;
        /// <summary>
        /// Nonzero codes that cError can hold as a single byte.
        /// </summary>
        public const byte ERROR_TIMEOUT = 1;
        public const byte ERROR_OVER_TIMES = 2;
        public const byte ERROR_POINT_NOT_ENOUGH = 3;

        public M2C_PointBetResult() { ID = ProtocolID.M2C_PointBetResult; }

        /// <summary>
        /// Packed as one byte, so only codes from 0 to 255 can be carried.
        /// </summary>
        public byte cError;
        /// <summary>
        /// Signed 64-bit award; a negative value prints as two's-complement hex.
        /// </summary>
        public Int64 lAwardPoint;
        /// <summary>
        /// Never created by the constructor; DefaultToString throws on null until this is unpacked,
        /// parsed or assigned.
        /// </summary>
        public M2C_UpdatePoint points;

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if(packID)
                packer.PackU32((uint)ID);

            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
			// Order is byte, int64, then the nested message; UnpackMembers follows it exactly.
			packer.Pack_byte(cError);
			packer.Pack_int64(lAwardPoint);
			// Nested message packed without its own ID, so the reader has to already know its
			// type, as GetProtocolBase<M2C_UpdatePoint>(false) does.
			packer.PackProtocolBase(points, false);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if(unpackID)
                ID = (ProtocolID)Unpacker.GetU32();

            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
			cError = Unpacker.Get_byte();
			lAwardPoint = Unpacker.Get_int64();
			// The false here matches the false given to PackProtocolBase, so no ID is expected
			// before the nested fields.
			points = Unpacker.GetProtocolBase<M2C_UpdatePoint>(false);
        }

        /// <summary>
        /// Example with an empty base: cError 0 and lAwardPoint 16 start the text as "0,10,".
        /// </summary>
        public override string DefaultToString()
        {
            string strParse = base.DefaultToString();
            if(strParse != string.Empty)
                strParse = "{" + strParse + "},";

           	// The byte error code is written in hexadecimal, e.g. 3 becomes "3,".
           	strParse = strParse + cError.ToString("x") + ",";
			strParse = strParse + lAwardPoint.ToString("x") + ",";
			// Nested messages are wrapped in braces so ParseProtocol can find where they end.
			strParse = strParse + "{" + points + "},";
            return strParse;
        }

        public override bool DefaultParse(ref string p)
        {
            if(p == string.Empty)
                return true;

            if(p[0] == '{')
            {
                string p0 = p.Substring(1);
                if(base.DefaultParse(ref p0)) //解析基类的信息
                {
                    int Index = p0.IndexOf("},");
                    if(Index >= 0)
                        p = p0.Substring(Index+2);
                }
            }
			// Parsed in written order: byte, long, then the braced nested message.
			if(!ParseByte(ref p, ref cError)) return false;
			if(!ParseLong(ref p, ref lAwardPoint)) return false;
			// Being an out argument, points is replaced by whatever ParseProtocol produces,
			// discarding any earlier instance.
			if(!ParseProtocol<M2C_UpdatePoint>(ref p, out points)) return false;
            return true;
        }
    }

	public class C2M_Banner : ProtocolBase
    {
        /// <summary>
        /// Field-less request; the ID carries its whole meaning.
        /// </summary>
        public C2M_Banner() { ID = ProtocolID.C2M_Banner; }


        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if(packID)
                packer.PackU32((uint)ID);

            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            // Only base fields are written.
            base.PackMembers(ref packer);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if(unpackID)
                ID = (ProtocolID)Unpacker.GetU32();

            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        }

        public override string DefaultToString()
        {
            string strParse = base.DefaultToString();
            if(strParse != string.Empty)
                strParse = "{" + strParse + "},";

            // Returns the braced base text, or an empty string.
            return strParse;
        }

        public override bool DefaultParse(ref string p)
        {
            if(p == string.Empty)
                return true;

            if(p[0] == '{')
            {
                string p0 = p.Substring(1);
                if(base.DefaultParse(ref p0)) //解析基类的信息
                {
                    int Index = p0.IndexOf("},");
                    if(Index >= 0)
                        p = p0.Substring(Index+2);
                }
            }
            // Always true; no fields follow the base block.
            return true;
        }
    }

	public class C2M_BuyVIP : ProtocolBase
    {
        /// <summary>
        /// Field-less request, identified only by its ID.
        /// </summary>
        public C2M_BuyVIP() { ID = ProtocolID.C2M_BuyVIP; }


        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if(packID)
                packer.PackU32((uint)ID);

            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            // Only base fields are written.
            base.PackMembers(ref packer);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if(unpackID)
                ID = (ProtocolID)Unpacker.GetU32();

            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        }

        public override string DefaultToString()
        {
            string strParse = base.DefaultToString();
            if(strParse != string.Empty)
                strParse = "{" + strParse + "},";

            // Returns the braced base text, or an empty string.
            return strParse;
        }

        public override bool DefaultParse(ref string p)
        {
            if(p == string.Empty)
                return true;

            if(p[0] == '{')
            {
                string p0 = p.Substring(1);
                if(base.DefaultParse(ref p0)) //解析基类的信息
                {
                    int Index = p0.IndexOf("},");
                    if(Index >= 0)
                        p = p0.Substring(Index+2);
                }
            }
            // Always true; no fields follow the base block.
            return true;
        }
    }

	public class M2C_BuyVIP : ProtocolBase
    {
        /// <summary>
        /// Tags the reply; the two nested messages are packed without their own IDs.
        /// </summary>
        public M2C_BuyVIP() { ID = ProtocolID.M2C_BuyVIP; }

        /// <summary>
        /// Created up front so packing and ToString work before any unpack, unlike points in
        /// M2C_PointBetResult.
        /// </summary>
        public DB_AWARD_RECORD @record = new DB_AWARD_RECORD();
        /// <summary>
        /// Point update embedded after the record, starting as a new instance so packing has an
        /// object to write.
        /// </summary>
        public M2C_UpdatePoint point = new M2C_UpdatePoint();

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if(packID)
                packer.PackU32((uint)ID);

            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            // Base fields come first, then the two nested bodies.
            base.PackMembers(ref packer);
			// Record comes before point in the binary and in the text form; the readers follow
			// this order.
			packer.PackProtocolBase(@record, false);
			packer.PackProtocolBase(point, false);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if(unpackID)
                ID = (ProtocolID)Unpacker.GetU32();

            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
			// Unpacking replaces the instance created by the field initializer with the one
			// returned by GetProtocolBase.
			@record = Unpacker.GetProtocolBase<DB_AWARD_RECORD>(false);
			// Read second, matching the order in PackMembers.
			point = Unpacker.GetProtocolBase<M2C_UpdatePoint>(false);
        }

        public override string DefaultToString()
        {
            string strParse = base.DefaultToString();
            if(strParse != string.Empty)
                strParse = "{" + strParse + "},";

           	// ToString is called explicitly here, so a null @record would throw
           	// NullReferenceException rather than print empty braces.
           	strParse = strParse + "{" + @record.ToString() + "},";
			strParse = strParse + "{" + point.ToString() + "},";
            return strParse;
        }

        public override bool DefaultParse(ref string p)
        {
            if(p == string.Empty)
                return true;

            if(p[0] == '{')
            {
                string p0 = p.Substring(1);
                if(base.DefaultParse(ref p0)) //解析基类的信息
                {
                    int Index = p0.IndexOf("},");
                    if(Index >= 0)
                        p = p0.Substring(Index+2);
                }
            }
			// Both nested messages are parsed through out arguments, replacing the preset
			// instances; the record must come first.
			if(!ParseProtocol<DB_AWARD_RECORD>(ref p, out @record)) return false;
			if(!ParseProtocol<M2C_UpdatePoint>(ref p, out point)) return false;
            return true;
        }
    }
}
