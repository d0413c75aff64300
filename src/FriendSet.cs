/*
 * Fills one friend row from an M2C_DB_FRIEND_DATA record: leader icon, name, level, relation
 * sprite, last-login age, lock and new markers, and an optional value chosen by the saved sort
 * order. Taps on the row and on the leader icon are forwarded through m_ClickFunc and
 * m_HeroClickFunc. Refresh looks the record up again by pFriendID and reruns SetData.
 */
using UnityEngine;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using Newtonsoft.Json;
using System;
using TELRELIN.GameData;

public class FriendSet : MonoBehaviour
{
	public HeroSet m_Leader;
    public UILabel m_FriendName;
    public UILabel m_Level;
    public UILabel m_LoginTime;
    public GameObject m_New;
    public GameObject m_Lock;
	public UISprite m_MateRelation;
	public UILabel m_Value;

	public M2C_DB_FRIEND_DATA m_Friend;
	public Click m_ClickFunc;
	public HeroClick m_HeroClickFunc;
	public delegate void Click(M2C_DB_FRIEND_DATA Friend, FriendSet NowFriend);
	public delegate void HeroClick(DB_HERO_DATA Hero);


    #region Function
	public void Refresh()
	{
		if(m_Friend == null) {return;}
		M2C_DB_FRIEND_DATA friend_data = new M2C_DB_FRIEND_DATA();
		// If the ID is no longer in m_Friends, the row keeps its old data.
		if(GData.PlayerParams.m_Friends.TryGetValue(m_Friend.pFriendID, out friend_data))
		{
			m_Friend = friend_data;
			SetData(m_Friend);
		}
	}

    public void SetData(M2C_DB_FRIEND_DATA Friend)
    {
		// The leader click is wired before the null check, so even a null record leaves it hooked.
		m_Leader.m_ClickFunc = IconClick;
		if(Friend == null){return;}
		m_Friend = Friend;
		if(Friend.Leader != null)
		{
        	m_Leader.SetData(m_Friend.Leader);
			// Optional widgets are null-checked, so row prefabs may leave them out.
			if(m_Value != null)
			{
				m_Value.text = GetValue(Friend.Leader);
			}
		}
		m_FriendName.text = Friend.pFriendName;
		m_Level.text = Friend.cLevel.ToString();
		m_MateRelation.spriteName = Friend.pUserID != string.Empty ? "1143" : "1144";
		m_MateRelation.MakePixelPerfect();
		if(m_LoginTime != null)
		{
            if (Friend.lLoginTime != 0)
            {
                TimeSpan span = GData.ServerTime - new DateTime(Friend.lLoginTime);
                m_LoginTime.text = TimeCal(span.TotalSeconds);
            }
            else
                m_LoginTime.text = TimeCal(0);
		}
        if (m_Lock != null)
        {
            m_Lock.SetActive(Friend.IsLock());
        }

        if (m_New != null)
        {
            // Marked new while lUniqueID exceeds the stored m_lFriendNumber, the value
            // FriendListControll.Load reports to the server.
            m_New.gameObject.SetActive(Friend.lUniqueID > GData.PlayerParams.m_lFriendNumber);
        }
    }

    private string TimeCal(double time)
    {
        // Picks the largest unit strictly exceeded: 7200 s gives 2 with string 15, while exactly
        // 3600 s falls through to minutes and gives 60. Zero or less uses string 12.
        if (time > 24 * 60 * 60)
            return string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(14).pString, ((int)(time / (24 * 60 * 60))).ToString());
        else if (time > 60 * 60)
            return string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(15).pString, ((int)(time / (60 * 60))).ToString());
        else if (time > 60)
            return string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(16).pString, ((int)(time / (60))).ToString());
        else if (time > 0)
            return string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(17).pString, ((int)(time)).ToString());
        else
            return _GAMEDATA_<uint, _STRINGDATA_>.GetData(12).pString;
    }
    void OnClick()
    {

        if (m_ClickFunc != null && m_Friend != null) 
		{
			m_ClickFunc(m_Friend, this);
		}
	}
	
	void IconClick(DB_HERO_DATA HeroData, HeroSet Hero)
    {
        
        if (m_HeroClickFunc != null && m_Friend != null)
        {
            m_HeroClickFunc(HeroData);
        }
    }
	
	private string GetValue(DB_HERO_DATA Hero)
	{
		// Reads the saved sort order, defaulting to GET. Stat orders show that attribute; any
		// other shows the level, or LV MAX at the level limit.
		int nOrder = PlayerPrefs.GetInt("FriendOrder", (int)TELRELIN.Data.PlayerParams.OrderType.GET);
		switch(nOrder)
		{
			case (int)TELRELIN.Data.PlayerParams.OrderType.HP:
				return Hero.Attr.nMaxHP.ToString();
			case (int)TELRELIN.Data.PlayerParams.OrderType.ATK:
				return Hero.Attr.nATK.ToString();
			case (int)TELRELIN.Data.PlayerParams.OrderType.RESUME:
				return Hero.Attr.nResume.ToString();
			case (int)TELRELIN.Data.PlayerParams.OrderType.DEF:
				return Hero.Attr.nDEF.ToString();
			default:
				return Hero.level >= Hero.GetLevelLimit() ? "LV MAX" : "Lv." + Hero.level.ToString() ;
		}
	}
    #endregion
}
