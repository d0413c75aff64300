/*
 * Shows a ranking list for one rank type and one of three time periods. Entries are cached per
 * (rank type, time type) key: GetRank uses the cache or posts a request, and RankResponse stores
 * the reply and calls Init. Init relabels the period, rebuilds the rows through Load and releases
 * the main-screen lock. Load pools rows by reusing one GameObject for several far-apart rows. Each
 * LateUpdate, RefreshRankList enables and binds only the rows inside the padded clip area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;
using TELRELIN.GameData;

public class RankListControl : BaseWnd
{
    #region Open
    private static string m_Path = "THSGUIEx/PVPWnd/RankList";

    public static RankListControl Create()
    {
        RankListControl control = (Instantiate(Resources.Load(m_Path)) as GameObject).GetComponent<RankListControl>();
        control.m_Instance = control.gameObject;
        return control;
    }

    public override BaseWnd Resume()
    {
        if (m_Instance == null)
            m_Instance = Instantiate(Resources.Load(m_Path)) as GameObject;
        BaseWnd Parent = m_Instance.GetComponent<RankListControl>();
        Parent.m_Instance = m_Instance;
        return Parent;
    }
    #endregion

    #region Properties
    public UIPanel m_Panel;
    public Transform m_Grid;
    public UILabel m_TimeTypeLabel;
    private List<RankSet> m_AllBlocks = new List<RankSet>();
    /// <summary>
    /// The key is the two numbers concatenated, so rank type 2 with time type 3 gives "23".
    /// </summary>
    private SortedList<string, List<DB_RANK_DATA>> m_RankData = new SortedList<string,List<DB_RANK_DATA>>();
    private byte m_RankType;
    private byte m_TimeType;
    /// <summary>
    /// Adding the time type (1–3) to this base gives the string-table id of that period's label.
    /// </summary>
    private const uint TIME_TYPE_START = 1450;
    private bool m_ForceRefresh;
    #endregion

    private void LateUpdate()
    {
        if (m_Panel.CheckVisibility)
            RefreshRankList();
    }

    private void RefreshRankList()
    {
        // Converts the clip area into grid-local coordinates, padded by 330 horizontally and 80
        // vertically. For example, with clipRange (0,0,600,400) and the grid at y = 500, MinY =
        // -780 and MaxY = -220. That window holds rows 2–4 at y -320, -480 and -640.
        float MinX = m_Panel.clipRange.x - m_Panel.clipRange.z / 2f - m_Grid.transform.localPosition.x - 330;
        float MaxX = m_Panel.clipRange.x + m_Panel.clipRange.z / 2f - m_Grid.transform.localPosition.x + 330;
        float MinY = m_Panel.clipRange.y - m_Panel.clipRange.w / 2f - m_Grid.transform.localPosition.y - 80;
        float MaxY = m_Panel.clipRange.y + m_Panel.clipRange.w / 2f - m_Grid.transform.localPosition.y + 80;

        foreach (RankSet block in m_AllBlocks)
        {
            bool WasVisible = block.enabled;
            block.enabled = (block.Center.x >= MinX && block.Center.x <= MaxX && block.Center.y >= MinY && block.Center.y <= MaxY);
            // A row is rebound only when it becomes visible or a forced pass runs. Rebinding also
            // moves the shared GameObject to this row's Center.
            if (!WasVisible || m_ForceRefresh)
            {
                if (block.enabled)
                {
                    block.Refresh();
                    block.transform.localPosition = block.Center;
                }
            }
        }
        m_ForceRefresh = false;
        m_Panel.Refresh();
    }

    public override void Open()
    {
        m_TimeType = 1;
        GetRank();
    }

    /// <summary>
    /// The lock stays held on the request path until RankResponse reaches Init.
    /// </summary>
    private void GetRank()
    {
        string key = string.Format("{0}{1}", m_RankType, m_TimeType);
        if (m_RankData.ContainsKey(key))
        {
            Init();
        }
        else
        {
            C2M_GetRank protocol = new C2M_GetRank();
            protocol.rankType = m_RankType;
            protocol.timeType = m_TimeType;
            NetworkTask.PostPacket(protocol, this);
        }
    }

    public void SetData(byte type)
    {
        m_RankType = type;
    }

    public void Init()
    {
        m_TimeTypeLabel.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(TIME_TYPE_START + m_TimeType).pString;

        Load();
        MainScreenControll.g_Lock = false;
    }

    private void Load()
    {
        // Destroy is deferred to the end of the frame, so DetachChildren empties the grid
        // immediately.
        for (int i = 0; i < m_Grid.childCount; ++i)
            Destroy(m_Grid.GetChild(i).gameObject);
        m_Grid.DetachChildren();
        m_AllBlocks.Clear();

        List<DB_RANK_DATA> allData = new List<DB_RANK_DATA>();
        // With no cached entry, the grid stays empty; Init still releases the lock.
        if (!m_RankData.TryGetValue(string.Format("{0}{1}", m_RankType, m_TimeType), out allData))
            return;
        allData = allData.OrderBy(x => x.rank).ToList();

        UnityEngine.Object pat1 = Resources.Load("THSGUIEx/PVPWnd/PlayerData");

        // Rows i, i+10, i+20 and so on share one GameObject, each 1600 units apart, so at most one
        // of them sits near the view. The first and last rows get their own object. With 25
        // entries, column 0 builds row 0 separately, creates an object at row 10 and clones it for
        // row 20. Column 4 creates one for row 4, clones it for row 14 and builds row 24
        // separately.
        for (int i = 0; i < 10; ++i)
        {
            RankSet TempBlock = null;
            for (int j = 0; ; ++j)
            {
                int number = j * 10 + i;
                if (number >= allData.Count)
                    break;

                Vector3 NowCenter = new Vector3(0, -160*number, 0);

                if (number == 0 || number == allData.Count - 1)
                {
                    RankSet bottom = (Instantiate(pat1) as GameObject).GetComponent<RankSet>();
                    bottom.transform.parent = m_Grid;
                    bottom.transform.localPosition = NowCenter;
                    bottom.Center = NowCenter;
                    bottom.SetData(allData[number]);
                    m_AllBlocks.Add(bottom);
                }
                else if (TempBlock == null)
                {
                    TempBlock = (Instantiate(pat1) as GameObject).GetComponent<RankSet>();
                    TempBlock.transform.parent = m_Grid;
                    TempBlock.transform.localPosition = NowCenter;
                    TempBlock.Center = NowCenter;
                    TempBlock.SetData(allData[number]);
                    m_AllBlocks.Add(TempBlock);
                }
                else
                {
                    // The clone is a disabled component on the same object, and RefreshRankList
                    // enables it when its Center is in view.
                    TempBlock = TempBlock.Clone();
                    TempBlock.Center = NowCenter;
                    TempBlock.SetData(allData[number]);
                    m_AllBlocks.Add(TempBlock);
                }
            }
        }
        // Forces the visible rows to bind right away instead of waiting for the next LateUpdate.
        m_ForceRefresh = true;
        RefreshRankList();
    }

    private void ChangeTime()
    {
        if (MainScreenControll.g_Lock)
            return;

        MainScreenControll.g_Lock = true;

        // Three choices set time type 1, 2 or 3. Picking the current period only releases the
        // lock, and the fourth callback (cancel) releases it too.
        CommonAskWnd wnd = CommonAskWnd.CreateCommonThreeChoiceWnd(string.Empty, delegate() 
        {
            if (m_TimeType != 1)
            {
                m_TimeType = 1;
                GetRank();
            }
            else
            {
                MainScreenControll.g_Lock = false;
            }
            return true; 
        }, delegate()
        {
            if (m_TimeType != 2)
            {
                m_TimeType = 2;
                GetRank();
            }
            else
            {
                MainScreenControll.g_Lock = false;
            }
            return true; 
        }, delegate()
        {
            if (m_TimeType != 3)
            {
                m_TimeType = 3;
                GetRank();
            }
            else
            {
                MainScreenControll.g_Lock = false;
            }
            return true; 
        }, delegate() 
        {
            MainScreenControll.g_Lock = false;
            return true; 
        });
        // Labels the three buttons with base+1 through base+3, matching time types 1–3.
        for (uint i = 0; i < 3; ++i)
            wnd.m_ButtonLabel[i].text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(TIME_TYPE_START + i + 1).pString;
    }

    /// <summary>
    /// Replaces the cached list for the current key. An empty list is not stored, so the next
    /// GetRank for that key asks the server again.
    /// </summary>
    public void RankResponse(List<DB_RANK_DATA> list)
    {
        string key = string.Format("{0}{1}", m_RankType, m_TimeType);
        if (m_RankData.ContainsKey(key))
        {
            m_RankData.Remove(key);
        }
        if (list.Count > 0)
        {
            m_RankData.Add(key, list);
        }
        Init();
    }

	private void OnTimeout()
	{
        MainScreenControll.g_Lock = false;
	}
}

/// <summary>
/// One ranking row. Refresh rebinds the last record, which RankListControl uses when a pooled
/// object moves to this row.
/// </summary>
public class RankSet : MonoBehaviour
{
    public Vector3 m_LocalCenter;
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
    private DB_HERO_DATA m_HeroData;
    private const uint STRING_START = 1400;
    private DB_RANK_DATA m_RankData;
    private byte m_Type;

    public Vector3 Center
    {
        get { return m_LocalCenter; }
        set { m_LocalCenter = value; }
    }

    /// <summary>
    /// The copy shares every widget reference but starts with no data or Center; the caller sets
    /// both.
    /// </summary>
    public RankSet Clone()
    {
        RankSet newBlock = gameObject.AddComponent<RankSet>();
        newBlock.m_Leader = m_Leader;
        newBlock.m_LeaderValue = m_LeaderValue;
        newBlock.m_PlayerName = m_PlayerName;
        newBlock.m_PlayerLevel = m_PlayerLevel;
        newBlock.m_Value1GO = m_Value1GO;
        newBlock.m_Value1Title = m_Value1Title;
        newBlock.m_Value1 = m_Value1;
        newBlock.m_WinLose = m_WinLose;
        newBlock.m_Value2GO = m_Value2GO;
        newBlock.m_Value2Title = m_Value2Title;
        newBlock.m_Value2 = m_Value2;
        newBlock.enabled = false;
        return newBlock;
    }

    public void Refresh()
    {
        SetData(m_RankData);
    }

    public void SetData(DB_RANK_DATA rank)
    {
        // A null record leaves the previous record and widgets unchanged.
        if (rank == null) return;
        m_RankData = rank;

        if (m_Leader)
            m_Leader.SetData(rank.hero);

        if (m_LeaderValue)
            m_LeaderValue.text = rank.hero.level.ToString();

        if (m_PlayerName)
            m_PlayerName.text = rank.name;

        if (m_PlayerLevel)
            m_PlayerLevel.text = rank.level.ToString();

        SetValue1();
        SetValue2();
    }

    /// <summary>
    /// Shows the rank number under a fixed string-table title and hides the win/lose sprite.
    /// </summary>
    private void SetValue1()
    {
        m_Value1GO.SetActive(true);
        m_Value1Title.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(212u).pString;
        m_Value1.text = m_RankData.rank.ToString();
        m_WinLose.gameObject.SetActive(false);
    }

    private void SetValue2()
    {
        m_Value2GO.SetActive(true);
        m_Value2.text = m_RankData.value.ToString();
    }

    private void SetTitle()
    { }
}
