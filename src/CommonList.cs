/*
 * Pages a horizontal list by moving m_ListPanel in steps of m_ListSpacing, so page n rests at x =
 * -n*m_ListSpacing, with an optional row of page dots and left and right buttons. LoadData builds
 * the dots, hooks Drag and Release on m_DragList and jumps to the current page. Drag either starts
 * an animated move to the neighbouring page or tracks the page from the panel position, and
 * Release snaps to the nearer page. ListDrageEffect moves the panel and its clip center together,
 * and m_IsMoving lets only one such move run at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CommonList : MonoBehaviour
{
    //-------------------------------Members-------------------------------------//
    //=========================================================//
    public GameObject m_LeftPageBtn;
    public GameObject m_RightPageBtn;
    public GameObject m_Page;
    public UIPanel m_ListPanel;
    public Transform m_Grid;
    /// <summary>
    /// One PagePoint per page, filled by LoadData only when m_Page is set.
    /// </summary>
    List<PagePoint> m_PageBtnList = new List<PagePoint>();
    /// <summary>
    /// Page count set by LoadData; the page bounds checks all use it.
    /// </summary>
    [HideInInspector]
    public int MAX_PAGES;
    public float m_MoveSpeed = 0.1f; //移动时间
    public float m_DragSensitivity = 10; //拖动敏感度

    /// <summary>
    /// Where ResetPosition puts the panel.
    /// </summary>
    public Vector3 PanelStartPosition = new Vector3(0, 0, 0);
    public float m_ListSpacing = 700;
    public float m_PageBtnSpacing = 30;

    /// <summary>
    /// Panel position last seen by Drag, so the page is recomputed only after the panel has
    /// actually moved.
    /// </summary>
    [HideInInspector]
    public Vector3 DragPanelRecordPos = new Vector3(0, 0, 0);
    [HideInInspector]
    public int m_nNowPage;
    bool m_IsMoving; //判断是否正在移动
    bool m_IsPageBtn; //判断是否为按下页面按扭移动

    public delegate void DragEvent(int NowPage);
    public DragEvent m_DragEventFunc;

    public HeroSet m_DragList;
    /// <summary>
    /// Highlighted dot, placed at m_nNowPage * m_PageBtnSpacing.
    /// </summary>
    GameObject m_PageMainBtn;

    //-------------------------------Methods-------------------------------------//
    //=========================================================//
    //加载数据
    public void LoadData(int Pages)
    {
        MAX_PAGES = Pages;
        m_PageBtnList.Clear();
        // Destroy takes effect at the end of the frame, so DetachChildren is what leaves the grid
        // empty right away.
        for (int i = 0; i < m_Grid.childCount; ++i)
        {
            Destroy(m_Grid.GetChild(i).gameObject);//删除上次残留页面
        }
        m_Grid.DetachChildren();

        if (m_Page != null)
        {
            for (int i = 0; i < m_Page.transform.childCount; ++i)
            {
                Destroy(m_Page.transform.GetChild(i).gameObject);//删除上次残留新页号
            }
            m_Page.transform.DetachChildren();
            // The container returns to x 0 before the dots are added, so the centring shift below
            // is not stacked on the previous one.
            m_Page.transform.localPosition = new Vector3(0, 0, -1);
            GameObject m_NowPage = null;
            // The highlight dot sits at z -2, in front of the normal dots at z -1.
            m_PageMainBtn = Instantiate(Resources.Load("THSGUIEx/HeroWnd/PagePointOn")) as GameObject;
            m_PageMainBtn.transform.parent = m_Page.transform;
            m_PageMainBtn.transform.localPosition = new Vector3(0, 0, -2);

            var t = Resources.Load("THSGUIEx/HeroWnd/PagePoint");
            PagePoint temp = null;
            for (int i = 0; i < Pages; ++i)
            {
                m_NowPage = Instantiate(t) as GameObject;
                m_NowPage.transform.parent = m_Page.transform;
                m_NowPage.transform.localPosition = new Vector3(m_PageBtnSpacing * i, 0, -1);
                temp = m_NowPage.GetComponent<PagePoint>();
                temp.m_nPage = i;
                temp.m_Click = PageBtnClick;
                m_PageBtnList.Add(temp);
            }
            // Centres the dot row. Example: 5 pages with spacing 30 put dots at 0 to 120, and the
            // shift of -60 centres them on 0.
            m_Page.transform.localPosition += new Vector3(-(m_PageBtnSpacing / 2f) * (m_PageBtnList.Count - 1), 0, 0);
        }

        m_DragList.m_DragFunc = Drag;
        m_DragList.m_ReleaseFunc = Release;

        // A page kept from an earlier, longer list is clamped to the new last page.
        if (m_nNowPage > MAX_PAGES - 1)
            m_nNowPage = MAX_PAGES - 1;

        SetPage(m_nNowPage);
        checkPageBtn();
    }
    public void Drag(Vector2 Delta)
    {
        // Acts when the panel sits more than half a page from the current page's rest x, or the
        // frame's horizontal drag passes m_DragSensitivity. Example: spacing 700, page 1 rests at
        // -700; a panel at -1100 is 400 away, over 350, so page 2 is targeted if it exists.
        if (Mathf.Abs(m_ListPanel.gameObject.transform.localPosition.x - m_nNowPage * -m_ListSpacing) > m_ListSpacing * 0.5f || Mathf.Abs(Delta.x) > m_DragSensitivity)
        {
            if (Mathf.Abs(Delta.x) > m_DragSensitivity)
            {
                // A leftward flick (negative Delta.x) goes to the next page and a rightward one to
                // the previous page, within bounds.
                if (Delta.x < -m_DragSensitivity && m_nNowPage < MAX_PAGES - 1)
                {
                    StartCoroutine(ListDrageEffect(new Vector3((m_nNowPage + 1) * -m_ListSpacing, 0, 0), +1));
                }
                if (Delta.x > m_DragSensitivity && m_nNowPage > 0)
                {
                    StartCoroutine(ListDrageEffect(new Vector3((m_nNowPage - 1) * -m_ListSpacing, 0, 0), -1));
                }
            }
            else
            {
                if (m_ListPanel.gameObject.transform.localPosition.x <= m_nNowPage * -m_ListSpacing - m_ListSpacing * 0.5f && m_nNowPage < MAX_PAGES - 1)
                {
                    StartCoroutine(ListDrageEffect(new Vector3((m_nNowPage + 1) * -m_ListSpacing, 0, 0), +1));
                }
                if (m_ListPanel.gameObject.transform.localPosition.x >= m_nNowPage * -m_ListSpacing + m_ListSpacing * 0.5f && m_nNowPage > 0)
                {
                    StartCoroutine(ListDrageEffect(new Vector3((m_nNowPage - 1) * -m_ListSpacing, 0, 0), -1));
                }
            }
        }
        else if (m_ListPanel.gameObject.transform.localPosition != DragPanelRecordPos)
        {
            // Rounds to the nearest page: at spacing 700, x -500 gives -850 / -700 = 1.21, page 1;
            // x -200 gives 0.79, page 0.
            m_nNowPage = (int)((m_ListPanel.gameObject.transform.localPosition.x - m_ListSpacing * 0.5f) / -m_ListSpacing);
            if (m_PageMainBtn != null)
            {
                m_PageMainBtn.transform.localPosition = new Vector3(m_nNowPage * m_PageBtnSpacing, 0, -5);
            }
            DragPanelRecordPos = m_ListPanel.gameObject.transform.localPosition;
            checkPageBtn();
        }
    }

    /// <summary>
    /// Snaps to whichever of the two neighbouring page positions is nearer, passing the page
    /// difference so the coroutine can update m_nNowPage.
    /// </summary>
    public void Release()
    {
        float t = m_ListPanel.gameObject.transform.localPosition.x;
        if (t % -m_ListSpacing != 0)
        {
            // Example: x -1000 at spacing 700 truncates to page 1; the distances are 300 to -700
            // and 400 to -1400, so the panel goes to page 1.
            float a1 = Mathf.Abs((int)(t / -m_ListSpacing) * -m_ListSpacing - t);
            float a2 = Mathf.Abs(((int)(t / -m_ListSpacing) + 1) * -m_ListSpacing - t);
            if (a1 <= a2)
            {
                StartCoroutine(ListDrageEffect(new Vector3((int)(t / -m_ListSpacing) * -m_ListSpacing, 0, 0), (int)(t / -m_ListSpacing) - m_nNowPage));
            }
            else
            {
                StartCoroutine(ListDrageEffect(new Vector3(((int)(t / -m_ListSpacing) + 1) * -m_ListSpacing, 0, 0), ((int)(t / -m_ListSpacing) + 1) - m_nNowPage));
            }
        }
    }

    //左移动
    void LeftPageClick()
    {
        if (m_nNowPage > 0)
        {
            PageBtnClick(m_nNowPage - 1);
        }
    }

    //右移动
    void RightPageClick()
    {
        if (m_nNowPage < MAX_PAGES - 1)
        {
            PageBtnClick(m_nNowPage + 1);
        }
    }
    //页面按钮移动
    public void PageBtnClick(int nPage)
    {
        // The highlight jumps at once and m_nNowPage is set here; m_IsPageBtn tells
        // ListDrageEffect not to move the highlight or add MovePage again.
        if (nPage >= 0 && nPage <= MAX_PAGES)
        {
            m_IsPageBtn = true;
            if (m_PageMainBtn != null)
            {
                m_PageMainBtn.transform.localPosition = new Vector3(nPage * m_PageBtnSpacing, 0, -5);
            }
            StartCoroutine(ListDrageEffect(new Vector3((int)(nPage * -m_ListSpacing), 0, 0), nPage - m_nNowPage));
            m_nNowPage = nPage;
            checkPageBtn();
        }
    }

    /// <summary>
    /// Jumps without animation; the clip center is set to the negated panel x so the visible window
    /// stays put while the content shifts.
    /// </summary>
    public void SetPage(int Page)
    {
        if (Page >= 0 && Page <= MAX_PAGES)
        {
            m_ListPanel.gameObject.transform.localPosition = new Vector3((int)(Page * -m_ListSpacing), m_ListPanel.gameObject.transform.localPosition.y, m_ListPanel.gameObject.transform.localPosition.z);
            m_ListPanel.clipRange = new Vector4(-m_ListPanel.gameObject.transform.localPosition.x, m_ListPanel.clipRange.y, m_ListPanel.clipRange.z, m_ListPanel.clipRange.w);
            if (m_PageMainBtn != null)
            {
                m_PageMainBtn.transform.localPosition = new Vector3(Page * m_PageBtnSpacing, m_PageMainBtn.transform.localPosition.y, m_PageMainBtn.transform.localPosition.z);
            }
            m_nNowPage = Page;
        }
    }

    //检测是否显示翻页按钮
    public void checkPageBtn()
    {
        // Hides the left button on the first page and the right one on the last.
        if (m_LeftPageBtn != null)
        {
            if (m_nNowPage <= 0)
            {
                m_LeftPageBtn.SetActive(false);
            }
            else
            {
                m_LeftPageBtn.SetActive(true);
            }
        }

        if (m_RightPageBtn != null)
        {
            if (m_nNowPage >= MAX_PAGES - 1)
            {
                m_RightPageBtn.SetActive(false);
            }
            else
            {
                m_RightPageBtn.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Returns to page 0 and the start position, resetting the clip center and the recorded drag
    /// position as well.
    /// </summary>
    public void ResetPosition()
    {
        m_nNowPage = 0;
        m_ListPanel.gameObject.transform.localPosition = PanelStartPosition;
        m_ListPanel.clipRange = new Vector4(0, 0, m_ListPanel.clipRange.z, m_ListPanel.clipRange.w);
        DragPanelRecordPos = PanelStartPosition;
        checkPageBtn();
    }

    //滚动效果
    IEnumerator ListDrageEffect(Vector3 GoToPosition, int MovePage)
    {
        // A request made while a move is running is dropped; the distance is taken from the
        // current position, so a partly dragged panel finishes from where it is.
        if (!m_IsMoving)
        {
            m_IsMoving = true;
            Vector3 MovDis = new Vector3(GoToPosition.x - m_ListPanel.gameObject.transform.localPosition.x, 0, 0);
            Vector3 BtnMovDis = new Vector3(MovePage * m_PageBtnSpacing, 0, 0);
            Vector3 StartPos = m_ListPanel.gameObject.transform.localPosition;
            Vector3 BtnStartPos = m_PageMainBtn != null ? m_PageMainBtn.transform.localPosition : new Vector3(0, 0, 0);
            // UIButtonScale components under the grid are switched off for the slide and back on
            // after it.
            UIButtonScale[] scales = m_Grid.GetComponentsInChildren<UIButtonScale>();
            foreach (var t in scales)
                t.enabled = false;
            float fStartTime = Time.time;
            while (Time.time - fStartTime < m_MoveSpeed)
            {
                float fFactor = (Time.time - fStartTime) / m_MoveSpeed;
                m_ListPanel.gameObject.transform.localPosition = StartPos + MovDis * fFactor;
                m_ListPanel.clipRange = new Vector4(-m_ListPanel.gameObject.transform.localPosition.x, m_ListPanel.clipRange.y, m_ListPanel.clipRange.z, m_ListPanel.clipRange.w);
                if (!m_IsPageBtn)
                {
                    if (m_PageMainBtn != null)
                    {
                        m_PageMainBtn.transform.localPosition = BtnStartPos + BtnMovDis * fFactor;
                    }
                }
                yield return new WaitForEndOfFrame();
            }
            // Snaps to the exact target, since the last frame's factor stays below 1.
            m_ListPanel.gameObject.transform.localPosition = StartPos + MovDis;
            m_ListPanel.clipRange = new Vector4(-m_ListPanel.gameObject.transform.localPosition.x, m_ListPanel.clipRange.y, m_ListPanel.clipRange.z, m_ListPanel.clipRange.w);
            foreach (var t in scales)
                t.enabled = true;
            if (!m_IsPageBtn)
            {
                if (m_PageMainBtn != null)
                {
                    m_PageMainBtn.transform.localPosition = BtnStartPos + BtnMovDis;
                }
                // Moves started by Drag and Release update the page only here, at the end;
                // m_DragEventFunc then receives the final page.
                m_nNowPage += MovePage;
            }
            checkPageBtn();
            if (m_DragEventFunc != null)
                m_DragEventFunc(m_nNowPage);
            m_IsPageBtn = false;
            m_IsMoving = false;
        }
        yield break;
    }
}
