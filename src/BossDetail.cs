/*
 * Shows one raid boss or monster in a detail window: its stats, element background, up to three
 * skills, owner, expiry countdown and a single photo, and lets the player start a raid battle.
 * Create or Resume builds the window from a prefab, SetData fills every label, and Open loads the
 * photo and restarts whichever tab page is showing. The tab methods restart the marquee coroutines
 * in TextRunEffect from start positions captured in Awake. Entering a battle is a chain: Enter
 * stores m_EnterOption and posts C2M_RequestMate, RequestMateResponse opens mate selection with
 * Sally as its callback, and Sally re-checks AP before posting C2M_CreateRaidBossBattle. Several
 * handlers clear the shared MainScreenControll.g_Lock flag.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using TELRELIN;
using GameData = TELRELIN.GameData;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;

public class BossDetail : BaseWnd
{
	#region Inspector
	/// <summary>
	/// Only ALL enables the photo drag collider and the per-frame photo refresh in LateUpdate.
	/// </summary>
	public enum DetailType
	{
		SOLO,
		ALL,
		FRIEND,
	}

	public UILabel m_DetailName;
	public UISprite m_DetailElement;
	public UILabel m_DetailLV;
	public UILabel m_DetailHP;
	public UILabel m_DetailATK;
	public UILabel m_DetailDEF;
	public UILabel m_DetailResume;
	public UILabel m_DetailSP;
	public UILabel m_DetailCOST;
	public Transform m_BG;
	/// <summary>
	/// SetStar shows the first Rank entries and hides the rest. SetData passes 1, so only the first
	/// star shows.
	/// </summary>
	public GameObject[] m_Stars = new GameObject[6];
	public UILabel m_DetailOwner;
	public UILabel m_DetailPecliarity;
	public UILabel m_DetailPecExplain;
	public UISprite m_HeroLock;
	public UILabel m_HeroLockLabel;
	public UISprite m_Equip1Lock;
	public UILabel m_Equip1LockLabel;
	public UISprite m_Equip2Lock;
	public UILabel m_Equip2LockLabel;
	/// <summary>
	/// Cache of element backgrounds. Element value e uses slot e - 1, so element 3 uses slot 2.
	/// SetData fills a slot the first time it is needed and reuses it after that.
	/// </summary>
	public GameObject[] m_BGs = new GameObject[6];
	public Transform m_SD;
	public CommonList m_Photos;
	public GameObject m_Border;
	public PhotoSet m_CachedPhoto;
	public GameObject m_ActivePage;
	public GameObject m_SpecialPage;
	public GameObject m_IntroductionPage;
	public GameObject m_AutoEquip;
	public GameObject m_Combine;
	public GameObject m_LockObj;
	public GameObject m_FriendLock;
	public GameObject m_FriendDelete;
	public UILabel m_ActiveLabel;
	public UILabel m_SpecialLabel;
	public UILabel m_IntroductionLabel;
	public UISprite m_ActiveBG;
	public UISprite m_SpecialBG;
	public UISprite m_IntroductionBG;
	/// <summary>
	/// Distance the marquee moves a label on each frame in TextRunEffect.
	/// </summary>
	public float m_MarqueeSpeed = 0.5f;
	public UILabel m_FriendLockLabel;
	public BoxCollider m_PhotoDrag;
	/// <summary>
	/// Margin added on each side of the clip area in RefreshData, and the horizontal offset at
	/// which a photo fades to zero alpha.
	/// </summary>
	public float m_PhotoDis = 800f;
	public List<UISprite> m_DetailExceedTimes = new List<UISprite>();

	public Collider m_Inviting;
	public Collider m_Invited;

	/// <summary>
	/// Layout positions of the four explain labels, recorded in Awake so ResetTextRunEffect and
	/// TextRunEffect can put the labels back after scrolling them.
	/// </summary>
	private Vector3 m_PecStartPos;
	private Vector3 m_SkillStartPos;
	private Vector3 m_Normal1StartPos;
	private Vector3 m_Normal2StartPos;

	/// <summary>
	/// Runs before any marquee coroutine moves a label, so the stored positions are the prefab
	/// layout. Labels that are unset leave their position at zero.
	/// </summary>
	void Awake ()
	{
		if (m_DetailPecExplain != null) {
			m_PecStartPos = m_DetailPecExplain.transform.localPosition;
		}
		
		if (m_DetailSkillExplain != null) {
			m_SkillStartPos = m_DetailSkillExplain.transform.localPosition;
		}
		
		if (m_DetailNormalAttack1Explain != null) {
			m_Normal1StartPos = m_DetailNormalAttack1Explain.transform.localPosition;
		}
		
		if (m_DetailNormalAttack2Explain != null) {
			m_Normal2StartPos = m_DetailNormalAttack2Explain.transform.localPosition;
		}
	}

	#region 股三
	public UILabel m_DetailSkill;
	public UILabel m_DetailSkillExplain;
	public UISprite m_DetailSkillElement;
	public UILabel m_DetailSkillSP;
	public UILabel m_DetailSkillLevel;
	public UILabel m_DetailIntroduction;
	public UILabel m_DetailNormalAttack1;
	public UILabel m_DetailNormalAttack1Explain;
	public UILabel m_DetailNormalAttack2;
	public UILabel m_DetailNormalAttack2Explain;
	public ItemSet m_Equip1;
	public ItemSet m_Equip2;
	public UISprite m_Unknown;
	public BoxCollider m_EnterBtn;
	public UILabel m_EnterText;
	#endregion
	#endregion

	#region Data
	private bool bForCallHero = false;
	public UILabel m_ExpireText;
	public DB_RAID_BOSS_DATA m_RaidBoss;
	protected _MONSTERDATA_ m_MonsterData;

	/// <summary>
	/// Fallback display data for a window with no raid boss. Resume passes these values back into
	/// SetData.
	/// </summary>
	protected byte m_Level = 1;
	protected long m_HP = 0;
	/// <summary>
	/// MinValue is never later than the server time, so Update hides the countdown until SetData
	/// stores a real expiry.
	/// </summary>
	protected DateTime m_ExpireTime = DateTime.MinValue;

	[HideInInspector]
	public bool CanCombine = true;
	[HideInInspector]
	public bool CanAutoEquip = true;
	[HideInInspector]
	public bool CanLock = true;
	[HideInInspector]
	public bool EquipShow = true;
	[HideInInspector]
	public bool EquipFlag = true;

	/// <summary>
	/// 0 for the first dialog option, which needs 1 AP, and 1 for the third option, which needs 3
	/// AP. Sally re-checks it and sends it in the battle packet.
	/// </summary>
	protected byte m_EnterOption = 0;
	#endregion

	#region MVC

	#region Create & Resume & Open & Close
	private Material m_Mat;
	private Animation m_SDAnime;
	public DetailType m_DetailType = DetailType.SOLO;
	private static string m_Path = "THSGUIEx/VestigesWnd/BossDetail";
	/// <summary>
	/// Points m_Instance at the new object itself, so a later Resume can reuse that object instead
	/// of loading the prefab again.
	/// </summary>
	public static BossDetail Create ()
	{
		BossDetail wnd = (Instantiate (Resources.Load (m_Path)) as GameObject).GetComponent<BossDetail>();
		wnd.m_Instance = wnd.gameObject;
		return wnd;
	}
	
	/// <summary>
	/// Re-instantiates the prefab if the previous object is gone, then copies the stored data onto
	/// its component. The raid boss is looked up again by owner in the player's dictionary. On a
	/// miss, TryGetValue sets m_RaidBoss to null, so the window falls back to the stored monster,
	/// level, HP and expiry.
	/// </summary>
	public override BaseWnd Resume ()
	{
		if ( m_Instance == null )
		{
			m_Instance = Instantiate (Resources.Load (m_Path)) as GameObject;
		}
		BossDetail wnd = m_Instance.GetComponent<BossDetail>();
		wnd.m_Instance = m_Instance;
		wnd.m_RaidBoss = m_RaidBoss;
		wnd.m_MonsterData = m_MonsterData;

		wnd.m_DetailType = m_DetailType;
		
		if (m_RaidBoss != null) {
			GData.PlayerParams.m_RaidBosses.TryGetValue(m_RaidBoss.owner, out m_RaidBoss);
		}

		if (m_RaidBoss != null) {
			wnd.SetData (m_RaidBoss);
		}
		else {
			wnd.SetData (m_MonsterData, m_Level, m_HP, m_ExpireTime);
		}
		return wnd;
	}
	
	/// <summary>
	/// Re-runs the active tab's method so its marquee or model restarts once the window is visible,
	/// then releases the global input lock.
	/// </summary>
	public override void Open ()
	{
		LoadPhoto ();
		m_Photos.m_DragEventFunc = DragFunc;
		m_Photos.SetPage(0);
		
		if ( m_ActivePage.activeSelf)
		{
			this.ActiveSkillPage();
		}
		else if ( m_SpecialPage.activeSelf)
		{
			this.SpecialSkillPage();
		}
		else if ( m_IntroductionPage.activeSelf)
		{
			this.IntroductionPage();
		}
		MainScreenControll.g_Lock = false;
	}
	
	/// <summary>
	/// Destroying this window and loading Next both happen inside the switching effect's callback,
	/// after the transition starts.
	/// </summary>
	public override void Leave ( BaseWnd Next )
	{
		MarkSwitching.CreateSwitching(delegate {
			Destroy(this.gameObject);
			this.m_MainScreenControll.LoadNextWnd(Next);
		}, true);
	}
	
	/// <summary>
	/// Base cleanup runs first, then m_Mat is destroyed if it was set.
	/// </summary>
	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		if ( m_Mat != null )
		{
			Destroy (m_Mat);
		}
	}
	#endregion
	
	#region Data
	/// <summary>
	/// Destroy takes effect at the end of the frame, so DetachChildren is needed to empty the grid
	/// at once before LoadData and the new children are added. A border is placed at x -340 and one
	/// photo of the current monster at the origin.
	/// </summary>
	private void LoadPhoto ()
	{
		for ( int i=0; i<m_Photos.m_Grid.childCount; i++ )
		{
			Destroy (m_Photos.m_Grid.GetChild (i).gameObject);
		}
		m_Photos.m_Grid.DetachChildren ();
		m_Photos.LoadData(0);
		
		GameObject tempBorder = Instantiate (m_Border) as GameObject;
		tempBorder.transform.parent = m_Photos.m_Grid;
		tempBorder.transform.localPosition = new Vector3 (-340, 0, 0);
		
		PhotoSet photo = Instantiate (m_CachedPhoto) as PhotoSet;
		photo.transform.parent = m_Photos.m_Grid;
		photo.transform.localPosition = Vector3.zero;
		photo.m_ReleaseFunc = new PhotoSet.Release(m_Photos.Release);
		photo.SetData (m_MonsterData);
		// When the unknown marker is showing, the photo stays hidden and the enter button is
		// disabled below, with its label switched to string 235.
		photo.m_Photo.gameObject.SetActive(!m_Unknown.gameObject.activeSelf);
		
		if ( m_Unknown.gameObject.activeSelf )
		{
			m_EnterBtn.enabled = false;
			m_EnterText.text = GameData._GAMEDATA_<uint, _STRINGDATA_>.GetData(235).pString;
			m_EnterText.m_nStringID = 235;
		}
	}
	
	/// <summary>
	/// Empty handler for the photo list's page-drag event.
	/// </summary>
	private void DragFunc ( int NowPage )
	{
	}

	/// <summary>
	/// The other overload forces Inviting off and Invited on, so the invite buttons are set after
	/// it returns. Both are shown when the boss owner equals the player's invite id, and both are
	/// hidden otherwise. The expire field is read as DateTime ticks.
	/// </summary>
	public void SetData (DB_RAID_BOSS_DATA raid_boss)
	{
		m_RaidBoss = raid_boss;

		SetData(raid_boss.MonsterData, raid_boss.level, raid_boss.GetHP(), new DateTime(raid_boss.expire));
	
		m_Inviting.gameObject.SetActive(raid_boss != null && raid_boss.owner == GData.PlayerParams.m_pInviteId);
		m_Invited.gameObject.SetActive(raid_boss == null || raid_boss.owner == GData.PlayerParams.m_pInviteId);
	}
	
	/// <summary>
	/// A null monster returns at once and leaves the previous display untouched. Otherwise it
	/// stores the values, stops any running marquee, and rewrites every label whose reference is
	/// set.
	/// </summary>
	public void SetData ( _MONSTERDATA_ monsterdata, byte level, long hp, DateTime expire )
	{
		if ( monsterdata == null )
		{
			return;
		}	
		
		m_MonsterData = monsterdata;
		m_Level = level;
		m_HP = hp;
		m_ExpireTime = expire;

		m_Inviting.gameObject.SetActive(false);
		m_Invited.gameObject.SetActive(true);

		StopAllCoroutines();

		if ( m_DetailName != null )
		{
			m_DetailName.text = monsterdata.pName;
		}
		
		if ( m_DetailElement != null )
		{
			m_DetailElement.spriteName = _HERODATA_.GetElement((byte)m_MonsterData.uElement);
			m_DetailElement.MakePixelPerfect ();
			
			// Element 1 maps to slot 0. The loop below then activates only that slot's background
			// among the ones already cached.
			int index = (int)m_MonsterData.uElement - 1;
			if ( m_BGs[index] == null )
			{
				m_BGs[index] = Instantiate (GData.dataLoadManager.LoadObject(_HERODATA_.GetDetailBG((byte)m_MonsterData.uElement))) as GameObject;
				m_BGs[index].transform.parent = m_BG;
				m_BGs[index].transform.localPosition = Vector3.zero;
				m_BGs[index].AddComponent<BoxCollider>();
			}
			
			foreach ( GameObject obj in m_BGs )
			{
				if ( obj != null )
				{
					obj.SetActive (obj == m_BGs[index]);
				}
			}
		}
		
		if ( m_DetailLV != null )
		{
			m_DetailLV.text = m_Level.ToString ();
		}
		
		_ATTRIBDATA_ attr = m_MonsterData.CalcLevelAttr (level);

		// A positive hp shows current over maximum, for example 1200/5000. Zero or negative hp
		// shows only the maximum for that level.
		if (m_DetailHP == null) {
			// No HP label to fill.
		}
		else if (hp > 0) {
			m_DetailHP.text = hp.ToString() + "/" + attr.nMaxHP.ToString();
		}
		else {
			m_DetailHP.text = attr.nMaxHP.ToString();
		}

		if ( m_DetailATK != null )
		{
			m_DetailATK.text = attr.nATK.ToString ();
		}
		
		if ( m_DetailDEF != null )
		{
			m_DetailDEF.text = attr.nDEF.ToString();
		}
		
		if ( m_DetailResume != null )
		{
			m_DetailResume.text = attr.nResume.ToString();
		}

		// Shows a dash when no raid boss is set, for example for a plain monster.
		if (m_RaidBoss != null) {
			m_DetailOwner.text = m_RaidBoss.owner_name;
		}
		else {
			m_DetailOwner.text = "-";
		}
		
		// BUILD
		_MAGICDATA_ m = m_MonsterData.uMagics.Length > 0 ? GameData._GAMEDATA_<uint, _MAGICDATA_>.GetData (m_MonsterData.uMagics [0]) : null;
		
		// BUILD 技能名
		if ( m_DetailSkill != null && m != null )
		{
			// The first uMagics entry fills the active-skill labels, and the second and third fill
			// the two normal attacks below. When the array is shorter, the matching labels are set
			// to empty text.
			m_DetailSkill.text = m.pName;
		}
		else if ( m == null )
		{
			m_DetailSkill.text = string.Empty;
		}
		
		// BUILD 技能介绍
		if ( m_DetailSkillExplain != null && m != null )
		{
			m_DetailSkillExplain.text = m.pComment;
		}
		else if ( m == null )
		{
			m_DetailSkillExplain.text = string.Empty;
		}
		
		// BUILD 技能等级
		if ( m_DetailSkillLevel != null && m != null )
		{
			m_DetailSkillLevel.text = "Lv." + m.cLevel.ToString();
		}
		else if ( m == null )
		{
			m_DetailSkillLevel.text = string.Empty;
		}
		
		// BUILD 技能属性图
		if ( m_DetailSkillElement != null )
		{
			// The skill element icon uses the monster's element, not a value from the magic entry.
			m_DetailSkillElement.spriteName = _HERODATA_.GetElement((byte)m_MonsterData.uElement);
			m_DetailSkillElement.MakePixelPerfect ();
		}
		
		// BUILD 消耗能量
		if ( m_DetailSkillSP != null && m != null )
		{
			m_DetailSkillSP.text = m.nCostBall.ToString();
		}
		else if ( m == null )
		{
			m_DetailSkillSP.text = string.Empty;
		}

		// BUILD
		m = m_MonsterData.uMagics.Length > 1 ? GameData._GAMEDATA_<uint, _MAGICDATA_>.GetData(m_MonsterData.uMagics[1]) : null;

		// BUILD 第一普攻名
		if ( m_DetailNormalAttack1 != null && m != null )
		{
			m_DetailNormalAttack1.text = m.pName;
		}
		else if ( m == null )
		{
			m_DetailNormalAttack1.text = string.Empty;
		}

		// BUILD 第一普攻介绍
		if ( m_DetailNormalAttack1Explain != null && m != null )
		{
			m_DetailNormalAttack1Explain.text = m.pComment;
		}
		else if ( m == null )
		{
			m_DetailNormalAttack1Explain.text = string.Empty;
		}

		// BUILD
		m = m_MonsterData.uMagics.Length > 2 ? GameData._GAMEDATA_<uint, _MAGICDATA_>.GetData(m_MonsterData.uMagics[2]) : null;
		
		// BUILD 第二普攻名
		if ( m_DetailNormalAttack2 != null && m != null )
		{
			m_DetailNormalAttack2.text = m.pName;
		}
		else if ( m == null )
		{
			m_DetailNormalAttack2.text = string.Empty;
		}
		
		// BUILD 第二普攻介绍
		if ( m_DetailNormalAttack2Explain != null && m != null )
		{
			m_DetailNormalAttack2Explain.text = m.pComment;
		}
		else if ( m == null )
		{
			m_DetailNormalAttack2Explain.text = string.Empty;
		}

		if ( m_DetailIntroduction != null )
		{
			m_DetailIntroduction.text = string.Empty;
		}
		
		// These three toggles come from the public Can* flags, which callers set before SetData.
		if ( m_AutoEquip != null )
		{
			m_AutoEquip.SetActive (CanAutoEquip);
		}
		
		if ( m_Combine != null )
		{
			m_Combine.SetActive (CanCombine);
		}
		
		if ( m_LockObj != null )
		{
			m_LockObj.SetActive (CanLock);
		}
		
		SetStar ( 1 );
		
		// The tab refresh only runs while the object is active in the hierarchy, because Unity
		// cannot start coroutines on an inactive object. Open repeats the refresh once the window
		// is shown.
		if ( gameObject.activeInHierarchy )
		{
			if ( m_ActivePage.activeSelf)
			{
				this.ActiveSkillPage();
			}
			else if ( m_SpecialPage.activeSelf)
			{
				this.SpecialSkillPage();
			}
			else if ( m_IntroductionPage.activeSelf)
			{
				this.IntroductionPage();
			}
		}

		// Dragging the photo list is allowed only in ALL mode, which matches the LateUpdate check.
		if ( m_PhotoDrag != null )
		{
			m_PhotoDrag.enabled = m_DetailType == DetailType.ALL;
		}
	}
	#endregion
	
	#region Animation
	/// <summary>
	/// Plays one of four clips based on a random roll, one clip per band of 100. For example, a
	/// roll of 250 plays at1. The chosen clip loops.
	/// </summary>
	private void AnimeTouch ()
	{
		if ( m_SDAnime == null )
		{
			return;
		}
		
		int c = Utility.GetRandomInt (400);
		
		if ( c >= 300 )
		{
			m_SDAnime.Play("fp");
		}
		else if ( c >= 200 )
		{
			m_SDAnime.Play("at1");
		}
		else if ( c >= 100 )
		{
			m_SDAnime.Play("at2");
		}
		else if ( c >= 0 )
		{
			m_SDAnime.Play("at3");
		}
		m_SDAnime.wrapMode = WrapMode.Loop;
	}
	#endregion
	
	#region Auto Equip Wnd
	/// <summary>
	/// Releases the global lock and reports the cancel as accepted.
	/// </summary>
	private bool IsCancel ()
	{
		MainScreenControll.g_Lock = false;
		return true;
	}
	#endregion
	
	#region FriendDeleteResponse
	/// <summary>
	/// Releases the lock, then leaves through Back.
	/// </summary>
	public void FriendDeleteResponse ()
	{
		MainScreenControll.g_Lock = false;
		Back ();
	}
	#endregion
	
	#region OnTimeout
	private void OnTimeout ()
	{
		MainScreenControll.g_Lock = false;
	}
	#endregion
	
	#region SetCallHero
	/// <summary>
	/// Stores the flag only. Nothing shown in this window reads it.
	/// </summary>
	public void SetCallHero ( bool bCallHero )
	{
		bForCallHero = bCallHero;
	}
	#endregion

	#endregion
	
	#region Button Function
	#region ModeChange
	/// <summary>
	/// Shows the active-skill tab. The selected tab gets a white label and a z of -8, while the
	/// other tabs get grey labels and z values of -6 or -5.
	/// </summary>
	private void ActiveSkillPage ()
	{
		m_ActivePage.SetActive (true);
		m_SpecialPage.SetActive (false);
		m_IntroductionPage.SetActive (false);
		
		m_ActiveLabel.color = new Color32 (255, 255, 255, 255);
		m_SpecialLabel.color = new Color32 (128, 128, 128, 255);
		m_IntroductionLabel.color = new Color32 (128, 128, 128, 255);
		
		m_ActiveBG.transform.localPosition = new Vector3 (m_ActiveBG.transform.localPosition.x, m_ActiveBG.transform.localPosition.y, -8.0f);
		m_SpecialBG.transform.localPosition = new Vector3 (m_SpecialBG.transform.localPosition.x, m_SpecialBG.transform.localPosition.y, -6.0f);
		m_IntroductionBG.transform.localPosition = new Vector3 (m_IntroductionBG.transform.localPosition.x, m_IntroductionBG.transform.localPosition.y, -5.0f);
		
		// Must run before the new coroutines start, because it stops every coroutine on this
		// component.
		ResetTextRunEffect ();
		// Scrolls the peculiarity text if it is longer than 40 and the skill text if it is longer
		// than 32. They restart from x 265 and x 210 respectively.
		StartCoroutine(TextRunEffect(m_DetailPecExplain, m_PecStartPos, 40, new Vector3(265, m_DetailPecExplain.transform.localPosition.y, m_DetailPecExplain.transform.localPosition.z)));
		StartCoroutine(TextRunEffect(m_DetailSkillExplain, m_SkillStartPos, 32, new Vector3(210, m_DetailSkillExplain.transform.localPosition.y, m_DetailSkillExplain.transform.localPosition.z)));
	}
	
	private void SpecialSkillPage ()
	{
		m_ActivePage.SetActive (false);
		m_SpecialPage.SetActive (true);
		m_IntroductionPage.SetActive (false);
		
		m_ActiveLabel.color = new Color32 (128, 128, 128, 255);
		m_SpecialLabel.color = new Color32 (255, 255, 255, 255);
		m_IntroductionLabel.color = new Color32 (128, 128, 128, 255);
		
		m_ActiveBG.transform.localPosition = new Vector3 (m_ActiveBG.transform.localPosition.x, m_ActiveBG.transform.localPosition.y, -5.0f);
		m_SpecialBG.transform.localPosition = new Vector3 (m_SpecialBG.transform.localPosition.x, m_SpecialBG.transform.localPosition.y, -8.0f);
		m_IntroductionBG.transform.localPosition = new Vector3 (m_IntroductionBG.transform.localPosition.x, m_IntroductionBG.transform.localPosition.y, -5.0f);
		
		ResetTextRunEffect ();
		// Both normal-attack explanations use a limit of 40 and restart from x 265.
		StartCoroutine(TextRunEffect(m_DetailNormalAttack1Explain, m_Normal1StartPos, 40, new Vector3(265, m_DetailNormalAttack1Explain.transform.localPosition.y, m_DetailNormalAttack1Explain.transform.localPosition.z)));
		StartCoroutine(TextRunEffect(m_DetailNormalAttack2Explain, m_Normal2StartPos, 40, new Vector3(265, m_DetailNormalAttack2Explain.transform.localPosition.y, m_DetailNormalAttack2Explain.transform.localPosition.z)));
	}
	
	/// <summary>
	/// Switches to the introduction tab and rebuilds the model under m_SD. No marquee runs on this
	/// tab.
	/// </summary>
	private void IntroductionPage ()
	{
		m_ActivePage.SetActive (false);
		m_SpecialPage.SetActive (false);
		m_IntroductionPage.SetActive (true);
		
		m_ActiveLabel.color = new Color32 (128, 128, 128, 255);
		m_SpecialLabel.color = new Color32 (128, 128, 128, 255);
		m_IntroductionLabel.color = new Color32 (255, 255, 255, 255);
		
		m_ActiveBG.transform.localPosition = new Vector3 (m_ActiveBG.transform.localPosition.x, m_ActiveBG.transform.localPosition.y, -5.0f);
		m_SpecialBG.transform.localPosition = new Vector3 (m_SpecialBG.transform.localPosition.x, m_SpecialBG.transform.localPosition.y, -6.0f);
		m_IntroductionBG.transform.localPosition = new Vector3 (m_IntroductionBG.transform.localPosition.x, m_IntroductionBG.transform.localPosition.y, -8.0f);
		
		ResetTextRunEffect ();
		
		// SD
		if ( m_SD != null && m_MonsterData != null )
		{
			m_SDAnime = null;
			// DetachChildren empties m_SD at once, because Destroy only takes effect at the end of
			// the frame.
			if ( m_SD.childCount > 0 )
			{
				Destroy (m_SD.GetChild (0).gameObject);
				m_SD.DetachChildren();
			}

			UnityEngine.Object _SD = GData.dataLoadManager.LoadObject(m_MonsterData.pModel);
			if ( _SD != null )
			{
				m_SDAnime = (Instantiate (_SD) as GameObject).GetComponent<Animation>();
				if ( m_SDAnime != null )
				{
					m_SDAnime.transform.parent = m_SD;
					m_SDAnime.gameObject.layer = this.gameObject.layer;
					// The loaded model's layer is copied to all of its children, including
					// inactive ones, so the model renders with the same layer as this window.
					foreach ( Transform child in m_SDAnime.transform.GetComponentsInChildren<Transform>(true) )
					{
						child.gameObject.layer = this.gameObject.layer;
					}
					m_SDAnime.transform.localPosition = Vector3.zero;
					// A z scale of -1 mirrors the model along z. The fp clip then loops with a 0.1
					// second cross-fade.
					m_SDAnime.transform.localScale = new Vector3 (1.0f, 1.0f, -1.0f);
					m_SDAnime.CrossFade("fp", 0.1f);
					m_SDAnime.wrapMode = WrapMode.Loop;
				}
			}
		}
	}
	
	/// <summary>
	/// Stops every coroutine on this component, not only the marquees, and puts each explain label
	/// back at its Awake position.
	/// </summary>
	public void ResetTextRunEffect ()
	{
		StopAllCoroutines();
		if ( m_DetailPecExplain != null )
		{
			m_DetailPecExplain.transform.localPosition = m_PecStartPos;
		}
		if ( m_DetailSkillExplain != null )
		{
			m_DetailSkillExplain.transform.localPosition = m_SkillStartPos;
		}
		if ( m_DetailNormalAttack1Explain != null )
		{
			m_DetailNormalAttack1Explain.transform.localPosition = m_Normal1StartPos;
		}
		if ( m_DetailNormalAttack2Explain != null )
		{
			m_DetailNormalAttack2Explain.transform.localPosition = m_Normal2StartPos;
		}
	}
	#endregion
	
	#region SetStar
	private void SetStar ( byte Rank )
	{
		for ( int i=0; i<m_Stars.Length; i++ )
		{
			// The loop index is zero-based, so Rank 1 shows only the element at index 0.
			m_Stars[i].SetActive (i < Rank);
		}
	}
	#endregion
	
	#region Enter
	/// <summary>
	/// If there is no raid activity, the activity is not active at server time, or the boss is
	/// missing or no longer valid, it shows message 236 and stops. Otherwise it opens a
	/// three-choice dialog whose middle button has no callback.
	/// </summary>
	private void Enter ()
	{
		DB_ACTIVITY_DATA activity = GData.PlayerParams.GetRaidBossActivity();
		
		if (activity == null ||
			!activity.IsActive(GData.ServerTime)||
			m_RaidBoss == null ||
			!m_RaidBoss.IsValid(GData.ServerTime)
			) {
			CommonAskWnd.CreateCommonAskWnd(string.Empty, GameData._GAMEDATA_<uint, _STRINGDATA_>.GetData(236).pString, null, null);
			return;
		}

		CommonAskWnd optionWnd = CommonAskWnd.CreateCommonThreeChoiceWnd (GameData._GAMEDATA_<uint, _STRINGDATA_>.GetData(237).pString, delegate()
		{
		    // The AP check runs only when the player's own invite id has a boss in the dictionary.
		    // The first option needs at least 1 AP.
		    DB_RAID_BOSS_DATA data;		    
			if (GData.PlayerParams.m_RaidBosses.TryGetValue(GData.PlayerParams.m_pInviteId, out data) &&
			    data.GetAP(GData.ServerTime) < 1) {
			    CommonAskWnd.CreateCommonAskWnd(string.Empty, GameData._GAMEDATA_<uint, _STRINGDATA_>.GetData(239).pString, null, null);
    			return false;
			}
			
			m_EnterOption = 0;
			
			NetworkTask.PostPacket (new C2M_RequestMate ());

		    return true;
		}, null,
		delegate()
		{
		    DB_RAID_BOSS_DATA data;		    
			// The third option needs at least 3 AP, matching m_EnterOption 1 in Sally.
			if (GData.PlayerParams.m_RaidBosses.TryGetValue(GData.PlayerParams.m_pInviteId, out data) &&
			    data.GetAP(GData.ServerTime) < 3) {
			    CommonAskWnd.CreateCommonAskWnd(string.Empty, GameData._GAMEDATA_<uint, _STRINGDATA_>.GetData(239).pString, null, null);
    			return false;
			}

			m_EnterOption = 1;
			
			NetworkTask.PostPacket (new C2M_RequestMate ());

		    return true;
		}, null);
		
		// Buttons 0 and 2 format string 238 with the pairs (1, 20) and (3, 50). Button 1 uses
		// string 1011.
		optionWnd.m_ButtonLabel [0].text = string.Format (GameData._GAMEDATA_<uint, _STRINGDATA_>.GetData(238).pString, 1, 20);
		optionWnd.m_ButtonLabel [1].text = GameData._GAMEDATA_<uint, _STRINGDATA_>.GetData(1011).pString;
		optionWnd.m_ButtonLabel [2].text = string.Format (GameData._GAMEDATA_<uint, _STRINGDATA_>.GetData(238).pString, 3, 50);
	}
	
	/// <summary>
	/// Reply to C2M_RequestMate. The mate window and this window are both deactivated before the
	/// main screen loads the mate window. Sally is the selection callback.
	/// </summary>
	public void RequestMateResponse ()
	{
		if (m_RaidBoss == null) {
			return;
		}

		MateSelectControl wnd = MateSelectControl.Create ();
		
		wnd.SetData (m_RaidBoss.point, Sally);
		wnd.gameObject.SetActive(false);
		gameObject.SetActive(false);
		m_MainScreenControll.LoadNextWnd (wnd);
	}
	
	/// <summary>
	/// Repeats the AP check from Enter, because AP can change while the player chooses mates. The
	/// chosen team is saved under the PlayerPrefs key "Leader" before the battle packet is posted.
	/// </summary>
	protected void Sally ( int team, string invite, _POINTDATA_ pointdata )
	{
		MainScreenControll.g_Lock = false;
		
		if (m_RaidBoss == null) {
			return;
		}
		DB_RAID_BOSS_DATA data;
		if (GData.PlayerParams.m_RaidBosses.TryGetValue(GData.PlayerParams.m_pInviteId, out data)) {
			if (m_EnterOption == 0 && data.GetAP(GData.ServerTime) < 1) {
				CommonAskWnd.CreateCommonAskWnd(string.Empty, GameData._GAMEDATA_<uint, _STRINGDATA_>.GetData(239).pString, null, null);
				return;
			}
			
			if (m_EnterOption == 1 && data.GetAP(GData.ServerTime) < 3) {
				CommonAskWnd.CreateCommonAskWnd(string.Empty, GameData._GAMEDATA_<uint, _STRINGDATA_>.GetData(239).pString, null, null);
				return;
			}
		}
		
		PlayerPrefs.SetInt("Leader", team);

		C2M_CreateRaidBossBattle packet = new C2M_CreateRaidBossBattle ();
		packet.nTeam = team;
		packet.pInvite = invite;
		packet.uPoint = pointdata.id;
		packet.uActivityID = 0;
		packet.owner = m_RaidBoss.owner;
		packet.option = m_EnterOption;
		NetworkTask.PostPacket (packet);
	}

	/// <summary>
	/// Leaves this window for the inviting list.
	/// </summary>
	private void Inviting() {
		RaidBossInvitingControll wnd = RaidBossInvitingControll.Create();
		Leave(wnd);
	}

	/// <summary>
	/// The invited list opens only when the server replies, in M2C_RequestRaidBossInvited.
	/// </summary>
	private void Invited() {
		C2M_RequestRaidBossInvited request = new C2M_RequestRaidBossInvited();
		NetworkTask.PostPacket(request);
	}

	public void M2C_RequestRaidBossInvited (M2C_RequestRaidBossInvited protocol)
	{
		RaidBossInvitedControll wnd = RaidBossInvitedControll.Create();
		Leave(wnd);
	}

	#endregion
	#endregion

	#region Function
	/// <summary>
	/// Counts down to the expiry every frame. Hours do not wrap at 24, so a gap of 1 day, 2 hours,
	/// 3 minutes and 4 seconds shows as 26:03:04.
	/// </summary>
	void Update ()
	{
        if (m_ExpireTime.Ticks > GData.ServerTime.Ticks) {
			TimeSpan span = m_ExpireTime - GData.ServerTime;
			m_ExpireText.text = GameData._GAMEDATA_<uint, _STRINGDATA_>.GetData(812).pString + String.Format("{0:00}:{1:00}:{2:00}", (int) span.TotalHours, (int)span.TotalMinutes % 60, (int)span.TotalSeconds % 60);
			m_ExpireText.gameObject.SetActive(true);
		}
		else {
			m_ExpireText.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Culls and fades photos only in ALL mode, while the list is visible and input is not locked.
	/// </summary>
	void LateUpdate ()
	{
		if ( m_Photos.gameObject.activeInHierarchy && m_Photos.m_ListPanel.CheckVisibility && !MainScreenControll.g_Lock && 
		    m_DetailType == DetailType.ALL)
		{
			RefreshData ();
		}
	}

	/// <summary>
	/// Converts the panel's clip rectangle into grid-local space and widens it by half of
	/// m_PhotoDis. For example, clip center x 0, width 960, grid x -100 and m_PhotoDis 800 give a
	/// left bound of -780 and a right bound of 980.
	/// </summary>
	private void RefreshData ()
	{
		float leftClipBound = m_Photos.m_ListPanel.clipRange.x - m_Photos.m_ListPanel.clipRange.z / 2 - m_Photos.m_Grid.transform.localPosition.x - m_PhotoDis / 2;
		float rightClipBount = m_Photos.m_ListPanel.clipRange.x + m_Photos.m_ListPanel.clipRange.z / 2 - m_Photos.m_Grid.transform.localPosition.x + m_PhotoDis / 2;
		float topClipBount = m_Photos.m_ListPanel.clipRange.y - m_Photos.m_ListPanel.clipRange.w / 2 - m_Photos.m_Grid.transform.localPosition.y - m_PhotoDis / 2;
		float bottomClipBount = m_Photos.m_ListPanel.clipRange.y + m_Photos.m_ListPanel.clipRange.w / 2 - m_Photos.m_Grid.transform.localPosition.y + m_PhotoDis / 2;
		
		foreach (PhotoSet link in m_Photos.m_Grid.GetComponentsInChildren<PhotoSet>(true)) 
		{
			// Photos outside the bounds are disabled, so Refresh and the fade only run for photos
			// near the visible area.
			link.enabled = ((link.Center.x >= leftClipBound) &&
			                (link.Center.x <= rightClipBount) &&
			                (link.Center.y >= topClipBount) &&
			                (link.Center.y <= bottomClipBount));
			
			if (link.enabled){
				link.Refresh();
				link.transform.localPosition = link.Center;
				
				// d is the photo's x plus the panel's x. For d below m_PhotoDis, alpha is (1 - |d|
				// / m_PhotoDis) to the power 0.25, so d 400 with a distance of 800 gives about
				// 0.84.
				if ( link.Center.x + m_Photos.m_ListPanel.transform.localPosition.x < m_PhotoDis )
				{
					link.m_Photo.alpha = Mathf.Pow (1 - Mathf.Abs (link.Center.x + m_Photos.m_ListPanel.transform.localPosition.x) / m_PhotoDis, 0.25f);
					link.m_Shadow.alpha = Mathf.Pow (1 - Mathf.Abs (link.Center.x + m_Photos.m_ListPanel.transform.localPosition.x) / m_PhotoDis, 0.25f);
				}
				else
				{
					link.m_Photo.alpha = 0.0f;
					link.m_Shadow.alpha = 0.0f;
				}
			}
		}
		m_Photos.m_ListPanel.Refresh();
	}
	
	/// <summary>
	/// Marquee for text longer than Length, as measured by GetTextLength. It waits 3 seconds,
	/// scrolls left until the overflow is shown, holds 3 seconds, jumps to ResetPos, glides back to
	/// StartPos over 1 second, then repeats. If the object is deactivated, every wait ends and the
	/// label goes back to StartPos.
	/// </summary>
	IEnumerator TextRunEffect ( UILabel Text, Vector3 StartPos, int Length, Vector3 ResetPos )
	{
		while ( gameObject.activeSelf && GData.PlayerParams.GetTextLength(Text.text) > Length )
		{
			float StartTime = Time.time;
			while (Time.time - StartTime < 3.0f && gameObject.activeSelf )
			{
				yield return null;
			}
			
			int StringLength = GData.PlayerParams.GetTextLength(Text.text);
			
			// The scroll distance is half the overflow times the label's x scale. A length of 50
			// with a limit of 40 and a scale of 20 gives 100, which takes 200 frames at a speed of
			// 0.5.
			float AddDistance = (StringLength - Length) * Text.transform.localScale.x / 2.0f;
			float StartDistance = m_MarqueeSpeed;
			
			while ( StartDistance < AddDistance && gameObject.activeSelf )
			{
				Text.transform.localPosition = StartPos - new Vector3 (StartDistance, 0, 0);
                StartDistance += m_MarqueeSpeed;

				// Clamps the last step so the label stops exactly at the full scroll distance.
				if (StartDistance > AddDistance)
				{
					StartDistance = AddDistance;
				}
				yield return null;
			}
			
			Text.transform.localPosition = StartPos - new Vector3 (AddDistance, 0, 0);
			
			StartTime = Time.time;
			
			while (Time.time - StartTime < 3.0f && gameObject.activeSelf )
			{
				yield return null;
			}
			
			Text.transform.localPosition = ResetPos;
			
			StartTime = Time.time;
			
			while (Time.time - StartTime < 1.0f && gameObject.activeSelf)
			{
				// Moves linearly from ResetPos back to the start over one second of game time.
				Text.transform.localPosition = Vector3.Lerp (ResetPos, StartPos, (Time.time - StartTime) / 1.0f);
				yield return null;
			}

            Text.transform.localPosition = StartPos;
		}

        Text.transform.localPosition = StartPos;
		
		yield break;
	}
	#endregion
}
