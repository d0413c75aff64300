/*
 * Shows the player's heroes as a scrolling grid of cells and opens the detail, sort and auto-equip
 * windows from it. Load builds one cell for each slot, up to the larger of the hero count and the
 * hero limit, and places them on pages of 35. Each LateUpdate, RefreshData enables only the cells
 * near the panel's clip area. Open must run Init before Load and OpenEffect, because OpenEffect
 * slides the list back to the position Init stored. OpenEffect also clears the shared
 * MainScreenControll.g_Lock, which the click handlers set before handing off to another window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeroListControl : BaseWnd {

	public GameObject m_HeroList;
	public Transform m_Grid;
	public UILabel m_HeroNumber;
	public UILabel m_OrderType;
	public UIPanel m_Panel;

	/// <summary>
	/// Hero cells keyed by their index in the hero list. Load adds every index below the hero
	/// count, so keys 0..Count-1 are all present, and HeroUpdate relies on that.
	/// </summary>
	SortedList<int, HeroSet> m_Heros = new SortedList<int, HeroSet>();
	/// <summary>
	/// Every cell Load built, hero or empty, in creation order. RefreshData walks this list to cull
	/// cells.
	/// </summary>
	List<HeroSet> m_AllBlocks = new List<HeroSet>();
	
	/// <summary>
	/// Local position of m_HeroList captured in Init. Both slide animations move between this point
	/// and a point 750 units to its left.
	/// </summary>
	Vector3 m_MenuStartPos;
	
	static string m_Path = "THSGUIEx/HeroWnd/HeroList";
		

	void LateUpdate()
	{
		// Culling is skipped while g_Lock is held, so cells stay as they are during window changes
		// and the open slide.
		if ( m_Panel.CheckVisibility == true && MainScreenControll.g_Lock == false )
			RefreshData();
	}

	void RefreshData()
	{
		// Converts the panel's clip rectangle (centre x,y, size z,w) into grid-local bounds,
		// widened by 55 horizontally and 67 vertically. For example, clip (0,0,640,480) with the
		// grid at (-300,200) gives left -75, right 675, up -507, down 107.
		float left = m_Panel.clipRange.x - m_Panel.clipRange.z / 2 - m_Grid.transform.localPosition.x - 55.0f;
		float right = m_Panel.clipRange.x + m_Panel.clipRange.z / 2 - m_Grid.transform.localPosition.x + 55.0f;
		float up = m_Panel.clipRange.y - m_Panel.clipRange.w / 2 - m_Grid.transform.localPosition.y - 67.0f;
		float down = m_Panel.clipRange.y + m_Panel.clipRange.w / 2 - m_Grid.transform.localPosition.y + 67.0f;

		foreach ( HeroSet set in m_AllBlocks )
		{
			bool old = set.enabled;
			set.enabled = set.Center.x >= left && set.Center.x <= right && set.Center.y >= up && set.Center.y <= down ? true : false;

			// Only cells that have just become visible are refreshed and snapped to Center, so
			// cells that stay visible cost nothing per frame.
			if ( old == false && set.enabled == true )
			{
				set.Refresh();
				set.transform.localPosition = set.Center;
			}
		}
		m_Panel.Refresh();
	}

	public static HeroListControl Create()
	{
		HeroListControl hero_list = (Instantiate( Resources.Load( m_Path ) ) as GameObject).GetComponent<HeroListControl>();
		hero_list.m_Instance = hero_list.gameObject;
		return hero_list;
	}
	
	/// <summary>
	/// Re-creates the prefab only if the stored instance is gone. Then it copies m_Instance onto
	/// the component it returns.
	/// </summary>
	public override BaseWnd Resume()
	{
		if ( m_Instance == null )
			m_Instance = Instantiate( Resources.Load( m_Path ) ) as GameObject;
		
		BaseWnd reval = m_Instance.GetComponent<HeroListControl>();
		reval.m_Instance = m_Instance;
		return reval;
	}
	protected override void Init()
	{
		// This must be read before the shift below, because OpenEffect animates back to it.
		m_MenuStartPos = m_HeroList.transform.localPosition;
		m_HeroList.transform.position += new Vector3(-750, 0, 0);
		m_OrderType.text = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(GData.PlayerParams.GetHeroOrderType()).pString;
	}
	public override void Open()
	{
		Init();
		Load();
		StartCoroutine(OpenEffect());
	}
	public override void Leave( BaseWnd Next )
	{
        // Stopping coroutines keeps a running OpenEffect from moving the list or clearing g_Lock
        // after this window has been handed over for deletion.
        StopAllCoroutines();
		m_MainScreenControll.m_DelWnd = gameObject;
		m_MainScreenControll.AddMarkEffect(Next);
	}

	public override void Refresh()
	{
		List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA> Heros = GData.PlayerParams.GetHeroList();
		m_OrderType.text = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(GData.PlayerParams.GetHeroOrderType()).pString;

		// A changed hero count rebuilds the grid. Otherwise only enabled cells are refreshed,
		// because hidden cells refresh when RefreshData next enables them.
		if ( m_Heros.Count != Heros.Count )
			Load();
		else
			foreach ( HeroSet hero in m_Heros.Values )
				if ( hero.enabled == true )
					hero.Refresh();
	}

    public void Load()
    {
        m_Heros.Clear();
		m_AllBlocks.Clear();
		
		// Destroy only takes effect at frame end, so DetachChildren is what empties the grid
		// before the new cells are parented.
		for ( int i = 0; i < m_Grid.childCount; ++i )
			Destroy(m_Grid.GetChild(i).gameObject);
        m_Grid.DetachChildren();

        List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA> Heros = GData.PlayerParams.GetHeroList();
		// With 52 heroes and a limit of 50, this builds 52 cells while the label reads 52/50.
		int Limit = Heros.Count > GData.PlayerParams.m_nHeroLimit ? Heros.Count : GData.PlayerParams.m_nHeroLimit;
		m_HeroNumber.text = string.Format("{0}/{1}", Heros.Count, GData.PlayerParams.m_nHeroLimit);

		Object pHero = Resources.Load( "THSGUIEx/HeroWnd/Hero" );
		Object pNullHero = Resources.Load( "THSGUIEx/HeroWnd/NullHero");
		Object pNotExpand = Resources.Load( "THSGUIEx/HeroWnd/NotExpand" );

		// The outer loop picks a slot on the page, and the inner loop walks that slot down through
		// the pages until Index reaches Limit. Each Backup variable therefore holds the same slot
		// on the previous page.
		for( int i = 0; i < 35; ++i )
		{
			HeroSet BackupHero = null;
			HeroSet BackupNullHero = null;
			HeroSet BackupNotExpand = null;
				
			for ( int j = 0; ; ++j )
			{
				int Index = i + j * 35;
				if ( Index >= Limit )
					break;
				
				// Columns are 128 apart and rows are 141 apart, and each page starts 987 lower (7
				// rows of 141). For example, Index 40 is i 5, j 1, which gives (0, -1128).
				Vector3 vPos = new Vector3(i % 5 * 128.0f, j * -987 + i / 5 * -141.0f, 0.0f);
				if ( Index < Heros.Count )
				{
					// The first and last cells are always newly instantiated. Cells between them
					// are cloned from the previous page's cell in the same slot and then given
					// their own Center and data.
					if ( Index > 0 && Index < Limit - 1 )
					{
						if ( BackupHero == null )
						{
							BackupHero = (Instantiate(pHero) as GameObject).GetComponent<HeroSet>();
							BackupHero.transform.parent = m_Grid;
							BackupHero.transform.localPosition = vPos;
							BackupHero.m_ClickFunc = HeroClick;
							BackupHero.SetData(Heros[Index]);
							BackupHero.Center = vPos;
								
							m_Heros.Add( Index, BackupHero );
							m_AllBlocks.Add(BackupHero);
						}
						else
						{
							BackupHero = BackupHero.Clone();
							BackupHero.Center = vPos;
							BackupHero.m_ClickFunc = HeroClick;
							BackupHero.ResetData(Heros[Index]);
							m_Heros.Add( Index, BackupHero );
							m_AllBlocks.Add(BackupHero);
						}
					}
					else
					{
						HeroSet hero = (Instantiate(pHero) as GameObject).GetComponent<HeroSet>();
						
						// Only the very first hero cell gets a TutorialMsg, named HeroSet.
						if ( Index == 0 )
						{
							TutorialMsg pTutMsg = hero.gameObject.AddComponent<TutorialMsg>();
							pTutMsg.m_pName = "HeroSet";
						}
						
						hero.transform.parent = m_Grid;
						hero.transform.localPosition = vPos;
						hero.Center = vPos;
						hero.m_ClickFunc = HeroClick;
						hero.SetData(Heros[Index]);
						
						m_Heros.Add( Index, hero );
						m_AllBlocks.Add(hero);
					}
				}
				else if ( Index < Limit )
				{
					// Empty slots get NullHero cells, which have no data and no click handler and
					// are not added to m_Heros.
					if ( Index > 0 && Index < Limit - 1 )
					{
						if ( BackupNullHero == null )
						{
							BackupNullHero = (Instantiate(pNullHero) as GameObject).GetComponent<HeroSet>();
							BackupNullHero.transform.parent = m_Grid;
							BackupNullHero.transform.localPosition = vPos;
							BackupNullHero.Center = vPos;
							m_AllBlocks.Add(BackupNullHero);
						}
						else
						{
							BackupNullHero = BackupNullHero.Clone();
							BackupNullHero.Center = vPos;
							m_AllBlocks.Add(BackupNullHero);
						}		
					}
					else
					{
						HeroSet Hero = (Instantiate(pNullHero) as GameObject).GetComponent<HeroSet>();
						Hero.transform.parent = m_Grid;
						Hero.transform.localPosition = vPos;
						Hero.Center = vPos;
						m_AllBlocks.Add(Hero);
					}
				}
				else
				{
					if ( BackupNotExpand == null )
					{
						BackupNotExpand = (Instantiate(pNotExpand) as GameObject).GetComponent<HeroSet>();
						BackupNotExpand.transform.parent = m_Grid;
						BackupNotExpand.transform.localPosition = vPos;
						m_AllBlocks.Add(BackupNotExpand);
					}
					else
					{
						BackupNotExpand = (BackupNullHero as HeroSet).Clone();
						m_AllBlocks.Add(BackupNotExpand);
					}
					BackupNotExpand.Center = vPos;
				}
				
			}
		}

		RefreshData();
	}

	void HeroClick( TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA Hero, HeroSet NowHero )
	{
		// The lock drops repeat clicks during a window change. It is taken here and not released
		// here.
		if ( MainScreenControll.g_Lock == true )
			return;
		
		MainScreenControll.g_Lock = true;
			
		HeroDetail pHeroDetail = HeroDetail.Create();
		pHeroDetail.SetData(Hero);
		pHeroDetail.gameObject.SetActive(false);

		m_MainScreenControll.m_HiddenWnd = gameObject;
		m_MainScreenControll.AddMarkEffect(pHeroDetail);
	}

	void OrderOpen()
	{
		if ( MainScreenControll.g_Lock == true )
			return;
			
		MainScreenControll.g_Lock = true;
			
		Order order = Order.Create();
		// HeroUpdate is the callback that reapplies data after the sort order changes.
		order.m_OrderTarget = Order.OrderTarget.HERO;
		order.m_UpdateFunc = HeroUpdate;
		order.gameObject.SetActive(false);
		
		m_MainScreenControll.LoadNextWnd(order);
	}

	void HeroUpdate()
	{
		List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA> Heros = GData.PlayerParams.GetHeroList();
		// Cells can be reused by index only when the count is unchanged. Each m_Heros[i] takes the
		// hero now at position i, through SetData if visible or ResetData if hidden.
		if ( m_Heros.Count == Heros.Count )
		{
			for ( int i = 0; i < Heros.Count; ++i )
			{
				if ( m_Heros[i].enabled == true )
					m_Heros[i].SetData(Heros[i]);
				else
					m_Heros[i].ResetData(Heros[i]);
			}
			m_OrderType.text = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(GData.PlayerParams.GetHeroOrderType()).pString;
		}
	}

	void AutoEquip()
	{
		if ( MainScreenControll.g_Lock == true )
			return;
			
		MainScreenControll.g_Lock = true;
			
		AutoEquipTipControl wnd = AutoEquipTipControl.Create();
		wnd.gameObject.SetActive(false);
		m_MainScreenControll.LoadNextWnd(wnd);
	}


	IEnumerator OpenEffect()
	{
		float StartTime = Time.time;
		// Linear slide over m_MoveSpeed seconds from 750 units left to the start. Halfway through,
		// Factor 0.5 puts the list 375 units left. The final assignment removes the last frame's
		// leftover offset before the lock is released.
		while ( Time.time - StartTime < m_MoveSpeed )
		{
			float Factor = (Time.time - StartTime) / m_MoveSpeed;
			m_HeroList.transform.localPosition = Vector3.Lerp(m_MenuStartPos + new Vector3(-750,0,0), m_MenuStartPos, Factor );
			
			yield return new WaitForEndOfFrame();
		}
		
		m_HeroList.transform.localPosition = m_MenuStartPos;
		MainScreenControll.g_Lock = false;
	}

	IEnumerator LeaveEffect( BaseWnd Next )
	{
		float StartTime = Time.time;
		while ( Time.time - StartTime < m_MoveSpeed )
		{
			float Factor = (Time.time - StartTime) / m_MoveSpeed;
			m_HeroList.transform.localPosition = Vector3.Lerp(m_MenuStartPos, m_MenuStartPos + new Vector3(-750,0,0), Factor );

			yield return new WaitForEndOfFrame();
		}
		
		m_HeroList.transform.localPosition = m_MenuStartPos + new Vector3(-750,0,0);
		
		// With no next window, deletion is left to the main screen, as in Leave.
		if ( Next != null )
		{
			m_MainScreenControll.LoadNextWnd(Next);
			Destroy(gameObject);
		}
		else
		{
			m_MainScreenControll.m_DelWnd = gameObject;
			m_MainScreenControll.AddMarkEffect(Next);
		}
	}
}
