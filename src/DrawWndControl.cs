/*
 * Shows an animated menu window with a title, a speaker name, a menu and a talk box that types out
 * a line of text. Open calls Init, which records where each piece rests and moves it off to one
 * side, and then starts OpenEffect, which slides the pieces back and grows the talk box and
 * buttons. After that, OpenEffect either posts a login-sign request or releases
 * MainScreenControll.g_Lock. FreeDraw and PointDraw take that same lock before handing a hidden
 * DrawPageControl to Leave, whose LeaveEffect plays the intro in reverse. LeaveEffect then passes
 * the next window to the main screen controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;

public class DrawWndControl : BaseWnd
{
    public GameObject m_Title;                  //标题
    public GameObject m_Menu;                   //菜单的按钮界面
    public GameObject m_TalkName;               //对话人名字的物体
    public GameObject m_Talk;                   //对话框
    public UILabel  m_TalkContent;              //对话内容
    public GameObject m_MenuLabel;              //菜单内容窗口的物体
    public GameObject[] m_Buttons;              //按钮的列表
    public GameObject m_TalkBtn;                //“今夜话语权”奖品按钮
    /// <summary>
    /// These rest values are read by Init and used by both effects, which animate between them and
    /// fixed offsets: +220 x for the title, -235 x for the talk name and -460 y for the menu.
    /// </summary>
    Vector3 m_TitleStartPos;                    //标题的开始位置
    Vector3 m_MenuStartPos;                     //菜单的开始位置
    Vector3 m_TalkNameStartPos;                 //对话名称开始的位置
    Vector3 m_MenuLabelStartPos;                //菜单名称的开始位置
    Vector3 m_TalkStartScale;                   //对话的开始大小

    static string m_Path = "THSGUIEx/DrawWnd/DrawWnd";

    public static DrawWndControl Create()
    {
        DrawWndControl Instance = (UnityEngine.Object.Instantiate(Resources.Load(m_Path)) as GameObject).GetComponent<DrawWndControl>();
        Instance.m_Instance = Instance.gameObject;

        return Instance;
    }

    /// <summary>
    /// Reuses m_Instance while it still exists and otherwise instantiates the prefab again; in both
    /// cases the returned component's m_Instance points at that object.
    /// </summary>
    public override BaseWnd Resume()
    {
        if (m_Instance == null)
        {
            m_Instance = UnityEngine.Object.Instantiate(Resources.Load(m_Path)) as GameObject; 
        }

        DrawWndControl Instance = m_Instance.GetComponent<DrawWndControl>();
        Instance.m_Instance = m_Instance;

        return Instance;
    }

    /// <summary>
    /// The current transforms are taken as the resting layout, so Init must run while the pieces
    /// sit in their final places; it then applies the hidden offsets and collapses the talk box and
    /// buttons.
    /// </summary>
    protected override void Init()
    {
        m_TitleStartPos = m_Title.transform.localPosition;
        m_MenuStartPos = m_Menu.transform.localPosition;
        m_TalkNameStartPos = m_TalkName.transform.localPosition;
        m_MenuLabelStartPos = m_MenuLabel.transform.localPosition;
        m_TalkStartScale = m_Talk.transform.localScale;

        m_Title.transform.localPosition += new Vector3(220.0f, 0.0f, 0.0f);
        m_TalkName.transform.localPosition += new Vector3(-235.0f, 0.0f, 0.0f);
        m_Menu.transform.localPosition += new Vector3(0.0f, -460.0f, 0.0f);
        m_Talk.transform.localScale = new Vector3(1.0f, 0.01f, 1.0f);

        foreach (GameObject obj in m_Buttons)
        {
            obj.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);
        }

        m_TalkBtn.SetActive(false);
        m_Talk.SetActive(false);
        m_TalkContent.text = string.Empty;
    }

    public override void Open()
    {
        // Init has to come first, because OpenEffect lerps toward the rest values that Init
        // captures.
        Init();

	    StartCoroutine(OpenEffect());
    }

    public override void Leave(BaseWnd Next)
    {
        // Stopping OpenEffect and WordShow first keeps them from writing to the transforms or to
        // m_TalkContent while LeaveEffect runs.
        StopAllCoroutines();

        StartCoroutine(LeaveEffect(Next));
    }

    public void FreeDraw()
    {
        // While g_Lock is held, a second tap during a transition is ignored; the lock taken here
        // is held through the leave animation.
        if (MainScreenControll.g_Lock == true)
        {
            return;
        }
        MainScreenControll.g_Lock = true;

        DrawPageControl Next = DrawPageControl.Create();
        Next.m_Type = DrawPageControl.Type.FREE;
        // The page is created inactive and is handed on only when LeaveEffect finishes, through
        // AddMarkEffect.
        Next.gameObject.SetActive(false);

        Leave(Next);
    }

    public void PointDraw()
    {
        if (MainScreenControll.g_Lock == true)
        {
            return;
        }
        MainScreenControll.g_Lock = true;

        DrawPageControl Next = DrawPageControl.Create();
        Next.m_Type = DrawPageControl.Type.POINT;
        Next.gameObject.SetActive(false);

        Leave(Next);
    }

    /// <summary>
    /// Acts only when g_Lock is free; when it is night, it asks a yes/no question from string entry
    /// 1023. Yes switches to the night window through MarkSwitching, and No releases the lock.
    /// </summary>
    void NightTalk()
    {
        if (MainScreenControll.g_Lock == false)
        {
            MainScreenControll.g_Lock = true;

            if (GData.g_bNight == true)
            {
                CommonAskWnd.CreateCommonYesNoWnd(
                _GAMEDATA_<uint, _STRINGDATA_>.GetData(1023).pString,
                delegate()
                {
                    MarkSwitching.CreateSwitching(
                        new MarkSwitching.Switch(OpenNightWnd), true);

                    return true;
                },
                delegate()
                {
                    MainScreenControll.g_Lock = false;

                    return true;
                }
                );
            }
        }
    }

    void OpenNightWnd()
    {
        NightWnd.CreateNightWnd(4);
    }

    void OnTimeout()
    {
        // OpenEffect leaves g_Lock set while a C2M_LoginSign packet is posted, and this clears it.
        MainScreenControll.g_Lock = false;
    }

    IEnumerator OpenEffect()
    {
        // Each phase treats m_MoveSpeed as a duration in seconds and measures elapsed Time.time
        // against it.
        float StartTime = Time.time;

        //===========开始的时候，把以下的事物调整到预定的位置，准备做动画
        m_Title.transform.localPosition = m_TitleStartPos;
        m_TalkName.transform.localPosition = m_TalkNameStartPos;
        m_Menu.transform.localPosition = m_MenuStartPos;
        m_MenuLabel.transform.localPosition = m_MenuLabelStartPos;
        //===========

        while (Time.time - StartTime < m_MoveSpeed)
        {
            //===========在这个动画过程中，逐步的从原始点到达该最终的位置
            float Factor = (Time.time - StartTime) / m_MoveSpeed;

            // Factor runs from 0 to 1, so with m_MoveSpeed 0.5 and 0.25 s elapsed, Factor is 0.5
            // and the title sits at its rest position plus 110 on x.
            m_Title.transform.localPosition = Vector3.Lerp(m_TitleStartPos + new Vector3(220.0f, 0.0f, 0.0f), m_TitleStartPos, Factor);
            m_TalkName.transform.localPosition = Vector3.Lerp(m_TalkNameStartPos + new Vector3(-235.0f, 0.0f, 0.0f), m_TalkNameStartPos, Factor);
            m_Menu.transform.localPosition = Vector3.Lerp(m_MenuStartPos + new Vector3(0.0f, -460.0f, 0.0f), m_MenuStartPos, Factor);
            //===========

            yield return null;
        }

        //===========这里做一个校正，重置了以上的事物到最终状态
        m_Title.transform.localPosition = m_TitleStartPos;
        m_TalkName.transform.localPosition = m_TalkNameStartPos;
        m_Menu.transform.localPosition = m_MenuStartPos;
        // The talk box is only switched on after the slide phase, so it never shows while the
        // pieces are still moving in.
        m_Talk.SetActive(true);
        //===========

        StartTime = Time.time;

        while (Time.time - StartTime < m_MoveSpeed)
        {
            //===========在这个动画过程中，逐步的从原始点到达该最终的位置
            float Factor = (Time.time - StartTime) / m_MoveSpeed;

            // Only the Y axis grows, so the talk box unrolls vertically from a flat line to its
            // recorded scale.
            m_Talk.transform.localScale = Vector3.Scale(m_TalkStartScale, new Vector3(1.0f, Factor, 1.0f));

            foreach (GameObject obj in m_Buttons)
            {
                obj.transform.localScale = Vector3.Lerp(new Vector3(0.01f, 0.01f, 1.0f), new Vector3(1.0f, 1.0f, 1.0f), Factor);
            }
            //===========

            yield return null;
        }

        //===========这里做一个校正，重置了以上的事物到最终状态
        uint wordNum = (uint)TELRELIN.Utility.GetRandomInt(920, 929);
        StartCoroutine(WordShow(_GAMEDATA_<uint, _STRINGDATA_>.GetData(wordNum).pString));

        m_Talk.transform.localScale = m_TalkStartScale;

        foreach (GameObject obj in m_Buttons)
        {
            obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
        //===========

        m_TalkBtn.SetActive(GData.g_bNight);
        // When the sign check passes, g_Lock stays held after posting C2M_LoginSign, so input
        // remains blocked until something clears it; otherwise the window becomes usable here.
        if (GData.PlayerParams.CheckSign() == true)
        {
            NetworkTask.PostPacket(new C2M_LoginSign(), this);
        }
        else
        {
            MainScreenControll.g_Lock = false;
        }
    }

    IEnumerator LeaveEffect(BaseWnd Next)
    {
        m_TalkBtn.SetActive(false);

        float StartTime = Time.time;
        // Clearing the text here, after StopAllCoroutines has halted WordShow, keeps the partly
        // typed line from lingering during the exit.
        m_TalkContent.text = string.Empty;

        while (Time.time - StartTime < m_MoveSpeed)
        {
            //===========在这个动画过程中，逐步的从原始点到达该最终的位置
            float Factor = (Time.time - StartTime) / m_MoveSpeed;

            m_Title.transform.localPosition = Vector3.Lerp(m_TitleStartPos, m_TitleStartPos + new Vector3(220.0f, 0.0f, 0.0f), Factor);
            m_TalkName.transform.localPosition = Vector3.Lerp(m_TalkNameStartPos, m_TalkNameStartPos + new Vector3(-235.0f, 0.0f, 0.0f), Factor);
            m_Menu.transform.localPosition = Vector3.Lerp(m_MenuStartPos, m_MenuStartPos + new Vector3(0.0f, -460.0f, 0.0f), Factor);
            // The talk box shrinks on Y at the same rate that the other pieces slide out.
            m_Talk.transform.localScale = Vector3.Scale(m_TalkStartScale, new Vector3(1.0f, 1.0f - Factor, 1.0f));
            //===========

            yield return null;
        }

        //===========这里做一个校正，重置了以上的事物到最终状态
        m_Title.transform.localPosition = m_TitleStartPos + new Vector3(220.0f, 0.0f, 0.0f);
        m_TalkName.transform.localPosition = m_TalkNameStartPos + new Vector3(-235.0f, 0.0f, 0.0f);
        m_Menu.transform.localPosition = m_MenuStartPos + new Vector3(0.0f, -460.0f, 0.0f);
        m_Talk.transform.localScale = new Vector3(1.0f, 0.01f, 1.0f);
        m_Talk.SetActive(false);
        //===========

        m_MainScreenControll.m_DelWnd = this.gameObject;
        m_MainScreenControll.AddMarkEffect(Next);
    }

    /// <summary>
    /// Shows one more character every 0.1 s, so "abc" appears as "a", "ab", "abc" over about 0.3 s;
    /// an empty string leaves the label unchanged.
    /// </summary>
    IEnumerator WordShow( string Content )
    {
        int Count = 1;

        while (Count <= Content.Length)
        {
            m_TalkContent.text = Content.Substring(0, Count);
            Count ++;
            yield return new WaitForSeconds(0.1f);
        }
    }
}
