/*
 * Runs the hero menu window: Create instantiates its prefab, and Open first calls Init, which
 * records the layout and moves the parts off screen, and then OpenEffect, which animates them in.
 * OpenEffect shows a random talk line letter by letter, then sends a sign packet or releases
 * MainScreenControll.g_Lock. Each menu action takes that lock, creates the next window inactive
 * and calls Leave. LeaveEffect animates the parts out and hands the next window to the main
 * screen. Combine, Sell and HeroList also show a one-time tutorial, gated by a flag bit that they
 * set locally and send to the server.
 */
using UnityEngine;
using System.Collections;
using TELRELIN;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class HeroWndControl : BaseWnd
{
    // 介面頭描述
    public GameObject m_Title;
    // 功能選單
    public GameObject m_Menu;
    // 戰鬥員狀態姓名
    public GameObject m_TalkName;
    // 戰鬥員狀態
    public GameObject m_Talk;
    // 戰鬥員狀態內文
    public UILabel m_TalkContent;
    // 戰鬥員狀態裝飾
    public GameObject m_MenuLabel;
    // 選單按鈕
    public GameObject[] m_Buttons;
    // 對話按鈕
    public GameObject m_TalkBtn;

    // 起始位置    
    private Vector3 m_TitleStartPos;
    // 起始位置
    private Vector3 m_MenuStartPos;
    // 起始位置
    private Vector3 m_TalkNameStartPos;
    // 起始位置
    private Vector3 m_MenuLabelStartPos;
    // 起始大小
    private Vector3 m_TalkStartScale;

    // 路徑
    private static string m_Path = "THSGUIEx/HeroWnd/HeroWnd";

    /// <summary>
    /// 建立戰鬥員視窗
    /// </summary>
    public static HeroWndControl Create()
    {
        // The component is found by its type name and cast; m_Instance records the root object so
        // that Resume can reuse it.
        HeroWndControl Wnd = ((Object.Instantiate(Resources.Load(m_Path)) as GameObject).GetComponent("HeroWndControl")) as HeroWndControl;
        Wnd.m_Instance = Wnd.gameObject;
        return Wnd;
    }

    /// <summary>
    /// 恢復自己
    /// </summary>
    public override BaseWnd Resume()
    {
        // Reinstantiates the prefab when the old instance is gone; the returned window is the
        // component on that instance, which may not be this object.
        if (m_Instance == null)
            m_Instance = Instantiate(Resources.Load(m_Path)) as GameObject;
        BaseWnd NewWnd = m_Instance.GetComponent<HeroWndControl>();
        NewWnd.m_Instance = m_Instance;
        return NewWnd;
    }

    /// <summary>
    /// 開始初始化
    /// </summary>
    protected override void Init()
    {
        // 取得相對位置
        m_TitleStartPos = m_Title.transform.localPosition;
        // Start values must be read while the parts sit at their layout positions, because both
        // animations offset from them.
        m_MenuStartPos = m_Menu.transform.localPosition;

        m_TalkNameStartPos = m_TalkName.transform.localPosition;

        m_MenuLabelStartPos = m_MenuLabel.transform.localPosition;

        m_TalkStartScale = m_Talk.transform.localScale;

        // 移出
        m_Title.transform.localPosition += new Vector3(220, 0);
        // These offsets (220 right, 235 left, 460 down) must match those in OpenEffect and
        // LeaveEffect, or the parts jump when an animation starts.
        m_TalkName.transform.localPosition += new Vector3(-235, 0);
        m_Menu.transform.localPosition += new Vector3(0, -460);
        // Only the y axis is flattened, and the value is absolute; the next phase scales from
        // m_TalkStartScale.
        m_Talk.transform.localScale = new Vector3(1, 0.01f, 1);

        foreach (GameObject Instance in m_Buttons)
        {
            Instance.transform.localScale = new Vector3(0.01f, 0.01f, 1);
        }

        // The talk button and panel stay hidden until OpenEffect brings them in.
        m_TalkBtn.SetActive(false);

        m_Talk.SetActive(false);
        m_TalkContent.text = string.Empty;
    }

    /// <summary>
    /// 開啟
    /// </summary>
    public override void Open()
    {
        Init();
        StartCoroutine(OpenEffect());
    }

    /// <summary>
    /// 離開選單
    /// </summary>
    public override void Leave(BaseWnd Next)
    {
        // Stops the opening animation and any WordShow still revealing text, so neither fights the
        // exit animation.
        StopAllCoroutines();
        StartCoroutine(LeaveEffect(Next));
    }

    /// <summary>
    /// 作戰術
    /// </summary>
    private void Organize()
    {
        // Shared guard: once a window switch holds the lock, further menu presses return at once.
        if (MainScreenControll.g_Lock)
            return;
        MainScreenControll.g_Lock = true;
        // Created inactive; LeaveEffect passes it to m_MainScreenControll.AddMarkEffect once the
        // exit animation ends.
        PartyEdit Wnd = PartyEdit.Create();
        Wnd.gameObject.SetActive(false);
        Leave(Wnd);
    }

    /// <summary>
    /// 強化
    /// </summary>
    private void Combine()
    {
        if (MainScreenControll.g_Lock)
            return;
        MainScreenControll.g_Lock = true;
        CombineEaterControl Wnd = CombineEaterControl.Create();
        Wnd.gameObject.SetActive(false);
        bool tutorialDone = ((GData.PlayerParams.m_uFlag & (uint)_FlagDefine.FLAG_TUTORIAL) != 0);
        // The tutorial shows only when the player has more than one hero, tutorial mode is on, the
        // tutorial flag bit is set and bit 0x2000 is still clear.
        if (GData.PlayerParams.GetHeroList().Count > 1 && GData.g_bTutorial
            && tutorialDone && (GData.PlayerParams.m_uFlag & 0x2000) == 0)
        {
            TutorialWnd.CreateTutorialWnd(11);
            C2M_ModifyFlag Send = new C2M_ModifyFlag();
            Send.add = 0x2000;
            GData.PostMessage(TELRELIN.Tasks.Base.TaskType.NetworkTask, TELRELIN.NetworkTasks.NetworkTask.MessageHandle_SendPacketBackground, Send);
            // The bit is set locally at the same time the background packet goes out, so the
            // tutorial does not repeat before the server replies.
            GData.PlayerParams.m_uFlag |= 0x2000;
        }
        Leave(Wnd);
    }

    /// <summary>
    /// 販賣
    /// </summary>
    private void Sell()
    {
        if (MainScreenControll.g_Lock)
            return;
        MainScreenControll.g_Lock = true;
        HeroSellControl Wnd = HeroSellControl.Create();
        Wnd.gameObject.SetActive(false);
        bool tutorialDone = ((GData.PlayerParams.m_uFlag & (uint)_FlagDefine.FLAG_TUTORIAL) != 0);
        // Same gate as in Combine, but with bit 0x0400 and tutorial page 12.
        if (GData.PlayerParams.GetHeroList().Count > 1 && GData.g_bTutorial
            && tutorialDone && (GData.PlayerParams.m_uFlag & 0x0400) == 0)
        {
            TutorialWnd.CreateTutorialWnd(12);
            C2M_ModifyFlag Send = new C2M_ModifyFlag();
            Send.add = 0x0400;
            GData.PostMessage(TELRELIN.Tasks.Base.TaskType.NetworkTask, TELRELIN.NetworkTasks.NetworkTask.MessageHandle_SendPacketBackground, Send);
            GData.PlayerParams.m_uFlag |= 0x0400;
        }

        Leave(Wnd);
    }

    /// <summary>
    /// 英雄列表
    /// </summary>
    private void HeroList()
    {
        if (MainScreenControll.g_Lock)
            return;
        MainScreenControll.g_Lock = true;
        HeroListControl Wnd = HeroListControl.Create();
        Wnd.gameObject.SetActive(false);
        bool tutorialDone = ((GData.PlayerParams.m_uFlag & (uint)_FlagDefine.FLAG_TUTORIAL) != 0);
        // Same gate as in Combine, but with bit 0x0200 and tutorial page 13.
        if (GData.PlayerParams.GetHeroList().Count > 1 && GData.g_bTutorial
            && tutorialDone && (GData.PlayerParams.m_uFlag & 0x0200) == 0)
        {
            TutorialWnd.CreateTutorialWnd(13);
            C2M_ModifyFlag Send = new C2M_ModifyFlag();
            Send.add = 0x0200;
            GData.PostMessage(TELRELIN.Tasks.Base.TaskType.NetworkTask, TELRELIN.NetworkTasks.NetworkTask.MessageHandle_SendPacketBackground, Send);
            GData.PlayerParams.m_uFlag |= 0x0200;
        }

        Leave(Wnd);
    }

    /// <summary>
    /// 圖鑑
    /// </summary>
    private void Library()
    {
        if (MainScreenControll.g_Lock)
            return;
        MainScreenControll.g_Lock = true;
        LibraryWndControll Wnd = LibraryWndControll.Create();
        Wnd.gameObject.SetActive(false);
        Leave(Wnd);
    }

    // 夜談
    private void NightTalk()
    {
        if (MainScreenControll.g_Lock)
            return;
        MainScreenControll.g_Lock = true;
        // Asks yes or no. Yes starts the switch to OpenNightWnd, and No releases the lock.
        if (GData.g_bNight)
        {
            // The prompt is string-table entry 1023.
            CommonAskWnd.CreateCommonYesNoWnd(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(1023).pString, delegate()
            {
                MarkSwitching.CreateSwitching(OpenNightWnd, true);
                return true;
            }, delegate()
            {
                MainScreenControll.g_Lock = false;
                return true;
            });
        }
    }

    // 夜談2
    private void OpenNightWnd()
    {
        NightWnd.CreateNightWnd(1);
    }

    /// <summary>
    /// 超時
    /// </summary>
    private void OnTimeout()
    {
        // Releases the shared lock so the menu accepts presses again.
        MainScreenControll.g_Lock = false;
    }

    /// <summary>
    /// 開啟效果
    /// </summary>
    private IEnumerator OpenEffect()
    {
        // Phase one lasts m_MoveSpeed seconds and slides each part from its offset to its start;
        // with m_MoveSpeed 0.5, at 0.25 s the Factor is 0.5 and the title is 110 right of its
        // start.
        float StartTime = Time.time;
        // 移入
        while (Time.time - StartTime < m_MoveSpeed)
        {
            float Factor = (Time.time - StartTime) / m_MoveSpeed;
            m_Title.transform.localPosition = Vector3.Lerp(m_TitleStartPos + new Vector3(220, 0), m_TitleStartPos, Factor);
            m_TalkName.transform.localPosition = Vector3.Lerp(m_TalkNameStartPos + new Vector3(-235, 0), m_TalkNameStartPos, Factor);
            m_Menu.transform.localPosition = Vector3.Lerp(m_MenuStartPos + new Vector3(0, -460), m_MenuStartPos, Factor);
            yield return null;
        }

        // Snaps to exact values because the last frame's Factor stays below 1.
        m_Title.transform.localPosition = m_TitleStartPos;
        m_TalkName.transform.localPosition = m_TalkNameStartPos;
        m_Menu.transform.localPosition = m_MenuStartPos;
        m_MenuLabel.transform.localPosition = m_MenuLabelStartPos;

        m_Talk.SetActive(true);

        StartTime = Time.time;

        // Phase two overshoots the talk panel to 1.05 over the first 80% of its time, then settles
        // to 1; a Factor of 0.4 gives 0.525, and 0.9 gives 1.025. The buttons grow linearly from
        // 0.01 to 1.
        while (Time.time - StartTime < m_MoveSpeed)
        {
            float Factor = (Time.time - StartTime) / m_MoveSpeed;
            if (Factor < 0.8f)
            {
                m_Talk.transform.localScale = Vector3.Scale(m_TalkStartScale, new Vector3(Mathf.Lerp(0, 1.05f, Factor / 0.8f), Mathf.Lerp(0, 1.05f, Factor / 0.8f), 1));
            }
            else
            {
                m_Talk.transform.localScale = Vector3.Scale(m_TalkStartScale, new Vector3(Mathf.Lerp(1.05f, 1, (Factor - 0.8f) / 0.2f), Mathf.Lerp(1.05f, 1, (Factor - 0.8f) / 0.2f), 1));
            }

            foreach (GameObject Instance in m_Buttons)
            {
                Instance.transform.localScale = Vector3.Lerp(new Vector3(0.01f, 0.01f, 1), new Vector3(1, 1, 1), Factor);
            }
            yield return null;
        }

        // Picks a talk line from the string table and reveals it in its own coroutine, which keeps
        // running after this one ends.
        uint RandomData = (uint)Utility.GetRandomInt(900, 909);
        StartCoroutine(WordShow(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(RandomData).pString));

        m_Talk.transform.localScale = m_TalkStartScale;
        foreach (GameObject Instance in m_Buttons)
        {
            Instance.transform.localScale = new Vector3(1, 1, 1);
        }

        // The talk button appears only when GData.g_bNight is set.
        m_TalkBtn.SetActive(GData.g_bNight);

        // When a sign is due, the lock stays held while the C2M_LoginSign packet is sent;
        // otherwise the menu is unlocked here.
        if (GData.PlayerParams.CheckSign())
            TELRELIN.NetworkTasks.NetworkTask.PostPacket(new C2M_LoginSign(), this);
        else
            MainScreenControll.g_Lock = false;
    }

    /// <summary>
    /// 關閉效果
    /// </summary>
    private IEnumerator LeaveEffect(BaseWnd Next)
    {
        m_TalkBtn.SetActive(false);
        float StartTime = Time.time;
        m_TalkContent.text = string.Empty;
        while (Time.time - StartTime < m_MoveSpeed)
        {
            float Factor = (Time.time - StartTime) / m_MoveSpeed;
            m_Title.transform.localPosition = Vector3.Lerp(m_TitleStartPos, m_TitleStartPos + new Vector3(220, 0), Factor);
            m_TalkName.transform.localPosition = Vector3.Lerp(m_TalkNameStartPos, m_TalkNameStartPos + new Vector3(-235, 0), Factor);
            m_Menu.transform.localPosition = Vector3.Lerp(m_MenuStartPos, m_MenuStartPos + new Vector3(0, -460), 1);
            // The talk panel shrinks with the Factor; at 0.75 it is a quarter of its start size.
            m_Talk.transform.localScale = Vector3.Scale(m_TalkStartScale, new Vector3(1 - Factor, 1 - Factor, 1));

            yield return null;
        }

        // The final state matches the layout Init sets up.
        m_Title.transform.localPosition = m_TitleStartPos + new Vector3(220, 0);
        m_TalkName.transform.localPosition = m_TalkNameStartPos + new Vector3(-235, 0);
        m_Menu.transform.localPosition = m_MenuStartPos + new Vector3(0, -460);
        m_Talk.transform.localScale = new Vector3(1, 0.01f, 1);

        m_Talk.SetActive(false);

        // m_DelWnd is assigned before AddMarkEffect is called with the next window.
        m_MainScreenControll.m_DelWnd = gameObject;
        // 增加標記接面
        m_MainScreenControll.AddMarkEffect(Next);
    }

    /// <summary>
    /// 對話顯示效果
    /// </summary>
    private IEnumerator WordShow(string Content)
    {
        // Shows one more character every 0.1 s, so a 20-character line takes about 2 s; an empty
        // string leaves the label as it was.
        int Count = 1;
        while (Count <= Content.Length)
        {
            m_TalkContent.text = Content.Substring(0, Count);
            Count++;
            yield return new WaitForSeconds(0.1f);
        }
    }
}
