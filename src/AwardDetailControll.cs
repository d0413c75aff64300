/*
 * Shows the award entries of one award type, chosen by SetData, as a vertical list of rows, and
 * sends a claim request when a row is tapped. Create builds the window from a Resources prefab.
 * Resume rebuilds the prefab if it was destroyed and carries the award type over. Open and Refresh
 * rebuild the rows through Load. The shared MainScreenControll.g_Lock flag is released on open and
 * on timeout, and is set while a claim is posted.
 */
using UnityEngine;
using System.Collections.Generic;


public class AwardDetailControll: BaseWnd
{
	static string m_Path = "THSGUIEx/AwardWnd/AwardDetail";

	public Transform m_Point;
	public UILabel m_AwardName;
	public  UIPanel m_Panel;

	uint m_AwardID;
	uint m_PointID;
	HeroDetail m_HeroDetail;

	List<PointSet> m_Points = new List<PointSet>();

	public void SetData(uint id)
	{
		m_AwardID = id;

		// The name string id is the type plus 1200, e.g. type 3 reads string 1203; a missing or
		// empty entry falls back to string 2.
		TELRELIN.GameData._STRINGDATA_ Map = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(m_AwardID + 1200);

		if(Map != null && !Map.pString.Equals(string.Empty))
		{
			m_AwardName.text = Map.pString;
		}
		else //如果没有登录奖励的，显示敬请期待
		{
			m_AwardName.text = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(2).pString;
		}

	}

	public static AwardDetailControll Create()
	{
		GameObject obj = Instantiate(Resources.Load(m_Path)) as GameObject;

		AwardDetailControll comp = obj.GetComponent<AwardDetailControll>();
		comp.m_Instance = comp.gameObject;
		
		return comp;
	}

	public override BaseWnd Resume()
	{
		if(m_Instance == null)
		{
			m_Instance = Instantiate(Resources.Load(m_Path))as GameObject;
		}

		AwardDetailControll comp = m_Instance.GetComponent<AwardDetailControll>();
		comp.m_Instance = m_Instance;
		// Only the award type is copied; the rows are rebuilt by the next Load.
		comp.m_AwardID = m_AwardID;
		
		return comp;

	}

	public override void Open()
	{
		Load();

		base.Open();
		MainScreenControll.g_Lock = false;
	}

	public override void Refresh(){
		Load();
	}

	public void Load()
	{
		// DetachChildren empties m_Point at once, because Destroy only takes effect at the end of
		// the frame, so new rows never mix with the old ones.
		m_Objs.Clear();
		for(int i = 0; i < m_Point.childCount; ++i)
		{
			Destroy(m_Point.GetChild(i).gameObject);
		}
		m_Point.DetachChildren();

		Object ObjLoader = Resources.Load("THSGUIEx/AwardWnd/Award");

		int index = 0;
		// The activity-key type lists the player's activity awards; any other type lists the shown
		// awards for that type.
		if(m_AwardID == (byte)TELRELIN.Network.Protocols.GameClient.GameServer.ENUM_AWARD_FINISHTYPE.e_AFT_AwardKey)
		{
			foreach(TELRELIN.Network.Protocols.GameClient.GameServer.DB_ACTIVITYAWARD_DATA ad in GData.PlayerParams.m_ActivityAwardList)
			{
				GameObject award = Instantiate(ObjLoader) as GameObject;
				AwardSet pAward = award.GetComponent<AwardSet>();
				pAward.transform.parent = m_Point;
				pAward.transform.localPosition = new Vector3(0, -250 * index++, 0);
				pAward.SetData(ad);
				pAward.m_ClickFunc = this.GetClick;
				m_Objs.Add(pAward.gameObject.transform);
			}
		}
		else
		{
			List<TELRELIN.GameData._AWARDDATA_> al = GData.PlayerParams.GetShowAwardByFinType((byte)m_AwardID);

			// Two passes order the rows: unclaimed awards first, claimed ones after, each pass
			// keeping list order. E.g. awards A, B, C with B claimed are placed at y 0, −250 and
			// −500 as A, C, B.
			for(int i = 0; i < 2; ++i)
			{

				foreach(TELRELIN.GameData._AWARDDATA_ kvp in al)
				{
					if((i == 0) == !GData.PlayerParams.IsGetAward(kvp.id, false))
					{
						GameObject award = Instantiate(ObjLoader) as GameObject;
						AwardSet pAward = award.GetComponent<AwardSet>();
						pAward.transform.parent = m_Point;
						pAward.transform.localPosition = new Vector3(0, -250 * index++, 0);
						pAward.SetData(kvp.id);
						pAward.m_ClickFunc = this.GetClick;
						m_Objs.Add(pAward.gameObject.transform);
					}
				}
			}
		}
	}

	void OnTimeout()
	{
		MainScreenControll.g_Lock = false;
	}

	/// <summary>
	/// Ignored while the lock is held. After posting, the lock stays set until something clears it,
	/// such as OnTimeout. The condition sent is online-time-hero for the activity-key type and
	/// normal for every other type.
	/// </summary>
	private void GetClick(uint id)
	{
		
		if(MainScreenControll.g_Lock)
		{
			return;
		}
		
		MainScreenControll.g_Lock = true;
		
		TELRELIN.NetworkTasks.NetworkTask.PostPacket(new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_SaveAward() {cType = (m_AwardID == (byte)TELRELIN.Network.Protocols.GameClient.GameServer.ENUM_AWARD_FINISHTYPE.e_AFT_AwardKey)? (byte)TELRELIN.Network.Protocols.GameClient.GameServer.ENUM_AWARD_CONDITION.e_AC_OnLineTimeHero : (byte)TELRELIN.Network.Protocols.GameClient.GameServer.ENUM_AWARD_CONDITION.e_AC_Normal, uAwardID = id }, (MonoBehaviour)this);

	}
}
