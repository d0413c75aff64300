/*
 * Reply holding two nested messages, an M2C_Resources and an M2C_UpdatePoint. Both are packed in
 * that order after the optional ID and base content, using the flag false, and read back with the
 * same flag. The order and the flag must match on both sides.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// M2C_EnergyResume
    /// </summary>
    public class M2C_EnergyResume : ProtocolBase
    {
        public M2C_EnergyResume()
        {
            ID = ProtocolID.M2C_EnergyResume;
        }

        /// <summary>
        /// 体力信息
        /// </summary>
        public M2C_Resources resources;
        /// <summary>
        /// 免费次数额
        /// </summary>
        public M2C_UpdatePoint points;

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {

            // < packet's bytes
            base.PackMembers(ref packer);
            // resources and points have no initializer, so they stay null until the caller,
            // UnpackMembers or DefaultParse assigns them.
            packer.PackProtocolBase(resources, false);
            packer.PackProtocolBase(points, false);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);

            UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {

            // < packet's bytes
            base.UnpackMembers(ref Unpacker);
            resources = Unpacker.GetProtocolBase<M2C_Resources>(false);
            // points is read only after resources has consumed its bytes, matching the order in
            // PackMembers.
            points = Unpacker.GetProtocolBase<M2C_UpdatePoint>(false);
        }

        public override string DefaultToString()
        {
            string s = base.DefaultToString();
            if (s != string.Empty) s = "{" + s + "},";
            // A null member joins as empty text, giving "{},".
            s += "{" + resources + "},";
            s += "{" + points + "},";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            if (p[0] == '{')
            {
                string s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    int i = s.IndexOf("},");
                    if (i >= 0) p = s.Substring(i + 2);
                }
            }
            // A failure on resources returns before points is parsed, leaving points as it was.
            // resources itself is reassigned anyway, because it is an out argument.
            if (!ParseProtocol<M2C_Resources>(ref p, out resources))
            {
                return false;
            }
            if (!ParseProtocol<M2C_UpdatePoint>(ref p, out points))
            {
                return false;
            }
            return true;
        }
    }
}
