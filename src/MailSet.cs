/*
 * Fills one mail row with the sender's leader icon, title, sender name, level, age, lock marker
 * and unread marker. Row clicks and leader icon clicks are sent to callbacks the owner sets. The
 * age is turned into a short text in the largest fitting unit, using format strings from the
 * string table.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using TELRELIN;
using GameData = TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;

public class MailSet : MonoBehaviour
{
	public delegate void Click(M2C_DB_MAIL_DATA Mail, MailSet NowMail);
	public delegate void HeroClick(DB_HERO_DATA Hero);
	
	public HeroSet m_HeroIcon;
	public UILabel m_MailTitle;
	public UILabel m_SenderName;
	public UILabel m_Level;
	public UILabel m_SendTime;
	public GameObject m_MailLock;
	public GameObject m_New;
	
	public Click m_ClickFunc;
	public HeroClick m_HeroClickFunc;
	
	public M2C_DB_MAIL_DATA m_Mail;
	
	public void SetData(M2C_DB_MAIL_DATA Mail)
	{
		m_HeroIcon.m_ClickFunc = IconClick;
		
		if(Mail == null)
		{
			return;
		}
		m_Mail = Mail;
		
		if(Mail.Leader != null)
		{
			m_HeroIcon.SetData(Mail.Leader);
		}
		
		m_MailTitle.text = Mail.Title;
		m_SenderName.text = Mail.Sender;
		
		// The level is found by scanning the friend list for the sender's ID. If several entries
		// match, the last one wins. If none match, the label keeps its previous text.
		if(GData.PlayerParams.GetFriendList().Count != 0)
		{
			for(int i = 0; i < GData.PlayerParams.GetFriendList().Count; ++i)
			{
				if(GData.PlayerParams.GetFriendList()[i].pFriendID == Mail.SenderID)
				{
					m_Level.text = GData.PlayerParams.GetFriendList()[i].cLevel.ToString();
				}
			}
		}
		
		if(Mail.SendTime != 0)
		{
			// SendTime is read as DateTime ticks and subtracted from the server time to get the
			// age in seconds.
			System.TimeSpan Cost = GData.ServerTime - new System.DateTime(Mail.SendTime);
			m_SendTime.text = TimeCal(Cost.TotalSeconds);
		}
		else
		{
			m_SendTime.text = TimeCal(0);
		}
		
		if(m_MailLock != null)
		{
			m_MailLock.SetActive(Mail.IsLock());
		}

		if(m_New != null)
		{
			m_New.gameObject.SetActive(!Mail.IsRead());
		}
	}
	
	/// <summary>
	/// Each threshold is strictly greater than, so the larger unit is used only once it has been
	/// passed. For example, 7200 seconds gives 2 hours, 90000 seconds gives 1 day, and exactly 3600
	/// seconds gives 60 minutes. Zero or a negative age uses the fixed string with no number.
	/// </summary>
	private string TimeCal(double time)
	{
		if(time > 24 * 3600)
		{
			return string.Format(GameData._GAMEDATA_<uint, _STRINGDATA_>.GetData(
				14u).pString, 
				((int)(time / (24 * 3600))).ToString());
		}
		else if(time > 3600)
		{
			return string.Format(GameData._GAMEDATA_<uint, _STRINGDATA_>.GetData(
				15u).pString, 
				((int)(time / 3600)).ToString());
		}
		else if(time > 60)
		{
			return string.Format(GameData._GAMEDATA_<uint, _STRINGDATA_>.GetData(
				16u).pString, 
				((int)(time / 60)).ToString());
		}
		else if(time > 0)
		{
			return string.Format(GameData._GAMEDATA_<uint, _STRINGDATA_>.GetData(
				17u).pString, 
				((int)(time)).ToString());
		}
		else
		{
			return GameData._GAMEDATA_<uint, _STRINGDATA_>.GetData(
				12u).pString;
		}
	}
	
	private void OnClick()
	{
		if(m_ClickFunc != null && m_Mail != null)
		{
			m_ClickFunc(m_Mail, this);
		}
	}
	
	private void IconClick(DB_HERO_DATA Hero, HeroSet NowHero)
	{
		// Icon clicks are passed on only when the mail has a leader.
		if(m_HeroClickFunc != null && m_Mail.Leader != null)
		{
			m_HeroClickFunc(Hero);
		}
	}
}
