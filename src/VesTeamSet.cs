/*
 * Shows one team page: up to four member slots read from the player's team data plus a support
 * slot, each of which can be hidden. SetData fills the slots and stores the leader's and support
 * hero's peculiarity texts; SetPecuiliarity later writes those texts into labels shared with the
 * owning window and calls its reset. Hero clicks are forwarded through m_ClickFunc.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

/// <summary> 单个队伍的显示脚本 </summary>
public class VesTeamSet : MonoBehaviour
{
    public delegate void Click(DB_HERO_DATA Hero);
    public delegate void Reset();

    /// <summary> 战斗限制 </summary>
    [HideInInspector]
    public UILabel m_Peculiarity;
    /// <summary> 战斗限制说明 </summary>
    [HideInInspector]
    public UILabel m_PeculiarityExplain;
    /// <summary> 助战强制转职规则 </summary>
    [HideInInspector]
    public UILabel m_MatePeculiarity;
    /// <summary> 助战强制转职说明 </summary>
    [HideInInspector]
    public UILabel m_MatePeculiarityExplain;

    public Reset m_ResetFunc;
    public Click m_ClickFunc;

    /// <summary> 助战武将数据 </summary>
    private DB_HERO_DATA m_MateHero;

    /// <summary> 4个队员加1个助战 </summary>
    public HeroSet[] m_Heros = new HeroSet[5];

    /// <summary>
    /// These cached texts stay empty when the leader or support hero has no peculiarity data.
    /// </summary>
    private string m_PeculiarityString = string.Empty;
    private string m_PeculiarityExplainString = string.Empty;
    private string m_MatePeculiarityString = string.Empty;
    private string m_MatePeculiarityExplainString = string.Empty;

    public void SetData(int TeamNumber, DB_HERO_DATA MateHero, bool IsFriend)
    {
        for (int i = 0; i < 4; i++)
        {
            DB_HERO_DATA Hero = new DB_HERO_DATA();
            // Team slots are flat: team 2, member 3 reads slot 2 * 4 + 3 = 11; a slot whose ID is
            // not among the player's heroes hides that portrait.
            if (GData.PlayerParams.m_Heros.TryGetValue(GData.PlayerParams.m_Team[TeamNumber * 4 + i], out Hero))
            {
                m_Heros[i].gameObject.SetActive(true);
                m_Heros[i].SetData(Hero);
                m_Heros[i].m_ClickFunc = HeorClick;
                // 队长的天赋
                if (i == 0 && Hero.PeculiarityData != null)
                {
                    m_PeculiarityString = Hero.PeculiarityData.pName;
                    m_PeculiarityExplainString = Hero.PeculiarityData.pCommon;
                }
            }
            else
            {
                m_Heros[i].gameObject.SetActive(false);
            }
        }

        if (MateHero != null)
        {
            m_MateHero = MateHero;
            m_Heros[4].gameObject.SetActive(true);
            m_Heros[4].SetData(MateHero);
            m_Heros[4].m_ClickFunc = HeorClick;
            // The support hero's peculiarity is shown only for a friend; otherwise the name is
            // cleared and text entry 23 is shown as its explanation.
            if (MateHero.PeculiarityData != null && IsFriend)
            {
                m_MatePeculiarityString = MateHero.PeculiarityData.pName;
                m_MatePeculiarityExplainString = MateHero.PeculiarityData.pCommon;
            }
            else
            {
                m_MatePeculiarityString = string.Empty;
                m_MatePeculiarityExplainString = _GAMEDATA_<uint, _STRINGDATA_>.GetData(23).pString;
            }
        }
        else
        {
            m_Heros[4].gameObject.SetActive(false);
        }
    }

    public void SetPecuiliarity()
    {
        if (m_Peculiarity != null)
        {
            m_Peculiarity.text = m_PeculiarityString;
        }
        if (m_PeculiarityExplain != null)
        {
            m_PeculiarityExplain.text = m_PeculiarityExplainString;
        }
        if (m_MatePeculiarity != null)
        {
            m_MatePeculiarity.text = m_MatePeculiarityString;
        }
        if (m_MatePeculiarityExplain != null)
        {
            m_MatePeculiarityExplain.text = m_MatePeculiarityExplainString;
        }
        // Runs after the labels are written so the owner's marquee measures the new text.
        if (m_ResetFunc != null)
        {
            m_ResetFunc();
        }
    }

    /// <summary>
    /// Forwards only the hero data; null heroes are dropped.
    /// </summary>
    private void HeorClick(DB_HERO_DATA Hero, HeroSet NowHero)
    {
        if (m_ClickFunc != null && Hero != null)
        {
            m_ClickFunc(Hero);
        }
    }
}
