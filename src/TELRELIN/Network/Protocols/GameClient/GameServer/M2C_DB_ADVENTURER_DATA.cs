/*
 * Holds one adventurer's stored state: IDs, level, rank, flags, experience, equipped skill IDs,
 * several counters, a seed and two timestamps. It has two binary paths. PackMembers and
 * UnpackMembers copy every field as stored. Pack and Unpack write the same field sequence, but
 * turn the two timestamps into milliseconds remaining on the way out and back into absolute times
 * on the way in. After Unpack, those timestamps are milliseconds on Unity's realtimeSinceStartup
 * clock, which IsSleep and GetExploreBackTime depend on.
 */
using System;


using UnityEngine;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// M2C_DB_ADVENTURER_DATA
    /// </summary>
    public class M2C_DB_ADVENTURER_DATA : ProtocolBase
    {
        public M2C_DB_ADVENTURER_DATA()
        {
            ID = ProtocolID.M2C_DB_ADVENTURER_DATA;
        }

        
        public long lLoginID;
        // m直接使用数据库中的u_id
        public long lUniqueID;
        /// <summary>
        /// 冒险者的ID
        /// </summary>
		// 告诉客户端，该冒险者角色的职业
        public uint uAdventurerID;
        /// <summary>
        /// 等级
        /// </summary>
        public byte cLevel;
        /// <summary>
        /// rank
        /// </summary>
        public byte cRank;
        /// <summary>
        /// 标志位
        /// </summary>
        public uint uFlag;
        /// <summary>
        /// 经验
        /// </summary>
        public long lExp;
        /// <summary>
        /// 已装备技能
        /// </summary>
        public uint[] uSkills = new uint[3];
        public uint uPecuiliarity;
        public ushort uFeeling;
        /// <summary>
        /// 冒险次数
        /// </summary>
        public uint uExplore;
        /// <summary>
        /// seed
        /// </summary>
        public int nSeed;
        /// <summary>
        /// 冒险结束时间
        /// </summary>
        public long lExploreBackTime;
        /// <summary>
        /// 苏醒时间
        /// </summary>
        public long lSleepTime;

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
            packer.Pack_int64(lLoginID);
            packer.Pack_int64(lUniqueID);

            packer.Pack_uint32(uAdventurerID);
            packer.Pack_byte(cLevel);
            packer.Pack_byte(cRank);
            packer.Pack_uint32(uFlag);
            packer.Pack_int64(lExp);
            // uSkills starts with three slots, but the array is packed whole, so the count on the
            // wire is whatever the current array holds.
            packer.PackArray(uSkills);
            packer.Pack_uint32(uPecuiliarity);
            packer.Pack_uint16(uFeeling);
            packer.Pack_uint32(uExplore);
            packer.Pack_int32(nSeed);
            packer.Pack_int64(lExploreBackTime);
            packer.Pack_int64(lSleepTime);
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
            lLoginID = Unpacker.Get_int64();
            lUniqueID = Unpacker.Get_int64();

            uAdventurerID = Unpacker.Get_uint32();
            cLevel = Unpacker.Get_byte();
            cRank = Unpacker.Get_byte();
            uFlag = Unpacker.Get_uint32();
            lExp = Unpacker.Get_int64();
            // The unpacked array replaces the three-slot default, so its length comes from the
            // data and may differ from three.
            uSkills = Unpacker.GetArray_uint32();
            uPecuiliarity = Unpacker.Get_uint32();
            uFeeling = Unpacker.Get_uint16();
            uExplore = Unpacker.Get_uint32();
            nSeed = Unpacker.Get_int32();
            lExploreBackTime = Unpacker.Get_int64();
            lSleepTime = Unpacker.Get_int64();
        }

        public override string DefaultToString()
        {
            string s = base.DefaultToString();
            if (s != string.Empty) s = "{" + s + "},";
            s += lLoginID.ToString("x") + ",";
            s += lUniqueID.ToString("x") + ",";
            s += uAdventurerID.ToString("x") + ",";
            s += cLevel.ToString("x") + ",";
            s += cRank.ToString("x") + ",";
            s += uFlag.ToString("x") + ",";
            s += lExp.ToString("x") + ",";
            s += ArrayToString(uSkills) + ",";
            s += uPecuiliarity.ToString("x") + ",";
            s += uFeeling.ToString("x") + ",";
            s += uExplore.ToString("x") + ",";
            // nSeed is signed, so a negative seed prints as eight hex digits in two's complement;
            // -1 gives "ffffffff".
            s += nSeed.ToString("x") + ",";
            s += lExploreBackTime.ToString("x") + ",";
            s += lSleepTime.ToString("x") + ",";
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
            if (!ParseLong(ref p, ref lLoginID))
            {
                return false;
            }
            if (!ParseLong(ref p, ref lUniqueID))
            {
                return false;
            }
            if (!ParseUInt(ref p, ref uAdventurerID))
            {
                return false;
            }
            if (!ParseByte(ref p, ref cLevel))
            {
                return false;
            }
            if (!ParseByte(ref p, ref cRank))
            {
                return false;
            }
            if (!ParseUInt(ref p, ref uFlag))
            {
                return false;
            }
            if (!ParseLong(ref p, ref lExp))
            {
                return false;
            }
            if (!ParseArray(ref p, out uSkills))
            {
                return false;
            }
            if (!ParseUInt(ref p, ref uPecuiliarity))
            {
                return false;
            }
            if (!ParseUShort(ref p, ref uFeeling))
            {
                return false;
            }
            if (!ParseUInt(ref p, ref uExplore))
            {
                return false;
            }
            if (!ParseInt(ref p, ref nSeed))
            {
                return false;
            }
            if (!ParseLong(ref p, ref lExploreBackTime))
            {
                return false;
            }
            if (!ParseLong(ref p, ref lSleepTime))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each access builds a new instance, so callers may change the result freely. It sets the
        /// adventurer ID to 1001, level and rank to 1, and every other field to zero, and uSkills
        /// keeps its three slots.
        /// </summary>
        public static M2C_DB_ADVENTURER_DATA Empty
        {
            get
            {
                M2C_DB_ADVENTURER_DATA p = new M2C_DB_ADVENTURER_DATA();
                p.lLoginID = 0x00000000;
                p.lUniqueID = 0x00000000;
                p.uAdventurerID = 1001;
                p.cLevel = 0x01;
                p.cRank = 0x01;
                p.uFlag = 0x00000000;
                p.lExp = 0x00000000;
                p.uSkills[0] = 0x00000000;
                p.uSkills[1] = 0x00000000;
                p.uSkills[2] = 0x00000000;
                p.uPecuiliarity = 0x00000000;
                p.uFeeling = 0x00000000;
                p.uExplore = 0x00000000;
                p.nSeed = 0x00000000;
                p.lExploreBackTime = 0x00000000;
                p.lSleepTime = 0x00000000;

                return p;
            }
        }

        /// <summary>
        /// Writes fields in the same order as PackMembers, but without calling base.PackMembers,
        /// and it sends the two timestamps as time remaining rather than as stored values.
        /// </summary>
        public override void Pack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            packer.Pack_int64(lLoginID);
            packer.Pack_int64(lUniqueID);

            packer.Pack_uint32(uAdventurerID);
            packer.Pack_byte(cLevel);
            packer.Pack_byte(cRank);
            packer.Pack_uint32(uFlag);
            packer.Pack_int64(lExp);
            packer.PackArray(uSkills);
            packer.Pack_uint32(uPecuiliarity);
            packer.Pack_uint16(uFeeling);
            packer.Pack_uint32(uExplore);
            packer.Pack_int32(nSeed);
            // Here lExploreBackTime is compared with DateTime.Now.Ticks, so it is read as a tick
            // count in 100-nanosecond units. A time still ahead is sent as the milliseconds left:
            // 50,000,000 ticks ahead gives 5000.
            if (System.DateTime.Now.Ticks <= lExploreBackTime)
            {
                packer.Pack_int64((long)
                    ((new DateTime(lExploreBackTime) - System.DateTime.Now).TotalMilliseconds));
            }
            else
            {
                // 冒险已结束
                packer.Pack_int64(0);
            }

            // As with the explore time, a sleep time already past sends 0, so the receiver never
            // gets a negative remainder.
            if (System.DateTime.Now.Ticks <= lSleepTime)
            {
                packer.Pack_int64((long)
                    ((new DateTime(lSleepTime) - System.DateTime.Now).TotalMilliseconds));
            }
            else
            {
                // 已苏醒
                packer.Pack_int64(0);
            }
            Data = packer.GetBuffer();
        }

        /// <summary>
        /// Reverses Pack on the receiving side. Each remaining-milliseconds value is added to the
        /// current realtimeSinceStartup in milliseconds, giving an absolute time on that clock
        /// instead of DateTime ticks. Like Pack, it does not go through the base class.
        /// </summary>
        public override void Unpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            lLoginID = unpacker.Get_int64();
            lUniqueID = unpacker.Get_int64();

            uAdventurerID = unpacker.Get_uint32();
            cLevel = unpacker.Get_byte();
            cRank = unpacker.Get_byte();
            uFlag = unpacker.Get_uint32();
            lExp = unpacker.Get_int64();
            uSkills = unpacker.GetArray_uint32();
            uPecuiliarity = unpacker.Get_uint32();
            uFeeling = unpacker.Get_uint16();
            uExplore = unpacker.Get_uint32();
            nSeed = unpacker.Get_int32();
            // Example: with realtimeSinceStartup at 12.5 s and 3000 ms remaining, lExploreBackTime
            // becomes 12500 + 3000 = 15500.
            lExploreBackTime = (long)(Time.realtimeSinceStartup * 1000.0f) + unpacker.Get_int64();
            lSleepTime = (long)(Time.realtimeSinceStartup * 1000.0f)+ unpacker.Get_int64();


            UnpackedIndex = unpacker.Index;
        }

        /// <summary>
        /// Meaningful only after Unpack has put lSleepTime on the realtimeSinceStartup millisecond
        /// clock; it is true while that time is still strictly ahead. A record filled by
        /// DefaultUnpack or DefaultParse holds raw stored values, which this comparison does not
        /// convert.
        /// </summary>
        public bool IsSleep()
        {
            return lSleepTime > (long)(Time.realtimeSinceStartup * 1000.0f);
        }

        /// <summary>
        /// Returns the milliseconds left, never negative. With 15500 stored and the clock at 13.0 s
        /// it returns 2500; once the clock passes 15.5 s it returns 0.
        /// </summary>
        public long GetExploreBackTime()
        {
            if (lExploreBackTime < (long)(Time.realtimeSinceStartup * 1000.0f)) return 0;
            return lExploreBackTime - (long)(Time.realtimeSinceStartup * 1000.0f);
        }
    }
}
