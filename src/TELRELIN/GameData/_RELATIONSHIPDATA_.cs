/*
 * Holds one relationship row: a name, five ten-element string arrays for relationship id, name,
 * description, codex hero and codex mood, and ten single-bit flags.
 */
namespace TELRELIN.GameData
{
    public class _RELATIONSHIPDATA_ : _GAMEDATA_<_RELATIONSHIPDATA_>
    {
        /// <summary>
        /// RELATIONSHIP_1 to RELATIONSHIP_10 are bits 0 to 9 (values 1 to 512), so any set of them
        /// fits in one uint mask; for example, 1 | 4 = 5 marks the first and third.
        /// </summary>
        public const uint RELATIONSHIP_1 = 1 << 0;
        public const uint RELATIONSHIP_2 = 1 << 1;
        public const uint RELATIONSHIP_3 = 1 << 2;
        public const uint RELATIONSHIP_4 = 1 << 3;
        public const uint RELATIONSHIP_5 = 1 << 4;
        public const uint RELATIONSHIP_6 = 1 << 5;
        public const uint RELATIONSHIP_7 = 1 << 6;
        public const uint RELATIONSHIP_8 = 1 << 7;
        public const uint RELATIONSHIP_9 = 1 << 8;
        public const uint RELATIONSHIP_10 = 1 << 9;

        public string       pName   = GetString("name");					// 名稱
        public string[]     pRID    = GetStringToArray("rid", 10);          // 羈絆ID
        public string[]     pRName  = GetStringToArray("rname", 10);        // 羈絆名稱
        public string[]     pRDescript = GetStringToArray("rdescript", 10); // 羈絆功能說明
        public string[]     pRQuest    = GetStringToArray("rquest", 10);    // 羈絆圖鑑-英雄
        public string[]     pRFeeling  = GetStringToArray("rfeeling", 10);  // 羈絆圖鑑-心情
    }
}
