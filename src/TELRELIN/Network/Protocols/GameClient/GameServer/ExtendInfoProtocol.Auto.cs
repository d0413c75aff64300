/*
 * Defines expand messages: two requests with no fields of their own (item and friend) and three
 * replies (fence, item and friend). Each reply carries a nested M2C_UpdatePoint followed by a
 * 32-bit limit. Every class sets its ProtocolID in the constructor and has four paths. DefaultPack
 * and PackMembers build a byte buffer into Data, and DefaultUnpack and UnpackMembers read one
 * back. DefaultToString writes a comma-separated text form, and DefaultParse consumes that text.
 * Within each class the member order must be the same in PackMembers and UnpackMembers, and the
 * same in DefaultToString and DefaultParse.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using UnityEngine;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// Reply with the fence expand result. The nested point comes first and limit second in every
    /// path below, and both sides of the wire must agree on that order.
    /// </summary>
    public class M2C_FenceExpand : ProtocolBase
    {
        // GS扩充围栏信息
        // 扩充底层描述数据
        [SerializeField]
        public M2C_UpdatePoint point = null;
        // 已扩充格数
        [SerializeField]
        public int limit = 0;
        
        /// <summary>
        /// The ID set here is what DefaultPack writes when packID is true. DefaultUnpack replaces
        /// it from the data when unpackID is true.
        /// </summary>
        public M2C_FenceExpand() {
            ID = ProtocolID.M2C_FenceExpand;
        }
        
        /// <summary>
        /// Builds the wire form in a fresh packer and stores the result in Data. When packID is
        /// true, the ID goes first as an unsigned 32-bit value. The reading side must pass the same
        /// flag as unpackID, or every later field is read from the wrong offset.
        /// </summary>
        public override void DefaultPack( bool packID )
        {
            BinaryPacker packer = new BinaryPacker();
            if( packID )
                packer.PackU32( (uint)ID );

            // Field writing lives in PackMembers, so this method only adds the optional ID header
            // and keeps the finished buffer.
            this.PackMembers(ref packer);

            Data = packer.GetBuffer();
        }
        
        public override void PackMembers( ref BinaryPacker packer )
        {
            // Base members are written before this class's own, and UnpackMembers reads the base
            // first as well. Swapping either order misaligns every field that follows.
            base.PackMembers( ref packer );
            // The nested point is packed with the flag false, and UnpackMembers passes false to
            // GetProtocolBase; both sides must use the same setting.
            packer.PackProtocolBase(point,false);
            // limit is written as a signed 32-bit value directly after point, which is where
            // Get_int32 expects it.
            packer.Pack_int32( limit );
        }
        
        public override void DefaultUnpack( byte[] UnpackData, bool unpackID )
        {
            BinaryUnpacker unpacker = new BinaryUnpacker( UnpackData );
            // The first 32-bit value is taken as the ID only when unpackID is true; otherwise the
            // data must start directly with the members.
            if( unpackID )
                ID = (ProtocolID)unpacker.GetU32();

            this.UnpackMembers(ref unpacker);

            // Unpacker.Index after reading is kept in UnpackedIndex, which shows how far into
            // UnpackData this message reached.
            this.UnpackedIndex = unpacker.Index;
        }
        
        public override void UnpackMembers( ref BinaryUnpacker Unpacker )
        {
            base.UnpackMembers( ref Unpacker );
            // point is replaced by whatever GetProtocolBase returns, in the same position
            // PackMembers wrote it.
            point = Unpacker.GetProtocolBase<M2C_UpdatePoint>(false);
            limit = Unpacker.Get_int32();
        }
        
        public override string DefaultToString()
        {
            string Out = base.DefaultToString();
            
            // A base text that is not empty is wrapped as "{...}," so DefaultParse can spot it by
            // the leading brace. An empty base text adds nothing.
            if (Out != string.Empty)
                Out = "{" + Out + "},";
            // A point still null, as it is by default, is printed as "{}".
            Out += "{" + point + "},";
            // limit is printed in lowercase hex without a prefix, so 26 appears as "1a," and -1 as
            // "ffffffff,".
            Out += limit.ToString("x" )+ ",";
            
            return Out;
        }
        
        /// <summary>
        /// Reads the DefaultToString form from p and consumes it as it goes. An empty p counts as
        /// success and leaves every field unchanged.
        /// </summary>
        public override bool DefaultParse( ref string p )
        {
            if ( p == string.Empty )
                return true;
            // A leading brace marks the base section. The text after it goes to base.DefaultParse,
            // and on success p resumes just past the first "}," in what the base left. If the base
            // parse fails or no "}," is found, p is not advanced and member parsing starts at the
            // brace.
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
            // Members are read in the order DefaultToString wrote them, and the first failure
            // makes the whole parse return false. point is an out argument, so it is replaced even
            // when its parse fails.
            if( !ParseProtocol<M2C_UpdatePoint>( ref p,out point ))
                return false;
            if(!ParseInt(ref p, ref limit))
                return false;
            
            return true;
        }
    }
}

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// Request with no fields of its own. Its packed form is the optional ID plus whatever the base
    /// members write, and its text form is only the wrapped base text.
    /// </summary>
    public class C2M_ItemExpand : ProtocolBase
    {
        // 向GS扩充道具大小
        // 道具大小已达上限
        public C2M_ItemExpand() {
            ID = ProtocolID.C2M_ItemExpand;
        }
        
        /// <summary>
        /// Same header rule as the replies: pack and unpack must agree on whether the ID is
        /// present.
        /// </summary>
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
        }
        
        public override void DefaultUnpack( byte[] UnpackData, bool unpackID )
        {
            BinaryUnpacker unpacker = new BinaryUnpacker( UnpackData );
            if( unpackID )
                ID = (ProtocolID)unpacker.GetU32();

            this.UnpackMembers(ref unpacker);

            // With no members of its own, reading stops after the base members, and UnpackedIndex
            // records that position.
            this.UnpackedIndex = unpacker.Index;
        }
        
        public override void UnpackMembers( ref BinaryUnpacker Unpacker )
        {
            base.UnpackMembers( ref Unpacker );
        }
        
        public override string DefaultToString()
        {
            string Out = base.DefaultToString();
            
            if (Out != string.Empty)
                Out = "{" + Out + "},";
            
            return Out;
        }
        
        /// <summary>
        /// With nothing of its own to read, this returns true whether or not the base section
        /// parsed.
        /// </summary>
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
            
            return true;
        }
    }
}

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// Item expand reply with the same layout as M2C_FenceExpand: a nested M2C_UpdatePoint, then a
    /// 32-bit limit, packed, printed and parsed in that order.
    /// </summary>
    public class M2C_ItemExpand : ProtocolBase
    {
        // GS扩充道具信息
        // 扩充底层描述数据
        [SerializeField]
        public M2C_UpdatePoint point = null;
        // 已扩充格数
        [SerializeField]
        public int limit = 0;
        
        public M2C_ItemExpand() {
            ID = ProtocolID.M2C_ItemExpand;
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
            // point is written with flag false, matched by GetProtocolBase(false) in
            // UnpackMembers.
            packer.PackProtocolBase(point,false);
            packer.Pack_int32( limit );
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
            point = Unpacker.GetProtocolBase<M2C_UpdatePoint>(false);
            limit = Unpacker.Get_int32();
        }
        
        public override string DefaultToString()
        {
            string Out = base.DefaultToString();
            
            if (Out != string.Empty)
                Out = "{" + Out + "},";
            // A point still null, its default value, is printed as "{}".
            Out += "{" + point + "},";
            // Hex output again: a limit of 40 prints as "28,".
            Out += limit.ToString("x" )+ ",";
            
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
            // point is parsed before limit, the order it was printed in; a failure on either
            // returns false.
            if( !ParseProtocol<M2C_UpdatePoint>( ref p,out point ))
                return false;
            if(!ParseInt(ref p, ref limit))
                return false;
            
            return true;
        }
    }
}

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// Field-less request with the same shape as C2M_ItemExpand; the ID set by its constructor is
    /// the only difference between the two classes.
    /// </summary>
    public class C2M_FriendExpand : ProtocolBase
    {
        // 向GS扩充好友数量上限
        // 好友数量上限达到最大
        public C2M_FriendExpand() {
            ID = ProtocolID.C2M_FriendExpand;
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
        }
        
        public override string DefaultToString()
        {
            string Out = base.DefaultToString();
            
            if (Out != string.Empty)
                Out = "{" + Out + "},";
            
            return Out;
        }
        
        /// <summary>
        /// After the optional base section is skipped, parsing reports success, since there are no
        /// members to read.
        /// </summary>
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
            
            return true;
        }
    }
}

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// Friend expand reply that repeats the expand-reply layout: a nested point, then limit.
    /// </summary>
    public class M2C_FriendExpand : ProtocolBase
    {
        // GS扩充好友数量上限
        // 扩充底层描述数据
        [SerializeField]
        public M2C_UpdatePoint point = null;
        // 已扩充格数
        [SerializeField]
        public int limit = 0;
        
        public M2C_FriendExpand() {
            ID = ProtocolID.M2C_FriendExpand;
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
            packer.PackProtocolBase(point,false);
            // limit must stay after point here and in UnpackMembers, or the int is read from the
            // nested object's bytes.
            packer.Pack_int32( limit );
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
            point = Unpacker.GetProtocolBase<M2C_UpdatePoint>(false);
            limit = Unpacker.Get_int32();
        }
        
        public override string DefaultToString()
        {
            string Out = base.DefaultToString();
            
            if (Out != string.Empty)
                Out = "{" + Out + "},";
            // A point still null, its default value, is printed as "{}".
            Out += "{" + point + "},";
            // limit is printed in hex; 5 appears as "5,", and 16 as "10,".
            Out += limit.ToString("x" )+ ",";
            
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
            if( !ParseProtocol<M2C_UpdatePoint>( ref p,out point ))
                return false;
            // limit is read only after point parsed successfully; if point fails, limit keeps its
            // previous value.
            if(!ParseInt(ref p, ref limit))
                return false;
            
            return true;
        }
    }
}
