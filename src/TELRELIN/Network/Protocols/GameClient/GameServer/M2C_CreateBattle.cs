/*
 * Carries the server's reply to a create-battle request: battle point, random seed, support
 * friend, hero and item records, short arrays, per-ten-thousand rate bonuses and a param string.
 * PackMembers writes point, seed, FriendID, heros, reborn_ticket, the three rates, feeling, Items,
 * then param. UnpackMembers, DefaultToString and DefaultParse follow the same order, which differs
 * from the field declarations, where feeling comes before the rates. Array fields start empty
 * rather than null.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
   	/// <summary>
	/// 服务器创建战场结果
	/// </summary>
    public class M2C_CreateBattle : ProtocolBase
    {	
    	///<summary>
		///战力
		///</summary>
    	public UInt32 point = 0;
    	///<summary>
		/// 随机数种子
		///</summary>
    	public Int32 seed = 0;
    	///<summary>
		///支援好友id
		///</summary>
    	public string FriendID = string.Empty;
    	///<summary>
		///卡牌
		///</summary>
    	public DB_HERO_DATA[] heros = new DB_HERO_DATA[]{};
    	///<summary>
		///HP储备量
		///</summary>
    	public Int16[] reborn_ticket = new Int16[]{};
    	///<summary>
		///feeling传递
		///</summary>
    	public Int16[] feeling = new Int16[]{};
    	///<summary>
		///万分比经验加成
		///</summary>
    	public Int16 rate_exp = 0;
    	///<summary>
		///万分比金钱加成
		///</summary>
    	public Int16 rate_money = 0;
    	///<summary>
		///万分比掉落加成
		///</summary>
    	public Int16 rate_drop = 0;
    	///<summary>
		///物品使用
		///</summary>
    	public DB_ITEM_DATA[] Items = new DB_ITEM_DATA[]{};
    	///<summary>
		///战场参数
		///</summary>
    	public string param = string.Empty;
    	
        /// <summary>
        /// After the base constructor, ID becomes M2C_CreateBattle. The fields keep their declared
        /// defaults until they are unpacked or parsed.
        /// </summary>
        public M2C_CreateBattle()
            : base()
        {
            ID=ProtocolID.M2C_CreateBattle;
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
			packer.Pack_uint32(point);
			packer.Pack_int32(seed);
			packer.Pack_string(FriendID);
			// Hero and item records go out through PackArray and come back through
			// GetArray_ProtocolBase, so each element type must match on both sides.
			packer.PackArray(heros);
			packer.PackArray(reborn_ticket);
			// The three rates are written between reborn_ticket and feeling. Moving them in one
			// method but not the others shifts every later field.
			packer.Pack_int16(rate_exp);
			packer.Pack_int16(rate_money);
			packer.Pack_int16(rate_drop);
			packer.PackArray(feeling);
			packer.PackArray(Items);
			packer.Pack_string(param);
		}
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker=new BinaryUnpacker(UnpackData);

           	if (unpackID)
			{
            	ID = (ProtocolID)unpacker.GetU32();
            }
			UnpackMembers(ref unpacker);
            // UnpackedIndex marks the end of param, the last field read.
            UnpackedIndex=unpacker.Index;
        }
        
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			point=Unpacker.Get_uint32();
			seed=Unpacker.Get_int32();
			FriendID=Unpacker.Get_string();
			heros=Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
			reborn_ticket=Unpacker.GetArray_int16();
			// The rates are Int16, so the largest is 32767; read as per ten-thousand, 500 means
			// 5%.
			rate_exp=Unpacker.Get_int16();
			rate_money=Unpacker.Get_int16();
			rate_drop=Unpacker.Get_int16();
			feeling=Unpacker.GetArray_int16();
			Items=Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
			param=Unpacker.Get_string();
		}
        public override string DefaultToString()
        {
            string ret=base.DefaultToString();
            if (ret != string.Empty)
                ret = "{" + ret + "}," ;
            
            // Numbers print in hex: point 1200 as "4b0,", seed -1 as "ffffffff," and rate_exp 500
            // as "1f4,".
            ret += point.ToString("x") + ",";
            ret += seed.ToString("x") + ",";
            ret += FriendID + ",";
            ret += ProtocolBase.ArrayToString(heros) + ",";
            ret += ProtocolBase.ArrayToString(reborn_ticket) + ",";
            ret += rate_exp.ToString("x") + ",";
            ret += rate_money.ToString("x") + ",";
            ret += rate_drop.ToString("x") + ",";
            ret += ProtocolBase.ArrayToString(feeling) + ",";
            ret += ProtocolBase.ArrayToString(Items) + ",";
            // param and FriendID are copied as they are between commas.
            ret += param + ",";
            return ret;
        }

        public override bool DefaultParse(ref string p)
        {
            if(p == string.Empty)
                return true;

            // A braced base section is parsed from a copy, and p skips past its "}," only when the
            // base parse succeeds.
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
            
            if(!ProtocolBase.ParseUInt(ref p, ref point))
                return false;
            if(!ProtocolBase.ParseInt(ref p, ref seed))
                return false;
            if(!ProtocolBase.ParseString(ref p, ref FriendID))
                return false;
            // The arrays are out arguments, so each ParseArray call reassigns its field even when
            // it returns false.
            if(!ProtocolBase.ParseArray<DB_HERO_DATA>(ref p, out heros))
                return false;
            if(!ProtocolBase.ParseArray(ref p, out reborn_ticket))
                return false;
            if(!ProtocolBase.ParseShort(ref p, ref rate_exp))
                return false;
            if(!ProtocolBase.ParseShort(ref p, ref rate_money))
                return false;
            if(!ProtocolBase.ParseShort(ref p, ref rate_drop))
                return false;
            if(!ProtocolBase.ParseArray(ref p, out feeling))
                return false;
            if(!ProtocolBase.ParseArray<DB_ITEM_DATA>(ref p, out Items))
                return false;
            // Returns false at the first field that fails; the fields before it keep their parsed
            // values.
            if(!ProtocolBase.ParseString(ref p, ref param))
                return false;

            return true;
        }
    }
}
