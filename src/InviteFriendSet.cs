/*
 * Displays one incoming friend request as a row, showing the requester's leader hero, name and
 * level. The Agree and Reject handlers both call m_AddFriendFunc with the stored request and true
 * or false. Hero icon clicks are passed to m_ClickFunc. The owner assigns both callbacks, and each
 * one is skipped while unset.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using TELRELIN;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;

public class InviteFriendSet : MonoBehaviour
{
	public delegate void AddFriend(M2C_DB_CHECKFRIEND_DATA CheckFriend, bool Agree);
	public delegate void Click(DB_HERO_DATA Hero);
	
	public HeroSet m_HeroIcon;
	public UILabel m_CheckFriendName;
	public UILabel m_CheckFriendLevel;

	private M2C_DB_CHECKFRIEND_DATA m_CheckFriend;
	
	public AddFriend m_AddFriendFunc;
	public Click m_ClickFunc;
	
	public void SetData(M2C_DB_CHECKFRIEND_DATA CheckFriend)
	{
		// The icon callback is wired before the null check, so it is in place even when no data is
		// given.
		m_HeroIcon.m_ClickFunc = HeroClick;

		if(CheckFriend == null)
		{
			return;
		}
		m_CheckFriend = CheckFriend;
		
		if(CheckFriend.InviteLeader != null)
		{
			m_HeroIcon.SetData(CheckFriend.InviteLeader);
		}
		else
		{
			// Requests without a leader hide the icon instead of showing old data.
			m_HeroIcon.gameObject.SetActive(false);
		}
		m_CheckFriendName.text = CheckFriend.InviteName;
		m_CheckFriendLevel.text = CheckFriend.InviteLevel.ToString();
	}
	
	private void Agree()
	{
		if(m_AddFriendFunc != null && m_CheckFriend != null)
		{
			m_AddFriendFunc(m_CheckFriend, true);
		}
	}
	
	private void Reject()
	{
		if(m_AddFriendFunc != null && m_CheckFriend != null)
		{
			m_AddFriendFunc(m_CheckFriend, false);
		}
	}
	
	private void HeroClick(DB_HERO_DATA Hero, HeroSet NowHero)
	{
		if(m_ClickFunc != null)
		{
			m_ClickFunc(Hero);
		}
	}
}
