/*
 * Fills one player row in one of three modes chosen by the type passed to SetData. ATTACK and RANK
 * show the score, DEFEND shows a sprite picked from the player's defend records, and the second
 * value is elapsed time for ATTACK and DEFEND or the rank for RANK. Clicks on the row or its
 * leader are forwarded to delegates set by the owning window. Clone lets several components share
 * one row's widgets so that a list can reuse it.
 */
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System;
using UnityEngine;

public class PVPSet : MonoBehaviour
{
	public const int ATTACK = 0;

	public const int DEFEND = 1;

	public const int RANK = 2;

	public HeroSet m_Leader;

	public UILabel m_LeaderValue;

	public UILabel m_PlayerName;

	public UILabel m_PlayerLevel;

	public GameObject m_Value1GO;

	public UILabel m_Value1Title;

	public UILabel m_Value1;

	public UISprite m_WinLose;

	public GameObject m_Value2GO;

	public UILabel m_Value2Title;

	public UILabel m_Value2;

	public Click m_ClickFunc;

	public HeroClick m_HeroClickFunc;

	private DB_PVP_DATA m_PVP;

	private int m_Type;

	/// <summary>
	/// This is the grid-local position the row should take. Owners move the object here when this
	/// component becomes the one shown.
	/// </summary>
	public Vector3 m_LocalCenter;

	public Vector3 Center
	{
		get
		{
			return m_LocalCenter;
		}
		set
		{
			m_LocalCenter = value;
		}
	}

	public PVPSet Clone()
	{
		// The clone sits on the same GameObject and writes to the same widgets, so the last
		// component to call SetData decides what the row shows. The clone starts disabled.
		PVPSet pVPSet = base.gameObject.AddComponent<PVPSet>();
		pVPSet.m_Leader = m_Leader;
		pVPSet.m_LeaderValue = m_LeaderValue;
		pVPSet.m_PlayerName = m_PlayerName;
		pVPSet.m_PlayerLevel = m_PlayerLevel;
		pVPSet.m_Value1GO = m_Value1GO;
		pVPSet.m_Value1Title = m_Value1Title;
		pVPSet.m_Value1 = m_Value1;
		pVPSet.m_WinLose = m_WinLose;
		pVPSet.m_Value2GO = m_Value2GO;
		pVPSet.m_Value2Title = m_Value2Title;
		pVPSet.m_Value2 = m_Value2;
		pVPSet.enabled = false;

		return pVPSet;
	}

	public void Refresh()
	{
		// Re-applies the stored entry with whatever hero the shared leader widget currently holds.
		SetData(m_PVP, m_Leader.m_HeroData, m_Type);
	}

	public void SetData(DB_PVP_DATA pvp, DB_HERO_DATA hero, int type)
	{
		m_Type = type;

		// A null hero or null entry leaves the earlier leader or stored entry in place.
		if (hero != null)
		{
			if (m_Leader)
			{
				m_Leader.SetData(hero);
				m_Leader.m_ClickFunc = LeaderClick;
			}

			if (m_LeaderValue)
			{
				m_LeaderValue.text = "Lv. " + hero.level;
			}
		}

		if (pvp != null)
		{
			m_PVP = pvp;

			if (m_PlayerName)
			{
				m_PlayerName.text = pvp.name;
			}

			if (m_PlayerLevel)
			{
				m_PlayerLevel.text = pvp.level.ToString();
			}

			SetValue1();
			SetValue2();
		}
	}

	private void SetValue1()
	{
		if (m_Type == 0 || m_Type == 2)
		{
			if (m_Value1GO)
			{
				m_Value1GO.SetActive(true);
			}

			if (m_Value1Title)
			{
				m_Value1Title.text = _STRINGDATA_.GetData(866u).pString;
			}

			if (m_Value1)
			{
				m_Value1.text = m_PVP.score.ToString();
			}

			if (m_WinLose)
			{
				m_WinLose.gameObject.SetActive(false);
			}
		}

		if (m_Type == 1)
		{
			if (m_Value1GO)
			{
				m_Value1GO.SetActive(false);
			}

			if (m_WinLose)
			{
				m_WinLose.gameObject.SetActive(true);

				// Result values 0 and 1 pick different sprites. A later matching record overrides
				// an earlier one, and with no match the sprite keeps its previous name.
				for (int i = 0; i < GData.PlayerParams.m_PVP.defend.Length; i++)
				{
					if (GData.PlayerParams.m_PVP.defend[i].attackID == m_PVP.invite_id)
					{
						if (GData.PlayerParams.m_PVP.defend[i].result == 0)
						{
							m_WinLose.spriteName = "1252";
						}

						if (GData.PlayerParams.m_PVP.defend[i].result == 1)
						{
							m_WinLose.spriteName = "1251";
						}
					}
				}

				m_WinLose.MakePixelPerfect();
			}
		}
	}

	private void SetValue2()
	{
		if (m_Type == 0 || m_Type == 1)
		{
			if (m_Value2GO)
			{
				m_Value2GO.SetActive(true);
			}

			if (m_Value2Title)
			{
				m_Value2Title.text = _STRINGDATA_.GetData(11u).pString;
			}

			if (m_Value2)
			{
				m_Value2.text = SetTime();
			}
		}

		if (m_Type == 2)
		{
			if (m_Value2GO)
			{
				m_Value2GO.SetActive(true);
			}

			if (m_Value2Title)
			{
				m_Value2Title.text = _STRINGDATA_.GetData(212u).pString;
			}

			if (m_Value2)
			{
				m_Value2.text = m_PVP.rank.ToString();
			}
		}
	}

	private string SetTime()
	{
		if (m_PVP == null)
		{
			return string.Empty;
		}

		if (m_PVP.refreshEnemy == 0L)
		{
			return string.Empty;
		}

		// The result is shown in the largest unit the elapsed seconds strictly exceed. For
		// example, 7200 gives 2 in the hour format, while exactly 3600 gives 60 in the minute
		// format. One second or less, including a future time, uses the last string.
		TimeSpan timeSpan = GData.ServerTime - new DateTime(m_PVP.refreshEnemy);
		int num = (int)timeSpan.TotalSeconds;

		if (num > 86400)
		{
			return string.Format(_STRINGDATA_.GetData(14u).pString, (num / 86400).ToString());
		}
		if (num > 3600)
		{
			return string.Format(_STRINGDATA_.GetData(15u).pString, (num / 3600).ToString());
		}
		if (num > 60)
		{
			return string.Format(_STRINGDATA_.GetData(16u).pString, (num / 60).ToString());
		}
		if (num > 1)
		{
			return string.Format(_STRINGDATA_.GetData(17u).pString, num.ToString());
		}

		return string.Format(_STRINGDATA_.GetData(12u).pString);
	}

	private void LeaderClick(DB_HERO_DATA hero, HeroSet nowHero)
	{
		if (m_HeroClickFunc != null && hero != null)
		{
			m_HeroClickFunc(hero);
		}
	}

	private void OnClick()
	{
		if (m_ClickFunc != null && m_PVP != null)
		{
			m_ClickFunc(m_PVP);
		}
	}

	public delegate void Click(DB_PVP_DATA enemy);

	public delegate void HeroClick(DB_HERO_DATA hero);
}
