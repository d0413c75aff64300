/*
 * Lists the friends whose raid boss is still valid at the current server time. A counter shows the
 * listed count against the total friend count. Load rebuilds the rows from the friend list and the
 * raid boss dictionary. Refresh and FriendUpdate reuse the existing rows only while the counts
 * match. Clicking a row opens a read-only boss detail window, and the order button opens a sort
 * window that calls FriendUpdate.
 */
using UnityEngine;
using System.Collections.Generic;
using TELRELIN;
using GameData = TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;

public class RaidBossInvitedControll : BaseWnd
{
	public UILabel m_FriendNumber;
	public Transform m_Grid;
	public UIDraggablePanel m_DragPanel;
	public UILabel m_OrderType;

	private List<FriendRaidBoss> m_Friends = new List<FriendRaidBoss>();
	
	private static string m_Path = "THSGUIEx/FriendWnd/RaidBossInvited";
	public static RaidBossInvitedControll Create()
	{
		RaidBossInvitedControll Obj = (UnityEngine.Object.Instantiate(Resources.Load(m_Path)) as GameObject).GetComponent<RaidBossInvitedControll>();
		Obj.m_Instance = Obj.gameObject;
		return Obj;
	}

	public override BaseWnd Resume()
	{
		if(m_Instance == null)
		{
			m_Instance = UnityEngine.Object.Instantiate(Resources.Load(m_Path)) as GameObject;
		}
		RaidBossInvitedControll Obj = m_Instance.GetComponent<RaidBossInvitedControll>();
		Obj.m_Instance = m_Instance;
		return Obj;
	}

	public override void Refresh()
	{
		List<M2C_DB_FRIEND_DATA> list = GData.PlayerParams.GetFriendList();
		// This compares the full friend count with the number of rows shown. Whenever some friends
		// are filtered out the counts differ, so the list is rebuilt.
		if(list.Count == m_Friends.Count)
		{
			foreach(FriendRaidBoss friend in m_Friends)
			{
				friend.Refresh();
			}
		}
		else
		{
			Load();
			m_DragPanel.ResetPosition();
		}
	}

	public override void Open()
	{
		m_OrderType.text = GameData._GAMEDATA_<uint, _STRINGDATA_>.GetData(GData.PlayerParams.GetFriendOrderType()).pString;
		Load();
		base.Open();
	}
		
	public void Load()
	{
		m_Friends.Clear();
		// m_Objs is kept in step with m_Friends and holds the row transforms.
		m_Objs.Clear();
		
		for(int i = 0; i < m_Grid.childCount; ++i)
		{
			Destroy(m_Grid.GetChild(i).gameObject);
		}
		// Destroy takes effect only at the end of the frame. Detaching the children removes them
		// from the grid at once, so new rows are not mixed with old ones.
		m_Grid.DetachChildren();
		
		List<M2C_DB_FRIEND_DATA> List = GData.PlayerParams.GetFriendList();
		UnityEngine.Object Obj = Resources.Load("THSGUIEx/FriendWnd/FriendRaidBoss");
		for(int i = 0; i < List.Count; ++i)
		{
			DB_RAID_BOSS_DATA boss;
			// Friends without a boss entry, or whose boss is no longer valid, are skipped.
			if(!GData.PlayerParams.m_RaidBosses.TryGetValue(List[i].pFriendID, out boss) || boss.IsValid(GData.ServerTime) == false)
				continue;

			FriendRaidBoss Friend = (Instantiate(Obj) as GameObject).GetComponent<FriendRaidBoss>();
			Friend.gameObject.transform.parent = m_Grid;
			// The y offset uses the friend's index in the full list. For example, index 3 is
			// placed at y -450.
			Friend.gameObject.transform.localPosition = new Vector3(0,0-150*i,0);
			Friend.SetData(List[i], boss);
			Friend.m_ClickFunc = Click;
			// The leader icon's collider is turned off, so clicks reach the row instead of the
			// icon.
			Friend.m_Leader.m_BoxCollider.enabled = false;
			
			m_Friends.Add(Friend);
			m_Objs.Add(Friend.gameObject.transform);
		}
		
		m_FriendNumber.text = m_Friends.Count.ToString() + "/" + List.Count.ToString();
	}
	
	void Click(M2C_DB_FRIEND_DATA Friend, FriendSet NowFriend)
	{
		if(Friend == null) return;

		DB_RAID_BOSS_DATA boss;
		// Validity is checked again, because the boss may have expired since the list was built.
		if(false == GData.PlayerParams.m_RaidBosses.TryGetValue(Friend.pFriendID, out boss) || boss.IsValid(GData.ServerTime) == false)
			return;
			
		BossDetail bossDetail = BossDetail.Create();
		// The detail window opens with combine, auto-equip, lock and equip all turned off.
		bossDetail.CanCombine = false;
		bossDetail.CanAutoEquip = false;
		bossDetail.CanLock = false;
		bossDetail.EquipFlag = false;
		bossDetail.SetData(boss);
		Leave(bossDetail);
	}
	
	private void OrderOpen()
	{
		if(MainScreenControll.g_Lock)
		{
			return;
		}
		MainScreenControll.g_Lock = true;
		
		Order OrderWnd = Order.Create();
		OrderWnd.m_OrderTarget = Order.OrderTarget.FRIEND;
		OrderWnd.m_UpdateFunc = FriendUpdate;
		OrderWnd.gameObject.SetActive(false);
		m_MainScreenControll.LoadNextWnd(OrderWnd);
	}
	
	private void FriendUpdate()
	{
		List<M2C_DB_FRIEND_DATA> List = GData.PlayerParams.GetFriendList();
		if(List.Count == m_Friends.Count)
		{
			m_OrderType.text = GameData._GAMEDATA_<uint, _STRINGDATA_>.GetData(GData.PlayerParams.GetFriendOrderType()).pString;
			// The rows are refilled by index in the new sort order. This happens only when the row
			// count equals the friend count.
			for(int i = 0; i < List.Count; ++i)
			{
				m_Friends[i].SetData(List[i]);
			}
		}
	}
}
