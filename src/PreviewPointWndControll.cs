/*
 * Window that lists the story points the player has cleared and replays their dialog. The creator
 * sets a title and one of the three filter methods into m_PointFunc before the window opens. Init
 * walks the point table from index 0, instantiates a row from the cached template for each
 * accepted point, and stacks the rows under m_Grid. Clicking a row calls PreviewPoint, which
 * gathers the point's dialog lines into a hidden dialog window and reveals it from the
 * screen-switch callback.
 */
using UnityEngine;
using System.Collections.Generic;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class PreviewPointWndControll : BaseWnd
{
    #region 数据
    public UILabel m_PreviewTitle;
    public Transform m_Grid;

    public PreviewPoint m_CachedPreviewPoint;

    public delegate bool PointFunc(_POINTDATA_ pointdata);
    /// <summary>
    /// Must be assigned before Init runs, since Init calls it for every point record.
    /// </summary>
    public PointFunc m_PointFunc;
    #endregion

    private static string m_Path = "THSGUIEx/HeroWnd/PreviewPointWnd";
    /// <summary>
    /// 创建预览章节页面
    /// </summary>
    /// <returns>预览章节页面</returns>
    public static PreviewPointWndControll Create()
    {
        // Loads the prefab at m_Path, instantiates it and records the instance so that Resume can
        // reuse it while it still exists.
        PreviewPointWndControll Wnd = (Instantiate(Resources.Load(m_Path)) as GameObject).GetComponent<PreviewPointWndControll>();
        Wnd.m_Instance = Wnd.gameObject;
        return Wnd;
    }
    /// <summary>
    /// 复活
    /// </summary>
    /// <returns>预览章节页面</returns>
    public override BaseWnd Resume()
    {
        if (m_Instance == null)
        {
            m_Instance = Instantiate(Resources.Load(m_Path)) as GameObject;
        }
        PreviewPointWndControll Wnd = m_Instance.GetComponent<PreviewPointWndControll>();
        Wnd.m_Instance = m_Instance;
        return Wnd;
    }

    protected override void Init()
    {
        // 清除
        foreach (Transform trans in m_Objs)
        {
            Destroy(trans.gameObject);
        }
        m_Objs.Clear();

        // Scans point records by index until the table returns null; points the filter rejects are
        // skipped without ending the scan.
        for (int i = 0; ; i++)
        {
            _POINTDATA_ data = _POINTDATA_.GetByIndex(i);
            if (data == null)
            {
                break;
            }
            if (!m_PointFunc(data))
            {
                continue;
            }
            PreviewPoint Point = Instantiate(m_CachedPreviewPoint) as PreviewPoint;
            Point.m_PointName.text = data.PointName;
            Point.m_PointData = data;

            Point.transform.parent = m_Grid;
            // Rows are spaced 145 units downward by the number already placed, e.g. the third
            // accepted row sits at y = -290.
            Point.transform.localPosition = Vector3.down * 145 * m_Objs.Count;

            Point.gameObject.SetActive(true);
            m_Objs.Add(Point.gameObject.transform);
        }
        base.Init();
    }

    /// <summary>
    /// 故事回忆
    /// </summary>
    /// <returns>是否为故事回忆</returns>
    public bool StoryPointFunc(_POINTDATA_ pointdata)
    {
        // 一般存储
        if (pointdata.BeforeDialog == 0 && pointdata.WithinDialog == 0 && pointdata.AfterDialog == 0)
        {
            return false;
        }
        // 关联英雄数存储
        if (pointdata.OpenHero.Length > 0)
        {
            return false;
        }
        // 是否已通过
        DB_POINT_RECORD Record;
        if (!GData.PlayerParams.m_PointRecords.TryGetValue(pointdata.id, out Record))
        {
            return false;
        }
        return Record.count >= 1;
    }

    /// <summary>
    /// 章节回忆
    /// </summary>
    /// <returns>是否为章节回忆</returns>
    public bool ChapterPointFunc(_POINTDATA_ pointdata)
    {
        // 一般存储
        if (pointdata.BeforeDialog == 0 && pointdata.WithinDialog == 0 && pointdata.AfterDialog == 0)
        {
            return false;
        }
        // 关联英雄数存储
        if (pointdata.OpenHero.Length != 1)
        {
            return false;
        }
        // 是否已通过
        DB_POINT_RECORD Record;
        if (!GData.PlayerParams.m_PointRecords.TryGetValue(pointdata.id, out Record))
        {
            return false;
        }
        return Record.count >= 1;
    }

    /// <summary>
    /// 羁绊回忆
    /// </summary>
    /// <returns>是否羁绊回忆</returns>
    public bool RelationPointFunc(_POINTDATA_ pointdata)
    {
        // 一般存储
        if (pointdata.BeforeDialog == 0 && pointdata.WithinDialog == 0 && pointdata.AfterDialog == 0)
        {
            return false;
        }
        // 关联英雄数存储
        if (pointdata.OpenHero.Length < 2)
        {
            return false;
        }
        // 是否已通过
        DB_POINT_RECORD Record;
        if (!GData.PlayerParams.m_PointRecords.TryGetValue(pointdata.id, out Record))
        {
            return false;
        }
        return Record.count >= 1;
    }

    /// <summary>
    /// 预览章节
    /// </summary>
    public void PreviewPoint(_POINTDATA_ pointdata)
    {
        // Joins the before, within and after dialog ranges in that order; a zero id adds nothing.
        List<_DIALOGDATA_> List = new List<_DIALOGDATA_>();
        if (pointdata.BeforeDialog > 0)
        {
            List.AddRange(_DIALOGDATA_.Range(pointdata.BeforeDialog));
        }
        if (pointdata.WithinDialog > 0)
        {
            List.AddRange(_DIALOGDATA_.Range(pointdata.WithinDialog));
        }
        if (pointdata.AfterDialog > 0)
        {
            List.AddRange(_DIALOGDATA_.Range(pointdata.AfterDialog));
        }

        DialogWnd.CreateDialogWnd(List, true);
        // The dialog stays hidden until the switch effect invokes Dialog, which re-activates it.
        DialogWnd.g_Instance.gameObject.SetActive(false);
        // 界面切换
        MarkSwitching.CreateSwitching(Dialog, true);
    }

    private void Dialog()
    {
        DialogWnd.g_Instance.gameObject.SetActive(true);
    }
}
