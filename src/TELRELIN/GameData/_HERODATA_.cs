/*
 * Describes one hero row, with every field read by key at construction and the base stats and
 * their _rule counterparts loaded as two attribute sets. The two static helpers map an element
 * byte to a resource string and to a background path.
 */
namespace TELRELIN.GameData
{
    public class _HERODATA_ : _GAMEDATA_<_HERODATA_>
    {
        /// <summary>
        /// These limits are fixed constants, and nothing in this class checks them.
        /// </summary>
        public const int MAX_SELL_LIMIT = 10;
        public const int MAX_COMBINE_LIMIT = 10;
		public const string HERO_LOCK	= "_HeroLock";
        // Type
        public const string HeroAtlas  = "Data/icon1/icon1";     // 共用的

        //基本資料
        public string			pName			= GetString		("name");
        public string			pAtlas			= GetString		("atlas");
		public string			pSprite			= GetString		("sprite");
		public string			pModel			= GetString		("model");
        public float			fScale			= GetFloat		("scale", 1.0f);
		/// <summary>
		/// Rank is read as a byte, which is the type the star and frame helpers take.
		/// </summary>
		public byte				Rank			= GetByte		("rank");
		public uint				uCost			= GetUInt		("cost");
        public byte             Element         = GetByte       ("element");            //屬性
        public uint				uPeculiaritie	= GetUInt		("peculiaritie");
        public uint             uSkill          = GetUInt       ("skill");              //技能
        public uint             uNormalAttack1   = GetUInt      ("normal_attack1");     //1普攻
        public uint             uNormalAttack2   = GetUInt      ("normal_attack2");     //2普攻
        public uint             uNormalAttack3   = GetUInt      ("normal_attack3");     //3普攻
        public _ATTRIBDATA_     Attr            = _ATTRIBDATA_.TryLoadAttribData(delegate(string p) { return GetLong(p); });                   //初始屬性
        /// <summary>
        /// Reads the same keys as Attr with "_rule" appended, so a key x pairs with x_rule.
        /// </summary>
        public _ATTRIBDATA_     Rule            = _ATTRIBDATA_.TryLoadAttribData(delegate(string p) { return GetLong(p + "_rule"); });         //初始屬性變動值
		public int				SP				= GetInt		("sp");					//領導力
		public uint				SP_rule			= GetUInt		("sp_rule");			//領導力成長值




        //使用環境
        public int				nMerge			= GetInt		("merge");				//合成點數
        public int				nPrice			= GetInt		("price");				//販售價格
        
        //GM
        public string			pComment		= GetString		("comment");			//備註

        public static string GetElement(byte element)
        {
                 // Elements 1 to 5 each map to their own code; 0 and any other value share the
                 // last one.
                 if (element == 1) return "0040";
            else if (element == 2) return "0041";
            else if (element == 3) return "0042";
            else if (element == 4) return "0043";
            else if (element == 5) return "0044";
            else                   return "0045";
        }

        public static string GetDetailBG(byte element)
        {
                 // Uses the same element numbering as GetElement, with the same fallback for
                 // values outside 1 to 5.
                 if (element == 1) return "Data/bg02/bg02"; 
            else if (element == 2) return "Data/bg03/bg03"; 
            else if (element == 3) return "Data/bg04/bg04"; 
            else if (element == 4) return "Data/bg05/bg05"; 
            else if (element == 5) return "Data/bg06/bg06"; 
            else                   return "Data/bg07/bg07"; 
        }
    } 
}
