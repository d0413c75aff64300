/*
 * Extends the create-battle request with a world boss challenge: an owner name and a one-byte
 * option. Every conversion runs the C2M_CreateBattle version first. The bytes therefore hold
 * nTeam, pInvite, uPoint and uActivityID, then owner and option, and the text form always opens
 * with the parent's fields in braces.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
   	/// <summary>
	/// 客户端请求创建挑战世界BOSS战场
	/// </summary>
    public class C2M_CreateRaidBossBattle : C2M_CreateBattle
    {	
    	/// <summary>
    	/// option defaults to 0, the value of OPTION_CHEAP. The AP_ and ROUND_ constants share the
    	/// same CHEAP and EXPENSIVE suffixes.
    	/// </summary>
    	public const byte OPTION_CHEAP = 0;
		public const byte OPTION_EXPENSIVE = 1;
		public const int AP_CHEAP = 1;
		public const int AP_EXPENSIVE = 3;
		public const int ROUND_CHEAP = 20;
		public const int ROUND_EXPENSIVE = 50;
		
    	///<summary>
		///挑战世界BOSS的玩家名
		///</summary>
    	public string owner;
    	///<summary>
		///挑战类型
		///</summary>
    	public byte option = 0;
    	
        /// <summary>
        /// The base constructor first sets ID to C2M_CreateBattle, and this body then replaces it.
        /// </summary>
        public C2M_CreateRaidBossBattle()
            : base()
        {
            ID=ProtocolID.C2M_CreateRaidBossBattle;
        }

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
			packer.Pack_string(owner);
			packer.Pack_byte(option);
		}
        /// <summary>
        /// With unpackID, the leading four bytes are read into ID before the parent's fields.
        /// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker=new BinaryUnpacker(UnpackData);

           	if (unpackID)
			{
            	ID = (ProtocolID)unpacker.GetU32();
            }
			UnpackMembers(ref unpacker);
            UnpackedIndex=unpacker.Index;
        }
        
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			owner=Unpacker.Get_string();
			option=Unpacker.Get_byte();
		}
        public override string DefaultToString()
        {
            string ret=base.DefaultToString();
            // The parent's string is never empty, because it always ends with field commas, so
            // this branch always adds the "{...}," wrapper.
            if (ret != string.Empty)
                ret = "{" + ret + "}," ;
            
            ret += owner + ",";
            ret += option.ToString("x") + ",";
            return ret;
        }

        public override bool DefaultParse(ref string p)
        {
            if(p == string.Empty)
                return true;

            // The parent parser consumes its four fields from tmp, so the "}," found afterwards is
            // the one that closes that section.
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
            
            if(!ProtocolBase.ParseString(ref p, ref owner))
                return false;
            if(!ProtocolBase.ParseByte(ref p, ref option))
                return false;

            return true;
        }
    }
}
