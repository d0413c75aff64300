/*
 * Builds the main hub screen: a banner carousel, the leader portrait and buttons that lead to the
 * map, event, explore, raid boss, PVP, betting, town and settings windows. Entry and exit are
 * animated. Init records the rest positions of the banners and the side panels and pushes them
 * off-screen, OpenEffect slides them back, and LeaveEffect slides them out before handing the next
 * window to the main screen. Button handlers test and set the shared MainScreenControll.g_Lock, so
 * a second tap during a switch is ignored. OpenEffect releases the lock unless it posts a sign-in
 * request, and OnTimeout also releases it. Update pages the banners back and forth every three
 * seconds and spins two decorations.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class VestigesWndControll : BaseWnd
{
    public GameObject m_Menu;
    public CommonList m_Banners;
    public UISprite m_Leader;
    public NewsBtnSet m_CachedBanner;
    /// <summary>
    /// Rest positions captured in Init; both effects animate between these and fixed offsets from
    /// them.
    /// </summary>
    private Vector3 m_RightStartPos;
    private Vector3 m_LeftStartPos;
    private Vector3 m_MenuStartPos;
    /// <summary>
    /// Time of the last banner page change, used by Update's three second interval.
    /// </summary>
    private float m_BannerMoveTime;
    public GameObject m_RightRotate;
    public GameObject m_LeftRotate;
    public GameObject m_Right;
    public GameObject m_Left;
    public GameObject m_ButtonExplore;
    public UILabel m_ExploreLabel;
    public GameObject m_ButtonReward;
    public GameObject m_ButtonRaidBoss;
    public GameObject m_PointBet;
    public GameObject m_PVPButton;
    /// <summary>
    /// Used as the length of one full turn in seconds, not as a rate, so a smaller value spins
    /// faster: 0.05 gives 20 turns per second.
    /// </summary>
    public float m_RatationSpeed = 0.05f;     //旋转速度
    /// <summary>
    /// Either 1 or -1, the step applied to the banner page on each automatic move.
    /// </summary>
    private int m_NowDirection = 1;
    
    public bool bCheckExplore;
    /// <summary>
    /// Filled by CheckExplore with the explore ID of the first hero found exploring.
    /// </summary>
    private uint m_ExploreID;

	public UILabel m_Marquee;

    private static string m_Path = @"THSGUIEx/VestigesWnd/VestigesWnd";
    private long nCheckExploreState = -1;
    protected override void Start()
    {
        base.Start();
        // Starts the banner timer, so the first automatic page change comes three seconds after
        // Start.
        m_BannerMoveTime = Time.time;
        SetRaidBoss();
    }

    private void Update()
    {
        // Runs only when there is more than one page, and bounces at the ends: with three pages it
        // goes 0, 1, 2, 1, 0.
        if (Time.time - m_BannerMoveTime > 3.0f && m_Banners.MAX_PAGES > 1)
        {
            if (m_Banners.m_nNowPage <= 0)
                m_NowDirection = 1;

            if (m_Banners.m_nNowPage >= m_Banners.MAX_PAGES - 1)
                m_NowDirection = -1;

            m_Banners.PageBtnClick(m_Banners.m_nNowPage + m_NowDirection);
            m_BannerMoveTime = Time.time;
        }

        if (m_RightRotate != null)
        {
			// The phase is elapsed time since m_GlobalTime modulo the period, divided by the
			// period, giving 0 to 1. With a period of 0.05 and 1.02 seconds elapsed the phase is
			// 0.4, so this one sits at 216 degrees and the left one at 144, turning the opposite
			// way.
			m_RightRotate.transform.localRotation = Quaternion.Euler(0, 0, Mathf.Lerp(360, 0, ((Time.realtimeSinceStartup - GData.PlayerParams.m_GlobalTime) % m_RatationSpeed) / m_RatationSpeed));
        }

        if (m_LeftRotate != null)
        {
			m_LeftRotate.transform.localRotation = Quaternion.Euler(0, 0, Mathf.Lerp(0, 360, ((Time.realtimeSinceStartup - GData.PlayerParams.m_GlobalTime) % m_RatationSpeed) / m_RatationSpeed));
        }
    }

    public static VestigesWndControll Create()
    {
        VestigesWndControll Wnd = ((GameObject)GameObject.Instantiate(Resources.Load(m_Path)))
            .GetComponent<VestigesWndControll>();

        Wnd.m_Instance = Wnd.gameObject;
        return Wnd;
    }
	
	public override BaseWnd Resume()
	{
		if(m_Instance == null)
		{
			m_Instance = GameObject.Instantiate(Resources.Load(m_Path)) as GameObject;
		}
		// No window state is carried over on resume, only the instance link.
		BaseWnd LastWnd = m_Instance.GetComponent<VestigesWndControll>();
		LastWnd.m_Instance = m_Instance;
		return LastWnd;
	}
	
	/// <summary>
	/// Rest positions are read before the offsets below are applied, and the offsets match the ones
	/// used in OpenEffect and LeaveEffect.
	/// </summary>
	protected override void Init()
    {
        // 切换重置
        m_MenuStartPos = m_Banners.transform.localPosition;
        m_RightStartPos = m_Right.transform.localPosition;
        m_LeftStartPos = m_Left.transform.localPosition;

        m_Banners.transform.localPosition += new Vector3(0, -245, 0); ;
        m_Right.transform.localPosition += new Vector3(240, 0, 0);
        m_Left.transform.localPosition += new Vector3(-240, 0, 0);
		if(m_Marquee != null)
		{
			M2C_DB_GOVERNMENT_DATA data;
			// The marquee takes its text from the government entry under key 1 and is hidden when
			// there is none.
			if(GData.PlayerParams.m_GovernmentList.TryGetValue(1, out data))
			{
				m_Marquee.text = data.content;
			}
			else
			{
				m_Marquee.gameObject.SetActive(false);
			}
		}
		if (m_PointBet)
		{
			// The bet button is shown only when betting is enabled on the server, bets remain and
			// some time remains.
			m_PointBet.SetActive(PointBetWndControl.ServerEnable && PointBetWndControl.RemainderBetTimes > 0 && PointBetWndControl.RemainderTime.Ticks > 0L);
		}
	}

	public override void Open()
    {
        // Init must come before OpenEffect because the effect animates toward the positions Init
        // stores.
        Init();
        SetLeader();
        SetBanner();
        ResetButton();
        StartCoroutine(OpenEffect());
    }

    public override void Leave(BaseWnd Next)
    {
		// Leave is replaced by an exit animation; the handover to the next window happens at the
		// end of LeaveEffect.
		base.StartCoroutine(LeaveEffect(Next));
    }

    public void SetLeader()
    {
        DB_HERO_DATA data = GData.PlayerParams.GetLeader();
        if (data == null || data.HeroData == null)
        {
            // With no usable leader, a hero built from a fixed ID supplies the portrait.
            data = DB_HERO_DATA.CreateHero(2015, string.Empty);
        }
        if (data != null && data.HeroData != null)
        {
            GameObject Atlas = GData.dataLoadManager.LoadObject(data.HeroData.pAtlas);

            if (Atlas != null)
            {
                m_Leader.atlas = Atlas.GetComponent<UIAtlas>();
                // The head sprite name is the hero's sprite name with "head" appended.
                m_Leader.spriteName = data.HeroData.pSprite + "head";

                m_Leader.MakePixelPerfect();
            }
        }
    }

    public void SetBanner()
    {
        List<M2C_DB_GOVERNMENT_DATA> Banners = GData.PlayerParams.LoadBanners();

        // The list is told the page count before the banner buttons are created.
        m_Banners.LoadData(Banners.Count);

        for (int i = 0; i < Banners.Count; i++)
        {
            NewsBtnSet Btn = (NewsBtnSet)GameObject.Instantiate(m_CachedBanner);
            Btn.transform.parent = m_Banners.m_Grid;
            // Banners sit 560 units apart along the grid, so the third one (i = 2) is at x = 1120.
            Btn.transform.localPosition = new Vector3(560 * i, 0, -5);
            Btn.m_LinkClickFunc = BannerClick;
            // Drag and release on a banner are forwarded to the list, so swiping a banner turns
            // the page.
            Btn.m_DragFunc = m_Banners.Drag;
            Btn.m_ReleaseFunc = m_Banners.Release;
            Btn.SetData(Banners[i]);
        }
    }

    public void BannerClick(M2C_DB_GOVERNMENT_DATA Government)
    {
        // Known keywords route to the matching main screen action, FRIEND opens the friend window
        // here under the lock, and any other value is opened as a URL.
        switch (Government.Param)
        {
            case "VESTIGES":
				m_MainScreenControll.VestigesOnClick();
                break;
            case "HERO":
				m_MainScreenControll.HeroOnClick();
                break;
            case "SHOP":
				m_MainScreenControll.ShopOnClick();
                break;
            case "DRAW":
				m_MainScreenControll.DrawOnClick();
                break;
            case "SET":
				m_MainScreenControll.SetOnClick();
                break;
            case "FRIEND":
                {
                    if (MainScreenControll.g_Lock)
                    {
                        return;
                    }
                    MainScreenControll.g_Lock = true;

                    FriendWndControll Wnd = FriendWndControll.Create();
					Wnd.gameObject.SetActive(false);
                    Leave(Wnd);
                }
                break;
            default:
                Application.OpenURL(Government.Param);
                break;
        }
    }

    private void CreateBattle()
    {
        C2M_CreateBattle packet = new C2M_CreateBattle();
        packet.nTeam = 0;
        packet.pInvite = string.Empty;
        packet.uPoint = 101;
        packet.uActivityID = 0;

        NetworkTask.PostPacket(packet);
    }

    public void Quest()
    {
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        MainScreenControll.g_Lock = true;

        VestigesMapControll MapWnd = VestigesMapControll.Create();
        MapWnd.m_NowType = VestigesMapControll.Type.MAP;
        MapWnd.gameObject.SetActive(false);

        // The tutorial screen replaces the map only when the tutorial is on, the tutorial flag is
        // set and bit 4096 of m_uFlag is still clear.
        bool tutorialDone = ((GData.PlayerParams.m_uFlag & (uint)_FlagDefine.FLAG_TUTORIAL) != 0);
        if (GData.g_bTutorial && tutorialDone && (GData.PlayerParams.m_uFlag & 4096) == 0)
        {
            TutorialWnd.CreateTutorialWnd(19);
            C2M_ModifyFlag packetModify = new C2M_ModifyFlag();
            packetModify.add = 4096;
            // The flag change is sent in the background and also applied locally at once, so this
            // branch is not taken again on the next call.
            GData.PostMessage(TELRELIN.Tasks.Base.TaskType.NetworkTask, NetworkTask.MessageHandle_SendPacketBackground, packetModify);
            GData.PlayerParams.m_uFlag |= 4096;
        }
        else
        {
            Leave(MapWnd);
        }
    }

    public void Active()
    {
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        MainScreenControll.g_Lock = true;

        VestigesMapControll MapWnd = VestigesMapControll.Create();
        // Same as Quest except that the map window opens in ACTIVE mode with no tutorial branch.
        MapWnd.m_NowType = VestigesMapControll.Type.ACTIVE;
        MapWnd.gameObject.SetActive(false);
        Leave(MapWnd);
    }

    private void Friend()
    {
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        MainScreenControll.g_Lock = true;

        FriendWndControll Wnd = FriendWndControll.Create();
        Wnd.gameObject.SetActive(false);
        Leave(Wnd);
    }

    private void Award()
    {
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        MainScreenControll.g_Lock = true;

        AwardListControll Wnd = AwardListControll.Create();
        Wnd.gameObject.SetActive(false);
        
        // 拿抽奖数据
        C2M_AwardRecord packet = new C2M_AwardRecord();
        // The record request is posted before the exit animation starts.
        NetworkTask.PostPacket(packet, this);

        Leave(Wnd);
    }

    private void Explore()
    {
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        MainScreenControll.g_Lock = true;
        // Only a nonzero explore ID found among the heroes opens the ongoing explore window;
        // otherwise the explore type selection opens.
        if (CheckExplore() && m_ExploreID != 0)
        {
            ExploreWndControl Wnd = ExploreWndControl.Create();
            Wnd.gameObject.SetActive(false);
            Leave(Wnd);
        }
        else
        {
            ExploreTypeControl Wnd = ExploreTypeControl.Create();
            Wnd.gameObject.SetActive(false);
            Leave(Wnd);
        }
    }


    private bool CheckExplore()
    {
        List<DB_HERO_DATA> Heroes = GData.PlayerParams.GetHeroList();
        foreach (DB_HERO_DATA Hero in Heroes)
        {
            // Stops at the first exploring hero; when none is found m_ExploreID keeps its previous
            // value.
            if (Hero.IsExplore())
            {
                m_ExploreID = Hero.Explore.ExploreID;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 确认Boss活动，决定是否把Boss按钮显示出来
    /// </summary>
    public void SetRaidBoss()
    {
        TELRELIN.Network.Protocols.GameClient.GameServer.DB_ACTIVITY_DATA activity = GData.PlayerParams.GetRaidBossActivity();
        // Shown only when a raid boss activity exists and is active at the current server time;
        // this runs only from Start.
        m_ButtonRaidBoss.SetActive(activity != null && activity.IsActive(GData.ServerTime));
    }

    private void RaidBoss()
    {
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        MainScreenControll.g_Lock = true;

        var activity = GData.PlayerParams.GetRaidBossActivity();
        // The activity is checked again because the button's visibility was set at Start; on
        // failure the lock taken above is released.
        if (activity == null || !activity.IsActive(GData.ServerTime))
        {
            MainScreenControll.g_Lock = false;
            return;
        }

		BossDetail BossWnd = BossDetail.Create();
		BossWnd.gameObject.SetActive(false);
		BossWnd.CanCombine = false;
        BossWnd.CanAutoEquip = false;
        BossWnd.CanLock = false;
		BossWnd.EquipFlag = false;

        TELRELIN.Network.Protocols.GameClient.GameServer.DB_RAID_BOSS_DATA bossInfo;
        // Uses the stored boss for m_pInviteId when it is still valid; otherwise shows the first
        // boss of the activity's target point.
        if (GData.PlayerParams.m_RaidBosses.TryGetValue(GData.PlayerParams.m_pInviteId, out bossInfo) && bossInfo.IsValid(GData.ServerTime))
        {
            BossWnd.SetData(bossInfo);
        }
        else
        {
            TELRELIN.GameData._POINTDATA_ bossMap = _GAMEDATA_<uint, _POINTDATA_>.GetData(activity.target);
            if (bossMap != null && bossMap.Boss.Length > 0)
            {
                // An expired boss entry can still be non-null here, and its level is then used;
                // with no entry the level is 1.
                BossWnd.SetData(_GAMEDATA_<uint, _MONSTERDATA_>.GetData(bossMap.Boss[0]), bossInfo != null ? bossInfo.level : (byte)1, 0L, System.DateTime.MinValue);
            }
            else
            {
                BossWnd.SetData((_MONSTERDATA_)null, (byte)1, 0L, System.DateTime.MinValue);
            }
        }

        // The unknown marker is shown whenever there is no valid stored boss.
        BossWnd.m_Unknown.gameObject.SetActive(bossInfo == null || !bossInfo.IsValid(GData.ServerTime));

		// Switches through MarkSwitching instead of Leave; its callback hides this window and
		// loads the boss window.
		MarkSwitching.CreateSwitching(delegate()
		                              {
			gameObject.SetActive(false);
			m_MainScreenControll.LoadNextWnd(BossWnd);
		}, true);
	}

	private void PVP()
	{
		if(MainScreenControll.g_Lock)
		{
			return;
		}
		MainScreenControll.g_Lock = true;
		// Only the request is sent here; PVPResponse opens the PVP window.
		NetworkTask.PostPacket(new C2M_PVP(), this);
	}

	public void PVPResponse()
	{
		PVPWndControl Wnd = PVPWndControl.Create();
		Wnd.gameObject.SetActive(false);
		Leave(Wnd);
	}

	public void PointBet()
	{
		if (MainScreenControll.g_Lock)
			return;

		MainScreenControll.g_Lock = true;
		PointBetWndControl Wnd = PointBetWndControl.Create();
		Wnd.gameObject.SetActive(false);
		Leave(Wnd);
	}

    private void Town()
    {
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        MainScreenControll.g_Lock = true;

		TownMapControl Wnd = TownMapControl.Create();
        Wnd.gameObject.SetActive(false);
        Leave(Wnd);
    }

    private void Set()
    {
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        MainScreenControll.g_Lock = true;

        SetWndControll Wnd = SetWndControll.Create();
        Wnd.gameObject.SetActive(false);
        Leave(Wnd);
    }

    private void Story()
    {
        // Opens as a child of this window without the lock, and gets a back reference to it.
        StoryWndControll Wnd = (Instantiate(Resources.Load("THSGUIEx/VestigesWnd/VES_STORY")) as GameObject).GetComponent<StoryWndControll>();
        Wnd.transform.parent = this.transform;
        Wnd.m_VestigesWndControll = this;
        Wnd.Open();
    }

    private void OnTimeout()
    {
        MainScreenControll.g_Lock = false;
    }

    private void ResetButton()
    {
        if (m_PVPButton)
        {
			M2C_DB_GOVERNMENT_DATA data;
			// The PVP button is shown only when the government entry under key 3 has uPic equal to
			// 2.
			m_PVPButton.SetActive(GData.PlayerParams.m_GovernmentList.TryGetValue(3, out data) && data.uPic == 2);
        }
    }

    private IEnumerator OpenEffect()
    {
        float StartTime = Time.time;
        // Starting from the rest positions, the loop moves each part from its offset toward rest
        // over m_MoveSpeed seconds.
        m_Banners.transform.localPosition = m_MenuStartPos;
        m_Right.transform.localPosition = m_RightStartPos;
        m_Left.transform.localPosition = m_LeftStartPos;

        while (Time.time - StartTime < m_MoveSpeed)
        {
            // fFactor runs from 0 to 1; with m_MoveSpeed 0.5 and 0.25 seconds elapsed the banners
            // sit 122.5 units below rest.
            float fFactor = (Time.time - StartTime) / m_MoveSpeed;

            m_Banners.transform.localPosition = Vector3.Lerp(m_MenuStartPos + new Vector3(0, -245, 0), m_MenuStartPos, fFactor);
            m_Right.transform.localPosition = Vector3.Lerp(m_RightStartPos + new Vector3(240, 0, 0), m_RightStartPos, fFactor);
            m_Left.transform.localPosition = Vector3.Lerp(m_LeftStartPos + new Vector3(-240, 0, 0), m_LeftStartPos, fFactor);

            yield return new WaitForEndOfFrame();
        }

        // Snaps to the exact rest positions, since the loop can stop short of factor 1.
        m_Banners.transform.localPosition = m_MenuStartPos;
        m_Right.transform.localPosition = m_RightStartPos;
        m_Left.transform.localPosition = m_LeftStartPos;

        // When a sign-in is due the lock stays set while that request is posted; otherwise opening
        // ends by releasing it.
        if (GData.PlayerParams.CheckSign())
        {
            NetworkTask.PostPacket(new C2M_LoginSign(), this);
        }
        else
        {
            MainScreenControll.g_Lock = false;
        }

        yield break;
    }

    private IEnumerator LeaveEffect(BaseWnd Next)
    {
        float StartTime = Time.time;

        while (Time.time - StartTime < m_MoveSpeed)
        {
            float fFactor = (Time.time - StartTime) / m_MoveSpeed;

            m_Banners.transform.localPosition = Vector3.Lerp(m_MenuStartPos, m_MenuStartPos + new Vector3(0, -245, 0), fFactor);
            m_Right.transform.localPosition = Vector3.Lerp(m_RightStartPos, m_RightStartPos + new Vector3(240, 0, 0), fFactor);
            m_Left.transform.localPosition = Vector3.Lerp(m_LeftStartPos, m_LeftStartPos + new Vector3(-240, 0, 0), fFactor);

            yield return new WaitForEndOfFrame();
        }

        // Snaps to the exact off-screen positions before the handover.
        m_Banners.transform.localPosition = m_MenuStartPos + new Vector3(0, -245, 0);
        m_Right.transform.localPosition = m_RightStartPos + new Vector3(240, 0, 0);
        m_Left.transform.localPosition = m_LeftStartPos + new Vector3(-240, 0, 0);

        // This window's object is passed to the main screen as m_DelWnd, and then the next window
        // is handed over through AddMarkEffect.
        m_MainScreenControll.m_DelWnd = gameObject;

		m_MainScreenControll.AddMarkEffect(Next);
    }
}
