using System;

namespace TELRELIN.GameData
{
    /// <summary>
    /// This class holds one row of the task and reward table. Item and Hero are id lists read
    /// straight from the row.
    /// </summary>
    public class _AWARDDATA_ :_GAMEDATA_<_AWARDDATA_>
    {
        /// <summary>
        /// This constant is not used in this class.
        /// </summary>
        public const uint AWARD_STRING = 1501;
        #region 枚举
        /// <summary>
        /// 领奖类型
        /// </summary>
        public enum AwardType : byte
        {
            /// <summary>
            /// ONCE takes the value 2 implicitly, following EVERYDAY.
            /// </summary>
            EVERYDAY = 1,
            ONCE
        }
        /// <summary>
        /// 领奖条件
        /// </summary>
        public enum AwardFinType : byte
        {
            #region 已有条件
            /// <summary>
            /// 觉醒
            /// </summary>
            REBORN = 1,
            /// <summary>
            /// 登陆次数
            /// </summary>
            LOGIN_COUNT = 2,
            /// <summary>
            /// 连续登陆
            /// </summary>
            KEEP_LOGIN = 3,
            /// <summary>
            /// 邀请码
            /// </summary>
            INVITE = 4,
            /// <summary>
            /// 点券购买
            /// </summary>
            POINT_BUY = 5,
            /// <summary>
            /// 转蛋
            /// </summary>
            REPUTATION_DRAW = 6,
            /// <summary>
            /// 10次转蛋
            /// </summary>
            REPUTATION_TEN_DRAW = 7,
            /// <summary>
            /// 点券召唤
            /// </summary>
            POINT_DRAW = 8,
            /// <summary>
            /// 点券召唤十次
            /// </summary>
            POINT_TEN_DRAW = 9,
            /// <summary>
            /// 玩家等级
            /// </summary>
            PLAYER_LEVEL = 10,
            /// <summary>
            /// 开启开服点券购买活动
            /// </summary>
            OPEN_POINT = 11,
            /// <summary>
            /// 开服点券购买数量
            /// </summary>
            OVER_POINT = 12,
            /// <summary>
            /// 好友数量
            /// </summary>
            FRIEND_COUNT = 13,
            #endregion
            #region 译灵方阵
            /// <summary>
            /// 魔女/女仆卡牌数量
            /// </summary>
            COMBINE_HERO = 14,
            /// <summary>
            /// 卡牌超限
            /// </summary>
            HERO_EXCEED = 15,
            /// <summary>
            /// 卡牌进阶
            /// </summary>
            HERO_RANK = 16,
            /// <summary>
            /// 卡牌HP
            /// </summary>
            HERO_HP = 17,
            /// <summary>
            /// 卡牌攻击
            /// </summary>
            HERO_ATK = 18,
            /// <summary>
            /// 卡牌回复
            /// </summary>
            HERO_RESUME = 19,
            /// <summary>
            /// 卡牌防御
            /// </summary>
            HERO_DEF = 20,
            /// <summary>
            /// 强化点
            /// </summary>
            HERO_COUNT = 21,
            /// <summary>
            /// 长生之金
            /// </summary>
            RANKUP_ITEM = 22,
            /// <summary>
            /// 组合技能
            /// </summary>
            COMBINE_ITEM = 23,
            #endregion
            #region 冒险活动
            /// <summary>
            /// 冒险胜利
            /// </summary>
            BATTLE_WIN = 24,
            /// <summary>
            /// 战斗次数
            /// </summary>
            BATTLE_COUNT = 25,
            /// <summary>
            /// 救援次数
            /// </summary>
            STRANGER_HELP = 26,
            #endregion
            #region 竞技
            /// <summary>
            /// 魔女等级
            /// </summary>
            PVP_RANK = 27,
            /// <summary>
            /// 日碎片
            /// </summary>
            DAILY_AP = 28,
            /// <summary>
            /// pvp_battle
            /// </summary>
            PVP_BATTLE = 29,
            #endregion
            #region 探索活动
            /// <summary>
            /// 探索次数
            /// </summary>
            EXPLORE = 30,
            #endregion
            #region 商店
            /// <summary>
            /// VIP
            /// </summary>
            VIP = 31,
            /// <summary>
            /// 商店购买次数
            /// </summary>
            COUNT = 32,
            #endregion
            /// <summary>
            /// 活动奖励
            /// </summary>
            ACTIVITY_AWARD = 33,
            // Conditions that PlayerParams.IsGetAward checks beyond the ones above.
            FIN_ACH_COUNT = 34,
            FIN_ONLINE_COUNT = 35,
            FIN_PASS_PH = 36,
            FIN_GO_BATTLE_AL_COUNT = 37,
            FIN_HERO_BOOK = 38,
            FIN_CHANGE_POWER = 39,
            FIN_HERO_LIMIT = 40,
            FIN_RAIDBOSS_COUNT = 41,
            FIN_WORLDBOSS_COUNT = 42,
            FIN_PVP_WIN = 43,
            FIN_PVP_LOSS = 44,
            FIN_SIGN = 45,
            FIN_DONATE_COUNT = 46,
            FIN_CUT_FLAG = 47,
            FIN_CONTINUE_UNSIGN = 48,
        }
        #endregion
        /// <summary>
        /// 名称
        /// </summary>
        public string Name = GetString("name");
        /// <summary>
        /// 基本描述
        /// </summary>
        public string Condition = GetString("condition");
        /// <summary>
        /// 领奖类型
        /// </summary>
        public AwardType Type = (AwardType)GetByte("type");
        /// <summary>
        /// 前置条件 大于0代表开启限时活动
        /// </summary>
        public uint Before = GetUInt("before");
        /// <summary>
        /// 领奖条件
        /// </summary>
        public AwardFinType FinType = (AwardFinType)GetByte("fintype");
        /// <summary>
        /// 相关id
        /// </summary>
        public uint Finterm = GetUInt("finterm");
        /// <summary>
        /// 满足条件
        /// </summary>
        public int Finval = GetInt("finval");
        /// <summary>
        /// 奖励声望
        /// </summary>
        public uint Reputation = GetUInt("reputation");
        /// <summary>
        /// 奖励金币
        /// </summary>
        public uint Money = GetUInt("money");
        /// <summary>
        /// 奖励点券
        /// </summary>
        public uint Point = GetUInt("point");
        /// <summary>
        /// 奖励碎片
        /// </summary>
        public uint AP = GetUInt("ap");
        /// <summary>
        /// 奖励exp
        /// </summary>
        public uint Exp = GetUInt("exp");
        /// <summary>
        /// 奖励Item
        /// </summary>
        public uint[] Item = GetUIntArray("item");
        /// <summary>
        /// 奖励Hero
        /// </summary>
        public uint[] Hero = GetUIntArray("hero");
    }
}
