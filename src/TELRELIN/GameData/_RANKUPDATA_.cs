/*
 * Holds, for each rank-up entry keyed by a nonzero uint id, nine pairs of item and hero uint
 * arrays, one pair per rank from 1 to 9, read from columns Item1 to Item9 and Hero1 to Hero9.
 */
using System.Collections.Generic;
using System.Collections;

namespace TELRELIN.GameData
{
    public class _RANKUPDATA_ : _GAMEDATA_<uint, _RANKUPDATA_>
    {
        public const int MAX_MATERIAL_NUMBER = 5;
        public const uint ELEMENT_START = 10;   //	以 10(200000) 以上與下 Type 相同之外型做為 強化等級 材料
        public const uint TYPE_START = 20;      //	以 20(400000) 以上且與下 Type 不用之外型做為 強化等級 材料

        /// <summary>
        /// Rank N reads RankNItems and RankNHeros; each array is as long as its column gives.
        /// </summary>
        public uint[] Rank1Items = GetUIntArray("Item1");
        public uint[] Rank1Heros = GetUIntArray("Hero1");

        public uint[] Rank2Items = GetUIntArray("Item2");
        public uint[] Rank2Heros = GetUIntArray("Hero2");

        public uint[] Rank3Items = GetUIntArray("Item3");
        public uint[] Rank3Heros = GetUIntArray("Hero3");

        public uint[] Rank4Items = GetUIntArray("Item4");
        public uint[] Rank4Heros = GetUIntArray("Hero4");

        public uint[] Rank5Items = GetUIntArray("Item5");
        public uint[] Rank5Heros = GetUIntArray("Hero5");

        public uint[] Rank6Items = GetUIntArray("Item6");
        public uint[] Rank6Heros = GetUIntArray("Hero6");

        public uint[] Rank7Items = GetUIntArray("Item7");
        public uint[] Rank7Heros = GetUIntArray("Hero7");

        public uint[] Rank8Items = GetUIntArray("Item8");
        public uint[] Rank8Heros = GetUIntArray("Hero8");

        public uint[] Rank9Items = GetUIntArray("Item9");
        public uint[] Rank9Heros = GetUIntArray("Hero9");

        /// <summary>
        /// Hides the base Load and passes _KeyFunc, so entries are keyed by the uint in the id
        /// column.
        /// </summary>
        public static new void Load(List<Hashtable> Data_list) { Load(Data_list, _KeyFunc); }
        static bool _KeyFunc(out uint key)
        {
            // An id of 0 returns false, so such a row gets no key.
            return ((key = GetUInt("id")) != 0);
        }
    }
}
