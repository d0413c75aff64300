/*
 * Holds the parameters of a world boss challenge battle (owner, maxhp, hp, option and level) and
 * converts them to bytes and to text. PackMembers, UnpackMembers, DefaultToString and DefaultParse
 * all share the order owner, maxhp, hp, option, level. A field added to one of them must be added
 * to all four at the same position.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
   	/// <summary>
	/// 挑战世界BOSS战场战斗参数
	/// </summary>
    public class DB_RaidBossBattleParam : ProtocolBase
    {	
    	///<summary>
		///挑战世界BOSS的玩家名
		///</summary>
    	public string owner = string.Empty;
    	///<summary>
		///世界BOSS血量上限
		///</summary>
    	public Int64 maxhp = 0;
    	///<summary>
		///世界BOSS当前血量
		///</summary>
    	public Int64 hp = 0;
    	///<summary>
		///挑战类型
		///</summary>
    	public Byte option = 0;
    	///<summary>
		///世界BOSS等级
		///</summary>
    	public Byte level = 1;
    	
        /// <summary>
        /// After the base constructor, ID is set to DB_RaidBossBattleParam. The fields keep their
        /// initial values: empty owner, zero hp and maxhp, option 0 and level 1.
        /// </summary>
        public DB_RaidBossBattleParam()
            : base()
        {
            ID=ProtocolID.DB_RaidBossBattleParam;
        }

        /// <summary>
        /// packID puts the four-byte ID in front; leave it off when the receiver unpacks with
        /// unpackID false.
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
			packer.Pack_string(owner);
			packer.Pack_int64(maxhp);
			packer.Pack_int64(hp);
			packer.Pack_byte(option);
			packer.Pack_byte(level);
		}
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
        
        /// <summary>
        /// Reads in the exact order PackMembers wrote: a string, two Int64 values, then two bytes.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			owner=Unpacker.Get_string();
			maxhp=Unpacker.Get_int64();
			hp=Unpacker.Get_int64();
			option=Unpacker.Get_byte();
			level=Unpacker.Get_byte();
		}
        public override string DefaultToString()
        {
            string ret=base.DefaultToString();
            if (ret != string.Empty)
                ret = "{" + ret + "}," ;
            
            ret += owner + ",";
            // maxhp 1000 prints as "3e8," and level 1 as "1,". The owner name is copied as it is
            // between commas.
            ret += maxhp.ToString("x") + ",";
            ret += hp.ToString("x") + ",";
            ret += option.ToString("x") + ",";
            ret += level.ToString("x") + ",";
            return ret;
        }

        public override bool DefaultParse(ref string p)
        {
            if(p == string.Empty)
                return true;

            // A base section in braces is parsed first, and p skips past "}," only when the base
            // parse succeeds.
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
            
            // Parses in the same order DefaultToString wrote. A failure part-way keeps the values
            // parsed so far.
            if(!ProtocolBase.ParseString(ref p, ref owner))
                return false;
            if(!ProtocolBase.ParseLong(ref p, ref maxhp))
                return false;
            if(!ProtocolBase.ParseLong(ref p, ref hp))
                return false;
            if(!ProtocolBase.ParseByte(ref p, ref option))
                return false;
            if(!ProtocolBase.ParseByte(ref p, ref level))
                return false;

            return true;
        }
    }
}
