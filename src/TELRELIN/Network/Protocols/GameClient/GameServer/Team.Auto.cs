/*
 * Defines team messages. C2M_Team sends a leader id followed by an array of further hero ids.
 * M2C_Team carries one flat array of ids, and its static IndexOf maps a team number and a position
 * to a slot in that array. M2A_Team and A2M_Team share one layout, a string array followed by a
 * nested M2C_DB_FRIEND_DATA, and differ only in their IDs. C2M_ClearTeam carries a single byte
 * team number, and C2M_RequestMate carries no fields. Every class packs, unpacks, prints and
 * parses its base members first, then its own members in declaration order.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using UnityEngine;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// Team setting request. leader goes on the wire before heros, and nothing in this class checks
    /// the array's length or whether ids repeat.
    /// </summary>
    public class C2M_Team : ProtocolBase
    {
        // 玩家试图设置编队
        // 编队中不许出现重复武将
        //  编队中需包含指定武将
        // 指定参战武将
        [SerializeField]
        public long leader = 0;
        // 另外5个武将 
        [SerializeField]
        public long[] heros = new long[0];
        
        public C2M_Team() {
            ID = ProtocolID.C2M_Team;
        }
        
        /// <summary>
        /// The optional ID header works as in the other messages: when packID is true, the ID is
        /// written first as an unsigned 32-bit value.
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
            // leader is packed as a 64-bit value first, and heros follows through PackArray.
            // UnpackMembers reads them back with Get_int64 and GetArray_int64 in that same order.
            packer.Pack_int64( leader );
            packer.PackArray( heros );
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
            leader = Unpacker.Get_int64();
            // heros is replaced with the array read from the data; its length is whatever the
            // sender packed.
            heros = Unpacker.GetArray_int64();
        }
        
        public override string DefaultToString()
        {
            string Out = base.DefaultToString();
            
            if (Out != string.Empty)
                Out = "{" + Out + "},";
            // leader is printed in lowercase hex, so 255 becomes "ff,". ArrayToString output for
            // heros follows, ending with a comma.
            Out += leader.ToString("x" )+ ",";
            Out += ArrayToString(heros)+",";
            
            return Out;
        }
        
        public override bool DefaultParse( ref string p )
        {
            if ( p == string.Empty )
                return true;
            // The leading brace marks the base section. p moves past the first "}," only when the
            // base parse succeeds and that marker is present.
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
            // leader is parsed before heros, matching the print order. heros is an out argument,
            // so it is replaced even when ParseArray fails.
            if(!ParseLong(ref p, ref leader))
                return false;
            
            if(!ParseArray( ref p, out heros ))
                return false;
            
            return true;
        }
    }
}

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// Team reply holding all slots in the single long array team; IndexOf gives the array index
    /// for a team and position.
    /// </summary>
    public class M2C_Team : ProtocolBase
    {
        public const int TEAM_NUM = 6;
        public const int PVP_NUM = 2;
        /// <summary>
        /// POS_NUM is the stride used by IndexOf, so each team takes four consecutive slots.
        /// </summary>
        public const int POS_NUM = 4;
        // 武将编队
        // 该处应为M2C_DB_HERO_DATA.pstID
        [SerializeField]
        public long[] team = new long[0];
        
        
        /// <summary>
        /// Maps a 0-based team number and a 1-based position to a flat index. team must be 0 to 7
        /// and pos 1 to 4, or the result is -1. Example: team 2, pos 3 gives 2*4+3-1 = 10; team 0,
        /// pos 1 gives 0; team 7, pos 4 gives 31. The parameter team is this number, not the
        /// instance array of the same name. The result is not checked against that array's length.
        /// </summary>
        public static int IndexOf( int team, int pos )
        {
            // pos 0 is rejected, so a caller holding a 0-based position must add one first; team
            // -1 or 8 also returns -1.
            if( team >= 8 || team < 0 || pos > 4 || pos <= 0 )
                return -1;
            return team*POS_NUM + pos - 1;
        }
        
        public M2C_Team() {
            ID = ProtocolID.M2C_Team;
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
            // The whole array is the only member of its own, so the packed form is the base
            // members and then team.
            packer.PackArray( team );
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
            // team is replaced wholesale by the array read back, and its length is whatever the
            // sender packed.
            team = Unpacker.GetArray_int64();
        }
        
        public override string DefaultToString()
        {
            string Out = base.DefaultToString();
            
            if (Out != string.Empty)
                Out = "{" + Out + "},";
            // Only the array is printed after the optional wrapped base text, followed by one
            // trailing comma.
            Out += ArrayToString(team)+",";
            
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
            
            // team is an out argument, so it is replaced even when ParseArray fails and the method
            // returns false.
            if(!ParseArray( ref p, out team ))
                return false;
            
            return true;
        }
    }
}

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// Reply sent when the team operation succeeds. It packs MyFriends first and then Self, and
    /// A2M_Team below uses the same layout.
    /// </summary>
    public class M2A_Team : ProtocolBase
    {
        // 操作成功，返回参战武将
        // 武将好友龙魂
        [SerializeField]
        public string[] MyFriends = new string[0];
        // 自己的英雄
        [SerializeField]
        public M2C_DB_FRIEND_DATA Self = new M2C_DB_FRIEND_DATA();
        
        /// <summary>
        /// The ID set here is the only thing that differs between this class and A2M_Team, on the
        /// wire and in text.
        /// </summary>
        public M2A_Team() {
            ID = ProtocolID.M2A_Team;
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
            // MyFriends precedes Self. Self is nested with flag false, and UnpackMembers passes
            // the same false to GetProtocolBase.
            packer.PackArray( MyFriends );
            packer.PackProtocolBase(Self,false);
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
            MyFriends = Unpacker.GetArray_string();
            // Self takes whatever GetProtocolBase returns, in place of the instance created when
            // the object was constructed.
            Self = Unpacker.GetProtocolBase<M2C_DB_FRIEND_DATA>(false);
        }
        
        public override string DefaultToString()
        {
            string Out = base.DefaultToString();
            
            if (Out != string.Empty)
                Out = "{" + Out + "},";
            Out += ArrayToString(MyFriends)+",";
            // Self is printed through Self.ToString(), so it must not be null at this point. Its
            // starting value is a new instance.
            Out += "{" + Self.ToString() + "},";
            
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
            
            // MyFriends is parsed before Self, the order DefaultToString wrote them. MyFriends is
            // an out argument and is replaced even on failure.
            if(!ParseArray( ref p, out MyFriends ))
                return false;
            
            // Self is an out argument as well, so a failed parse still replaces it and the method
            // returns false.
            if( !ParseProtocol<M2C_DB_FRIEND_DATA>( ref p,out Self ))
                return false;
            
            return true;
        }
    }
}

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// Same fields, wire order and text form as M2A_Team; only the ID set in the constructor
    /// differs.
    /// </summary>
    public class A2M_Team : ProtocolBase
    {
        // Arena 操作成功，返回参战武将
        // 武将好友龙魂
        [SerializeField]
        public string[] MyFriends = new string[0];
        // 自己的英雄
        [SerializeField]
        public M2C_DB_FRIEND_DATA Self = new M2C_DB_FRIEND_DATA();
        
        public A2M_Team() {
            ID = ProtocolID.A2M_Team;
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
            packer.PackArray( MyFriends );
            // Self uses the flag false, matching GetProtocolBase(false) in UnpackMembers.
            packer.PackProtocolBase(Self,false);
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
            MyFriends = Unpacker.GetArray_string();
            Self = Unpacker.GetProtocolBase<M2C_DB_FRIEND_DATA>(false);
        }
        
        public override string DefaultToString()
        {
            string Out = base.DefaultToString();
            
            if (Out != string.Empty)
                Out = "{" + Out + "},";
            Out += ArrayToString(MyFriends)+",";
            // As in M2A_Team, Self is dereferenced here, so it needs a value before printing.
            Out += "{" + Self.ToString() + "},";
            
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
            
            if(!ParseArray( ref p, out MyFriends ))
                return false;
            
            // Self is parsed only after MyFriends succeeds, and replaced because it is an out
            // argument.
            if( !ParseProtocol<M2C_DB_FRIEND_DATA>( ref p,out Self ))
                return false;
            
            return true;
        }
    }
}

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// Request to clear one team, named by a single byte.
    /// </summary>
    public class C2M_ClearTeam : ProtocolBase
    {
        // 玩家请求清空编队
        [SerializeField]
        public byte team = 0;
        
        public C2M_ClearTeam() {
            ID = ProtocolID.C2M_ClearTeam;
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
            // team is packed as one byte, so only 0 to 255 can be sent; Get_byte reads it back in
            // the same place.
            packer.Pack_byte( team );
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
            team = Unpacker.Get_byte();
        }
        
        public override string DefaultToString()
        {
            string Out = base.DefaultToString();
            
            if (Out != string.Empty)
                Out = "{" + Out + "},";
            // Printed in lowercase hex, so team 10 appears as "a," and 255 as "ff,".
            Out += team.ToString("x" )+ ",";
            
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
            // ParseByte reads team after the optional base section; a failure makes the whole
            // parse return false.
            if(!ParseByte(ref p, ref team))
                return false;
            
            return true;
        }
    }
}

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// Mate request with no fields. Its wire form is the optional ID and the base members, and
    /// DefaultParse succeeds once the optional base section is skipped.
    /// </summary>
    public class C2M_RequestMate : ProtocolBase
    {
        public C2M_RequestMate() {
            ID = ProtocolID.C2M_RequestMate;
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

            // UnpackedIndex ends just after the base members, since this message reads nothing of
            // its own.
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
            
            // No member parsing follows, so the result does not depend on whether the base section
            // parsed.
            return true;
        }
    }
}
