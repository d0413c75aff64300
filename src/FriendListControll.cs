/*
 * Shows the player's friends as a scrolling list of row prefabs built from GData.PlayerParams.
 * Load rebuilds every row. Refresh updates rows in place when the friend count is unchanged and
 * rebuilds otherwise, and FriendUpdate fills the rows again after the sort window changes the
 * order. Tapping a row hides this window and opens a HeroDetail for that friend; each action is
 * guarded by the shared MainScreenControll.g_Lock.
 */
using UnityEngine;
using System.Collections.Generic;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;
using TELRELIN.Tasks.Base;
using TELRELIN.GameData;

public class FriendListControll : BaseWnd
{
	public UILabel m_FriendNumber;
	public Transform m_Grid;	
	public UIDraggablePanel m_DragPanel;
	public UILabel m_OrderType;

	/// <summary>
	/// Rows in list order; Refresh and FriendUpdate match them to the friend list by position.
	/// </summary>
	private List<FriendSet> m_Friends = new List<FriendSet>();

	static string m_Path = "THSGUIEx/FriendWnd/FriendList"; 

	#region Funtion
	public static FriendListControll Create()
	{
		FriendListControll control = (GameObject.Instantiate(Resources.Load(m_Path)) as GameObject).GetComponent<FriendListControll>();
		control.m_Instance = control.gameObject;
		return control;
	}

	public override BaseWnd Resume()
	{
		if (m_Instance == null)
		{
			m_Instance = GameObject.Instantiate(Resources.Load(m_Path)) as GameObject;
		}
		FriendListControll control = m_Instance.GetComponent<FriendListControll>();
		// Copies m_Instance onto the component, which matters when the prefab was just reloaded.
		control.m_Instance = m_Instance;
		return control;
	}

	public override void Refresh()
	{
		List<M2C_DB_FRIEND_DATA> friends = GData.PlayerParams.GetFriendList();
		// If the count is the same, rows keep their objects and re-read their data; a changed
		// count forces a rebuild and a scroll reset.
		if(friends.Count == m_Friends.Count)
		{
			foreach(FriendSet fs in m_Friends)
			{
				fs.Refresh();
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

		m_OrderType.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(GData.PlayerParams.GetFriendOrderType()).pString;

        //=========================場面轉移=======================
        Load();
		MainScreenControll.g_Lock = false;
	}

	void Load()
	{
		m_Friends.Clear();
		m_Objs.Clear();
		
		for(int i = 0; i < m_Grid.childCount; ++i)
		{
			GameObject.Destroy(m_Grid.GetChild(i).gameObject);
		}
		// Destroy takes effect only at the end of the frame, so the children are detached now to
		// keep them out of the new layout.
		m_Grid.DetachChildren();

		long maxid = GData.PlayerParams.m_lFriendNumber;
		List<M2C_DB_FRIEND_DATA> friends = GData.PlayerParams.GetFriendList();
		Object obj_test = Resources.Load("THSGUIEx/FriendWnd/Friend");
		for(int i = 0; i < friends.Count; ++i)
		{
			FriendSet fs = (GameObject.Instantiate(obj_test) as GameObject).GetComponent<FriendSet>();
			fs.gameObject.transform.parent = m_Grid;
			// Rows stack downward 150 units apart: index 3 sits at y = -450.
			fs.gameObject.transform.localPosition = new Vector3(0, -150 * i, 0); ;
			fs.SetData(friends[i]);
            fs.m_ClickFunc = Click;
            // The leader icon's collider is disabled, so the icon itself takes no taps.
            fs.m_Leader.m_BoxCollider.enabled = false;

			m_Friends.Add(fs);
            m_Objs.Add((fs.gameObject.transform));
			// Tracks the highest lUniqueID, starting from the stored m_lFriendNumber.
			if(maxid < friends[i].lUniqueID)
			{
				maxid = friends[i].lUniqueID;
			}

		}
		// A higher ID is sent in the background. The local value is not changed here, so rows that
		// FriendSet flags as new stay flagged in this pass.
		if(maxid > GData.PlayerParams.m_lFriendNumber)
		{
			C2M_UpdateFriendNumber send = new C2M_UpdateFriendNumber();
			send.lFriendNumber = maxid;
			GData.PostMessage(TaskType.NetworkTask, NetworkTask.MessageHandle_SendPacketBackground, send);
		}
        m_FriendNumber.text = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(309).pString, GData.PlayerParams.m_Friends.Count, GData.PlayerParams.GetFriendLimit());
	}
		
	void Click(M2C_DB_FRIEND_DATA Friend, FriendSet NowFriend)
	{
        //============鎖定畫面相關==========
		if (MainScreenControll.g_Lock)
		{
			return;
		}
		MainScreenControll.g_Lock = true;
        //=========================
		HeroDetail bd = HeroDetail.Create();
		bd.SetFriend(Friend);
		bd.gameObject.SetActive(false);
		// This window is hidden and stored as m_HiddenWnd, rather than recorded for deletion as
		// Leave does.
		this.gameObject.SetActive (false);	
		m_MainScreenControll.m_HiddenWnd = (this.gameObject);
		m_MainScreenControll.AddMarkEffect(bd);
	}

	void OrderOpen()
	{

		if (MainScreenControll.g_Lock)
		{
			return;
		}
		MainScreenControll.g_Lock = true;
		Order order = Order.Create();
		order.m_OrderTarget = Order.OrderTarget.FRIEND;
		order.m_UpdateFunc = FriendUpdate;
		order.gameObject.SetActive(false);
		m_MainScreenControll.LoadNextWnd(order);

	}

	void FriendUpdate()
	{
		List<M2C_DB_FRIEND_DATA> friends = GData.PlayerParams.GetFriendList();
		// Acts only when the count still matches; otherwise the rows stay as they were.
		if(friends.Count == m_Friends.Count)
		{
			m_OrderType.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(GData.PlayerParams.GetFriendOrderType()).pString;
			for(int i = 0; i < friends.Count; ++i)
			{
				m_Friends[i].SetData(friends[i]);
			}
		}
	}

	void OnTimeout()
	{
		// Clears the shared lock and changes nothing else.
		MainScreenControll.g_Lock = false;
	}

	public override void Back()
	{
		if (MainScreenControll.g_Lock)
		{
			return;
		}
		MainScreenControll.g_Lock = true;
		Leave(null);		
	}

	public override void Leave(BaseWnd Next)
	{
		StopAllCoroutines();
		m_MainScreenControll.m_DelWnd	= gameObject;
		m_MainScreenControll.AddMarkEffect(Next);
	}

	#endregion
}
