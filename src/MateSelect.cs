/*
 * Fills one friend row from friend data. It shows the name, the level and the leader hero. A
 * relation sprite and a reputation are chosen by whether pUserID is non-empty, a stat is picked by
 * the saved sort order, and the time since last login is shown. Clicking the row sends the data
 * and the friend flag to m_ClickFunc. Clicking the leader goes through LeaderClick to
 * m_LeaderFunc.
 */
using UnityEngine;
public class MateSelect : MonoBehaviour
{
    public HeroSet m_MateLeader;
    public UILabel m_MateName;
    public UILabel m_MateLevel;
    public UILabel m_MateLoginTime;
    public UISprite m_MateRelation;
    public UILabel m_Reputation;
    public UILabel m_Value;

    public delegate void Click(TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA Mate, bool IsFriend);
    public Click m_ClickFunc;

    public delegate void HeroClick(TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA Leader);
    public HeroClick m_LeaderFunc;

    bool m_IsFriend = false;
    string m_MateID = string.Empty;
    TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA m_Mate = null;
    public void SetData(TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA data)
    {
        m_MateName.text = data.pFriendName;
        m_MateLevel.text = data.cLevel.ToString();

        // A non-empty pUserID marks a friend. A null pUserID also counts as a friend here, since
        // null is not equal to string.Empty.
        m_IsFriend = (data.pUserID != string.Empty);

        m_Mate = data;

        // With no leader, the leader view and the value label keep whatever an earlier SetData put
        // there, which carries over when rows are rebound.
        if (data.Leader != null)
        {
            m_MateLeader.SetData(data.Leader);
            m_MateLeader.m_ClickFunc = LeaderClick;
            m_Value.text = GetValue(data.Leader);
        }
        m_MateRelation.spriteName = (data.pUserID != string.Empty ? "1143" : "1144");
        m_MateRelation.MakePixelPerfect();
        m_Reputation.text = (data.pUserID != string.Empty ? "10" : "5");

        if (data.lLoginTime != 0)
        {
            // lLoginTime is read as DateTime ticks, and TimeCal formats the span from it to the
            // server time.
            System.TimeSpan Offset = GData.ServerTime - new System.DateTime(data.lLoginTime);
            m_MateLoginTime.text = TimeCal(Offset.TotalSeconds);
        }
        else
        {
            // A zero login time shows entry 11 wrapped around TimeCal(0), which is entry 12.
            m_MateLoginTime.text = string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(11).pString, TimeCal(0));
        }
    }

    protected string TimeCal(double time)
    {
        // The thresholds are strict, so exactly 86400 seconds shows as 24 hours and 90000 seconds
        // as 1 day. Anything under 1 second, including negative values, gives entry 12.
        if (time > 60 * 60 * 24)
        {
            return string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(14).pString, ((int)(time / 60 / 60 / 24)).ToString());
        }
        else if (time > 60 * 60)
        {
            return string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(15).pString, ((int)(time / 60 / 60)).ToString());
        }
        else if (time > 60)
        {
            return string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(16).pString, ((int)(time / 60)).ToString());
        }
        else if (time >= 1)
        {
            return string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(17).pString, ((int)(time)).ToString());
        }
        return TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(12).pString;
    }
    
    protected void OnClick()
    {
        if (m_ClickFunc != null && m_Mate != null)
        {
            m_ClickFunc(m_Mate, m_IsFriend);
        }
    }

    void LeaderClick(TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA Hero, HeroSet NowHero)
    {
        // The HeroSet argument is dropped, and only the hero is passed on. This happens only after
        // SetData has stored m_Mate.
        if (m_LeaderFunc != null && m_Mate != null)
        {
            m_LeaderFunc(Hero);
        }
    }

    protected string GetValue(TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA Hero)
    {
        // The sort order is read from PlayerPrefs on each call and defaults to 1. Orders 5 to 8
        // show one attribute each; every other value shows the level, so level 12 appears as
        // Lv.12.
        int OrderType = PlayerPrefs.GetInt("FriendOrder", 1);
        switch (OrderType)
        {
            case 5:
                return Hero.Attr.nMaxHP.ToString();
            case 6:
                return Hero.Attr.nATK.ToString();
            case 7:
                return Hero.Attr.nResume.ToString();
            case 8:
                return Hero.Attr.nDEF.ToString();
            default:
                return "Lv." + Hero.level.ToString();
        }
    }
}
