/*
 * Describes one adventurer row: each field is filled at construction by reading a named key
 * through the base class's static getters, with starting stats and per-level growth held as two
 * attribute sets. GetAttr combines those two sets for a given level and rank. Static helpers split
 * a slot number into team and leader, read and write per-team bits in a packed flag word, and pick
 * star and frame sprite names for a rank.
 */
namespace TELRELIN.GameData
{
    public class _ADVENTURERDATA_ : _GAMEDATA_<_ADVENTURERDATA_>
    {
        public const string pHeadPhotoRoute = "Data/icon1/icon1";     // 共用的
        public const string pTypeRoute = "THSGUIEx/Texture/01_TextureAltas/BattleScreen/BattleScreenUI";
        public const string pTypeName = "OutsideFrame_";

        				//基本資料
		public string			pName			= GetString		("name");
		public string			pAtlas			= GetString		("atlas");
		public string			pSprite			= GetString		("sprite");
		public float			fScale			= GetFloat		("scale", 1.0f);
		public AtkType			cType			= (AtkType)GetByte( "atk_type");
		public Race				cRace			= (Race)GetByte		( "race");
        public uint             uNormalAttack   = GetUInt       ("normal_attack");     //主角普攻
		public uint				uPeculiarity	= GetUInt		("peculiarity");
		/// <summary>
		/// Starting stats are read as whole numbers from the keys TryLoadAttribData asks for;
		/// GetAttr scales them by rank.
		/// </summary>
		public _ATTRIBDATA_		Attr			= _ATTRIBDATA_.TryLoadAttribData(delegate(string p) { return GetLong(p); });   //初始屬性
		/// <summary>
		/// Growth is read as a float and stored times 100, truncated toward zero, so 2.5 becomes
		/// 250 and 0.333 becomes 33; GetAttr divides by 100 to undo this.
		/// </summary>
		public _ATTRIBDATA_		Add				= _ATTRIBDATA_.TryLoadAttribData(delegate(string p) { return (long)(GetFloat(p + "_add")*100); });      //每級屬性增加
		public uint		        uSkill		    = GetUInt       ("skill");              //主角技能
        //使用環境
		public int				nCombine		= GetInt		("combine");			//合成需求角色數量
		public int				nSell			= GetInt		("sell");				//販售基本價格

        //GM
		public uint				uBook			= GetUInt		("book");				//對應圖鑑id	
		public string			pNarrate		= GetString		("narrate");			//角色敘述
		public string			pExplore		= GetString		("explore");			//探索敘述
		public string			pBackground		= GetString		("background");			//背景貼圖

        ///////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        //角色的邏輯運算區   
        ///////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

        public _ATTRIBDATA_ GetAttr(int level, byte rank)
        {
            // Rank scales the base stats to (90 + 10 × rank) percent, so rank 1 keeps them
            // unchanged and rank 3 gives 120 percent, and growth is added once for each level
            // above 1. For one stat with base 100 and growth stored as 250, rank 2 at level 11
            // gives (100 × 110 + 250 × 10) / 100 = 135. Level 1 adds no growth, and level 0 would
            // subtract one step.
            return (Attr * (90 + 10 * rank) + Add * (level - 1)) / 100;
        }

        /// <summary>
        /// Even slot numbers count as leaders: 4 is a leader and 5 is not, and with GetTeamNumber
        /// both slots belong to team 2.
        /// </summary>
        public static bool IsLeader(int nNumber)
        {
            return ( nNumber % 2 == 0 );
        }
        public static int GetTeamNumber( int nNumber )
        {
            // Integer division pairs the slots, so 0 and 1 give team 0 and 9 gives team 4.
            return nNumber / 2;
        }
        //------------------------------------------------------------------------------
        //                          隊伍旗標
        //------------------------------------------------------------------------------
        public const uint FLAG_LOCK = 0x00000001;
        /// <summary>
        /// Team bits start at 0x10 with one bit per team, so team n's bit is 0x10 shifted left n
        /// places; no constant here names bits 1 to 3.
        /// </summary>
        public const uint FLAG_TEAM_0 = 0x00000010;
        public const uint FLAG_TEAM_1 = 0x00000020;
        public const uint FLAG_TEAM_2 = 0x00000040;
        public const uint FLAG_TEAM_3 = 0x00000080;
        public const uint FLAG_TEAM_4 = 0x00000100;
        public const uint FLAG_TEAM_5 = 0x00000200;
        public const uint FLAG_TEAM_6 = 0x00000400;
        public const uint FLAG_TEAM_7 = 0x00000800;
        public const uint FLAG_TEAM_8 = 0x00001000;
        public const uint FLAG_TEAM_9 = 0x00002000;
        public const uint FLAG_EXPLORE = 0x00004000;
        /// <summary>
        /// Covers bits 0 to 14, which are the lock bit, bits 1 to 3, the ten team bits and the
        /// explore bit, and leaves out the tutorial flag in bit 31.
        /// </summary>
        public const uint FLAG_FILTER = 0x00007FFF;
        public const uint FLAG_TUTORIAL = 0x80000000;
        //------------------------------------------------------------------------------
        public static bool IsTeam(int nTeamNumber, uint uflag)
        {
            // Team numbers outside 0 to 9 match no case and return false, whatever the flags hold.
            bool bIsTeam = false;
            switch ( nTeamNumber )
            {
            case 0:
                bIsTeam = ( ( uflag & FLAG_TEAM_0 ) != 0 );
                break;
            case 1:
                bIsTeam = ( ( uflag & FLAG_TEAM_1 ) != 0 );
                break;
            case 2:
                bIsTeam = ( ( uflag & FLAG_TEAM_2 ) != 0 );
                break;
            case 3:
                bIsTeam = ( ( uflag & FLAG_TEAM_3 ) != 0 );
                break;
            case 4:
                bIsTeam = ( ( uflag & FLAG_TEAM_4 ) != 0 );
                break;
            case 5:
                bIsTeam = ( ( uflag & FLAG_TEAM_5 ) != 0 );
                break;
            case 6:
                bIsTeam = ( ( uflag & FLAG_TEAM_6 ) != 0 );
                break;
            case 7:
                bIsTeam = ( ( uflag & FLAG_TEAM_7 ) != 0 );
                break;
            case 8:
                bIsTeam = ( ( uflag & FLAG_TEAM_8 ) != 0 );
                break;
            case 9:
                bIsTeam = ( ( uflag & FLAG_TEAM_9 ) != 0 );
                break;
            default:
                break;
            }
            return bIsTeam;
        }
        public static void SetTeam(int nTeamNumber, bool bIsTeam, ref uint uflag)
        {
            // Sets or clears only the chosen team's bit and leaves every other bit of uflag as it
            // was; a team number outside 0 to 9 leaves uflag untouched.
            switch ( nTeamNumber )
            {
            case 0:
                if ( bIsTeam )
                    uflag |= FLAG_TEAM_0;
                else
                    uflag &= ~FLAG_TEAM_0;
                break;
            case 1:
                if ( bIsTeam )
                    uflag |= FLAG_TEAM_1;
                else
                    uflag &= ~FLAG_TEAM_1;
                break;
            case 2:
                if ( bIsTeam )
                    uflag |= FLAG_TEAM_2;
                else
                    uflag &= ~FLAG_TEAM_2;
                break;
            case 3:
                if ( bIsTeam )
                    uflag |= FLAG_TEAM_3;
                else
                    uflag &= ~FLAG_TEAM_3;
                break;
            case 4:
                if ( bIsTeam )
                    uflag |= FLAG_TEAM_4;
                else
                    uflag &= ~FLAG_TEAM_4;
                break;
            case 5:
                if ( bIsTeam )
                    uflag |= FLAG_TEAM_5;
                else
                    uflag &= ~FLAG_TEAM_5;
                break;
            case 6:
                if ( bIsTeam )
                    uflag |= FLAG_TEAM_6;
                else
                    uflag &= ~FLAG_TEAM_6;
                break;
            case 7:
                if ( bIsTeam )
                    uflag |= FLAG_TEAM_7;
                else
                    uflag &= ~FLAG_TEAM_7;
                break;
            case 8:
                if ( bIsTeam )
                    uflag |= FLAG_TEAM_8;
                else
                    uflag &= ~FLAG_TEAM_8;
                break;
            case 9:
                if ( bIsTeam )
                    uflag |= FLAG_TEAM_9;
                else
                    uflag &= ~FLAG_TEAM_9;
                break;
            default:
                break;
            }
        }
        //------------------------------------------------------------------------------
        public static string GetStarSpritName( byte cRank )
        {
            // Ranks are grouped in pairs; anything outside 1 to 10, including 0, keeps this
            // default and gets the top sprite name.
            string pName = "9_10Star";
            switch ( cRank )
            {
            case 1: 
            case 2: 
                pName = "1_2Star";
                break; 
            case 3: 
            case 4: 
                pName = "3_4Star";
                break; 
            case 5: 
            case 6: 
                pName = "5_6Star";
                break; 
            case 7: 
            case 8: 
                pName = "7_8Star";
                break; 
            case 9:  
            case 10: 
                pName = "9_10Star";
                break; 
            default:
                break;
            }
            return pName;
        }
        //------------------------------------------------------------------------------
        public static string GetFrameSpriteName( byte cRank )
        {
            // Uses the same pairing as GetStarSpritName, and ranks outside 1 to 10 likewise fall
            // back to the top frame.
            string pName = "Frame_9_10";
            switch ( cRank )
            {
            case 1: 
            case 2: 
                pName = "Frame_1_2";
                break; 
            case 3: 
            case 4: 
                pName = "Frame_3_4";
                break; 
            case 5: 
            case 6: 
                pName = "Frame_5_6";
                break; 
            case 7: 
            case 8: 
                pName = "Frame_7_8";
                break; 
            case 9:  
            case 10: 
                pName = "Frame_9_10";
                break; 
            default:
                break;
            }
            return pName;
        }
        //------------------------------------------------------------------------------
    }
}
