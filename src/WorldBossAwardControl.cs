/*
 * Drives the world boss reward window: Open builds one row per reward tier from game data, then
 * slides the title and the rows in from 750 units to the left, staggering the rows around the part
 * of the scroll panel that is in view. Leave, reached through ChangeScene or TouchBack, slides the
 * rows out in reverse order. Once row 0 finishes, it slides the title out, resets all positions,
 * and then destroys the window or hands off to ChangeSceneDestory. m_MenuLock blocks a second
 * Leave until that exit completes or a callback clears it. AwardGet sends the claim request, and
 * AwardGetResponse turns the reply into a multi-line tip message.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;
using TELRELIN;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;

public class WorldBossAwardControl : MonoBehaviour
{
    // 界面元素
    public GameObject m_AwardTitle;

    public GameObject m_AwardMenu;

    public Transform m_AwardGrid;

    public UIPanel m_AwardPanel;

    public OpenPointControl m_OpenPointControl;

    public GameObject m_AwardTip;

    public UILabel m_AwardTitleLabel;

    public UILabel m_AwardContent;

    [HideInInspector]
    public VestigesPointControll m_VestigesPointControll;

    /// <summary>
    /// Title's world position, captured in Init before the 750-unit shift; every title animation
    /// starts or ends here, so Init must run before TitleOpen, TitleLeavel or Resume.
    /// </summary>
    Vector3 m_AwardTitleStartPos;

    /// <summary>
    /// Set when Leave starts; while true, further Leave calls are ignored. TitleLeavel clears it
    /// after the exit animation, as do OnTimeout and the SwitchTo callbacks.
    /// </summary>
    bool m_MenuLock = false;

    public Scene m_NowScene;

    /// <summary>
    /// Rows in grid order: index i is the row at local y = -270 * i, and the open and leave
    /// coroutines address rows by this index.
    /// </summary>
    private List<GameObject> m_AwardList = new List<GameObject>();

    private List<uint> m_ShowNewBooks = new List<uint>();


    /// <summary>
    /// Stagger step in seconds between the start times of successive row animations.
    /// </summary>
    public float m_fMoveTimeDelta = 0.05f;
    /// <summary>
    /// Used as the duration in seconds of each slide: the interpolation factor is elapsed time
    /// divided by this value.
    /// </summary>
    public float m_fMoveSpeed = 0.1f;

    public enum Scene
    {
        MAIN
    }

    // 切换界面
    public void ChangeScene(string NextWnd)
    {
        // MAIN is the only scene, so every scene change goes through Leave.
        switch (m_NowScene)
        {
            case Scene.MAIN:
                Leave(NextWnd);
                break;
        }
    }

    // 界面Back按钮
    public void TouchBack()
    {
        switch (m_NowScene)
        {
            case Scene.MAIN:
                Back();
                break;
        }
    }

    //  退出销毁本界面
    public void ChangeSceneDestory(string NextWnd)
    {

    }

    // 初始化
    void Init()
    {
        // 保存坐标
        m_AwardTitleStartPos = m_AwardTitle.transform.position;

        // 移动坐标
        m_AwardTitle.transform.position += new Vector3(-750, 0, 0);

        // The title now sits 750 units left of its saved spot, so TitleOpen can slide it back in.
        m_AwardTitle.SetActive(true);
        m_AwardMenu.SetActive(true);
    }

    //恢复至初始化状态
    void Resume()
    {
        m_AwardTitle.SetActive(false);
        m_AwardMenu.SetActive(false);

        // Rows return to x = 0 and the title to its saved position, so the next Open can shift
        // them again without drifting.
        foreach (GameObject item in m_AwardList)
            item.transform.localPosition = new Vector3(0, item.transform.localPosition.y, item.transform.localPosition.z);

        m_AwardTitle.transform.position = m_AwardTitleStartPos;
    }

    // 进入该场景
    public void Open()
    {
        m_NowScene = Scene.MAIN;
        // Init must come first because it captures the position the title slides back to.
        Init();
        LoadAward();

        // Rows are pushed off to the left at once, so they stay out of view until their delayed
        // MenuOpen begins.
        foreach (GameObject item in m_AwardList)
            item.transform.localPosition = new Vector3(-750, item.transform.localPosition.y, item.transform.localPosition.z);

        StartCoroutine(TitleOpen());

        // Rows are 270 units apart, so dividing the panel's clip y by -270 gives the index of the
        // top visible row; nMAXShowIndex is four rows further down.
        int nMinShowIndex = (int)(m_AwardPanel.clipRange.y / -270);
        int nMAXShowIndex = (int)(m_AwardPanel.clipRange.y / -270) + 4;


        float DelayTime = 0;
        // Rows at or above the top visible one start at once, visible rows follow one step apart,
        // and rows from nMAXShowIndex on wait five steps. Example: clip y -540 gives 2 and 6; with
        // a 0.05 step, rows 0-2 start at 0, rows 3, 4 and 5 at 0.05, 0.10 and 0.15, and row 6
        // onward at 0.25.
        for (int i = 0; i < m_AwardList.Count; i++)
        {
            if (i <= nMinShowIndex)
            {
                DelayTime = m_fMoveTimeDelta * 0;
            }
            else if (i >= nMAXShowIndex)
            {
                DelayTime = m_fMoveTimeDelta * 5;
            }
            else
            {
                DelayTime = m_fMoveTimeDelta * (i - nMinShowIndex);
            }

            StartCoroutine(MenuOpen(i, DelayTime));
        }
    }

    // 离开该场景
    void Leave(string NextWnd)
    {
        // A second request during an exit animation is dropped.
        if (m_MenuLock)
            return;
        m_MenuLock = true;
        if (m_AwardList.Count > 0)
        {

            int nMinShowIndex = (int)(m_AwardPanel.clipRange.y / -270);
            int nMAXShowIndex = (int)(m_AwardPanel.clipRange.y / -270) + 4;

            float DelayTime = 0;
            // Rows leave bottom-up. With more than four rows, rows below nMAXShowIndex go first,
            // visible rows follow one step apart, and rows above nMinShowIndex wait four steps.
            // Example: min 2 and max 6 give rows 6 and up a delay of 0, row 5 one step, down to
            // rows 2, 1 and 0 at four steps. With four or fewer rows, the last row starts at 0 and
            // each earlier row one step later.
            for (int i = m_AwardList.Count - 1; i >= 0; i--)
            {
                if (i < nMinShowIndex && m_AwardList.Count > 4)
                {
                    DelayTime = m_fMoveTimeDelta * 4;
                }
                else if (i > nMAXShowIndex && m_AwardList.Count > 4)
                {
                    DelayTime = m_fMoveTimeDelta * 0;
                }
                else if (m_AwardList.Count > 4)
                {
                    DelayTime = m_fMoveTimeDelta * (nMAXShowIndex - i);
                }
                else
                {
                    DelayTime = m_fMoveTimeDelta * (m_AwardList.Count - 1 - i);
                }

                // Row 0's coroutine starts the title exit when it finishes, so reset, unlock and
                // destroy all wait on row 0.
                StartCoroutine(MenuLeavel(i, NextWnd, DelayTime));
            }

        }
        else
        {
            // With no rows, the title exit runs straight away.
            StartCoroutine(TitleLeavel(NextWnd));
        }
    }

    // 后退
    void Back()
    {
        // "Back" is the value TitleLeavel checks before destroying this window.
        Leave("Back");
    }

    // 加载领取列表
    void LoadAward()
    {
        m_AwardList.Clear();

        // 清空 
        for (int i = 0; i < m_AwardGrid.childCount; i++)
        {
            Destroy(m_AwardGrid.GetChild(i).gameObject);
        }
        // Destroy only takes effect at the end of the frame, so the children are also detached to
        // empty the grid before new rows are added.
        m_AwardGrid.DetachChildren();

        Resources.LoadAsync("THSGUIEx/VestigesWnd/WorldBossAward");
        UnityEngine.Object down = Resources.Load("THSGUIEx/VestigesWnd/WorldBossAward");

        int index = 0;
        TELRELIN.GameData._WORLDBOSSDATA_ worldboss;
        // Tiers are read by index from 0 until the lookup returns null. Each gets a row 270 units
        // below the previous one, the spacing that the -270 maths in Open and Leave relies on.
        while((worldboss = GData.GetWorldBossRank(index)) != null)
        {
            GameObject goBook = Instantiate(down) as GameObject;
            WorldBossAwardSet book = goBook.GetComponent<WorldBossAwardSet>();

            book.transform.parent = m_AwardGrid;
            book.transform.localPosition = new Vector3(0, -270 * index, 0);

            book.SetData(worldboss.id);

            m_AwardList.Add(goBook);

            ++index;
        }
    }

    // 界面调用：领取奖励
    void AwardGet()
    {
        C2M_GetWorldBossAward Protocol = new C2M_GetWorldBossAward();

        // The request has no fields set; this component is passed along with the packet.
        NetworkTask.PostPacket(Protocol, this);
    }

    // 领取奖励反馈
    public void AwardGetResponse(M2C_GetWorldBossAward Protocol)
    {
        // Lines are added in a fixed order: reputation, money, free points, AP, experience, then
        // each item and each hero name. Zero amounts are skipped, and a newline goes only before
        // lines after the first. Example: Reputation 20 and Exp 5 give two lines; a reply with
        // nothing positive leaves the text empty, but the tip still opens.
        string Content = string.Empty;
        if (Protocol.Reputation > 0)
        {
           
            Content = string.Format
                    (GData.GetData(191).pString,
                    Protocol.Reputation);
        }
        if (Protocol.Money > 0)
        {
            if (Content == string.Empty)
            {
                Content += string.Format
                    (GData.GetData(192).pString,
                    Protocol.Money);
            }
            else
            {
                Content = Content + "\n" + string.Format
                    (GData.GetData(192).pString,
                    Protocol.Money);
            }
        }
        if (Protocol.FreePoint > 0)
        {
            if (Content == string.Empty)
            {
                Content += string.Format
                    (GData.GetData(193).pString,
                    Protocol.FreePoint);
            }
            else
            {
                Content = Content + "\n" + string.Format
                 (GData.GetData(193).pString,
                 Protocol.FreePoint);
            }
        }
        if (Protocol.AP > 0)
        {
            if (Content == string.Empty)
            {
                Content += string.Format
                    (GData.GetData(194).pString,
                    Protocol.AP);
            }
            else
            {
                Content = Content + "\n" + string.Format
                (GData.GetData(194).pString,
                Protocol.AP);
            }
        }
        if (Protocol.Exp > 0)
        {
            if (Content == string.Empty)
            {
                Content += string.Format
                    (GData.GetData(195).pString,
                    Protocol.Exp);
            }
            else
            {
                Content = Content + "\n" + string.Format
                (GData.GetData(195).pString,
                Protocol.Exp);
            }
        }

        // Items and heroes share one format text, filled with the name.
        foreach (var item in Protocol.Item)
        {
            if (Content == string.Empty)
            {
                Content += string.Format
                    (GData.GetData(196).pString,
                    item.ItemData.Name);
            }
            else
            {
                Content = Content + "\n" + string.Format
                    (GData.GetData(196).pString,
                    item.ItemData.Name);
            }
        }

        // The new-card list is reset for each reply; AwardTipClose reads it to decide whether to
        // open the card panel.
        m_ShowNewBooks.Clear();
        foreach (var item in Protocol.Hero)
        {
            if (Content == string.Empty)
            {
                Content += string.Format
                    (GData.GetData(196).pString,
                    item.HeroData.pName);
            }
            else
            {
                Content = Content + "\n" + string.Format
                    (GData.GetData(196).pString,
                    item.HeroData.pName);
            }
            if (!GData.PlayerParams.m_HeroBookList.ContainsKey(item.heroID))
            {
            }
        }

        m_AwardTitleLabel.text = GData.GetData(723).pString;
        m_AwardContent.text = Content;
        m_AwardTip.SetActive(true);
    }

    // 领奖提示面板
    void AwardTipClose()
    {

        // With card ids queued, closing the tip opens the card panel with them; otherwise only the
        // tip closes.
        if (m_ShowNewBooks.Count > 0)
        {
            m_AwardTip.SetActive(false);

            m_OpenPointControl.gameObject.SetActive(true);
            m_OpenPointControl.SetData(m_ShowNewBooks.ToArray());
        }
        else
        {
            m_AwardTip.SetActive(false);
        }
    }

    // 新卡片面板
    void OpenPointTipClose() 
    {
        m_OpenPointControl.gameObject.SetActive(false);
    }

    // 回调
    bool IsOK()
    {
        return true;
    }
    bool SwitchToShop()
    {
        return true;
    }
    /// <summary>
    /// Unlocks the menu and opens the hero screen through the main task's main screen controller;
    /// SwitchToItemSell and SwitchToHeroCombine do the same.
    /// </summary>
    bool SwitchToHeroSell()
    {
        m_MenuLock = false;
        Oblefen.Tasks.MainTask task = (Oblefen.Tasks.MainTask)GData.GetTask(TELRELIN.Tasks.Base.TaskType.MainTask);
        task.m_MainScreenControll.HeroOnClick();
        return true;
    }

    bool SwitchToItemSell()
    {
        m_MenuLock = false;
        Oblefen.Tasks.MainTask task = (Oblefen.Tasks.MainTask)GData.GetTask(TELRELIN.Tasks.Base.TaskType.MainTask);
        task.m_MainScreenControll.HeroOnClick();
        return true;
    }

    bool SwitchToHeroCombine()
    {
        m_MenuLock = false;
        Oblefen.Tasks.MainTask task = (Oblefen.Tasks.MainTask)GData.GetTask(TELRELIN.Tasks.Base.TaskType.MainTask);
        task.m_MainScreenControll.HeroOnClick();
        return true;
    }

    /// <summary>
    /// Only clears the lock, so Leave works again.
    /// </summary>
    void OnTimeout()
    {
        m_MenuLock = false;
    }


    /// <summary>
    /// Slides the title from 750 units left of its saved position back to it over m_fMoveSpeed
    /// seconds, one step per frame. The factor stays below 1, so the last assignment snaps the
    /// title exactly into place; with m_fMoveSpeed at 0 or less, it only snaps.
    /// </summary>
    IEnumerator TitleOpen()
    {
        Vector3 TitleMoveDis = new Vector3(-750, 0, 0);

        float fStartTime = Time.time;
        while (Time.time - fStartTime < m_fMoveSpeed)
        {
            float fFactor = (Time.time - fStartTime) / m_fMoveSpeed;

            m_AwardTitle.transform.position = Vector3.Lerp(m_AwardTitleStartPos + TitleMoveDis, m_AwardTitleStartPos, fFactor);

            yield return new WaitForEndOfFrame(); //每一次移动以帧为单位

        }

        m_AwardTitle.transform.position = m_AwardTitleStartPos;
    }

    /// <summary>
    /// Waits for its stagger delay, then slides row nIndex from x = -750 to x = 0, keeping its y
    /// and z.
    /// </summary>
    IEnumerator MenuOpen(int nIndex, float fDelayTime)
    {
        yield return new WaitForSeconds(fDelayTime);

        Vector3 MovDis = new Vector3(-750, 0, 0);

        // The target is x = 0 whatever the current x, since Open has already moved the row to the
        // left.
        Vector3 StartPos = new Vector3(0, m_AwardList[nIndex].transform.localPosition.y, m_AwardList[nIndex].transform.localPosition.z);
        float fStartTime = Time.time;
        while (Time.time - fStartTime < m_fMoveSpeed)
        {
                float fFactor = (Time.time - fStartTime) / m_fMoveSpeed;

                m_AwardList[nIndex].transform.localPosition = Vector3.Lerp(StartPos + MovDis, StartPos, fFactor);

                yield return new WaitForEndOfFrame(); //每一次移动以帧为单位
            
        }

        m_AwardList[nIndex].transform.localPosition = StartPos;
    }


    /// <summary>
    /// Reverse of TitleOpen; afterwards, Resume restores the hidden layout and the lock is cleared
    /// before the window is destroyed or handed to ChangeSceneDestory.
    /// </summary>
    IEnumerator TitleLeavel(string pNextWnd)
    {
        Vector3 TitleMoveDis = new Vector3(-750, 0, 0);

        float fStartTime = Time.time;
        while (Time.time - fStartTime < m_fMoveSpeed)
        {
            float fFactor = (Time.time - fStartTime) / m_fMoveSpeed;

            m_AwardTitle.transform.position = Vector3.Lerp(m_AwardTitleStartPos, m_AwardTitleStartPos + TitleMoveDis, fFactor);

            yield return new WaitForEndOfFrame(); //每一次移动以帧为单位

        }
        m_AwardTitle.transform.position = m_AwardTitleStartPos + TitleMoveDis;

        Resume();
        m_MenuLock = false;
        switch (pNextWnd)
        {
            case "Back":
                Destroy(this.gameObject);
                break;
            default:
                this.ChangeSceneDestory(pNextWnd);
                break;
        }
    }

    /// <summary>
    /// After its delay, slides row nIndex from x = 0 to x = -750 and leaves it there; Resume later
    /// puts it back.
    /// </summary>
    IEnumerator MenuLeavel(int nIndex, string pNextWnd, float fDelayTime)
    {
        yield return new WaitForSeconds(fDelayTime);

        Vector3 MovDis = new Vector3(-750, 0, 0);

        Vector3 StartPos = new Vector3(0, m_AwardList[nIndex].transform.localPosition.y, m_AwardList[nIndex].transform.localPosition.z);
        float fStartTime = Time.time;
        while (Time.time - fStartTime < m_fMoveSpeed)
        {
            float fFactor = (Time.time - fStartTime) / m_fMoveSpeed;

            m_AwardList[nIndex].transform.localPosition = Vector3.Lerp(StartPos, StartPos + MovDis, fFactor);

            yield return new WaitForEndOfFrame(); //每一次移动以帧为单位
        }

        m_AwardList[nIndex].transform.localPosition = StartPos + MovDis;

        // Leave gives no row a later delay than row 0, so the title exit begins once the last
        // group of rows has started out.
        if (nIndex == 0)
        {
            StartCoroutine(TitleLeavel(pNextWnd));
        }
    }
}
