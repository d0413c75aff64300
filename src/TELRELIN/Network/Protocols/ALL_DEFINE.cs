/*
 * Shared numeric codes and limits for the game's messages. This includes enums for relation,
 * online status, member rank and request kinds; constants for card, bet and strengthening limits;
 * two lookup methods for the team bet; and classes of plain constants for shop, activity,
 * data-update and guild-lookup codes. None of it holds state, and every value is read directly by
 * name.
 */
namespace TELRELIN.Network.Protocols
{
    public class ALL_DEFINE
    {
        /// <summary>好友位置</summary>
        public enum RELATIONRANK
        {
            /// <summary>
            /// Only STRANGER has an explicit value, and the later members count up from it, so
            /// inserting a member in the middle would renumber the ones after it. This enum is
            /// int-backed, unlike the byte-backed enums below.
            /// </summary>
            STRANGER = 0,
            BLACKLIST,          //1 黑名单
            FRIEND,             //2 普通好友
            NOTICE_FRIEND,      //3 特别关心的好友
            LOVER,              //4 情侣
        }

        /// <summary>在线状态</summary>
        public enum ONLINESTATUS : byte
        {
            /// <summary>
            /// Byte-backed, so a status fits in a single byte when cast.
            /// </summary>
            OFFINE = 0,
            ONLINE = 1
        }

        public enum MEMBER_RANK : byte
        {
            LEADER = 0,
            VICE_LEADER = 1,
            MEMBER = 2,
            APPLICATION = 3,
        }

        /// <summary>请求类型</summary>
        public enum REQUEST_TYPE:byte
        {
            /// <summary>
            /// Every member has an explicit value, so the gaps (21–29 and 33–100) are unused
            /// numbers, and new members can be added without shifting existing ones.
            /// </summary>
            TRADE_INVITE = 0,
            GROUP_INVITE = 1,
            GUILD_INVITE = 2,
            FRIEND_INVITE = 3,
            MASTER_INVITE = 4,

            GUILD_CREATE = 5,
            GUILD_KICK = 6,
            GUILD_PROMOTE = 7,
            GUILD_DISBAND = 8,
            GUILD_LEAVE = 9,
            GUILD_BULLETIN = 10,
            GUILD_RANKUP = 11,
            GUILD_RANKDOWN = 12,
            GUILD_PERMISSION1 = 13,
            GUILD_PERMISSION2 = 14,
            GUILD_SETTING = 15,
            GUILD_ROOM = 16,
            GUILD_LOGO = 17,
            GUILD_JOIN = 18,
            GUILD_CONTRIBUTION = 19,
            GUILD_UPDATE_INFO = 20,

            BLACKLIST_MOVETO = 30,
            FRIENDLIST_MOVETO = 31,
            FRIEND_JOIN =32,
            DELETE_CHAR_CONFIRM = 101,
        }

        public const int DEPOSITORY_BASE_SLOT = 30;     // 仓库起始大小
        public const int MAX_ADVENTURE_NUM = 10;        //最大招募卡牌
        public const int MAX_HERONUM = 10;              //最大养成卡牌(含兵长)        
        public const short MAX_HERO_FEELING = 3000;     //最高好感度
        /// <summary>
        /// The upgrade limits rise by 5 per grade, from 5 for D to 25 for S.
        /// </summary>
        public const byte HERO_UPGRADER_LIMIT_D = 5;
        public const byte HERO_UPGRADER_LIMIT_C = 10;
        public const byte HERO_UPGRADER_LIMIT_B = 15;
        public const byte HERO_UPGRADER_LIMIT_A = 20;
        public const byte HERO_UPGRADER_LIMIT_S = 25;


        public const short MAX_WISH_SUMMON_SECOND = 1;
        public const short MAX_WISH_STATUS_SECOND = 1;

        // 签到
        public const uint LOGIN_REWARD_DROPID = 1;

        //FIN3
        public const byte SP_BATTLE_BOOK1 = 9;
        public const byte SP_BATTLE_BOOK2 = 10;

        //FIN3 添加神之赐予限制
        public const int POINT_BET_DAY_LIMIT = 5;
        /// <summary>
        /// The two bet tables below accept times from 1 to 5, the same count as this constant.
        /// </summary>
        public const byte MAX_POINT_BET_TIMES = 5;

        // 下列强化保护
        public const int CANNOT_STRENGTHEN_ID_START = 4001;
        public const int CANNOT_STRENGTHEN_ID_END = 5000;
        public const int SKILLSNAKE_ID = 5049;
        // 概率参数
        public const int SKILLSNAKE_PROB = 5;
        public const uint PRICELIST_HEROTALK = 5;

        //组队押注，按次数取值
        static public int PointBetCost4Times(int times)
        {
            // Cost rises with the count: 2, 10, 30, 60 and 90 for times 1 to 5. Together, the five
            // values add up to 192.
            if (times == 1)
            {
                return 2;
            }
            else if (times == 2)
            {
                return 10;
            }
            else if (times == 3)
            {
                return 30;
            }
            else if (times == 4)
            {
                return 60;
            }
            else if (times == 5)
            {
                return 90;
            }
            else
            {
                // Any times outside 1..5, including 0 and negative numbers, throws, so callers
                // must keep the count within MAX_POINT_BET_TIMES.
                throw new System.ArgumentOutOfRangeException();
            }
        }
        static public int PointBetMaxAward4Times(int times)
        {
            // Maximum award for each count is 6, 20, 45, 80 and 120. Compared with the cost table,
            // times 3 costs 30 and pays at most 45, a ratio of 1.5, down from 3 at times 1.
            if (times == 1)
            {
                return 6;
            }
            else if (times == 2)
            {
                return 20;
            }
            else if (times == 3)
            {
                return 45;
            }
            else if (times == 4)
            {
                return 80;
            }
            else if (times == 5)
            {
                return 120;
            }
            else
            {
                throw new System.ArgumentOutOfRangeException();
            }
        }

    }

    public class QUICK_MALL
    {
        /// <summary>
        /// Shop codes run from 100 to 117 as uints. GUILD_CONTRIBUTION is 107 here but 19 in
        /// REQUEST_TYPE, because the two numbering spaces are separate.
        /// </summary>
        public const uint IN_APP_BILLING = 100;		        // iOS / android 内购物
        public const uint POINT_ONE_DRAW = 101;             // 抽1次
        public const uint POINT_TEN_DRAW = 102;             // 抽10次
        public const uint ENERGY_RESUME = 103;              // 精力恢复
        public const uint FENCE_EXPAND = 104;               // 扩容
        public const uint EXPLORE_RESUME = 105;             // 探索自动恢复
        public const uint EXPLORE_ACCE = 106;               // 探索加速
        public const uint GUILD_CONTRIBUTION = 107;  	    // 工会捐献
        public const uint ITEM_EXPAND = 108;                // 仓库扩展
        public const uint FRIEND_EXPAND = 109;              // 好友扩展
        public const uint BATTLE_REBORN = 110;              // 战场复活
        public const uint FIRST_OVER = 111;                 // 完成新手任务
        // FIN3 精选
        public const uint SPECIAL_ONE_DRAW = 112;             // 抽1次
        public const uint SPECIAL_TEN_DRAW = 113;             // 抽10次
        //FIN3
        public const uint POINT_BET = 114;
        public const uint BUY_PVP_BATTLE = 115;
        public const uint PVP_REFRESH = 116;
        public const uint BUY_VIP = 117;
    }

    /// <summary>活动类型</summary>
    public class ACTIVITY_TYPE
    {
        /// <summary>
        /// These are byte constants rather than an enum, so they compare with byte fields without a
        /// cast.
        /// </summary>
        public const byte CHAOS_WORLD = 1;    //混沌之都
        public const byte ICE_GORGE = 2;      //玲珑冰峡
        public const byte EGG_FACTORY = 3;    //DNA工厂
        public const byte VESTIGES_BOUNS = 4; //遗迹奖励
    }

    /// <summary>基本数据更新类型</summary>
    public class TEMPUPDATA_TYPE
    {
        public const byte TEMPUPDATE_ACTIVITYVES = 1;    // 活动数据
        public const byte TEMPUPDATE_ACTIVITYAWARD = 2;  // 活动排行奖励数据
        public const byte TEMPUPDATE_ADVENTURER = 3;     // 我的冒险队数据
        public const byte TEMPUPDATE_CHARACTER = 4;      // 角色数据 - 昨日，上周排名
        public const byte TEMPUPDATE_GOVERNMENT = 5;     // 上周摇人得主数据（上周积分比赛优胜者）
        public const byte TEMPUPDATE_DRAWUP = 6;
        public const byte TEMPUPDATE_TERRITORY_WEEK = 7;    //本周领土数据
    }

    /// <summary>工会获取方式</summary>
    public class GUILD_GETTYPE
    {
        public const byte GUILD_SEARCH = 1;   // 指定查找
        public const byte GUILD_RANDOM = 2;   // 随机产生10个
        public const byte GUILD_NUMBER = 3;
        public const byte GUILD_LEVEL = 4;
        public const byte GUILD_CREATE = 5;   // 创建工会
    }
}
