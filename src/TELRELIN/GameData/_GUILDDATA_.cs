/*
 * Loads guild tables the same way as the experience tables: one level-indexed threshold array per
 * numbered exp column, trimmed to the top level plus two, with the first two tables exposed
 * through static fields. Static lookups give contribution and crystal amounts per attempt, and
 * TotalContribution returns running sums of the contribution amounts.
 */
namespace TELRELIN.GameData
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class  _GUILDDATA_  : _GAMEDATA_<uint, _GUILDDATA_>
    {
        public static _GUILDDATA_ g_MemberNumber = null;
        public static _GUILDDATA_ g_LevelExp = null;
        public static _GUILDDATA_ g_GuildBattle = null;
        private long[] qExp;

        public static void Load(List<Hashtable> Data_list)
        {
            if (null == Data_list) return;  //防呆
            if (null != m_datas)
            {
                foreach (_GUILDDATA_ guild_data in m_datas.Values)
                {
                    guild_data.m_Valid = false;
                }
                m_datas.Clear();
            }

            uint iTable = 0;

            // The table count is the first row's key count minus one, so that row must carry level
            // plus every exp column.
            m_datas = new SortedList<uint, _GUILDDATA_>(Data_list[0].Count - 1);

            int[] aLevels = new int[Data_list[0].Count - 1];

            uint iCnt = 0;
            for (iTable = 0; iTable < aLevels.Length; iTable++)
            {
                _GUILDDATA_ aEXP = new _GUILDDATA_();
                aEXP.qExp = new long[300];

                m_datas.Add((uint)iTable, aEXP);
                aLevels[iCnt] = 0;
                iCnt++;
            }

            foreach (Hashtable table in Data_list)
            {
                if (!table.Contains("level"))
                {
                    continue;
                }

                int level = Convert.ToInt32(table["level"]);
                foreach (string str in table.Keys)
                {
                    if (!str.StartsWith("exp"))
                    {
                        continue;
                    }
                    uint iIndex = Convert.ToUInt32(str.Substring(3));
                    // Each exp suffix selects the table and the row's level selects the slot,
                    // which must be under 300.
                    m_datas[(uint)iIndex].qExp[level] = Convert.ToInt64(table[str]);

                    if (aLevels[iIndex] < level)
                    {
                        aLevels[iIndex] = level;
                    }
                }
            }
            foreach (var a in m_datas)
            {
                // A top level of 20 gives length 22, with slot 21 copying slot 20, so GetMaxLevel
                // returns 20.
                System.Array.Resize<long>(ref a.Value.qExp, aLevels[a.Key] + 2);
                a.Value.qExp[a.Value.qExp.Length - 1] = a.Value.qExp[a.Value.qExp.Length - 2];
            }

            // At least two exp columns are needed for these two lookups.
            g_MemberNumber = m_datas[0];
            g_LevelExp = m_datas[1];

        }

        public byte FindLevel(long exp)
        {
            int index = System.Array.BinarySearch<long>(qExp, exp);

            // Same lookup as the experience tables: a miss returns the insertion point minus one,
            // and a value beyond the last threshold returns the top level.
            if (~index >= qExp.Length - 1) return (byte)(qExp.Length - 2);
            if (index > 0) return (byte)index;
            if (index == 0) return 1;

            return (byte)(~index - 1);
        }

        public long GetExp(byte level)
        {
            if (level > GetMaxLevel()) level = GetMaxLevel();
            return qExp[level];
        }

        public byte GetMaxLevel()
        {
            return (byte)(qExp.Length - 2);
        }
        public long GetMaxExp()
        {
            return GetExp(GetMaxLevel());
        }
        //------------------------------------------------------------------------------
        public static long GetAddContirbution( byte times )
        {
            // Attempts outside 1 to 10 give 0.
            switch ( times )
            {
            case 1:return 100;
            case 2:return 300;
            case 3:return 500;
            case 4:return 700;
            case 5:return 1000;
            case 6:return 800;
            case 7:return 1000;
            case 8:return 1200;
            case 9:return 1400;
            case 10:return 1600;
            }
            return 0;
        }
        //------------------------------------------------------------------------------
        public static long GetDecCrystal( byte times )
        {
            // Attempts 1 to 5 and 6 to 10 follow separate scales, and any other count gives 0.
            switch ( times )
            {
            case 1: return 1000;
            case 2: return 3000;
            case 3: return 6000;
            case 4: return 8000;
            case 5: return 10000;
            case 6: return 250;
            case 7: return 400;
            case 8: return 600;
            case 9: return 800;
            case 10: return 1000;
            }
            return 0;
        }
        //------------------------------------------------------------------------------
        public static long TotalContribution( byte cCrystalTimes, byte cPointTimes )
        {
            // The crystal column holds running sums of GetAddContirbution for attempts 1 to 5
            // (100, then +300, +500, +700 and +1000), and the point column holds running sums for
            // attempts 6 to 10 (800, then +1000, +1200, +1400 and +1600). For 2 crystal and 3
            // point attempts the total is 400 + 3000 = 3400, and counts outside 1 to 5 add
            // nothing.
            long uMaxContribution = 0;
            switch ( cCrystalTimes )
            {
            case 1: uMaxContribution += 100; break;
            case 2: uMaxContribution += 400; break;
            case 3: uMaxContribution += 900; break;
            case 4: uMaxContribution += 1600; break;
            case 5: uMaxContribution += 2600; break;
            default: uMaxContribution += 0; break;
            }
            switch ( cPointTimes )
            {
            case 1: uMaxContribution += 800; break;
            case 2: uMaxContribution += 1800; break;
            case 3: uMaxContribution += 3000; break;
            case 4: uMaxContribution += 4400; break;
            case 5: uMaxContribution += 6000; break;
            default: uMaxContribution += 0; break;
            }
            return uMaxContribution;
        }
    }
}
