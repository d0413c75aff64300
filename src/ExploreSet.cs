/*
 * A clickable explore slot that holds an explore ID, a hero and a level. Click hands the slot, the
 * ID and the hero to m_ClickFunc. OnDestroy destroys the materials gathered in m_Mats. TimeCal
 * turns a number of seconds into a display string built from string table entries.
 */
using UnityEngine;

public class ExploreSet : MonoBehaviour 
{
    public HeroSet m_ExploreHero;
    public UILabel m_Status;

    public UIButtonOffset m_ButtonOffset;
    public UIButtonScale m_ButtonScale;
    public UIButtonSound m_ButtonSound;

    uint m_ExploreID = 0;
    TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA m_Hero = null;
    public delegate void ClickFunc(ExploreSet NowExplore, uint ExploreID, TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA Hero);
    public ClickFunc m_ClickFunc = null;
    int m_Level = 0;

    System.Collections.Generic.List<Material> m_Mats = new System.Collections.Generic.List<Material>();

    public void SetData(uint ExploreID, TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA Hero)
    {
    }

    void OnDestroy()
    {
        foreach (Material mat in m_Mats)
        {
            Destroy(mat);
        }
    }
    protected string TimeCal(double time)
    {
        // Hour and Minute keep their fractions and are truncated only when used. For example, 5400
        // seconds gives Hour 1.5 and Minute 30, so entry 471 is formatted with 1 and entry 477
        // with 30; the two are joined and then wrapped in entry 472.
        double Hour = time / 3600;
        double Minute = (time % 3600) / 60;
        double Second = (time % 3600) % 60;

        if (Hour >= 1)
        {
            return string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(472).pString, string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(471).pString, (int)Hour) + string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(477).pString, (int)Minute));
        }
        else if (Minute >= 1)
        {
            return string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(472).pString, string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(477).pString, (int)Minute));
        }
        else if (Second > 0)
        {
            // Any time above zero but under a minute is shown as one minute.
            return string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(472).pString, string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(477).pString, 1));
        }
        // Zero or negative input reaches this line. The C# remainder keeps the sign, so none of
        // the three parts is positive.
        return TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(473).pString;
    }
    protected void Click()
    {
        // The handler fires only when the ID is nonzero and the level is from 1 up to the player's
        // current level.
        if (m_ClickFunc != null && m_ExploreID != 0 && m_Level > 0 && m_Level <= GData.PlayerParams.m_cLevel)
        {
            m_ClickFunc(this, m_ExploreID, m_Hero);
        }
    }
}
