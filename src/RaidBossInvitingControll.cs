/*
 * Builds a scrollable checklist of the player's friends for inviting them to the raid boss stored
 * under GData.PlayerParams.m_pInviteId, and posts the ticked ones to the server. Load makes one
 * CheckFriend row per friend and ticks and locks those already named as an invite in the boss's
 * damage records. Click toggles ticks and UpdateFriendNumber keeps the counter label in step.
 * Refresh and FriendUpdate reuse the existing rows when the friend count is unchanged. OrderOpen
 * and Click respect MainScreenControll.g_Lock, which OrderOpen sets and OnTimeout clears.
 */
using UnityEngine;
using System.Collections.Generic;

using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;

public class RaidBossInvitingControll : BaseWnd
{
	private static string m_Path = "THSGUIEx/FriendWnd/RaidBossInviting";
	/// <summary>
	/// Instantiates the prefab at m_Path and records its GameObject in m_Instance so that Resume
	/// can reuse it.
	/// </summary>
	public static RaidBossInvitingControll Create()
	{
        RaidBossInvitingControll Return = (Instantiate(Resources.Load(m_Path)) as GameObject).GetComponent<RaidBossInvitingControll>();
		Return.m_Instance = Return.gameObject;
		
		return Return;
	}

	/// <summary>
	/// Rows in the order GetFriendList had at the last Load; FriendUpdate rebinds them by index, so
	/// the two must stay the same length.
	/// </summary>
	private List<CheckFriend> m_Friends = new List<CheckFriend>();

	public UILabel m_FriendNumber;
	public Transform m_Grid;
	public UIDraggablePanel m_DragPanel;
	
	public UILabel m_OrderType;

    /// <summary>
    /// Reuses the existing window object, instantiates the prefab only when none exists, and
    /// returns its component with m_Instance copied over.
    /// </summary>
    public override BaseWnd Resume()
    {
        if (m_Instance == null)
        {
            m_Instance = Instantiate(Resources.Load(m_Path)) as GameObject;
        }

        RaidBossInvitingControll Return = m_Instance.GetComponent<RaidBossInvitingControll>();
        Return.m_Instance = m_Instance;

        return Return;
    }

    /// <summary>
    /// With an unchanged friend count each row only redraws its own data. A different count means
    /// friends were added or removed, so the rows are rebuilt and the list scrolls back to the top.
    /// </summary>
    public override void Refresh()
    {
        List<M2C_DB_FRIEND_DATA> List = GData.PlayerParams.GetFriendList();
        if (List.Count == m_Friends.Count)
        {
            foreach (FriendSet Set in m_Friends)
            {
                Set.Refresh();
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
        // Shows the name of the current sort order before the rows are rebuilt.
        m_OrderType.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(GData.PlayerParams.GetFriendOrderType()).pString;
        Load();
        base.Open();
    }

    public void Load()
    {
        m_Friends.Clear();
        m_Objs.Clear();
        for (int i = 0; i < m_Grid.childCount; ++i)
        {
            Destroy(m_Grid.GetChild(i).gameObject);
        }
        // Destroy only takes effect at the end of the frame, so the old rows are also detached now
        // to leave the grid empty before new rows are added.
        m_Grid.DetachChildren();

        DB_RAID_BOSS_DATA Boss;
        // Without a boss under the invite key the grid stays empty and the counter label is not
        // updated.
        if(!GData.PlayerParams.m_RaidBosses.TryGetValue(GData.PlayerParams.m_pInviteId, out Boss))
        {
            return;
        }

        List<M2C_DB_FRIEND_DATA> List = GData.PlayerParams.GetFriendList();
        Object Prefab = Resources.Load("THSGUIEx/FriendWnd/CheckFriend");
        for (int i = 0; i < List.Count; ++i)
        {
            CheckFriend Set = (Instantiate(Prefab) as GameObject).GetComponent<CheckFriend>();
            Set.gameObject.transform.parent = m_Grid;
            // Rows sit 150 units apart, starting 50 below the grid origin; the third row (i = 2)
            // is at y = -350.
            Set.gameObject.transform.localPosition = new Vector3(0, -150 * i - 50, 0);
            Set.SetData(List[i]);
            Set.m_ClickFunc = Click;
            Set.m_Leader.m_BoxCollider.enabled = false;

            m_Friends.Add(Set);
            m_Objs.Add(Set.gameObject.transform);

            // A friend who already appears as an invite in the damage records is ticked and
            // locked, and every other row starts unticked and checkable.
            bool Joined = IsInvited(Boss, List[i].pFriendID);
            Set.SetCheckable(!Joined);
            Set.m_Check.gameObject.SetActive(Joined);
        }

        UpdateFriendNumber();
    }
    /// <summary>
    /// Counts the rows whose tick mark is visible, skipping destroyed rows, and fills string 244
    /// with that count and the total number of friends.
    /// </summary>
    private void UpdateFriendNumber()
    {
        int Number = 0;
        foreach (CheckFriend Friend in m_Friends)
        {
            if (Friend != null && Friend.m_Check.gameObject.activeSelf)
            {
                ++Number;
            }
		}
		m_FriendNumber.text = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(244).pString, Number, GData.PlayerParams.m_Friends.Count);
    }
    /// <summary>
    /// Whether the friend already appears as an invite in the boss's damage records.
    /// </summary>
    private static bool IsInvited(DB_RAID_BOSS_DATA Boss, string FriendID)
    {
        // An empty damage_records array means nobody counts as invited.
        for (int j = 0; j < Boss.damage_records.Length; ++j)
        {
            if (Boss.damage_records[j].invite == FriendID)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Ignored while the global UI lock is held; otherwise flips this row's tick and recounts.
    /// </summary>
    private void Click(M2C_DB_FRIEND_DATA Friend, FriendSet NowFriend)
    {
        if (MainScreenControll.g_Lock)
        {
            return;
        }
		
		(NowFriend as CheckFriend).m_Check.gameObject.SetActive(!(NowFriend as CheckFriend).m_Check.gameObject.activeSelf);
		
		UpdateFriendNumber();
    }
    /// <summary>
    /// Takes the global lock and creates the sort window for friends with FriendUpdate as its
    /// update callback. The sort window stays inactive until LoadNextWnd shows it.
    /// </summary>
    private void OrderOpen()
    {
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        MainScreenControll.g_Lock = true;

        Order Return = Order.Create();
        Return.m_OrderTarget = Order.OrderTarget.FRIEND;
        Return.m_UpdateFunc = FriendUpdate;
        Return.gameObject.SetActive(false);
        m_MainScreenControll.LoadNextWnd(Return);
    }
    /// <summary>
    /// Applies a new sort order without rebuilding rows. Ticks are remembered by friend ID, not by
    /// row, so they follow each friend: if row 0 holds A, row 1 holds ticked B and the new order is
    /// B, A, then row 0 is rebound to B and stays ticked. Nothing happens when the friend count has
    /// changed.
    /// </summary>
    private void FriendUpdate()
    {
        List<M2C_DB_FRIEND_DATA> Datas = GData.PlayerParams.GetFriendList();
        if (Datas.Count == m_Friends.Count)
        {
            m_OrderType.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(GData.PlayerParams.GetFriendOrderType()).pString;
            HashSet<string> Ticked = new HashSet<string>();
            foreach (CheckFriend Friend in m_Friends)
            {
                if (Friend != null && Friend.m_Friend != null && Friend.m_Check.gameObject.activeSelf)
                {
                    Ticked.Add(Friend.m_Friend.pFriendID);
                }
            }
            DB_RAID_BOSS_DATA Boss;
            bool HasBoss = GData.PlayerParams.m_RaidBosses.TryGetValue(GData.PlayerParams.m_pInviteId, out Boss);
            for (int i = 0; i < Datas.Count; ++i)
            {
                m_Friends[i].SetData(Datas[i]);
                // Friends already in the damage records are forced ticked and locked, whatever
                // their earlier state.
                bool Joined = HasBoss && IsInvited(Boss, Datas[i].pFriendID);
                m_Friends[i].SetCheckable(!Joined);
                m_Friends[i].m_Check.gameObject.SetActive(Joined || Ticked.Contains(Datas[i].pFriendID));
            }
            UpdateFriendNumber();
        }
    }

    /// <summary>
    /// Releases the global lock when a request times out.
    /// </summary>
    private void OnTimeout()
    {
        MainScreenControll.g_Lock = false;
    }

    /// <summary>
    /// Gathers the ticked friends who still need an invite and posts all their IDs in one
    /// C2M_RequestRaidBossInviting.
    /// </summary>
    private void Inviting()
    {
        DB_RAID_BOSS_DATA Boss;
        if (!GData.PlayerParams.m_RaidBosses.TryGetValue(GData.PlayerParams.m_pInviteId, out Boss))
        {
            return;
        }

        List<string> InvitingIDs = new List<string>();
        foreach (CheckFriend Friend in m_Friends)
        {
            // Skips empty or unticked rows and any row whose friend ID equals m_pInviteId.
            if (Friend == null || !Friend.m_Check.gameObject.activeSelf || Friend.m_Friend == null || Friend.m_Friend.pFriendID == GData.PlayerParams.m_pInviteId)
            {
                continue;
            }
            int i = 0;
            for (; i < Boss.damage_records.Length; ++i)
            {
                if (Boss.damage_records[i].invite == Friend.m_Friend.pFriendID)
                {
                    break;
                }
            }
            // i stops short of the array length only when a matching invite was found, so friends
            // already recorded are not sent again.
            if (i < Boss.damage_records.Length)
            {
                continue;
            }
            InvitingIDs.Add(Friend.m_Friend.pFriendID);
        }

        // No request is posted when no new friend is ticked.
        if (InvitingIDs.Count <= 0)
        {
            return;
        }

        C2M_RequestRaidBossInviting InvitingProtocol = new C2M_RequestRaidBossInviting
        {
            inviting = InvitingIDs.ToArray()
        };
        NetworkTask.PostPacket(InvitingProtocol);
    }
}
