/*
 * Wraps a single DB_WORLDBOSS_DATA record, WorldBoss, as a message. The bytes hold the optional
 * ID, the base fields, then the record written through PackProtocolBase. The text holds the
 * record's own ToString inside braces.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
   	/// <summary>
	/// M2A:增加挑战世界boss的次数
	/// </summary>
    public class M2A_AddWorldBossTimes : ProtocolBase
    {	
    	/// <summary>
    	/// It starts as a new instance, so DefaultToString has an object to call ToString on in a
    	/// fresh message.
    	/// </summary>
    	public DB_WORLDBOSS_DATA WorldBoss = new DB_WORLDBOSS_DATA();
		
        public M2A_AddWorldBossTimes()
            : base()
        {
            ID=ProtocolID.M2A_AddWorldBossTimes;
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
			// The false flag matches GetProtocolBase(false) in UnpackMembers, and the two must
			// agree.
			packer.PackProtocolBase(WorldBoss,false);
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
        
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			// Replaces the instance with the one built from the buffer.
			WorldBoss=Unpacker.GetProtocolBase<DB_WORLDBOSS_DATA>(false);
		}
        public override string DefaultToString()
        {
            string ret=base.DefaultToString();
            if (ret != string.Empty)
                ret = "{" + ret + "}," ;
            
            // The nested record sits inside "{" and "},", and DefaultParse passes that text to
            // ParseProtocol.
            ret += "{" + WorldBoss.ToString() + "},";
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
            
            // WorldBoss is an out argument, so ParseProtocol reassigns it whether or not parsing
            // succeeds.
            if(!ProtocolBase.ParseProtocol<DB_WORLDBOSS_DATA>(ref p, out WorldBoss))
                return false;

            return true;
        }
    }
}
