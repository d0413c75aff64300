/*
 * Carries a request to delete one skill: the 64-bit lEaterID, then the 32-bit uSkillID.
 * PackMembers, UnpackMembers, DefaultToString and DefaultParse each keep that order after the base
 * fields.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
   	/// <summary>
	/// C2M:删除冒险者技能
	/// </summary>
    public class C2M_SkillDelet : ProtocolBase
    {	
    	public Int64 lEaterID;
		public UInt32 uSkillID;

        public C2M_SkillDelet()
            : base()
        {
            ID=ProtocolID.C2M_SkillDelet;
        }

        /// <summary>
        /// The output is the optional four-byte ID followed by PackMembers, so the receiver must
        /// read it with a matching unpackID.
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
			packer.Pack_int64(lEaterID);
			packer.Pack_uint32(uSkillID);
		}
        /// <summary>
        /// UnpackedIndex ends up at the byte after uSkillID.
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
			lEaterID=Unpacker.Get_int64();
			uSkillID=Unpacker.Get_uint32();
		}
        public override string DefaultToString()
        {
            string ret=base.DefaultToString();
            if (ret != string.Empty)
                ret = "{" + ret + "}," ;
            
            // Values are written in hex, for example lEaterID 300 as "12c," and uSkillID 16 as
            // "10,". DefaultParse reads them back in the same order.
            ret += lEaterID.ToString("x") + ",";
            ret += uSkillID.ToString("x") + ",";
            return ret;
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty text is accepted and keeps both fields as they were.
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
            
            // Returns false at the first field that does not parse, so lEaterID may already be set
            // when uSkillID fails.
            if(!ProtocolBase.ParseLong(ref p, ref lEaterID))
                return false;
            if(!ProtocolBase.ParseUInt(ref p, ref uSkillID))
                return false;

            return true;
        }
    }
}
