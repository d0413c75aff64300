/*
 * Builds experience tables from rows of key–value tables, one table per numbered exp column, each
 * an array of thresholds indexed by level. Load fills the tables and exposes six of them through
 * static fields, and the instance methods convert between total experience and level on one table.
 * Each array ends up sized to the highest loaded level plus two, and GetMaxLevel, FindLevel and
 * GetExp all depend on that layout.
 */
namespace TELRELIN.GameData
{
    using System.Collections;
    using System.Collections.Generic;

    public class  _EXPDATA_  : _GAMEDATA_<uint, _EXPDATA_>
    {
        public static _EXPDATA_ g_PlayerExp = null;
        public static _EXPDATA_ g_HeroExp = null;
        public static _EXPDATA_ g_FriendLimit = null;
        public static _EXPDATA_ g_EnergyLimit = null;
        public static _EXPDATA_ g_CostLimit = null;
        public static _EXPDATA_ g_ItemExp = null;
        private long[]      qExp;

        public static void   Load(List<Hashtable> Data_list)
        {
            if (null == Data_list)   return;  //防呆
            // Existing entries get m_Valid set to false before removal, so a reload leaves none of
            // them flagged valid.
            if (null != m_datas)
            {
                foreach (_EXPDATA_ exp_data in m_datas.Values)
                {
                    exp_data.m_Valid = false;
                }
                m_datas.Clear();
            }

            uint iTable = 0;

            // The table count is the first row's key count minus one, which fits only if that row
            // holds level plus one exp column per table; the list must have at least one row.
            m_datas = new SortedList<uint, _EXPDATA_>(Data_list[0].Count - 1);

            int[]   aLevels = new int[Data_list[0].Count - 1];

            uint iCnt = 0;
            for (iTable = 0; iTable < aLevels.Length; iTable++)
            {
                _EXPDATA_ aEXP = new _EXPDATA_();
                aEXP.qExp = new long[300];

                m_datas.Add(iTable, aEXP);
                aLevels[iCnt] = 0;
                iCnt++;
            }

            foreach (Hashtable table in Data_list)
            {
                if (!table.Contains("level"))
                {
                    continue;
                }

                int level = System.Convert.ToInt32(table["level"]);
                foreach (string str in table.Keys)
                {
                    if (!str.StartsWith("exp"))
                    {
                        continue;
                    }
                    // The text after "exp" is the table index, so exp0 fills table 0 and exp5
                    // fills table 5; the row's level picks the slot and must be below 300.
                    uint iIndex = System.Convert.ToUInt32(str.Substring(3));
                    m_datas[iIndex].qExp[level] = System.Convert.ToInt64(table[str]);
                    
                    if (aLevels[iIndex] < level)
                    {
                        aLevels[iIndex] = level;
                    }
                }
            }
            foreach (var a in m_datas)
            {
                // Trimming to the top level + 2 and copying the last threshold into the extra slot
                // means that a top level of 99 gives length 101, with slot 100 equal to slot 99.
                System.Array.Resize<long>(ref a.Value.qExp, aLevels[a.Key] + 2);
                a.Value.qExp[a.Value.qExp.Length - 1] = a.Value.qExp[a.Value.qExp.Length - 2];
            }
            // Indexes 0 to 5 must all exist, so at least six exp columns are required.
            g_PlayerExp = m_datas[0];
            g_HeroExp = m_datas[1];
            g_FriendLimit = m_datas[2];
            g_EnergyLimit = m_datas[3];
            g_CostLimit = m_datas[4];
            g_ItemExp = m_datas[5];
            
        }

        public byte FindLevel(long exp)
        {
            // BinarySearch needs ascending thresholds and returns the complement of the insertion
            // point on a miss. With thresholds 0, 100 and 250 at levels 1 to 3, exp 180 inserts at
            // 3 and yields level 2, exp 100 matches level 2 directly, and anything past the last
            // threshold yields GetMaxLevel.
            int index = System.Array.BinarySearch<long>(qExp, exp);

            if (~index >= qExp.Length - 1) return (byte)(qExp.Length - 2);
            if (index > 0) return (byte)index;
            if (index == 0) return 1;

            return (byte)(~index - 1);
        }
        public byte FindLevel(long exp, byte rank)
        {
            // Experience is divided by rank first, in whole numbers, so 900 at rank 3 is looked up
            // as 300; rank 0 throws.
            exp /= rank;
            int index = System.Array.BinarySearch<long>(qExp, exp);

            if (~index >= qExp.Length - 1) return (byte)(qExp.Length - 2);
            if (index > 0) return (byte)index;
            if (index == 0) return 1;

            return (byte)(~index - 1);
        }

        public long GetExp(byte level)
        {
            // A level above the table clamps to the top level, so a rank cap or level + 1 past the
            // end still reads a real threshold.
            if (level > GetMaxLevel()) level = GetMaxLevel();
            return qExp[level];
        }

        public byte GetMaxLevel()
        {
            return (byte)(qExp.Length - 2);
        }

        public float GetExpRate(byte level, long exp)
        {
            long begin = GetExp(level);
            long end = GetExp((byte)(level + 1));

            // When level + 1 clamps back to the same threshold, begin equals end and one of these
            // checks returns before the division; otherwise begin 100, end 250 and exp 175 give
            // 0.5.
            if (exp >= begin && exp >= end) return 1;
            if (exp <= begin && exp <= end) return 0;

            return (float)(exp - begin) / ((float)(end - begin));
        }
        public float GetExpRate(byte level, long exp, byte rank)
        {
            exp /= rank;
            long begin = GetExp(level);
            long end = GetExp((byte)(level + 1));

            if (exp >= begin && exp >= end) return 1;
            if (exp <= begin && exp <= end) return 0;

            return (float)(exp - begin) / ((float)(end - begin));
        }
        public byte GetMaxLevelForRank(byte cRank)
        {
            byte level = 0;
            switch ( cRank )
            {
            // Ranks 1 to 10 return fixed caps even when the table is shorter; any other rank falls
            // back to the table's top level.
            case 1: level = 5; break;
            case 2: level = 15; break;
            case 3: level = 25; break;
            case 4: level = 35; break;
            case 5: level = 45; break;
            case 6: level = 55; break;
            case 7: level = 65; break;
            case 8: level = 75; break;
            case 9: level = 85; break;
            case 10: level = 99; break;
            default: level = (byte)(qExp.Length - 2);
                break;
            }
            return level;
        }
        public long GetMaxExp()
        {
            return GetExp(GetMaxLevel());
        }
        public long GetMaxExpForRank(byte cRank)
        {
            byte level = 0;
            switch ( cRank )
            {
            case 1: level = 5; break;
            case 2: level = 15; break;
            case 3: level = 25; break;
            case 4: level = 35; break;
            case 5: level = 45; break;
            case 6: level = 55; break;
            case 7: level = 65; break;
            case 8: level = 75; break;
            case 9: level = 85; break;
            case 10: level = 99; break;
            // GetExp clamps afterwards, so a cap beyond the table returns the last threshold.
            default: level = GetMaxLevel();
                break;
            }
            return GetExp(level);
        }
    }
}
