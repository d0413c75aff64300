/*
 * Shows a scrolling grid of the player's hero cards and turns a click on a card into an explore
 * request or a switch to the explore state window. Load rebuilds the grid from GData.PlayerParams.
 * It makes one card slot for each owned hero, up to the hero limit, and lays the slots out in
 * pages of 35 (5 columns by 7 rows). Each LateUpdate enables and refreshes only the cards inside
 * the panel's clip area, as long as MainScreenControll.g_Lock is free. The static m_ClickType
 * decides which handler each card gets as it is built. SetExploreType and SetExploreLevel must
 * both be called before ExploreHero will send anything. Finish removes ExploreTypeControl windows
 * from the main window stack before leaving.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TELRELIN.GameData;
using GameData = TELRELIN.GameData;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class ExploreHeroControl : BaseWnd
{
    /// <summary>
    /// DEFAULT routes card clicks to ExploreHero, and STATE_EXPLORE routes them to ExploreState.
    /// </summary>
    public enum ExploreHeroClickType
    {
        DEFAULT,
        STATE_EXPLORE
    }

	public GameObject m_HeroList;					//卡牌列表
	public Transform m_Grid;						//Grid
	public UILabel m_HeroNumber;					//数量显示
    public UILabel m_OrderType;						//排序状态提示
	public UIPanel m_Panel;							//显示的列表

	/// <summary>
	/// Keyed by the hero's index in the hero list and holding only real hero cards, not empty
	/// slots; Refresh compares its count with the hero list to decide whether to rebuild.
	/// </summary>
	SortedList<int, HeroSet> m_Heros = new SortedList<int, HeroSet>();
    /// <summary>
    /// Static, so it is shared by every instance; it is read only when cards are built, so it must
    /// be set before Load to take effect.
    /// </summary>
    public static  ExploreHeroClickType m_ClickType;
    public HeroSet.Click m_CurrentClick;

    /// <summary>
    /// Both start at their defaults, and ExploreHero does nothing until both have been changed
    /// through the setters.
    /// </summary>
    GameData._EXPLOREDATA_.ExploreType m_ExploreType = GameData._EXPLOREDATA_.ExploreType.TYPE_DEFAULT;
    GameData._EXPLOREDATA_.ExploreLevel m_ExploreLevel = GameData._EXPLOREDATA_.ExploreLevel.DEFAULT;

	public static string m_Path = "THSGUIEx/ExploreWnd/ExploreHeroList";
	
	public static ExploreHeroControl Create()
	{
		ExploreHeroControl Instance = (UnityEngine.Object.Instantiate(Resources.Load(m_Path)) as GameObject).GetComponent<ExploreHeroControl>();
		Instance.m_Instance = Instance.gameObject;
		
		return Instance;
	}
	
	/// <summary>
	/// Reuses the live m_Instance or instantiates the prefab again, then returns the component on
	/// that object.
	/// </summary>
	public override BaseWnd Resume() 
	{
		ExploreHeroControl Instance = null;
		
		if (m_Instance == null)
		{
			m_Instance = UnityEngine.Object.Instantiate(Resources.Load(m_Path)) as GameObject;
		}
		Instance = m_Instance.GetComponent<ExploreHeroControl>();
		
		return Instance;
	}

    protected override void Init()
    {
        // The label shows the string entry whose id is the player's current hero order type.
        m_OrderType.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(GData.PlayerParams.GetHeroOrderType()).pString;
    }

    public override void Open()
    {
        Init();

        Load();

        // There is no open animation, so the lock is released as soon as the grid is built.
        MainScreenControll.g_Lock = false;
    }

    public override void Leave(BaseWnd Next)
    {
        // Leaving is immediate, with no exit animation; the object is marked for removal and Next
        // goes to AddMarkEffect.
        StopAllCoroutines();

        m_MainScreenControll.m_DelWnd = this.gameObject;
        m_MainScreenControll.AddMarkEffect(Next);
    }

    void LateUpdate()
    {
        // Culling pauses while the panel is hidden or a transition holds g_Lock.
        if (m_Panel.CheckVisibility == false || MainScreenControll.g_Lock == true)
        {
            return;
        }

        RefreshData();
    }

	void RefreshData()
	{
		// clipRange holds the centre in x,y and the size in z,w, so Range becomes left, right,
		// bottom and top in panel space; for example, clip (0,0,640,400) gives
		// (-320,320,-200,200).
		Vector4 Range = new Vector4(m_Panel.clipRange.x - m_Panel.clipRange.z / 2.0f, m_Panel.clipRange.x + m_Panel.clipRange.z / 2.0f,
		                            m_Panel.clipRange.y - m_Panel.clipRange.w / 2.0f, m_Panel.clipRange.y + m_Panel.clipRange.w / 2.0f);
		
		// This shifts the range into grid space and widens it by 55 horizontally and 67
		// vertically. With the grid at (-300,150), the example above becomes (-75,675,-417,117).
		Range.x = Range.x - m_Grid.transform.localPosition.x - 55.0f;
		Range.y = Range.y - m_Grid.transform.localPosition.x + 55.0f;
		Range.z = Range.z - m_Grid.transform.localPosition.y - 67.0f;
		Range.w = Range.w - m_Grid.transform.localPosition.y + 67.0f;

        // Passing true also collects inactive children, so every built card is tested.
        HeroSet[] currentHeroList = m_Grid.GetComponentsInChildren<HeroSet>(true);

        foreach (HeroSet CurHero in currentHeroList)
        {
            // A card stays enabled only while its Center lies inside the widened range, and only
            // enabled cards are refreshed here or by Refresh.
            if (CurHero.Center.x >= Range.x && CurHero.Center.x <= Range.y
                && CurHero.Center.y >= Range.z && CurHero.Center.y <= Range.w)
            {
                CurHero.enabled = true;
            }
            else
            {
                CurHero.enabled = false;
            }
            
            if (CurHero.enabled == true)
            {
                CurHero.Refresh();
                // Visible cards are snapped back to their computed Center on every pass.
                CurHero.transform.localPosition = CurHero.Center;
            }
        }
        
        m_Panel.Refresh();
    }
	
	public override void Refresh()
	{
        List<DB_HERO_DATA> m_HeroList = GData.PlayerParams.GetHeroList();
        m_OrderType.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(GData.PlayerParams.GetHeroOrderType()).pString;

		// A change in the number of heroes forces a full rebuild; otherwise only the visible cards
		// update their data.
		if (m_Heros.Count != m_HeroList.Count)
		{
			Load();
		}
		else
		{
			foreach (HeroSet CurHero in m_Heros.Values)
			{
				if (CurHero.enabled == true)
				{
					CurHero.Refresh();
				}
			}
		}
	}
	
	void Load()
	{
        m_Heros.Clear();
        // Destroy takes effect at the end of the frame, so DetachChildren is needed to empty
        // m_Grid at once, before new cards are parented.
        for (int cnt = 0; cnt < m_Grid.childCount; ++cnt)
        {
            UnityEngine.Object.Destroy(m_Grid.GetChild(cnt).gameObject);
        }
        m_Grid.DetachChildren();

        List<DB_HERO_DATA> m_HeroList = GData.PlayerParams.GetHeroList();
        // Takes the larger of the hero count and the limit: 12 heroes with a limit of 30 gives 30
        // slots, made of 12 hero cards and 18 empty ones.
        int nShowHero = m_HeroList.Count > GData.PlayerParams.m_nHeroLimit ? m_HeroList.Count : GData.PlayerParams.m_nHeroLimit;

        // Reads as owned/limit, for example "12/30".
        m_HeroNumber.text = string.Format("{0}/{1}", m_HeroList.Count, GData.PlayerParams.m_nHeroLimit);

        UnityEngine.Object PrefHeroSet = Resources.Load("THSGUIEx/HeroWnd/Hero");
        UnityEngine.Object PrefNullHeroSet = Resources.Load("THSGUIEx/HeroWnd/NullHero");
        UnityEngine.Object PrefNoExpandHeroSet = Resources.Load("THSGUIEx/HeroWnd/NotExpand");

        // The outer loop walks the 35 slots of a page and the inner loop walks the pages, stopping
        // once the position passes nShowHero.
        for (int cnt = 0; cnt < 35; ++cnt)
        {
            HeroSet CurHeroSet = null;
            HeroSet CurNullHeroSet = null;
            HeroSet CurNoExpandSet = null;

            for (int cnt2 = 0;; cnt2++)
            {
                // The position in the list is page*35 + slot, so each position is visited exactly
                // once and the keys in m_Heros never repeat.
                int nCurHeroPos = cnt2 * 35 + cnt;
                if (nCurHeroPos >= nShowHero)
                    break;

                Vector3 Center;
                HeroSet heroSetObject;

                // Columns are 128 apart, rows 141 apart and pages 987 apart; position 42 is page
                // 1, slot 7, giving (256, -1128).
                Center = new Vector3((float)(cnt % 5) * 128.0f, (float)cnt2 * (-987.0f) + (float)(cnt / 5) * (-141.0f), 0.0f);
                if (nCurHeroPos < m_HeroList.Count)
                {
                    // The first and last positions always get a freshly instantiated card; other
                    // positions at the same slot index are cloned from the previous card.
                    if (nCurHeroPos == 0 || nCurHeroPos == nShowHero - 1)
                    {
                        heroSetObject = (GameObject.Instantiate(PrefHeroSet) as GameObject).GetComponent<HeroSet>();
                        SetHeroSetTransformWithCenter(heroSetObject, Center, nCurHeroPos, m_HeroList);
                    }
                    else if (CurHeroSet == null)
                    {
						CurHeroSet = (GameObject.Instantiate(PrefHeroSet) as GameObject).GetComponent<HeroSet>();
                        
                        SetHeroSetTransformWithCenter(CurHeroSet, Center, nCurHeroPos, m_HeroList);
                    }
                    else
                    {
                        // A cloned card gets its own Center, click handlers and hero data through
                        // ResetData, and is then registered under its position.
                        CurHeroSet = CurHeroSet.Clone();
                        
                        CurHeroSet.Center = Center;
                        
                        SetHeroClick_ExploreHero(CurHeroSet);
                        
                        CurHeroSet.ResetData(m_HeroList[nCurHeroPos]);
                        
                        m_Heros.Add(nCurHeroPos, CurHeroSet);
                    }
                }
                else if (nCurHeroPos < nShowHero)
                {
                    // Positions past the owned heroes but under nShowHero get empty-slot cards,
                    // which carry no data and are not added to m_Heros.
                    if (nCurHeroPos == 0 || nCurHeroPos == nShowHero - 1)
                    {
                        heroSetObject = (GameObject.Instantiate(PrefNullHeroSet) as GameObject).GetComponent<HeroSet>();

						SetHeroSetTransformWithCenter(heroSetObject, Center);
                    }
                    else if (CurNullHeroSet == null)
                    {
						CurNullHeroSet = (GameObject.Instantiate(PrefNullHeroSet) as GameObject).GetComponent<HeroSet>();

                        SetHeroSetTransformWithCenter(CurNullHeroSet, Center);
                    }
                    else
                    {
                        CurNullHeroSet = CurNullHeroSet.Clone();

                        CurNullHeroSet.Center = Center;
                    }
                }
                else
                {
                    if (CurNoExpandSet == null)
                    {
                        CurNoExpandSet = (GameObject.Instantiate(PrefNoExpandHeroSet) as GameObject).GetComponent<HeroSet>();

                        SetHeroSetTransform(CurNoExpandSet, Center);
                    }
                    else
                    {
                        CurNoExpandSet = CurNullHeroSet.Clone();
                    }
                    
                    CurNoExpandSet.Center = Center;
                }
            }
        }

        RefreshData();
    }

    /// <summary>
    /// Makes the card a child of the grid and places it at center in grid space.
    /// </summary>
    void SetHeroSetTransform(HeroSet currentHeroSet, Vector3 center)
    {
        currentHeroSet.transform.parent = m_Grid;
        currentHeroSet.transform.localPosition = center;
    }

    void SetHeroSetTransformWithCenter(HeroSet currentHeroSet, Vector3 center)
    {
        SetHeroSetTransform(currentHeroSet, center);
        currentHeroSet.Center = center;
    }

    /// <summary>
    /// Data is set before the card is registered and given handlers, and it is looked up by the
    /// same index that becomes its key.
    /// </summary>
    void SetHeroSetTransformWithCenter(HeroSet currentHeroSet, Vector3 center, int currentHeroCount, List<DB_HERO_DATA> currentHeroDataList)
    {
        SetHeroSetTransformWithCenter(currentHeroSet, center);
        currentHeroSet.SetData(currentHeroDataList[currentHeroCount]);
        m_Heros.Add(currentHeroCount, currentHeroSet);

        SetHeroClick_ExploreHero(currentHeroSet);
    }

	void SetHeroClick_ExploreHero(HeroSet currentHeroSet)
    {
        // The handler is chosen from the static click type at build time; any other value falls
        // back to ExploreHero, and every case uses the same filter.
        switch (m_ClickType)
        {
            case ExploreHeroClickType.DEFAULT:
                currentHeroSet.m_ClickFunc = ExploreHero;
                currentHeroSet.m_FilterFunc = HeroSetFilter;
            break;
            case ExploreHeroClickType.STATE_EXPLORE:
                currentHeroSet.m_ClickFunc = ExploreState;
                currentHeroSet.m_FilterFunc = HeroSetFilter;
            break;
            default:
                currentHeroSet.m_ClickFunc = ExploreHero;
                currentHeroSet.m_FilterFunc = HeroSetFilter;
            break;
        }
    }

    public void SetExploreType(GameData._EXPLOREDATA_.ExploreType num)
    {
        m_ExploreType = num;
    }

    public void SetExploreLevel(GameData._EXPLOREDATA_.ExploreLevel exploreLevel)
    {
        m_ExploreLevel = exploreLevel;
    }

    /// <summary>
    /// The checks run in a fixed order: organised, locked, then exploring. The first match writes
    /// its string entry into the card's mark label and returns true; a hero matching none of them
    /// returns false.
    /// </summary>
    bool HeroSetFilter( DB_HERO_DATA Hero, HeroSet NowHero)
    {
        if (Hero.IsOrganize())
        {
            NowHero.m_MarkMsg.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(137).pString;

            return true;
        }
        // The lock flag is stored per hero in PlayerPrefs under "<uniqID>_HeroLock", where any
        // non-zero value counts as locked.
        if (PlayerPrefs.GetInt(Hero.uniqID.ToString() + "_HeroLock", 0) != 0)
        {
            NowHero.m_MarkMsg.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(138).pString;

            return true;
        }
        if (Hero.IsExplore() == true)
        {
            NowHero.m_MarkMsg.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(139).pString;

            return true;
        }

        return false;
    }

    void ExploreHero(DB_HERO_DATA hero, HeroSet nowHero)
    {
        // The request needs both a chosen level and a chosen time type.
        if (m_ExploreLevel == GameData._EXPLOREDATA_.ExploreLevel.DEFAULT ||
            m_ExploreType == GameData._EXPLOREDATA_.ExploreType.TYPE_DEFAULT)
        {
            return;
        }

        //卡牌探险

        if (MainScreenControll.g_Lock == true)
        {
            return;
        }

        MainScreenControll.g_Lock = true;

        // The confirmation text is string entry 804 formatted with the hero's name.
        CommonAskWnd.CreateCommonYesNoWnd(
        string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(804).pString, hero.HeroData.pName),
        delegate()
        {
            // The two enums are sent as their numeric values, and g_Lock is not released on this
            // path.
            NetworkTask.PostPacket(new C2M_HeroExplore()
            {
                HeroID = hero.uniqID,
                ExploreLevel = (uint)m_ExploreLevel,
                ExploreTimeID = (uint)m_ExploreType
            }, this);

            return true;
        },
        delegate()
        {
            // Cancelling releases the lock so the grid can take clicks again.
            MainScreenControll.g_Lock = false;

            return true;
        });
    }
    
    void ExploreState(DB_HERO_DATA Hero, HeroSet NowHero)
    {
		//卡牌的状态查询界面
		if (MainScreenControll.g_Lock == true)
		{
			return;
		}

		MainScreenControll.g_Lock = true;

        // The explore window is created hidden, handed to Leave, and then its buttons are
        // arranged; m_Buttons needs at least one entry.
        ExploreWndControl Next = ExploreWndControl.Create();
        Next.gameObject.SetActive(false);
        Leave(Next);

        Next.m_StateButton.gameObject.SetActive(true);
        Next.m_ExploreButton.gameObject.SetActive(false);
        Next.m_Buttons[0].gameObject.SetActive(true);
    }

    void CloseAndDestroy()
    {
        //退出

        if (MainScreenControll.g_Lock == true)
        {
            return;
        }

        MainScreenControll.g_Lock = true;

        // Leaves with no next window passed to AddMarkEffect.
        Leave(null);
    }

    //卡牌探险等级
    public GameData._EXPLOREDATA_.ExploreLevel GetExploreLevel()
    {
        return m_ExploreLevel;
    }

    //探险种类
    public GameData._EXPLOREDATA_.ExploreType GetExploreType()
    {
        return m_ExploreType;
    }

    /// <summary>
    /// Pops the whole main window stack, destroys the objects of any ExploreTypeControl entries,
    /// keeps everything else, and then leaves with no next window.
    /// </summary>
    public void Finish()
    {
        List< BaseWnd > Remain = new List<BaseWnd>();

        int StackCount = m_MainScreenControll.m_WndStack.Count;
        for (int i = 0; i < StackCount; ++i )
        {
            BaseWnd Cur = m_MainScreenControll.m_WndStack.Pop();
            
            if (!(Cur is ExploreTypeControl))
            {
                Remain.Add(Cur);
            }
            else
            {
                if (Cur != null)
                {
                    UnityEngine.Object.Destroy(Cur.gameObject);
                }
            }
        }

        // Pushing back in reverse restores the original order: a stack of A, T, B from the top
        // gives Remain = [A, B], which is pushed back as B then A, so A is on top again.
        for (int i = Remain.Count - 1; i >= 0; --i)
        {
            m_MainScreenControll.m_WndStack.Push(Remain[i]);
        }

        Leave(null);
    }
}
