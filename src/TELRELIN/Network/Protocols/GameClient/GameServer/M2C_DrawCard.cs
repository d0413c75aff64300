/*
 * Reply to a draw. It carries the draw type, a resource-change message, a point message, an array
 * of 64-bit IDs and an array of DB_HEROBOOK_DATA records. Packing writes these in that order after
 * the optional ID and base content, nesting the two messages and handing both arrays to the array
 * packer. Unpacking and text parsing read them back in the same order, so any new field must go at
 * the same position in every method.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// M2C_DrawCard
    /// </summary>
    public class M2C_DrawCard : ProtocolBase
    {
        public M2C_DrawCard()
        {
            ID = ProtocolID.M2C_DrawCard;
        }

        /// <summary>
        /// 抽卡类型
        /// </summary>
        public byte DrawType;
        /// <summary>
        /// 资源增减信息
        /// </summary>
        public M2C_Resources Resource = new M2C_Resources();
        /// <summary>
        /// 积分
        /// </summary>
        public M2C_UpdatePoint Point = new M2C_UpdatePoint();
        /// <summary>
        /// 冒险者列表
        /// </summary>
        public long[] heros = new long[0];
        /// <summary>
        /// 当前抽卡的英雄数组
        /// </summary>
        public DB_HEROBOOK_DATA[] HeroBookList = new DB_HEROBOOK_DATA[0];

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
            packer.Pack_byte(DrawType);
            // Both nested messages are written with the flag false, the value the reader also
            // passes to GetProtocolBase, so the two sides stay aligned.
            packer.PackProtocolBase(Resource, false);
            packer.PackProtocolBase(Point, false);
            packer.PackArray(heros);
            packer.PackArray(HeroBookList);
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
            DrawType = Unpacker.Get_byte();
            // Unpacking replaces the instances created by the field initializers with the ones the
            // reader returns.
            Resource = Unpacker.GetProtocolBase<M2C_Resources>(false);
            Point = Unpacker.GetProtocolBase<M2C_UpdatePoint>(false);
            heros = Unpacker.GetArray_int64();
            HeroBookList = Unpacker.GetArray_ProtocolBase<DB_HEROBOOK_DATA>();
        }

        public override string DefaultToString()
        {
            string s = base.DefaultToString();
            if (s != string.Empty) s = "{" + s + "},";
            s += DrawType.ToString("x") + ",";
            // ToString is called directly on Resource and Point, so both must be non-null here; a
            // freshly constructed message meets this through its initializers.
            s += "{" + Resource.ToString() + "},";
            s += "{" + Point.ToString() + "},";
            s += ArrayToString(heros) + ",";
            s += ArrayToString(HeroBookList) + ",";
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
            if (!ParseByte(ref p, ref DrawType))
            {
                return false;
            }
            // Resource and Point are out arguments, so each is reassigned even when its parse
            // fails, and may no longer hold the initializer's instance afterwards.
            if (!ParseProtocol<M2C_Resources>(ref p, out Resource))
            {
                return false;
            }
            if (!ParseProtocol<M2C_UpdatePoint>(ref p, out Point))
            {
                return false;
            }
            if (!ParseArray(ref p, out heros))
            {
                return false;
            }
            if (!ParseArray<DB_HEROBOOK_DATA>(ref p, out HeroBookList))
            {
                return false;
            }
            // Reaching this line means every field, from DrawType through HeroBookList, parsed in
            // order.
            return true;
        }
    }
}
