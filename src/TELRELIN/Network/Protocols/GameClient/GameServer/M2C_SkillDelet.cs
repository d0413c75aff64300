/*
 * Carries the result of a skill deletion as one nested adventurer record, lEaterData. The bytes
 * hold the optional ID, the base fields and the record. The text holds the base part and the
 * record, each in braces.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
   	/// <summary>
	/// M2C:技能删除结果
	/// </summary>
    public class M2C_SkillDelet : ProtocolBase
    {	
    	/// <summary>
    	/// Null until unpacked, parsed or assigned. DefaultToString still works in that state and
    	/// prints "{},".
    	/// </summary>
    	public M2C_DB_ADVENTURER_DATA lEaterData;
		
        public M2C_SkillDelet()
            : base()
        {
            ID=ProtocolID.M2C_SkillDelet;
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
			// Packed with false, matching GetProtocolBase<M2C_DB_ADVENTURER_DATA>(false) in
			// UnpackMembers.
			packer.PackProtocolBase(lEaterData,false);
		}
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker=new BinaryUnpacker(UnpackData);

           	if (unpackID)
			{
            	ID = (ProtocolID)unpacker.GetU32();
            }
			UnpackMembers(ref unpacker);
            // The position after the nested record, which is the end of this message's fields.
            UnpackedIndex=unpacker.Index;
        }
        
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			// Assigns the record the unpacker returns, replacing any previous one.
			lEaterData=Unpacker.GetProtocolBase<M2C_DB_ADVENTURER_DATA>(false);
		}
        public override string DefaultToString()
        {
            string ret=base.DefaultToString();
            if (ret != string.Empty)
                ret = "{" + ret + "}," ;
            
            ret += "{" + lEaterData + "},";
            return ret;
        }

        public override bool DefaultParse(ref string p)
        {
            if(p == string.Empty)
                return true;

            // p moves past the base section's "}," only when the base parse of the copy succeeds.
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
            
            // ParseProtocol reassigns lEaterData through out, and its result becomes this method's
            // result.
            if(!ProtocolBase.ParseProtocol<M2C_DB_ADVENTURER_DATA>(ref p, out lEaterData))
                return false;

            return true;
        }
    }
}
