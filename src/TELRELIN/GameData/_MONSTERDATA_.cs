/*
 * Reads one monster row: display assets, element, skills, drops and buffs. It also reads base
 * stats (Attr) and per-level growth (Add), which CalcLevelAttr combines into stats for a given
 * level.
 */
namespace TELRELIN.GameData
{
    public class _MONSTERDATA_ : _GAMEDATA_<_MONSTERDATA_>
    {
        public string pName = GetString("name");
        public string pAtlas = GetString("atlas");
        public string pSprite = GetString("sprite");
        public string pModel = GetString("model");
        public float fScale = GetFloat("scale", 1);
        public uint uElement = GetUInt("element");
        public _ATTRIBDATA_ Attr = _ATTRIBDATA_.TryLoadAttribData((p) => { return GetLong(p); });
        /// <summary>
        /// Each growth value is read from the "_add" column, multiplied by 100 and cast to long, so
        /// 1.5 is stored as 150.
        /// </summary>
        public _ATTRIBDATA_ Add = _ATTRIBDATA_.TryLoadAttribData((p) => { return (long)(GetFloat(p+"_add") * 100); });
        public int nAction = GetInt("action");
        public uint[] uMagics = GetUIntArray("magics");
        public byte cDropRank = GetByte("drop_rank");
        public uint[] uDropHero = GetUIntArray("drop_hero");
        public uint[] uDropItem = GetUIntArray("drop_item");
        public int[] nDropProb = GetIntArray("drop_prob");
        public uint[] uBuffs = GetUIntArray("buffs");

        public _ATTRIBDATA_ CalcLevelAttr(byte level)
        {
            // Level 5 with HP growth 150 and base 1000 gives 150*4 = 600, then 600/100 = 6, then
            // 1006. Level 1 yields Attr, and level 0 subtracts one level of growth.
            return Add * (level - 1) / 100 + Attr;
        }
    }
}
