/*
 * Menu window with three entries, each of which opens the point preview window for one kind of
 * memory. Each handler refuses while the global MainScreenControll.g_Lock is set, then sets the
 * lock. It then creates the list window with a title from the string table and the matching
 * filter, hides it and passes it to Leave.
 */
using UnityEngine;
using TELRELIN.GameData;

public class PreviewWndControll : BaseWnd
{
    private static string m_Path = "THSGUIEx/HeroWnd/PreviewWnd";
    /// <summary>
    /// 创建预览页面
    /// </summary>
    /// <returns>预览页面</returns>
    public static PreviewWndControll Create()
    {
        PreviewWndControll Wnd = (Instantiate(Resources.Load(m_Path)) as GameObject).GetComponent<PreviewWndControll>();
        Wnd.m_Instance = Wnd.gameObject;
        return Wnd;
    }
    /// <summary>
    /// 复活
    /// </summary>
    /// <returns>预览页面</returns>
    public override BaseWnd Resume()
    {
        if (m_Instance == null)
        {
            m_Instance = Instantiate(Resources.Load(m_Path)) as GameObject;
        }
        PreviewWndControll Wnd = m_Instance.GetComponent<PreviewWndControll>();
        Wnd.m_Instance = m_Instance;
        return Wnd;
    }

    /// <summary>
    /// 故事回忆
    /// </summary>
    private void Story()
    {
        // 锁此状态...
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        // Blocks repeated taps from creating a second window; the lock is not cleared in this
        // class.
        MainScreenControll.g_Lock = true;
        PreviewPointWndControll Wnd = PreviewPointWndControll.Create();
        Wnd.m_PreviewTitle.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(157).pString;
        // The filter must be in place before the window opens, because its Init calls it.
        Wnd.m_PointFunc = Wnd.StoryPointFunc;
        Wnd.gameObject.SetActive(false);
        Leave(Wnd);
    }

    /// <summary>
    /// 章节回忆
    /// </summary>
    private void Chapter()
    {
        // 锁此状态...
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        MainScreenControll.g_Lock = true;
        // Same flow as Story, using the chapter title and the one-hero filter.
        PreviewPointWndControll Wnd = PreviewPointWndControll.Create();
        Wnd.m_PreviewTitle.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(158).pString;
        Wnd.m_PointFunc = Wnd.ChapterPointFunc;
        Wnd.gameObject.SetActive(false);
        Leave(Wnd);
    }

    /// <summary>
    /// 羁绊回忆
    /// </summary>
    private void Relation()
    {
        // 锁此状态...
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        MainScreenControll.g_Lock = true;
        // Same flow as Story, using the relation title and the two-or-more-hero filter.
        PreviewPointWndControll Wnd = PreviewPointWndControll.Create();
        Wnd.m_PreviewTitle.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(159).pString;
        Wnd.m_PointFunc = Wnd.RelationPointFunc;
        Wnd.gameObject.SetActive(false);
        Leave(Wnd);
    }
}
