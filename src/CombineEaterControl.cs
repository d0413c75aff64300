/*
 * Shows the player's heroes as a culled grid of cells inside a clipped panel, and opens follow-up
 * windows when a cell is clicked or pressed. Open runs Init, which records the list's resting spot
 * and parks it 750 units to the left. It then runs Load, which rebuilds every cell, and starts
 * OpenEffect, which slides the list back and releases MainScreenControll.g_Lock. Each LateUpdate,
 * while the panel is visible and the lock is free, RefreshData enables only the cells whose Center
 * falls near the clip area. Cells for real heroes are kept by index in m_Heros, so Refresh and
 * HeroUpdate can rewrite their data without a rebuild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class CombineEaterControl : BaseWnd
{
    //-------------------------------Members-------------------------------------//
    //=========================================================//
    public GameObject m_HeroList;

    public Transform m_Grid;
    public UILabel m_HeroNumber;
    public UILabel m_OrderType;
    public UIPanel m_Panel;
    /// <summary>
    /// Hero cells keyed by their index in GetHeroList; Load adds every key from 0 to Count-1, which
    /// HeroUpdate relies on when it reads m_Heros[i].
    /// </summary>
    SortedList<int, HeroSet> m_Heros = new SortedList<int, HeroSet>();
    /// <summary>
    /// Every cell Load creates, hero and empty slot alike; RefreshData culls over this list, while
    /// only hero cells also go into m_Heros.
    /// </summary>
    List<HeroSet> m_AllBlocks = new List<HeroSet>();
    /// <summary>
    /// Resting local position of m_HeroList, captured by Init before the 750-unit shift; both slide
    /// coroutines interpolate against it.
    /// </summary>
    Vector3 m_MenuStartPos;
    /// <summary>
    /// When set, the next RefreshData refreshes and repositions every visible cell, not only those
    /// that just came into view; RefreshData clears it afterwards.
    /// </summary>
    bool m_ForceRefresh = false;

    //-------------------------------Methods-------------------------------------//
    //=========================================================//
    static string m_Path = "THSGUIEx/HeroWnd/CombineEater";
    void LateUpdate()
    {
        // Culling is skipped while the global lock is held, so cells keep their state during
        // window transitions.
        if (m_Panel.CheckVisibility && !MainScreenControll.g_Lock)
            RefreshData();
    }

    void RefreshData()
    {
        // Visible bounds in grid-local coordinates: clipRange x and y are the clip center and z
        // and w its size, shifted by the grid's offset and widened by 55 and 67 so partly visible
        // cells stay on. Example: center x 0, width 700 and grid x -300 give Mx -105 and Ax 705.
        float Mx = m_Panel.clipRange.x - m_Panel.clipRange.z/2.0f - m_Grid.transform.localPosition.x - 55;
        float Ax = m_Panel.clipRange.x + m_Panel.clipRange.z/2.0f - m_Grid.transform.localPosition.x + 55;
        float My = m_Panel.clipRange.y - m_Panel.clipRange.w/2.0f - m_Grid.transform.localPosition.y - 67;
        float Ay = m_Panel.clipRange.y + m_Panel.clipRange.w/2.0f - m_Grid.transform.localPosition.y + 67;

        foreach(var Hero in m_AllBlocks)
        {
            bool bWasEnable = Hero.enabled;
            Hero.enabled = Hero.Center.x >= Mx && Hero.Center.x <= Ax && Hero.Center.y >= My && Hero.Center.y <= Ay;
            // Only cells that were off last frame are refreshed and moved to Center, unless a
            // forced pass is pending; Load sets only Center on cloned cells, so this is where
            // their transform is put at it.
            if (!bWasEnable || m_ForceRefresh)
            {
                if (Hero.enabled)
                {
                    Hero.Refresh();
                    Hero.transform.localPosition = Hero.Center;
                }
            }
        }
        if (m_ForceRefresh) m_ForceRefresh = false;
        // Redraws the panel after cells were switched on or off.
        m_Panel.Refresh();
    }

    /// <summary>
    /// Builds a new window from the prefab at m_Path and records the instance on itself so Resume
    /// can find it.
    /// </summary>
    public static CombineEaterControl Create()
    {
        CombineEaterControl control = (Instantiate(Resources.Load(m_Path)) as GameObject).GetComponent<CombineEaterControl>();
        control.m_Instance = control.gameObject;
        return control;
    }

    /// <summary>
    /// Reuses the stored instance or, if it is gone, instantiates the prefab again, and returns
    /// that instance's component.
    /// </summary>
    public override BaseWnd Resume()
    {
        if (m_Instance == null)
        {
            m_Instance = Instantiate(Resources.Load(m_Path)) as GameObject;
        }
        CombineEaterControl control = m_Instance.GetComponent<CombineEaterControl>();
        control.m_Instance = m_Instance;
        return control;
    }

    /// <summary>
    /// Must run before OpenEffect: it records the resting spot first, then moves the list off to
    /// the left where the slide starts, and fills the sort label from the string-table entry for
    /// the current order type.
    /// </summary>
    protected override void Init()
    {
        m_MenuStartPos = m_HeroList.transform.localPosition;
        m_HeroList.transform.localPosition += new Vector3(-750, 0, 0);
        m_OrderType.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(GData.PlayerParams.GetHeroOrderType()).pString;
    }

    public override void Open()
    {
        // Load runs after Init, so the cells are built while the list is still off to the side.
        Init(); Load();
        StartCoroutine(OpenEffect());
    }

    /// <summary>
    /// With no next window, coroutines stop and this object is handed to the main screen as
    /// m_DelWnd before AddMarkEffect gets null; otherwise the list slides out first and LeaveEffect
    /// loads the next window and destroys this one.
    /// </summary>
    public override void Leave(BaseWnd Next)
    {
        if (Next == null)
        {
            base.StopAllCoroutines();
            m_MainScreenControll.m_DelWnd = gameObject;
            m_MainScreenControll.AddMarkEffect(Next);
        }
        else
        {
            StartCoroutine(LeaveEffect(Next));
        }
    }

    /// <summary>
    /// Rebuilds only when the hero count differs; with the same count, enabled hero cells are
    /// refreshed in place and disabled ones are refreshed by RefreshData once they come into view.
    /// </summary>
    public override void Refresh()
    {
        var Heros = GData.PlayerParams.GetHeroList();
        m_OrderType.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(GData.PlayerParams.GetHeroOrderType()).pString;
        if (m_Heros.Count != Heros.Count)
        {
            Load();
        }
        else
        {
            foreach (var Hero in m_Heros.Values)
            {
                if (Hero.enabled)
                {
                    Hero.Refresh();
                }
            }
        }
    }

    public void Load()
    {
        // Destroy takes effect at the end of the frame, so DetachChildren empties the grid at once
        // and the new cells are not mixed with the dying ones.
        m_Heros.Clear(); m_AllBlocks.Clear();
        for (int i = 0; i < m_Grid.childCount; ++i)
        {
            Destroy(m_Grid.GetChild(i).gameObject);
        }
        m_Grid.DetachChildren();
        var Heros = GData.PlayerParams.GetHeroList();
        // The grid has room for every hero even past the limit. Example: 30 heroes with limit 40
        // give 30 hero cells and 10 empty slots; 42 heroes with limit 40 give 42 hero cells.
        int MaxSize = Heros.Count > GData.PlayerParams.m_nHeroLimit ? Heros.Count : GData.PlayerParams.m_nHeroLimit;
        m_HeroNumber.text = string.Format("{0}/{1}", Heros.Count, GData.PlayerParams.m_nHeroLimit);

        var t1 = Resources.Load("THSGUIEx/HeroWnd/Hero");
        var t2 = Resources.Load("THSGUIEx/HeroWnd/NullHero");
        var t3 = Resources.Load("THSGUIEx/HeroWnd/NotExpand");

        // Pages hold 35 cells in 5 columns 128 apart and 7 rows 141 apart, and pages are stacked
        // 987 units downward; j walks the slot within a page and i the page, so Num = j + i*35.
        // Example: Num 47 is j 12, i 1, placed at x 256, y -1269.
        for (int j = 0; j < 35; ++j)
        {
            //预建立个0,-1.0(1)，解决BUG
            HeroSet First = null, First2 = null, First3 = null;
            for (int i = 0; j + i * 35 < MaxSize; ++i)
            {
                const float SPACE = 128;
                int Num = j + i * 35;
                Vector3 Pos = new Vector3(j % 5 * SPACE, i * -987 + j / 5 * -141, 0);
                if (Num < Heros.Count)
                {
                    // The first and last index get a fresh instance from the prefab; the remaining
                    // cells for the same slot j reuse First, cloning the previous page's cell and
                    // calling ResetData instead of SetData.
                    if (Num == 0 || Num == MaxSize - 1)
                    {
                        var tHeroSet = (Instantiate(t1) as GameObject).GetComponent<HeroSet>();
                        // A TutorialMsg named HeroSet is attached to cell 0 only when IsTuturial()
                        // returns false.
                        if (Num == 0 && !GData.PlayerParams.IsTuturial())
                        {
                            TutorialMsg t = tHeroSet.gameObject.AddComponent<TutorialMsg>();
                            t.m_pName = "HeroSet";
                        }
                        tHeroSet.transform.parent = m_Grid;
                        tHeroSet.transform.localPosition = Pos;
                        tHeroSet.Center = Pos;
                        tHeroSet.m_ClickFunc = HeroClick;
                        tHeroSet.m_PressFunc = HeroPress;
                        tHeroSet.SetData(Heros[Num]);
                        // SortedList.Add throws on a repeated key; each Num is reached once, so
                        // none repeats.
                        m_Heros.Add(Num, tHeroSet);
                        m_AllBlocks.Add(tHeroSet);
                    }
                    else if (First == null)
                    {
                        First = (Instantiate(t1) as GameObject).GetComponent<HeroSet>();
                        if (Num == 0 && !GData.PlayerParams.IsTuturial())
                        {
                            TutorialMsg t = First.gameObject.AddComponent<TutorialMsg>();
                            t.m_pName = "HeroSet";
                        }
                        First.transform.parent = m_Grid;
                        First.transform.localPosition = Pos;
                        First.Center = Pos;
                        First.m_ClickFunc = HeroClick;
                        First.m_PressFunc = HeroPress;
                        First.SetData(Heros[Num]);
                        m_Heros.Add(Num, First);
                        m_AllBlocks.Add(First);
                    }
                    else
                    {
                        First = First.Clone();
                        First.Center = Pos;
                        First.m_ClickFunc = HeroClick;
                        First.m_PressFunc = HeroPress;
                        First.ResetData(Heros[Num]);
                        m_Heros.Add(Num, First);
                        m_AllBlocks.Add(First);
                    }
                }
                else if (Num < MaxSize)
                {
                    // Empty slots past the hero count get no click or press handlers and stay out
                    // of m_Heros, so only RefreshData touches them.
                    if (Num == 0 || Num == MaxSize - 1)
                    {
                        var temp = (Instantiate(t2) as GameObject).GetComponent<HeroSet>();
                        temp.transform.parent = m_Grid;
                        temp.transform.localPosition = Pos;
                        temp.Center = Pos;
                        m_AllBlocks.Add(temp);
                    }
                    else if (First2 == null)
                    {
                        First2 = (Instantiate(t2) as GameObject).GetComponent<HeroSet>();
                        First2.transform.parent = m_Grid;
                        First2.transform.localPosition = Pos;
                        First2.Center = Pos;
                        m_AllBlocks.Add(First2);
                    }
                    else
                    {
                        First2 = First2.Clone();
                        First2.Center = Pos;
                        m_AllBlocks.Add(First2);
                    }
                }
                else
                {
                    if (First3 == null)
                    {
                        First3 = (Instantiate(t3) as GameObject).GetComponent<HeroSet>();
                        First3.transform.parent = m_Grid;
                        First3.transform.localPosition = Pos;
                        m_AllBlocks.Add(First3);
                    }
                    else
                    {
                        First3 = First2.Clone();
                        m_AllBlocks.Add(First3);
                    }
                    First3.Center = Pos;
                }
            }
        }
        // Forces one full pass so the cells now in view are refreshed and placed at their Center.
        m_ForceRefresh = true;
        RefreshData();
    }

    /// <summary>
    /// Taking the lock first makes a second click during the transition return early; the combine
    /// window is built hidden and handed to Leave, which slides this list out before loading it.
    /// </summary>
    void HeroClick(DB_HERO_DATA Hero, HeroSet NowHero)
    {
        if (MainScreenControll.g_Lock) return;
        MainScreenControll.g_Lock = true;
        HeroCombineControl t = HeroCombineControl.Create();
        t.SetData(Hero);
        t.gameObject.SetActive(false);
        Leave(t);
    }

    /// <summary>
    /// Pressing is also ignored while a tutorial window exists. The detail window opens with
    /// combining, auto-equip, locking and equipping switched off, and this window is kept as
    /// m_HiddenWnd rather than destroyed.
    /// </summary>
    void HeroPress(DB_HERO_DATA Hero, HeroSet NowHero)
    {
        if (MainScreenControll.g_Lock || TutorialWnd.g_Instance != null) return;
        MainScreenControll.g_Lock = true;
        HeroDetail t = HeroDetail.Create();
        t.CanCombine = false;
        t.CanAutoEquip = false;
        t.CanLock = false;
        t.EquipFlag = false;
        t.SetData(Hero);
        t.gameObject.SetActive(false);
        m_MainScreenControll.m_HiddenWnd = gameObject;
        m_MainScreenControll.AddMarkEffect(t);
    }

    /// <summary>
    /// Opens the hero sort window with HeroUpdate as its callback, so a new order is applied
    /// without rebuilding the grid.
    /// </summary>
    void OrderOpen()
    {
        if (MainScreenControll.g_Lock) return;
        MainScreenControll.g_Lock = true;

        Order O = Order.Create();
        O.m_OrderTarget = Order.OrderTarget.HERO;
        O.m_UpdateFunc = HeroUpdate;
        O.gameObject.SetActive(false);
        m_MainScreenControll.LoadNextWnd(O);
    }

    /// <summary>
    /// Applies only when the count is unchanged, since m_Heros[i] reads by key. Visible cells get
    /// SetData and hidden ones ResetData, and the forced RefreshData then refreshes and places the
    /// visible ones.
    /// </summary>
    void HeroUpdate()
    {
        var Heros = GData.PlayerParams.GetHeroList();
        if (m_Heros.Count == Heros.Count)
        {
            for (int i = 0; i < Heros.Count; ++i)
            {
                if (m_Heros[i].enabled)
                {
                    m_Heros[i].SetData(Heros[i]);
                }
                else
                {
                    m_Heros[i].ResetData(Heros[i]);
                }
            }
            m_ForceRefresh = true;
            RefreshData();
            m_OrderType.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(GData.PlayerParams.GetHeroOrderType()).pString;
        }
    }

    /// <summary>
    /// Opens the auto-equip prompt behind the same lock the other buttons use.
    /// </summary>
    void AutoEquip()
    {
        if (MainScreenControll.g_Lock) return;
        MainScreenControll.g_Lock = true;

        AutoEquipTipControl autoEquipTip = AutoEquipTipControl.Create();
        autoEquipTip.gameObject.SetActive(false);
        m_MainScreenControll.LoadNextWnd(autoEquipTip);
    }

    /// <summary>
    /// Slides the list linearly from 750 units left to its resting spot over m_MoveSpeed seconds;
    /// with m_MoveSpeed 0.3, at 0.15 s the list is 375 units left. The final snap and the release
    /// of the lock run even if the loop is skipped.
    /// </summary>
    IEnumerator OpenEffect()
    {
        float StartTime = Time.time;
        while (Time.time - StartTime < m_MoveSpeed)
        {
            float Factor = (Time.time - StartTime) / m_MoveSpeed;
            m_HeroList.transform.localPosition = Vector3.Lerp(m_MenuStartPos + new Vector3(-750, 0, 0), m_MenuStartPos, Factor);
            yield return new WaitForEndOfFrame();
        }
        m_HeroList.transform.localPosition = m_MenuStartPos;
        MainScreenControll.g_Lock = false;
        yield break;
    }

    /// <summary>
    /// Reverse of OpenEffect; only after the slide ends is the next window loaded and this one
    /// destroyed.
    /// </summary>
    IEnumerator LeaveEffect(BaseWnd Next)
    {
        float StartTime = Time.time;
        while (Time.time - StartTime < m_MoveSpeed)
        {
            float Factor = (Time.time - StartTime) / m_MoveSpeed;
            m_HeroList.transform.localPosition = Vector3.Lerp(m_MenuStartPos, m_MenuStartPos + new Vector3(-750, 0, 0), Factor);
            yield return new WaitForEndOfFrame();
        }
        m_HeroList.transform.localPosition = m_MenuStartPos + new Vector3(-750, 0, 0);

        m_MainScreenControll.LoadNextWnd(Next);
        Destroy(gameObject);
        yield break;
    }
}
