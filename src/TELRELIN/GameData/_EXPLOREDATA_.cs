/*
 * Loads the exploration table column by column instead of row by row. Load counts the map rows,
 * then builds one instance per Type value, ten in all, each with an nProbs array holding one slot
 * per map. Every accepted row writes its prob0 to prob9 values into those instances at the same
 * map index. The static g_ fields then name each column instance, so a lookup reads like
 * g_RewardExp.nProbs[mapIndex].
 */
using System.Collections.Generic;
using System.Collections;

namespace TELRELIN.GameData
{
    public class _EXPLOREDATA_ : _GAMEDATA_<_EXPLOREDATA_>
    {
        public enum ExploreType
        {
            TYPE_HERO = 500,
            TYPE_EQUIP = 501,
            TYPE_ITEM = 502,
            TYPE_DEFAULT = -1,
        }
        public enum ExploreLevel
        {
            SIMPLE = 0,
            COMMON = 1,
            HARD = 2,
            DEFAULT = 3,
        }

        /// <summary>
        /// Each member's ordinal is both the key of its column instance in m_datas and the suffix
        /// of its source column, so AWARDID reads prob0 and MAPNAME reads prob9; COUNT (10) bounds
        /// both loops in Load.
        /// </summary>
        public enum Type
        {
            AWARDID,
            CLASSTYPE,
            REWARD_EXP,
            REWARD_MONEY,
            REWARD_REPUTATION,
            REWARD_ITEM,
            REWARD_HEOR,
            PROBABILITY,
            STARFIXED,
            MAPNAME,
            COUNT
        }

        public uint     uID         = GetUInt("prob0");
        public string   pMapName    = GetString("mapname");
        public string   pMapAtlas   = GetString("atlas");               // 圖片
        public string   pMapSprite  = GetString("sprite");              // 圖示
        public uint     uMapLevel   = GetUInt("maplevel");
        public uint     uItemCount  = GetUInt("itemcount");

        /* Data */
        public int[]    nProbs;

        /* RawData */
        public static _EXPLOREDATA_ g_Award;                        // 0.冒險獎勵ID(AwardReward＿(*)資料表的ID)
        public static _EXPLOREDATA_ g_ClassType;                    // 1.冒險職業類型(冒險隊的等級越高可以探索更高難度，職業越符合地圖可以有越高的勝率)[500: TYPE_HERO(英雄)][501: TYPE_EQUIP(特裝)][502: TYPE_ITEM(道具)]
        public static _EXPLOREDATA_ g_RewardExp;                    // 2.冒險獎勵經驗值(亂數:最少經驗, 最多經驗, 最少出現勝率, 最多出現勝率)
        public static _EXPLOREDATA_ g_RewardMoney;                  // 3.冒險獎勵金錢(亂數:最少金錢, 最多金錢, 最少出現勝率, 最多出現勝率)
        public static _EXPLOREDATA_ g_RewardReputation;             // 4.冒險獎勵懸賞(亂數:最少, 最多, 最少出現勝率, 最多出現勝率)
        public static _EXPLOREDATA_ g_RewardItem;                   // 5.冒險獎勵道具(組合亂數:最少 A 道具, 最多 A 道具, 最少 B 道具, 最多 B 道具, 最少 C 道具, 最多 C 道具, 最少 出現 A 道具勝率,...)
        public static _EXPLOREDATA_ g_RewardHero;                   // 6.冒險獎勵英雄(亂數:最少, 最多, 最少出現勝率, 最多出現勝率)
        public static _EXPLOREDATA_ g_Probability;                  // 7.冒險機率(單一亂數,要取得完整亂數要累計所有前面的機率)
        public static _EXPLOREDATA_ g_StarFixed;                    // 8.死亡固定天數(整數)
        public static _EXPLOREDATA_ g_MapName;

 

        /// <summary>
        /// Hides the base Load. A null list returns at once and keeps the previous tables;
        /// otherwise the old list is cleared before it is replaced, so any code still holding that
        /// list sees it empty.
        /// </summary>
        public static new void Load(List<Hashtable> Data_list)
        {
            if (Data_list == null)
                return;

            if (m_datas != null)
                m_datas.Clear();

            m_datas = new SortedList<uint, _EXPLOREDATA_>();

            // Rows are counted by the presence of the prob0 key, but the fill loop skips rows
            // whose prob0 reads as 0. Such rows still take a slot, and because nindex only
            // advances on accepted rows, the spare slots are zeros at the end of every array.
            // Example: four rows with prob0, one of them 0, give arrays of length 4 whose last
            // slot is 0.
            int nMapCount = 0;
            foreach (Hashtable Data_table in Data_list)
            {
                if (Data_table.Contains("prob0"))
                    ++nMapCount;
            }

            for (uint i = 0; i < (uint)Type.COUNT; ++i)
            {
                _EXPLOREDATA_ Data = new _EXPLOREDATA_();
                Data.id = i;
                Data.nProbs = new int[nMapCount];

                m_datas.Add(i, Data);
            }

            int nindex = 0;
            foreach (Hashtable Data_table in Data_list)
            {
                // Setting m_Table first makes the Get calls below read from this row.
                m_Table = Data_table;

                // 若沒有任何 id 則捨棄
                if (GetUInt("prob0") == 0)
                    continue;
                
                for (int j = 0; j < (int)Type.COUNT; ++j)
                {
                    // Values[j] is the instance with key j because the SortedList keys run 0 to 9
                    // in order, so column probj lands in the j-th instance.
                    m_datas.Values[j].nProbs[nindex] = GetInt("prob" + j);
                }
                ++nindex;
            }

            g_Award             = m_datas.Values[(int)Type.AWARDID];
            g_ClassType         = m_datas.Values[(int)Type.CLASSTYPE];
            g_RewardExp         = m_datas.Values[(int)Type.REWARD_EXP];
            g_RewardMoney       = m_datas.Values[(int)Type.REWARD_MONEY];
            g_RewardReputation  = m_datas.Values[(int)Type.REWARD_REPUTATION];
            g_RewardItem        = m_datas.Values[(int)Type.REWARD_ITEM];
            g_RewardHero        = m_datas.Values[(int)Type.REWARD_HEOR];
            g_Probability       = m_datas.Values[(int)Type.PROBABILITY];
            g_StarFixed         = m_datas.Values[(int)Type.STARFIXED];
            g_MapName           = m_datas.Values[(int)Type.MAPNAME];
        }
    }
}
