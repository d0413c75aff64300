/*
 * Reports a successful hero rank-up: the updated Eater record, the ids of the consumed items and
 * heroes, and Money. Bytes and text both use the order Eater, MaterialItems, MaterialHeros, Money,
 * which puts Money last even though it is declared second.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
   	/// <summary>
	/// 冒险者进阶成功
	/// </summary>
    public class M2C_RankUpHero : ProtocolBase
    {	
    	/// <summary>
    	/// It has no initializer, so Eater is null until it is set, unpacked or parsed.
    	/// </summary>
    	public DB_HERO_DATA Eater;
    	public Int64 Money;
    	public Int64[] MaterialItems = new Int64[]{};
    	public Int64[] MaterialHeros = new Int64[]{};

        public M2C_RankUpHero()
            : base()
        {
            ID=ProtocolID.M2C_RankUpHero;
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
			// The false flag pairs with GetProtocolBase<DB_HERO_DATA>(false) when unpacking.
			packer.PackProtocolBase(Eater,false);
			packer.PackArray(MaterialItems);
			packer.PackArray(MaterialHeros);
			// Money is packed last, and UnpackMembers reads it last as well.
			packer.Pack_int64(Money);
		}
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker=new BinaryUnpacker(UnpackData);

           	if (unpackID)
			{
            	ID = (ProtocolID)unpacker.GetU32();
            }
			UnpackMembers(ref unpacker);
            // UnpackedIndex lands just past Money.
            UnpackedIndex=unpacker.Index;
        }
        
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			Eater=Unpacker.GetProtocolBase<DB_HERO_DATA>(false);
			MaterialItems = Unpacker.GetArray_int64();
			MaterialHeros = Unpacker.GetArray_int64();
			Money = Unpacker.Get_int64();
		}
        public override string DefaultToString()
        {
            string ret=base.DefaultToString();
            if (ret != string.Empty)
                ret = "{" + ret + "}," ;
            
            // A null Eater concatenates as empty text, which gives "{},".
            ret += "{" + Eater + "},";
            ret += ProtocolBase.ArrayToString(MaterialItems) + ",";
			ret += ProtocolBase.ArrayToString(MaterialHeros) + ",";
			// Money 1500 prints as "5dc,".
			ret += Money.ToString("x") + ",";
            return ret;
        }

        public override bool DefaultParse(ref string p)
        {
            if(p == string.Empty)
                return true;

            // When a base section is present, it is parsed from a copy and skipped up to its "},".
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
            
            // Eater and both arrays are out arguments, so each is reassigned even when its parse
            // fails. Money is passed by ref.
            if(!ProtocolBase.ParseProtocol<DB_HERO_DATA>(ref p, out Eater))
                return false;
            if(!ProtocolBase.ParseArray(ref p, out MaterialItems))
                return false;
            if(!ProtocolBase.ParseArray(ref p, out MaterialHeros))
                return false;
            if(!ProtocolBase.ParseLong(ref p, ref Money))
                return false;

            return true;
        }
    }
}
