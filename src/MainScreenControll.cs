/*
 * Runs the main menu screen as a scene-wide singleton. It refreshes the player header, spins a
 * decoration and swaps the content window shown below it. Each navigation button goes through an
 * XxxOnClick method, which hands over to the party editor's SendParty when that editor is open,
 * and otherwise calls a private method directly. That method sets g_Lock, clears the back stack,
 * creates the target window and then either fades through MarkEffectOpen or calls LoadNextWnd at
 * once. LoadNextWnd pushes or pops m_WndStack, then applies the window's background, talker
 * portrait, header and footer visibility, and music. The static g_Lock blocks input during a
 * switch; LoadNextWnd clears it itself only when it resumes a window that still had its instance.
 */
using TELRELIN;
using TELRELIN.GameData;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TELRELIN.Tasks.Base;
/// <summary>
/// Awake stores each instance in g_Instance, so with more than one in a scene the last one awoken
/// is the one other code reaches.
/// </summary>
public class MainScreenControll : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; AppQuit reads QuitAsk through it.
    /// </summary>
    static public MainScreenControll g_Instance = null;

    /// <summary>
    /// Window currently shown. It may already hold a BattleWnd before Start, which changes what
    /// Start builds.
    /// </summary>
    public BaseWnd m_NowWnd;
    /// <summary>
    /// Back history. LoadNextWnd(null) pops the top entry, and an entry whose m_Instance is null is
    /// opened afresh after Resume instead of refreshed.
    /// </summary>
    public Stack<BaseWnd> m_WndStack = new Stack<BaseWnd>();
    Transform MyTransform;
    public UILabel m_MainName;
    public UILabel m_MainLevel;
    public UILabel m_MainCystal;
    public UILabel m_MainReputation;
    public UILabel m_MainPoint;
    public UILabel m_MainEnergy;
    public UILabel m_MainAddTime;
    public UILabel m_MainNextExp;
    public UISprite m_MainEnergyBar;
    public UISprite m_MainExpBar;
    public TweenAlpha m_MainChangeMark;

    public GameObject m_UpRotate;
    public GameObject m_NowBG;
    public GameObject m_UpInfo;
    public GameObject m_DownBtn;

    public GameObject m_DelWnd;
    public GameObject m_HiddenWnd;
    /// <summary>
    /// Static navigation lock, shared with other code; every XxxOnClick and Escape handler returns
    /// early while it is true.
    /// </summary>
    public static bool g_Lock;

    /// <summary>
    /// Length in seconds of one full turn of m_UpRotate, measured from m_GlobalTime: with 2 and 5 s
    /// elapsed, 5 % 2 = 1, 1 / 2 = 0.5, and Lerp gives 180 degrees.
    /// </summary>
    public float m_RotateSpeed = 0.005f;
    /// <summary>
    /// Full-width x scales captured in Awake; the bars are later scaled by a 0 to 1 fraction of
    /// these.
    /// </summary>
    float m_ExpBarStartScale, m_EnergyBarStartScale;

    /// <summary>
    /// Real time of the last header countdown refresh, so the once-a-second check ignores
    /// Time.timeScale.
    /// </summary>
    float m_RsLastUpdateTime;
    /// <summary>
    /// Holds the open quit dialog so that pressing Escape again does not create a second one.
    /// </summary>
    CommonAskWnd QuitAsk;
    void Awake()
    {
        g_Instance = this;
        MyTransform = transform;
        // Read before Update or UpdatePlayer rescale the bars, so it holds the unscaled width.
        m_ExpBarStartScale = m_MainExpBar.transform.localScale.x;
        m_EnergyBarStartScale = m_MainEnergyBar.transform.localScale.x;
    }

    void Start()
    {
        GData.ReleaseTask(TaskType.TitleTask);

        // FLAG_TUTORIAL in m_uFlag marks the first tutorial as done. Until it is set, only that tutorial
        // is created.
        if ((GData.PlayerParams.m_uFlag & (uint)_FlagDefine.FLAG_TUTORIAL) == 0)
        {
            TutorialWnd.CreateTutorialWnd(1);
        }
        else
        {
            // Entered with a battle window already current: an inactive vestiges window is built
            // under it and BattleStart then reorders the stack.
            if (m_NowWnd != null && m_NowWnd is BattleWnd)
            {
                // The prefab instance stays inactive and sits on the stack, so backing out of the
                // battle resumes it, and BattleStart finds it there.
                VestigesWndControll _VestigesWnd = (Object.Instantiate(Resources.Load("THSGUIEx/VestigesWnd/VestigesWnd")) as GameObject).GetComponent<VestigesWndControll>();
                _VestigesWnd.m_Instance = _VestigesWnd.gameObject;
                _VestigesWnd.transform.parent = MyTransform;
                _VestigesWnd.m_Instance.SetActive(false);
                _VestigesWnd.m_MainScreenControll = this;
                m_WndStack.Push(_VestigesWnd);

                BattleStart();
            }
            else
            {
                // With an empty stack, LoadNextWnd(null) shows m_NowWnd as it is, and because
                // isGenerated stays true it calls Open on the announcement window.
                m_NowWnd = AnnouncementControl.Create();
                LoadNextWnd(null);
            }
        }
        if (Switching.g_Instance != null)
        {
            Switching.g_Instance.StartCoroutine(Switching.g_Instance.TurnPage());
        }
        // Starts the one-second header countdown from this moment.
        m_RsLastUpdateTime = Time.realtimeSinceStartup;

        //network
        TELRELIN.NetworkTasks.NetworkTask.PostPacket(new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_PointRecord());
        // These requests are posted once, each time the main screen starts.
        TELRELIN.NetworkTasks.NetworkTask.PostPacket(new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_GetActivity());
        TELRELIN.NetworkTasks.NetworkTask.PostPacket(new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_GetAward());
        TELRELIN.NetworkTasks.NetworkTask.PostPacket(new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_GetNotifyData());
        TELRELIN.NetworkTasks.NetworkTask.PostPacket(new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_AwardRecord());
        if (Switching.g_Instance != null)
        {
            Switching.g_Instance.StartCoroutine(Switching.g_Instance.TurnPage());
        }
        OnMusic();
    }
    public void OnMusic()
    {
        // Music priority: the SystemMusic setting (default 1 = on) at 0 silences; otherwise an
        // active, enabled dialog picks; else the current window; else a fallback clip.
        if (PlayerPrefs.GetInt("SystemMusic", 1) == 0)
        {
            NGUITools.PlayMusic(null);
        }
        else if (DialogWnd.g_Instance != null && DialogWnd.g_Instance.gameObject.activeInHierarchy && DialogWnd.g_Instance.enabled)
        {
            DialogWnd.g_Instance.OnMusic();
        }
        else if (m_NowWnd != null)
        {
            m_NowWnd.OnMusic();
        }
        else
        {
            NGUITools.PlayMusic(GData.dataLoadManager.LoadAsAudioClip("Data/mus08"));
        }
    }
    /// <summary>
    /// 1.主介面上的資訊更新
    /// </summary>
    void Update()
    {
        //countdown
        if (Time.realtimeSinceStartup - m_RsLastUpdateTime >= 1)
        {
            // GetResumeTime is split into whole minutes and seconds: 125 gives 2 and 5, shown as
            // "02:05".
            int minute = (int)(GData.PlayerParams.GetResumeTime() / 60), second = (int)(GData.PlayerParams.GetResumeTime() % 60);
            m_MainEnergy.text = GData.PlayerParams.GetEnergy().ToString() + " / " + GData.PlayerParams.GetEnergyLimit().ToString();
            // Fraction of energy limit, e.g. 30 / 60 = 0.5 scales the energy bar to half its start
            // width.
            float Value = (float)GData.PlayerParams.GetEnergy() / GData.PlayerParams.GetEnergyLimit();
            m_MainEnergyBar.transform.localScale = new Vector3(m_EnergyBarStartScale * Value, m_MainEnergyBar.transform.localScale.y, m_MainEnergyBar.transform.localScale.z);
            
            m_MainAddTime.text = string.Format("{0:00}", minute) + ":" + string.Format("{0:00}", second);
            int min = GData.PlayerParams.GetExploreEnd();
            // Timer restarts from the current time, so the next refresh is at least one second
            // later.
            m_RsLastUpdateTime = Time.realtimeSinceStartup;
        }

        //Quit
        if (Input.GetKeyDown(KeyCode.Escape) && NowLoading.g_Instance == null && g_Lock == false && DialogWnd.g_Instance == null)
        {
            AppQuit();
        }

        //rotate
        m_UpRotate.transform.localRotation = Quaternion.Euler(0, 0, Mathf.Lerp(0, 360, ((Time.realtimeSinceStartup - GData.PlayerParams.m_GlobalTime) % m_RotateSpeed) / m_RotateSpeed));
    }
    public void AppQuit()
    {
        // With history on the stack, Escape acts as back through the current window's Back;
        // LoadNextWnd pushes only when m_NowWnd is non-null, so it is set whenever the stack has
        // entries.
        if (m_WndStack.Count > 0)
        {
            m_NowWnd.Back();
        }
        else if (g_Instance.QuitAsk == null)
        {
            // IsQuit is the yes callback, and no callback is given for no.
            g_Instance.QuitAsk = CommonAskWnd.CreateCommonYesNoWnd(_GAMEDATA_<uint, _STRINGDATA_>.GetData(1014).pString, new CommonAskWnd.Func(IsQuit), null);
        }
    }
    bool IsQuit()
    {
        // Ends the process at once instead of going through Unity's own shutdown.
        System.Diagnostics.Process.GetCurrentProcess().Kill();
        return true;
    }
    /// <summary>
    /// 2.主畫面release掉當前視窗，建立一個新視窗，如果有currentwnd，用淡入淡出方式取代換場
    /// </summary>
    public void VestigesOnClick()
    {
        // Clicks during a running transition are dropped.
        if (g_Lock)
        {
            return;
        }
        // The party editor gets Vestiges as m_LeaveFunc and sends its party, so the switch goes
        // through the editor instead of happening here.
        if (m_NowWnd is PartyEdit)
        {
            PartyEdit party = (PartyEdit)m_NowWnd;
            party.m_LeaveFunc = Vestiges;
            party.SendParty();
        }
        else
        {
            Vestiges();
        }
    }
    /// <summary>
    /// Shared pattern of every navigation target: lock, clear history, create the window, show the
    /// one-time tutorial for it, then fade or load.
    /// </summary>
    void Vestiges()
    {
        // Checked again because this can run later as the party editor's leave callback, when the
        // state may have changed.
        if (m_NowWnd is VestigesWndControll || g_Lock)
        {
            return;
        }
        // Set first so that no other click or Escape starts a second switch before the new window
        // is up.
        g_Lock = true;
        //network check party lock
        GData.PostMessage(TaskType.NetworkTask, TELRELIN.NetworkTasks.NetworkTask.MessageHandle_SendPacketBackground, new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_Nothing());
            // Top-level navigation drops all back history and destroys each kept instance.
            StackClear();
            // Previous window kept so it can be destroyed once the fade covers the screen.
            BaseWnd tObject = m_NowWnd;
            m_NowWnd = VestigesWndControll.Create();

        // Per-screen tutorials are offered only after the first tutorial bit is set.
        bool tutorialDone = !((GData.PlayerParams.m_uFlag & (uint)_FlagDefine.FLAG_TUTORIAL) == 0);
        // Bit 2 marks this screen's tutorial as shown: e.g. m_uFlag = 1 with tutorials on gives (1
        // & 2) == 0, so tutorial 2 runs and the flag becomes 3.
        if (GData.g_bTutorial && tutorialDone && (GData.PlayerParams.m_uFlag & 2u) == 0)
        {
            TutorialWnd.CreateTutorialWnd(2);
            TELRELIN.Network.Protocols.GameClient.GameServer.C2M_ModifyFlag _ModifyFlag = new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_ModifyFlag();
            _ModifyFlag.add = 2u;
            GData.PostMessage(TaskType.NetworkTask, TELRELIN.NetworkTasks.NetworkTask.MessageHandle_SendPacketBackground, _ModifyFlag);
            // Local flag is set at once, alongside the server request, so coming back before any
            // reply does not show the tutorial again.
            GData.PlayerParams.m_uFlag |= 2u;
        }

        // New window is hidden and the old one is queued in m_DelWnd; the fade destroys it at full
        // cover, then LoadNextWnd(null) with the empty stack shows and opens the new window.
        if (tObject != null)
        {
            m_NowWnd.gameObject.SetActive(false);
            m_DelWnd = tObject.gameObject;
            AddMarkEffect(null);
        }
        else
        {
            // Nothing to fade out from, so the new window is shown and opened at once.
            LoadNextWnd(null);
        }
    }

    /// <summary>
    /// 3.主畫面release掉當前視窗，建立一個新視窗，如果有currentwnd，用淡入淡出方式取代換場
    /// </summary>
    public void HeroOnClick()
    {
        // Ignores the click while a switch is running.
        if (g_Lock)
        {
            return;
        }
        // Party editor sends its party first and runs Hero as its leave callback.
        if (m_NowWnd is PartyEdit)
        {
            PartyEdit party = (PartyEdit)m_NowWnd;
            party.m_LeaveFunc = Hero;
            party.SendParty();
        }
        else
        {
            Hero();
        }
    }
    void Hero()
    {
        // Rechecked because it may run later from the party editor.
        if (m_NowWnd is HeroWndControl || g_Lock)
        {
            return;
        }
        g_Lock = true;
        //network check party lock
        GData.PostMessage(TaskType.NetworkTask, TELRELIN.NetworkTasks.NetworkTask.MessageHandle_SendPacketBackground, new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_Nothing());
        // History is cleared before the new window becomes current.
        StackClear();
            BaseWnd tObject = m_NowWnd;
            m_NowWnd = HeroWndControl.Create();
        bool tutorialDone = !((GData.PlayerParams.m_uFlag & (uint)_FlagDefine.FLAG_TUTORIAL) == 0);
        // Same one-time tutorial pattern using bit 4 of m_uFlag and tutorial 3.
        if (GData.g_bTutorial && tutorialDone && (GData.PlayerParams.m_uFlag & 4u) == 0)
        {
            TutorialWnd.CreateTutorialWnd(3);
            TELRELIN.Network.Protocols.GameClient.GameServer.C2M_ModifyFlag _ModifyFlag = new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_ModifyFlag();
            _ModifyFlag.add = 4u;
            GData.PostMessage(TaskType.NetworkTask, TELRELIN.NetworkTasks.NetworkTask.MessageHandle_SendPacketBackground, _ModifyFlag);
            GData.PlayerParams.m_uFlag |= 4u;
        }

        // Fade out from the old window, or show directly when none existed.
        if (tObject != null)
        {
            m_NowWnd.gameObject.SetActive(false);
            m_DelWnd = tObject.gameObject;
            AddMarkEffect(null);
        }
        else
        {
            LoadNextWnd(null);
        }
    }

    /// <summary>
    /// 4.主畫面release掉當前視窗，建立一個新視窗，如果有currentwnd，用淡入淡出方式取代換場
    /// </summary>
    public void ItemOnClick()
    {
        // Ignores the click while a switch is running.
        if (g_Lock)
        {
            return;
        }
        // Party editor sends its party first and runs Item as its leave callback.
        if (m_NowWnd is PartyEdit)
        {
            PartyEdit party = (PartyEdit)m_NowWnd;
            party.m_LeaveFunc = Item;
            party.SendParty();
        }
        else
        {
            Item();
        }
    }
    void Item()
    {
        // Rechecked because it may run later from the party editor.
        if (m_NowWnd is ItemWndControl || g_Lock)
        {
            return;
        }
        g_Lock = true;
        //network check party lock
        GData.PostMessage(TaskType.NetworkTask, TELRELIN.NetworkTasks.NetworkTask.MessageHandle_SendPacketBackground, new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_Nothing());
        // History is cleared before the new window becomes current.
        StackClear();
            BaseWnd tObject = m_NowWnd;
            m_NowWnd = ItemWndControl.Create();
        bool tutorialDone = !((GData.PlayerParams.m_uFlag & (uint)_FlagDefine.FLAG_TUTORIAL) == 0);
        // One-time tutorial pattern with bit 64 and tutorial 4.
        if (GData.g_bTutorial && tutorialDone && (GData.PlayerParams.m_uFlag & 64u) == 0)
        {
            TutorialWnd.CreateTutorialWnd(4);
            TELRELIN.Network.Protocols.GameClient.GameServer.C2M_ModifyFlag _ModifyFlag = new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_ModifyFlag();
            _ModifyFlag.add = 64u;
            GData.PostMessage(TaskType.NetworkTask, TELRELIN.NetworkTasks.NetworkTask.MessageHandle_SendPacketBackground, _ModifyFlag);
            GData.PlayerParams.m_uFlag |= 64u;
        }

        // Fade out from the old window, or show directly when none existed.
        if (tObject != null)
        {
            m_NowWnd.gameObject.SetActive(false);
            m_DelWnd = tObject.gameObject;
            AddMarkEffect(null);
        }
        else
        {
            LoadNextWnd(null);
        }
    }
    /// <summary>
    /// 5.主畫面release掉當前視窗，建立一個新視窗，如果有currentwnd，用淡入淡出方式取代換場
    /// </summary>
    public void DrawOnClick()
    {
        // Ignores the click while a switch is running.
        if (g_Lock)
        {
            return;
        }
        // Party editor sends its party first and runs Draw as its leave callback.
        if (m_NowWnd is PartyEdit)
        {
            PartyEdit party = (PartyEdit)m_NowWnd;
            party.m_LeaveFunc = Draw;
            party.SendParty();
        }
        else
        {
            Draw();
        }
    }
    void Draw()
    {
        // Rechecked because it may run later from the party editor.
        if (m_NowWnd is DrawWndControl || g_Lock)
        {
            return;
        }
        g_Lock = true;
        //network check party lock
        GData.PostMessage(TaskType.NetworkTask, TELRELIN.NetworkTasks.NetworkTask.MessageHandle_SendPacketBackground, new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_Nothing());
        // History is cleared before the new window becomes current.
        StackClear();
            BaseWnd tObject = m_NowWnd;
            m_NowWnd = DrawWndControl.Create();
        bool tutorialDone = !((GData.PlayerParams.m_uFlag & (uint)_FlagDefine.FLAG_TUTORIAL) == 0);
        // One-time tutorial pattern with bit 2048 and tutorial 9.
        if (GData.g_bTutorial && tutorialDone && (GData.PlayerParams.m_uFlag & 2048u) == 0)
        {
            TutorialWnd.CreateTutorialWnd(9);
            TELRELIN.Network.Protocols.GameClient.GameServer.C2M_ModifyFlag _ModifyFlag = new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_ModifyFlag();
            _ModifyFlag.add = 2048u;
            GData.PostMessage(TaskType.NetworkTask, TELRELIN.NetworkTasks.NetworkTask.MessageHandle_SendPacketBackground, _ModifyFlag);
            GData.PlayerParams.m_uFlag |= 2048u;
        }

        // Fade out from the old window, or show directly when none existed.
        if (tObject != null)
        {
            m_NowWnd.gameObject.SetActive(false);
            m_DelWnd = tObject.gameObject;
            AddMarkEffect(null);
        }
        else
        {
            LoadNextWnd(null);
        }
    }
    /// <summary>
    /// 6.主畫面release掉當前視窗，建立一個新視窗，如果有currentwnd，用淡入淡出方式取代換場
    /// </summary>
    public void ShopOnClick()
    {
        // Ignores the click while a switch is running.
        if (g_Lock)
        {
            return;
        }
        // Party editor sends its party first and runs Shop as its leave callback.
        if (m_NowWnd is PartyEdit)
        {
            PartyEdit party = (PartyEdit)m_NowWnd;
            party.m_LeaveFunc = Shop;
            party.SendParty();
        }
        else
        {
            Shop();
        }
    }
    void Shop()
    {
        // Rechecked because it may run later from the party editor.
        if (m_NowWnd is ShopWndControll || g_Lock)
        {
            return;
        }
        g_Lock = true;
        //network check party lock
        GData.PostMessage(TaskType.NetworkTask, TELRELIN.NetworkTasks.NetworkTask.MessageHandle_SendPacketBackground, new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_Nothing());
        // History is cleared before the new window becomes current.
        StackClear();
            BaseWnd tObject = m_NowWnd;
            m_NowWnd = ShopWndControll.Create();
        bool tutorialDone = !((GData.PlayerParams.m_uFlag & (uint)_FlagDefine.FLAG_TUTORIAL) == 0);
        // One-time tutorial pattern with bit 8 and tutorial 5.
        if (GData.g_bTutorial && tutorialDone && (GData.PlayerParams.m_uFlag & 8u) == 0)
        {
            TutorialWnd.CreateTutorialWnd(5);
            TELRELIN.Network.Protocols.GameClient.GameServer.C2M_ModifyFlag _ModifyFlag = new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_ModifyFlag();
            _ModifyFlag.add = 8u;
            GData.PostMessage(TaskType.NetworkTask, TELRELIN.NetworkTasks.NetworkTask.MessageHandle_SendPacketBackground, _ModifyFlag);
            GData.PlayerParams.m_uFlag |= 8u;
        }

        // Fade out from the old window, or show directly when none existed.
        if (tObject != null)
        {
            m_NowWnd.gameObject.SetActive(false);
            m_DelWnd = tObject.gameObject;
            AddMarkEffect(null);
        }
        else
        {
            LoadNextWnd(null);
        }
    }
    /// <summary>
    /// 7.主畫面release掉當前視窗，建立一個新視窗，如果有currentwnd，用淡入淡出方式取代換場
    /// </summary>
    public void SetOnClick()
    {
        // Ignores the click while a switch is running.
        if (g_Lock)
        {
            return;
        }
        // Party editor sends its party first and runs Set as its leave callback.
        if (m_NowWnd is PartyEdit)
        {
            PartyEdit party = (PartyEdit)m_NowWnd;
            party.m_LeaveFunc = Set;
            party.SendParty();
        }
        else
        {
            Set();
        }
    }
    void Set()
    {
        // Rechecked because it may run later from the party editor.
        if (m_NowWnd is SetWndControll || g_Lock)
        {
            return;
        }
        g_Lock = true;
        //network check party lock
        GData.PostMessage(TaskType.NetworkTask, TELRELIN.NetworkTasks.NetworkTask.MessageHandle_SendPacketBackground, new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_Nothing());
        // History is cleared before the new window becomes current.
        StackClear();
            BaseWnd tObject = m_NowWnd;
            m_NowWnd = SetWndControll.Create();
        bool tutorialDone = !((GData.PlayerParams.m_uFlag & (uint)_FlagDefine.FLAG_TUTORIAL) == 0);
        // One-time tutorial pattern with bit 32 and tutorial 6.
        if (GData.g_bTutorial && tutorialDone && (GData.PlayerParams.m_uFlag & 32u) == 0)
        {
            TutorialWnd.CreateTutorialWnd(6);
            TELRELIN.Network.Protocols.GameClient.GameServer.C2M_ModifyFlag _ModifyFlag = new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_ModifyFlag();
            _ModifyFlag.add = 32u;
            GData.PostMessage(TaskType.NetworkTask, TELRELIN.NetworkTasks.NetworkTask.MessageHandle_SendPacketBackground, _ModifyFlag);
            GData.PlayerParams.m_uFlag |= 32u;
        }

        // Fade out from the old window, or show directly when none existed.
        if (tObject != null)
        {
            m_NowWnd.gameObject.SetActive(false);
            m_DelWnd = tObject.gameObject;
            AddMarkEffect(null);
        }
        else
        {
            LoadNextWnd(null);
        }
    }
    /// <summary>
    /// 8.主畫面release掉當前視窗，建立一個新視窗，如果有currentwnd，用淡入淡出方式取代換場
    /// </summary>
    public void TownOnClick()
    {
        // Ignores the click while a switch is running.
        if (g_Lock)
        {
            return;
        }
        // Party editor sends its party first and runs Town as its leave callback.
        if (m_NowWnd is PartyEdit)
        {
            PartyEdit party = (PartyEdit)m_NowWnd;
            party.m_LeaveFunc = Town;
            party.SendParty();
        }
        else
        {
            Town();
        }
    }
    /// <summary>
    /// Same switch as the other targets but with no tutorial step.
    /// </summary>
    void Town()
    {
        if (m_NowWnd is TownMapControl || g_Lock)
        {
            return;
        }
        g_Lock = true;
        //network check party lock
        GData.PostMessage(TaskType.NetworkTask, TELRELIN.NetworkTasks.NetworkTask.MessageHandle_SendPacketBackground, new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_Nothing());
        // History is cleared before the new window becomes current.
        StackClear();
            BaseWnd tObject = m_NowWnd;
            m_NowWnd = TownMapControl.Create();
        // Fade out from the old window, or show directly when none existed.
        if (tObject != null)
        {
            m_NowWnd.gameObject.SetActive(false);
            m_DelWnd = tObject.gameObject;
            AddMarkEffect(null);
        }
        else
        {
            LoadNextWnd(null);
        }
    }

    /// <summary>
    /// Starts the fade-to-cover; when it ends, MarkEffectOpen calls LoadNextWnd(Next).
    /// </summary>
    public void AddMarkEffect(BaseWnd Next)
    {
        StartCoroutine(MarkEffectOpen(Next));
    }
    /// <summary>
    /// 3.pop掉當前stack界面，再把newwnd push上去，並且初始化他，依據指標所指的nowwnd會跳出下一個界面
    /// </summary>
    public void LoadNextWnd(BaseWnd Next)
    {
        // Stays true for a passed-in window or an unchanged m_NowWnd, so those get Open; only a
        // popped window that still has its instance gets Refresh.
        bool isGenerated = true;
        if (Next != null)
        {
            // Current window goes onto the stack so a later LoadNextWnd(null) can return to it.
            if (m_NowWnd != null)
            {
                m_WndStack.Push(m_NowWnd);
            }
            m_NowWnd = Next;
        }
        else if (m_WndStack.Count > 0)
        {
            // Popping resumes the previous window; Resume supplies the object that becomes
            // current.
            Next = m_WndStack.Pop();

            isGenerated = Next.m_Instance == null;

            m_NowWnd = Next.Resume();
        }

        // With no Next and an empty stack, m_NowWnd is shown as it already is, as after a
        // navigation switch.
        if (m_NowWnd != null)
        {
            m_NowWnd.gameObject.SetActive(true);
            // Reparented under this screen and linked back to it, so the window can reach this
            // controller.
            m_NowWnd.transform.parent = MyTransform;
            m_NowWnd.m_MainScreenControll = this;

            // Alpha 1 means MarkEffectOpen just covered the screen, so the cover is now faded out
            // over the new window.
            if (m_MainChangeMark.alpha == 1)
            {
                StartCoroutine(MarkEffectLeave(Next));
            }
            LoadBackground(m_NowWnd.m_BaseBG);
            if (m_NowWnd.m_Talker != null)
            {
                // Portrait atlas is loaded from a path built from the talker ID, and the sprite
                // name is that ID plus "head"; if nothing loads, the portrait is left unchanged.
                GameObject tObject = GData.dataLoadManager.LoadObject("Data/mon" + m_NowWnd.m_TalkerID + "/mon" + m_NowWnd.m_TalkerID);
                if (tObject != null)
                {
                    m_NowWnd.m_Talker.atlas = tObject.GetComponent<UIAtlas>();
                    m_NowWnd.m_Talker.spriteName = m_NowWnd.m_TalkerID + "head";
                    m_NowWnd.m_Talker.MakePixelPerfect();
                }
            }

            // Each window decides whether the header and button bar are shown.
            m_UpInfo.SetActive(!m_NowWnd.m_UpInfoHidden);
            m_DownBtn.SetActive(!m_NowWnd.m_DownBtnHidden);

            // Fresh windows run Open; resumed ones run Refresh and release the navigation lock
            // here.
            if (isGenerated)
            {
                m_NowWnd.Open();
            }
            else
            {
                m_NowWnd.Refresh();
                g_Lock = false;
            }
            // Music is re-evaluated because the current window has changed.
            OnMusic();
        }
    }
    /// <summary>
    /// Rewrites every header field from GData.PlayerParams; unlike Update, it also covers name,
    /// level, points, money, reputation and experience.
    /// </summary>
    public void UpdatePlayer()
    {
        m_MainName.text = GData.PlayerParams.m_pName;
        m_MainLevel.text = "Lv " + GData.PlayerParams.m_cLevel;
        // Shown points are the sum of GetPoint and GetFreePoint.
        m_MainPoint.text = (GData.PlayerParams.GetPoint() + GData.PlayerParams.GetFreePoint()).ToString();
        m_MainEnergy.text = GData.PlayerParams.GetEnergy().ToString() + " / " + GData.PlayerParams.GetEnergyLimit().ToString();
        m_MainCystal.text = GData.PlayerParams.m_lMoney.ToString();
        m_MainReputation.text = GData.PlayerParams.GetReputation().ToString();
        // Progress inside the current level: exp 150 with bounds 100 and 300 gives 50 / 200 =
        // 25.0%.
        m_MainNextExp.text = string.Format("{0:F1}%", (float)(GData.PlayerParams.m_lExp - GData.PlayerParams.m_lExpLowerBoundary) / (GData.PlayerParams.m_lExpHigherBoundary - GData.PlayerParams.m_lExpLowerBoundary) * 100);
        float Value = 0;
        // Same fraction without the factor of 100, used as the experience bar's width factor.
        Value = (float)(GData.PlayerParams.m_lExp - GData.PlayerParams.m_lExpLowerBoundary) / (GData.PlayerParams.m_lExpHigherBoundary - GData.PlayerParams.m_lExpLowerBoundary);
        m_MainExpBar.transform.localScale = new Vector3(m_ExpBarStartScale * Value, m_MainExpBar.transform.localScale.y, m_MainExpBar.transform.localScale.z);
        Value = (float)GData.PlayerParams.GetEnergy() / GData.PlayerParams.GetEnergyLimit();
        m_MainEnergyBar.transform.localScale = new Vector3(m_EnergyBarStartScale * Value, m_MainEnergyBar.transform.localScale.y, m_MainEnergyBar.transform.localScale.z);
    }
    /// <summary>
    /// Pops every entry and destroys the GameObject of those that still have an instance.
    /// </summary>
    public void StackClear()
    {
        int cnt = 0;

        while (m_WndStack.Count > 0)
        {
            BaseWnd remove = m_WndStack.Pop();

            if (remove.m_Instance != null)
            {
                Destroy(remove.m_Instance);
            }

            cnt++;
        }
        m_WndStack.Clear();
    }
    public void SetNewFriend()
    {
    }

    /// <summary>
    /// Reorders history beneath a battle window that has point data, so that backing out lands on
    /// the intended screen.
    /// </summary>
    public void BattleStart()
    {
        if (!(m_NowWnd is BattleWnd))
        {
            return;
        }

        BattleWnd tWnd = (BattleWnd)m_NowWnd;

        // Only the top entry under the battle is examined; an empty stack or missing point data
        // leaves it untouched.
        if (m_WndStack.Count > 0 && tWnd.m_PointData != null)
        {
            BaseWnd tOWnd = m_WndStack.Pop();
            
            // Vestiges under the battle: all other history is dropped, the vestiges entry is kept
            // without its instance, and a new inactive map window in MAP mode goes on top so back
            // leads map, then vestiges.
            if (tOWnd is VestigesWndControll)
            {
                StackClear();
                m_WndStack.Push(tOWnd);

                if (tOWnd.m_Instance != null)
                {
                    Destroy(tOWnd.m_Instance);
                }
            
                // Map is opened here while inactive; LoadNextWnd later sees its kept instance and
                // refreshes it instead of reopening.
                VestigesMapControll NextObject = (Object.Instantiate(Resources.Load("THSGUIEx/VestigesWnd/VES_MAP")) as GameObject).GetComponent<VestigesMapControll>();
                NextObject.transform.parent = MyTransform;
                NextObject.m_Instance = NextObject.gameObject;
                NextObject.m_NowType = VestigesMapControll.Type.MAP;
                NextObject.Open();
                NextObject.gameObject.SetActive(false);
                m_WndStack.Push(NextObject);
            }
            else if (tOWnd is TeamSelectControl)
            {
                // Team selection is removed entirely, with its instance destroyed.
                if (tOWnd.m_Instance != null)
                {
                    Destroy(tOWnd.m_Instance);
                }
                // A mate selection directly beneath is also removed; any other window is put back.
                if (m_WndStack.Count > 0)
                {
                    tOWnd = m_WndStack.Pop();
                    if (tOWnd is MateSelectControl)
                    {
                        if (tOWnd.m_Instance != null)
                        {
                            Destroy(tOWnd.m_Instance);
                        }
                    }
                    else
                    {
                        m_WndStack.Push(tOWnd);
                    }
                }
            }
            else
            {
                // Any other window is restored to the stack unchanged.
                m_WndStack.Push(tOWnd);
            }
        }
    }
    /// <summary>
    /// Replaces the background object only when the name changes; an empty name removes the current
    /// one and loads nothing.
    /// </summary>
    public void LoadBackground(string BGName)
    {
        // Matches on GameObject name, which works because a loaded background is renamed to BGName
        // below.
        if (m_NowBG != null && BGName == m_NowBG.name)
        {
            return;
        }
        if (m_NowBG != null)
        {
            Destroy(m_NowBG);
        }
        if (BGName == string.Empty)
        {
            return;
        }

        // Loads the prefab at "Data/<name>/<name>"; if that returns null, no background remains
        // after the old one was destroyed.
        m_NowBG = GData.dataLoadManager.LoadObject("Data/" + BGName + "/" + BGName);
        if (m_NowBG != null)
        {
            // m_NowBG switches from the loaded asset to its scene clone, which is what gets
            // parented and later destroyed.
            m_NowBG = Object.Instantiate(m_NowBG) as GameObject;
            m_NowBG.transform.parent = transform;
            m_NowBG.name = BGName;
            m_NowBG.transform.localPosition = Vector3.zero;
        }
    }
    /// <summary>
    /// Fades the cover mark from 0 to 1, waiting each frame until the tween disables itself.
    /// </summary>
    IEnumerator MarkEffectOpen(BaseWnd Next)
    {
        m_MainChangeMark.Reset();
        m_MainChangeMark.from = 0;
        m_MainChangeMark.to = 1;
        m_MainChangeMark.enabled = true;
        while (m_MainChangeMark.enabled)
        {
            yield return null;
        }
        // Alpha is forced to 1 so LoadNextWnd's alpha check starts the fade-out, and from/to are
        // preset for that reverse tween.
        m_MainChangeMark.alpha = 1;
        m_MainChangeMark.from = 1;
        m_MainChangeMark.to = 0;

        // With the screen covered, the queued old window is destroyed; otherwise a window queued
        // as hidden is only deactivated.
        if (m_DelWnd != null)
        {
            Destroy(m_DelWnd);
            m_DelWnd = null;
        }
        else if (m_HiddenWnd != null)
        {
            m_HiddenWnd.SetActive(false);
            m_HiddenWnd = null;
        }

        // Loading happens under full cover, and LoadNextWnd then starts MarkEffectLeave.
        LoadNextWnd(Next);
    }
    /// <summary>
    /// Reverse fade from 1 to 0, then resets alpha to 0 and presets from/to to 0 and 1 for the next
    /// MarkEffectOpen.
    /// </summary>
    IEnumerator MarkEffectLeave(BaseWnd Next)
    {
        m_MainChangeMark.Reset();
        m_MainChangeMark.from = 1;
        m_MainChangeMark.to = 0;
        m_MainChangeMark.enabled = true;
        while (m_MainChangeMark.enabled)
        {
            yield return null;
        }
        m_MainChangeMark.alpha = 0;
        m_MainChangeMark.from = 0;
        m_MainChangeMark.to = 1;
    }
}
