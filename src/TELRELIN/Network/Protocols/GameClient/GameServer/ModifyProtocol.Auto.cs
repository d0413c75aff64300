/*
 * Defines four messages, each built the same way: the constructor fixes ID, DefaultPack writes an
 * optional 32-bit ID and then calls PackMembers, and DefaultUnpack reads the optional ID and then
 * calls UnpackMembers. PackMembers and UnpackMembers each handle the base fields first and then
 * the class's own fields in one fixed order. The packed bytes end up in the inherited Data
 * property, and the unpack side stores its final read position in UnpackedIndex. DefaultToString
 * and DefaultParse give a comma-terminated text form in which the base fields can appear first
 * inside braces.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using UnityEngine;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// Character-creation request. The wire order is pName, cType, cServant, pAccount, then
    /// uVersion, and UnpackMembers and DefaultParse must keep that same order.
    /// </summary>
    public class C2A_CreateCharacter : ProtocolBase
    {
        // 客户端告诉平台服务器玩家选择的主将类型
        [SerializeField]
        public string pName = string.Empty;
    // 角色类型 
        [SerializeField]
        public byte cType = 0;
    // 角色类型 
        [SerializeField]
        public byte cServant = 0;
    // 角色类型 
public const uint SERVANT_HERO1 = 1018;
    // 角色类型 
public const uint SERVANT_HERO2 = 1019;
    // 帐号名
        [SerializeField]
        public string pAccount = string.Empty;
    // 协议版本号，该值目前为1
        [SerializeField]
        public uint uVersion = 0;
        
        /// <summary>
        /// The ID set here is what DefaultPack writes when packID is true; DefaultUnpack with
        /// unpackID true overwrites it with whatever the stream holds.
        /// </summary>
        public C2A_CreateCharacter() {
            ID = ProtocolID.C2A_CreateCharacter;
        }
        
        public override void DefaultPack( bool packID )
        {
            // A new packer is made on every call, so Data holds only the current field values and
            // a second call replaces it rather than appending.
            BinaryPacker packer = new BinaryPacker();
            if( packID )
                packer.PackU32( (uint)ID );

            // PackMembers is virtual, so a subclass that overrides it changes what DefaultPack
            // emits without touching this method.
            this.PackMembers(ref packer);

            Data = packer.GetBuffer();
        }
        
        /// <summary>
        /// Each string goes through Pack_string and each byte through Pack_byte. Reordering them
        /// changes the wire format for the peer as well.
        /// </summary>
        public override void PackMembers( ref BinaryPacker packer )
        {
            // Base fields go out before pName, and UnpackMembers calls the base first as well, so
            // every later field stays at the same offset on both sides.
            base.PackMembers( ref packer );
            packer.Pack_string( pName );
            packer.Pack_byte( cType );
            packer.Pack_byte( cServant );
            packer.Pack_string( pAccount );
            packer.Pack_uint32( uVersion );
        }
        
        public override void DefaultUnpack( byte[] UnpackData, bool unpackID )
        {
            BinaryUnpacker unpacker = new BinaryUnpacker( UnpackData );
            // This flag must match the packID used when packing; otherwise the first four bytes
            // are read as the ID when they are really field data, or the other way round.
            if( unpackID )
                ID = (ProtocolID)unpacker.GetU32();

            this.UnpackMembers(ref unpacker);

            // This is read after every field, so it counts the ID prefix too when one was read.
            this.UnpackedIndex = unpacker.Index;
        }
        
        public override void UnpackMembers( ref BinaryUnpacker Unpacker )
        {
            // The reads follow PackMembers exactly; reading pAccount before the two bytes, for
            // example, would misalign every field after it.
            base.UnpackMembers( ref Unpacker );
            pName = Unpacker.Get_string();
            cType = Unpacker.Get_byte();
            cServant = Unpacker.Get_byte();
            pAccount = Unpacker.Get_string();
            // uVersion is read as an unsigned 32-bit value, matching Pack_uint32 on the write
            // side.
            uVersion = Unpacker.Get_uint32();
        }
        
        public override string DefaultToString()
        {
            string Out = base.DefaultToString();
            
            // With an empty base string no braces are added, so the text starts directly with
            // pName; for example, pName "hero", cType 10, cServant 1, pAccount "acct" and uVersion
            // 16 print "hero,a,1,acct,10,".
            if (Out != string.Empty)
                Out = "{" + Out + "},";
            // Strings are written raw, with no escaping, so a name that contains a comma or "},"
            // will not parse back into the same fields.
            Out += pName + ",";
            // The byte fields are printed in hex; for example a value of 10 prints as "a,".
            Out += cType.ToString("x" )+ ",";
            Out += cServant.ToString("x" )+ ",";
            Out += pAccount + ",";
            // uVersion is also printed in hex, so a value of 16 appears as "10".
            Out += uVersion.ToString("x" )+ ",";
            
            return Out;
        }
        
        /// <summary>
        /// Parses in write order and stops at the first field that fails. An empty string succeeds
        /// and leaves the defaults in place.
        /// </summary>
        public override bool DefaultParse( ref string p )
        {
            if ( p == string.Empty )
                return true;
            if ( p[0] == '{' )
            {
                // The base parses a copy that starts after the brace. p only moves past the first
                // "}," that remains in p0 after the base has consumed its part, and only when the
                // base parse succeeds.
                string p0 = p.Substring(1);
                if ( base.DefaultParse(ref p0) )
                {
                    int index = p0.IndexOf("},");
                    if ( index >= 0 )
                        p = p0.Substring(index+2);
                }
            }
            // Whether the text round-trips depends on these parsers reading the forms
            // DefaultToString writes: raw strings and hex numbers.
            if(!ParseString(ref p, ref pName))
                return false;
            // If this fails, pName keeps its newly parsed value, so a false result can leave the
            // object partly updated.
            if(!ParseByte(ref p, ref cType))
                return false;
            if(!ParseByte(ref p, ref cServant))
                return false;
            if(!ParseString(ref p, ref pAccount))
                return false;
            if(!ParseUInt(ref p, ref uVersion))
                return false;
            
            // Any text after the fifth field is left in p for the caller.
            return true;
        }
    }
}

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// Creation reply. It carries only the account name the client sent.
    /// </summary>
    public class A2C_CreateCharacter : ProtocolBase
    {
        // 玩家账号名,由客户端传上来的
        [SerializeField]
        public string pAccount = string.Empty;
        
        /// <summary>
        /// This message is only one string long, so its packed body is the optional ID, the base
        /// fields and pAccount.
        /// </summary>
        public A2C_CreateCharacter() {
            ID = ProtocolID.A2C_CreateCharacter;
        }
        
        public override void DefaultPack( bool packID )
        {
            BinaryPacker packer = new BinaryPacker();
            if( packID )
                packer.PackU32( (uint)ID );

            this.PackMembers(ref packer);

            Data = packer.GetBuffer();
        }
        
        public override void PackMembers( ref BinaryPacker packer )
        {
            base.PackMembers( ref packer );
            // pAccount is the only field after the base, so it is also the last item in the
            // buffer.
            packer.Pack_string( pAccount );
        }
        
        public override void DefaultUnpack( byte[] UnpackData, bool unpackID )
        {
            BinaryUnpacker unpacker = new BinaryUnpacker( UnpackData );
            if( unpackID )
                ID = (ProtocolID)unpacker.GetU32();

            this.UnpackMembers(ref unpacker);

            this.UnpackedIndex = unpacker.Index;
        }
        
        public override void UnpackMembers( ref BinaryUnpacker Unpacker )
        {
            base.UnpackMembers( ref Unpacker );
            // This read must stay in step with the single Pack_string in PackMembers.
            pAccount = Unpacker.Get_string();
        }
        
        public override string DefaultToString()
        {
            string Out = base.DefaultToString();
            
            if (Out != string.Empty)
                Out = "{" + Out + "},";
            // The account is written without escaping, so a comma inside it would break
            // DefaultParse.
            Out += pAccount + ",";
            
            return Out;
        }
        
        public override bool DefaultParse( ref string p )
        {
            if ( p == string.Empty )
                return true;
            if ( p[0] == '{' )
            {
                string p0 = p.Substring(1);
                if ( base.DefaultParse(ref p0) )
                {
                    int index = p0.IndexOf("},");
                    if ( index >= 0 )
                        p = p0.Substring(index+2);
                }
            }
            // An empty input string returns true before this point, so pAccount keeps its default
            // empty value in that case.
            if(!ParseString(ref p, ref pAccount))
                return false;
            
            return true;
        }
    }
}

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// Name check request. It carries only the name being tested.
    /// </summary>
    public class C2A_NameRepeat : ProtocolBase
    {
        // 玩家试图取的名字
        [SerializeField]
        public string pName = string.Empty;
        
        /// <summary>
        /// The ID set here is all that tells this request apart on the wire from
        /// A2C_CreateCharacter, which has the same single-string body.
        /// </summary>
        public C2A_NameRepeat() {
            ID = ProtocolID.C2A_NameRepeat;
        }
        
        public override void DefaultPack( bool packID )
        {
            BinaryPacker packer = new BinaryPacker();
            if( packID )
                packer.PackU32( (uint)ID );

            this.PackMembers(ref packer);

            Data = packer.GetBuffer();
        }
        
        public override void PackMembers( ref BinaryPacker packer )
        {
            base.PackMembers( ref packer );
            // pName is written with the same string encoding that Get_string reads back in
            // UnpackMembers.
            packer.Pack_string( pName );
        }
        
        public override void DefaultUnpack( byte[] UnpackData, bool unpackID )
        {
            BinaryUnpacker unpacker = new BinaryUnpacker( UnpackData );
            if( unpackID )
                ID = (ProtocolID)unpacker.GetU32();

            this.UnpackMembers(ref unpacker);

            this.UnpackedIndex = unpacker.Index;
        }
        
        public override void UnpackMembers( ref BinaryUnpacker Unpacker )
        {
            base.UnpackMembers( ref Unpacker );
            // This reads exactly one string after the base fields, mirroring PackMembers.
            pName = Unpacker.Get_string();
        }
        
        public override string DefaultToString()
        {
            string Out = base.DefaultToString();
            
            if (Out != string.Empty)
                Out = "{" + Out + "},";
            // The name is written raw; a comma inside it would split the field when parsed back.
            Out += pName + ",";
            
            return Out;
        }
        
        public override bool DefaultParse( ref string p )
        {
            if ( p == string.Empty )
                return true;
            if ( p[0] == '{' )
            {
                string p0 = p.Substring(1);
                if ( base.DefaultParse(ref p0) )
                {
                    int index = p0.IndexOf("},");
                    if ( index >= 0 )
                        p = p0.Substring(index+2);
                }
            }
            // The name is parsed as raw text up to its terminator, which is why a comma inside the
            // name would not survive the round trip.
            if(!ParseString(ref p, ref pName))
                return false;
            
            return true;
        }
    }
}

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// Name check reply. bIsRepeat is a single boolean on the wire.
    /// </summary>
    public class A2C_NameRepeat : ProtocolBase
    {
        // 名字限制检查结果
        [SerializeField]
        public bool bIsRepeat = false;
        
        public A2C_NameRepeat() {
            // The constructor default leaves bIsRepeat false until a received message or
            // DefaultParse sets it.
            ID = ProtocolID.A2C_NameRepeat;
        }
        
        public override void DefaultPack( bool packID )
        {
            BinaryPacker packer = new BinaryPacker();
            if( packID )
                packer.PackU32( (uint)ID );

            this.PackMembers(ref packer);

            Data = packer.GetBuffer();
        }
        
        public override void PackMembers( ref BinaryPacker packer )
        {
            base.PackMembers( ref packer );
            // The flag is the only field after the base, written with Pack_boolean and read back
            // with Get_boolean.
            packer.Pack_boolean( bIsRepeat );
        }
        
        public override void DefaultUnpack( byte[] UnpackData, bool unpackID )
        {
            BinaryUnpacker unpacker = new BinaryUnpacker( UnpackData );
            if( unpackID )
                ID = (ProtocolID)unpacker.GetU32();

            this.UnpackMembers(ref unpacker);

            this.UnpackedIndex = unpacker.Index;
        }
        
        public override void UnpackMembers( ref BinaryUnpacker Unpacker )
        {
            base.UnpackMembers( ref Unpacker );
            // Reading a boolean here assumes the peer wrote one with Pack_boolean at this
            // position; any other layout shifts the result.
            bIsRepeat = Unpacker.Get_boolean();
        }
        
        public override string DefaultToString()
        {
            string Out = base.DefaultToString();
            
            if (Out != string.Empty)
                Out = "{" + Out + "},";
            // The boolean is printed as "1," or "0,", which is the form ParseBool is expected to
            // read back.
            Out += bIsRepeat?"1,":"0,";
            
            return Out;
        }
        
        public override bool DefaultParse( ref string p )
        {
            if ( p == string.Empty )
                return true;
            if ( p[0] == '{' )
            {
                string p0 = p.Substring(1);
                if ( base.DefaultParse(ref p0) )
                {
                    int index = p0.IndexOf("},");
                    if ( index >= 0 )
                        p = p0.Substring(index+2);
                }
            }
            // On failure bIsRepeat may keep its earlier value, so callers should check the return
            // value before trusting it.
            if(!ParseBool(ref p, ref bIsRepeat))
                return false;
            
            return true;
        }
    }
}
