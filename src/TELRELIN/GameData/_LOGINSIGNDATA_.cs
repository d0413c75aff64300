/*
 * Holds one login sign-in reward row: an id plus uint amounts of reputation, money, points, AP and
 * experience, and item and hero values.
 */
namespace TELRELIN.GameData
{
    public class _LOGINSIGNDATA_ : _GAMEDATA_<_LOGINSIGNDATA_>
    {
        public uint uID         = GetUInt("id");
        public uint uReputation =GetUInt("reputation");
        public uint uMoney      =GetUInt("money");
        public uint uPoint      =GetUInt("point");
        public uint uAP         =GetUInt("ap");
        public uint uExp        = GetUInt("exp");
        public uint uItem       = GetUInt("item");
        public uint uHero       = GetUInt("hero");
    }
}
