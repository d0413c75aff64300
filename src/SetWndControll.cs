/*
 * Runs the settings menu window: animated open and close, one handler per menu button, and logout.
 * Open calls Init, which records each widget's rest position and moves it off-screen.
 * ResetButtonPosition then picks the visible buttons, and OpenEffect slides everything back and
 * types a random greeting. Each click handler takes MainScreenControll.g_Lock, creates the target
 * window inactive and calls Leave, which plays the animation in reverse before handing the target
 * to the main screen controller. The lock is released at the end of OpenEffect, by OnTimeout, by a
 * declined dialog, or after logout.
 */
using System.Collections;
using System.Collections.Generic;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using Oblefen.Tasks;
using UnityEngine;
using TELRELIN.Tasks.Base;


public class SetWndControll : BaseWnd
{
    public GameObject m_Title;
    public GameObject m_Menu;
    public GameObject m_TalkName;
    public GameObject m_Talk;
    public UILabel m_TalkContent;
    public GameObject m_MenuLabel;
    public GameObject[] m_Buttons;
    public GameObject m_TalkBtn;

    /// <summary>
    /// Rest transforms captured in Init; OpenEffect and LeaveEffect interpolate between them and
    /// fixed offsets.
    /// </summary>
    private Vector3 m_TitleStartPos;
    private Vector3 m_MenuStartPos;
    private Vector3 m_TalkNameStartPos;
    private Vector3 m_MenuLabelStartPos;
    private Vector3 m_TalkStartScale;
    private bool m_VitemShow;

    private static string m_Path = "THSGUIEx/SetWnd/SetWnd";

    //第一次进入设置界面执行教学Start
    protected override void Start()
    {
        bool tutorialDone = !((GData.PlayerParams.m_uFlag & (uint)_FlagDefine.FLAG_TUTORIAL) == 0);
        // Bit 0x20 is checked, set in the local flags and sent in the background, so the tutorial
        // shows only once; the local OR stops a repeat without waiting for the server.
        if (GData.g_bTutorial && tutorialDone && (GData.PlayerParams.m_uFlag & 0x00000020) == 0)
        {
            TutorialWnd.CreateTutorialWnd(6);
            C2M_ModifyFlag flag = new C2M_ModifyFlag();
            flag.add = 0x00000020;
            GData.PostMessage(TaskType.NetworkTask, NetworkTask.MessageHandle_SendPacketBackground, flag);
            GData.PlayerParams.m_uFlag |= 0x00000020;
        }
    }

    //静态方法 场景加载时 初始化用
    public static SetWndControll Create()
    {
        SetWndControll mControl = ((GameObject)Instantiate(Resources.Load(m_Path))).GetComponent<SetWndControll>();
        mControl.m_Instance = mControl.gameObject;
        return mControl;
    }

    public override BaseWnd Resume()
    {
        if (m_Instance == null)
        {
            m_Instance = ((GameObject)Instantiate(Resources.Load(m_Path)));
        }
        BaseWnd mWnd = m_Instance.GetComponent<SetWndControll>();
        mWnd.m_Instance = m_Instance;

        return mWnd;
    }

    protected override void Init()
    {
        // Rest positions must be read before the offsets below are applied; the offsets match
        // those OpenEffect and LeaveEffect use (title +220 x, name -235 x, menu -460 y).
        m_TitleStartPos = m_Title.transform.localPosition;
        m_MenuStartPos = m_Menu.transform.localPosition;
        m_TalkNameStartPos = m_TalkName.transform.localPosition;
        m_MenuLabelStartPos = m_MenuLabel.transform.localPosition;
        m_TalkStartScale = m_Talk.transform.localScale;

        m_Title.transform.localPosition += new Vector3(220f, 0, 0);
        m_TalkName.transform.localPosition += new Vector3(-235f, 0, 0);
        m_Menu.transform.localPosition += new Vector3(0, -460f, 0);
        // The talk bubble and buttons start nearly flat so OpenEffect can grow them.
        m_Talk.transform.localScale = new Vector3(1, 0.01f, 1);
        foreach (GameObject button in m_Buttons)
        {
            button.transform.localScale = new Vector3(0.01f, 0.01f, 1);
        }

        m_TalkBtn.SetActive(false);


        m_Talk.SetActive(false);
        m_TalkContent.text = string.Empty;
    }

    public override void Open()
    {
        Init();
        ResetButtonPosition();
        // g_Lock is not released here; OpenEffect releases it once the animation ends, unless a
        // sign packet is pending.
        StartCoroutine(OpenEffect());
    }

    //公告点击
    void AnnouncementClick()
    {
        // Every menu handler follows one pattern: refuse while locked, take the lock, create the
        // target window inactive and pass it to Leave, so it appears after the close animation.
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        MainScreenControll.g_Lock = true;
        AnnouncementControl mControl = AnnouncementControl.Create();
        mControl.gameObject.SetActive(false);
        Leave(mControl);
    }

    //ItemCode点击
    void VItemClick()
    {
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        MainScreenControll.g_Lock = true;
        VItemControl mControl = VItemControl.Create();
        mControl.gameObject.SetActive(false);
        Leave(mControl);
    }

    //系统点击
    void SystemClick()
    {
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        MainScreenControll.g_Lock = true;
        SystemControl mControl = SystemControl.Create();
        mControl.gameObject.SetActive(false);
        Leave(mControl);
    }

    //帮助点击
    void SystemHelpClick()
    {
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        MainScreenControll.g_Lock = true;
        SystemHelpMenuControl mControl = SystemHelpMenuControl.Create();
        mControl.gameObject.SetActive(false);
        Leave(mControl);
    }

    //继承点击
    void InheritClick()
    {
        // Accounts whose id starts with "1758_" or "fb_" cannot open this window;
        // ResetButtonPosition hides its button for them too.
        if (GData.g_pAccount.StartsWith("1758_") || GData.g_pAccount.StartsWith("fb_"))   
        {
            return;
        }
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        MainScreenControll.g_Lock = true;
        InheritControl mControl = InheritControl.Create();
        mControl.gameObject.SetActive(false);
        Leave(mControl);
    }

    //登录签名
    void LoginSignClick()
    {
        // Does nothing unless GData.g_bLoginSign is set.
        if (MainScreenControll.g_Lock || !GData.g_bLoginSign)
        {
            return;
        }
        MainScreenControll.g_Lock = true;
        // When CheckSign passes, the packet goes out directly and the lock remains until the reply
        // or OnTimeout.
        if (GData.PlayerParams.CheckSign())
        {
            //已签名，直接登录
            NetworkTask.PostPacket(new C2M_LoginSign(), this);
        }
        else
        {
            LoginSignControl mControl = LoginSignControl.Create();
            mControl.gameObject.SetActive(false);
            Leave(mControl);
        }
    }

    //更换账号
    void LogoutClick()
    {
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        MainScreenControll.g_Lock = true;
        StartCoroutine(LogoutEffect());
    }

    void NightTalk()
    {
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        MainScreenControll.g_Lock = true;
        // Yes starts a screen switch to NightWnd; No releases the lock.
        if (GData.g_bNight)
        {
            CommonAskWnd.CreateCommonYesNoWnd(_GAMEDATA_<uint, _STRINGDATA_>.GetData(1023).pString,
                (() => { MarkSwitching.CreateSwitching(OpenNightWnd, true); return true; }),
                (() => { MainScreenControll.g_Lock = false; return true; }));
        }
    }

    void OpenNightWnd()
    {
        NightWnd.CreateNightWnd(7);
    }
    public override void Leave(BaseWnd Next)
    {
        // Stops OpenEffect and any running WordShow before the close animation, so they do not
        // fight over the same transforms and label.
        StopAllCoroutines();
        StartCoroutine(LeaveEffect(Next));
    }

    void OnTimeout()
    {
        MainScreenControll.g_Lock = false;
    }

    void ResetButtonPosition()
    {
        // Order in ButtonList is the display order handed to PlayerParams.ResetButtonPosition, and
        // deactivated buttons are left out. Example: an "fb_" account without government entry 2
        // gives buttons 0, 2, 3, 6, 5.
        List<GameObject> ButtonList = new List<GameObject>();
        ButtonList.Add(m_Buttons[0]);
        M2C_DB_GOVERNMENT_DATA Tutorial;
        // Button 1 is shown only when government entry 2 exists with uPic 2.
        if (GData.PlayerParams.m_GovernmentList.TryGetValue(2, out Tutorial) && Tutorial.uPic == 2)
        {
            ButtonList.Add(m_Buttons[1]);
        }
        else
        {
            m_Buttons[1].SetActive(false);
        }
        ButtonList.Add(m_Buttons[2]);
        ButtonList.Add(m_Buttons[3]);
        // Buttons 4 and 6 share one slot: 4 for ordinary accounts, 6 for the two prefixed account
        // kinds.
        if (!GData.g_pAccount.StartsWith("1758_") && !GData.g_pAccount.StartsWith("fb_"))
        {
            ButtonList.Add(m_Buttons[4]);
            m_Buttons[6].SetActive(false);
        }
        else
        {
            ButtonList.Add(m_Buttons[6]);
            m_Buttons[4].SetActive(false);
        }
        ButtonList.Add(m_Buttons[5]);
        GData.PlayerParams.ResetButtonPosition(ButtonList);
    }

    IEnumerator OpenEffect()
    {
        float StartTime = Time.time;
        m_Title.transform.localPosition = m_TitleStartPos;
        m_TalkName.transform.localPosition = m_TalkNameStartPos;
        m_Menu.transform .localPosition = m_MenuStartPos;
        m_MenuLabel.transform.localPosition = m_MenuLabelStartPos;
        // Phase one slides title, name and menu from their offsets to rest over m_MoveSpeed
        // seconds; with m_MoveSpeed 0.5, after 0.25 s Factor is 0.5 and the title sits 110 units
        // right of rest.
        while (Time.time - StartTime < m_MoveSpeed)
        {
            float Factor = (Time.time - StartTime) / m_MoveSpeed;
            m_Title.transform.localPosition = Vector3.Lerp(m_TitleStartPos + new Vector3(220f, 0, 0), m_TitleStartPos, Factor);
            m_TalkName.transform.localPosition = Vector3.Lerp(m_TalkNameStartPos + new Vector3(-235f, 0, 0), m_TalkNameStartPos, Factor);
            m_Menu.transform.localPosition = Vector3.Lerp(m_MenuStartPos + new Vector3(0, -460f, 0), m_MenuStartPos, Factor);
            yield return null;
        }
        // Snaps to exact rest, since the last frame's Factor is below 1.
        m_Title.transform.localPosition = m_TitleStartPos;
        m_TalkName.transform.localPosition = m_TalkNameStartPos;
        m_Menu.transform.localPosition = m_MenuStartPos;
        m_Talk.SetActive(true);

        StartTime = Time.time;
        // Phase two, also m_MoveSpeed long, grows the talk bubble's y scale from 0 to its rest
        // value and the buttons from 0.01 to 1.
        while (Time.time - StartTime < m_MoveSpeed)
        {
            float Factor = (Time.time - StartTime) / m_MoveSpeed;

            m_Talk.transform.localScale = Vector3.Scale(m_TalkStartScale, new Vector3(1f, Factor, 1));
            foreach (GameObject obj in m_Buttons)
            {
                obj.transform.localScale = Vector3.Lerp(new Vector3(0.01f, 0.01f, 1f), new Vector3(1f, 1f, 1f), Factor);
            }
            yield return null;
        }
        // Picks a greeting string id from 960 upward via Utility.GetRandomInt and types it out.
        uint ran = (uint)Utility.GetRandomInt(960, 969);

        StartCoroutine(WordShow(_GAMEDATA_<uint, _STRINGDATA_>.GetData(ran).pString));

        m_Talk.transform.localScale = m_TalkStartScale;
        foreach (GameObject obj in m_Buttons)
        {
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        // The talk button appears only when g_bNight is set.
        m_TalkBtn.SetActive(GData.g_bNight);
        // Mirrors LoginSignClick: a player who passes CheckSign gets the sign packet sent
        // automatically and keeps the lock until the reply; otherwise the lock is released here.
        if (GData.PlayerParams.CheckSign())
        {
            //已签名，直接登录
            NetworkTask.PostPacket(new C2M_LoginSign(), this);
        }
        else
        {
            MainScreenControll.g_Lock = false;
        }

    }

    IEnumerator LeaveEffect(BaseWnd Next)
    {
        // Hidden first so the talk button cannot be clicked during the close animation.
        m_TalkBtn.SetActive(false);
        float StartTime = Time.time;
        m_TalkContent.text = string.Empty;
        while (Time.time - StartTime < m_MoveSpeed)
        {
            float Factor = (Time.time - StartTime) / m_MoveSpeed;
            m_Title.transform.localPosition = Vector3.Lerp(m_TitleStartPos, m_TitleStartPos + new Vector3(220f, 0, 0), Factor);
            m_TalkName.transform.localPosition = Vector3.Lerp(m_TalkNameStartPos, m_TalkNameStartPos + new Vector3(-235f, 0, 0), Factor);
            m_Menu.transform.localPosition = Vector3.Lerp(m_MenuStartPos, m_MenuStartPos + new Vector3(0, -460f, 0), Factor);
            m_Talk.transform.localScale = Vector3.Scale(m_TalkStartScale, new Vector3(1f, 1f - Factor, 1));
            yield return null;
        }
        // Ends exactly at the offsets Init applies, then hands this object for deletion and Next
        // to the main screen controller.
        m_Title.transform.localPosition = m_TitleStartPos + new Vector3(220f, 0, 0);
        m_TalkName.transform.localPosition = m_TalkNameStartPos + new Vector3(-235f, 0, 0);
        m_Menu.transform.localPosition = m_MenuStartPos + new Vector3(0, -460f, 0);
        m_Talk.transform.localScale = new Vector3(1f, 0.01f, 1);
        m_Talk.SetActive(false);
        m_MainScreenControll.m_DelWnd = gameObject;
        m_MainScreenControll.AddMarkEffect(Next);
    }

    IEnumerator WordShow(string Content)
    {
        int Count = 1;
        // Shows one more character every 0.1 s, so a 20-character line takes about 2 s; an empty
        // string leaves the label unchanged.
        while (Count <= Content.Length)
        {
            m_TalkContent.text = Content.Substring(0, Count);
            Count++;
            yield return new WaitForSeconds(0.1f);
        }
    }

    IEnumerator LogoutEffect()
    {
        // Fades the main change mark from 0 to 1, then waits until it is no longer enabled.
        m_MainScreenControll.m_MainChangeMark.Reset();
        m_MainScreenControll.m_MainChangeMark.from = 0f;
        m_MainScreenControll.m_MainChangeMark.to = 1f;
        m_MainScreenControll.m_MainChangeMark.enabled = true;
        while (m_MainScreenControll.m_MainChangeMark.enabled)
        {
            yield return null;
        }
        // With the screen covered, the main task is released and a TitleTask is queued; the mark
        // then fades back to 0 before the lock is freed.
        GData.ReleaseTask(TaskType.MainTask);
        GData.AddTask(new TitleTask(50));
        m_MainScreenControll.m_MainChangeMark.Reset();
        m_MainScreenControll.m_MainChangeMark.from = 1f;
        m_MainScreenControll.m_MainChangeMark.to = 0f;
        m_MainScreenControll.m_MainChangeMark.enabled = true;
        while (m_MainScreenControll.m_MainChangeMark.enabled)
        {
            yield return null;
        }
        MainScreenControll.g_Lock = false;
        yield break;
    }
}
