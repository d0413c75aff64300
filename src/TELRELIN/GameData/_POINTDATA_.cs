namespace TELRELIN.GameData
{
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Stage table. Each row is one point (stage) of a map; the points of a map share its Group,
    /// and the map itself is shown from the point whose id equals the group.
    /// </summary>
    public class _POINTDATA_ : _GAMEDATA_<_POINTDATA_>
    {
        /// <summary>
        /// Victory or entry rule of a point; 0 is plain elimination.
        /// </summary>
        public enum Type
        {
            HP_ABOVE = 1,                       // 剩餘血量不低於 VictoryParam[0] (千分比)
            HP_BELOW,                           // 剩餘血量不高於 VictoryParam[0] (千分比)
            HERO_ALIVE,                         // 存活英雄至少 VictoryParam[0] 人
            STAGE_VICTORYTYPE_PEOPEL,           // 出擊人數至少 VictoryParam[0]
            STAGE_VICTORYTYPE_PEOPEL_UP,        // 出擊人數至多 VictoryParam[0]
            STAGE_VICTORYTYPE_ANDELEMENT,       // 出擊英雄屬性皆在 VictoryParam 之中
            STAGE_VICTORYTYPE_ORELEMENT,        // VictoryParam 的屬性皆須有英雄
        }

        public uint     Group           = GetUInt("group");
        public string   PointName       = GetString("name");
        public string   ChapterName     = GetString("chapter");
        public string   MapName         = GetString("mapname");
        public string   MapSprite       = GetString("mapsprite");
        public float    MapX            = GetFloat("map_x");
        public float    MapY            = GetFloat("map_y");
        public string   Background      = GetString("background");
        public int      BossDistance    = GetInt("boss_distance");
        /// <summary>
        /// One entry per wave, holding its monster count; the last wave is the boss wave.
        /// </summary>
        public int[]    Round           = GetIntArray("round");
        public uint[]   Boss            = GetUIntArray("boss");
        public uint[]   Chief           = GetUIntArray("chief");
        public uint[]   Monster         = GetUIntArray("monster");
        public int[]    Prob            = GetIntArray("prob");              // Monster 各自的出現機率
        public int[]    nRuneProb       = GetIntArray("rune_prob");
        public int[]    nBallProb       = GetIntArray("ball_prob");
        public int      Ap              = GetInt("ap");
        public int      Money           = GetInt("money");
        public int      Exp             = GetInt("exp");
        public long     HeroExp         = GetLong("hero_exp");
        public Type     VictoryType     = (Type)GetByte("victory_type");
        public int[]    VictoryParam    = GetIntArray("victory_param");
        public uint     BeforeDialog    = GetUInt("before_dialog");
        public uint     WithinDialog    = GetUInt("within_dialog");
        public uint     AfterDialog     = GetUInt("after_dialog");
        public uint     Before          = GetUInt("before");                // 前置關卡
        public uint[]   OpenHero        = GetUIntArray("open_hero");        // 開放所需圖鑑英雄
        public byte     DayClear        = GetByte("day_clear");             // 每日限通關一次

        /// <summary>
        /// The first point loaded of each group, keyed by group.
        /// </summary>
        public static SortedList<uint, _POINTDATA_> g_MapGroup = new SortedList<uint, _POINTDATA_>();

        public _POINTDATA_()
        {
            if (m_Table != null && !g_MapGroup.ContainsKey(Group))
                g_MapGroup.Add(Group, this);
        }

        public static new void Load(List<Hashtable> Data_list)
        {
            g_MapGroup = new SortedList<uint, _POINTDATA_>();
            _GAMEDATA_<_POINTDATA_>.Load(Data_list);
        }

        /// <summary>
        /// The groups of all maps, in order.
        /// </summary>
        public static List<uint> GetMaps()
        {
            return new List<uint>(g_MapGroup.Keys);
        }

        /// <summary>
        /// Every point of one group, in id order.
        /// </summary>
        public static List<_POINTDATA_> GetMapData(uint group)
        {
            List<_POINTDATA_> list = new List<_POINTDATA_>();
            foreach (_POINTDATA_ data in m_datas.Values)
            {
                if (data.Group == group)
                    list.Add(data);
            }
            return list;
        }
    }
}
