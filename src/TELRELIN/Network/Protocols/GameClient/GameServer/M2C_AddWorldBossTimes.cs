/*
 * Defines a message with no fields of its own. The ID names the event, and every conversion only
 * passes through to the base class.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_AddWorldBossTimes : ProtocolBase
    {	
        public M2C_AddWorldBossTimes()
            : base()
        {
            ID=ProtocolID.M2C_AddWorldBossTimes;
        }

        /// <summary>
        /// With packID the buffer starts with the four-byte ID; anything after it comes from
        /// base.PackMembers.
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
		}
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker=new BinaryUnpacker(UnpackData);

           	if (unpackID)
			{
            	ID = (ProtocolID)unpacker.GetU32();
            }
			UnpackMembers(ref unpacker);
            // Records the position after the base fields, which is just past the ID when the base
            // reads nothing.
            UnpackedIndex=unpacker.Index;
        }
        
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
		}
        public override string DefaultToString()
        {
            string ret=base.DefaultToString();
            // The text is empty unless the base returns something, and in that case it is wrapped
            // as "{...},".
            if (ret != string.Empty)
                ret = "{" + ret + "}," ;
            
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
            

            // Returns true whether or not a braced base section was present or parsed.
            return true;
        }
    }
}
