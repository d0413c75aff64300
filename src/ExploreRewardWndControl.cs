/*
 * Shows the reward window after an exploration and plays its opening animation. Init resets every
 * animated object, and OpenEffect runs two reveal stages. In the first, a key icon slides right
 * while the menu panel's clip width grows. In the second, the title underline slides down while
 * the title panel's clip height grows, and the hero model's clip line moves down with it. After
 * that it shows the confirm button and starts ExpRun, which fills the experience bar from the
 * hero's old record to the current one. SetExploreHero must run before SetRewardInformation and
 * Open, because both read the hero records it stores.
 */
using UnityEngine;
using System.Collections;
using TELRELIN;
using GameData = TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System.Collections.Generic;

public class ExploreRewardWndControl : BaseWnd
{
    /// <summary>
    /// Each value is cast to int and used as an index into m_Labels, so the label array on the
    /// prefab must follow this order.
    /// </summary>
    public enum LabelType
    {
        EXP,           //奖励经验
        ADDEXP,        //增加的经验
        MONEY,         //奖励银钱
        REPUTATION,    //奖励声望
        STATETITLE,    //英雄状态
        STATELV,       //英雄等级
    }

    [SerializeField]
    public UILabel[] m_Labels;

    /// <summary>
    /// Only slots 2 (item icon) and 3 (hero icon) are written here, by SetRewardInformation.
    /// </summary>
    [SerializeField]
    public UISprite[] m_Rewards;

    [SerializeField]
    public GameObject m_Hero;

    [SerializeField]
    public GameObject m_Item;

    [SerializeField]
    public GameObject m_ExpBar;

    [SerializeField]
    public GameObject m_ExpBackground;

    [SerializeField]
    public UISprite m_ItemBG;

    [SerializeField]
    public UIPanel m_TitlePanel;

    [SerializeField]
    public GameObject m_EndLineObj;

    [SerializeField]
    public GameObject m_EnsureButton;

    [SerializeField]
    public GameObject m_RightMoveObj;

    [SerializeField]
    public UIPanel m_MenuPanel;


    [SerializeField]
    public GameObject m_TitleLabelObj;

    /// <summary>
    /// Parent for the hero's 3D model; ShowHeroSD replaces its first child each time it runs.
    /// </summary>
    [SerializeField]
    public Transform m_SD;

    Animation m_SDAnime;

    private Object m_Model;

    /// <summary>
    /// Applied once per frame: the underline moves 20 units down and the title clip height grows by
    /// 40.
    /// </summary>
    private float m_EndLineMoveSpeed = -20.00f;             //下划线移动速度
    private float m_RotateAngle = -5.00f;                   //钥匙图标旋转速度
    /// <summary>
    /// Applied once per frame: the key moves 10 units right and the menu clip width grows by 19.5.
    /// </summary>
    private float m_MoveObjSpeed = 10.0f;                   //钥匙图标移动速度

    private uint m_ExploreID;                               //选择的探索方式
    /// <summary>
    /// Set once the key reaches its end point; OpenEffect waits on it before starting the title
    /// stage.
    /// </summary>
    private bool m_EndMove;

    TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA m_ExploreHeroNow;
    TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA m_ExploreHeroPast;

    Vector3 m_MoveObjStartPosition;
    Vector3 m_MoveObjEndPosition;
    Vector4 m_ClipMenuStartRange;
    Vector4 m_ClipMenuEndRange;

    Vector3 m_EndLineStartPosition;             //下划线起始位置变量
    Vector3 m_EndLineEndPosition;               //下划线结束位置变量
    Vector4 m_ClipPanelStartRange;              //Panel裁剪域开始值
    Vector4 m_ClipPanelEndRange;                //Panel裁剪域结束值

    /// <summary>
    /// Materials taken from the hero model's renderers. OpenEffect updates their clip value each
    /// frame, and OnDestroy destroys them.
    /// </summary>
    List<Material> m_Matertials = new List<Material>();

    #region Instantiate

    private static string m_Path = "THSGUIEx/ExploreWnd/ExploreRewardWnd";
    protected override void OnDestroy()
    {
        // Renderer.materials hands out per-renderer material instances, so the ones collected in
        // ShowHeroSD are destroyed here with the window.
        foreach (Material m in m_Matertials)
        {
            Destroy(m);
        }

        m_Matertials.Clear();
    }
    public static ExploreRewardWndControl Create()
    {
        // Builds the window from the prefab at m_Path and records the new object as m_Instance,
        // which Resume reuses.
        ExploreRewardWndControl wnd = ((GameObject)Instantiate(Resources.Load(m_Path))).GetComponent<ExploreRewardWndControl>();
        wnd.m_Instance = wnd.gameObject;

        return wnd;
    }

    public override BaseWnd Resume()
    {
        ExploreRewardWndControl wnd = null;
		// Reuses the existing window object and builds a new one from the prefab only when none
		// exists.
		if (null == m_Instance)
		{
			m_Instance = (GameObject)Instantiate(Resources.Load(m_Path));
		}

		wnd = m_Instance.GetComponent<ExploreRewardWndControl>();

        return wnd;
    }
	#endregion

    protected override void Init()
    {
        // The underline travels from y 377 to -378, a distance of 755 units.
        m_EndLineStartPosition = new Vector3(0, 377, -3);                   //动态设置起始点，方便适应不同分辨率
        m_EndLineEndPosition = new Vector3(0, -378, -3);

        // The title panel's clip height w starts at 1, so the title is hidden until OpenEffect
        // grows it toward 2000.
        m_ClipPanelStartRange = new Vector4(0, 378, 650, 1);            //动态设置裁剪域范围，方便适应不同分辨率
        m_ClipPanelEndRange = new Vector4(0, 378, 650, 2000);

        m_EndLineObj.transform.localPosition = m_EndLineStartPosition;
        m_TitlePanel.clipRange = m_ClipPanelStartRange;
        m_EnsureButton.gameObject.SetActive(false);

        // The key travels 610 units, from x -305 to 305; at 10 units per frame that takes 61
        // frames.
        m_MoveObjStartPosition = new Vector3(-305, 375, -7);                   //动态设置起始点，方便适应不同分辨率
        m_MoveObjEndPosition = new Vector3(305, 375, -7);

        m_ClipMenuStartRange = new Vector4(-305, 375, 120, 120);
        m_ClipMenuEndRange = new Vector4(-305, 375, 1500, 120);

        m_RightMoveObj.transform.localPosition = m_MoveObjStartPosition;
        m_MenuPanel.clipRange = m_ClipMenuStartRange;
        m_TitleLabelObj.gameObject.SetActive(false);
        m_ExpBar.gameObject.SetActive(false);
    }

    public override void Open()
    {
        // Open resets all animated objects before the coroutine runs, so reopening always starts
        // from the start positions.
        Init();

        StartCoroutine(OpenEffect());

    }

    public override void Leave(BaseWnd Next)
    {
        // Stops the opening animation and the exp bar before the window is replaced, so they do
        // not keep running on an object about to be destroyed.
        StopAllCoroutines();

        StartCoroutine(LeaveEffect(Next));
    }

    public IEnumerator OpenEffect()
    {
        StartCoroutine(MoveEffect());
        // The loop ends on the clip width, not the key: z grows 19.5 per frame from 120 to 1500,
        // which takes about 71 frames. The key, clamped on arrival, stops after 61.
        while (m_MenuPanel.clipRange.z < m_ClipMenuEndRange.z)
        {
            if (m_RightMoveObj.transform.localPosition.x < m_MoveObjEndPosition.x)
            {
                m_RightMoveObj.transform.localPosition = m_RightMoveObj.transform.localPosition + new Vector3(m_MoveObjSpeed, 0, 0);
            }
            else
            {
                m_RightMoveObj.transform.localPosition = m_MoveObjEndPosition;
                m_EndMove = true;
            }
            m_MenuPanel.clipRange = m_MenuPanel.clipRange + new Vector4(0, 0, m_MoveObjSpeed * 1.95f, 0);
            yield return new WaitForEndOfFrame();
        }

        // Holds the title stage until the key has been clamped at its end point.
        while (!m_EndMove) { yield return null; }


        m_TitleLabelObj.gameObject.SetActive(true);
        // At 40 per frame, w climbs from 1 to 2000 in about 50 frames. Once the underline passes
        // -378 it is pinned there.
        while (m_TitlePanel.clipRange.w < m_ClipPanelEndRange.w)
        {
            //设定下划线动画
            if (m_EndLineObj.transform.localPosition.y > m_EndLineEndPosition.y)
            {
                m_EndLineObj.transform.localPosition = m_EndLineObj.transform.localPosition + new Vector3(0, m_EndLineMoveSpeed, 0);
            }
            else
            {
                m_EndLineObj.transform.localPosition = m_EndLineEndPosition;
            }

            m_TitlePanel.clipRange = m_TitlePanel.clipRange + new Vector4(0, 0, 0, m_EndLineMoveSpeed * -2);  //乘以指定系数，让两端能准确同时到达

            //物体显示裁剪域同步
            float Factor = m_TitlePanel.clipRange.w / m_ClipPanelEndRange.w;
            foreach (Material Mat in m_Matertials)
            {
                // Factor runs from 0 to 1, moving the model's clip y from 375 down to -378, the
                // same range as the underline. For example, at w = 1000 the factor is 0.5, giving
                // 375 - 376.5 = -1.5.
                Mat.SetVector("_ClipMin", new Vector4(-99999, 375 - Factor * (375 + 378), -99999, 1));
            }
            yield return new WaitForEndOfFrame();
        }

        m_EnsureButton.gameObject.SetActive(true);
        m_ExpBar.gameObject.SetActive(true);
        StartCoroutine(ExpRun());

        // Clears the main screen's global lock only once the full opening sequence has finished.
        MainScreenControll.g_Lock = false;
    }

    public IEnumerator LeaveEffect(BaseWnd Next)
    {
        // Hands control to the next window before this one destroys itself.
        m_MainScreenControll.LoadNextWnd(Next);
        Destroy(gameObject);
        yield return null;
    }

    public void SetExploreHero(TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA exploreHero)
    {
        // Finds the hero's current record in the player's hero list by uniqID; if several match,
        // the last one wins. The record passed in is kept as the pre-exploration state that ExpRun
        // animates from.
        foreach (DB_HERO_DATA data in GData.PlayerParams.GetHeroList())
        {
            if (data.uniqID == exploreHero.uniqID)
            {
                m_ExploreHeroNow = data;
            }
        }
        m_ExploreHeroPast = exploreHero;

        ShowHeroSD();
        m_Labels[(int)LabelType.EXP].text = m_ExploreHeroNow.exp.ToString();
    }

    /// <summary>
    /// exploreResultID is 1-based: result 3 reads entry nProbs[2] of every reward table.
    /// </summary>
    public void SetRewardInformation(uint exploreResultID, DB_HERO_DATA[] HeroDatas, DB_ITEM_DATA[] itemDatas)
    {
        m_ExploreID = exploreResultID;
        DB_HERO_DATA HeroData = null;
        DB_ITEM_DATA ItemData = null;

        // A hero reward is shown only when the table entry is positive and the last hero in
        // HeroDatas has exactly that heroID; the item check below works the same way.
        if (GameData._EXPLOREDATA_.g_RewardHero.nProbs[exploreResultID - 1] > 0)
        {
            if ((long)HeroDatas[HeroDatas.Length - 1].heroID == GameData._EXPLOREDATA_.g_RewardHero.nProbs[exploreResultID - 1])
            {
                HeroData = HeroDatas[HeroDatas.Length - 1];
            }
        }

        if (GameData._EXPLOREDATA_.g_RewardItem.nProbs[exploreResultID - 1] > 0)
        {
            if ((long)itemDatas[itemDatas.Length - 1].ItemID == GameData._EXPLOREDATA_.g_RewardItem.nProbs[exploreResultID - 1])
            {
                ItemData = itemDatas[itemDatas.Length - 1];
            }
        }

        if (ItemData != null)
        {
            GameObject asset = GData.dataLoadManager.LoadObject("Data/icon3/icon3");
            m_Rewards[2].atlas = (UIAtlas)asset.GetComponent<UIAtlas>();
            m_ItemBG.atlas = (UIAtlas)asset.GetComponent<UIAtlas>();

            // The background sprite is named from the item rank, so rank 4 gives sprite "1119".
            int index = ItemData.ItemData.Rank / 2 + 1117;
            m_Rewards[2].spriteName = ItemData.ItemData.pSprite;
            m_ItemBG.spriteName = index.ToString();

            m_Rewards[2].MakePixelPerfect();
            m_ItemBG.MakePixelPerfect();
        }

        if (HeroData != null)
        {
            GameObject asset = GData.dataLoadManager.LoadObject("Data/icon1/icon1");
            m_Rewards[3].atlas = (UIAtlas)asset.GetComponent<UIAtlas>();

            UIAtlas.Sprite CurrentSprite = m_Rewards[3].atlas.GetSprite(HeroData.HeroData.pSprite);
            m_Rewards[3].type = UISprite.Type.Inner;
            if (CurrentSprite != null)
            {
                // Narrows the atlas sprite's inner rect to a 100-unit-wide strip starting 30 units
                // in from the padded left edge, never left of the outer rect. The Inner sprite
                // type then draws just that strip.
                CurrentSprite.inner.xMin = Mathf.Max(CurrentSprite.outer.xMin,
                        CurrentSprite.outer.xMin - Mathf.RoundToInt(CurrentSprite.paddingLeft * CurrentSprite.outer.width) + 30);
                CurrentSprite.inner.xMax = CurrentSprite.inner.xMin + 100;
            }
            m_Rewards[3].spriteName = HeroData.HeroData.pSprite;
            m_Rewards[3].MakePixelPerfect();

            // With no item reward, the item and hero slots move 120 units in opposite directions.
            if (ItemData == null)
            {
                m_Item.gameObject.transform.localPosition += new Vector3(120, 0, 0);
                m_Hero.gameObject.transform.localPosition -= new Vector3(120, 0, 0);
            }
        }

        m_Labels[(int)LabelType.ADDEXP].text = "( + " + GameData._EXPLOREDATA_.g_RewardExp.nProbs[exploreResultID - 1].ToString() + " )";
        m_Labels[(int)LabelType.MONEY].text = GameData._EXPLOREDATA_.g_RewardMoney.nProbs[exploreResultID - 1].ToString();
        m_Labels[(int)LabelType.REPUTATION].text = GameData._EXPLOREDATA_.g_RewardReputation.nProbs[exploreResultID - 1].ToString();

        // Needs m_ExploreHeroNow, so SetExploreHero must have been called first.
        m_Labels[(int)LabelType.STATELV].text = m_ExploreHeroNow.level.ToString();//探索状态等级修改为当前探索英雄等级
    }

    private void BackToAdventure()
    {
        m_MainScreenControll.VestigesOnClick();
    }

    private IEnumerator ExpRun()
    {
        long StartExp = m_ExploreHeroPast.exp;
        byte StartLevel = m_ExploreHeroPast.level;

        TELRELIN.GameData._EXPDATA_ HeroExp = TELRELIN.GameData._EXPDATA_.g_HeroExp;
        
        // Sets the duration of the bar animation in seconds: half the exp reward divided by the
        // exp span of the starting level, scaled by rank, with a floor of 0.5. For example, a
        // reward of 300 over a span of 200 gives 0.75 s, while 100 over 400 gives 0.5 s. At the
        // level limit the duration is 0, so the loop never runs.
        float cost = StartLevel < m_ExploreHeroNow.GetLevelLimit() ? 
            Mathf.Max(0.5f,GameData._EXPLOREDATA_.g_RewardExp.nProbs[m_ExploreID - 1] * 0.5f / (HeroExp.GetExp((byte)(StartLevel + 1)) * m_ExploreHeroNow.HeroData.Rank - HeroExp.GetExp(StartLevel) * m_ExploreHeroNow.HeroData.Rank)) : 0;

        float StartTime = Time.time;
        Vector3 nowScale = m_ExpBar.transform.localScale;
        while (Time.time - StartTime < cost)
        {
            float t = (Time.time - StartTime) / cost;
            // Interpolates exp over time, then recomputes the level at that exp so the bar can
            // wrap through level-ups.
            long exp = (long)Mathf.Lerp(StartExp, m_ExploreHeroNow.exp, t);

            StartLevel = HeroExp.FindLevel(exp, m_ExploreHeroNow.HeroData.Rank);
            float rate = HeroExp.GetExpRate(StartLevel, exp, m_ExploreHeroNow.HeroData.Rank);

            // rate is the fraction within the current level and scales only x, relative to the
            // bar's scale at the start.
            m_ExpBar.transform.localScale = Vector3.Scale(nowScale,new Vector3(rate,1,1));
            
            yield return null;
        }
    }

    private void CloseAndDestroy()
    {
        m_MainScreenControll.VestigesOnClick();
    }

    private IEnumerator MoveEffect()
    {

        while (m_RightMoveObj.gameObject.transform.localPosition.x < m_MoveObjEndPosition.x)
        {
            // Spins the key 5 degrees per frame clockwise until OpenEffect brings it to its end
            // point.
            m_RightMoveObj.gameObject.transform.Rotate(new Vector3(0, 0, 1), m_RotateAngle);
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// 显示英雄SD
    /// </summary>
    private void ShowHeroSD()
    {
        TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA info = m_ExploreHeroNow;

        if (null == info || null == info.HeroData || null == m_SD)
            return;

        m_SDAnime = null;
        m_Model = null;


        // Removes the previous model before a new one is loaded.
        if (m_SD.transform.childCount > 0)
        {
            Destroy(m_SD.transform.GetChild(0).gameObject);
            m_SD.transform.DetachChildren();
        }

        m_Model = GData.dataLoadManager.LoadObject(info.HeroData.pModel);
        if (null != m_Model)
        {
            // Animation is looked up on the root of the instantiated model; if it is absent, the
            // method returns before parenting or material setup.
            m_SDAnime = ((GameObject)Object.Instantiate(m_Model)).GetComponent<Animation>();
        }

        if (null == m_SDAnime)
            return;

        m_SDAnime.transform.parent = m_SD.transform;

        // Puts the model and all its children on the window's layer so the UI camera renders it.
        m_SDAnime.gameObject.layer = gameObject.layer;

        foreach (Transform trans in m_SDAnime.transform.GetComponentsInChildren<Transform>(true))
        {
            NGUITools.SetLayer(trans.gameObject, gameObject.layer);
        }

        m_SDAnime.transform.localPosition = Vector3.zero;

        m_SDAnime.transform.localScale = new Vector3(1.0f, 1.0f, -1.0f);

        // Starts the idle clip "fp" on loop, the same clip AnimeTouch picks for its top band.
        m_SDAnime.CrossFade("fp", 0.1f);
        m_SDAnime.wrapMode = WrapMode.Loop;

        List<Renderer> renderers = new List<Renderer>();
        renderers.AddRange(m_SDAnime.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>());
        renderers.AddRange(m_SDAnime.gameObject.GetComponentsInChildren<MeshRenderer>());

        foreach (Renderer renderer in renderers)
        {
            foreach (Material m in renderer.materials)
            {
                // Swaps in a clipping shader with an initial _ClipMin y of 400, which is above the
                // 375 that OpenEffect starts from. Every material is kept so OpenEffect and
                // OnDestroy can reach it.
                m.shader = Shader.Find("FY/NpcBiasAlphaBlendClipping");
                m.SetVector("_ClipMin", new Vector4(-99999, 400, -99999, 1));
                m_Matertials.Add(m);
            }
        }
    }

    /// <summary>
    /// 动作展示
    /// </summary>
    private void AnimeTouch()
    {
        if (null == m_SDAnime)
            return;

        // Picks a clip in bands of 100: 300 and up plays fp, 200–299 at1, 100–199 at2, 0–99 at3.
        // For example, 250 plays at1.
        int n = Utility.GetRandomInt(400);

        if(n >= 300)
        {
            m_SDAnime.Play("fp");
        }
        else if(n >= 200)
        {
            m_SDAnime.Play("at1");
        }
        else if (n >= 100)
        {
            m_SDAnime.Play("at2");
        }
        else if (n >= 0)
        {
            m_SDAnime.Play("at3");
        }

        m_SDAnime.wrapMode = WrapMode.Loop;
    }
}
