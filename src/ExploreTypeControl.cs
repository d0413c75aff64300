/*
 * Runs the explore-type menu window. Open calls Init, which records where the title, talk name,
 * menu and talk box sit and moves them off-screen, then OpenEffect animates them back and starts
 * typing a random greeting. Each explore button creates an ExploreWndControl for one type and
 * leaves through LeaveEffect, which hands the next window to the main screen. The static
 * MainScreenControll.g_Lock is shared with other windows. The buttons here set it to reject repeat
 * taps, and OpenEffect clears it when its animation ends.
 */
using System.Collections;
using TELRELIN;
using GameData = TELRELIN.GameData;
using UnityEngine;

/// <summary>
/// Explore-type menu: picks hero, gear or item exploration, offers the night talk, and shows a
/// typed line of dialogue.
/// </summary>
public class ExploreTypeControl : BaseWnd {
    #region 成员变量

    [SerializeField]
    public GameObject m_Title;

    [SerializeField]
    public GameObject m_Menu;

    [SerializeField]
    public GameObject m_TalkName;

    [SerializeField]
    public GameObject m_Talk;

    [SerializeField]
    public UILabel m_TalkContent;

    [SerializeField]
    public GameObject m_MenuLabel;

    [SerializeField]
    public GameObject[] m_Buttons;

    [SerializeField]
    public GameObject m_TalkBtn;

    /// <summary>
    /// Rest position recorded in Init; OpenEffect slides the title back here from 220 units to the
    /// right, and LeaveEffect slides it out again.
    /// </summary>
    private Vector3 m_TitleStartPos;

    private Vector3 m_MenuStartPos;

    private Vector3 m_TalkNameStartPos;

    private Vector3 m_MenuLabelStartPos;

    /// <summary>
    /// Full scale of the talk box; the box grows and shrinks by scaling only its y against this
    /// value with a factor from 0 to 1.
    /// </summary>
    private Vector3 m_TalkStartScale;
    #endregion

    #region Instantiate

    /// <summary>
    /// Resources path used by both Create and Resume.
    /// </summary>
    private static string m_Path = "THSGUIEx/ExploreWnd/ExploreTypeWnd";

    protected override void Start()
    {
        // The tutorial is shown once: the flag is set on the server and also locally, so reopening
        // does not show it again.
        bool tutorialDone = (GData.PlayerParams.m_uFlag & (uint)_FlagDefine.FLAG_TUTORIAL) != 0;
        // The tutorial appears only if tutorials are on, the general tutorial flag is already set
        // and the explore tutorial bit is still clear.
        if (GData.g_bTutorial && tutorialDone && (GData.PlayerParams.m_uFlag & (uint)_FlagDefine.FLAG_TUTORIAL_EXPLORE) == 0)
        {
            TutorialWnd.CreateTutorialWnd(8);

            TELRELIN.Network.Protocols.GameClient.GameServer.C2M_ModifyFlag p = new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_ModifyFlag();
            p.add = (uint)_FlagDefine.FLAG_TUTORIAL_EXPLORE;
            GData.PostMessage(TELRELIN.Tasks.Base.TaskType.NetworkTask, TELRELIN.NetworkTasks.NetworkTask.MessageHandle_SendPacketBackground, p);

            GData.PlayerParams.m_uFlag |= (uint)_FlagDefine.FLAG_TUTORIAL_EXPLORE;
        }
    }

    /// <summary>
    /// Each call instantiates a new window from m_Path and stores its GameObject in the new
    /// component's m_Instance.
    /// </summary>
    public static ExploreTypeControl Create()
    {
	    var wnd = ((GameObject)Instantiate(Resources.Load(m_Path))).GetComponent<ExploreTypeControl>();
        wnd.m_Instance = wnd.gameObject;

        return wnd;
    }

    /// <summary>
    /// Reuses m_Instance while it exists and instantiates a new one only after it was cleared or
    /// destroyed, because Unity's null check is also true for destroyed objects.
    /// </summary>
    public override BaseWnd Resume()
    {
        if (null == m_Instance)
        {
            m_Instance = (GameObject)Instantiate(Resources.Load(m_Path));
        }

        BaseWnd wnd = m_Instance.GetComponent<ExploreTypeControl>();
        wnd.m_Instance = m_Instance;

        return wnd;
    }
    #endregion

    /// <summary>
    /// Must run before OpenEffect, which lerps back to the positions recorded here; the title
    /// starts 220 units right, the talk name 235 left, the menu 460 down, and the talk box and
    /// buttons at 1 percent scale.
    /// </summary>
    protected override void Init()
    {
        m_TitleStartPos = m_Title.transform.localPosition;
        m_MenuStartPos = m_Menu.transform.localPosition;
        m_TalkNameStartPos = m_TalkName.transform.localPosition;
        m_MenuLabelStartPos = m_MenuLabel.transform.localPosition;
        m_TalkStartScale = m_Talk.transform.localScale;

        m_Title.transform.localPosition = m_Title.transform.localPosition + new Vector3(220, 0, 0);
        m_TalkName.transform.localPosition = m_TalkName.transform.localPosition + new Vector3(-220 - 15, 0, 0);
        m_Menu.transform.localPosition = m_Menu.transform.localPosition + new Vector3(0, -460, 0);
        m_Talk.transform.localScale = new Vector3(1, 0.01f, 1);

        foreach (GameObject obj in m_Buttons)
        {
            obj.transform.localScale = new Vector3(0.01f, 0.01f, 1);
        }

        // The night button and the text stay hidden until OpenEffect finishes.
        m_TalkBtn.SetActive(false);
        m_Talk.SetActive(false); 
        m_TalkContent.text = "";
    }

    public override void Open()
    {
        Init();

        StartCoroutine(OpenEffect());
    }


    /// <summary>
    /// StopAllCoroutines ends OpenEffect and any WordShow still typing, so they do not move the
    /// same transforms as LeaveEffect.
    /// </summary>
    public override void Leave(BaseWnd Next)
    {
        StopAllCoroutines();

        StartCoroutine(LeaveEffect(Next));
    }
	
    /// <summary>
    /// g_Lock blocks double taps while switching windows; the target window's OpenEffect is
    /// expected to release it.
    /// </summary>
    private void Explore_ForHero()
    {
		if(MainScreenControll.g_Lock)
			return;
		
		MainScreenControll.g_Lock = true;
		
        ExploreWndControl exploreWnd = ExploreWndControl.Create();
        exploreWnd.SetExploreType(GameData._EXPLOREDATA_.ExploreType.TYPE_HERO);
        // Kept inactive until the mark transition shows it through AddMarkEffect.
        exploreWnd.gameObject.SetActive(false);

        // Leave only starts the slide-out coroutine, so the button setup below runs right away on
        // the new window while it is still inactive.
        Leave(exploreWnd);

        exploreWnd.m_ExploreButton.gameObject.SetActive(true);
        exploreWnd.m_StateButton.gameObject.SetActive(false);
        exploreWnd.m_State.gameObject.SetActive(false);
        exploreWnd.m_Buttons[0].gameObject.SetActive(true);
    }

    /// <summary>
    /// Same flow as Explore_ForHero, with TYPE_EQUIP.
    /// </summary>
    private void Explore_ForEquip()
    {
		if(MainScreenControll.g_Lock)
			return;
		
		MainScreenControll.g_Lock = true;
		
        ExploreWndControl exploreWnd = ExploreWndControl.Create();
        exploreWnd.SetExploreType(GameData._EXPLOREDATA_.ExploreType.TYPE_EQUIP);
        exploreWnd.gameObject.SetActive(false);

        Leave(exploreWnd);

        exploreWnd.m_ExploreButton.gameObject.SetActive(true);
        exploreWnd.m_StateButton.gameObject.SetActive(false);
        exploreWnd.m_State.gameObject.SetActive(false);
        exploreWnd.m_Buttons[0].gameObject.SetActive(true);
    }

    /// <summary>
    /// Same flow as Explore_ForHero, with TYPE_ITEM.
    /// </summary>
    private void Explore_ForItem()
    {
		if(MainScreenControll.g_Lock)
			return;
		
		MainScreenControll.g_Lock = true;
		
        ExploreWndControl exploreWnd = ExploreWndControl.Create();
        exploreWnd.SetExploreType(GameData._EXPLOREDATA_.ExploreType.TYPE_ITEM);
        exploreWnd.gameObject.SetActive(false);

        Leave(exploreWnd);

        exploreWnd.m_ExploreButton.gameObject.SetActive(true);
        exploreWnd.m_StateButton.gameObject.SetActive(false);
        exploreWnd.m_State.gameObject.SetActive(false);
        exploreWnd.m_Buttons[0].gameObject.SetActive(true);
    }

    /// <summary>
    /// The lock is only released by the No answer or later windows; when it is not night the lock
    /// stays set.
    /// </summary>
    private void NightTalk()
    {
		if(MainScreenControll.g_Lock)
			return;
		
		MainScreenControll.g_Lock = true;
		
        if (GData.g_bNight)
        {
            CommonAskWnd.CreateCommonYesNoWnd(
                GameData._GAMEDATA_ < uint, GameData._STRINGDATA_>.GetData(1023).pString,
                new CommonAskWnd.Func(() =>
                {
                    // On Yes, OpenNightWnd runs through a mark transition and g_Lock stays set.
                    MarkSwitching.CreateSwitching(new MarkSwitching.Switch(OpenNightWnd),true);
                    return true;
                }),
                new CommonAskWnd.Func(() =>
                {
                    MainScreenControll.g_Lock = false;
                    return true;
                }));
        }
    }

    private void OpenNightWnd()
    {
        NightWnd.CreateNightWnd(6);
    }

    #region Effect

    /// <summary>
    /// Has two phases, each lasting m_MoveSpeed seconds: the title, talk name and menu slide in,
    /// then the talk box grows and the buttons scale up. Factor is elapsed time divided by
    /// duration, so with m_MoveSpeed 0.5 a frame at 0.25 s has Factor 0.5 and the menu 230 units
    /// below its rest position.
    /// </summary>
    private IEnumerator OpenEffect()
    {
        float StartTime = Time.time;
        m_Title.transform.localPosition = m_TitleStartPos;
        m_TalkName.transform.localPosition = m_TalkNameStartPos;
        m_Menu.transform.localPosition = m_MenuStartPos;
        m_MenuLabel.transform.localPosition = m_MenuLabelStartPos;
        // m_MoveSpeed serves as the duration in seconds of each phase of the transition.
        while (Time.time - StartTime < m_MoveSpeed)
        {
            float Factor = (Time.time - StartTime) / m_MoveSpeed;
            m_Title.transform.localPosition = Vector3.Lerp(m_TitleStartPos + new Vector3(220, 0, 0), m_TitleStartPos, Factor);
            m_TalkName.transform.localPosition = Vector3.Lerp(m_TalkNameStartPos + new Vector3(-220 - 15, 0, 0), m_TalkNameStartPos, Factor);
            m_Menu.transform.localPosition = Vector3.Lerp(m_MenuStartPos + new Vector3(0, -460, 0), m_MenuStartPos, Factor);

            yield return null;
        }

        // The loop stops before Factor reaches 1, so the exact rest positions are set here.
        m_Title.transform.localPosition = m_TitleStartPos;
        m_TalkName.transform.localPosition = m_TalkNameStartPos;
        m_Menu.transform.localPosition = m_MenuStartPos;
        m_MenuLabel.transform.localPosition = m_MenuLabelStartPos;

        m_Talk.SetActive(true);
        StartTime = Time.time;
        while (Time.time - StartTime < m_MoveSpeed)
        {
            float Factor = (Time.time - StartTime) / m_MoveSpeed;
            m_Talk.transform.localScale =  Vector3.Scale(m_TalkStartScale, new Vector3(1, Factor, 1));

            foreach (GameObject obj in m_Buttons)
            {
                obj.transform.localScale = Vector3.Lerp(new Vector3(0.01f,0.01f,1), 
                    new Vector3(1,1,1),Factor);
            }

            yield return null;
        }
        // Picks a random greeting line from string ids 940 to 949.
        uint ID = (uint)Utility.GetRandomInt(940,949);
        // WordShow runs as a separate coroutine, so typing goes on after OpenEffect returns; only
        // Leave's StopAllCoroutines cuts it short.
        StartCoroutine(WordShow(GameData._GAMEDATA_ < uint, GameData._STRINGDATA_>.GetData(ID).pString));

        m_Talk.transform.localScale = m_TalkStartScale;
        foreach (GameObject obj in m_Buttons)
        {
            obj.transform.localScale = new Vector3(1,1,1);
        }
        // The night talk button is only shown at night, after the animation has finished.
        m_TalkBtn.SetActive(GData.g_bNight);
        // Clearing the lock only here means the explore and night buttons accept taps only after
        // the whole open animation has finished.
        MainScreenControll.g_Lock = false;
    }

    /// <summary>
    /// Plays OpenEffect's first phase in reverse over m_MoveSpeed seconds while the talk box
    /// shrinks; the text and night button are cleared first so they do not show during the
    /// slide-out.
    /// </summary>
    private IEnumerator LeaveEffect(BaseWnd Next)
    {
        m_TalkBtn.SetActive(false);
        float StartTime = Time.time;
        m_TalkContent.text = "";
        while (Time.time - StartTime < m_MoveSpeed)
        {
            float Factor = (Time.time - StartTime) / m_MoveSpeed;
            m_Title.transform.localPosition = Vector3.Lerp(m_TitleStartPos, m_TitleStartPos + new Vector3(220, 0, 0), Factor);
            m_TalkName.transform.localPosition = Vector3.Lerp(m_TalkNameStartPos, m_TalkNameStartPos + new Vector3(-220 - 15, 0, 0), Factor);
            m_Menu.transform.localPosition = Vector3.Lerp(m_MenuStartPos, m_MenuStartPos + new Vector3(0, -460, 0), Factor);
            m_Talk.transform.localScale = Vector3.Scale(m_TalkStartScale, new Vector3(1, 1 - Factor, 1));

            yield return null;
        }

        // The loop stops short of Factor 1, so the off-screen values, the same ones Init sets, are
        // applied exactly here.
        m_Title.transform.localPosition = m_TitleStartPos + new Vector3(220, 0, 0);
        m_TalkName.transform.localPosition = m_TalkNameStartPos + new Vector3(-220 - 15, 0, 0);
        m_Menu.transform.localPosition = m_MenuStartPos + new Vector3(0, -460, 0);
        m_Talk.transform.localScale = new Vector3(1, 0.01f, 1);

        m_Talk.SetActive(false);

        // The main screen destroys this window through m_DelWnd during the mark transition.
        m_MainScreenControll.m_DelWnd = gameObject;
        m_MainScreenControll.AddMarkEffect(Next);
    }

    private IEnumerator WordShow(string Content)
    {
        // Reveals one character every 0.1 s; an empty string shows nothing.
        int Count = 1;
        while (Count <= Content.Length)
        {

            // For "Hi", this shows "H", waits 0.1 s, shows "Hi", waits once more, then Count is 3
            // and the loop ends.
            m_TalkContent.text = Content.Substring(0, Count);
            Count++;

            yield return new WaitForSeconds(0.1f);
        }
    }

    #endregion
}
