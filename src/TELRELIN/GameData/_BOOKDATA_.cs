/*
 * Holds one character profile row tied to an adventurer: display name, atlas and sprite for the
 * picture, occupation, body and birthday details, food likes and dislikes, and uint links to a
 * dialog table, a relationship entry and a bonus point threshold.
 */
namespace TELRELIN.GameData
{
    public class _BOOKDATA_ : _GAMEDATA_<_BOOKDATA_>
    {
        public uint     uAdventurerID =GetUInt("adventurerid"); // 獲得冒險者之道的冒險者ID
        public string   pName   =   GetString("name");          // 名稱
        public string   pAtlas  =   GetString("atlas");         // 圖片
        public string   pSprite =   GetString("sprite");        // 圖示
        public string   pOccupation = GetString("occupation");
        /// <summary>
        /// Height, weight, age, month and day are all kept as strings, so any numeric comparison
        /// has to parse them first.
        /// </summary>
        public string   pHeight =   GetString("height");        // 身高
        public string   pWeight =   GetString("weight");        // 體重
        public string   pAge    =   GetString("age");           // 年齡
        public string   pMonth  =   GetString("month");         // 生日: 月份
        public string   pDay    =   GetString("day");           // 生日: 號數
        public string   pLove   =   GetString("love");          // 最喜歡的食物種類 
        public string   pHate   =   GetString("hate");          // 最討厭的食物種類
        public uint     uFDialog =  GetUInt("fdialog");         // 好感對白表
        public uint     uRelationship = GetUInt("relationship"); // 羈絆圖鑑
        public uint     uBonusPoint = GetUInt("bonuspoint");// 獲得龍鳳獎勵所需點數
    }
}
