/*
 * Lets the player pick up to ten heroes from a paged grid to combine into one target hero
 * (m_Eater), previews the experience gain and resulting stats, and then plays a staged result
 * animation. Open computes the preview with CalAddExp, builds the grid with Load and slides the
 * panels in with OpenEffect; from then on LateUpdate culls and refreshes grid cells against the
 * scroll panel's clip range. Clicks edit m_SelectHeros and recompute the preview, while Update
 * blinks the stat labels between current and predicted values. CombineTip opens a confirm window
 * whose callback, Combine, starts ExpRunEffect: a stage machine on m_Step that Jump advances, with
 * ExpRun animating the bar alongside. MainScreenControll.g_Lock is set while windows or animations
 * run and is cleared when they finish.
 */
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeroCombineControl : BaseWnd
{
	private static string m_Path = "THSGUIEx/HeroWnd/HeroCombine";
	public UIPanel m_Data;
	public GameObject m_HeroList;
	public GameObject m_EnterObj;
	public GameObject m_Enter;
	public GameObject m_EnterBG;
	public GameObject m_EffectRight;
	public GameObject m_EffectLeft;
	public Transform m_Grid;
	public UILabel m_HeroNumber;
	public UILabel m_OrderType;
	public UISprite m_EnterSprite;
	public UILabel m_EnterLabel;
	public BoxCollider m_EnterBoxCollider;
	public UIPanel m_Panel;
	public UISprite m_NowExp;
	public UISprite m_AfterExp;
	public UIPanel m_BGPanel;
	private Vector3 m_MenuStartPos;
	private Vector3 m_EnterStartPos;
	private Vector3 m_NowExpStartScale;
	private Vector3 m_AfterExpStartScale;
	private Vector3 m_EffectRightStartPos;
	private Vector3 m_EffectLeftStartPos;
	public HeroSet m_HeroPhoto;
	public UILabel m_LV;
	public UILabel m_HP;
	public UILabel m_ATK;
	public UILabel m_DEF;
	public UILabel m_Resume;
	public UILabel m_SP;
	public UILabel m_NeedMoney;
	public UILabel m_NextExpLabel;
	public UILabel m_SelectNumber;
	public GameObject m_Mark;
	public BoxCollider m_Jump;
	public UISprite m_Success;
	public UISprite m_Exceed;
	public UISprite m_SkillUp;
	private ParticleSystem m_Par;
	/// <summary>
	/// Hero that receives the experience, set through SetData before Open, or replaced by Combine
	/// with the updated hero after the combine. Nearly every preview value is derived from it.
	/// </summary>
	[HideInInspector]
	public DB_HERO_DATA m_Eater;
	/// <summary>
	/// Cells that hold a hero, keyed by their index in the player's hero list so HeroUpdate can
	/// address them as m_Heros[i]; selection numbers and marks are only applied here. m_AllBlocks
	/// also holds the empty and locked cells and is what RefreshData culls.
	/// </summary>
	private SortedList<int, HeroSet> m_Heros = new SortedList<int, HeroSet>();
	private List<HeroSet> m_AllBlocks = new List<HeroSet>();
	/// <summary>
	/// Selected heroes in click order, so a hero's position plus one is the number shown on its
	/// cell. HeroSetFilter and HeroClick cap it at 10.
	/// </summary>
	public List<DB_HERO_DATA> m_SelectHeros = new List<DB_HERO_DATA>();
	/// <summary>
	/// Snapshot of m_Eater taken in CombineTip before the combine; ExpRunEffect compares it with
	/// the updated hero to measure the real exp gain and to detect exceed and skill changes.
	/// </summary>
	public DB_HERO_DATA m_OldHero = new DB_HERO_DATA();
	/// <summary>
	/// When true, the next RefreshData refreshes every visible cell instead of only the ones that
	/// just scrolled into view; it is cleared after one pass.
	/// </summary>
	private bool m_ForceRefresh;
	/// <summary>
	/// Preview values from CalAddExp: m_GetExp is the total exp the selection would give, and
	/// m_NextExp is the exp still missing to the next level. Update only blinks while both describe
	/// a gain that reaches a level up.
	/// </summary>
	private long m_GetExp;
	private long m_NextExp;
	/// <summary>
	/// Stage of the result animation: 0 when idle, 1 to 8 while ExpRunEffect runs. Jump increments
	/// it and ExpRunEffect waits on it, so a tap ends the current stage.
	/// </summary>
	public int m_Step;
	/// <summary>
	/// Set when the selection contains copies of the target hero while its exceed is below the
	/// maximum; m_ExceedLevel is then the level limit the preview shows.
	/// </summary>
	private bool m_IsExceed;
	private int m_ExceedLevel;
	/// <summary>
	/// Predicted level and attributes after the combine, filled by CalAddExp only when the gain
	/// reaches the next level, and shown by Update on the odd half of the blink.
	/// </summary>
	private _ATTRIBDATA_ m_AfterAttr;
	private byte m_UpLevel;
	/// <summary>
	/// Captures the full-size scale of both exp bars, so every later fill is set as a fraction of
	/// these scales instead of compounding on an already shrunk bar.
	/// </summary>
	private void Awake()
	{
		this.m_NowExpStartScale = this.m_NowExp.transform.localScale;
		this.m_AfterExpStartScale = this.m_AfterExp.transform.localScale;
	}
	/// <summary>
	/// Blinks the stat labels while the previewed gain reaches a level up, alternating between the
	/// hero's current values and the predicted ones. It does nothing without a gain, when no level
	/// remains to gain and no exceed is pending, or while the global lock is held.
	/// </summary>
	private void Update()
	{
		if (this.m_GetExp <= 0L)
		{
			return;
		}
		if (!this.m_IsExceed && this.m_NextExp <= 0L)
		{
			return;
		}
		if (MainScreenControll.g_Lock)
		{
			return;
		}
		// The sine runs over 2 seconds of real time: for 0.5 s of elapsed time, sin(0.5π) = 1, so
		// the current values are shown; for 1.5 s, sin(1.5π) = -1, so the predicted values are
		// shown. The absolute value becomes the alpha, so the text fades out at each switch.
		float num = Mathf.Sin((Time.realtimeSinceStartup - GData.PlayerParams.m_GlobalTime) % 2f / 1f * 3.14159274f);
		Color color = new Color(1f, 1f, 1f, Mathf.Abs(num));
		// m_AfterAttr is only filled when CalAddExp sees m_GetExp reach m_NextExp, so this check
		// keeps the predicted branch from reading stale or missing attributes.
		if (this.m_GetExp >= this.m_NextExp && this.m_AfterAttr != null)
		{
			this.m_LV.color = color;
			this.m_HP.color = color;
			this.m_ATK.color = color;
			this.m_DEF.color = color;
			this.m_Resume.color = color;
			this.m_SP.color = color;
			this.m_NextExpLabel.color = color;
			if (num > 0f)
			{
				this.m_LV.text = (this.m_Eater.level >= this.m_Eater.GetLevelLimit()) ? "MAX" : string.Format("{0}/{1}", this.m_Eater.level.ToString(), this.m_Eater.GetLevelLimit());
				this.m_HP.text = this.m_Eater.Attr.nMaxHP.ToString();
				this.m_ATK.text = this.m_Eater.Attr.nATK.ToString();
				this.m_DEF.text = this.m_Eater.Attr.nDEF.ToString();
				this.m_Resume.text = this.m_Eater.Attr.nResume.ToString();
				this.m_SP.text = this.m_Eater.MaxSP().ToString();
				this.m_NextExpLabel.text = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(131u).pString, (this.m_Eater.level >= this.m_Eater.GetLevelLimit()) ? 0L : this.m_NextExp);
				return;
			}
			// With copies of the target selected, the shown limit is the raised exceed level
			// instead of the current level limit. MAX still compares the predicted level with the
			// current limit.
			this.m_LV.text = ((this.m_UpLevel >= this.m_Eater.GetLevelLimit()) ? "MAX" : string.Format("{0}/{1}", this.m_UpLevel.ToString(), this.m_IsExceed ? ((long)this.m_ExceedLevel) : ((long)this.m_Eater.GetLevelLimit())));
			this.m_HP.text = this.m_AfterAttr.nMaxHP.ToString();
			this.m_ATK.text = this.m_AfterAttr.nATK.ToString();
			this.m_DEF.text = this.m_AfterAttr.nDEF.ToString();
			this.m_Resume.text = this.m_AfterAttr.nResume.ToString();
			this.m_SP.text = this.m_Eater.MaxSP(this.m_UpLevel).ToString();
			// Exp still missing after the gain, clamped to 0 when the gain covers the next level
			// or the hero is already at its limit.
			this.m_NextExpLabel.text = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(131u).pString, (this.m_NextExp - this.m_GetExp > 0L && this.m_Eater.level < this.m_Eater.GetLevelLimit()) ? (this.m_NextExp - this.m_GetExp) : 0L);
		}
	}
	/// <summary>
	/// Grid culling runs after the frame's scrolling has moved the panel, and only while the panel
	/// is visible and no window or animation holds the lock.
	/// </summary>
	private void LateUpdate()
	{
		if (!this.m_Panel.CheckVisibility || MainScreenControll.g_Lock)
		{
			return;
		}
		this.RefreshData();
	}
	/// <summary>
	/// Enables only the cells whose stored Center lies inside the panel's clip rectangle, in
	/// grid-local space, widened by 55 horizontally and 67 vertically so that cells at the edges
	/// stay drawn. Example: clip x = 0, width z = 600 and grid x = -100 give minX = 0 - 300 + 100 -
	/// 55 = -255 and maxX = 455.
	/// </summary>
	private void RefreshData()
	{
		float minX = this.m_Panel.clipRange.x - this.m_Panel.clipRange.z / 2f - this.m_Grid.transform.localPosition.x - 55f;
		float maxX = this.m_Panel.clipRange.x + this.m_Panel.clipRange.z / 2f - this.m_Grid.transform.localPosition.x + 55f;
		float minY = this.m_Panel.clipRange.y - this.m_Panel.clipRange.w / 2f - this.m_Grid.transform.localPosition.y - 67f;
		float maxY = this.m_Panel.clipRange.y + this.m_Panel.clipRange.w / 2f - this.m_Grid.transform.localPosition.y + 67f;
		foreach (HeroSet current in this.m_AllBlocks)
		{
			bool enabled = current.enabled;
			current.enabled = (current.Center.x >= minX && current.Center.x <= maxX && current.Center.y >= minY && current.Center.y <= maxY);
			// Only cells that were disabled last pass and are now visible are rebuilt, unless a
			// force refresh is pending; cells that stay visible keep their state, which keeps
			// scrolling cheap.
			if (!enabled || this.m_ForceRefresh)
			{
				if (current.enabled)
				{
					current.Refresh();
					// Position is taken again from Center because cloned cells are only given a
					// Center, not a position, when Load creates them.
					current.transform.localPosition = current.Center;
					current.SetSelect();
				}
			}
		}
		if (this.m_ForceRefresh)
		{
			this.m_ForceRefresh = false;
		}
		this.m_Panel.Refresh();
	}
	/// <summary>
	/// Must be called before Open, since Open's CalAddExp reads m_Eater at once.
	/// </summary>
	public void SetData(DB_HERO_DATA Eater)
	{
		this.m_Eater = Eater;
	}
	/// <summary>
	/// Instantiates the window prefab and records the new object as its own m_Instance, so Resume
	/// can reuse it.
	/// </summary>
	public static HeroCombineControl Create()
	{
		HeroCombineControl component = (UnityEngine.Object.Instantiate(Resources.Load(HeroCombineControl.m_Path)) as GameObject).GetComponent<HeroCombineControl>();
		component.m_Instance = component.gameObject;
		return component;
	}
	/// <summary>
	/// Recreates the prefab instance if it has been destroyed, then copies the target hero onto the
	/// component of that instance and returns the component, which may not be this object.
	/// </summary>
	public override BaseWnd Resume()
	{
		if (this.m_Instance == null)
		{
			this.m_Instance = (UnityEngine.Object.Instantiate(Resources.Load(HeroCombineControl.m_Path)) as GameObject);
		}
		HeroCombineControl component = this.m_Instance.GetComponent<HeroCombineControl>();
		component.m_Eater = this.m_Eater;
		component.m_Instance = this.m_Instance;
		return component;
	}
	/// <summary>
	/// Records each animated element's rest position, then moves the elements to where the open
	/// animation starts: the hero list 750 to the right, the side effects pulled 230 toward the
	/// center, the background clip narrowed to 250 wide and the data panel collapsed to 0.1 high.
	/// </summary>
	protected override void Init()
	{
		this.m_MenuStartPos = this.m_HeroList.transform.localPosition;
		this.m_EnterStartPos = this.m_EnterObj.transform.localPosition;
		this.m_EffectRightStartPos = this.m_EffectRight.transform.localPosition;
		this.m_EffectLeftStartPos = this.m_EffectLeft.transform.localPosition;
		this.m_HeroList.transform.localPosition += new Vector3(750f, 0f, 0f);
		this.m_EffectRight.transform.localPosition += new Vector3(-230f, 0f, 0f);
		this.m_EffectLeft.transform.localPosition += new Vector3(230f, 0f, 0f);
		this.m_BGPanel.clipRange = new Vector4(this.m_BGPanel.clipRange.x, this.m_BGPanel.clipRange.y, 250f, this.m_BGPanel.clipRange.w);
		this.m_Data.clipRange = new Vector4(this.m_Data.clipRange.x, this.m_Data.clipRange.y, this.m_Data.clipRange.z, 0.1f);
		this.m_Mark.SetActive(false);
		this.m_Jump.enabled = false;
		this.m_Success.gameObject.SetActive(false);
		this.m_SkillUp.gameObject.SetActive(false);
		this.m_Exceed.gameObject.SetActive(false);
	}
	/// <summary>
	/// The preview is computed before Init and Load, and OpenEffect runs last; OpenEffect clears
	/// the global lock when it finishes.
	/// </summary>
	public override void Open()
	{
		this.m_OrderType.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(GData.PlayerParams.GetHeroOrderType()).pString;
		this.CalAddExp();
		this.Init();
		this.Load();
		base.StartCoroutine(this.OpenEffect());
	}
	/// <summary>
	/// Looks for a HeroListControl anywhere on the window stack. If one is found, the main screen
	/// takes over deleting this window and showing the next one, and only the closing animation
	/// runs here; otherwise LeaveEffect loads the next window and destroys this one itself.
	/// </summary>
	public override void Leave(BaseWnd Next)
	{
		bool fromHeroList = false;
		foreach (BaseWnd current in this.m_MainScreenControll.m_WndStack)
		{
			if (current is HeroListControl)
			{
				fromHeroList = true;
				break;
			}
			fromHeroList = false;
		}
		if (fromHeroList)
		{
			this.m_MainScreenControll.m_DelWnd = base.gameObject;
			this.m_MainScreenControll.AddMarkEffect(Next);
			base.StartCoroutine(this.LeaveEffectAndMark(Next));
			return;
		}
		base.StartCoroutine(this.LeaveEffect(Next));
	}
	/// <summary>
	/// Rebuilds the grid only when the number of heroes has changed. Otherwise it refreshes only
	/// the enabled cells, since hidden cells are refreshed by RefreshData when they scroll back
	/// into view. The preview is always recomputed.
	/// </summary>
	public override void Refresh()
	{
		List<DB_HERO_DATA> heroList = GData.PlayerParams.GetHeroList();
		this.m_OrderType.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(GData.PlayerParams.GetHeroOrderType()).pString;
		if (this.m_Heros.Count != heroList.Count)
		{
			this.Load();
		}
		else
		{
			foreach (HeroSet current in this.m_Heros.Values)
			{
				if (current.enabled)
				{
					current.Refresh();
				}
			}
		}
		this.CalAddExp();
	}
	/// <summary>
	/// Rebuilds the whole grid: one cell per hero, then empty cells up to the hero limit, laid out
	/// in pages of 35 cells (5 columns by 7 rows).
	/// </summary>
	public void Load()
	{
		this.m_Heros.Clear();
		this.m_AllBlocks.Clear();
		for (int i = 0; i < this.m_Grid.childCount; i++)
		{
			UnityEngine.Object.Destroy(this.m_Grid.GetChild(i).gameObject);
		}
		// Destroy only takes effect at the end of the frame, so the children are detached at once
		// to leave the grid empty for the cells built below.
		this.m_Grid.DetachChildren();
		List<DB_HERO_DATA> heroList = GData.PlayerParams.GetHeroList();
		// The grid holds at least m_nHeroLimit cells, and more if the player owns more heroes than
		// the limit.
		int cellCount = (heroList.Count <= GData.PlayerParams.m_nHeroLimit) ? GData.PlayerParams.m_nHeroLimit : heroList.Count;
		this.m_HeroNumber.text = string.Format("{0}/{1}", heroList.Count, GData.PlayerParams.m_nHeroLimit);
		Object heroPrefab = Resources.Load("THSGUIEx/HeroWnd/Hero");
		Object nullPrefab = Resources.Load("THSGUIEx/HeroWnd/NullHero");
		Object notExpandPrefab = Resources.Load("THSGUIEx/HeroWnd/NotExpand");
		// j is the cell's slot within a page and k is the page, so the index is k * 35 + j. For
		// one slot, each page after the first clones the cell built for the previous page instead
		// of instantiating the prefab again.
		for (int j = 0; j < 35; j++)
		{
			HeroSet heroSet = null;
			HeroSet nullSet = null;
			HeroSet notExpandSet = null;
			for (int k = 0; k * 35 + j < cellCount; k++)
			{
				// Columns are 128 apart, rows 141 apart and pages 987 apart, all downward.
				// Example: index 42 gives k = 1 and j = 7, so column 2 and row 1, at (256, -987 -
				// 141) = (256, -1128).
				Vector3 vector = new Vector3((float)(j % 5 * 128), (float)k * -987f + (float)(j / 5) * -141f, 0f);
				int index = k * 35 + j;
				if (index < heroList.Count)
				{
					// The first and the last cell are always instantiated fresh from the prefab
					// and are never used as the source of a clone.
					if (index == 0 || index == cellCount - 1)
					{
						HeroSet component = (UnityEngine.Object.Instantiate(heroPrefab) as GameObject).GetComponent<HeroSet>();
						component.transform.parent = this.m_Grid;
						component.transform.localPosition = vector;
						component.Center = vector;
						component.m_ClickFunc = new HeroSet.Click(this.HeroClick);
						component.m_FilterFunc = new HeroSet.Filter(this.HeroSetFilter);
						component.m_PressFunc = new HeroSet.Press(this.HeroPress);
						component.SetData(heroList[index]);
						// Each hero cell gets the click, filter and press callbacks, and is added
						// to both m_Heros (by index) and m_AllBlocks.
						this.m_Heros.Add(index, component);
						this.m_AllBlocks.Add(component);
					}
					else if (heroSet == null)
					{
						heroSet = (UnityEngine.Object.Instantiate(heroPrefab) as GameObject).GetComponent<HeroSet>();
						heroSet.transform.parent = this.m_Grid;
						heroSet.transform.localPosition = vector;
						heroSet.Center = vector;
						heroSet.m_ClickFunc = new HeroSet.Click(this.HeroClick);
						heroSet.m_FilterFunc = new HeroSet.Filter(this.HeroSetFilter);
						heroSet.m_PressFunc = new HeroSet.Press(this.HeroPress);
						heroSet.SetData(heroList[index]);
						this.m_Heros.Add(index, heroSet);
						this.m_AllBlocks.Add(heroSet);
					}
					else
					{
						// The clone gets a new Center, callbacks and data through ResetData; its
						// position is set later by RefreshData when it becomes visible.
						heroSet = heroSet.Clone();
						heroSet.Center = vector;
						heroSet.m_ClickFunc = new HeroSet.Click(this.HeroClick);
						heroSet.m_FilterFunc = new HeroSet.Filter(this.HeroSetFilter);
						heroSet.m_PressFunc = new HeroSet.Press(this.HeroPress);
						heroSet.ResetData(heroList[index]);
						this.m_Heros.Add(index, heroSet);
						this.m_AllBlocks.Add(heroSet);
					}
				}
				else if (index < cellCount)
				{
					if (index == 0 || index == cellCount - 1)
					{
						// Empty cells go only into m_AllBlocks, with no callbacks and no data, so
						// selection logic never sees them.
						HeroSet edgeNullSet = (UnityEngine.Object.Instantiate(nullPrefab) as GameObject).GetComponent<HeroSet>();
						edgeNullSet.transform.parent = this.m_Grid;
						edgeNullSet.transform.localPosition = vector;
						edgeNullSet.Center = vector;
						this.m_AllBlocks.Add(edgeNullSet);
					}
					else if (nullSet == null)
					{
						nullSet = (UnityEngine.Object.Instantiate(nullPrefab) as GameObject).GetComponent<HeroSet>();
						nullSet.transform.parent = this.m_Grid;
						nullSet.transform.localPosition = vector;
						nullSet.Center = vector;
						this.m_AllBlocks.Add(nullSet);
					}
					else
					{
						nullSet = nullSet.Clone();
						nullSet.Center = vector;
						this.m_AllBlocks.Add(nullSet);
					}
				}
				else
				{
					// Indices at or past the limit are not reached, because the loop stops at cellCount,
					// which is at least the limit.
					if (notExpandSet == null)
					{
						notExpandSet = (UnityEngine.Object.Instantiate(notExpandPrefab) as GameObject).GetComponent<HeroSet>();
						notExpandSet.transform.parent = this.m_Grid;
						notExpandSet.transform.localPosition = vector;
						this.m_AllBlocks.Add(notExpandSet);
					}
					else
					{
						notExpandSet = nullSet.Clone();
						this.m_AllBlocks.Add(notExpandSet);
					}
					notExpandSet.Center = vector;
				}
			}
		}
		// Forces every visible cell to be refreshed and positioned now, instead of waiting for the
		// next LateUpdate.
		this.m_ForceRefresh = true;
		this.RefreshData();
	}
	/// <summary>
	/// Returns true when the hero cannot be selected, and writes the reason to the cell's mark
	/// label. The checks are, in order: the target itself, IsOrganize, a non-zero
	/// "&lt;uniqID&gt;_HeroLock" player preference and IsExplore, each with its own string table
	/// entry as the message.
	/// </summary>
	private bool HeroSetFilter(DB_HERO_DATA Hero, HeroSet NowHero)
	{
		if (Hero.uniqID == this.m_Eater.uniqID)
		{
			NowHero.m_MarkMsg.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(140u).pString;
			return true;
		}
		if (Hero.IsOrganize())
		{
			NowHero.m_MarkMsg.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(137u).pString;
			return true;
		}
		if (PlayerPrefs.GetInt(Hero.uniqID + "_HeroLock", 0) != 0)
		{
			NowHero.m_MarkMsg.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(138u).pString;
			return true;
		}
		if (Hero.IsExplore())
		{
			NowHero.m_MarkMsg.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(139u).pString;
			return true;
		}
		// A cell that is already selected is never blocked, so it can still be deselected when 10
		// heroes are chosen; any other cell is blocked once the cap is reached.
		if (NowHero.m_SelectNumber > 0)
		{
			return false;
		}
		NowHero.m_MarkMsg.text = string.Empty;
		return this.m_SelectHeros.Count >= 10;
	}
	/// <summary>
	/// Toggles the clicked hero in the selection, then updates every cell's mark against the cap of
	/// 10 and recomputes the preview and the enter button.
	/// </summary>
	private void HeroClick(DB_HERO_DATA Hero, HeroSet NowHero)
	{
		if (Hero == null)
		{
			return;
		}
		if (NowHero.m_SelectNumber > 0)
		{
			// Deselecting renumbers the later picks so the numbers stay contiguous. Example: with
			// picks 1, 2 and 3, removing 2 turns 3 into 2.
			int selectNumber = NowHero.m_SelectNumber;
			this.m_SelectHeros.Remove(Hero);
			NowHero.SetSelect(false, 0);
			foreach (HeroSet current in this.m_Heros.Values)
			{
				if (current.m_SelectNumber > selectNumber)
				{
					current.SetSelect(true, current.m_SelectNumber - 1);
				}
			}
		}
		else if (this.m_SelectHeros.Count < 10)
		{
			// A new pick is numbered after the existing ones; at the cap the click changes nothing
			// but the marks are still refreshed.
			int num = this.m_SelectHeros.Count + 1;
			this.m_SelectHeros.Add(Hero);
			NowHero.SetSelect(true, num);
		}
		foreach (HeroSet current2 in this.m_Heros.Values)
		{
			current2.SetMark(this.m_SelectHeros.Count, 10);
		}
		this.CalAddExp();
		this.SetEnterSprite();
	}
	/// <summary>
	/// On a long press, opens the hero detail window with combine, equip and lock actions turned
	/// off. It sets the global lock and registers this window as hidden while the detail is shown;
	/// it is ignored during the tutorial or while another window holds the lock.
	/// </summary>
	private void HeroPress(DB_HERO_DATA Hero, HeroSet NowHero)
	{
		if (MainScreenControll.g_Lock || TutorialWnd.g_Instance != null)
		{
			return;
		}
		MainScreenControll.g_Lock = true;
		HeroDetail heroDetail = HeroDetail.Create();
		heroDetail.CanCombine = false;
		heroDetail.CanAutoEquip = false;
		heroDetail.CanLock = false;
		heroDetail.EquipFlag = false;
		heroDetail.SetData(Hero);
		heroDetail.gameObject.SetActive(false);
		this.m_MainScreenControll.m_HiddenWnd = base.gameObject;
		this.m_MainScreenControll.AddMarkEffect(heroDetail);
	}
	/// <summary>
	/// Shows the target hero's current stats at full opacity, which undoes any fade that Update's
	/// blink left behind.
	/// </summary>
	private void SetNowData()
	{
		this.m_LV.color = new Color(1f, 1f, 1f, 1f);
		this.m_HP.color = new Color(1f, 1f, 1f, 1f);
		this.m_ATK.color = new Color(1f, 1f, 1f, 1f);
		this.m_DEF.color = new Color(1f, 1f, 1f, 1f);
		this.m_Resume.color = new Color(1f, 1f, 1f, 1f);
		this.m_SP.color = new Color(1f, 1f, 1f, 1f);
		this.m_NextExpLabel.color = new Color(1f, 1f, 1f, 1f);
		this.m_HeroPhoto.SetData(this.m_Eater);
		this.m_LV.text = (this.m_Eater.level >= this.m_Eater.GetLevelLimit()) ? "MAX" : string.Format("{0}/{1}", this.m_Eater.level.ToString(), this.m_Eater.GetLevelLimit());
		this.m_HP.text = this.m_Eater.Attr.nMaxHP.ToString();
		this.m_ATK.text = this.m_Eater.Attr.nATK.ToString();
		this.m_DEF.text = this.m_Eater.Attr.nDEF.ToString();
		this.m_Resume.text = this.m_Eater.Attr.nResume.ToString();
		this.m_SP.text = this.m_Eater.MaxSP().ToString();
	}
	/// <summary>
	/// Recomputes the whole preview from m_SelectHeros: total exp, remaining exp to the next level,
	/// exceed level, the two bar fills, the selection count, the cost and, when a level up is
	/// reached, the predicted level and attributes.
	/// </summary>
	private void CalAddExp()
	{
		this.SetNowData();
		this.m_GetExp = 0L;
		this.m_NextExp = 0L;
		this.m_IsExceed = false;
		this.m_ExceedLevel = 0;
		int copies = 0;
		// The exceed maximum is the first parameter of price table entry 101.
		uint maxExceed = (uint)TELRELIN.GameData._GAMEDATA_<uint, _PRICEDATA_>.GetData(101u).nParam[0];
		using (List<DB_HERO_DATA>.Enumerator enumerator = this.m_SelectHeros.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				DB_HERO_DATA current = enumerator.Current;
				this.m_GetExp += current.GetCombineExp(this.m_Eater.HeroData.Element);
				// Only selected heroes with the same heroID as the target count as copies, and
				// only while the target's exceed is below the maximum.
				if (this.m_Eater.exceed < maxExceed && current.heroID == this.m_Eater.heroID)
				{
					copies++;
				}
			}
		}
		if (copies > 0)
		{
			this.m_IsExceed = true;
			// Below the maximum, each copy raises the limit by 5; otherwise the limit is (Rank +
			// 1) * 10 + max * 5. Example: limit 40, exceed 0, 2 copies and a maximum of 5 give 0 +
			// 2 < 5, so 40 + 10 = 50; with rank 3 and the maximum reached, 4 * 10 + 25 = 65.
			this.m_ExceedLevel = (int)(((ulong)this.m_Eater.exceed + (ulong)((long)copies) < (ulong)maxExceed) ? ((ulong)((long)this.m_Eater.GetLevelLimit()) + (ulong)((long)copies) * 5uL) : ((ulong)(this.m_Eater.HeroData.Rank + 1) * 10uL + (ulong)maxExceed * 5uL));
		}
		// Exp table values are multiplied by the hero's rank, giving the cumulative exp at the
		// start of the current level and at the start of the next one.
		long exp = _EXPDATA_.g_HeroExp.GetExp(this.m_Eater.level) * this.m_Eater.HeroData.Rank;
		long exp2 = _EXPDATA_.g_HeroExp.GetExp((byte)(this.m_Eater.level + 1)) * this.m_Eater.HeroData.Rank;
		this.m_NextExp = exp2 - this.m_Eater.exp;
		long expAfter = this.m_Eater.exp + this.m_GetExp;
		long levelSpan = exp2 - exp;
		long expInLevel = this.m_Eater.exp - exp;
		long expInLevelAfter = expAfter - exp;
		// Bars show progress within the current level. Example: level start 100, next level 200,
		// hero exp 150 and a gain of 80 give now = 0.5 and after = (230 - 100) / 100 = 1.3,
		// clamped to 1. A level span of 0 gives 0 instead of dividing by zero.
		float nowFill = (levelSpan == 0L) ? 0f : ((float)expInLevel / (float)levelSpan);
		float afterFill = (levelSpan == 0L) ? 0f : ((float)expInLevelAfter / (float)levelSpan);
		afterFill = ((afterFill > 1f) ? 1f : afterFill);
		// Without any gain the after bar is emptied, so only the current bar shows.
		afterFill = ((this.m_GetExp != 0L) ? afterFill : 0f);
		// At the level limit the current bar is drawn full and the after bar empty, whatever the
		// exp values are.
		if (this.m_Eater.level >= this.m_Eater.GetLevelLimit())
		{
			this.m_NowExp.transform.localScale = this.m_NowExpStartScale;
			this.m_AfterExp.transform.localScale = new Vector3(0f, this.m_AfterExpStartScale.y, this.m_AfterExpStartScale.z);
		}
		else
		{
			this.m_NowExp.transform.localScale = new Vector3(Mathf.Lerp(0f, this.m_NowExpStartScale.x, nowFill), this.m_NowExpStartScale.y, this.m_NowExpStartScale.z);
			this.m_AfterExp.transform.localScale = new Vector3(Mathf.Lerp(0f, this.m_AfterExpStartScale.x, afterFill), this.m_AfterExpStartScale.y, this.m_AfterExpStartScale.z);
		}
		if (this.m_SelectHeros.Count > 0)
		{
			// The count turns red (NGUI color markup) as soon as anything is selected.
			this.m_SelectNumber.text = string.Format("[FF0000]{0}[-]/{1}", this.m_SelectHeros.Count, 10);
		}
		else
		{
			this.m_SelectNumber.text = string.Format("{0}/{1}", this.m_SelectHeros.Count, 10);
		}
		this.m_NextExpLabel.text = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(131u).pString, (this.m_Eater.level >= this.m_Eater.GetLevelLimit()) ? 0L : this.m_NextExp);
		this.m_NeedMoney.text = this.m_Eater.GetNeedMoney(this.m_SelectHeros.Count).ToString();
		// The predicted level is found from the total exp after the gain and capped at the current
		// level limit, not at the raised exceed level.
		if (this.m_GetExp != 0L && this.m_GetExp >= this.m_NextExp)
		{
			this.m_UpLevel = _EXPDATA_.g_HeroExp.FindLevel(this.m_Eater.exp + this.m_GetExp, this.m_Eater.HeroData.Rank);
			if (this.m_UpLevel > this.m_Eater.GetLevelLimit())
			{
				this.m_UpLevel = this.m_Eater.GetLevelLimit();
			}
			this.m_AfterAttr = DB_HERO_DATA.GetAttr(this.m_Eater.HeroData, this.m_UpLevel);
		}
		// While the result animation runs (m_Step above 0), the enter button is left disabled even
		// though ExpRun calls this method.
		if (this.m_Step <= 0)
		{
			this.SetEnterSprite();
		}
	}
	/// <summary>
	/// The enter button is greyed out and its collider is turned off when nothing is selected.
	/// </summary>
	private void SetEnterSprite()
	{
		Color32 color = new Color32(255, 255, 255, 255);
		Color32 color2 = new Color32(56, 56, 56, 245);
		this.m_EnterSprite.color = ((this.m_SelectHeros.Count > 0) ? color : color2);
		this.m_EnterLabel.color = ((this.m_SelectHeros.Count > 0) ? color : color2);
		this.m_EnterBoxCollider.enabled = (this.m_SelectHeros.Count > 0);
	}
	/// <summary>
	/// Snapshots the target into m_OldHero before the confirm window opens, so the result animation
	/// can compare it with the updated hero. Combine is registered as the confirm callback, and the
	/// lock set here is held until ExpRunEffect finishes.
	/// </summary>
	private void CombineTip()
	{
		if (MainScreenControll.g_Lock)
		{
			return;
		}
		MainScreenControll.g_Lock = true;
		this.m_OldHero = this.m_Eater.Clone();
		CombineTipControl combineTipControl = CombineTipControl.Create();
		combineTipControl.SetData(this.m_Eater, this.m_SelectHeros.ToArray());
		combineTipControl.m_CombineEffectFunc = new CombineTipControl.CombineEffect(this.Combine);
		combineTipControl.gameObject.SetActive(false);
		this.m_MainScreenControll.LoadNextWnd(combineTipControl);
	}
	/// <summary>
	/// Receives the updated hero, clears any blink and the after bar, and starts the result
	/// animation.
	/// </summary>
	public void Combine(DB_HERO_DATA Eater)
	{
		this.m_Eater = Eater;
		this.m_LV.color = new Color(1f, 1f, 1f, 1f);
		this.m_HP.color = new Color(1f, 1f, 1f, 1f);
		this.m_ATK.color = new Color(1f, 1f, 1f, 1f);
		this.m_DEF.color = new Color(1f, 1f, 1f, 1f);
		this.m_Resume.color = new Color(1f, 1f, 1f, 1f);
		this.m_SP.color = new Color(1f, 1f, 1f, 1f);
		this.m_AfterExp.transform.localScale = new Vector3(0f, this.m_AfterExpStartScale.y, this.m_AfterExpStartScale.z);
		base.StartCoroutine(this.ExpRunEffect());
	}
	/// <summary>
	/// Opens the sort window for heroes; HeroUpdate is called back to re-fill the grid in the new
	/// order.
	/// </summary>
	private void OrderOpen()
	{
		if (MainScreenControll.g_Lock)
		{
			return;
		}
		MainScreenControll.g_Lock = true;
		Order order = Order.Create();
		order.m_OrderTarget = Order.OrderTarget.HERO;
		order.m_UpdateFunc = new Order.Update(this.HeroUpdate);
		order.gameObject.SetActive(false);
		this.m_MainScreenControll.LoadNextWnd(order);
	}
	/// <summary>
	/// When the hero count is unchanged, re-assigns each cell its hero from the sorted list by
	/// index and restores its selection number by finding that hero in m_SelectHeros with
	/// object.Equals. Enabled cells get SetData and hidden cells ResetData. In every case a forced
	/// refresh follows.
	/// </summary>
	private void HeroUpdate()
	{
		List<DB_HERO_DATA> heroList = GData.PlayerParams.GetHeroList();
		if (this.m_Heros.Count == heroList.Count)
		{
			for (int i = 0; i < heroList.Count; i++)
			{
				int num = this.m_SelectHeros.FindIndex((DB_HERO_DATA x) => object.Equals(x, heroList[i]));
				if (num >= 0)
				{
					this.m_Heros[i].SetSelect(true, num + 1);
				}
				else
				{
					this.m_Heros[i].SetSelect(false, 0);
				}
				if (this.m_Heros[i].enabled)
				{
					this.m_Heros[i].SetData(heroList[i]);
				}
				else
				{
					this.m_Heros[i].ResetData(heroList[i]);
				}
			}
		}
		this.m_ForceRefresh = true;
		this.RefreshData();
		this.m_OrderType.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(GData.PlayerParams.GetHeroOrderType()).pString;
	}
	/// <summary>
	/// Opens the auto-equip tip window under the global lock.
	/// </summary>
	private void AutoEquip()
	{
		if (MainScreenControll.g_Lock)
		{
			return;
		}
		MainScreenControll.g_Lock = true;
		AutoEquipTipControl autoEquipTipControl = AutoEquipTipControl.Create();
		autoEquipTipControl.gameObject.SetActive(false);
		this.m_MainScreenControll.LoadNextWnd(autoEquipTipControl);
	}
	/// <summary>
	/// Bound to the skip collider: each tap moves the result animation one stage on, never past 8,
	/// and disables the collider until ExpRunEffect enables it again for the next stage.
	/// </summary>
	private void Jump()
	{
		if (this.m_Step < 8)
		{
			this.m_Step++;
		}
		this.m_Jump.enabled = false;
	}
	/// <summary>
	/// Opening animation in two phases of m_MoveSpeed seconds each. First the data panel grows from
	/// 0.1 to 205 high while the hero list slides in from 750 to the right. Then the background
	/// turns once, its clip widens from 250 to 700 and the side effects slide out from 215 inward
	/// to their rest positions.
	/// </summary>
	private IEnumerator OpenEffect()
	{
		float startTime = Time.time;
		while (Time.time - startTime < this.m_MoveSpeed)
		{
			float factor = (Time.time - startTime) / this.m_MoveSpeed;
			this.m_Data.clipRange = new Vector4(this.m_Data.clipRange.x, this.m_Data.clipRange.y, this.m_Data.clipRange.z, Mathf.Lerp(0.1f, 205f, factor));
			this.m_HeroList.transform.localPosition = Vector3.Lerp(this.m_MenuStartPos + new Vector3(750f, 0f, 0f), this.m_MenuStartPos, factor);
			yield return new WaitForEndOfFrame();
		}
		// The loop can stop short of factor 1, so the end values are set explicitly.
		this.m_Data.clipRange = new Vector4(this.m_Data.clipRange.x, this.m_Data.clipRange.y, this.m_Data.clipRange.z, 205f);
		this.m_HeroList.transform.localPosition = this.m_MenuStartPos;
		startTime = Time.time;
		while (Time.time - startTime < this.m_MoveSpeed)
		{
			float factor2 = (Time.time - startTime) / this.m_MoveSpeed;
			this.m_EnterBG.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Lerp(0f, 360f, factor2));
			this.m_BGPanel.clipRange = new Vector4(this.m_BGPanel.clipRange.x, this.m_BGPanel.clipRange.y, Mathf.Lerp(250f, 700f, factor2), this.m_BGPanel.clipRange.w);
			this.m_EffectRight.transform.localPosition = Vector3.Lerp(this.m_EffectRightStartPos + new Vector3(-215f, 0f, 0f), this.m_EffectRightStartPos, factor2);
			this.m_EffectLeft.transform.localPosition = Vector3.Lerp(this.m_EffectLeftStartPos + new Vector3(215f, 0f, 0f), this.m_EffectLeftStartPos, factor2);
			yield return new WaitForEndOfFrame();
		}
		this.m_EnterBG.transform.localRotation = Quaternion.Euler(Vector3.zero);
		this.m_BGPanel.clipRange = new Vector4(this.m_BGPanel.clipRange.x, this.m_BGPanel.clipRange.y, 700f, this.m_BGPanel.clipRange.w);
		this.m_EffectRight.transform.localPosition = this.m_EffectRightStartPos;
		this.m_EffectLeft.transform.localPosition = this.m_EffectLeftStartPos;
		MainScreenControll.g_Lock = false;
	}
	/// <summary>
	/// Reverse of OpenEffect: first the background and side effects close, then the data panel
	/// collapses and the list slides out. After that it loads the next window and destroys this
	/// one.
	/// </summary>
	private IEnumerator LeaveEffect(BaseWnd Next)
	{
		float startTime = Time.time;
		while (Time.time - startTime < this.m_MoveSpeed)
		{
			float factor = (Time.time - startTime) / this.m_MoveSpeed;
			this.m_EnterBG.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Lerp(360f, 0f, factor));
			this.m_BGPanel.clipRange = new Vector4(this.m_BGPanel.clipRange.x, this.m_BGPanel.clipRange.y, Mathf.Lerp(700f, 250f, factor), this.m_BGPanel.clipRange.w);
			this.m_EffectRight.transform.localPosition = Vector3.Lerp(this.m_EffectRightStartPos, this.m_EffectRightStartPos + new Vector3(-215f, 0f, 0f), factor);
			this.m_EffectLeft.transform.localPosition = Vector3.Lerp(this.m_EffectLeftStartPos, this.m_EffectLeftStartPos + new Vector3(215f, 0f, 0f), factor);
			yield return new WaitForEndOfFrame();
		}
		this.m_EnterBG.transform.localRotation = Quaternion.Euler(Vector3.zero);
		this.m_BGPanel.clipRange = new Vector4(this.m_BGPanel.clipRange.x, this.m_BGPanel.clipRange.y, 250f, this.m_BGPanel.clipRange.w);
		this.m_EffectRight.transform.localPosition = this.m_EffectRightStartPos + new Vector3(-215f, 0f, 0f);
		this.m_EffectLeft.transform.localPosition = this.m_EffectLeftStartPos + new Vector3(215f, 0f, 0f);
		startTime = Time.time;
		while (Time.time - startTime < this.m_MoveSpeed)
		{
			float factor2 = (Time.time - startTime) / this.m_MoveSpeed;
			this.m_Data.clipRange = new Vector4(this.m_Data.clipRange.x, this.m_Data.clipRange.y, this.m_Data.clipRange.z, Mathf.Lerp(205f, 0.1f, factor2));
			this.m_HeroList.transform.localPosition = Vector3.Lerp(this.m_MenuStartPos, this.m_MenuStartPos + new Vector3(750f, 0f, 0f), factor2);
			yield return new WaitForEndOfFrame();
		}
		this.m_Data.clipRange = new Vector4(this.m_Data.clipRange.x, this.m_Data.clipRange.y, this.m_Data.clipRange.z, 0.1f);
		this.m_HeroList.transform.localPosition = this.m_MenuStartPos + new Vector3(750f, 0f, 0f);
		this.m_MainScreenControll.LoadNextWnd(Next);
		UnityEngine.Object.Destroy(base.gameObject);
	}
	/// <summary>
	/// Same closing animation as LeaveEffect, but loading the next window and deleting this one are
	/// left to the main screen, which Leave set up through m_DelWnd.
	/// </summary>
	private IEnumerator LeaveEffectAndMark(BaseWnd Next)
	{
		float startTime = Time.time;
		while (Time.time - startTime < this.m_MoveSpeed)
		{
			float factor = (Time.time - startTime) / this.m_MoveSpeed;
			this.m_EnterBG.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Lerp(360f, 0f, factor));
			this.m_BGPanel.clipRange = new Vector4(this.m_BGPanel.clipRange.x, this.m_BGPanel.clipRange.y, Mathf.Lerp(700f, 250f, factor), this.m_BGPanel.clipRange.w);
			this.m_EffectRight.transform.localPosition = Vector3.Lerp(this.m_EffectRightStartPos, this.m_EffectRightStartPos + new Vector3(-215f, 0f, 0f), factor);
			this.m_EffectLeft.transform.localPosition = Vector3.Lerp(this.m_EffectLeftStartPos, this.m_EffectLeftStartPos + new Vector3(215f, 0f, 0f), factor);
			yield return new WaitForEndOfFrame();
		}
		this.m_EnterBG.transform.localRotation = Quaternion.Euler(Vector3.zero);
		this.m_BGPanel.clipRange = new Vector4(this.m_BGPanel.clipRange.x, this.m_BGPanel.clipRange.y, 250f, this.m_BGPanel.clipRange.w);
		this.m_EffectRight.transform.localPosition = this.m_EffectRightStartPos + new Vector3(-215f, 0f, 0f);
		this.m_EffectLeft.transform.localPosition = this.m_EffectLeftStartPos + new Vector3(215f, 0f, 0f);
		startTime = Time.time;
		while (Time.time - startTime < this.m_MoveSpeed)
		{
			float factor2 = (Time.time - startTime) / this.m_MoveSpeed;
			this.m_Data.clipRange = new Vector4(this.m_Data.clipRange.x, this.m_Data.clipRange.y, this.m_Data.clipRange.z, Mathf.Lerp(205f, 0.1f, factor2));
			this.m_HeroList.transform.localPosition = Vector3.Lerp(this.m_MenuStartPos, this.m_MenuStartPos + new Vector3(750f, 0f, 0f), factor2);
			yield return new WaitForEndOfFrame();
		}
		this.m_Data.clipRange = new Vector4(this.m_Data.clipRange.x, this.m_Data.clipRange.y, this.m_Data.clipRange.z, 0.1f);
		this.m_HeroList.transform.localPosition = this.m_MenuStartPos + new Vector3(750f, 0f, 0f);
	}
	/// <summary>
	/// Result animation driven by m_Step. Stage 1 closes the background and plays the impact
	/// particle; stage 2 runs ExpRun and shows the success tier; stages 4 to 5 run only when exceed
	/// changed and stages 6 to 7 only when the skill changed. Stages 3, 5 and 7 wait for a tap, and
	/// the final part reopens the window and rebuilds the grid.
	/// </summary>
	private IEnumerator ExpRunEffect()
	{
		this.m_EnterBoxCollider.enabled = false;
		this.m_Mark.SetActive(true);
		this.m_Jump.enabled = false;
		this.m_Step = 1;
		this.m_LV.color = new Color(1f, 1f, 1f, 1f);
		this.m_HP.color = new Color(1f, 1f, 1f, 1f);
		this.m_ATK.color = new Color(1f, 1f, 1f, 1f);
		this.m_DEF.color = new Color(1f, 1f, 1f, 1f);
		this.m_Resume.color = new Color(1f, 1f, 1f, 1f);
		this.m_SP.color = new Color(1f, 1f, 1f, 1f);
		this.m_NextExpLabel.color = new Color(1f, 1f, 1f, 1f);
		float startTime = Time.time;
		// For 0.1 s the background spins from 720 degrees back to 0 and its clip narrows from 700
		// to 250, while the side effects close in.
		while (Time.time - startTime < 0.1f)
		{
			float factor = (Time.time - startTime) / 0.1f;
			this.m_EnterBG.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Lerp(720f, 0f, factor));
			this.m_BGPanel.clipRange = new Vector4(this.m_BGPanel.clipRange.x, this.m_BGPanel.clipRange.y, Mathf.Lerp(700f, 250f, factor), this.m_BGPanel.clipRange.w);
			this.m_EffectRight.transform.localPosition = Vector3.Lerp(this.m_EffectRightStartPos, this.m_EffectRightStartPos + new Vector3(-215f, 0f, 0f), factor);
			this.m_EffectLeft.transform.localPosition = Vector3.Lerp(this.m_EffectLeftStartPos, this.m_EffectLeftStartPos + new Vector3(215f, 0f, 0f), factor);
			yield return new WaitForEndOfFrame();
		}
		this.m_EnterBG.transform.localRotation = Quaternion.Euler(Vector3.zero);
		this.m_BGPanel.clipRange = new Vector4(this.m_BGPanel.clipRange.x, this.m_BGPanel.clipRange.y, 250f, this.m_BGPanel.clipRange.w);
		this.m_EffectRight.transform.localPosition = this.m_EffectRightStartPos + new Vector3(-215f, 0f, 0f);
		this.m_EffectLeft.transform.localPosition = this.m_EffectLeftStartPos + new Vector3(215f, 0f, 0f);
		GameObject effect = GData.dataLoadManager.LoadObject("Data/par10007/par10007");
		if (effect != null)
		{
			effect = (UnityEngine.Object.Instantiate(effect) as GameObject);
			NGUITools.SetLayer(effect, base.gameObject.layer);
			effect.transform.parent = base.transform;
			effect.transform.position = this.m_EnterBG.transform.position + new Vector3(0f, 0f, -10f);
			effect.AddComponent<ParticleScaler>();
			effect.SetActive(true);
			foreach (ParticleSystem particle in effect.GetComponentsInChildren<ParticleSystem>())
			{
				particle.gameObject.AddComponent<ParticleScaler>();
			}
			this.m_Par = effect.GetComponent<ParticleSystem>();
		}
		// Runs until 0.4 s after the start. |cos(2π·f)| goes 1, 0, 1, 0, 1 over this time, so the
		// side effects shake between their closed offset of 215 and 210.
		while (Time.time - startTime < 0.4f)
		{
			float factor2 = (Time.time - startTime) / 0.4f;
			float wave = Mathf.Abs(Mathf.Cos(factor2 * 3.14159274f * 2f));
			this.m_EffectRight.transform.localPosition = Vector3.Lerp(this.m_EffectRightStartPos + new Vector3(-215f, 0f, 0f), this.m_EffectRightStartPos + new Vector3(-210f, 0f, 0f), wave);
			this.m_EffectLeft.transform.localPosition = Vector3.Lerp(this.m_EffectLeftStartPos + new Vector3(215f, 0f, 0f), this.m_EffectLeftStartPos + new Vector3(210f, 0f, 0f), wave);
			yield return new WaitForEndOfFrame();
		}
		this.m_EffectRight.transform.localPosition = this.m_EffectRightStartPos + new Vector3(-215f, 0f, 0f);
		this.m_EffectLeft.transform.localPosition = this.m_EffectLeftStartPos + new Vector3(215f, 0f, 0f);
		// Stage 1 lasts until the impact particle stops playing; without one, it ends at once.
		while (this.m_Par != null && this.m_Par.isPlaying)
		{
			yield return null;
		}
		this.m_Par = null;
		if (effect != null)
		{
			UnityEngine.Object.Destroy(effect);
		}
		this.m_Step = 2;
		this.m_Jump.enabled = true;
		// Started by name so that StopCoroutine("ExpRun") can stop it when stage 2 is skipped.
		base.StartCoroutine("ExpRun");
		// Ratio of the exp actually gained to the previewed gain picks the success tier. Example:
		// a preview of 1000 and a real gain of 1600 give 1.6, above 1.5, the highest tier.
		float expAdd = this.m_Eater.exp - this.m_OldHero.exp;
		float expUp = expAdd / this.m_GetExp;
		GameObject bonusEffect = null;
		ParticleSystem bonusParticle = null;
		string path = "Data/par10011/par10011";
		float waitTime = 0f;
		if (expUp > 1f && this.m_Step == 2)
		{
			path = ((expUp > 1.5f) ? "Data/par10011/par10011" : "Data/par10010/par10010");
			bonusEffect = GData.dataLoadManager.LoadObject(path);
			if (bonusEffect != null)
			{
				bonusEffect = (UnityEngine.Object.Instantiate(bonusEffect) as GameObject);
				NGUITools.SetLayer(bonusEffect, this.m_Success.gameObject.layer);
				bonusEffect.transform.parent = this.m_Success.transform.parent;
				bonusEffect.transform.position = this.m_Success.transform.position + new Vector3(0f, 0f, -50f);
				bonusEffect.AddComponent<ParticleScaler>();
				bonusEffect.SetActive(true);
				foreach (ParticleSystem particle2 in bonusEffect.GetComponentsInChildren<ParticleSystem>())
				{
					particle2.gameObject.AddComponent<ParticleScaler>();
				}
				bonusParticle = bonusEffect.GetComponent<ParticleSystem>();
			}
			// The bonus particle plays for 0.33 s before the result particle starts, unless it
			// stops earlier or the player skips.
			while (bonusParticle != null && bonusParticle.isPlaying && bonusParticle.time < 0.33f && this.m_Step == 2)
			{
				yield return null;
			}
		}
		List<ParticleSystem> particles = new List<ParticleSystem>();
		if (expUp > 1.5f)
		{
			waitTime = 0.6f;
			path = "Data/par10006/par10006";
			this.m_Success.spriteName = "1125";
		}
		else if (expUp > 1f)
		{
			waitTime = 0.6f;
			path = "Data/par10005/par10005";
			this.m_Success.spriteName = "1124";
		}
		else
		{
			waitTime = 0.6f;
			path = "Data/par10001/par10001";
			this.m_Success.spriteName = "1123";
		}
		// The loop below counts stopped particles from the front of the list up to the first one
		// still playing, so it ends only when every non-looping particle has stopped or the stage
		// is skipped. Looping particles are left out of the list because they never stop.
		int stopped = 0;
		if (this.m_Step == 2)
		{
			effect = GData.dataLoadManager.LoadObject(path);
			if (effect != null)
			{
				effect = (UnityEngine.Object.Instantiate(effect) as GameObject);
				NGUITools.SetLayer(effect, this.m_Success.gameObject.layer);
				effect.transform.parent = this.m_Success.transform.parent;
				effect.transform.position = this.m_Success.transform.position + new Vector3(0f, -21f, -100f);
				effect.AddComponent<ParticleScaler>();
				effect.SetActive(true);
				foreach (ParticleSystem particle3 in effect.GetComponentsInChildren<ParticleSystem>())
				{
					if (particle3.loop)
					{
						continue;
					}
					particles.Add(particle3);
					particle3.gameObject.AddComponent<ParticleScaler>();
				}
				this.m_Par = effect.GetComponent<ParticleSystem>();
			}
			stopped = 0;
			float showTime = Time.time;
			while (stopped < particles.Count && this.m_Step == 2)
			{
				stopped = 0;
				foreach (ParticleSystem current in particles)
				{
					if (current.isPlaying)
					{
						break;
					}
					stopped++;
				}
				// The success sprite appears after waitTime even while the particles are still
				// playing.
				if (Time.time - showTime >= waitTime && !this.m_Success.gameObject.activeSelf)
				{
					this.m_Success.gameObject.SetActive(true);
					this.m_Success.MakePixelPerfect();
				}
				yield return null;
			}
		}
		// Shown again here so that the sprite appears even when stage 2 was skipped before
		// waitTime.
		this.m_Success.gameObject.SetActive(true);
		this.m_Success.MakePixelPerfect();
		GameObject sparkle1 = null;
		// A ratio above 1.5 also passes the check above 1, so the top tier spawns both sparkles.
		// They stay until the end of the animation, while the result and bonus particles are
		// destroyed right away.
		if (expUp > 1.5f)
		{
			sparkle1 = GData.dataLoadManager.LoadObject("Data/par10008/par10008");
			if (sparkle1 != null)
			{
				sparkle1 = (UnityEngine.Object.Instantiate(sparkle1) as GameObject);
				NGUITools.SetLayer(sparkle1, this.m_Success.gameObject.layer);
				sparkle1.transform.parent = this.m_Success.transform.parent;
				sparkle1.transform.localPosition = new Vector3(0f, -100f, -50f);
				sparkle1.AddComponent<ParticleScaler>();
				sparkle1.SetActive(true);
				foreach (ParticleSystem particle4 in sparkle1.GetComponentsInChildren<ParticleSystem>())
				{
					particle4.gameObject.AddComponent<ParticleScaler>();
				}
			}
		}
		GameObject sparkle2 = null;
		if (expUp > 1f)
		{
			sparkle2 = GData.dataLoadManager.LoadObject("Data/par10009/par10009");
			if (sparkle2 != null)
			{
				sparkle2 = (UnityEngine.Object.Instantiate(sparkle2) as GameObject);
				NGUITools.SetLayer(sparkle2, this.m_Success.gameObject.layer);
				sparkle2.transform.parent = this.m_Success.transform.parent;
				sparkle2.transform.localPosition = new Vector3(0f, -100f, -50f);
				sparkle2.AddComponent<ParticleScaler>();
				sparkle2.SetActive(true);
				foreach (ParticleSystem particle5 in sparkle2.GetComponentsInChildren<ParticleSystem>())
				{
					particle5.gameObject.AddComponent<ParticleScaler>();
				}
			}
		}
		this.m_Par = null;
		bonusParticle = null;
		if (effect != null)
		{
			UnityEngine.Object.Destroy(effect);
		}
		if (bonusEffect != null)
		{
			UnityEngine.Object.Destroy(bonusEffect);
		}
		particles.Clear();
		// Stage 2 ends either with a tap or when ExpRun finishes on its own and sets stage 3.
		while (this.m_Step == 2)
		{
			yield return null;
		}
		base.StopCoroutine("ExpRun");
		// The exp run is stopped and the final stats of the updated hero are shown, whatever value
		// the run had reached.
		this.SetNowData();
		this.m_Step = 3;
		this.m_Jump.enabled = true;
		while (this.m_Step == 3)
		{
			yield return null;
		}
		GameObject sparkle3 = null;
		ParticleSystem sparkle3Particle = null;
		// The tap that ends stage 3 leaves m_Step at 4, which is when the exceed particle is
		// spawned.
		if (this.m_OldHero.exceed != this.m_Eater.exceed)
		{
			this.m_Jump.enabled = true;
			if (this.m_Step == 4)
			{
				effect = GData.dataLoadManager.LoadObject("Data/par10003/par10003");
				if (effect != null)
				{
					effect = (UnityEngine.Object.Instantiate(effect) as GameObject);
					NGUITools.SetLayer(effect, this.m_Exceed.gameObject.layer);
					effect.transform.parent = this.m_Exceed.transform.parent;
					effect.transform.localPosition = new Vector3(0f, 0f, -50f);
					effect.AddComponent<ParticleScaler>();
					effect.SetActive(true);
					foreach (ParticleSystem particle6 in effect.GetComponentsInChildren<ParticleSystem>())
					{
						particles.Add(particle6);
						particle6.gameObject.AddComponent<ParticleScaler>();
					}
					this.m_Par = effect.GetComponent<ParticleSystem>();
				}
			}
			stopped = 0;
			while (stopped < particles.Count && this.m_Step == 4)
			{
				stopped = 0;
				foreach (ParticleSystem current2 in particles)
				{
					if (current2.isPlaying)
					{
						break;
					}
					stopped++;
				}
				// The exceed sprite and its sparkle appear once the main particle has played for
				// 0.7 s.
				if (this.m_Par != null && this.m_Par.time >= 0.7f && !this.m_Exceed.gameObject.activeSelf)
				{
					this.m_Exceed.gameObject.SetActive(true);
					sparkle3 = GData.dataLoadManager.LoadObject("Data/par10012/par10012");
					if (sparkle3 != null)
					{
						sparkle3 = (UnityEngine.Object.Instantiate(sparkle3) as GameObject);
						NGUITools.SetLayer(sparkle3, this.m_Exceed.gameObject.layer);
						sparkle3.transform.parent = this.m_Exceed.transform.parent;
						sparkle3.transform.localPosition = new Vector3(0f, 0f, -50f);
						sparkle3.AddComponent<ParticleScaler>();
						sparkle3.SetActive(true);
						foreach (ParticleSystem particle7 in sparkle3.GetComponentsInChildren<ParticleSystem>())
						{
							particle7.gameObject.AddComponent<ParticleScaler>();
						}
						sparkle3Particle = sparkle3.GetComponent<ParticleSystem>();
					}
				}
				yield return null;
			}
			this.m_Exceed.gameObject.SetActive(true);
			while (sparkle3Particle != null && sparkle3Particle.isPlaying && this.m_Step == 4)
			{
				yield return null;
			}
			particles.Clear();
			if (effect != null)
			{
				UnityEngine.Object.Destroy(effect);
			}
			sparkle3Particle = null;
			if (sparkle3 != null)
			{
				UnityEngine.Object.Destroy(sparkle3);
			}
			this.m_Step = 5;
			this.m_Jump.enabled = true;
			while (this.m_Step == 5)
			{
				yield return null;
			}
		}
		else
		{
			// Without an exceed change, the skill stage is entered directly.
			this.m_Step = 6;
		}
		if (this.m_OldHero.skill != this.m_Eater.skill)
		{
			this.m_Jump.enabled = true;
			if (this.m_Step == 6)
			{
				effect = GData.dataLoadManager.LoadObject("Data/par10004/par10004");
				if (effect != null)
				{
					effect = (UnityEngine.Object.Instantiate(effect) as GameObject);
					NGUITools.SetLayer(effect, this.m_SkillUp.gameObject.layer);
					effect.transform.parent = this.m_SkillUp.transform.parent;
					effect.transform.localPosition = new Vector3(0f, 0f, -50f);
					effect.AddComponent<ParticleScaler>();
					effect.SetActive(true);
					foreach (ParticleSystem particle8 in effect.GetComponentsInChildren<ParticleSystem>())
					{
						particles.Add(particle8);
						particle8.gameObject.AddComponent<ParticleScaler>();
					}
					this.m_Par = effect.GetComponent<ParticleSystem>();
				}
			}
			stopped = 0;
			while (stopped < particles.Count && this.m_Step == 6)
			{
				stopped = 0;
				foreach (ParticleSystem current3 in particles)
				{
					if (current3.isPlaying)
					{
						break;
					}
					stopped++;
				}
				if (this.m_Par != null && this.m_Par.time >= 0.7f && !this.m_SkillUp.gameObject.activeSelf)
				{
					this.m_SkillUp.gameObject.SetActive(true);
					sparkle3 = GData.dataLoadManager.LoadObject("Data/par10012/par10012");
					if (sparkle3 != null)
					{
						sparkle3 = (UnityEngine.Object.Instantiate(sparkle3) as GameObject);
						NGUITools.SetLayer(sparkle3, this.m_SkillUp.gameObject.layer);
						sparkle3.transform.parent = this.m_SkillUp.transform.parent;
						sparkle3.transform.localPosition = new Vector3(0f, 0f, -50f);
						sparkle3.AddComponent<ParticleScaler>();
						sparkle3.SetActive(true);
						foreach (ParticleSystem particle9 in sparkle3.GetComponentsInChildren<ParticleSystem>())
						{
							particle9.gameObject.AddComponent<ParticleScaler>();
						}
						sparkle3Particle = sparkle3.GetComponent<ParticleSystem>();
					}
				}
				yield return null;
			}
			this.m_SkillUp.gameObject.SetActive(true);
			while (sparkle3Particle != null && sparkle3Particle.isPlaying && this.m_Step == 6)
			{
				yield return null;
			}
			this.m_Par = null;
			particles.Clear();
			if (effect != null)
			{
				UnityEngine.Object.Destroy(effect);
			}
			sparkle3Particle = null;
			if (sparkle3 != null)
			{
				UnityEngine.Object.Destroy(sparkle3);
			}
			this.m_Step = 7;
			this.m_Jump.enabled = true;
			while (this.m_Step == 7)
			{
				yield return null;
			}
		}
		else
		{
			this.m_Step = 8;
		}
		// This cleanup also covers the branches that left their effect object in place.
		if (effect != null)
		{
			UnityEngine.Object.Destroy(effect);
		}
		this.m_Par = null;
		if (sparkle1 != null)
		{
			UnityEngine.Object.Destroy(sparkle1);
		}
		if (sparkle2 != null)
		{
			UnityEngine.Object.Destroy(sparkle2);
		}
		this.m_Success.gameObject.SetActive(false);
		this.m_SkillUp.gameObject.SetActive(false);
		this.m_Exceed.gameObject.SetActive(false);
		startTime = Time.time;
		// Reopens over 0.5 s: the background spins from 0 to 720 degrees, its clip widens from 250
		// to 720, and the side effects return to rest.
		while (Time.time - startTime < 0.5f)
		{
			float factor3 = (Time.time - startTime) / 0.5f;
			this.m_EnterBG.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Lerp(0f, 720f, factor3));
			this.m_BGPanel.clipRange = new Vector4(this.m_BGPanel.clipRange.x, this.m_BGPanel.clipRange.y, Mathf.Lerp(250f, 720f, factor3), this.m_BGPanel.clipRange.w);
			this.m_EffectRight.transform.localPosition = Vector3.Lerp(this.m_EffectRightStartPos + new Vector3(-215f, 0f, 0f), this.m_EffectRightStartPos, factor3);
			this.m_EffectLeft.transform.localPosition = Vector3.Lerp(this.m_EffectLeftStartPos + new Vector3(215f, 0f, 0f), this.m_EffectLeftStartPos, factor3);
			yield return new WaitForEndOfFrame();
		}
		this.m_EnterBG.transform.localRotation = Quaternion.Euler(Vector3.zero);
		this.m_BGPanel.clipRange = new Vector4(this.m_BGPanel.clipRange.x, this.m_BGPanel.clipRange.y, 720f, this.m_BGPanel.clipRange.w);
		this.m_HeroList.transform.localPosition = this.m_MenuStartPos;
		this.m_EnterObj.transform.localPosition = this.m_EnterStartPos;
		this.m_EffectRight.transform.localPosition = this.m_EffectRightStartPos;
		this.m_EffectLeft.transform.localPosition = this.m_EffectLeftStartPos;
		// The selection is cleared before the preview and grid are rebuilt, so the window starts
		// fresh with the updated hero. The lock and the stage are reset after that, and the
		// confirm window is closed if it is still the current one.
		this.m_SelectHeros.Clear();
		this.CalAddExp();
		this.Load();
		MainScreenControll.g_Lock = false;
		this.m_Step = 0;
		this.m_Mark.SetActive(false);
		if (this.m_MainScreenControll.m_NowWnd is CombineTipControl)
		{
			this.m_MainScreenControll.m_NowWnd.Back();
		}
	}
	/// <summary>
	/// Animates the exp bar and stats from the old exp to the new exp over 5 seconds, computing the
	/// level and attributes for each frame's interpolated exp. When the old level is already at the
	/// limit, the duration is 0 and the loop is skipped.
	/// </summary>
	private IEnumerator ExpRun()
	{
		long startExp = this.m_OldHero.exp;
		byte level = this.m_OldHero.level;
		_EXPDATA_ heroExp = _EXPDATA_.g_HeroExp;
		float duration = (level < this.m_Eater.GetLevelLimit()) ? 5f : 0f;
		float startTime = Time.time;
		while (Time.time - startTime < duration && this.m_Step == 2)
		{
			float t = (Time.time - startTime) / duration;
			long exp = (long)Mathf.Lerp((float)startExp, (float)this.m_Eater.exp, t);
			level = heroExp.FindLevel(exp, this.m_Eater.HeroData.Rank);
			this.m_NowExp.transform.localScale = Vector3.Scale(this.m_NowExpStartScale, new Vector3(heroExp.GetExpRate(level, exp, this.m_Eater.HeroData.Rank), 1f, 1f));
			_ATTRIBDATA_ attr = DB_HERO_DATA.GetAttr(this.m_Eater.HeroData, level);
			if (level >= this.m_Eater.GetLevelLimit())
			{
				// At the limit the label shows "MAX/" followed by the limit, unlike the "MAX"
				// alone used elsewhere.
				this.m_LV.text = "MAX/" + this.m_Eater.GetLevelLimit().ToString();
			}
			else
			{
				this.m_LV.text = level.ToString() + "/" + this.m_Eater.GetLevelLimit().ToString();
			}
			this.m_HP.text = attr.nMaxHP.ToString();
			this.m_ATK.text = attr.nATK.ToString();
			this.m_DEF.text = attr.nDEF.ToString();
			this.m_Resume.text = attr.nResume.ToString();
			this.m_SP.text = this.m_Eater.MaxSP(level).ToString();
			this.m_NextExpLabel.text = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(131u).pString, heroExp.GetExp((byte)(level + 1)) * this.m_Eater.HeroData.Rank - exp);
			yield return null;
		}
		// Clears the selection and recomputes the preview; with m_Step above 0, CalAddExp leaves
		// the enter button disabled.
		this.m_SelectHeros.Clear();
		this.CalAddExp();
		while (this.m_Par != null && this.m_Par.isPlaying && this.m_Step == 2)
		{
			yield return null;
		}
		// Moves to stage 3 only if the player has not already skipped ahead, so it never undoes a
		// later stage.
		if (this.m_Step == 2)
		{
			this.m_Step = 3;
		}
	}
}
