/*
 * Friend row that also shows a raid boss's HP and a countdown to its expiry, recomputed every
 * frame.
 */
using UnityEngine;
using System;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;

public class FriendRaidBoss : FriendSet
{
	public UILabel m_Time;
	public UILabel m_HP;
	public DateTime m_Expire;

	#region Function
	public void SetData(M2C_DB_FRIEND_DATA Friend, DB_RAID_BOSS_DATA raid_boss)
	{
		base.SetData(Friend);
		m_HP.text = string.Concat("HP:", raid_boss.GetHP(), "/" , raid_boss.max_hp);
		m_Expire = new DateTime(raid_boss.expire);
		SetTime();
	}

	void Update()
	{
		SetTime();
	}

	void SetTime()
	{
		int diff;
		if(m_Expire.Ticks <= GData.ServerTime.Ticks)
		{
			diff = 0;
		}
		else
		{
			// Clamped to zero after expiry. For example, 3725 s shows 01:02:05; hours do not wrap
			// at 24.
			diff = (int)((m_Expire - GData.ServerTime).TotalSeconds);
		}
		m_Time.text = string.Format("{0:00}:{1:00}:{2:00}", (diff/3600), ((diff / 60)%60), (diff % 60));
	}
	#endregion

}
