/*
 * Sends a set of item records, items, as one array, converting it to bytes and to text. Both forms
 * put the base part first and the array after it, and the packing and parsing methods must keep
 * that pairing.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
   	/// <summary>
	/// M2C:属性变化通知
	/// </summary>
    public class M2C_Items : ProtocolBase
    {	
    	/// <summary>
    	/// Empty by default rather than null.
    	/// </summary>
    	public DB_ITEM_DATA[] items = new DB_ITEM_DATA[]{};

        public M2C_Items()
            : base()
        {
            ID=ProtocolID.M2C_Items;
        }

        /// <summary>
        /// packID adds the four-byte ID at the front, and the receiver must pass the same value as
        /// unpackID.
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
			packer.PackArray(items);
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
			// The element type DB_ITEM_DATA must match what PackArray wrote. The old array is
			// replaced.
			items=Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
		}
        public override string DefaultToString()
        {
            string ret=base.DefaultToString();
            if (ret != string.Empty)
                ret = "{" + ret + "}," ;
            
            // One comma closes the array field, in the same way each scalar field is closed in the
            // other messages.
            ret += ProtocolBase.ArrayToString(items) + ",";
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
            
            // Because items is an out argument, a failed parse still reassigns it.
            if(!ProtocolBase.ParseArray<DB_ITEM_DATA>(ref p, out items))
                return false;

            return true;
        }
    }
}
