/*
 * Runs a three-step draw reveal. In step one a door prefab (free or point variant) and an animated
 * model play while the m_Next button's functionName is rewritten, so the same tap advances through
 * StartPlayAnime, StopPlay and OnStep3. Step two reveals up to ten portraits in pairs, working
 * inward from both ends. Step three shows a dragged strip of cards: DragFunc fills the detail
 * panel, and LateUpdate culls and fades the cards each frame. Init reads m_Heros, which only
 * SetData fills, so SetData is expected to run before Open. Tab switches restart marquee
 * coroutines for long skill texts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using TELRELIN;
using GameData = TELRELIN.GameData;
using UnityEngine;

/// <summary>
/// Window driven by the BaseWnd lifecycle: Create or Resume supplies the instance, Open runs Init,
/// and Back or Leave hand control to the main screen and destroy this object.
/// </summary>
public class DrawShowControl : BaseWnd
{
	public GameObject m_Background;

	/// <summary>
	/// Chooses the door prefab in Init: true loads PointDoor, false loads FreeDoor.
	/// </summary>
	public bool m_Point;

	/// <summary>
	/// One tap target whose functionName is rewritten at each stage: StartPlayAnime, then StopPlay
	/// while the door plays, empty while portraits appear, then OnStep3 once Spark finishes.
	/// </summary>
	public UIButtonMessage m_Next;

	public GameObject m_Step1;

	public Transform m_SDGrid;

	/// <summary>
	/// Model built in Init from KURURU_ID, mirrored and looped; ShowHeros hides it once the door
	/// sequence ends.
	/// </summary>
	private Animation m_KururuAnime;

	public GameObject m_Shadow;

	/// <summary>
	/// Created once in SetData and appended to the meshes of each model SetAnime builds afterwards;
	/// a SetAnime call made while it is still null adds no outline.
	/// </summary>
	private Material m_OutlineMaterial;

	private DoorSet m_Door;

	/// <summary>
	/// Bounced by FingerShake, which stops on its own once this sprite is hidden.
	/// </summary>
	public UISprite m_Finger;

	public GameObject m_Step2;

	public GameObject m_Rare;

	public GameObject m_Step3;

	public CommonList m_HDGrid;

	public GameObject m_Border;

	public PhotoSet m_PhotoCached;

	public BoxCollider m_DragBoxCollider;

	public GameObject m_Left;

	public GameObject m_Right;

	/// <summary>
	/// Rest positions captured in Init; LeftRightShake oscillates the arrows around them and
	/// restores them when it stops.
	/// </summary>
	private Vector3 m_leftStartPosition = default(Vector3);

	private Vector3 m_rightStartPosition = default(Vector3);

	public UILabel m_HeroName;

	public UILabel m_LV;

	public UILabel m_HP;

	public UILabel m_ATK;

	public UILabel m_DEF;

	public UILabel m_Resume;

	public UILabel m_Energy;

	public UILabel m_Cost;

	public UISprite m_Element;

	public UILabel m_LeaderSkillName;

	public UILabel m_LeaderSkillInfo;

	/// <summary>
	/// Captured in Init; ResetPosition snaps the label back here before a new marquee starts. The
	/// other skill-info position fields work the same way.
	/// </summary>
	private Vector3 m_LeaderSkillInfoPosition = default(Vector3);

	public UILabel m_ActiveSkillName;

	public UILabel m_ActiveSkillInfo;

	private Vector3 m_ActiveSkillInfoPosition = default(Vector3);

	public UILabel m_ActiveSkillLevel;

	public UILabel m_ActiveSkillCost;

	public UISprite m_ActiveSkillElement;

	public UILabel m_SpecialSkillName1;

	public UILabel m_SpecialSkillInfo1;

	private Vector3 m_SpecialSkillInfo1Position = default(Vector3);

	public UILabel m_SpecialSkillName2;

	public UILabel m_SpecialSkillInfo2;

	private Vector3 m_SpecialSkillInfo2Position = default(Vector3);

	public UILabel m_Introduction;

	public Transform m_SDGrid2;

	/// <summary>
	/// Index into m_Heros of the centred card, set by DragFunc and read by StartFBShare when
	/// building the post.
	/// </summary>
	private int m_NowPage;

	/// <summary>
	/// Last tab chosen by Page; SetDetail reapplies it, so moving to another hero keeps the same
	/// tab open.
	/// </summary>
	private int m_NowTab;

	/// <summary>
	/// uniqID of the hero on display, or 0 after SetDetail(null); SetAction uses it as the key into
	/// m_HeroAnimesUID.
	/// </summary>
	private long m_NowHero;

	public GameObject m_FBShareButton;

	/// <summary>
	/// When true, onStep1 jumps straight to step three, skipping the door and the portraits.
	/// </summary>
	public bool m_Tutorial;

	/// <summary>
	/// Units the marquee moves per frame rather than per second, so the scroll time depends on the
	/// frame rate.
	/// </summary>
	public float m_MarqueeSpeed = 2.5f;

	/// <summary>
	/// Ten portrait slots; Init loops over exactly ten, so both arrays need at least that many
	/// elements.
	/// </summary>
	public UISprite[] m_HeroBG = new UISprite[10];

	public HeroSet[] m_HeroPhoto = new HeroSet[10];

	/// <summary>
	/// Star j is shown while j &lt; Rank.
	/// </summary>
	public UISprite[] m_Stars = new UISprite[6];

	/// <summary>
	/// The three tab arrays are indexed 0 for the active-skill page, 1 for special skills and 2 for
	/// the introduction.
	/// </summary>
	public GameObject[] m_PageGO = new GameObject[3];

	public UISprite[] m_PageBG = new UISprite[3];

	public UILabel[] m_PageLabel = new UILabel[3];

	/// <summary>
	/// Detail backgrounds created lazily by SetDetail at index element - 1, so element values must
	/// be 1 to 6.
	/// </summary>
	private GameObject[] m_BGs = new GameObject[6];

	/// <summary>
	/// Heroes in the order SetData received their UIDs, with unknown UIDs skipped. Card positions,
	/// page indexes and portrait slots all index this list.
	/// </summary>
	private List<global::TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA> m_Heros = new List<global::TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA>();

	/// <summary>
	/// Cleared by StopPlay to cut short the door and light waits in StartPlayAnime.
	/// </summary>
	private bool m_Play = true;

	/// <summary>
	/// Models in creation order until RandomPosition re-sorts them by height; can be shorter than
	/// m_Heros when a model fails to load.
	/// </summary>
	private List<Animation> m_HeroAnimes = new List<Animation>();

	/// <summary>
	/// Keyed by uniqID. SortedList.Add throws ArgumentException if SetData receives the same UID
	/// twice.
	/// </summary>
	private SortedList<long, Animation> m_HeroAnimesUID = new SortedList<long, Animation>();

	/// <summary>
	/// x, y and z for up to ten models: four at y -60, three at -45 and three at -30.
	/// RandomPosition jitters x and y, then replaces z after sorting, so more than ten models would
	/// run past these rows.
	/// </summary>
	private float[,] m_Position = new float[,]
	{
		{
			-15f,
			-60f,
			-150f
		},
		{
			-7.5f,
			-60f,
			-150f
		},
		{
			7.5f,
			-60f,
			-150f
		},
		{
			15f,
			-60f,
			-150f
		},
		{
			-10f,
			-45f,
			-75f
		},
		{
			0f,
			-45f,
			-75f
		},
		{
			10f,
			-45f,
			-75f
		},
		{
			-20f,
			-30f,
			0f
		},
		{
			0f,
			-30f,
			0f
		},
		{
			20f,
			-30f,
			0f
		}
	};

	/// <summary>
	/// Set true when step three is reached.
	/// </summary>
	public bool m_Finish;

	private const uint KURURU_ID = 2052u;

	private const float DISTANCE = 800f;

	/// <summary>
	/// Resources path of the prefab; declared new so it hides the BaseWnd field of the same name.
	/// </summary>
	private new static string m_Path = "THSGUIEx/DrawWnd/DrawShow";

	/// <summary>
	/// Records the clone's own GameObject as m_Instance, which Resume checks later.
	/// </summary>
	public new static DrawShowControl Create()
	{
		DrawShowControl drawShowControl = (UnityEngine.Object.Instantiate(Resources.Load(m_Path)) as GameObject).GetComponent<DrawShowControl>();
		drawShowControl.m_Instance = drawShowControl.gameObject;
		return drawShowControl;
	}

	/// <summary>
	/// Re-instantiates only when m_Instance is null or destroyed, then returns the DrawShowControl
	/// on that object, which may not be this component.
	/// </summary>
	public override BaseWnd Resume()
	{
		if (m_Instance == null)
		{
			m_Instance = (UnityEngine.Object.Instantiate(Resources.Load(m_Path)) as GameObject);
		}
		BaseWnd component = m_Instance.GetComponent<DrawShowControl>();
		component.m_Instance = m_Instance;
		return component;
	}

	private void Update()
	{
	}

	/// <summary>
	/// Culls only while the card list is active and visible and the main screen is unlocked;
	/// OnStep3 clears that lock and Back sets it before leaving.
	/// </summary>
	private void LateUpdate()
	{
		if (m_HDGrid.gameObject.activeInHierarchy && m_HDGrid.m_ListPanel.CheckVisibility && !MainScreenControll.g_Lock)
		{
			RefreshData();
		}
	}

	/// <summary>
	/// Keeps enabled only the cards whose Center lies inside the panel clip rectangle widened by
	/// 400 on each side, converted to grid space by subtracting the grid offset. Example: a clip
	/// centre x of 0, a width of 800 and a grid at x -1600 give minX 800 and maxX 2400, so the
	/// cards at 800, 1600 and 2400 stay enabled.
	/// </summary>
	private void RefreshData()
	{
		float minX = m_HDGrid.m_ListPanel.clipRange.x - m_HDGrid.m_ListPanel.clipRange.z / 2f - m_HDGrid.m_Grid.transform.localPosition.x - 400f;
		float maxX = m_HDGrid.m_ListPanel.clipRange.x + m_HDGrid.m_ListPanel.clipRange.z / 2f - m_HDGrid.m_Grid.transform.localPosition.x + 400f;
		float minY = m_HDGrid.m_ListPanel.clipRange.y - m_HDGrid.m_ListPanel.clipRange.w / 2f - m_HDGrid.m_Grid.transform.localPosition.y - 400f;
		float maxY = m_HDGrid.m_ListPanel.clipRange.y + m_HDGrid.m_ListPanel.clipRange.w / 2f - m_HDGrid.m_Grid.transform.localPosition.y + 400f;
		PhotoSet[] componentsInChildren = m_HDGrid.m_Grid.GetComponentsInChildren<PhotoSet>(true);
		foreach (PhotoSet photoSet in componentsInChildren)
		{
			PhotoSet photoSet2 = photoSet;
			bool flag;
			// Both axes must fall inside the range; cards built by LoadPhoto all have a Center y
			// of 0.
			if (photoSet.Center.x >= minX && photoSet.Center.x <= maxX && photoSet.Center.y >= minY)
			{
				flag = (photoSet.Center.y <= maxY);
			}
			else
			{
				flag = false;
			}
			photoSet2.enabled = flag;
			if (photoSet.enabled)
			{
				photoSet.Refresh();
				// Cloned cards get only a Center in LoadPhoto, so this line is what actually
				// places them.
				photoSet.transform.localPosition = photoSet.Center;
				// offsetX is the card's x offset from the panel origin, where 0 is the centred card.
				// Alpha is (1 - |x|/800)^0.25, so at x = 400 it is 0.5^0.25 ≈ 0.84 and at x = 0 it
				// is 1. The fade is symmetric for negative x down to -800. At x = 800 and beyond
				// the card is fully hidden.
				float offsetX = photoSet.Center.x + m_HDGrid.m_ListPanel.transform.localPosition.x;
				if (offsetX < 800f)
				{
					photoSet.m_Photo.alpha = Mathf.Pow(1f - Mathf.Abs(offsetX / 800f), 0.25f);
					photoSet.m_Shadow.alpha = Mathf.Pow(1f - Mathf.Abs(offsetX / 800f), 0.25f);
				}
				else
				{
					photoSet.m_Photo.alpha = 0f;
					photoSet.m_Shadow.alpha = 0f;
				}
			}
		}
		m_HDGrid.m_ListPanel.Refresh();
	}

	public override void Open()
	{
		Init();
	}

	/// <summary>
	/// Order matters here. The label and arrow rest positions are captured after the slots are
	/// built but before onStep1, because the tutorial path goes onStep1, OnStep3, DragFunc,
	/// SetDetail, Page, ResetPosition, and that chain reads those positions at once.
	/// </summary>
	protected override void Init()
	{
		m_MainScreenControll.m_UpInfo.SetActive(false);
		m_MainScreenControll.m_DownBtn.SetActive(false);
		m_Finish = false;
		m_Background = GData.dataLoadManager.LoadObject("Data/bg11/bg11");
		if (m_Background != null)
		{
			m_Background = (UnityEngine.Object.Instantiate(m_Background) as GameObject);
			m_Background.transform.parent = base.gameObject.transform;
			m_Background.transform.localPosition = Vector3.zero;
			m_Background.name = "bg11";
			// The main-screen background is hidden only if bg11 loaded; OnStep3 shows it again in
			// every case.
			m_MainScreenControll.m_NowBG.SetActive(false);
		}
		UnityEngine.Object original = (!m_Point) ? Resources.Load("THSGUIex/DrawWnd/FreeDoor") : Resources.Load("THSGUIex/DrawWnd/PointDoor");
		// Runs until StartPlayAnime or OnStep3 hides the finger.
		StartCoroutine(FingerShake());
		Vector3 vector = new Vector3(0f, 80f, 0f);
		m_Door = (UnityEngine.Object.Instantiate(original) as GameObject).GetComponent<DoorSet>();
		m_Door.transform.parent = m_Step1.transform;
		m_Door.transform.localPosition = vector;
		m_Door.Center = vector;
		m_KururuAnime = SetAnime(2052u);
		if ((bool)m_KururuAnime)
		{
			// An x scale of -1 mirrors the model; the z of -0.5 matches the scale SetAnime gives
			// every model.
			m_KururuAnime.transform.localScale = new Vector3(-1f, 1f, -0.5f);
			m_KururuAnime.transform.localPosition = new Vector3(20f, -25f, 0f);
			m_KururuAnime.CrossFade("fp_2", 0.1f);
			m_KururuAnime.Play("fp_2");
		}
		m_HDGrid.m_DragEventFunc = DragFunc;
		m_HDGrid.SetPage(0);
		LoadPhoto();
		// With a single hero there is no other card to drag to, so the drag collider is turned
		// off.
		if ((bool)m_DragBoxCollider && m_Heros.Count == 1)
		{
			((Collider)m_DragBoxCollider).enabled = false;
		}
		// Atlas loaded once and shared by the rare badge and every slot background in the loop
		// below.
		GameObject gameObject = GData.dataLoadManager.LoadObject("Data/icon1/icon1");
		// Every slot is hidden first; Spark later shows only slots that received hero data here.
		// Filled slots also get a badge at rank 4 or above and a particle effect, and each slot
		// gets the background sprite.
		for (int i = 0; i < 10; i++)
		{
			m_HeroPhoto[i].gameObject.SetActive(false);
			if (i < m_Heros.Count)
			{
				m_HeroPhoto[i].SetData(m_Heros[i]);
				if (m_HeroPhoto[i].m_HeroData.HeroData.Rank >= 4 && m_Rare != null)
				{
					UISprite component = (UnityEngine.Object.Instantiate(m_Rare) as GameObject).GetComponent<UISprite>();
					if (component != null)
					{
						component.atlas = gameObject.GetComponent<UIAtlas>();
						component.spriteName = "1195";
						component.MakePixelPerfect();
						component.transform.parent = m_HeroPhoto[i].gameObject.transform;
						component.transform.localPosition = new Vector3(0f, -35f, -11f);
						NGUITools.SetLayer(component.gameObject, m_HeroPhoto[i].gameObject.layer);
					}
				}
				GameObject gameObject2 = GData.dataLoadManager.LoadObject("Data/par10007/par10007");
				if (gameObject2 != null)
				{
					gameObject2 = (UnityEngine.Object.Instantiate(gameObject2) as GameObject);
					gameObject2.transform.parent = m_HeroPhoto[i].transform;
					gameObject2.transform.localPosition = new Vector3(0f, 0f, -15f);
					NGUITools.SetLayer(gameObject2, base.gameObject.layer);
					// ParticleScaler goes on the root and on every ParticleSystem child.
					gameObject2.AddComponent<ParticleScaler>();
					ParticleSystem[] componentsInChildren = gameObject2.GetComponentsInChildren<ParticleSystem>();
					foreach (ParticleSystem particleSystem in componentsInChildren)
					{
						particleSystem.gameObject.AddComponent<ParticleScaler>();
					}
				}
			}
			if (gameObject != null)
			{
				m_HeroBG[i].atlas = gameObject.GetComponent<UIAtlas>();
				m_HeroBG[i].spriteName = "1108";
				m_HeroBG[i].MakePixelPerfect();
			}
		}
		m_LeaderSkillInfoPosition = m_LeaderSkillInfo.transform.localPosition;
		m_ActiveSkillInfoPosition = m_ActiveSkillInfo.transform.localPosition;
		m_SpecialSkillInfo1Position = m_SpecialSkillInfo1.transform.localPosition;
		m_SpecialSkillInfo2Position = m_SpecialSkillInfo2.transform.localPosition;
		m_leftStartPosition = m_Left.transform.localPosition;
		m_rightStartPosition = m_Right.transform.localPosition;
		onStep1();
	}

	/// <summary>
	/// Rebuilds the card strip with card i at x = i * 800. The end cards are instantiated and get a
	/// border 355 units outward. The middle cards form three chains by index modulo 3: the first
	/// card of each chain is instantiated and later ones are cloned from the previous card. Example
	/// with 5 heroes: 0 and 4 are ends, while 3, 1 and 2 each start a chain.
	/// </summary>
	private void LoadPhoto()
	{
		// Destroy only takes effect at the end of the frame, so DetachChildren is needed to keep
		// the old cards out of childCount and out of RefreshData's search.
		for (int i = 0; i < m_HDGrid.m_Grid.childCount; i++)
		{
			UnityEngine.Object.Destroy(m_HDGrid.m_Grid.GetChild(i).gameObject);
		}
		m_HDGrid.m_Grid.DetachChildren();
		m_HDGrid.LoadData(m_Heros.Count);
		for (int j = 0; j < 3; j++)
		{
			PhotoSet photoSet = null;
			for (int k = 0; (k * 3 + j < m_Heros.Count); k++)
			{
				int num = k * 3 + j;
				Vector3 vector = new Vector3((float)(num * 800), 0f, 0f);
				// With one hero, index 0 is both first and last and gets only the left border.
				if (num == 0 || num == m_Heros.Count - 1)
				{
					PhotoSet photoSet2 = UnityEngine.Object.Instantiate(m_PhotoCached) as PhotoSet;
					photoSet2.transform.parent = m_HDGrid.m_Grid;
					photoSet2.transform.localPosition = vector;
					photoSet2.Center = vector;
					photoSet2.m_ReleaseFunc = m_HDGrid.Release;
					photoSet2.SetData(m_Heros[num]);
					GameObject gameObject = (UnityEngine.Object.Instantiate(m_Border) as GameObject);
					gameObject.transform.parent = m_HDGrid.m_Grid;
					if (num == 0)
					{
						gameObject.transform.localPosition = vector + new Vector3(-355f, 0f, 0f);
					}
					else
					{
						gameObject.transform.localPosition = vector + new Vector3(355f, 0f, 0f);
					}
				}
				else if (photoSet == null)
				{
					photoSet = (UnityEngine.Object.Instantiate(m_PhotoCached) as PhotoSet);
					photoSet.transform.parent = m_HDGrid.m_Grid;
					photoSet.transform.localPosition = vector;
					photoSet.Center = vector;
					photoSet.m_ReleaseFunc = m_HDGrid.Release;
					photoSet.SetData(m_Heros[num]);
				}
				else
				{
					photoSet = photoSet.Clone();
					photoSet.Center = vector;
					photoSet.m_ReleaseFunc = m_HDGrid.Release;
					photoSet.SetHeroData(m_Heros[num]);
				}
			}
		}
		RefreshData();
	}

	/// <summary>
	/// Receives the centred page index and ignores indexes past m_Heros. It makes only the card
	/// whose x exactly equals the clip centre opaque; RefreshData's next pass recomputes alpha for
	/// the enabled cards.
	/// </summary>
	private void DragFunc(int nowPage)
	{
		if (nowPage >= m_Heros.Count)
		{
			return;
		}
		SetDetail(m_Heros[nowPage]);
		PhotoSet[] componentsInChildren = m_HDGrid.m_Grid.GetComponentsInChildren<PhotoSet>(true);
		foreach (PhotoSet photoSet in componentsInChildren)
		{
			bool flag = photoSet.transform.localPosition.x == m_HDGrid.m_ListPanel.clipRange.x;
			photoSet.m_Photo.alpha = ((!flag) ? 0f : 1f);
			photoSet.m_Shadow.alpha = ((!flag) ? 0f : 1f);
		}
		// Sharing is offered only when the global flag is set and the hero's rank is 4 or above.
		m_FBShareButton.SetActive(GData.g_bFBShare && m_Heros[nowPage].HeroData.Rank >= 4);
		m_NowPage = nowPage;
	}

	/// <summary>
	/// Fills every label that is present from the hero, or blanks them all for null, then calls
	/// Page with the current tab, which also restarts the marquees. Each label is null-checked, so
	/// the prefab may omit any of them.
	/// </summary>
	private void SetDetail(global::TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA hero)
	{
		if (hero != null)
		{
			m_NowHero = hero.uniqID;
			if ((bool)m_HeroName)
			{
				m_HeroName.text = hero.HeroData.pName;
			}
			if ((bool)m_LV)
			{
				m_LV.text = hero.level.ToString();
			}
			if ((bool)m_ATK)
			{
				m_ATK.text = hero.Attr.nATK.ToString();
			}
			if ((bool)m_Resume)
			{
				m_Resume.text = hero.Attr.nResume.ToString();
			}
			if ((bool)m_HP)
			{
				m_HP.text = hero.Attr.nMaxHP.ToString();
			}
			if ((bool)m_DEF)
			{
				m_DEF.text = hero.Attr.nDEF.ToString();
			}
			if ((bool)m_Energy)
			{
				m_Energy.text = hero.MaxSP().ToString();
			}
			if ((bool)m_Cost)
			{
				m_Cost.text = hero.HeroData.uCost.ToString();
			}
			if ((bool)m_Element)
			{
				byte element = hero.HeroData.Element;
				m_Element.spriteName = GameData._HERODATA_.GetElement(element);
				m_Element.MakePixelPerfect();
				// A background for each element is created the first time that element is seen and
				// parented to step three; after that only the current one is active.
				if (m_BGs[element - 1] == null)
				{
					m_BGs[element - 1] = (UnityEngine.Object.Instantiate(GData.dataLoadManager.LoadObject(GameData._HERODATA_.GetDetailBG(element))) as GameObject);
					m_BGs[element - 1].transform.parent = m_Step3.transform;
					m_BGs[element - 1].transform.localPosition = new Vector3(0f, 0f, -1f);
				}
				GameObject[] bGs = m_BGs;
				foreach (GameObject bg in bGs)
				{
					if (bg != null)
					{
						bg.SetActive(bg == m_BGs[element - 1]);
					}
				}
			}
			// Rank 3 shows stars 0 to 2; any rank of six or above shows all six.
			for (int j = 0; j < m_Stars.Length; j++)
			{
				if ((bool)m_Stars[j])
				{
					m_Stars[j].gameObject.SetActive(j < hero.HeroData.Rank);
				}
			}
			if ((bool)m_LeaderSkillName)
			{
				m_LeaderSkillName.text = hero.PeculiarityData.pName;
			}
			if ((bool)m_LeaderSkillInfo)
			{
				m_LeaderSkillInfo.text = hero.PeculiarityData.pCommon;
			}
			if ((bool)m_ActiveSkillName)
			{
				m_ActiveSkillName.text = hero.MagicData.pName;
			}
			if ((bool)m_ActiveSkillInfo)
			{
				m_ActiveSkillInfo.text = hero.MagicData.pComment;
			}
			if ((bool)m_ActiveSkillLevel)
			{
				m_ActiveSkillLevel.text = "LV." + hero.MagicData.cLevel;
			}
			if ((bool)m_ActiveSkillCost)
			{
				m_ActiveSkillCost.text = hero.MagicData.nCostBall.ToString();
			}
			if ((bool)m_ActiveSkillElement)
			{
				m_ActiveSkillElement.spriteName = GameData._HERODATA_.GetElement(hero.MagicData.cElement);
				m_ActiveSkillElement.MakePixelPerfect();
			}
			if ((bool)m_SpecialSkillName1)
			{
				m_SpecialSkillName1.text = hero.NormalSkill1.pName;
			}
			if ((bool)m_SpecialSkillInfo1)
			{
				m_SpecialSkillInfo1.text = hero.NormalSkill1.pComment;
			}
			if ((bool)m_SpecialSkillName2)
			{
				m_SpecialSkillName2.text = hero.NormalSkill2.pName;
			}
			if ((bool)m_SpecialSkillInfo2)
			{
				m_SpecialSkillInfo2.text = hero.NormalSkill2.pComment;
			}
			if ((bool)m_Introduction)
			{
				m_Introduction.text = hero.HeroData.pComment;
			}
			// Only the shown hero's model stays active.
			foreach (KeyValuePair<long, Animation> heroAnimesUID in m_HeroAnimesUID)
			{
				heroAnimesUID.Value.gameObject.SetActive(heroAnimesUID.Key == hero.uniqID);
			}
		}
		else
		{
			m_NowHero = 0L;
			if ((bool)m_HeroName)
			{
				m_HeroName.text = string.Empty;
			}
			if ((bool)m_LV)
			{
				m_LV.text = string.Empty;
			}
			if ((bool)m_ATK)
			{
				m_ATK.text = string.Empty;
			}
			if ((bool)m_Resume)
			{
				m_Resume.text = string.Empty;
			}
			if ((bool)m_HP)
			{
				m_HP.text = string.Empty;
			}
			if ((bool)m_DEF)
			{
				m_DEF.text = string.Empty;
			}
			if ((bool)m_Energy)
			{
				m_Energy.text = string.Empty;
			}
			if ((bool)m_Cost)
			{
				m_Cost.text = string.Empty;
			}
			if ((bool)m_Element)
			{
				m_Element.gameObject.SetActive(false);
				GameObject[] bGs2 = m_BGs;
				foreach (GameObject bg in bGs2)
				{
					if (bg != null)
					{
						bg.SetActive(false);
					}
				}
			}
			for (int k = 0; k < m_Stars.Length; k++)
			{
				if ((bool)m_Stars[k])
				{
					m_Stars[k].gameObject.SetActive(false);
				}
			}
			if ((bool)m_LeaderSkillName)
			{
				m_LeaderSkillName.text = string.Empty;
			}
			if ((bool)m_LeaderSkillInfo)
			{
				m_LeaderSkillInfo.text = string.Empty;
			}
			if ((bool)m_ActiveSkillName)
			{
				m_ActiveSkillName.text = string.Empty;
			}
			if ((bool)m_ActiveSkillInfo)
			{
				m_ActiveSkillInfo.text = string.Empty;
			}
			if ((bool)m_ActiveSkillLevel)
			{
				m_ActiveSkillLevel.text = "LV.";
			}
			if ((bool)m_ActiveSkillCost)
			{
				m_ActiveSkillCost.text = string.Empty;
			}
			if ((bool)m_ActiveSkillElement)
			{
				m_ActiveSkillElement.gameObject.SetActive(false);
			}
			if ((bool)m_SpecialSkillName1)
			{
				m_SpecialSkillName1.text = string.Empty;
			}
			if ((bool)m_SpecialSkillInfo1)
			{
				m_SpecialSkillInfo1.text = string.Empty;
			}
			if ((bool)m_SpecialSkillName2)
			{
				m_SpecialSkillName2.text = string.Empty;
			}
			if ((bool)m_SpecialSkillInfo2)
			{
				m_SpecialSkillInfo2.text = string.Empty;
			}
			if ((bool)m_Introduction)
			{
				m_Introduction.text = string.Empty;
			}
			foreach (KeyValuePair<long, Animation> heroAnimesUID2 in m_HeroAnimesUID)
			{
				heroAnimesUID2.Value.gameObject.SetActive(false);
			}
		}
		Page(m_NowTab);
	}

	private void ActiveClick()
	{
		Page(0);
	}

	private void SpecialClick()
	{
		Page(1);
	}

	private void IntroClick()
	{
		Page(2);
	}

	/// <summary>
	/// Activates one tab page, whitens its label and greys the other two, then restarts marquees
	/// for tabs 0 and 1; tab 2 gets none. Each reset point is start + 13 × limit (520 for 40, 416
	/// for 32), so the text re-enters from the right.
	/// </summary>
	private void Page(int tab)
	{
		m_NowTab = tab;
		Color32 color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
		Color32 color2 = new Color32(128, 128, 128, byte.MaxValue);
		for (int i = 0; i < 3; i++)
		{
			m_PageGO[i].SetActive(i == tab);
			m_PageLabel[i].color = ((i != tab) ? color2 : color);
		}
		ResetPosition();
		switch (tab)
		{
		case 0:
			StartCoroutine(TextMarquee(m_LeaderSkillInfo, 40, m_LeaderSkillInfoPosition, m_LeaderSkillInfoPosition + new Vector3(520f, 0f, 0f)));
			StartCoroutine(TextMarquee(m_ActiveSkillInfo, 32, m_ActiveSkillInfoPosition, m_ActiveSkillInfoPosition + new Vector3(416f, 0f, 0f)));
			break;
		case 1:
			StartCoroutine(TextMarquee(m_SpecialSkillInfo1, 40, m_SpecialSkillInfo1Position, m_SpecialSkillInfo1Position + new Vector3(520f, 0f, 0f)));
			StartCoroutine(TextMarquee(m_SpecialSkillInfo2, 40, m_SpecialSkillInfo2Position, m_SpecialSkillInfo2Position + new Vector3(520f, 0f, 0f)));
			break;
		}
	}

	/// <summary>
	/// StopAllCoroutines also stops FingerShake, LeftRightShake and, if one is running,
	/// StartPlayAnime or Spark. That is why LeftRightShake is started again at the end.
	/// </summary>
	private void ResetPosition()
	{
		StopAllCoroutines();
		if ((bool)m_LeaderSkillInfo)
		{
			m_LeaderSkillInfo.gameObject.transform.localPosition = m_LeaderSkillInfoPosition;
		}
		if ((bool)m_ActiveSkillInfo)
		{
			m_ActiveSkillInfo.gameObject.transform.localPosition = m_ActiveSkillInfoPosition;
		}
		if ((bool)m_SpecialSkillInfo1)
		{
			m_SpecialSkillInfo1.gameObject.transform.localPosition = m_SpecialSkillInfo1Position;
		}
		if ((bool)m_SpecialSkillInfo2)
		{
			m_SpecialSkillInfo2.gameObject.transform.localPosition = m_SpecialSkillInfo2Position;
		}
		StartCoroutine(LeftRightShake());
	}

	/// <summary>
	/// Loops only while the text measured at start is longer than length. Each cycle waits 3 s,
	/// slides left by (textLength - length) × scale.x × 0.5, holds for 3 s, jumps to resetPos and
	/// eases back to startPos over 1 s. Example: a limit of 40, a text length of 60 and a scale of
	/// 20 give max 200, which takes 80 frames at 2.5.
	/// </summary>
	private IEnumerator TextMarquee(UILabel text, int length, Vector3 startPos, Vector3 resetPos)
	{
		int textLength = GData.PlayerParams.GetTextLength(text.text);
		while (textLength > length)
		{
			yield return new WaitForSeconds(3f);
			float max = (textLength - length) * text.transform.localScale.x * 0.5f;
			float delta = 0f;
			while (delta < max)
			{
				text.transform.localPosition = startPos - new Vector3(delta, 0f, 0f);
				delta += m_MarqueeSpeed;
				// Clamps the last step so the label stops exactly at max.
				if (delta > max)
				{
					delta = max;
				}
				yield return null;
			}
			text.transform.localPosition = startPos - new Vector3(max, 0f, 0f);
			yield return new WaitForSeconds(3f);
			text.transform.localPosition = resetPos;
			float startTime = Time.time;
			while (Time.time - startTime < 1f)
			{
				text.transform.localPosition = Vector3.Lerp(resetPos, startPos, (Time.time - startTime) / 1f);
				yield return null;
			}
			text.transform.localPosition = startPos;
		}
	}

	/// <summary>
	/// Resolves each UID through the player's hero table, skipping UIDs it cannot find. It builds a
	/// hidden model per hero and records it both in order and by uniqID. The outline material is
	/// created first so SetAnime can append it. A single model goes to the centre slot at (0, -45,
	/// -75); several are scattered by RandomPosition.
	/// </summary>
	public void SetData(long[] heroUIDs)
	{
		if (m_OutlineMaterial == null)
		{
			m_OutlineMaterial = new Material(Shader.Find("TELRELIN/NpcOutline"));
			m_OutlineMaterial.SetColor("_Color", new Color(0f, 0f, 0f, 1f));
			m_OutlineMaterial.SetFloat("_Outline", 4f);
		}
		global::TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA value = null;
		for (int i = 0; i < heroUIDs.Length; i++)
		{
			if (GData.PlayerParams.m_Heros.TryGetValue(heroUIDs[i], out value))
			{
				Animation animation = SetAnime(value.heroID);
				if (animation != null)
				{
					animation.CrossFade("fp", 0.1f);
					animation.gameObject.SetActive(false);
					m_HeroAnimes.Add(animation);
					m_HeroAnimesUID.Add(value.uniqID, animation);
				}
				// The hero is kept even when its model failed to load.
				m_Heros.Add(value);
			}
		}
		if (m_HeroAnimes.Count == 1)
		{
			m_HeroAnimes[0].transform.localPosition = new Vector3(0f, -45f, -75f);
		}
		else
		{
			RandomPosition();
		}
	}

	/// <summary>
	/// Loads the hero's pModel under m_SDGrid on that grid's layer, loops it, appends the outline
	/// to every skinned mesh, clears _ToonShade on each material in the list and adds a
	/// half-transparent shadow. Because sharedMaterials is edited, those changes reach every
	/// renderer that shares the materials. Returns null if the asset or its Animation is missing.
	/// </summary>
	private Animation SetAnime(uint heroID)
	{
		Animation result = null;
		UnityEngine.Object @object = GData.dataLoadManager.LoadObject(GameData._GAMEDATA_<uint, GameData._HERODATA_>.GetData(heroID).pModel);
		if (@object != null)
		{
			result = (UnityEngine.Object.Instantiate(@object) as GameObject).GetComponent<Animation>();
			if (result != null)
			{
				result.transform.parent = m_SDGrid;
				result.transform.localScale = new Vector3(1f, 1f, -0.5f);
				NGUITools.SetLayer(result.gameObject, m_SDGrid.gameObject.layer);
				result.wrapMode = WrapMode.Loop;
				SkinnedMeshRenderer[] componentsInChildren = result.GetComponentsInChildren<SkinnedMeshRenderer>(true);
				foreach (SkinnedMeshRenderer skinnedMeshRenderer in componentsInChildren)
				{
					if (m_OutlineMaterial != null)
					{
						List<Material> list = new List<Material>((IEnumerable<Material>)skinnedMeshRenderer.sharedMaterials);
						list.Add(m_OutlineMaterial);
						skinnedMeshRenderer.sharedMaterials = list.ToArray();
						foreach (Material item in list)
						{
							item.SetTexture("_ToonShade", null);
						}
					}
				}
				UISprite component = (UnityEngine.Object.Instantiate(m_Shadow) as GameObject).GetComponent<UISprite>();
				component.transform.parent = result.gameObject.transform;
				NGUITools.SetLayer(component.gameObject, m_SDGrid.gameObject.layer);
				component.alpha = 0.5f;
			}
		}
		return result;
	}

	/// <summary>
	/// Does nothing if the current hero has no model. Rolls of 300 or more play fp; each lower band
	/// of 100 plays at1, at2 or at3 in turn; a negative roll plays nothing.
	/// </summary>
	private void SetAction()
	{
		if (!m_HeroAnimesUID.ContainsKey(m_NowHero))
		{
			return;
		}
		int randomInt = TELRELIN.Utility.GetRandomInt(400);
		if (randomInt >= 300)
		{
			m_HeroAnimesUID[m_NowHero].Play("fp");
			return;
		}
		if (randomInt >= 200)
		{
			m_HeroAnimesUID[m_NowHero].Play("at1");
			return;
		}
		if (randomInt >= 100)
		{
			m_HeroAnimesUID[m_NowHero].Play("at2");
			return;
		}
		if (randomInt >= 0)
		{
			m_HeroAnimesUID[m_NowHero].Play("at3");
		}
	}

	/// <summary>
	/// Passes this object's name and the FBShareResponse method name, and that method shows the
	/// reply message in a dialog.
	/// </summary>
	private void FBShare()
	{
		TELRELIN.Native.FacebookShare(this.name, "FBShareResponse", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
	}

	/// <summary>
	/// Shows a loading overlay, initialises the Facebook SDK if needed and then logs in if needed,
	/// waiting on each callback. It aborts and removes the overlay if either step fails, then posts
	/// a feed entry about m_Heros[m_NowPage] built from string table entries.
	/// </summary>
	private IEnumerator StartFBShare()
	{
		if (!GData.g_bFBShare)
		{
			yield break;
		}
		NowLoading.CreateNowLoading(float.MaxValue, null);
		// The callbacks below capture this flag and clear it to release the wait loops.
		bool wait = true;
		if (!FB.IsInitialized)
		{
			FB.Init((InitDelegate)delegate
			{
				wait = false;
			}, GameData._GAMEDATA_<uint, GameData._STRINGDATA_>.GetData(556u).pString, true, true, true, false, true, (HideUnityDelegate)delegate(bool shown)
			{
				// Pauses game time while the SDK hides the game view and resumes it when the view
				// is shown again.
				Time.timeScale = shown ? 1f : 0f;
			});
			while (wait)
			{
				yield return null;
			}
			if (!FB.IsInitialized)
			{
				NowLoading.DestroyNowLoading();
				yield break;
			}
		}
		wait = true;
		if (!FB.IsLoggedIn)
		{
			FB.Login(string.Empty, (FacebookDelegate)delegate
			{
				wait = false;
			});
			while (wait)
			{
				yield return null;
			}
			if (!FB.IsLoggedIn)
			{
				NowLoading.DestroyNowLoading();
				yield break;
			}
		}
		FB.Feed(string.Empty, string.Empty, GameData._GAMEDATA_<uint, GameData._STRINGDATA_>.GetData(551u).pString, GameData._GAMEDATA_<uint, GameData._STRINGDATA_>.GetData(552u).pString, string.Format(GameData._GAMEDATA_<uint, GameData._STRINGDATA_>.GetData(553u).pString, GData.PlayerParams.m_pName, GameData._GAMEDATA_<uint, GameData._STRINGDATA_>.GetData(551u).pString, m_Heros[m_NowPage].HeroData.Rank, m_Heros[m_NowPage].HeroData.pName), GameData._GAMEDATA_<uint, GameData._STRINGDATA_>.GetData(555u).pString, string.Empty, string.Empty, string.Empty, string.Empty);
		NowLoading.DestroyNowLoading();
	}

	private void FBShareResponse(string msg)
	{
		CommonAskWnd.CreateCommonAskWnd(string.Empty, msg, null, null);
	}

	private void onStep1()
	{
		m_Next.functionName = "StartPlayAnime";
		m_Step1.gameObject.SetActive(true);
		m_Step2.gameObject.SetActive(false);
		m_Step3.gameObject.SetActive(false);
		if (m_Tutorial)
		{
			OnStep3();
		}
	}

	/// <summary>
	/// Clearing the button makes taps do nothing until Spark finishes and sets OnStep3.
	/// </summary>
	private void OnStep2()
	{
		m_Next.functionName = string.Empty;
		m_Step2.gameObject.SetActive(true);
		StartCoroutine(Spark());
	}

	/// <summary>
	/// Destroys steps one and two and the background, then moves every model under m_SDGrid2,
	/// hidden, at the origin. That move must come before DragFunc(0), whose SetDetail then
	/// activates only the first hero's model in its new place. Unlocking the main screen lets
	/// LateUpdate start culling.
	/// </summary>
	private void OnStep3()
	{
		m_Finger.gameObject.SetActive(false);
		m_MainScreenControll.m_NowBG.SetActive(true);
		m_Step2.gameObject.SetActive(false);
		m_Step3.gameObject.SetActive(true);
		UnityEngine.Object.Destroy(m_Step1);
		UnityEngine.Object.Destroy(m_Step2);
		UnityEngine.Object.Destroy(m_Background);
		foreach (Animation heroAnime in m_HeroAnimes)
		{
			heroAnime.gameObject.SetActive(false);
			heroAnime.transform.parent = m_SDGrid2;
			heroAnime.transform.localPosition = Vector3.zero;
			heroAnime.transform.localScale = new Vector3(1f, 1f, -1f);
			NGUITools.SetLayer(heroAnime.gameObject, m_SDGrid2.gameObject.layer);
		}
		m_MainScreenControll.m_UpInfo.SetActive(true);
		m_MainScreenControll.m_DownBtn.SetActive(true);
		DragFunc(0);
		MainScreenControll.g_Lock = false;
		m_Finish = true;
		StartCoroutine(LeftRightShake());
	}

	/// <summary>
	/// The lock check makes repeated Back calls leave only once.
	/// </summary>
	public override void Back()
	{
		if (!MainScreenControll.g_Lock)
		{
			MainScreenControll.g_Lock = true;
			Leave(null);
		}
	}

	public override void Leave(BaseWnd Next)
	{
		m_MainScreenControll.LoadNextWnd(Next);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void StopPlay()
	{
		m_Play = false;
	}

	/// <summary>
	/// Invoked by name from m_Next. It swaps the button to StopPlay so a second tap skips ahead,
	/// plays the door until it ends or is skipped, then plays the light effect for its particle
	/// duration, ends the door and reveals the heroes.
	/// </summary>
	private IEnumerator StartPlayAnime()
	{
		m_Finger.gameObject.SetActive(false);
		m_Next.functionName = "StopPlay";
		float timeStart = 0f;
		GameObject lightGO = GData.dataLoadManager.LoadObject("Data/par10015/par10015");
		if (lightGO != null)
		{
			lightGO = (UnityEngine.Object.Instantiate(lightGO) as GameObject);
			lightGO.SetActive(false);
			lightGO.transform.parent = m_SDGrid.gameObject.transform;
			NGUITools.SetLayer(lightGO, m_SDGrid.gameObject.layer);
			lightGO.transform.localPosition = new Vector3(0f, 0f, -15f);
			lightGO.AddComponent<ParticleScaler>();
			ParticleSystem[] componentsInChildren = lightGO.GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem particleSystem in componentsInChildren)
			{
				particleSystem.gameObject.AddComponent<ParticleScaler>();
			}
		}
		// Reset here so a StopPlay from an earlier tap does not carry over.
		m_Play = true;
		if ((bool)m_KururuAnime)
		{
			m_KururuAnime.CrossFade("fp_3", 0.1f);
			m_KururuAnime.wrapMode = WrapMode.Once;
		}
		m_Door.Play();
		while (m_Door.m_Play && m_Play)
		{
			yield return null;
		}
		// After a skip m_Play is false, so the light stays hidden and the next wait exits at once.
		lightGO.SetActive(m_Play);
		timeStart = Time.time;
		while (Time.time - timeStart < lightGO.particleSystem.duration && m_Play)
		{
			yield return null;
		}
		m_Door.End();
		m_Play = false;
		m_Next.functionName = string.Empty;
		UnityEngine.Object.Destroy(lightGO);
		ShowHeros();
	}

	private void ShowHeros()
	{
		if ((bool)m_KururuAnime)
		{
			m_KururuAnime.gameObject.SetActive(false);
		}
		foreach (Animation heroAnime in m_HeroAnimes)
		{
			heroAnime.gameObject.SetActive(true);
		}
		OnStep2();
	}

	/// <summary>
	/// Shows the slots in pairs 0 and 9, 1 and 8, through 4 and 5, at 0.2 s steps, skipping slots
	/// without hero data, then routes the next tap to OnStep3.
	/// </summary>
	private IEnumerator Spark()
	{
		int start = 0;
		int end = 9;
		for (int i = 0; i < 5; i++)
		{
			if (m_HeroPhoto[start + i].m_HeroData != null)
			{
				m_HeroPhoto[start + i].gameObject.SetActive(true);
			}
			if (m_HeroPhoto[end - i].m_HeroData != null)
			{
				m_HeroPhoto[end - i].gameObject.SetActive(true);
			}
			yield return new WaitForSeconds(0.2f);
		}
		m_Next.functionName = "OnStep3";
	}

	/// <summary>
	/// Puts model i at row i of m_Position plus GetRandomInt(0, 3) jitter on x and y. It then sorts
	/// by y ascending and sets z = -150 + 15j, so ten models get z from -150 up to -15 in order of
	/// height.
	/// </summary>
	private void RandomPosition()
	{
		for (int i = 0; i < m_HeroAnimes.Count; i++)
		{
			float num = TELRELIN.Utility.GetRandomInt(0, 3) + m_Position[i, 0];
			float num2 = TELRELIN.Utility.GetRandomInt(0, 3) + m_Position[i, 1];
			if (m_HeroAnimes[i] != null)
			{
				m_HeroAnimes[i].transform.localPosition = new Vector3(num, num2, m_Position[i, 2]);
			}
		}
		// List.Sort is not stable, so models with equal y may end in either order.
		m_HeroAnimes.Sort((Animation a, Animation b) => a.gameObject.transform.localPosition.y.CompareTo(b.gameObject.transform.localPosition.y));
		for (int j = 0; j < m_HeroAnimes.Count; j++)
		{
			if (m_HeroAnimes[j] != null)
			{
				m_HeroAnimes[j].transform.localPosition = new Vector3(m_HeroAnimes[j].transform.localPosition.x, m_HeroAnimes[j].transform.localPosition.y, -150 + j * 15);
			}
		}
	}

	/// <summary>
	/// Moves the finger along a diagonal: x = s and y = -s, where s = 15·sin(2πt) + 15 ranges from
	/// 0 to 30 with a 1 s period. Ends when the finger is hidden or destroyed.
	/// </summary>
	private IEnumerator FingerShake()
	{
		if (m_Finger != null)
		{
			float startTime = Time.time;
			while (m_Finger != null && m_Finger.gameObject.activeSelf)
			{
				float num = Mathf.Sin((Time.time - startTime) % 1f * 2f * (float)Math.PI) * 15f + 15f;
				m_Finger.transform.localPosition = new Vector3(num, 0f - num, m_Finger.transform.localPosition.z);
				yield return null;
			}
		}
	}

	/// <summary>
	/// The phase (t mod 0.5)·2π only spans 0 to π, so the sine stays between 0 and 1. Each half
	/// second both arrows push up to 5 units outward, in opposite directions, and come back. Stops
	/// when both arrows are inactive or either is destroyed, then resets them.
	/// </summary>
	private IEnumerator LeftRightShake()
	{
		if (m_Left != null && m_Right != null)
		{
			float startTime = Time.time;
			while (m_Left != null && m_Right != null && (m_Left.activeSelf || m_Right.activeSelf))
			{
				float num = Mathf.Sin((Time.time - startTime) % 0.5f * 2f * (float)Math.PI) * 5f;
				m_Left.transform.localPosition = m_leftStartPosition + new Vector3(0f - num, 0f, 0f);
				m_Right.transform.localPosition = m_rightStartPosition + new Vector3(num, 0f, 0f);
				yield return null;
			}
			m_Left.transform.localPosition = m_leftStartPosition;
			m_Right.transform.localPosition = m_rightStartPosition;
		}
	}
}
