/*
 * Describes one item row read by key at construction, including food and feeling id arrays, two
 * attribute sets and an element-to-code lookup.
 */
namespace TELRELIN.GameData
{
    public class _ITEMDATA_ : _GAMEDATA_<_ITEMDATA_>
    {
        //基本資料
		public string			Name			= GetString		("name");
		public string			pAtlas			= GetString		("atlas");
		public string			pSprite			= GetString		("sprite");
        public uint				Group			= GetUInt		("group");
        public byte             Rank            = GetByte       ("rank");               //星等
        public byte Element         = GetByte       ("element");            //屬性

		public uint				[]Foods			= GetUIntArray	("food");
		public uint				[]Feeling		= GetUIntArray	("feeling");
		/// <summary>
		/// Critical and resist are forced to 0 instead of being read from the row, so items never
		/// carry those two stats; the other keys are read as they are.
		/// </summary>
		public _ATTRIBDATA_		Attr			= _ATTRIBDATA_.TryLoadAttribData(delegate(string p) { if( p == "critical" || p == "resist" )return 0; else return GetLong(p); });                   //初始屬性
        /// <summary>
        /// The same exclusion applies to the _rule values.
        /// </summary>
        public _ATTRIBDATA_		Rule			= _ATTRIBDATA_.TryLoadAttribData(delegate(string p) { if( p == "critical" || p == "resist" )return 0; else return GetLong(p + "_rule"); });         //初始屬性變動值

        //使用環境
		public int				Merge			= GetInt		("merge");				//合成點數
		public int				Price			= GetInt		("price");				//販售價格

        //GM
		public string			Comment			= GetString		("comment");			//備註

        //////////////////////////////////////////////////////////////////////////
        public static string GetElement(byte element)
        {
                 // Same mapping as the hero lookup: 1 to 5 are distinct, and anything else gets
                 // the last code.
                 if (element == 1) return "0040";
            else if (element == 2) return "0041";
            else if (element == 3) return "0042";
            else if (element == 4) return "0043";
            else if (element == 5) return "0044";
            else     return "0045";
        }
    }
}
