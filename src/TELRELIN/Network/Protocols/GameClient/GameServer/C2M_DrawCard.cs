/*
 * Request message carrying a draw type and a draw count, each one byte wide, so each ranges 0 to
 * 255. Binary packing writes an optional 32-bit ID, then the base-class content, then DrawType and
 * Times. Unpacking reads the same sequence, so the pack and unpack methods must change together.
 * The text form mirrors this order, with each field in hex followed by a comma.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// C2M_DrawCard
    /// </summary>
    public class C2M_DrawCard : ProtocolBase
    {
        //表列
        public   enum Colume {
            /// <summary>
            /// Members run 0 to 7 with COUNT = 8 after the last, so COUNT can size an array indexed
            /// by this enum.
            /// </summary>
            HEROID=0,//英雄id
            RANK=1,//英雄品级
            FREEONEDRAW=2,// 单次普通
            FREETENDRAW=3,// 十次免费
            POINTONEDRAW=4,// 单次积分
            POINTTENDRAW=5,// 十次积分
            SPECIALONEDRAW=6,// 单次特殊
            SPECIALTENDRAW=7,// 十次特殊
            COUNT=8//列总数
        }
        public C2M_DrawCard()
        {
            ID = ProtocolID.C2M_DrawCard;
        }

        /// <summary>
        /// 抽卡类型（必填）
        ///  与卡池表匹配
        ///  免费
        ///  碎片
        ///  金币
        ///  钻石
        /// </summary>
        public byte DrawType;
        
        /// <summary>
        /// 抽卡次数（必填）
        /// </summary>
        public byte Times;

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
            packer.Pack_byte(Times);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);

            // Records how far the reader got, so a caller can find where any bytes after this
            // message begin.
            UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {

            // < packet's bytes
            base.UnpackMembers(ref Unpacker);
            DrawType = Unpacker.Get_byte();
            Times = Unpacker.Get_byte();
        }

        public override string DefaultToString()
        {
            string s = base.DefaultToString();
            if (s != string.Empty) s = "{" + s + "},";
            // Fields print in hex: a DrawType of 10 and a Times of 1 give "a,1,".
            s += DrawType.ToString("x") + ",";
            s += Times.ToString("x") + ",";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty input counts as success and leaves both fields unchanged.
            if (p == string.Empty) return true;
            if (p[0] == '{')
            {
                string s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    // p moves past the first "}," after the base text only when the base parse
                    // succeeds; the byte fields are then read from what follows.
                    int i = s.IndexOf("},");
                    if (i >= 0) p = s.Substring(i + 2);
                }
            }
            if (!ParseByte(ref p, ref DrawType))
            {
                return false;
            }
            if (!ParseByte(ref p, ref Times))
            {
                return false;
            }
            return true;
        }
    }
}
