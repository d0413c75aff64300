/*
 * Battle-result window that plays the post-battle sequence and then hands control back to the map
 * screens. SetData must run first: it stores the result protocol and takes a snapshot of each
 * updated hero's local data before anything is overwritten. Open calls Init to set the starting
 * poses and then starts the Calculation coroutine. Calculation animates the panels in, counts up
 * hero experience and then player experience, and opens the dropped chests one at a time. It moves
 * forward by waiting on m_nStep, which OnPress raises by one per press, and the friend page and
 * raid-boss cut-in are shown along the way. End writes the updated heroes into the player's hero
 * table, may advance the stored next stage, unwinds the window stack and destroys this window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TELRELIN.Tasks.Base;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;
using TELRELIN;

/// <summary>
/// m_nStep drives Calculation: 0 is hero experience counting, 1 waits, 2 is player experience
/// counting, 4 waits after a level change, 5 is chest opening, 6 waits, 7 is the friend page, 8 is
/// the raid-boss cut-in, and 8 or 9 ends. OnPress moves it up by one and stops at 9.
/// </summary>
public class CalculationWnd : BaseWnd
{
	public GameObject           m_PageCalculation;          //結算頁面
    public GameObject           m_PageFriend;               //好友邀請
    public UISprite             m_BG;                       //BG
    public UISprite             m_BG2;                      //BG2
    public UIPanel              m_CalPanel;                 //結算panel
    public UITexture            m_RaidBossBackground;       //RaidBossBG
    public GameObject           m_Left;                     //左欄
    public GameObject           m_Down;                     //底層
    public GameObject           m_Enter;                    //下一步
    public GameObject           m_PageBackGround;           //背景
    public BattleWnd            m_BattleWnd;                //戰鬥視窗

    public BoxCollider          m_Jump;                     //跳過
    public FriendSet            m_Finder;                   //好友
    public GameObject           m_CancelBtn;                //取消
    public UILabel              m_AddFriendLabel;           //好友資訊
    public GameObject           m_HeroRun;                  //英雄段
    public GameObject           m_PlayerRun;                //玩家段

    public UILabel              m_VestigesName;             //找索名稱
    public UILabel              m_PointName;                //小點名稱
    public MateSelect           m_Mate;                     //選擇隨從視窗
    /// <summary>
    /// Chest anchors; at most this many chests (ten) are built, however many drops the result
    /// lists.
    /// </summary>
    public Transform[]          m_DropIcon = new Transform[10];    //掉落寶物位置
    /// <summary>
    /// The four hero slots below are indexed in parallel, so slot i in each array belongs to the
    /// same hero.
    /// </summary>
    public GameObject[]         m_HeroActive = new GameObject[4];  //英雄欄位
    public HeroSet[]            m_Heros = new HeroSet[4];          //英雄狀態
    public UILabel[]            m_HeroExps = new UILabel[4];       //英雄獲得經驗
    public UILabel[]            m_HeroLevels = new UILabel[4];     //英雄等級
    public GameObject[]         m_HeroExpBars = new GameObject[4]; //英雄經驗條
    public Transform[]          m_HeroModels = new Transform[4];   //英雄模型

    public UILabel              m_NowPoint;                 //玩家現在經驗
    public UILabel              m_GetPoint;                 //玩家獲得經驗
    public UILabel              m_Money;                    //i錢
    public UILabel              m_GetMoney;                 //金錢
    public UILabel              m_Exp;                      //經驗
    public UILabel              m_NextExp;                  //距離升級
    public UISprite             m_ExpBar;                   //經驗條
    public UIPanel              m_RaidBossPanel;            //RaidBossPanel
    public UISprite             m_RaidBossCutin;            //RaidBossCutin
    public UIPanel              m_TitlePanel;               //Splite
    
    //Hero
    private List<DB_HERO_DATA>  m_OldHeros = new List<DB_HERO_DATA>(); //英雄原本資訊

    //Shader Matertial
    private List<Material>      m_Matertials = new List<Material>();

    //控制變數
    public int m_nStep;
    /// <summary>
    /// Index of the next chest that TreasureEndEvent will open.
    /// </summary>
    protected int m_TreasureOpenCounter = 0;
    /// <summary>
    /// Chests in drop order, built by Calculation and opened one by one by TreasureEndEvent.
    /// </summary>
    protected List<TreasureControl> m_Treasures = new List<TreasureControl>();
    protected DB_HERO_DATA m_HeroData;
    protected DB_ITEM_DATA m_ItemData;
    protected M2C_BattleResult m_Protocol;

    private bool m_isPVP;

	/// <summary>
	/// Must be called before Open, because Init and Calculation read m_Protocol. The battle
	/// window's finish collider is hidden so that it no longer takes input under this window.
	/// </summary>
	public void SetData(M2C_BattleResult Protocol, BattleWnd Battle)
	{
        m_BattleWnd = Battle;
		if(m_BattleWnd != null && m_BattleWnd.m_FinishCollider != null)
		{
			m_BattleWnd.m_FinishCollider.SetActive(false);
		}
		m_Protocol = Protocol;
        // The pre-battle copy of each updated hero is captured here, before End replaces the
        // entries in the hero table. Heroes not found locally are skipped, so m_OldHeros can be
        // shorter than UpdateHeros.
        foreach(DB_HERO_DATA Hero in m_Protocol.UpdateHeros)
        {
            DB_HERO_DATA Old = new DB_HERO_DATA();
            if(GData.PlayerParams.m_Heros.TryGetValue(Hero.uniqID, out  Old))
            {
                m_OldHeros.Add(Old);
            }
        }

		// The group id is compared against a fixed value; the resulting flag later routes the
		// friend step and End's navigation.
		m_isPVP = Protocol.PointData.Group == 20001;
	}

    /// <summary>
    /// The main camera stays off while this window exists; OnDestroy turns it back on.
    /// </summary>
    void Awake()
    {
		GData.m_CameraMain.gameObject.SetActive(false);

    }

    protected override void OnDestroy()
    {
        // These are the per-renderer material instances made while swapping shaders in
        // Calculation. They are destroyed here so they do not outlive the hero models.
        foreach(Material Mat in m_Matertials)
        {
            Destroy(Mat);
        }
        m_Matertials.Clear();

        //關閉關卡視窗
        GData.m_CameraMap.gameObject.SetActive(false);
        //關閉戰鬥地圖視窗
        GData.m_CameraBattle.gameObject.SetActive(false);
        //打開主要介面視窗
		GData.m_CameraMain.gameObject.SetActive(true);
        //打開關卡視窗
        GData.m_CameraMap.gameObject.SetActive(true);

        //打開戰鬥地圖視窗
        GData.m_CameraBattle.gameObject.SetActive(true);


        //音樂戰鬥音樂
        MainScreenControll.g_Instance.OnMusic();
    }

	/// <summary>
	/// Sets every animated element to the start value of its Calculation tween: left column off to
	/// the left, bottom bar above the view and hidden, title and result panels clipped narrow, and
	/// both backgrounds unfilled.
	/// </summary>
	protected override void Init ()
	{

        //結算顯示設定
        m_VestigesName.text = m_Protocol.PointData.MapName;            //地圖名稱
        m_PointName.text = m_Protocol.PointData.PointName;             //小點名稱
        // Shows money before the reward: the new total minus the amount gained. For example, a
        // total of 1500 with 200 gained shows 1300, and the count-up later runs it to 1500.
        m_Money.text = (m_Protocol.resources.money - m_Protocol.money).ToString();    //玩家金錢
        m_GetMoney.text = m_Protocol.money.ToString();                 //獲得金錢
        m_Exp.text = m_Protocol.exp.ToString();                    //獲得經驗
        m_Left.transform.localPosition = new Vector3(-305.0f, m_Left.transform.localPosition.y, m_Left.transform.localPosition.z);               //左欄
        m_Down.transform.localPosition = new Vector3(m_Down.transform.localPosition.x, 375.0f, m_Down.transform.localPosition.z); ;
        m_Down.SetActive(false);

        m_TitlePanel.clipRange = new Vector4(m_TitlePanel.clipRange.x, m_TitlePanel.clipRange.y, 650.0f, m_TitlePanel.clipRange.w);
        m_BG.fillAmount = 0.0f;
        m_BG2.fillAmount = 0.0f;
        m_CalPanel.clipRange = new Vector4(m_CalPanel.clipRange.x, m_CalPanel.clipRange.y, m_CalPanel.clipRange.z, 250.0f);

        m_Enter.SetActive(false);
	}

	/// <summary>
	/// Init must run before the coroutine, because the tweens start from the values Init sets.
	/// </summary>
	public override void Open ()
	{
		Init();
        StartCoroutine(Calculation());
	}

    public override void OnMusic()
    {
        NGUITools.PlayMusic(GData.dataLoadManager.LoadAsAudioClip("Data/mus10"));
    }

    /// <summary>
    /// Runs the whole result sequence. Each stage either tweens for a fixed time or waits for
    /// m_nStep to leave a value. A press during a timed stage skips the rest of its tween, and the
    /// final values are then set right after the loop.
    /// </summary>
    IEnumerator Calculation()
    {
        //開啟功能鈕
        m_Jump.enabled = true;
        //主角經驗與等級判斷
        long oldexp = m_Protocol.resources.exp - m_Protocol.exp;
        // Player experience before the battle is the new total minus the gain; levels before and
        // after are found from those totals, and a difference between them leads to the level-up
        // wait later.
        byte oldlevel = _EXPDATA_.g_PlayerExp.FindLevel(oldexp);
        byte Nowlevel = _EXPDATA_.g_PlayerExp.FindLevel(m_Protocol.resources.exp);
        
        //設定英雄經驗條比例
        Vector3 scale = m_ExpBar.transform.localScale;
        Vector3[] HeroExpScale = new Vector3[4];
        // The bar's x scale is the stored full scale times the fill rate, so the bar starts at the
        // pre-battle fill.
        m_ExpBar.transform.localScale = Vector3.Scale(scale, new Vector3(_EXPDATA_.g_PlayerExp.GetExpRate(oldlevel, oldexp), 1.0f, 1.0f));
        m_NextExp.text = (_EXPDATA_.g_PlayerExp.GetExp((byte)(oldlevel + 1)) - oldexp).ToString();

        //掉落英雄、寶物判斷
        List<DB_HERO_DATA> DropHeros = new List<DB_HERO_DATA>();
        List<DB_ITEM_DATA> DropItems = new List<DB_ITEM_DATA>();
        GameObject[] levelUpPars = new GameObject[4];

        //對應掉落欄位
        foreach(long HeroID in m_Protocol.drop_heros)
        {
            // Positive ids are heroes; any other value, zero included, is taken as an item whose
            // key is the negated id.
            if(HeroID > 0)
            {
                // A drop missing from the local data keeps its slot as null, so the slots below stay
                // aligned with drop_heros and its treasure opens empty.
                DB_HERO_DATA Hero = new DB_HERO_DATA();
                GData.PlayerParams.m_Heros.TryGetValue(HeroID, out Hero);
                DropHeros.Add(Hero);
            }
            else
            {
                DB_ITEM_DATA Item = new DB_ITEM_DATA();
                // As with heroes, an item missing from the local table keeps its slot as null, so
                // item indexes stay in drop order.
                GData.PlayerParams.m_Items.TryGetValue(-HeroID, out Item);
                DropItems.Add(Item);
            }
        }

        int herocount = 0;
        int itemcount = 0;
        //顯示物品欄並塞入英雄
        for (int i = 0; i < m_Protocol.drop_heros.Length && i < m_DropIcon.Length; i++ )
        {
            TreasureControl go = ((GameObject)Instantiate(GData.dataLoadManager.LoadObject("THSGUIEx/BattleWnd/Treasure"))).GetComponent<TreasureControl>();
            if (m_Protocol.drop_heros[i] > 0)
            {
                go.gameObject.transform.parent = m_DropIcon[i];
                go.transform.localPosition = Vector3.zero;
                // Every chest calls TreasureEndEvent when it finishes, which chains the chests
                // into a sequence.
                go.m_EndEventFunc = new TreasureControl.EndEvent(TreasureEndEvent);
                // Only hero chests get the detail callback, which leads to NewAward.
                go.m_HeroDetailFunc = new TreasureControl.HeroDetail(NewAward);
                go.m_Hero = DropHeros[herocount];
                go.m_Type = TreasureControl.Type.hero;
                herocount++;
            }
            else
            {
                go.gameObject.transform.parent = m_DropIcon[i];
                go.transform.localPosition = Vector3.zero;
                go.m_EndEventFunc = new TreasureControl.EndEvent(TreasureEndEvent);
                go.m_Item = DropItems[itemcount];
                go.m_Type = TreasureControl.Type.item;
                itemcount++;
            }
            m_Treasures.Add(go);
        }

        m_HeroRun.SetActive(true);
        //選擇好友
        if (m_Protocol.Friend != null && m_Protocol.Friend.pUserID != string.Empty)
        {
            
        }
        else if (m_Protocol.Friend != null && m_Protocol.Friend.pUserID == string.Empty)
        {
        }


        // Hero slots past the number of found heroes are hidden; slots whose hero has no HeroData
        // keep their default look.
        for (int i = 0; i < m_HeroActive.Length; i++)
        {
            if(m_HeroActive == null)
                continue;

            HeroExpScale[i] = m_HeroExpBars[i].transform.localScale;
            // Every slot starts by showing the same shared hero experience gain.
            m_HeroExps[i].text = m_Protocol.HeroExp.ToString();

            if(i >= m_OldHeros.Count)
            {
                m_HeroActive[i].SetActive(false);
            }
            else if(m_OldHeros[i].HeroData != null)
            {
                m_Heros[i].SetData(m_OldHeros[i]); //設定英雄資訊
                // The level curve is read with experience divided by the hero's Rank, the same
                // scaling used in the count-up below.
                m_HeroExpBars[i].transform.localScale = Vector3.Scale(HeroExpScale[i], new Vector3(_EXPDATA_.g_HeroExp.GetExpRate(m_OldHeros[i].level, m_OldHeros[i].exp / m_OldHeros[i].HeroData.Rank), 1.0f, 1.0f));
                Animation SDAnime = null;
                Object Model = GData.dataLoadManager.LoadObject(m_OldHeros[i].HeroData.pModel);
                if (Model != null)
                {
                    SDAnime = ((GameObject)Instantiate(Model)).GetComponent<Animation>();
                    
                    if (SDAnime != null)
                    {
                        SDAnime.transform.parent = m_HeroModels[i];
                        NGUITools.SetLayer(SDAnime.gameObject, m_HeroModels[i].gameObject.layer);
                        foreach (Transform tran in SDAnime.transform.GetComponentsInChildren<Transform>(true))
                        {
                            NGUITools.SetLayer(tran.gameObject, m_HeroModels[i].gameObject.layer);
                        }

                        SDAnime.transform.localPosition = Vector3.zero;
                        // Turned 180 degrees around y so the model faces the camera side of its
                        // anchor.
                        SDAnime.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
                        SDAnime.transform.localScale = new Vector3(1f, 1f, 1f);
                        if (SDAnime["vct"] != null)
                        {
                            SDAnime.CrossFade("vct", 0.1f);
                        }
                        SDAnime.wrapMode = WrapMode.Loop;

                        List<Renderer> renderers = new List<Renderer>();
                        renderers.AddRange(SDAnime.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>());
                        renderers.AddRange(SDAnime.gameObject.GetComponentsInChildren<MeshRenderer>());
                        foreach (Renderer Render in renderers)
                        {
                            // Reading Renderer.materials gives per-renderer instances. Each one
                            // gets the clipping shader, and all are kept so the tween can move
                            // their clip line and OnDestroy can free them.
                            foreach (Material Mat in Render.materials)
                            {
                                Mat.shader = Shader.Find("TELRELIN/NpcBiasAlphaBlendClipping");
                                // The clip minimum starts at y 400, above the bottom bar's start
                                // of 375, so the models stay hidden until the bar slides down.
                                Mat.SetVector("_ClipMin", new Vector4(-99999.0f, 400.0f, -99999.0f, 1.0f));
                                Mat.SetTexture("_ToonShade", null);
                                m_Matertials.Add(Mat);
                            }
                        }

                        ///若升級則顯示升級
                        levelUpPars[i] = null;
                        // m_OldHeros[i] is paired with UpdateHeros[i]; the two lists line up when
                        // SetData found every updated hero.
                        if (m_OldHeros[i].level < (m_Protocol.UpdateHeros[i].level))
                        {
                            // The particle comes back inactive and is only shown after the panels
                            // finish sliding in.
                            GameObject levelUpGO = SetParticle("Data/par1081/par1081");

                            if (levelUpGO != null)
                            {
                                NGUITools.SetLayer(levelUpGO, m_HeroModels[i].gameObject.layer);

                                levelUpGO.transform.parent = m_HeroModels[i];
                                levelUpGO.transform.localPosition = Vector3.zero;
                                levelUpGO.transform.localScale = new Vector3(1f, 1f, 1f);

                                levelUpPars[i] = levelUpGO;
                            }
                        }
                    }
                }
            }
        }

        //check "Switching is NULL then play Calculation"
        while(Switching.g_Instance != null)
        {
            // The sequence only starts once no Switching instance exists.
            yield return null;
        }

        //生出獎品清單
        float time = Time.time;
        // Over one second, the left column spins from 720 degrees to 0 while sliding from x -305
        // to 305, and the title clip widens from 650 to 1860.
        while (Time.time - time < 1.0f)
        {
            float Factor = (Time.time - time) / 1.0f;
            
            m_Left.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, Mathf.Lerp(720.0f, 0.0f, Factor));
            m_Left.transform.localPosition = new Vector3(Mathf.Lerp(-305.0f, 305.0f, Factor), m_Left.transform.localPosition.y, m_Left.transform.localPosition.z);                                                                                                       //左欄
            m_TitlePanel.clipRange = new Vector4(m_TitlePanel.clipRange.x, m_TitlePanel.clipRange.y, Mathf.Lerp(650.0f, 1860.0f, Factor), m_TitlePanel.clipRange.w);

            yield return null;
        }

        // Snapped to the end pose because the last frame of the loop stops short of Factor 1.
        m_Left.transform.localRotation = Quaternion.Euler(Vector3.zero);
        m_Left.transform.localPosition = new Vector3(305.0f, m_Left.transform.localPosition.y, m_Left.transform.localPosition.z);
        m_TitlePanel.clipRange = new Vector4(m_TitlePanel.clipRange.x, m_TitlePanel.clipRange.y, 1860.0f, m_TitlePanel.clipRange.w);

        
        //開啟底欄
        m_Down.SetActive(true);
        
        //像上跑
        time = Time.time;
        while (Time.time - time < 0.5f)
        {
            float Factor = (Time.time - time) / 0.5f;
            m_Down.transform.localPosition = new Vector3(m_Down.transform.localPosition.x, Mathf.Lerp(375.0f, -378.0f, Factor), m_Down.transform.localPosition.z);

            // The two backgrounds fill one after the other. At Factor 0.25, BG is half filled; at
            // 0.75, BG is full and BG2 is half filled.
            if (Factor < 0.5f)
            {
                m_BG.fillAmount = Mathf.Lerp(0.0f, 1.0f, Factor / 0.5f);
            }
            else
            {
                m_BG.fillAmount = 1.0f;
                m_BG2.fillAmount = Mathf.Lerp(0.0f, 1.0f, (Factor - 0.5f) / 0.5f );
            }

            // The clip height grows from 250 to 1750 during the tween, then jumps to 2000 once it
            // ends.
            m_CalPanel.clipRange = new Vector4(m_CalPanel.clipRange.x, m_CalPanel.clipRange.y, m_CalPanel.clipRange.z, Mathf.Lerp(250.0f, 1750.0f, Factor));

            //刷新Matertial
            foreach (Material Mat in m_Matertials)
            {
                // The clip line runs from 375 down to -378, a span of 753, matching the bottom
                // bar's travel so the models appear just behind its edge.
                Mat.SetVector("_ClipMin", new Vector4(-99999.0f, 375.0f - Factor * (750.0f + 3.0f), -99999.0f, 1.0f));
            }

            yield return null;
        }

        m_Down.transform.localPosition = new Vector3(m_Down.transform.localPosition.x, -378.0f, m_Down.transform.localPosition.z);
        m_BG.fillAmount = 1.0f;
        m_BG2.fillAmount = 1.0f;
        m_CalPanel.clipRange = new Vector4(m_CalPanel.clipRange.x, m_CalPanel.clipRange.y, m_CalPanel.clipRange.z, 2000.0f);


        m_Enter.SetActive(true);

        foreach (Material Mat in m_Matertials)
        {
            Mat.SetVector("_ClipMin", new Vector4(-99999.0f, -378.0f, -99999.0f, 1.0f));
        }

        // Step 0 is the hero count-up; a press during it moves the step to 1 and ends the loop
        // early.
        m_nStep = 0;

        //出現升級特效
        for (int i = 0; i < m_OldHeros.Count; i++)
        {
            if (levelUpPars[i] != null)
            {
                // Shows the level-up effects prepared earlier, only for heroes that gained a
                // level.
                levelUpPars[i].gameObject.SetActive(true);
            }
        }

        //每秒5倍速跑完直到等待玩家輸入
        float cost = 0.5f;
        time = Time.time;
        // Hero experience counts up over a fixed 0.5 seconds, however much was gained.
        while (Time.time - time < cost && m_nStep == 0)
        {
            float t = (Time.time - time) / cost;

            for (int i = 0; i < m_OldHeros.Count; i++)
            {
                // The interpolated experience gives the displayed level on every frame, so the bar
                // can pass level boundaries while it counts up.
                long exp = (long)Mathf.Lerp(m_OldHeros[i].exp, m_Protocol.UpdateHeros[i].exp, t);
                
                byte Level = _EXPDATA_.g_HeroExp.FindLevel(exp, m_OldHeros[i].HeroData.Rank);                                                      //現在等級
                m_HeroExpBars[i].transform.localScale = Vector3.Scale(HeroExpScale[i], new Vector3(_EXPDATA_.g_HeroExp.GetExpRate(Level, exp / m_OldHeros[i].HeroData.Rank), 1.0f, 1.0f));
                // The gain label counts down to zero while the bars fill.
                m_HeroExps[i].text = ((long)Mathf.Lerp(m_Protocol.HeroExp, 0, t)).ToString();
                // Shows MAX once the level reaches the hero's level limit.
                m_HeroLevels[i].text = "LV." + (Level >= m_OldHeros[i].GetLevelLimit() ? "MAX" : Level.ToString());
            }
            yield return null;
        }

        //關閉跳過功能
        m_Jump.enabled = false;
        // Whether the count-up finished or was skipped, each slot ends on the updated hero's data.
        for (int i = 0; i < m_OldHeros.Count; i++)
        {
            m_HeroExps[i].text = "0";
            m_Heros[i].SetData(m_Protocol.UpdateHeros[i]);
            m_HeroExpBars[i].transform.localScale = Vector3.Scale(HeroExpScale[i], new Vector3(_EXPDATA_.g_HeroExp.GetExpRate(m_Protocol.UpdateHeros[i].level, m_Protocol.UpdateHeros[i].exp / m_Protocol.UpdateHeros[i].HeroData.Rank), 1.0f, 1.0f));
        }
        // Player count-up time is 0.5 seconds per level's worth of experience gained, and never
        // less than 0.5. For example, gaining 300 when the old level spans 100 gives 1.5 seconds.
        // When the next level's GetExp value is not above the current one, the time is 0 and the
        // count-up loop does not run.
        if (_EXPDATA_.g_PlayerExp.GetExp((byte)(oldlevel + 1)) > _EXPDATA_.g_PlayerExp.GetExp(oldlevel))
        {
            cost = Mathf.Max(0.5f, m_Protocol.exp * 0.5f / (_EXPDATA_.g_PlayerExp.GetExp((byte)(oldlevel + 1)) - _EXPDATA_.g_PlayerExp.GetExp(oldlevel)));
        }
        else
        {
            cost = 0.0f;
        }
        
        //狀態為1
        m_nStep = 1;
        // Waits for a press to move to step 2, which starts the player count-up.
        while (m_nStep == 1)
        {
            yield return null;
        }

        //關閉英雄欄位，開啟玩家欄位
        m_HeroRun.SetActive(false);
        m_PlayerRun.SetActive(true);
        m_Jump.enabled = true;

        //每秒5倍速跑完直到等待玩家輸入
        time = Time.time;
        // A press moves the step to 3 and skips to the final values below.
        while (Time.time - time < cost && m_nStep == 2)
        {
            float t = (Time.time - time) / cost;
            long exp = (long)Mathf.Lerp(oldexp, m_Protocol.resources.exp, t);
            
            byte level = _EXPDATA_.g_PlayerExp.FindLevel(exp); //現在等級
            m_ExpBar.transform.localScale = Vector3.Scale(scale, new Vector3(_EXPDATA_.g_PlayerExp.GetExpRate(level, exp), 1.0f, 1.0f));
            // Money counts from the pre-reward amount up to the new total, while the gain labels
            // count down to zero.
            m_Money.text = ((long)Mathf.Lerp(m_Protocol.resources.money - m_Protocol.money, m_Protocol.resources.money, t)).ToString();
            m_GetMoney.text = ((long)Mathf.Lerp(m_Protocol.money, 0.0f, t)).ToString();
            m_Exp.text = ((long)Mathf.Lerp(m_Protocol.exp, 0.0f, t)).ToString();
            m_NextExp.text = (_EXPDATA_.g_PlayerExp.GetExp((byte)(level + 1)) - exp).ToString(); //下一等經驗
            
            yield return null;
        }

        m_Jump.enabled = false;
        //設定值
        byte level2 = _EXPDATA_.g_PlayerExp.FindLevel(m_Protocol.resources.exp); //現在等級
        // Final values are set from the new totals so that the display is exact whether or not the
        // count-up was skipped.
        m_ExpBar.transform.localScale = Vector3.Scale(scale, new Vector3(_EXPDATA_.g_PlayerExp.GetExpRate(level2, m_Protocol.resources.exp), 1.0f, 1.0f));
        m_GetMoney.text = "0";
        m_Money.text = m_Protocol.resources.money.ToString();
        m_Exp.text = "0";
        m_NextExp.text = (_EXPDATA_.g_PlayerExp.GetExp((byte)(level2 + 1)) - m_Protocol.resources.exp).ToString(); //下一等經驗

        //推出升級彈窗
        if (oldlevel != Nowlevel)
        {
            // Step 4 holds on the level-up state until a press; step 5 goes straight to opening
            // chests; step 6 means there is nothing to open.
            m_nStep = 4;
        }
        else if(m_Treasures.Count > 0)
        {
            m_nStep = 5;
        }
        else
        {
            m_nStep = 6;
        }

        //等待結束
        while (m_nStep == 3)
        {
            yield return null;
        }
        // With no chests, the step becomes 6 even after a level change, so the step 4 wait only
        // happens when there are chests to open afterwards.
        if (m_Treasures.Count <= 0)
        {
            m_nStep = 6;
        }

        //等待結束
        while (m_nStep == 4)
        {
            yield return null;
        }
        
        //打開寶層
        if(m_nStep == 5)
        {
            // Restarting from the first chest, the first TreasureEndEvent call opens chest 0;
            // every chest's end callback then opens the next one.
            m_TreasureOpenCounter = 0;
            TreasureEndEvent();
        }

        //等待寶箱動畫結束
        while(m_nStep == 5)
        {
            yield return null;
        }

        //新手戰的看藥花結算畫面
        while (m_nStep == 6)
        {
            yield return null;
        }

        // The friend or PVP branch runs only when the FLAG_TUTORIAL bit is set and the step has
        // reached 7. When the bit is clear, End is called directly.
        if (m_nStep == 7 && (GData.PlayerParams.m_uFlag & (uint)TELRELIN._FlagDefine.FLAG_TUTORIAL) != 0)
        {
			if(m_isPVP)
			{
				// PVP results skip the friend page by moving straight to step 8.
				OnPress(true);
			}
            else{
	            //開啟放過頁面
	            m_PageCalculation.gameObject.SetActive(false);
	            m_PageBackGround.gameObject.SetActive(false);
	            m_PageFriend.gameObject.SetActive(true);
	            m_Finder.SetData(m_Protocol.Friend);
	
	            //好友解釋
	            if (m_Protocol.Friend != null && m_Protocol.Friend.pUserID != string.Empty)
	            {
	                m_CancelBtn.SetActive(false);
	                // A result with a friend user id hides the cancel button and formats string
	                // 714 with 10. One with an empty user id shows cancel and formats the same
	                // string with 5.
	                m_AddFriendLabel.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(320u).pString + "\n" + string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(714u).pString, 10);
	            }
	            else if (m_Protocol.Friend != null && m_Protocol.Friend.pUserID == string.Empty)
	            {
	                m_CancelBtn.SetActive(true);
	                m_AddFriendLabel.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(317u).pString + "\n" + string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(714u).pString, 5);
	            }
	

                //等待結束
                while (m_nStep == 7)
                {
                    yield return null;
                }
            }
        }
        else if ((GData.PlayerParams.m_uFlag & (uint)TELRELIN._FlagDefine.FLAG_TUTORIAL) == 0)
        {
            End();
        }
        //RaidBoss數據
        if (m_nStep == 8 && m_Protocol.RaidBoss.Length > 0)
        {
            m_PageFriend.gameObject.SetActive(false);
            m_RaidBossPanel.gameObject.SetActive(true);
            // The cut-in uses the first raid boss's atlas and its sprite name with "head"
            // appended.
            m_RaidBossCutin.atlas = (GData.dataLoadManager.LoadObject(m_Protocol.RaidBoss[0].MonsterData.pAtlas) as GameObject).GetComponent<UIAtlas>();
            m_RaidBossCutin.spriteName = m_Protocol.RaidBoss[0].MonsterData.pSprite + "head";
            m_RaidBossCutin.MakePixelPerfect();

            // A fresh background is created on each visit, placed one unit forward of the cut-in.
            m_RaidBossBackground = ((GameObject)Instantiate(GData.dataLoadManager.LoadObject("Data/bg02/bg02"))).GetComponent<UITexture>();
            m_RaidBossBackground.gameObject.SetActive(true);
            m_RaidBossBackground.gameObject.layer = m_RaidBossPanel.gameObject.layer;
            // 要先set layer 否則setparent後所有child會被設成跟parent一樣所以要先改自身的layout
            m_RaidBossBackground.transform.parent = m_RaidBossPanel.transform;
            m_RaidBossBackground.transform.position = m_RaidBossCutin.transform.position + Vector3.forward;

            m_RaidBossBackground.material.shader = Shader.Find("Unlit/Transparent Colored");

            time = Time.time;
            Vector3 pos = m_RaidBossCutin.transform.position;
            while (m_nStep == 8 && Time.time - time < 0.3f)
            {
                // The cut-in slides in from 800 units to the right over 0.3 seconds; a press ends
                // the slide early.
                m_RaidBossCutin.transform.position = pos + Vector3.right * (1.0f - (Time.time - time) / 0.3f) * 800.0f;

                yield return null;
            }
            m_RaidBossCutin.transform.position = pos;

            while (m_nStep == 8)
            {
                yield return null;
            }
        }

        // Steps 8 and 9 both end the window, so a press during the raid-boss page or a PVP skip
        // both reach End.
        if (m_nStep == 8 || m_nStep == 9)
        {
            End();
        }
    }
    //回頁面
    public override void Back(){}
    //好友請求取消
    void CancelAddFriend()
    {
        // Shared lock that stops a second press from acting twice; it is set here and not released
        // in this class.
        if (MainScreenControll.g_Lock)
            return;
        MainScreenControll.g_Lock = true;
        OnPress(true);
    }
    //發送好友交友
    void AddFriend()
    {
        if (MainScreenControll.g_Lock || m_Finder.m_Friend == null)
            return;
        MainScreenControll.g_Lock = true;
        // With a friend user id present, the button only advances. With an empty id, an add-friend
        // request is sent in the background for the chosen friend before advancing.
        if (m_Protocol.Friend != null && m_Protocol.Friend.pUserID != string.Empty)
        {
            OnPress(true);
        }
        else if (m_Protocol.Friend != null && m_Protocol.Friend.pUserID == string.Empty)
        {
            // The invite carries the local player's invite id, name, leader and level.
            M2C_DB_FRIEND_DATA Data = m_Finder.m_Friend;
            C2M_AddFriendApply Protocol = new C2M_AddFriendApply();
            Protocol.invitee_id = Data.pFriendID;
            Protocol.invite_id = GData.PlayerParams.m_pInviteId;
            Protocol.invite_name = GData.PlayerParams.m_pName;
            Protocol.invite_leader = GData.PlayerParams.m_lLeader;
            Protocol.invite_level = GData.PlayerParams.m_cLevel;
            
            GData.PostMessage(TaskType.NetworkTask, TELRELIN.NetworkTasks.NetworkTask.MessageHandle_SendPacketBackground, Protocol);

            OnPress(true);
        }
    }

    void Press()
    {
        OnPress(true);
    }

    void OnPress(bool isPressed)
    {
        // Only presses count, and the step stops at 9 so that the checks for 8 and 9 in
        // Calculation still hold.
        if (isPressed && m_nStep < 9)
        {
            m_nStep++;
        }
    }

    void End()
    {
        // The after-battle dialog opens first, before the result window hands off.
        if (m_Protocol.PointData != null && m_Protocol.PointData.AfterDialog > 0)
        {
            DialogWnd.CreateDialogWnd(m_Protocol.PointData.AfterDialog, true);
        }
        //關閉戰鬥視窗
        if (m_BattleWnd != null && m_BattleWnd.gameObject)
        {
            Destroy(m_BattleWnd.gameObject);
        }
        //覆蓋原始英雄與經驗等級
        //本地端將英雄覆蓋
        foreach(DB_HERO_DATA Hero in m_Protocol.UpdateHeros)
        {
            // All old entries are removed before any Add, so an updated hero that already has a
            // key is replaced rather than added twice.
            if(GData.PlayerParams.m_Heros.ContainsKey(Hero.uniqID))
            {
                GData.PlayerParams.m_Heros.Remove(Hero.uniqID);
            }
        }
        foreach(DB_HERO_DATA Hero in m_Protocol.UpdateHeros)
        {
            GData.PlayerParams.m_Heros.Add(Hero.uniqID, Hero);
        }

        // The next-stage check runs only when this point is at or past the stored next stage,
        // which defaults to 0 when none is stored.
        if (m_Protocol.PointData.id >= (uint)PlayerPrefs.GetInt("NEXT_STAGE_" + GData.PlayerParams.m_pInviteId, 0))
        {
            CheckMapPoint();
        }

        if (m_Protocol.RaidBoss.Length > 0)
        {
            // The raid-boss detail opens with combine, auto-equip, lock and equip turned off. The
            // current window is hidden before it is loaded.
            BossDetail Go = BossDetail.Create();
            Go.CanCombine = false;
            Go.CanAutoEquip = false;
            Go.CanLock = false;
            Go.EquipFlag = false;
            Go.SetData(m_Protocol.RaidBoss[0]);
            m_MainScreenControll.LoadNextWnd(null);
            if (m_MainScreenControll.m_NowWnd != null)
                m_MainScreenControll.m_NowWnd.gameObject.SetActive(false);
            m_MainScreenControll.LoadNextWnd(Go);
        }
        else if(m_isPVP)
        {
            m_MainScreenControll.VestigesOnClick();
        }
        else
        {
            //回到神林視窗
            int counter = 0;
            // Type 1 counts the windows enumerated before the first VestigesMapControll; type 2
            // counts them up to the first VestigesChapterControl.
            if (PlayerPrefs.GetInt("NEXT_STAGE_TYPE" + "_" + GData.PlayerParams.m_pInviteId, 0) == 1)
            {
                foreach (BaseWnd Wnd in m_MainScreenControll.m_WndStack)
                {
                    if (Wnd is VestigesMapControll)
                    {
                        break;
                    }
                    else
                    {
                        counter++;
                    }
                }
            }
            else if(PlayerPrefs.GetInt("NEXT_STAGE_TYPE" + "_" + GData.PlayerParams.m_pInviteId, 0) == 2)
            {
                foreach (BaseWnd Wnd in m_MainScreenControll.m_WndStack)
                {
                    if (Wnd is VestigesChapterControl)
                    {
                        break;
                    }
                    else
                    {
                        counter++;
                    }
                }

                // Type 2 is cleared after use; type 1 is left as stored.
                PlayerPrefs.SetInt("NEXT_STAGE_TYPE" + "_" + GData.PlayerParams.m_pInviteId, 0);
            }

            // If the target window is missing, counter equals the stack size and nothing is
            // popped. For example, with four windows and the map third, counter is 2 and two
            // windows are popped and destroyed.
            if (counter != 0 && counter < m_MainScreenControll.m_WndStack.Count)
            {
                for (int i = 0; i < counter; i++)
                {
                    BaseWnd Old = m_MainScreenControll.m_WndStack.Pop();
                    if (Old != null)
                    {
                        Destroy(Old.gameObject);
                    }
                }
            }

            m_MainScreenControll.LoadNextWnd(null);
        }

        // Assets freed by the destroyed windows are unloaded and collected before this window
        // destroys itself.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        Destroy(gameObject);
    }

    void SendInvite()
    {
        End();
    }

    void TreasureEndEvent()
    {
        // Each call opens one chest. With two chests, the first call opens chest 0, the second
        // opens chest 1, and the third call reaches the else branch.
        if (m_TreasureOpenCounter < m_Treasures.Count)
        {
            m_Treasures[m_TreasureOpenCounter].SendMessage("Open");
            m_TreasureOpenCounter++; //寶物開啟
        }
        else
        {
            // A press during the reveal may have moved on already: the last chest never steps back.
            m_nStep = Mathf.Max(m_nStep, 6);
        }
    }

    void NewAward(DB_HERO_DATA Hero)
    {
        // For a hero, the detail coroutine is started and it ends at once; for a null hero, the
        // sequence moves straight to the next chest.
        if (Hero != null)
        {
            //顯示內容
            StartCoroutine("GetNewAwardEffect");
        }
        else
        {
            TreasureEndEvent();
        }
    }

    void HeroDetailOpen()
    {
    }

    void HeroDetailClose()
    {
        // Turns the foreground camera back on and continues the chest sequence.
        GData.m_CameraForeground.gameObject.SetActive(true);
        TreasureEndEvent();
    }
    /// <summary>
    /// 設定Prefab
    /// </summary>
    /// <returns></returns>
    private GameObject SetParticle(string path)
    {
        // Returns an inactive instance with a ParticleScaler on the root and on each particle
        // system, or null when the path loads nothing.
        GameObject Pref = GData.dataLoadManager.LoadObject(path);
        if (Pref)
        {
            Pref = (GameObject)Instantiate(Pref);
            Pref.AddComponent<ParticleScaler>();
            foreach (ParticleSystem System in Pref.GetComponentsInChildren<ParticleSystem>())
            {
                System.gameObject.AddComponent<ParticleScaler>();
            }
            Pref.SetActive(false);

            return Pref;
        }
        return null;
    }

    private void CheckMapPoint()
    {
        ///当前关卡进行中的最后一个点
        uint LastPointID = 0;
        // Finds the highest point id between 101 and 2000 that has a record with a positive count
        // or a non-empty OpenHero list; the result is 0 when there is none.
        foreach (DB_POINT_RECORD p in GData.PlayerParams.m_PointRecords.Values)
        {
            _POINTDATA_ data = _GAMEDATA_<uint, _POINTDATA_>.GetData(p.point);
            if (data == null)
                continue;
            if (data.id < 101u ||
                data.id > 2000u)
                continue;
            if (p.count <= 0 && data.OpenHero.Length <= 0)
                continue;
            if (data.id > LastPointID)
                LastPointID = data.id;
        }

        ///最新的关卡进行中的最后一个点
        uint NowPointID = LastPointID;
        // Scans forward for the first point in range that has a record with no count and no
        // OpenHero, or that has no record but whose Before point has one. For example, with 101
        // and 102 cleared and 103 unrecorded with Before 102, NowPointID becomes 103. If nothing
        // is found, it stays at LastPointID.
        for (uint i = LastPointID + 1; i <= 2000u; i++)
        {
            _POINTDATA_ data = _GAMEDATA_<uint, _POINTDATA_>.GetData(i);
            if (data == null)
                continue;
            if (data.id < 101u ||
                data.id > 2000u)
                continue;
            DB_POINT_RECORD Record;
            if (GData.PlayerParams.m_PointRecords.TryGetValue(i, out Record))
            {
                if (Record.count <= 0 && data.OpenHero.Length <= 0)
                {
                    NowPointID = i;
                    break;
                }
            }
            else if (GData.PlayerParams.m_PointRecords.ContainsKey(data.Before))
            {
                NowPointID = i;
                break;
            }
        }
        // The stored next stage only moves forward. The type tells End how far back to unwind: 1
        // for a new group (also the first stage, when none is cleared yet), 2 for a new chapter,
        // 0 otherwise.
        if (PlayerPrefs.GetInt("NEXT_STAGE_" + GData.PlayerParams.m_pInviteId, 0) < NowPointID)
        {
            PlayerPrefs.SetInt("NEXT_STAGE_" + GData.PlayerParams.m_pInviteId, (int)NowPointID);
            _POINTDATA_ Now = _GAMEDATA_<uint, _POINTDATA_>.GetData(NowPointID);
            _POINTDATA_ Last = _GAMEDATA_<uint, _POINTDATA_>.GetData(LastPointID);
            if (Last == null || Now.Group != Last.Group)
            {
                PlayerPrefs.SetInt("NEXT_STAGE_TYPE" + "_" + GData.PlayerParams.m_pInviteId, 1);
            }
            else if (Now.ChapterName != Last.ChapterName)
            {
                PlayerPrefs.SetInt("NEXT_STAGE_TYPE" + "_" + GData.PlayerParams.m_pInviteId, 2);
            }
            else
            {
                PlayerPrefs.SetInt("NEXT_STAGE_TYPE" + "_" + GData.PlayerParams.m_pInviteId, 0);
            }
        }
    }

    IEnumerator GetNewAwardEffect()
    {
        yield break;
    }
}
