/*
 * Animates a title and a list of menu items onto the screen when it starts, and off the screen
 * when ChangeScene is called. Init records the title's world position and offsets the title left
 * by 370 and the menu down by 800. StartOpen lifts the menu straight back up, then starts a title
 * slide and one staggered slide per menu item. Leaving runs the item slides in reverse; when item
 * 0 finishes, the title slides out and the GameObject is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class CommonWndControll : MonoBehaviour
{
    public List<GameObject> m_MenuList = new List<GameObject>();

    public GameObject m_TitleObj;
    public GameObject m_MenuObj;

    public float m_fMoveTimeDelta = 0.05f;
    /// <summary>
    /// Duration in seconds of each slide, not a speed.
    /// </summary>
    public float m_fMoveSpeed = 0.3f;

    private GameObject m_TSParent;
    private Vector3 m_TitleStartPos;

    private bool m_bStartOpen = false;

    private MainScreenControll m_MainScreenControll;

    #region 生命周期函数
    private void Start()
    {
        Init();
        StartOpen();
        // Start requires a parent; its MainScreenControll is looked up there.
        m_TSParent = transform.parent.gameObject;
        m_MainScreenControll = m_TSParent.GetComponent<MainScreenControll>();
    }

    private void Update()
    {
        // Runs once on the first frame and shifts every item not already at x −670 left by 670.
        // Items still waiting out their delay then sit near where MenuOpen starts them, instead of
        // at their resting place.
        if (!m_bStartOpen)
        {
            m_bStartOpen = true;
            foreach (var menu in m_MenuList)
            {
                if (menu.transform.localPosition.x != -670)
                {
                    menu.transform.localPosition += new Vector3(-670f, 0f, 0f);
                }
            }
        }
    }
    #endregion

    #region 工具
    public void ChangeScene(string NextWnd)
    {
        EndLeave(NextWnd);
    }

    private void Init()
    {
        m_TitleStartPos = m_TitleObj.transform.position;
        m_TitleObj.transform.position += new Vector3(-370f, 0f, 0f);
        m_MenuObj.transform.position += new Vector3(0f, -800f, 0f);
    }

    private void StartOpen()
    {
        m_MenuObj.transform.position += new Vector3(0f, 800f, 0f);
        StartCoroutine(TitleOpen());
        for (int i = 0; i < m_MenuList.Count; ++i)
        {
            // Item i waits i × delta: with 0.05, items 0, 1 and 2 start at 0, 0.05 and 0.10 s.
            StartCoroutine(MenuOpen(i, m_fMoveTimeDelta * i));
        }
    }

    private void EndLeave(string pNextWnd)
    {
        for (int i = m_MenuList.Count - 1; i >= 0; --i)
        {
            // Reversed stagger: the last item leaves at once and item 0 waits longest. With three
            // items the delays are 0.10, 0.05 and 0 for items 0, 1 and 2, so item 0 finishes last.
            StartCoroutine(MenuLeave(i, pNextWnd, m_fMoveTimeDelta * (m_MenuList.Count - 1 - i)));
        }
    }
    #endregion

    #region 协程
    private System.Collections.IEnumerator TitleOpen()
    {
        Vector3 TitleMoveDis = new Vector3(-370f, 0f, 0f);
        float fStartTime = Time.time;
        while (Time.time - fStartTime < m_fMoveSpeed)
        {
            float fFactor = (Time.time - fStartTime) / m_fMoveSpeed;
            // The factor runs from 0 to 1, moving the title in world space from 370 left of its
            // start back to the start.
            m_TitleObj.transform.position = m_TitleStartPos + TitleMoveDis * (1.0f - fFactor);
            yield return new WaitForEndOfFrame();
        }
        m_TitleObj.transform.position = m_TitleStartPos;
    }

    private System.Collections.IEnumerator MenuOpen(int nIndex, float fDelayTime)
    {
        yield return new WaitForSeconds(fDelayTime);

        Vector3 MovDis = new Vector3(-670f, 0f, 0f);
        // The x coordinate is forced to 0, so every item ends at local x 0 whatever its x was
        // before, sliding in from −670.
        Vector3 StartPos = new Vector3(0, m_MenuList[nIndex].transform.localPosition.y, m_MenuList[nIndex].transform.localPosition.z);
        float fStartTime = Time.time;
        while (Time.time - fStartTime < m_fMoveSpeed)
        {
            float fFactor = (Time.time - fStartTime) / m_fMoveSpeed;
            m_MenuList[nIndex].transform.localPosition = StartPos + MovDis * (1.0f - fFactor);
            yield return new WaitForEndOfFrame();
        }
        m_MenuList[nIndex].transform.localPosition = StartPos;
    }

    private System.Collections.IEnumerator TitleLeave(string NextWnd)
    {
        Vector3 TitleMoveDis = new Vector3(-370f, 0f, 0f);
        float fStartTime = Time.time;
        while (Time.time - fStartTime < m_fMoveSpeed)
        {
            float fFactor = (Time.time - fStartTime) / m_fMoveSpeed;
            m_TitleObj.transform.position = m_TitleStartPos + TitleMoveDis * fFactor;
            yield return new WaitForEndOfFrame();
        }
        m_TitleObj.transform.position = m_TitleStartPos + TitleMoveDis;
        // Destroying the object ends the transition; it runs only after item 0's leave.
        Destroy(gameObject);
    }

    private System.Collections.IEnumerator MenuLeave(int nIndex, string pNextWnd, float fDelayTime)
    {
        yield return new WaitForSeconds(fDelayTime);

        Vector3 MovDis = new Vector3(-670f, 0f, 0f);
        // Leaving always starts from local x 0 and ends at −670.
        Vector3 StartPos = new Vector3(0, m_MenuList[nIndex].transform.localPosition.y, m_MenuList[nIndex].transform.localPosition.z);
        float fStartTime = Time.time;
        while (Time.time - fStartTime < m_fMoveSpeed)
        {
            float fFactor = (Time.time - fStartTime) / m_fMoveSpeed;
            m_MenuList[nIndex].transform.localPosition = StartPos + MovDis * fFactor;
            yield return new WaitForEndOfFrame();
        }
        m_MenuList[nIndex].transform.localPosition = StartPos + MovDis;

        // Only item 0 starts the title leave and the destroy, so with an empty list the title
        // stays and the object remains.
        if (nIndex == 0)
        {
            StartCoroutine(TitleLeave(pNextWnd));
        }
    }
    #endregion
}
