/*
 * Carries the result of a skill combine: the eater's adventurer record, the sacrificed id, a
 * success flag, lCrystal and uSkillID. PackMembers, UnpackMembers, DefaultToString and
 * DefaultParse all keep that order after the base fields.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
   	/// <summary>
	/// M2C:技能合成结果
	/// </summary>
    public class M2C_SkillCombine : ProtocolBase
    {	
    	/// <summary>
    	/// It has no initializer, so it is null until it is unpacked, parsed or assigned.
    	/// </summary>
    	public M2C_DB_ADVENTURER_DATA lEaterData;
		public Int64 lSacrificeID;
		public Boolean bSuccess;
		public Int64 lCrystal;
		public UInt32 uSkillID;
		
        public M2C_SkillCombine()
            : base()
        {
            ID=ProtocolID.M2C_SkillCombine;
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
			// The false flag must match GetProtocolBase(false) on the reading side.
			packer.PackProtocolBase(lEaterData,false);
			packer.Pack_int64(lSacrificeID);
			// bSuccess goes between lSacrificeID and lCrystal, and Get_boolean reads it at the
			// same position.
			packer.Pack_boolean(bSuccess);
			packer.Pack_int64(lCrystal);
			packer.Pack_uint32(uSkillID);
		}
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker=new BinaryUnpacker(UnpackData);

           	if (unpackID)
			{
            	ID = (ProtocolID)unpacker.GetU32();
            }
			UnpackMembers(ref unpacker);
            // Records the position after uSkillID.
            UnpackedIndex=unpacker.Index;
        }
        
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			lEaterData=Unpacker.GetProtocolBase<M2C_DB_ADVENTURER_DATA>(false);
			lSacrificeID=Unpacker.Get_int64();
			bSuccess=Unpacker.Get_boolean();
			lCrystal=Unpacker.Get_int64();
			uSkillID=Unpacker.Get_uint32();
		}
        public override string DefaultToString()
        {
            string ret=base.DefaultToString();
            if (ret != string.Empty)
                ret = "{" + ret + "}," ;
            
            // A null lEaterData prints as "{},".
            ret += "{" + lEaterData + "},";
            ret += lSacrificeID.ToString("x") + ",";
            // The flag prints as "1," or "0," rather than through Boolean.ToString.
            ret += (bSuccess ? "1," : "0," );
            // lCrystal 100000 prints as "186a0,".
            ret += lCrystal.ToString("x") + ",";
            ret += uSkillID.ToString("x") + ",";
            return ret;
        }

        public override bool DefaultParse(ref string p)
        {
            if(p == string.Empty)
                return true;

            // The base section is parsed from a copy, and p moves past the first "}," only after
            // the base parse succeeds.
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
            
            // lEaterData is an out argument and is reassigned by ParseProtocol. The later fields
            // are passed by ref and parsed in the order they were written, stopping at the first
            // failure.
            if(!ProtocolBase.ParseProtocol<M2C_DB_ADVENTURER_DATA>(ref p, out lEaterData))
                return false;
            if(!ProtocolBase.ParseLong(ref p, ref lSacrificeID))
                return false;
            if(!ProtocolBase.ParseBool(ref p, ref bSuccess))
                return false;
            if(!ProtocolBase.ParseLong(ref p, ref lCrystal))
                return false;
            if(!ProtocolBase.ParseUInt(ref p, ref uSkillID))
                return false;

            return true;
        }
    }
}
