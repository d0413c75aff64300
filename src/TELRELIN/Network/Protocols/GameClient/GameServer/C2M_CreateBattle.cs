/*
 * Converts the client's create-battle request to and from bytes and text. DefaultPack and
 * DefaultUnpack wrap PackMembers and UnpackMembers, which must keep one field order: base fields,
 * nTeam, pInvite, uPoint, uActivityID. DefaultToString and DefaultParse use the same order in
 * text, with numbers in hex. C2M_CreateRaidBossBattle extends this message by running these member
 * methods before its own.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
   	/// <summary>
	/// 客户端请求创建战场
	/// </summary>
    public class C2M_CreateBattle : ProtocolBase
    {	
    	public Int32 nTeam;
    	/// <summary>
    	/// It has no initializer, so it stays null until it is assigned or unpacked.
    	/// </summary>
    	public string pInvite;
    	///<summary>
		///战力
		///</summary>
    	public UInt32 uPoint = 0;
    	///<summary>
		///活动id
		///</summary>
    	public UInt32 uActivityID = 0;
    	
        public C2M_CreateBattle()
            : base()
        {
            ID=ProtocolID.C2M_CreateBattle;
        }

        /// <summary>
        /// packID must match the unpackID used when the buffer is read back; otherwise the ID and
        /// every member field are read from the wrong offsets.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            //打包自己
            if (packID)
            {
                packer.PackU32((UInt32)ID);
            	
            }
            PackMembers(ref packer);
            
            Data=packer.GetBuffer();
        }

		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_int32(nTeam);
			packer.Pack_string(pInvite);
			packer.Pack_uint32(uPoint);
			packer.Pack_uint32(uActivityID);
		}
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker=new BinaryUnpacker(UnpackData);

           	if (unpackID)
			{
            	ID = (ProtocolID)unpacker.GetU32();
            }
			UnpackMembers(ref unpacker);
            // Records how far the reader got, which here is the end of uActivityID.
            UnpackedIndex=unpacker.Index;
        }
        
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			nTeam=Unpacker.Get_int32();
			pInvite=Unpacker.Get_string();
			uPoint=Unpacker.Get_uint32();
			uActivityID=Unpacker.Get_uint32();
		}
        public override string DefaultToString()
        {
            string ret=base.DefaultToString();
            if (ret != string.Empty)
                ret = "{" + ret + "}," ;
            
            // Numbers are written in hex: uPoint 255 becomes "ff,", and nTeam -1 becomes
            // "ffffffff," in its two's-complement form.
            ret += nTeam.ToString("x") + ",";
            ret += pInvite + ",";
            ret += uPoint.ToString("x") + ",";
            ret += uActivityID.ToString("x") + ",";
            return ret;
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty input counts as success and leaves every field unchanged.
            if(p == string.Empty)
                return true;

            // A leading '{' marks a base-class section. The base parses it from a copy, and only
            // if that succeeds does p resume after the first "}," left in the copy.
            if(p[0] == '{')
            {
                string tmp = (p).Substring(1);
                if(base.DefaultParse(ref tmp))
                {
                    int pos = tmp.IndexOf("},");
                    if(pos >= 0)
                    {
                        p = tmp.Substring(pos+2);
                    }
                }
            }
            
            if(!ProtocolBase.ParseInt(ref p, ref nTeam))
                return false;
            if(!ProtocolBase.ParseString(ref p, ref pInvite))
                return false;
            if(!ProtocolBase.ParseUInt(ref p, ref uPoint))
                return false;
            if(!ProtocolBase.ParseUInt(ref p, ref uActivityID))
                return false;

            return true;
        }
    }
}
