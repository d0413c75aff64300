/*
 * Drives the exploration window. Init finds a hero that is exploring, copies its explore ID and
 * end time, then fills the difficulty labels for the chosen explore type and loads the map
 * background and name. Open runs Init, clears the shared MainScreenControll.g_Lock and starts
 * TimeLeft, which refreshes the countdown and recall cost each frame and requests the result once
 * time runs out. Each action returns early while g_Lock is set and sets it before switching
 * windows. Leave stops the timer and passes this window to the main screen for deletion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Tasks.Base;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using ExploreType = TELRELIN.GameData._EXPLOREDATA_.ExploreType;
using ExploreLevel = TELRELIN.GameData._EXPLOREDATA_.ExploreLevel;

public class ExploreWndControl : BaseWnd
{
    //================按鈕與Label替換dll==============
    public enum ButtonType
    {
        /// <summary>
        /// Values index m_Buttons, whose length is CALLBACK_HERO + 1, that is 5.
        /// </summary>
        BACK = 0,
        EXPLORE_SIMPLE = 1,
        EXPLORE_COMMON = 2,
        EXPLORE_HARD = 3,
        CALLBACK_HERO = 4 ,
    }
    public enum LabelTyp
    {
        /// <summary>
        /// Values index m_ExploreLabel: 0 to 2 are written for a running exploration, 3 to 11 are
        /// filled per difficulty by Init.
        /// </summary>
        EXPLORE_LEFTTIME = 0,
        EXPLORE_TYPE = 1,
        EXPLORE_CALLBACK_COST = 2,
        EXPLORE_SIMPLE_MAPNAME = 3,
        EXPLORE_COMMON_MAPNAME = 4,
        EXPLORE_HARD_MAPNAME = 5,
        //右方數據
        EXPLORE_SIMPLE_TIME = 6,
        EXPLORE_COMMON_TIME = 7,
        EXPLORE_HARD_TIME = 8,
        EXPLORE_SIMPLE_AWARD = 9,
        EXPLORE_COMMON_AWARD = 10,
        EXPLORE_HARD_AWARD = 11,
    }


    //=============================================

    public GameObject[] m_Buttons = new GameObject[(int)ButtonType.CALLBACK_HERO+1];//5個導入物件
    /// <summary>
    /// Indexed by LabelTyp; Init writes up to index 11 (EXPLORE_HARD_AWARD), so the array assigned
    /// in the inspector needs twelve entries.
    /// </summary>
    public UILabel[] m_ExploreLabel = new UILabel[(int)LabelTyp.EXPLORE_HARD_MAPNAME + 1];//6個導入物件
    public UILabel m_MapName;
    public Transform m_MapGrid;//導入物件
    public GameObject m_SD;//導入物件
    public GameObject m_State;//導入物件
    public GameObject m_ExploreButton;//導入物件
    public GameObject m_StateButton;//導入物件

    /// <summary>
    /// Resources path of the window prefab, loaded by both Create and Resume.
    /// </summary>
    static string m_Path = "THSGUIEx/ExploreWnd/ExploreWnd";
    
    /// <summary>
    /// Static, so it is shared by every instance and survives the window's destruction. Zero ticks
    /// means nothing is being timed; TimeLeft resets it to zero before collecting a result.
    /// </summary>
    public static DateTime m_EndTime = new DateTime(0);
    Animation m_SDAnime;//SD動畫
    UnityEngine.Object m_Model;//讀款
    /// <summary>
    /// Nonzero while an exploration is shown; set by Init from the exploring hero or by
    /// SetExploreDetailType, and used as a row into the _EXPLOREDATA_ tables.
    /// </summary>
    uint m_ExploreID;
    /// <summary>
    /// Set by the caller through SetExploreType before Open; while it stays TYPE_DEFAULT, Init
    /// leaves the difficulty labels untouched.
    /// </summary>
    ExploreType m_ExploreType = ExploreType.TYPE_DEFAULT;

    #region Function
    //創建頁面Create
    public static ExploreWndControl Create()
    {
        // Instantiates a fresh prefab and records it as m_Instance so Resume can reuse it.
        ExploreWndControl control = (UnityEngine.GameObject.Instantiate(Resources.Load(m_Path)) as GameObject).GetComponent<ExploreWndControl>();
        control.m_Instance = control.gameObject;
        return control;
    }
    //Resume
    public override BaseWnd Resume()
    {
        ExploreWndControl control = null;
        // The existing instance is reused; the prefab is loaded again only when that object has
        // been destroyed.
        if (m_Instance == null)
        {
            m_Instance = UnityEngine.GameObject.Instantiate(Resources.Load(m_Path)) as GameObject;
        }
        control = m_Instance.GetComponent<ExploreWndControl>();

        return control;
    }

    protected override void Init()
    {
        // Must run before SetButtonState and the background step, which both read m_ExploreID;
        // with no exploring hero, m_ExploreID and the static m_EndTime keep the values they
        // already had.
        TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA data = CheckExplore();
        if (data != null)
        {
            m_ExploreID = data.Explore.ExploreID;
            m_EndTime = new DateTime(data.Explore.EndTime);
            SetStateContext();
        }

        SetButtonState();
        ShowHeroSD();

        //============標籤文字==================
        if (m_ExploreType == ExploreType.TYPE_HERO)
        {
            // Each type block builds the map names from a type string, a separator and one of
            // three difficulty strings. It takes the three hour values from the Point, Money and
            // Reputation fields of one price row. The common and hard award labels share one
            // string.
            m_ExploreLabel[(int)LabelTyp.EXPLORE_SIMPLE_MAPNAME].text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(807).pString + " : " + _GAMEDATA_<uint, _STRINGDATA_>.GetData(819).pString;
            m_ExploreLabel[(int)LabelTyp.EXPLORE_COMMON_MAPNAME].text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(807).pString + " : " + _GAMEDATA_<uint, _STRINGDATA_>.GetData(820).pString;
            m_ExploreLabel[(int)LabelTyp.EXPLORE_HARD_MAPNAME].text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(807).pString + " : " + _GAMEDATA_<uint, _STRINGDATA_>.GetData(821).pString;
            m_ExploreLabel[(int)LabelTyp.EXPLORE_SIMPLE_TIME].text = _GAMEDATA_<uint, _PRICEDATA_>.GetData(500).Point.ToString() + "H";
            m_ExploreLabel[(int)LabelTyp.EXPLORE_COMMON_TIME].text = _GAMEDATA_<uint, _PRICEDATA_>.GetData(500).Money.ToString() + "H";
            m_ExploreLabel[(int)LabelTyp.EXPLORE_HARD_TIME].text = _GAMEDATA_<uint, _PRICEDATA_>.GetData(500).Reputation.ToString() + "H";
            m_ExploreLabel[(int)LabelTyp.EXPLORE_SIMPLE_AWARD].text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(816).pString;
            m_ExploreLabel[(int)LabelTyp.EXPLORE_COMMON_AWARD].text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(817).pString;
            m_ExploreLabel[(int)LabelTyp.EXPLORE_HARD_AWARD].text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(817).pString;
        }
        if (m_ExploreType == ExploreType.TYPE_EQUIP)
        {
            // Same layout for TYPE_EQUIP, using price row 501 and its own string entries.
            m_ExploreLabel[(int)LabelTyp.EXPLORE_SIMPLE_MAPNAME].text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(808).pString + " : " + _GAMEDATA_<uint, _STRINGDATA_>.GetData(819).pString;
            m_ExploreLabel[(int)LabelTyp.EXPLORE_COMMON_MAPNAME].text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(808).pString + " : " + _GAMEDATA_<uint, _STRINGDATA_>.GetData(820).pString;
            m_ExploreLabel[(int)LabelTyp.EXPLORE_HARD_MAPNAME].text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(808).pString + " : " + _GAMEDATA_<uint, _STRINGDATA_>.GetData(821).pString;
            m_ExploreLabel[(int)LabelTyp.EXPLORE_SIMPLE_TIME].text = _GAMEDATA_<uint, _PRICEDATA_>.GetData(501).Point.ToString() + "H";
            m_ExploreLabel[(int)LabelTyp.EXPLORE_COMMON_TIME].text = _GAMEDATA_<uint, _PRICEDATA_>.GetData(501).Money.ToString() + "H";
            m_ExploreLabel[(int)LabelTyp.EXPLORE_HARD_TIME].text = _GAMEDATA_<uint, _PRICEDATA_>.GetData(501).Reputation.ToString() + "H";
            m_ExploreLabel[(int)LabelTyp.EXPLORE_SIMPLE_AWARD].text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(824).pString;
            m_ExploreLabel[(int)LabelTyp.EXPLORE_COMMON_AWARD].text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(825).pString;
            m_ExploreLabel[(int)LabelTyp.EXPLORE_HARD_AWARD].text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(825).pString;
        }
        if (m_ExploreType == ExploreType.TYPE_ITEM)
        {
            m_ExploreLabel[(int)LabelTyp.EXPLORE_SIMPLE_MAPNAME].text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(809).pString + " : " + _GAMEDATA_<uint, _STRINGDATA_>.GetData(819).pString;
            m_ExploreLabel[(int)LabelTyp.EXPLORE_COMMON_MAPNAME].text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(809).pString + " : " + _GAMEDATA_<uint, _STRINGDATA_>.GetData(820).pString;
            m_ExploreLabel[(int)LabelTyp.EXPLORE_HARD_MAPNAME].text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(809).pString + " : " + _GAMEDATA_<uint, _STRINGDATA_>.GetData(821).pString;
            m_ExploreLabel[(int)LabelTyp.EXPLORE_SIMPLE_TIME].text = _GAMEDATA_<uint, _PRICEDATA_>.GetData(502).Point.ToString() + "H";
            m_ExploreLabel[(int)LabelTyp.EXPLORE_COMMON_TIME].text = _GAMEDATA_<uint, _PRICEDATA_>.GetData(502).Money.ToString() + "H";
            m_ExploreLabel[(int)LabelTyp.EXPLORE_HARD_TIME].text = _GAMEDATA_<uint, _PRICEDATA_>.GetData(502).Reputation.ToString() + "H";
            m_ExploreLabel[(int)LabelTyp.EXPLORE_SIMPLE_AWARD].text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(826).pString;
            m_ExploreLabel[(int)LabelTyp.EXPLORE_COMMON_AWARD].text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(827).pString;
            m_ExploreLabel[(int)LabelTyp.EXPLORE_HARD_AWARD].text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(827).pString;
        }
        // Default map title, replaced below when a running exploration has a name entry.
        m_MapName.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(973).pString;

        //接入背景圖片
        if (m_ExploreID != 0)
        {
            // m_ExploreID is 1-based, as the reward window's result id (map row = id - 1); both the
            // prefab path and the string ID come from this map number.
            int iMapNo = _EXPLOREDATA_.g_MapName.nProbs[m_ExploreID - 1];
            // Worked example: iMapNo 105 gives the prefab path Data/bg105/bg105 and the name
            // string 1300 + 105 - 100 = 1305.
            string strSDpath = "Data/bg" + iMapNo.ToString()+"/bg" + iMapNo.ToString();

            // A missing background prefab is skipped; the map name lookup below still runs.
            UnityEngine.Object obj_MapPic = GData.dataLoadManager.LoadObject(strSDpath);
            if (obj_MapPic != null)
            {
                // The background is parented under m_MapGrid at local z -1 and named after the map
                // number.
                obj_MapPic = (UnityEngine.GameObject.Instantiate(obj_MapPic) as GameObject);
                (obj_MapPic as GameObject).transform.parent = m_MapGrid;
                (obj_MapPic as GameObject).transform.localPosition = new Vector3(0, 0, -1);
                (obj_MapPic as GameObject).name = "bg" + iMapNo.ToString();
            }

            //讀入關卡名稱
            _STRINGDATA_ TEXT_Mapname = _GAMEDATA_<uint, _STRINGDATA_>.GetData((uint)(1300 + iMapNo - 100));
            // If the string row is absent, the default title from string 973 stays.
            if (TEXT_Mapname != null)
            {
                m_MapName.text = TEXT_Mapname.pString;
            }            
        }
    }

    //打開頁面
    public override void Open()
    {
        Init();
        // Releases the shared lock; every action in this window returns early while it is set.
        MainScreenControll.g_Lock = false;
        // The countdown is stopped only by StopAllCoroutines in Leave.
        StartCoroutine(TimeLeft());//開啟正倒數計時器
    }
    //關閉頁面
    public override void Leave(BaseWnd Next)
    {
        // Stopping coroutines here keeps TimeLeft from calling CallBackHero after leaving. The
        // object is recorded in m_DelWnd, and Next, which may be null, goes to AddMarkEffect.
        StopAllCoroutines();
        m_MainScreenControll.m_DelWnd = gameObject;
        m_MainScreenControll.AddMarkEffect(Next);
    }

    System.Collections.IEnumerator TimeLeft()
    {
        // Runs once per frame until server time reaches m_EndTime; with m_EndTime at zero the body
        // never runs.
        while (GData.ServerTime < m_EndTime)
        {
            long leftime = m_EndTime.Ticks - GData.ServerTime.Ticks;
            if (leftime <= 0)
                break;
            // Remaining ticks become a DateTime so their parts read as a clock: 1 h 2 min 3 s left
            // shows 01:02:03.
            DateTime left_Time = new DateTime(leftime);
            m_ExploreLabel[(int)LabelTyp.EXPLORE_LEFTTIME].text = string.Format("{0:00}:{1:00}:{2:00}", left_Time.Hour, left_Time.Minute, left_Time.Second);
            // The recall cost is taken again every frame from GetCallBackHeroPrice with the stored
            // end time.
            m_ExploreLabel[(int)LabelTyp.EXPLORE_CALLBACK_COST].text = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(814).pString, _PRICEDATA_.GetCallBackHeroPrice(m_EndTime.Ticks));
            yield return new WaitForEndOfFrame();
        }
        m_ExploreLabel[(int)LabelTyp.EXPLORE_LEFTTIME].text = "00:00:00";
        // Zero ticks means no exploration was timed. m_EndTime is cleared before CallBackHero so
        // the result request is sent only once.
        if (m_EndTime.Ticks != 0)
        {
            m_EndTime = new DateTime(0);
            CallBackHero();
        }
    }

    /// <summary>
    /// Difficulty handlers; each forwards one ExploreLevel to ChooseHero.
    /// </summary>
    void SetEndTime_Simple()
    {
        ChooseHero(ExploreLevel.SIMPLE);
    }

    void SetEndTime_Common()
    {
        ChooseHero(ExploreLevel.COMMON);
    }

    void SetEndTime_Hard()
    {
        ChooseHero(ExploreLevel.HARD);
    }

    void ChooseHero(ExploreLevel type)
    {
        // Ignored while another window change holds the lock.
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        MainScreenControll.g_Lock = true;
        //實例化選隊長
        ExploreHeroControl control = ExploreHeroControl.Create();
        control.SetExploreType(m_ExploreType);
        control.SetExploreLevel(type);
        control.gameObject.SetActive(false);
        Leave(control);
    }

    public void SetExploreType(ExploreType num)
    {
        m_ExploreType = num;
    }

    /// <summary>
    /// Sets the ID without touching m_EndTime, so the recall-cost text uses whatever end time is
    /// already stored.
    /// </summary>
    public void SetExploreDetailType(uint exploreID)
    {
        m_ExploreID = exploreID;
        SetStateContext();
    }

    void CloseAndDestroy()
    {
        // While a hero is exploring, the back action goes to the main screen's VestigesOnClick.
        // The window closes itself only when there is no exploration.
        if (CheckExplore() != null)
        {
            m_MainScreenControll.VestigesOnClick();
        }
        else
        {
            if (MainScreenControll.g_Lock)
            {
                return;
            }
            MainScreenControll.g_Lock = true;
            Leave(null);
        }
    }

    void CallBackHero()
    {
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        MainScreenControll.g_Lock = true;

        // With no exploring hero no packet is sent, but the ReleaseLock coroutine below still
        // starts.
        DB_HERO_DATA hero = CheckExplore();
        if (hero != null)
        {
            C2M_GetExploreResult news = new C2M_GetExploreResult();
            news.HeroID = hero.uniqID;
            // CallBackCost is 1 for a recall before the end time and 0 once it has passed. When
            // TimeLeft calls this after the countdown, server time has reached the end time Init
            // copied, so the request carries 0.
            if (hero.Explore.EndTime > GData.ServerTime.Ticks)
            {
                news.CallBackCost = 1;
            }
            else
            {
                news.CallBackCost = 0;
            }

            TELRELIN.NetworkTasks.NetworkTask.PostPacket(news);
        }
        // Started on this window, so StopAllCoroutines in Leave also stops it.
        StartCoroutine(GData.PlayerParams.ReleaseLock());
    }

    DB_HERO_DATA CheckExplore()
    {
        // Returns the first hero in list order whose IsExplore is true, or null when there is
        // none.
        List<DB_HERO_DATA> heroList = GData.PlayerParams.GetHeroList();
        foreach (DB_HERO_DATA hero in heroList)
        {
            if (hero.IsExplore())
            {
                return hero;
            }
        }

        return null;
    }

    void SetButtonState()
    {
        // An active exploration shows the state panel and its button and hides the explore button;
        // otherwise the reverse.
        bool explore = m_ExploreID != 0;
        m_StateButton.gameObject.SetActive(explore);
        m_ExploreButton.gameObject.SetActive(!explore);
        m_State.gameObject.SetActive(explore);
    }

    void ShowHeroSD()
    {
        DB_HERO_DATA hero = CheckExplore();
        if (hero != null && hero.HeroData != null && m_SD != null)
        {
            m_SDAnime = null;
            m_Model = null;

            // Only the first child is destroyed, but DetachChildren releases them all, so the new
            // model becomes the only child.
            if (m_SD.transform.childCount > 0)
            {
                Destroy(m_SD.transform.GetChild(0).gameObject);
                m_SD.transform.DetachChildren();
            }

            // The model path comes from the hero's data. A failed load leaves m_SDAnime null,
            // which makes AnimeTouch do nothing.
            m_Model = GData.dataLoadManager.LoadObject(hero.HeroData.pModel);
            if (m_Model != null)
            {
                m_SDAnime = (UnityEngine.GameObject.Instantiate(m_Model) as GameObject).GetComponent<Animation>();
                if (m_SDAnime != null)
                {
                    m_SDAnime.transform.parent = m_SD.transform;
                    // The window's layer is copied to the model and every descendant, inactive
                    // ones included, so it sits on the same layer as the window.
                    m_SDAnime.gameObject.layer = gameObject.layer;
                    //===移除包含射線碰撞=====
                    foreach (Transform childTransForm in m_SDAnime.transform.GetComponentsInChildren<Transform>(true))
                    {
                        childTransForm.gameObject.layer = gameObject.layer;
                    }
                    m_SDAnime.transform.localPosition = Vector3.zero;
                    // Scaled to 0.8 with z set to -1, then looped on the fp clip.
                    m_SDAnime.transform.localScale = new Vector3(0.8f, 0.8f, -1);
                    m_SDAnime.CrossFade("fp", 0.1f);
                    m_SDAnime.wrapMode = WrapMode.Loop;
                }
            }
        }
    }

    void AnimeTouch()
    {
        if (m_SDAnime == null)
            return;
        // Bands of 100 pick a clip: 300 and up plays fp, 200 to 299 at1, 100 to 199 at2, lower
        // values at3; for example, 250 plays at1.
        int randnum = TELRELIN.Utility.GetRandomInt(400);
        if (randnum >= 300)
        { m_SDAnime.Play("fp"); }
        else if (randnum >= 200)
        { m_SDAnime.Play("at1"); }
        else if (randnum >= 100)
        { m_SDAnime.Play("at2"); }
        else if (randnum >= 0)
        { m_SDAnime.Play("at3"); }
        // Loop mode is set again after Play, so the chosen clip repeats.
        m_SDAnime.wrapMode = WrapMode.Loop;
    }

    //召回費用標籤與正在進行中的文字
    void SetStateContext()
    {
        m_ExploreLabel[(int)LabelTyp.EXPLORE_CALLBACK_COST].text = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(814).pString, _PRICEDATA_.GetCallBackHeroPrice(m_EndTime.Ticks));
        if (m_ExploreID != 0)
        {
            // Class types 1 to 3 show string 816 and 4 to 9 show string 817; any other value
            // leaves the type label unchanged.
            switch (_EXPLOREDATA_.g_ClassType.nProbs[m_ExploreID - 1])
            {
                case 1:
                case 2:
                case 3:
                    m_ExploreLabel[(int)LabelTyp.EXPLORE_TYPE].text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(816).pString;
                    break;
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                    m_ExploreLabel[(int)LabelTyp.EXPLORE_TYPE].text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(817).pString;
                    break;
            }
        }
    }

    public void ShowResult(M2C_GetExploreResult recvparam)
    {
        // The reward window gets the hero plus the result ID, new heroes and new items from the
        // server reply, then replaces this window through Leave.
        ExploreRewardWndControl control = ExploreRewardWndControl.Create();
        control.SetExploreHero(recvparam.Hero);
        control.SetRewardInformation(recvparam.ExplorerResultID, recvparam.NewHeros, recvparam.NewItems);
        control.gameObject.SetActive(false);
        Leave(control);
    }
    #endregion
}
