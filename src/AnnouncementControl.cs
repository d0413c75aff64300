/*
 * Builds the announcement list window from the player's government entries. Init sorts the entries
 * by start time, drops those CheckAnns rejects, and fills m_Grid with a title row at each new
 * calendar date followed by one info row per entry, recording every row in m_Anns. Click is wired
 * into each info row. It either opens another screen through the main screen controller, opens
 * Param as a URL, or toggles the row's inline detail. The static MainScreenControll.g_Lock flag is
 * taken before leaving and released in Open, so only one window switch runs at a time.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;
public class AnnouncementControl : BaseWnd
{
    public Transform m_Grid;    //公告的容器
    public UIDraggablePanel m_Panel;  //公告的主要Panel
    public UIScrollBar m_BarBar;   //滚动条
    public UITable m_Table;
    /// <summary>
    /// Rows are keyed by creation order, so Values walks them top to bottom; Click uses it to
    /// collapse every open row.
    /// </summary>
    private SortedList<int, AnnSet> m_Anns = new SortedList<int, AnnSet>();

    private static string m_Path = "THSGUIEx/SetWnd/Announcement";

    public static AnnouncementControl Create()
    {
        AnnouncementControl mControl = ((GameObject)Instantiate(Resources.Load(m_Path))).GetComponent<AnnouncementControl>();
        mControl.m_Instance = mControl.gameObject;
        return mControl;
    }

    /// <summary>
    /// Reuses m_Instance while it still exists, otherwise instantiates the prefab again, and
    /// returns the component found on that object.
    /// </summary>
    public override BaseWnd Resume()
    {
        if (m_Instance == null)
        {
            m_Instance = ((GameObject)Instantiate(Resources.Load(m_Path)));
        }
        BaseWnd mWnd = m_Instance.GetComponent<AnnouncementControl>();
        mWnd.m_Instance = m_Instance;

        return mWnd;
    }

    void Update()
    {
        // Re-lays out the table every frame, so rows shift as Click shows or hides detail panels.
        m_Table.Reposition(); 
    }
    public override void Open()
    {
        Init();
        // Releases the lock taken by the window that switched here, such as
        // SetWndControll.AnnouncementClick.
        MainScreenControll.g_Lock = false;
    }
    protected override void Init()
    {
        m_Anns.Clear();
        // Unity's Destroy is deferred, so indexing children inside the loop stays valid;
        // DetachChildren then empties m_Grid at once so new rows start from index 0.
        int dele = m_Grid.childCount;
        for (int index = 0; index < dele; index++)
        {
            Destroy(m_Grid.GetChild(index).gameObject);
        }
        m_Grid.DetachChildren();

        var Government = GData.PlayerParams.m_GovernmentList.Values.ToList();

        Government.Sort((x, y) =>
        {
            return x.lStartTime.CompareTo(y.lStartTime);
        });

        int index1 = Government.Count();
        Object mAnn = Resources.Load("THSGUIex/SetWnd/AnnTitle");
        Object mInfoAnn = Resources.Load("THSGUIex/SetWnd/AnnInfo");
        System.DateTime time = new System.DateTime();
        int annCount = 0;
        int anninfoCount = 0;
        int nowindex = 0;
        for (int i = 0; i < index1; ++i)
        {
            if (CheckAnns(Government[i])) continue;
            long ticks = Government[i].lStartTime;
            System.DateTime ntime = new System.DateTime(ticks);
            // A title row opens each date group. time only advances on kept entries, and its
            // default value (start of year 1) only matches entries dated that same day. Example:
            // kept entries on day 1 at 10:00 and 15:00 and day 2 at 09:00 give rows 0 title, 1
            // info, 2 info, 3 title, 4 info.
            if (i == 0 || time.Date != ntime.Date)
            {
                AnnSet mAnnSet = (addAnnSet(mAnn, Government[i],0));
                mAnnSet.transform.parent = m_Grid;
                mAnnSet.gameObject.name = nowindex.ToString();
                m_Anns.Add(nowindex, mAnnSet);
                nowindex++;
                annCount++;
            }

            AnnSet mInfoSet = (addAnnSet(mInfoAnn, Government[i], 1));
            mInfoSet.transform.parent = m_Grid;
            mInfoSet.gameObject.name = nowindex.ToString();
            mInfoSet.m_ClickFunc = Click;
            mInfoSet.m_MainDragPanel = m_Panel;
            mInfoSet.m_ScrollBar = m_BarBar;
            m_Anns.Add(nowindex, mInfoSet);
            nowindex++;
            anninfoCount++;
            time = ntime;
        }

    }
    /// <summary>
    /// Init passes type 0 for title rows and 1 for info rows; SetType runs before SetData.
    /// </summary>
    AnnSet addAnnSet(Object obj, M2C_DB_GOVERNMENT_DATA data, int type)
    {
        AnnSet mAnnSet =  ((GameObject)Instantiate(obj)).GetComponent<AnnSet>();
        mAnnSet.SetType(type);
        mAnnSet.SetData(data);
        return mAnnSet;
    }

    void Click(AnnSet nowAnn)
    {
        var start = new Vector3(24, 0, 1);
        var over = new Vector3(24, 24, 1);
        // Clicking an expanded row only collapses it; otherwise every row is collapsed first, so
        // at most one detail is open.
        if (nowAnn.m_Info.gameObject.activeSelf)
        {
            nowAnn.m_Info.gameObject.SetActive(false);
            nowAnn.m_Info.transform.localScale = start;
        }
        else
        {
            foreach (var item in m_Anns.Values)
            {
                if (item.m_Info)
                {
                    item.m_Info.gameObject.SetActive(false);
                }
                if (item.m_TS)
                {
                    item.m_TS.transform.localScale = start;
                }
            }
            bool b = false;
            switch (nowAnn.m_Data.Param)
            {
                case "VESTIGES":
                    m_MainScreenControll.VestigesOnClick();
                    break;
                case "HERO":
                    m_MainScreenControll.HeroOnClick();
                    break;
                case "SHOP":
                    m_MainScreenControll.ShopOnClick();
                    break;
                case "DRAW":
                    m_MainScreenControll.DrawOnClick();
                    break;
                case "SET":
                    m_MainScreenControll.SetOnClick();
                    break;
                case "FRIEND":
                    {
                        if (MainScreenControll.g_Lock)
                        {
                            return;
                        }
                        MainScreenControll.g_Lock = true;
                        var go = FriendWndControll.Create();
                        go.gameObject.SetActive(false);
                        Leave(go);
                    }
                    break;
                // An empty Param has no target, so the row just expands its own detail.
                case "":
                    b = true;
                    break;
                // Any Param not matched above is opened as a URL, so a new screen key leaves the
                // app unless a case is added here.
                default:
                    Application.OpenURL(nowAnn.m_Data.Param);
                    break;
            }
            if (b)
            {
                nowAnn.m_Info.gameObject.SetActive(true);
                nowAnn.m_Info.transform.localScale = over;
            }

        }
    }

    /// <summary>
    /// Returns true for entries Init must skip: ids 1 through 4, and any entry whose BannerFlag is
    /// 0.
    /// </summary>
    bool CheckAnns (M2C_DB_GOVERNMENT_DATA data)
    {
        bool res = false;
        res = (data.id == 1L || data.id == 2L || data.id == 3L || data.id == 4L);
        res = res || (data.BannerFlag == 0);
        return res;
    }

    public override void Back()
    {
        // With no window stack to return to, goes straight to the vestiges screen instead of
        // leaving.
        if (m_MainScreenControll.m_WndStack.Count == 0)
        {
            m_MainScreenControll.VestigesOnClick();
            return;
        }
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        MainScreenControll.g_Lock = true;
        Leave(null);
    }

    public override void Leave(BaseWnd Next)
    {
        // Marks this object for removal and lets the main screen controller run the transition to
        // Next; Back passes null.
        StopAllCoroutines();
        m_MainScreenControll.m_DelWnd = gameObject;
        m_MainScreenControll.AddMarkEffect(Next);
    }
}
