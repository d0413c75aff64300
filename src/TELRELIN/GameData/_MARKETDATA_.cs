/*
 * Reads one market row: a price, plus arrays of hero and item ids.
 */
namespace TELRELIN.GameData
{
    public class _MARKETDATA_ :_GAMEDATA_<_MARKETDATA_>
    {
        public int nPrice = GetInt("price");
        public uint[] uHeros = GetUIntArray("heros");
        public uint[] uItems = GetUIntArray("items");
    }
}
