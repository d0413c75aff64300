/*
 * Carries a skill-combine request made of two 64-bit ids, lEaterID then lSacrificeID. Bytes and
 * text keep that order after any base-class fields, so PackMembers with UnpackMembers, and
 * DefaultToString with DefaultParse, must change together.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
   	/// <summary>
	/// C2M:技能合成
	/// </summary>
    public class C2M_SkillCombine : ProtocolBase
    {	
    	public Int64 lEaterID;
		public Int64 lSacrificeID;

        public C2M_SkillCombine()
            : base()
        {
            ID=ProtocolID.C2M_SkillCombine;
        }

        /// <summary>
        /// Data holds the optional four-byte ID, then the base fields, then the two ids.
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
			packer.Pack_int64(lSacrificeID);
		}
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker=new BinaryUnpacker(UnpackData);

           	if (unpackID)
			{
            	ID = (ProtocolID)unpacker.GetU32();
            }
			UnpackMembers(ref unpacker);
            // Records the reader's position after lSacrificeID.
            UnpackedIndex=unpacker.Index;
        }
        
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			lEaterID=Unpacker.Get_int64();
			lSacrificeID=Unpacker.Get_int64();
		}
        public override string DefaultToString()
        {
            string ret=base.DefaultToString();
            if (ret != string.Empty)
                ret = "{" + ret + "}," ;
            
            // Ids print in hex: 4096 becomes "1000,", and a negative id prints its 16-digit
            // two's-complement form.
            ret += lEaterID.ToString("x") + ",";
            ret += lSacrificeID.ToString("x") + ",";
            return ret;
        }

        public override bool DefaultParse(ref string p)
        {
            if(p == string.Empty)
                return true;

            // A braced prefix is handed to the base parser, and p moves past the first "}," only
            // when that parse succeeds.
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
            
            // Each parser advances p. The first failure returns false and leaves the later fields
            // as they were.
            if(!ProtocolBase.ParseLong(ref p, ref lEaterID))
                return false;
            if(!ProtocolBase.ParseLong(ref p, ref lSacrificeID))
                return false;

            return true;
        }
    }
}
