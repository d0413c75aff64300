/*
 * Server-side enums. ACTTYPE numbers player and system actions in blocks of a hundred per area,
 * and SYSMSGTYPE numbers system-message kinds from 1 to 5.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class SVR_DEFINE
    {
        public enum ACTTYPE
        {
            /// <summary>
            /// Within each block only the first member is explicit, and the rest count up by one;
            /// for example, ACT_LOGIN is 2 and ACT_LOGIN_10MINUTE is 5. Inserting a member
            /// mid-block renumbers everything after it.
            /// </summary>
            ACT_CREATE_CHAR = 1,
            ACT_LOGIN,
            ACT_MISSION_WIN,
            ACT_MISSION_LOSE,
            ACT_LOGIN_10MINUTE,

            ACT_SETMESSAGE = 101,
            ACT_SENDMAIL,
            ACT_GETSTORYBONUS,
            ACT_GETAWARD,
            ACT_GET_MONEY_BY_BATTLE,
            ACT_GET_TICKET_BY_BATTLE,

            ACT_HERO_ORGANIZE = 201,
            ACT_HERO_LOCK,
            ACT_HERO_STRENGTHEN,
            ACT_HERO_RANKUP,
            ACT_HERO_SELL,
            ACT_HERO_SKILLCOMBINE,
            ACT_HERO_SKILLDELETE,
            ACT_HERO_PECULIARITYCHANGE,
            /// <summary>
            /// The explicit 210 leaves 209 unused, so ACT_HERO_GET_BY_BATTLE ends up as 215.
            /// </summary>
            ACT_GETBOOKBONUS = 210,
            ACT_GO_EXPLORE,
            ACT_GET_EXPLORE_RESULT,
            ACT_HERO_FEELING_UP_BY_TALK,
            ACT_HERO_FEELING_UP_BY_GIFT,
            ACT_HERO_GET_BY_BATTLE,

            ACT_ITEM_GET_BY_BATTLE = 251,
            ACT_ITEM_SELL = 252,
            ACT_ITEM_USE = 253,
            ACT_ITEM_HERO_GIFT = 254,

            ACT_SENDENERGY = 301,
            ACT_RECIVEENERGY,
            ACT_ADDFRIENDAPPLY,
            ACT_ADDFRIEND,
            ACT_DELETEFRIEND,

            ACT_BUYPOINT = 401,
            ACT_DRAWCARDPOINT,
            ACT_DRAWCARDREPUATION,
            ACT_ENERGYRESUME,
            ACT_FENCEEXPAND,
            ACT_EXPLORERESUME,
            ACT_ACCE_EXPLORE,
            ACT_CANCEL_EXPLORE,
            ACT_ITEMEXPAND,
            ACT_FRIENDEXPAND,
            ACT_BATTLEREBORN,

            /// <summary>
            /// These continue the 400 block with no new start value, so ACT_DRAWCARDTUTORIAL is 412
            /// and ACT_BUY_VIP is 417.
            /// </summary>
            ACT_DRAWCARDTUTORIAL,
            ACT_FINISHTUTORIAL,
            ACT_BUY_MARKET,

            //FIN3
            ACT_BUY_PVP_BATTLE,
            ACT_REFRESH_PVP,
            ACT_BUY_VIP,

            ACT_CREATEBATTLE = 501,
            ACT_BATTLEFINISH,
            ACT_PLAYER_LEVELUP,

            /// <summary>
            /// The guild block runs from 601 up to ACT_GUILDLEVELUP, which is 616.
            /// </summary>
            ACT_CREATEGUILD = 601,
            ACT_DELETEGUILD,
            ACT_APPLYGUILD,
            ACT_APPLYCANCEL,
            ACT_LEAVEGUILD,
            ACT_EDITGUILD,
            ACT_GIVEGUILD,
            ACT_DELETEMEMBER,
            ACT_MEMBERCOMPETENCE,
            ACT_APPLYAUDIT,
            ACT_MEMBERTITLE,
            ACT_GUILDPOST,
            ACT_GUILDREPLY,
            ACT_DELPOST,
            ACT_GUILDCONTRIBUTION,
            ACT_GUILDLEVELUP,

            ACT_USE_BUG = 901,                 // 1 上报客户端BUG
            ACT_GM_CONSOLE = 902,              // 2 服务器命令
            ACT_NULL = 999, 
        };

        public enum SYSMSGTYPE
        {
            MSG_ERR = 1,
            MSG_SYS = 2,
            MSG_BOOT = 3,
            MSG_FLUSH = 4,
            MSG_FPS = 5,
        };
    }

}
