/*
 * Lists the chapters of one map as clickable entries, one per chapter name among the map's open
 * points, placing chapters that IsNewChapter flags first. SetData stores the map ID; Open and
 * Refresh rebuild the list through Load, and Resume carries the map ID and last chosen chapter
 * name over to a re-created instance. Clicking a chapter locks the screen and leaves to a point
 * window for that chapter.
 */
using UnityEngine;
using System.Collections.Generic;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols.GameClient.GameServer;

/// <summary> 存在战痕封印的界面的控制脚本 </summary>
public class VestigesChapterControl : BaseWnd
{
    /// <summary> 关数据的父节点 </summary>
    public Transform m_Point;
    /// <summary> 当前地图的名字 </summary>
    public UILabel m_MapName;
    /// <summary> 这个窗口的Panel </summary>
    public UIPanel m_Panel;
    /// <summary> 地图Key </summary>
    private uint m_MapID;
    /// <summary> 章节列表 </summary>
    private List<PointSet> m_Points = new List<PointSet>();
    /// <summary> 记忆章节的名字 </summary>
    private string m_ChapterName = string.Empty;

    private static string m_Path = "THSGUIEx/VestigesWnd/VES_CHAPTER";

    public void SetData(uint MapID)
    {
        m_MapID = MapID;
    }
    /// <summary> 新建出现在\THSGUIEx\VestigesWnd\VES_CHAPTER </summary>
    public static VestigesChapterControl Create()
    {
        GameObject Obj = Object.Instantiate(Resources.Load(m_Path)) as GameObject;
        VestigesChapterControl Ret = Obj.GetComponent<VestigesChapterControl>();
        Ret.m_Instance = Ret.gameObject;
        return Ret;
    }

    public override BaseWnd Resume()
    {
        if (m_Instance == null)
        {
            m_Instance = Object.Instantiate(Resources.Load(m_Path)) as GameObject;
        }
        VestigesChapterControl V = m_Instance.GetComponent<VestigesChapterControl>();
        V.m_Instance = m_Instance;
        V.m_MapID = m_MapID;
        V.m_ChapterName = m_ChapterName;
        return V;
    }

    protected override void Init()
    {
        base.Init();
        // Looks up the point table with the map ID and shows its map name only if the entry is
        // valid.
        _POINTDATA_ pt = _GAMEDATA_<uint, _POINTDATA_>.GetData(m_MapID);
        if (pt != null && pt.Valid)
        {
            m_MapName.text = pt.MapName;
        }
    }

    public override void Open()
    {
        Load();
        base.Open();
    }

    public override void Refresh()
    {
        Load();
    }

    public override void OnMusic()
    {
        NGUITools.PlayMusic(GData.dataLoadManager.LoadAsAudioClip("Data/mus11"));
    }

    /// <summary> 读取情况 </summary>
    public void Load()
    {
        m_Objs.Clear();
        for (int i = 0; i < m_Point.childCount; i++)
        {
            Destroy(m_Point.GetChild(i).gameObject);
        }
        // Destroy is deferred to the end of the frame, so the old entries are also detached to
        // keep them out of the new layout.
        m_Point.DetachChildren();
        List<_POINTDATA_> Points = _POINTDATA_.GetMapData(m_MapID);
        List<_POINTDATA_> NewPoints = new List<_POINTDATA_>();
        List<_POINTDATA_> OldPoints = new List<_POINTDATA_>();
        // Splits the points into new and old while keeping each group's order, then puts new ones
        // first.
        foreach (_POINTDATA_ point in Points)
        {
            if (GData.PlayerParams.IsNewChapter(point))
            {
                NewPoints.Add(point);
            }
            else
            {
                OldPoints.Add(point);
            }
        }
        NewPoints.AddRange(OldPoints);
        Points = NewPoints;
        List<string> Chapters = new List<string>();
        Object Chapter = Resources.Load("THSGUIEx/VestigesWnd/VestigesChapter");
        int nChapterIndex = 0;
        foreach (_POINTDATA_ point in Points)
        {
            // Closed points are skipped, and a chapter appears once, for the first open point in
            // the new-first order; a chapter with a new point is listed through that point.
            if (!GData.PlayerParams.PointIsOpen(point) ||
                Chapters.Contains(point.ChapterName))
                continue;
            else
            {
                Chapters.Add(point.ChapterName);
            }

            GameObject Obj = Object.Instantiate(Chapter) as GameObject;
            ChapterSet CS = Obj.GetComponent<ChapterSet>();
            CS.transform.parent = m_Point;
            // Entries are spaced 150 units downwards by the count actually placed, so skipped
            // points leave no gaps: the third entry sits at y = -300.
            CS.transform.localPosition = new Vector3(0, -150 * nChapterIndex, 0);
            CS.SetData(point);
            CS.m_ClickFunc = ChapterClick;
            m_Objs.Add(CS.gameObject.transform);
            nChapterIndex++;
        }
    }

    private void ChapterClick(uint Group, string ChapterName)
    {
        // The name is stored before the checks, so it is kept for Resume even when the click is
        // rejected.
        m_ChapterName = ChapterName;
        _POINTDATA_ pt = _GAMEDATA_<uint, _POINTDATA_>.GetData(Group);
        // Ignores the click while the screen is locked, when the group has no valid point data or
        // when the chapter name is empty.
        if (MainScreenControll.g_Lock == true || pt == null || !pt.Valid || ChapterName == string.Empty)
        {
            return;
        }
        else
        {
            MainScreenControll.g_Lock = true;
        }
        VestigesPointControll pointControl = VestigesPointControll.Create();
        pointControl.SetData(Group, ChapterName);
        pointControl.gameObject.SetActive(false);
        Leave(pointControl);
    }

    public override void Leave(BaseWnd Next)
    {
        // With a next window the base class handles the transition; with none, coroutines stop,
        // this window is marked for deletion and a mark effect is added with a null window.
        if (Next != null)
        {
            base.Leave(Next);
        }
        else
        {
            StopAllCoroutines();
            m_MainScreenControll.m_DelWnd = this.gameObject;
            m_MainScreenControll.AddMarkEffect(Next);
        }
    }
}
