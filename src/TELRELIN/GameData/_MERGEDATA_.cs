/*
 * Holds a merge row with a level-up probability and five skill values; the three constants add up
 * to 1000.
 */
namespace TELRELIN.GameData
{
    public class _MERGEDATA_ : _GAMEDATA_<_MERGEDATA_>
    {
        public const int MERGE_PROB1 = 500;
        public const int MERGE_PROB2 = 300;
        public const int MERGE_PROB3 = 200;

        public int      nLevelUpProb    = GetInt("prob");
        public uint[]   uMergeSkill     = GetUIntToArray("skill", 5);
    }
}
