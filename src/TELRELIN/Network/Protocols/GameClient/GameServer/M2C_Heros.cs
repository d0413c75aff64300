/*
 * Sends a set of hero records, heros, as a single array. The bytes hold the optional ID, the base
 * fields, then the array. The text holds the base part in braces, then ArrayToString of the array.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
   	/// <summary>
	/// M2C:属性变化通知
	/// </summary>
    public class M2C_Heros : ProtocolBase
    {	
    	/// <summary>
    	/// It starts as an empty array, so a fresh message packs and prints without a null field.
    	/// </summary>
    	public DB_HERO_DATA[] heros = new DB_HERO_DATA[]{};

        public M2C_Heros()
            : base()
        {
            ID=ProtocolID.M2C_Heros;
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
			// This PackArray call must stay paired with GetArray_ProtocolBase<DB_HERO_DATA> in
			// UnpackMembers.
			packer.PackArray(heros);
		}
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker=new BinaryUnpacker(UnpackData);

           	if (unpackID)
			{
            	ID = (ProtocolID)unpacker.GetU32();
            }
			UnpackMembers(ref unpacker);
            // Records the reader's position after the array.
            UnpackedIndex=unpacker.Index;
        }
        
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			// Replaces the whole array; none of the previous heroes are kept.
			heros=Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
		}
        public override string DefaultToString()
        {
            string ret=base.DefaultToString();
            if (ret != string.Empty)
                ret = "{" + ret + "}," ;
            
            ret += ProtocolBase.ArrayToString(heros) + ",";
            return ret;
        }

        public override bool DefaultParse(ref string p)
        {
            if(p == string.Empty)
                return true;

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
            
            // heros is passed as out, so ParseArray reassigns it even if it returns false.
            if(!ProtocolBase.ParseArray<DB_HERO_DATA>(ref p, out heros))
                return false;

            return true;
        }
    }
}
