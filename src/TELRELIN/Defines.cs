using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace TELRELIN
{
    /// <summary>Bits of the player flag (PlayerParams.m_uFlag).</summary>
    public enum _FlagDefine : uint
    {
        FLAG_TUTORIAL = 0x00000001,     // set once the tutorial is finished
        FLAG_TUTORIAL_EXPLORE = 0x00000100, // explore tutorial (8) shown (ExploreTypeControl)
    }

    /// <summary>Sizes of the player's fixed arrays.</summary>
    public enum LIMITDATA
    {
        _MAX_TEAM_COUNT = (M2C_Team.TEAM_NUM + M2C_Team.PVP_NUM) * M2C_Team.POS_NUM,   // slots of every team (M2C_Team.IndexOf)
    }

    /// <summary>Team numbers (DB_HERO_DATA.GetTeamPos).</summary>
    public enum PlayerDeck
    {
        TEAM = 0,                       // the main team
    }

    /// <summary>Element of items and heroes.</summary>
    public enum ItemElement : uint
    {
        DARK = 6,                       // an item of this element fits every hero
    }

    /// <summary>Counter kinds of PlayerParams.m_AwardRecords (DB_AWARD_RECORD.AwardType), after DB_AWARD_RECORD.AWARD_TYPE.</summary>
    public enum _AwardType : byte
    {
        AWARD_LOGIN = 28,
        AWARD_ONLINE,
        AWARD_ACH_COMPLETED,
        AWARD_CONTINUE_DAY,
        AWARD_CONTINUE_ACC,
        AWARD_DRAW_TIMES_DAY,
        AWARD_DRAW_TIMES_ACC,
        AWARD_GOLD_DRAW_TIMES_DAY,
        AWARD_GOLD_DRAW_TIMES_ACC,
        AWARD_GO_BATTLE_DAY,
        AWARD_GO_BATTLE_ACC,
        AWARD_HERO_BOOK_DAY,
        AWARD_HERO_BOOK_ACC,
        AWARD_SWITCH_TEAM_DAY,
        AWARD_SWITCH_TEAM_ACC,
        AWARD_RAIDBOSS_BATTLE,
        AWARD_WORLDBOSS_BATTLE,
        AWARD_OUTLANDSALLY_BATTLE,
        AWARD_OUTLANDSALLY_WIN,
        AWARD_OUTLANDSALLY_LOSS,
        AWARD_NORMAL_SIGN,
        AWARD_NORMAL_UNSIGN,
        AWARD_RAPE_DAY,
        AWARD_BUILD_DONE,
        AWARD_SUGGESTION,               // ShopWndControll: the suggestion award
    }

    /// <summary>Kinds of activity (DB_ACTIVITY_DATA.type).</summary>
    public enum _ActivityType : byte
    {
        _RAIDBOSS = 2,
        _ADDUP = 3,                     // combine bonus: param0..2 in hundredths
        _WORLDBOSS = 4,                 // VestigesMapControll: type 4 opens the world boss (type 1 is a timed event map)
        _MONTHCARD = 5,
        _MARKET = 6,                    // MarketControll: target is the market row
    }

    /// <summary>Ids of _PRICEDATA_ rows whose param holds a limit.</summary>
    public enum _PriceType : uint
    {
        _HEROBAGLIMIT = 7,              // the hero bag (fence) expansion row
        _ITEMBAGLIMIT = 8,              // the item bag expansion row
        _FRIENDLISTLIMIT = 9,           // the friend list expansion row
    }

    /// <summary>Index into _PRICEDATA_.nParam of the limit rows.</summary>
    public enum _PriceParam
    {
        _HEROBAGLIMIT_LIMIT = 0,
        _ITEMBAGLIMIT_LIMIT = 0,
        _FRIENDLISTLIMIT_LIMIT = 0,
    }

    /// <summary>First _POINTDATA_ id of each map group; story points come first.</summary>
    public enum _MapGroup : uint
    {
        MAPGROUP_NORMAL_START = 100,
        MAPGROUP_DUNGEON_START = 10000,
    }

    /// <summary>Ids of _STRINGDATA_ texts.</summary>
    public enum _MsgType : uint
    {
        TEXT_ID_COMBINE_ACTIVITY_TEXT0 = 1601,
        TEXT_ID_COMBINE_ACTIVITY_TEXT1 = 1602,
        TEXT_ID_COMBINE_ACTIVITY_TEXT2 = 1603,
    }
}
