/*
 * Shows a hero detail window that pairs a horizontal strip of hero photos with a panel of the
 * selected hero's stats, skills, equipment, stars and lock state. Open chooses the hero list
 * (summon results, a book list or the player's own heroes), lays out the photo strip and jumps to
 * the current hero. Dragging to another page calls SetData, which redraws the panel and re-applies
 * whichever of the three tabs is visible. Tab switches restart marquee coroutines for long
 * explanation texts and a shake of the left and right arrows. The combine, equip, auto-equip,
 * friend-lock and friend-delete actions each return at once if MainScreenControll.g_Lock is
 * already held, and take it otherwise.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols.GameClient;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class HeroDetail : BaseWnd {
    /// <summary>
    /// Selects how the photo strip behaves. ALL builds a scrollable strip from the whole list and
    /// refreshes it every frame in LateUpdate. SOLO and FRIEND show one photo and disable the drag
    /// collider. FRIEND also hides the equipment slots and shows the friend lock and delete
    /// controls.
    /// </summary>
    public enum DetailType
    {
        SOLO,
        ALL,
        FRIEND,
    }

    public Transform m_BG;
    public Transform m_SD;
    /// <summary>
    /// Paged photo list. Its panel clip range and grid position decide which PhotoSets are visible,
    /// and its drag callback is DragFunc.
    /// </summary>
    public CommonList m_Photos;
    /// <summary>
    /// Template that is instantiated for the first photo of each column group and for the first and
    /// last hero.
    /// </summary>
    public PhotoSet m_CachedPhoto;
    /// <summary>
    /// Border object placed just outside the first and last photo in ALL mode, and left of the
    /// single photo otherwise.
    /// </summary>
    public GameObject m_Border;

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

    public UILabel m_FriendLockLabel;

    public BoxCollider m_PhotoDrag;

    /// <summary>
    /// Rest positions of the four explanation labels, captured in Awake. The marquee coroutines
    /// move the labels away from these positions and put them back.
    /// </summary>
    private Vector3 m_PecStartPos;
    private Vector3 m_SkillStartPos;
    private Vector3 m_Normal1StartPos;
    private Vector3 m_Normal2StartPos;

    public UILabel m_DetailName;
    public UISprite m_DetailElement;
    public UILabel m_DetailLV;
    public UILabel m_DetailHP;
    public UILabel m_DetailATK;
    public UILabel m_DetailDEF;
    public UILabel m_DetailResume;
    public UILabel m_DetailSP;
    public UILabel m_DetailCOST;
    public UILabel m_DetailPecliarity;
    public UILabel m_DetailPecExplain;
    public UISprite m_HeroLock;
    public UILabel m_HeroLockLabel;
    public UISprite m_Equip1Lock;
    public UILabel m_Equip1LockLabel;
    public UISprite m_Equip2Lock;
    public UILabel m_Equip2LockLabel;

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

    /// <summary>
    /// One star object per rank step and one cached background per element. SetData indexes m_BGs
    /// with Element - 1, so Element must lie in 1..6.
    /// </summary>
    public GameObject[] m_Stars = new GameObject[6];
    public GameObject[] m_BGs = new GameObject[6];

    public ItemSet m_Equip1;
    public ItemSet m_Equip2;

    /// <summary>
    /// Distance in local units that a marquee label moves each frame while it scrolls.
    /// </summary>
    public float m_MarqueeSpeed = 0.5f;

    /// <summary>
    /// Horizontal spacing between photos, with photo N placed at x = N * m_PhotoDis. It is also the
    /// distance over which a photo fades out and the margin added to the visible window in
    /// RefreshData.
    /// </summary>
    public float m_PhotoDis = 800;

    /// <summary>
    /// Sprites showing the exceed count. The first Hero.exceed sprites are shown and the rest are
    /// hidden.
    /// </summary>
    public List<UISprite> m_DetailExceedTimes = new List<UISprite>();

    /// <summary>
    /// The Can* flags decide in SetData whether the combine, auto-equip and lock buttons are shown.
    /// SetFriend turns all three off.
    /// </summary>
    [HideInInspector]
    public bool CanCombine = true;

    [HideInInspector]
    public bool CanAutoEquip = true;

    [HideInInspector]
    public bool CanLock = true;

    /// <summary>
    /// EquipShow false hides both equipment slots. EquipFlag false makes EquipItem return without
    /// opening the equip window.
    /// </summary>
    [HideInInspector]
    public bool EquipShow = true;

    [HideInInspector]
    public bool EquipFlag = true;

    /// <summary>
    /// m_Heros is the list the strip is built from and the list DragFunc indexes. LoadPhoto fills
    /// it from one of the other two lists or from the player's heroes.
    /// </summary>
    private List<DB_HERO_DATA> m_Heros = new List<DB_HERO_DATA>();
    private List<DB_HERO_DATA> m_CallHeros = new List<DB_HERO_DATA>();
    private List<DB_HERO_DATA> m_HeroBooks = new List<DB_HERO_DATA>();

    /// <summary>
    /// When true, LoadPhoto uses m_CallHeros before it checks m_IsBookList.
    /// </summary>
    private bool bForCallHero = false;

    /// <summary>
    /// Book lists are matched on heroID when Open looks for the current page. Other lists are
    /// matched on uniqID.
    /// </summary>
    private bool m_IsBookList = false;

    private DB_HERO_DATA m_Hero;

    private Material m_Mat;

    private M2C_DB_FRIEND_DATA m_Friend;

    private Animation m_SDAnime;

    public DetailType m_DetailType = DetailType.ALL;

    public GameObject m_Left;
    public GameObject m_Right;

    private Vector3 m_leftStartPosition;
    private Vector3 m_rightStartPosition;

    /// <summary>
    /// Resources path of the window prefab, used by both Create and Resume.
    /// </summary>
    static string m_Path = "THSGUIEx/HeroWnd/HeroDetail";

    /// <summary>
    /// Records the rest positions before any coroutine can move the labels or arrows, so later
    /// resets return the controls to where the layout placed them.
    /// </summary>
    void Awake()
    {
        if (m_DetailPecExplain != null)
        {
            m_PecStartPos = m_DetailPecExplain.transform.localPosition;
        }
        if (m_DetailSkillExplain != null)
        {
            m_SkillStartPos = m_DetailSkillExplain.transform.localPosition;
        }
        if (m_DetailNormalAttack1Explain != null)
        {
            m_Normal1StartPos = m_DetailNormalAttack1Explain.transform.localPosition;
        }
        if (m_DetailNormalAttack2Explain != null)
        {
            m_Normal2StartPos = m_DetailNormalAttack2Explain.transform.localPosition;
        }

        if (m_Left != null)
            m_leftStartPosition = m_Left.transform.localPosition;
        if (m_Right != null)
            m_rightStartPosition = m_Right.transform.localPosition;
    }

    /// <summary>
    /// In ALL mode, re-evaluates photo visibility and fade after each frame while the list panel
    /// reports visibility checking and no other action holds the global lock.
    /// </summary>
    void LateUpdate()
    {
        if (m_Photos.gameObject.activeInHierarchy)
        {
            if (m_Photos.m_ListPanel.CheckVisibility && MainScreenControll.g_Lock == false && m_DetailType == DetailType.ALL)
            {
                RefreshData();
            }
        }
    }

    /// <summary>
    /// 刷新界面显示内容
    /// </summary>
    private void RefreshData()
    {
        // Builds the visible window in grid-local coordinates: the clip rectangle, moved by the
        // grid offset and widened by half a photo spacing on each side. For example, clipRange.x =
        // 0, z = 800, grid x = -1600 and m_PhotoDis = 800 give Left = 800 and Right = 2400, so the
        // photos centred at 800, 1600 and 2400 (heroes 1, 2 and 3) stay enabled.
        float Left = m_Photos.m_ListPanel.clipRange.x - m_Photos.m_ListPanel.clipRange.z / 2.0f - m_Photos.m_Grid.transform.localPosition.x - m_PhotoDis / 2;
        float Right = m_Photos.m_ListPanel.clipRange.x + m_Photos.m_ListPanel.clipRange.z / 2.0f - m_Photos.m_Grid.transform.localPosition.x + m_PhotoDis / 2;
        float Bottom = m_Photos.m_ListPanel.clipRange.y - m_Photos.m_ListPanel.clipRange.w / 2.0f - m_Photos.m_Grid.transform.localPosition.y - m_PhotoDis / 2;
        float Top = m_Photos.m_ListPanel.clipRange.y + m_Photos.m_ListPanel.clipRange.w / 2.0f - m_Photos.m_Grid.transform.localPosition.y + m_PhotoDis / 2;

        foreach (PhotoSet Set in m_Photos.m_Grid.GetComponentsInChildren<PhotoSet>(true))
        {
            // Photos outside the window are disabled and skipped, so only those near the view are
            // refreshed and repositioned.
            Set.enabled = Set.Center.x >= Left && Set.Center.x <= Right && Set.Center.y >= Bottom && Set.Center.y <= Top;
            if (Set.enabled)
            {
                Set.Refresh();
                Set.transform.localPosition = Set.Center;
				// Fades a photo by its offset from the panel centre. An offset of 400 with spacing
				// 800 gives (1 - 0.5)^0.25 ≈ 0.84, and an offset of 0 gives 1. Offsets of
				// m_PhotoDis or more become fully transparent.
				if(Set.Center.x + m_Photos.m_ListPanel.transform.localPosition.x < m_PhotoDis)
				{
                	Set.m_Photo.alpha = Mathf.Pow(1.0f - Mathf.Abs(Set.Center.x + m_Photos.m_ListPanel.transform.localPosition.x) / m_PhotoDis, 0.25f);
                	Set.m_Shadow.alpha = Mathf.Pow(1.0f - Mathf.Abs(Set.Center.x + m_Photos.m_ListPanel.transform.localPosition.x) / m_PhotoDis, 0.25f);
				}
				else
				{
					Set.m_Photo.alpha = 0f;
					Set.m_Shadow.alpha = 0f;
				}
            }
        }

        // The panel is refreshed after all PhotoSets change, so the new enable states and alphas
        // are drawn.
        m_Photos.m_ListPanel.Refresh();
    }

    /// <summary>
    /// Shows one owned hero without the scrollable strip. SetData runs only after the mode is set
    /// because SetData reads m_DetailType.
    /// </summary>
    public void SetSoloHero(DB_HERO_DATA Hero)
    {
        m_DetailType = DetailType.SOLO;
        SetData(Hero);
    }

    /// <summary>
    /// Shows a friend's leader. Combine, auto-equip, lock and equip are turned off before SetData
    /// so that the buttons come up hidden.
    /// </summary>
    public void SetFriend(M2C_DB_FRIEND_DATA Friend)
    {
        m_DetailType = DetailType.FRIEND;
        m_Friend = Friend;
        CanCombine = false;
        CanAutoEquip = false;
        CanLock = false;
        EquipFlag = false;
        SetData(Friend.Leader);
    }

    /// <summary>
    /// 创建详情界面实例
    /// </summary>
    /// <returns></returns>
    public static HeroDetail Create()
    {
        // Loads the prefab and records the instance on its own component, which BaseWnd uses as
        // m_Instance.
        HeroDetail wnd = ((GameObject)GameObject.Instantiate(Resources.Load(m_Path))).GetComponent<HeroDetail>();
        wnd.m_Instance = wnd.gameObject;
        return wnd;
    }

    /// <summary>
    /// 重载函数完成界面重建的过程
    /// </summary>
    /// <returns>新生成的界面对象</returns>
    public override BaseWnd Resume()
    {
        // Instantiates again only when the previous instance is gone. The current hero and detail
        // type are then copied onto that instance's component, which is redrawn through SetData.
        if (null == m_Instance)
        {
            m_Instance = (GameObject)GameObject.Instantiate(Resources.Load(m_Path));
        }
        HeroDetail NewDetail = m_Instance.GetComponent<HeroDetail>();
        NewDetail.m_Instance = m_Instance;
        NewDetail.m_Hero = m_Hero;
        NewDetail.m_DetailType = m_DetailType;
        NewDetail.SetData(m_Hero);
        return NewDetail;
    }

    public override void Open()
    {
        // The strip is rebuilt before the page lookup, because LoadPhoto replaces m_Heros.
        LoadPhoto();
        m_Photos.m_DragEventFunc = DragFunc;

        int Number;

        if (m_IsBookList)
        {
            // FindIndex returns -1 when the current hero is not in the list, and the else branch
            // then falls back to the first page.
            Number = m_Heros.FindIndex(x => x.heroID.Equals(m_Hero.heroID));
        }
        else
        {
            Number = m_Heros.FindIndex(x => x.uniqID.Equals(m_Hero.uniqID));
        }


        if (Number >= 0)
        {
            m_Photos.SetPage(Number);   // 跳转到指定位置
        }
        else
        {
            m_Photos.SetPage(0);
        }

        // Re-applies whichever tab is visible, so its marquee and model start for the hero that is
        // shown.
        if (m_ActivePage.activeSelf)
        {
            ActiveSkillPage();
        }
        else if (m_SpecialPage.activeSelf)
        {
            SpecialSkillPage();
        }
        else if (m_IntroductionPage.activeSelf)
        {
            IntroductionPage();
        }

        m_Photos.checkPageBtn();

        // Releases the global lock, so an action that opened this window with the lock held gets
        // it back here.
        MainScreenControll.g_Lock = false;
    }

    public override void Leave(BaseWnd Next)
    {
        // Hands this window object to the main screen controller for deletion and starts the
        // transition to Next.
        m_MainScreenControll.m_DelWnd = this.gameObject;
        m_MainScreenControll.AddMarkEffect(Next);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Destroys m_Mat only when it has been set, because materials are not freed with the
        // GameObject.
        if (null != m_Mat)
        {
            GameObject.Destroy(m_Mat);
        }
    }

    /// <summary>
    /// 加载图片缓存信息
    /// </summary>
    private void LoadPhoto()
    {
        // Clears the old list and destroys every existing photo and border. DetachChildren empties
        // the grid at once because Destroy only takes effect at the end of the frame.
        m_Heros.Clear();

        for (int i = 0; i < m_Photos.m_Grid.childCount; i++)
        {
            GameObject.Destroy(m_Photos.m_Grid.GetChild(i).gameObject);
        }
        m_Photos.m_Grid.DetachChildren();

        if (bForCallHero)
        {
            m_Heros = m_CallHeros;
        }
        else
        {
            if (m_IsBookList)
            {
                m_Heros = m_HeroBooks;
            }
            else
            {
                m_Heros = GData.PlayerParams.GetHeroList();
            }
        }

        // The list control is told the page count before any photos are created.
        m_Photos.LoadData(m_Heros.Count);
        if (m_DetailType == DetailType.ALL)
        {
            // Photos are created in five interleaved chains. Chain j holds heroes j, j+5, j+10 and
            // so on, and every photo after the first in a chain is cloned from the previous one.
            // With 7 heroes, hero 0 gets a left border at -340, hero 6 gets a right border at
            // 6*800+350 = 5150, and hero 5 heads its own chain because hero 0 never sets PreSet.
            for (int j = 0; j < 5; j++)
            {
                PhotoSet PreSet = null;
                for (int i = 0; ; i++)
                {
                    int Number = i * 5 + j;
                    if (Number >= m_Heros.Count)
                    {
                        break;
                    }

                    Vector3 Pos = new Vector3(Number * m_PhotoDis, 0, 0);

                    if (Number < m_Heros.Count)
                    {
                        // The first and last heroes always get their own instance and a border.
                        // Because of this they never serve as a clone source for their chain.
                        if (Number == 0 || Number == m_Heros.Count - 1)
                        {
                            PhotoSet Photo = GameObject.Instantiate(m_CachedPhoto) as PhotoSet;
                            Photo.transform.parent = m_Photos.m_Grid;
                            Photo.transform.localPosition = Pos;

                            Photo.Center = Pos;
                            Photo.m_ReleaseFunc = m_Photos.Release;
                            Photo.SetData(m_Heros[Number]);

                            if (Number == 0)
                            {
                                GameObject Left = GameObject.Instantiate(m_Border) as GameObject;
                                Left.transform.parent = m_Photos.m_Grid;
                                Left.transform.localPosition = Pos + new Vector3(-340, 0, 0);
                            }
                            else
                            {
                                GameObject Left = GameObject.Instantiate(m_Border) as GameObject;
                                Left.transform.parent = m_Photos.m_Grid;
                                Left.transform.localPosition = Pos + new Vector3(350, 0, 0);
                            }
                        }
                        else
                        {
                            if (PreSet == null)
                            {
                                PreSet = GameObject.Instantiate(m_CachedPhoto) as PhotoSet;
                                PreSet.transform.parent = m_Photos.m_Grid;
                                PreSet.transform.localPosition = Pos;

                                PreSet.Center = Pos;
                                PreSet.m_ReleaseFunc = m_Photos.Release;
                                PreSet.SetData(m_Heros[Number]);
                            }
                            else
                            {
                                // Later photos in a chain come from Clone of the previous one and
                                // get SetHeroData instead of SetData.
                                PreSet = PreSet.Clone();
                                PreSet.Center = Pos;
                                PreSet.m_ReleaseFunc = m_Photos.Release;
                                PreSet.SetHeroData(m_Heros[Number]);
                            }
                        }
                    }
                }
            }

            // Runs one visibility and fade pass at once, so the strip is correct before the first
            // LateUpdate.
            RefreshData();
        }
        else
        {
            // Non-ALL modes show one photo at the origin for m_Hero, with a border to its left and
            // page count 0.
            m_Photos.LoadData(0);

            GameObject Left = GameObject.Instantiate(m_Border) as GameObject;
            Left.transform.parent = m_Photos.m_Grid;
            Left.transform.localPosition = new Vector3(-340, 0, 0);

            PhotoSet Photo = GameObject.Instantiate(m_CachedPhoto) as PhotoSet;
            Photo.transform.parent = m_Photos.m_Grid;
            Photo.transform.localPosition = Vector3.zero;
            Photo.m_ReleaseFunc = m_Photos.Release;
            Photo.SetData(m_Hero);
        }
    }

    /// <summary>
    /// 拖拽回调函数
    /// </summary>
    /// <param name="NowPage">目标页</param>
    private void DragFunc(int NowPage)
    {
        // Ignores pages past the end of the list, because there is no hero to show for them.
        if (NowPage >= m_Heros.Count)
        {
            return;
        }

        SetData(m_Heros[NowPage]);

        foreach (PhotoSet Photo in m_Photos.m_Grid.GetComponentsInChildren<PhotoSet>(true))
        {
            // After a drag only the photo whose x equals the clip centre is fully shown. Every
            // other photo is hidden until RefreshData fades them in again.
            if (Photo.transform.localPosition.x != m_Photos.m_ListPanel.clipRange.x)
            {
                Photo.m_Photo.alpha = 0f;
                Photo.m_Shadow.alpha = 0f;
            }
            else
            {
                Photo.m_Photo.alpha = 1f;
                Photo.m_Shadow.alpha = 1f;
            }
        }
    }

    /// <summary>
    /// 设置指定数据
    /// </summary>
    /// <param name="Hero">指定数据</param>
    public void SetData(DB_HERO_DATA Hero)
    {
        // A null hero leaves the display and m_Hero unchanged.
        if (Hero == null)
        {
            return;
        }

        m_Hero = Hero;

		// Stops running marquee and shake coroutines, so none of them keeps moving a label for the
		// previous hero. The tab call near the end starts them again.
		StopAllCoroutines();

        if (m_DetailName != null && Hero.HeroData != null)
        {
            m_DetailName.text = Hero.HeroData.pName;
        }

        if (m_DetailElement != null && Hero.HeroData != null)
        {
            m_DetailElement.spriteName = _HERODATA_.GetElement(Hero.HeroData.Element);
            m_DetailElement.MakePixelPerfect();

            // Element 1 maps to slot 0. The background for an element is loaded and given a
            // BoxCollider once, and later calls reuse it from m_BGs.
            int Number = Hero.HeroData.Element - 1;

            if (m_BGs[Number] == null)
            {
                m_BGs[Number] = GameObject.Instantiate(GData.dataLoadManager.LoadObject(_HERODATA_.GetDetailBG(Hero.HeroData.Element))) as GameObject;
                m_BGs[Number].transform.parent = m_BG;
                m_BGs[Number].transform.localPosition = Vector3.zero;
                m_BGs[Number].AddComponent<BoxCollider>();
            }

            // Only the current element's background stays active, and the cached others are
            // hidden.
            foreach (GameObject BG in m_BGs)
            {
                if (BG != null)
                {
                    BG.SetActive(BG == m_BGs[Number]);
                }
            }
        }

        if (m_DetailLV != null)
        {
            // Shows "MAX" when the level has reached the limit. Otherwise it shows "level/limit",
            // for example level 35 with limit 50 gives "35/50".
            if (Hero.level >= Hero.GetLevelLimit())
            {
                m_DetailLV.text = "MAX";
            }
            else
            {
                m_DetailLV.text = string.Format("{0}/{1}", Hero.level.ToString(), Hero.GetLevelLimit());
            }
        }

        if (m_DetailHP != null && Hero.Attr != null)
        {
            m_DetailHP.text = Hero.Attr.nMaxHP.ToString();
        }

        if (m_DetailATK != null && Hero.Attr != null)
        {
            m_DetailATK.text = Hero.Attr.nATK.ToString();
        }

        if (m_DetailDEF != null && Hero.Attr != null)
        {
            m_DetailDEF.text = Hero.Attr.nDEF.ToString();
        }

        if (m_DetailResume != null && Hero.Attr != null)
        {
            m_DetailResume.text = Hero.Attr.nResume.ToString();
        }

        if (m_DetailSP != null && Hero.Attr != null)
        {
            m_DetailSP.text = Hero.MaxSP().ToString();
        }

        if (m_DetailCOST != null && Hero.HeroData != null)
        {
            m_DetailCOST.text = Hero.HeroData.uCost.ToString();
        }

        if (m_DetailPecliarity != null && Hero.PeculiarityData != null)
        {
            m_DetailPecliarity.text = Hero.PeculiarityData.pName;
        }

        if (m_DetailPecExplain != null && Hero.PeculiarityData != null)
        {
            m_DetailPecExplain.text = Hero.PeculiarityData.pCommon;
        }

        if (m_DetailSkill != null && Hero.MagicData != null)
        {
            m_DetailSkill.text = Hero.MagicData.pName;
        }

        if (m_DetailSkillExplain != null && Hero.MagicData != null)
        {
            m_DetailSkillExplain.text = Hero.MagicData.pComment;
        }

        if (m_DetailSkillLevel != null && Hero.MagicData != null)
        {
            m_DetailSkillLevel.text = "Lv." + Hero.MagicData.cLevel.ToString();
        }

        if (m_DetailSkillElement != null && Hero.HeroData != null)
        {
            m_DetailSkillElement.spriteName = _HERODATA_.GetElement(Hero.HeroData.Element);
            m_DetailSkillElement.MakePixelPerfect();
        }

        if (m_DetailSkillSP != null && Hero.MagicData != null)
        {
            m_DetailSkillSP.text = Hero.MagicData.nCostBall.ToString();
        }

        if (m_DetailNormalAttack1 != null && Hero.NormalSkill1 != null)
        {
            m_DetailNormalAttack1.text = Hero.NormalSkill1.pName;
        }

        if (m_DetailNormalAttack1Explain != null && Hero.NormalSkill1 != null)
        {
            m_DetailNormalAttack1Explain.text = Hero.NormalSkill1.pComment;
        }

        if (m_DetailNormalAttack2 != null && Hero.NormalSkill2 != null)
        {
            m_DetailNormalAttack2.text = Hero.NormalSkill2.pName;
        }

        if (m_DetailNormalAttack2Explain != null && Hero.NormalSkill2 != null)
        {
            m_DetailNormalAttack2Explain.text = Hero.NormalSkill2.pComment;
        }

        if (m_DetailIntroduction != null && Hero.HeroData != null)
        {
            m_DetailIntroduction.text = Hero.HeroData.pComment;
        }

        if (m_AutoEquip != null)
        {
            m_AutoEquip.SetActive(CanAutoEquip);
        }

        if (m_Combine != null)
        {
            m_Combine.SetActive(CanCombine);
        }

        if (m_LockObj != null)
        {
            m_LockObj.SetActive(CanLock);
        }

        if (Hero.HeroData != null)
        {
            SetStar(Hero.HeroData.Rank);
        }

        if (m_Equip1 != null && m_Equip2 != null)
        {
            // Friend views and EquipShow == false hide both slot parents. Otherwise each slot is
            // shown only when its item id is non-zero and found in the player's item table.
            if (m_DetailType == DetailType.FRIEND || EquipShow == false)
            {
                m_Equip1.transform.parent.gameObject.SetActive(false);
                m_Equip2.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                m_Equip1.transform.parent.gameObject.SetActive(true);
                m_Equip2.transform.parent.gameObject.SetActive(true);

                DB_ITEM_DATA TempItem = null;

                if (Hero.equip1 != 0 && GData.PlayerParams.m_Items.TryGetValue(Hero.equip1, out TempItem))
                {
                    m_Equip1.gameObject.SetActive(true);
                    m_Equip1.SetData(TempItem);
                }
                else
                {
                    m_Equip1.gameObject.SetActive(false);
                }

                if (Hero.equip2 != 0 && GData.PlayerParams.m_Items.TryGetValue(Hero.equip2, out TempItem))
                {
                    m_Equip2.gameObject.SetActive(true);
                    m_Equip2.SetData(TempItem);
                }
                else
                {
                    m_Equip2.gameObject.SetActive(false);
                }
            }
        }

        if (m_DetailExceedTimes.Count > 0)
        {
            for (int i = 0; i < m_DetailExceedTimes.Count; i++)
            {
                // Sprite i is shown when i < exceed. With 5 sprites and exceed 2, the first two
                // are shown.
                m_DetailExceedTimes[i].gameObject.SetActive(i < Hero.exceed);
            }
        }

        // Lock state is read from a per-hero PlayerPrefs key. A missing key or a value of 0 means
        // unlocked, which draws the lock icon with a grey shader and a grey label.
        if (PlayerPrefs.GetInt(Hero.uniqID.ToString() + "_HeroLock", 0) == 0)
        {
            if (m_HeroLock != null)
            {
                if (m_Mat == null)
                {
                    // Copies the material before changing its shader, so the shared atlas material
                    // is not greyed for other sprites.
                    m_HeroLock.material = new Material(m_HeroLock.material);
                    m_HeroLock.material.shader = Shader.Find("TELRELIN/GuiGray");
                }
                else
                {
                    m_HeroLock.material = m_Mat;
                }
                m_HeroLockLabel.color = new Color(125 / 255.0f, 125 / 255.0f, 125 / 255.0f);
            }
        }
        else
        {
            // The locked state restores the atlas material and a white label.
            m_HeroLock.material = m_HeroLock.atlas.spriteMaterial;
            m_HeroLockLabel.color = new Color(1, 1, 1);
        }

        // Re-applies the visible tab after the labels change. This restarts the marquee, which
        // measures text lengths, and reloads the model on the introduction tab.
        if (m_ActivePage.activeSelf)
        {
            ActiveSkillPage();
        }
        else if (m_SpecialPage.activeSelf)
        {
            SpecialSkillPage();
        }
        else if (m_IntroductionPage.activeSelf)
        {
            IntroductionPage();
        }

        if (m_PhotoDrag != null)
        {
            // Dragging is only possible in ALL mode.
            m_PhotoDrag.enabled = m_DetailType == DetailType.ALL;
        }

        if (m_FriendLock != null)
        {
            m_FriendLock.SetActive(m_DetailType == DetailType.FRIEND);
            // The label text is chosen from the string table by whether the friend is locked.
            m_FriendLockLabel.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData((m_Friend != null && m_Friend.IsLock()) ? 313u : 312u).pString;
        }

        if (m_FriendDelete != null)
        {
            // The delete button appears only for a friend who is not locked.
            m_FriendDelete.SetActive(m_DetailType == DetailType.FRIEND && m_Friend != null && !m_Friend.IsLock());
        }
    }

    /// <summary>
    /// Plays one of four animations on the loaded model, chosen by the range of values 0-99,
    /// 100-199, 200-299 or 300 and above, and plays it once.
    /// </summary>
    private void AnimeTouch()
    {
        if (m_SDAnime == null)
        {
            return;
        }

        int Random = Utility.GetRandomInt(400);

        if (Random >= 300)
        {
            m_SDAnime.Play("fp");
        }
        else if (Random >= 200)
        {
            m_SDAnime.Play("at1");
        }
        else if (Random >= 100)
        {
            m_SDAnime.Play("at2");
        }
        else if (Random >= 0)
        {
            m_SDAnime.Play("at3");
        }
        m_SDAnime.wrapMode = WrapMode.Once;
    }

    /// <summary>
    /// The selected tab's label is white and its background gets z -8, the most negative of the
    /// three values used. Unselected labels are grey.
    /// </summary>
    private void ActiveSkillPage()
    {
        m_ActivePage.SetActive(true);
        m_SpecialPage.SetActive(false);
        m_IntroductionPage.SetActive(false);

        m_ActiveLabel.color = new Color(255 / 255.0f, 255 / 255.0f, 255 / 255.0f);
        m_SpecialLabel.color = new Color(128 / 255.0f, 128 / 255.0f, 128 / 255.0f);
        m_IntroductionLabel.color = new Color(128 / 255.0f, 128 / 255.0f, 128 / 255.0f);

        m_ActiveBG.transform.localPosition = new Vector3(m_ActiveBG.transform.localPosition.x,
                                                            m_ActiveBG.transform.localPosition.y,
                                                            -8);
        m_SpecialBG.transform.localPosition = new Vector3(m_SpecialBG.transform.localPosition.x,
                                                            m_SpecialBG.transform.localPosition.y,
                                                            -6);
        m_IntroductionBG.transform.localPosition = new Vector3(m_IntroductionBG.transform.localPosition.x,
                                                            m_IntroductionBG.transform.localPosition.y,
                                                            -5);

        // Positions must be reset before the reset targets below are computed. Each target is then
        // the rest position plus 265 or 210, the point from which scrolled text slides back in.
        ResetTextRunEffect();

        // Scrolls the peculiarity text when it is longer than 40 and the skill text when it is
        // longer than 32, as measured by GetTextLength.
        StartCoroutine(TextRunEffect(m_DetailPecExplain, m_PecStartPos, 40, new Vector3(m_DetailPecExplain.transform.localPosition.x + 265, m_DetailPecExplain.transform.localPosition.y, m_DetailPecExplain.transform.localPosition.z)));
        StartCoroutine(TextRunEffect(m_DetailSkillExplain, m_SkillStartPos, 32, new Vector3(m_DetailSkillExplain.transform.localPosition.x + 210, m_DetailSkillExplain.transform.localPosition.y, m_DetailSkillExplain.transform.localPosition.z)));
    }

    private void SpecialSkillPage()
    {
        m_ActivePage.SetActive(false);
        m_SpecialPage.SetActive(true);
        m_IntroductionPage.SetActive(false);

        m_ActiveLabel.color = new Color(128 / 255.0f, 128 / 255.0f, 128 / 255.0f);
        m_SpecialLabel.color = new Color(255 / 255.0f, 255 / 255.0f, 255 / 255.0f);
        m_IntroductionLabel.color = new Color(128 / 255.0f, 128 / 255.0f, 128 / 255.0f);

        m_ActiveBG.transform.localPosition = new Vector3(m_ActiveBG.transform.localPosition.x,
                                                            m_ActiveBG.transform.localPosition.y,
                                                            -5);
        m_SpecialBG.transform.localPosition = new Vector3(m_SpecialBG.transform.localPosition.x,
                                                            m_SpecialBG.transform.localPosition.y,
                                                            -8);
        m_IntroductionBG.transform.localPosition = new Vector3(m_IntroductionBG.transform.localPosition.x,
                                                            m_IntroductionBG.transform.localPosition.y,
                                                            -5);

        // The special tab scrolls both normal-attack explanations, each with a threshold of 40 and
        // a slide-in offset of 265.
        ResetTextRunEffect();

        StartCoroutine(TextRunEffect(m_DetailNormalAttack1Explain, m_Normal1StartPos, 40, new Vector3(m_DetailNormalAttack1Explain.transform.localPosition.x + 265, m_DetailNormalAttack1Explain.transform.localPosition.y, m_DetailNormalAttack1Explain.transform.localPosition.z)));
        StartCoroutine(TextRunEffect(m_DetailNormalAttack2Explain, m_Normal2StartPos, 40, new Vector3(m_DetailNormalAttack2Explain.transform.localPosition.x + 265, m_DetailNormalAttack2Explain.transform.localPosition.y, m_DetailNormalAttack2Explain.transform.localPosition.z)));
    }

    private void IntroductionPage()
    {
        m_ActivePage.SetActive(false);
        m_SpecialPage.SetActive(false);
        m_IntroductionPage.SetActive(true);

        m_ActiveLabel.color = new Color(128 / 255.0f, 128 / 255.0f, 128 / 255.0f);
        m_SpecialLabel.color = new Color(128 / 255.0f, 128 / 255.0f, 128 / 255.0f);
        m_IntroductionLabel.color = new Color(255 / 255.0f, 255 / 255.0f, 255 / 255.0f);

        m_ActiveBG.transform.localPosition = new Vector3(m_ActiveBG.transform.localPosition.x,
                                                            m_ActiveBG.transform.localPosition.y,
                                                            -5);
        m_SpecialBG.transform.localPosition = new Vector3(m_SpecialBG.transform.localPosition.x,
                                                            m_SpecialBG.transform.localPosition.y,
                                                            -6);
        m_IntroductionBG.transform.localPosition = new Vector3(m_IntroductionBG.transform.localPosition.x,
                                                            m_IntroductionBG.transform.localPosition.y,
                                                            -8);

        ResetTextRunEffect();

        // Replaces the model under m_SD. The old child is detached so that childCount drops at
        // once, the new model gets this window's layer on every child so the window's camera draws
        // it, and its z scale is flipped.
        if (m_SD != null && m_Hero != null && m_Hero.HeroData != null)
        {
            m_SDAnime = null;
            if (m_SD.childCount > 0)
            {
                GameObject.Destroy(m_SD.GetChild(0).gameObject);
                m_SD.DetachChildren();
            }
            Object SD = GData.dataLoadManager.LoadObject(m_Hero.HeroData.pModel);

            if (SD != null)
            {
                m_SDAnime = (GameObject.Instantiate(SD) as GameObject).GetComponent<Animation>();

                if (m_SDAnime != null)
                {
                    m_SDAnime.transform.parent = m_SD;

                    m_SDAnime.gameObject.layer = gameObject.layer;
                    foreach (Transform Child in m_SDAnime.transform.GetComponentsInChildren<Transform>(true))
                    {
                        Child.gameObject.layer = gameObject.layer;
                    }

                    m_SDAnime.transform.localPosition = Vector3.zero;
                    m_SDAnime.transform.localScale = new Vector3(1, 1, -1);
                    m_SDAnime.CrossFade("fp", 0.1f);
                    m_SDAnime.wrapMode = WrapMode.Once;
                }
            }
        }
    }

    /// <summary>
    /// Stops every coroutine, puts the four explanation labels back at their rest positions and
    /// restarts the arrow shake. Callers then start whatever marquees their tab needs.
    /// </summary>
    public void ResetTextRunEffect()
    {
        StopAllCoroutines();

        if (m_DetailPecExplain != null)
        {
            m_DetailPecExplain.transform.localPosition = m_PecStartPos;
        }
        if (m_DetailSkillExplain != null)
        {
            m_DetailSkillExplain.transform.localPosition = m_SkillStartPos;
        }
        if (m_DetailNormalAttack1Explain != null)
        {
            m_DetailNormalAttack1Explain.transform.localPosition = m_Normal1StartPos;
        }
        if (m_DetailNormalAttack2Explain != null)
        {
            m_DetailNormalAttack2Explain.transform.localPosition = m_Normal2StartPos;
        }

        StartCoroutine(LeftRightShake());
    }

    /// <summary>
    /// 设置星级显示
    /// </summary>
    /// <param name="Rank"></param>
    private void SetStar(byte Rank)
    {
        // Star i is shown when i < Rank, so rank 3 shows stars 0 to 2. Ranks above 6 show all six.
        for (int i = 0; i < m_Stars.Length; i++)
        {
            m_Stars[i].SetActive(i < Rank);
        }
    }

    /// <summary>
    /// Toggles the PlayerPrefs lock key. Unlocking deletes the key, which reads back as 0 through
    /// the default value, and SetData then redraws the icon.
    /// </summary>
    private void Lock()
    {
        string Key = m_Hero.uniqID.ToString() + "_HeroLock";

        int nIsEnable = PlayerPrefs.GetInt(Key, 0);

        if (nIsEnable == 0)
        {
            PlayerPrefs.SetInt(Key, 1);
        }
        else
        {
            PlayerPrefs.DeleteKey(Key);
        }

        SetData(m_Hero);
    }

    private void Combine()
    {
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        // Takes the lock and opens the combine window inactive for the current hero. This method
        // does not release the lock.
        MainScreenControll.g_Lock = true;

        HeroCombineControl Combine = ((GameObject)GameObject.Instantiate(Resources.Load("THSGUIEx/HeroWnd/HeroCombine"))).GetComponent<HeroCombineControl>();
        Combine.m_Instance = Combine.gameObject;
        Combine.SetData(m_Hero);
        Combine.gameObject.SetActive(false);
        Leave(Combine);
    }

    private void FriendLock()
    {
        if (MainScreenControll.g_Lock || m_Friend == null)
        {
            return;
        }
        MainScreenControll.g_Lock = true;

        // Asks the server for the opposite of the friend's current lock state. The lock stays held
        // after the post.
        C2M_LockFriend LockFriend = new C2M_LockFriend();
        LockFriend.FriendID = m_Friend.pFriendID;
        LockFriend.IsLock = !m_Friend.IsLock();
        NetworkTask.PostPacket(LockFriend, this);
    }

    /// <summary>
    /// Takes the lock and asks to confirm. It is released by IsCancel, OnTimeout or
    /// FriendDeleteResponse.
    /// </summary>
    private void FriendDelete()
    {
        if (MainScreenControll.g_Lock || m_Friend == null)
        {
            return;
        }
        MainScreenControll.g_Lock = true;
        CommonAskWnd.CreateCommonYesNoWnd(_GAMEDATA_<uint, _STRINGDATA_>.GetData(314).pString, IsOK, IsCancel);
    }

    // 是否删除好友确认
    private bool IsOK()
    {
        // Sends the delete request with the friend id and the player's m_pInviteId. The lock is
        // not released here.
        C2M_DelFriend kC2M_DelFriend = new C2M_DelFriend();
        kC2M_DelFriend.pFriendID = m_Friend.pFriendID;
        kC2M_DelFriend.pUserID = GData.PlayerParams.m_pInviteId;
        NetworkTask.PostPacket(kC2M_DelFriend, this);
        return true;
    }

    // 取消删除好友
    private bool IsCancel()
    {
        MainScreenControll.g_Lock = false;
        return true;
    }

    public void FriendDeleteResponse()
    {
        MainScreenControll.g_Lock = false;
        // Releases the lock and then navigates back.
        Back();
    }

    // 带取消按钮的倒计界面超时回调函数
    private void OnTimeout()
    {
        MainScreenControll.g_Lock = false;
    }

    private void Equip1()
    {
        EquipItem(1);
    }

    private void Equip2()
    {
        EquipItem(2);
    }

    /// <summary>
    /// Type 1 or 2 selects the slot for the equip window. EquipFlag is false in friend views, so no
    /// equip window opens there.
    /// </summary>
    private void EquipItem(int type)
    {
        if (MainScreenControll.g_Lock || !EquipFlag)
        {
            return;
        }
        MainScreenControll.g_Lock = true;

        ItemEquipControl Wnd = ItemEquipControl.Create();
        Wnd.SetHero(m_Hero);
        Wnd.SetType(type);
        Wnd.gameObject.SetActive(false);

        Leave(Wnd);
    }

    private void AutoEquip()
    {
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        MainScreenControll.g_Lock = true;

        AutoEquipTipControl AutoEquip = AutoEquipTipControl.Create();
        AutoEquip.SetHero(m_Hero);
        AutoEquip.m_DownBtnHidden = true;

        AutoEquip.gameObject.SetActive(false);

        // Unlike combine and equip, this action opens the next window through LoadNextWnd rather
        // than Leave.
        m_MainScreenControll.LoadNextWnd(AutoEquip);
    }

    public void RestNewCallHeroList(DB_HERO_DATA[] HeroDataList)
    {
        // Copies the array element by element into the reused list, which LoadPhoto picks up when
        // SetCallHero(true) has been set.
        m_CallHeros.Clear();
        for (int i = 0; i < HeroDataList.Length; i++)
        {
            m_CallHeros.Add(HeroDataList[i]);
        }
    }

    public void SetCallHero(bool bCallHero)
    {
        bForCallHero = bCallHero;
    }

    public void SetHeroBookList(List<DB_HERO_DATA> list)
    {
        // Keeps the caller's list object itself. Open then matches the current hero by heroID.
        m_IsBookList = true;
        m_HeroBooks = list;
    }

    /// <summary>
    /// Runs as long as the window is active and the text is longer than Length. Each round waits 3
    /// s, scrolls left by m_MarqueeSpeed per frame to (length - Length) * scale.x * 0.5, holds 3 s,
    /// jumps to ResetPos and slides back to StartPos over 1 s. For example, length 60, Length 40
    /// and scale 20 give 200 units, which takes 400 frames at 0.5 per frame.
    /// </summary>
    private IEnumerator TextRunEffect(UILabel Text, Vector3 StartPos, int Length, Vector3 ResetPos)
    {
        while (gameObject.activeSelf && GData.PlayerParams.GetTextLength(Text.text) > Length)
        {
            float StartTime = Time.time;
            while (Time.time - StartTime < 3.0f && gameObject.activeSelf)
            {
                yield return null;
            }

            int StringLength = GData.PlayerParams.GetTextLength(Text.text);

            float AddDistance = (StringLength - Length) * Text.transform.localScale.x * 0.50f;
            float StartDistance = m_MarqueeSpeed;

            while (StartDistance < AddDistance && gameObject.activeSelf)
            {
                Text.transform.localPosition = StartPos - new Vector3(StartDistance, 0, 0);

                StartDistance += m_MarqueeSpeed;
                if (StartDistance > AddDistance)
                {
                    StartDistance = AddDistance;
                }
                yield return null;
            }

            Text.transform.localPosition = StartPos - new Vector3(AddDistance, 0, 0);

            StartTime = Time.time;
            while (Time.time - StartTime < 3.0f && gameObject.activeSelf)
            {
                yield return null;
            }

            Text.transform.localPosition = ResetPos;

            StartTime = Time.time;
            while (Time.time - StartTime < 1.0f && gameObject.activeSelf)
            {
                Text.transform.localPosition = Vector3.Lerp(ResetPos, StartPos, (Time.time - StartTime) / 1.0f);
                yield return null;
            }

            Text.transform.localPosition = StartPos;
        }
        // On exit, when the window is deactivated or the text is short enough, the label returns
        // to its rest position.
        Text.transform.localPosition = StartPos;
    }

    private IEnumerator LeftRightShake()
    {
        if (m_Left != null && m_Right != null)
        {
            float StartTime = Time.time;
            while (m_Left != null && m_Right != null && (m_Left.activeSelf || m_Right.activeSelf))
            {
                // (t % 0.5) * 2π runs from 0 to π, so Result rises from 0 to 5 and back every 0.5
                // s. At t = 0.25 it reaches 5, and the arrows move outward by 5 units in opposite
                // directions.
                float Result = Mathf.Sin((Time.time - StartTime) % 0.5f * 2 * Mathf.PI) * 5;
                m_Left.transform.localPosition = m_leftStartPosition + new Vector3(-Result, 0, 0);
                m_Right.transform.localPosition = m_rightStartPosition + new Vector3(Result, 0, 0);
                yield return null;
            }
            // Restores the arrows once both are inactive.
            m_Left.transform.localPosition = m_leftStartPosition;
            m_Right.transform.localPosition = m_rightStartPosition;
        }
    }
}
