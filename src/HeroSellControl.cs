/*
 * Lets the player pick up to MAX_SELL_LIMIT heroes from the same paged, culled grid the hero list
 * uses, and shows the running sell price and pick count. Each hero cell gets three callbacks:
 * HeroClick toggles selection, HeroPress opens a restricted detail view, and HeroSetFilter decides
 * whether a cell is blocked and sets its mark text. m_SelectHeros holds the picks in order, and
 * each cell's m_SelectNumber mirrors its 1-based position in that list. CalPrice and
 * SetEnterSprite must run again whenever the list changes. m_ForceRefresh makes the next
 * RefreshData pass redraw every visible cell, and it is set after a rebuild or a reorder.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class HeroSellControl : BaseWnd {

	/// <summary>
	/// Cap on heroes picked at once. HeroClick and HeroSetFilter enforce it, and the count label
	/// shows it.
	/// </summary>
	public const int MAX_SELL_LIMIT = 10;
	
	public GameObject m_HeroList;
	public Transform m_Grid;
	public UILabel m_HeroNumber;
	public UIPanel m_Panel;
	public UILabel m_SellPrice;
	public UISprite m_EnterSprite;
	public UILabel m_EnterLabel;
	public BoxCollider m_EnterBoxCollider;
	public UILabel m_SellNumber;
	public UILabel m_OrderType;
	
	SortedList<int, HeroSet> m_Heros = new SortedList<int, HeroSet>();
	List<HeroSet> m_AllBlocks = new List<HeroSet>();
	/// <summary>
	/// Picks in the order they were made. A cell's m_SelectNumber equals its hero's position here
	/// plus one.
	/// </summary>
	List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA> m_SelectHeros = new List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA>();

	Vector3 m_MenuStartPos;
	
	static string m_Path = "THSGUIEx/HeroWnd/HeroSell";

	void LateUpdate()
	{
		if ( m_Panel.CheckVisibility == true && MainScreenControll.g_Lock == false )
			RefreshData();
	}

	/// <summary>
	/// Set by Load and HeroUpdate so the next RefreshData also refreshes cells that were already
	/// visible. That pass clears it again.
	/// </summary>
	bool m_ForceRefresh;
	void RefreshData()
	{
		// Same grid-local culling bounds as the hero list: the clip rectangle widened by 55 and
		// 67.
		float left = m_Panel.clipRange.x - m_Panel.clipRange.z / 2 - m_Grid.transform.localPosition.x - 55.0f;
		float right = m_Panel.clipRange.x + m_Panel.clipRange.z / 2 - m_Grid.transform.localPosition.x + 55.0f;
		float up = m_Panel.clipRange.y - m_Panel.clipRange.w / 2 - m_Grid.transform.localPosition.y - 67.0f;
		float down = m_Panel.clipRange.y + m_Panel.clipRange.w / 2 - m_Grid.transform.localPosition.y + 67.0f;
		
		foreach ( HeroSet set in m_AllBlocks )
		{
			bool old = set.enabled;
			set.enabled = set.Center.x >= left && set.Center.x <= right && set.Center.y >= up && set.Center.y <= down ? true : false;
			
			// Visible cells are refreshed when they newly appear or on a forced pass. SetSelect()
			// redraws their selection state at the same time.
			if ( old == false || m_ForceRefresh == true )
			{
				if ( set.enabled == true )
				{
					set.Refresh();
					set.transform.localPosition = set.Center;
					set.SetSelect();
				}
			}
		}
		
		if ( m_ForceRefresh == true )
			m_ForceRefresh = false;
		
		m_Panel.Refresh();
	}

	public static HeroSellControl Create()
	{
		HeroSellControl hero_list = (Instantiate( Resources.Load( m_Path ) ) as GameObject).GetComponent<HeroSellControl>();
		hero_list.m_Instance = hero_list.gameObject;
		return hero_list;
	}
	
	public override BaseWnd Resume()
	{
		if ( m_Instance == null )
			m_Instance = Instantiate( Resources.Load( m_Path ) ) as GameObject;
		
		BaseWnd reval = m_Instance.GetComponent<HeroSellControl>();
		reval.m_Instance = m_Instance;
		return reval;
	}
	protected override void Init()
	{
		m_MenuStartPos = m_HeroList.transform.localPosition;
		// Shifts the list 750 units left after storing its start, so OpenEffect can slide it into
		// place.
		m_HeroList.transform.position += new Vector3(-750, 0, 0);
		m_OrderType.text = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(GData.PlayerParams.GetHeroOrderType()).pString;
	}
	public override void Open()
	{
		Init();
		Load();
		// Price label and confirm button are set before the slide so they match the current picks
		// from the start.
		CalPrice();
		SetEnterSprite();
		StartCoroutine(OpenEffect());
	}
	public override void Leave( BaseWnd Next )
	{
        // Stopping coroutines keeps OpenEffect from clearing g_Lock after handover.
        StopAllCoroutines();
		m_MainScreenControll.m_DelWnd = gameObject;
		m_MainScreenControll.AddMarkEffect(Next);
	}

	public override void Refresh()
	{
		List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA> Heros = GData.PlayerParams.GetHeroList();
		m_OrderType.text = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(GData.PlayerParams.GetHeroOrderType()).pString;

		// A changed hero count discards all picks and resets the price and confirm button before
		// the grid is rebuilt.
		if ( m_Heros.Count != Heros.Count )
		{
			m_SelectHeros.Clear();
			CalPrice();
			SetEnterSprite();
			Load();
		}
		else
			foreach ( HeroSet hero in m_Heros.Values )
			{
				if ( hero.enabled == true )
				{
					hero.Refresh();
					hero.SetSelect();
				}
			}
	}

    public void Load()
    {
        m_Heros.Clear();
		m_AllBlocks.Clear();
		
		for ( int i = 0; i < m_Grid.childCount; ++i )
			Destroy(m_Grid.GetChild(i).gameObject);
        m_Grid.DetachChildren();

        List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA> Heros = GData.PlayerParams.GetHeroList();
		// Same layout as the hero list: the larger of count and limit cells, 35 to a page, first
		// and last cells instantiated, the rest cloned from the same slot on the previous page.
		int Limit = Heros.Count > GData.PlayerParams.m_nHeroLimit ? Heros.Count : GData.PlayerParams.m_nHeroLimit;
		m_HeroNumber.text = string.Format("{0}/{1}", Heros.Count, GData.PlayerParams.m_nHeroLimit);

		Object pHero = Resources.Load( "THSGUIEx/HeroWnd/Hero" );
		Object pNullHero = Resources.Load( "THSGUIEx/HeroWnd/NullHero");
		Object pNotExpand = Resources.Load( "THSGUIEx/HeroWnd/NotExpand" );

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
				
				Vector3 vPos = new Vector3(i % 5 * 128.0f, j * -987 + i / 5 * -141.0f, 0.0f);
				if ( Index < Heros.Count )
				{
					if ( Index > 0 && Index < Limit - 1 )
					{
						if ( BackupHero == null )
						{
							BackupHero = (Instantiate(pHero) as GameObject).GetComponent<HeroSet>();
							BackupHero.transform.parent = m_Grid;
							BackupHero.transform.localPosition = vPos;
							BackupHero.Center = vPos;
							BackupHero.m_ClickFunc = HeroClick;
							// Every hero cell, cloned or not, gets all three callbacks.
							BackupHero.m_PressFunc = HeroPress;
							BackupHero.m_FilterFunc = HeroSetFilter;
							BackupHero.SetData(Heros[Index]);
								
							m_Heros.Add( Index, BackupHero );
							m_AllBlocks.Add(BackupHero);
						}
						else
						{
							BackupHero = BackupHero.Clone();
							BackupHero.Center = vPos;
							BackupHero.m_ClickFunc = HeroClick;
							BackupHero.m_PressFunc = HeroPress;
							BackupHero.m_FilterFunc = HeroSetFilter;
							BackupHero.ResetData(Heros[Index]);
							m_Heros.Add( Index, BackupHero );
							m_AllBlocks.Add(BackupHero);
						}
					}
					else
					{
						HeroSet hero = (Instantiate(pHero) as GameObject).GetComponent<HeroSet>();
						hero.transform.parent = m_Grid;
						hero.transform.localPosition = vPos;
						hero.Center = vPos;
						hero.m_ClickFunc = HeroClick;
						hero.m_PressFunc = HeroPress;
						hero.m_FilterFunc = HeroSetFilter;
						hero.SetData(Heros[Index]);
						m_Heros.Add( Index, hero );
						m_AllBlocks.Add(hero);
					}
				}
				else if ( Index < Limit )
				{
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

		// Makes the first culling pass redraw data and selection on every visible cell.
		m_ForceRefresh = true;
		RefreshData();
	}

	bool HeroSetFilter( TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA Hero, HeroSet NowHero  )
	{
		// Checks run in order, and the first match blocks the cell with its own mark text:
		// IsOrganize(), then a non-zero PlayerPrefs value under uniqID followed by _HeroLock, then
		// IsExplore().
		if ( Hero.IsOrganize() == true )
		{
			NowHero.m_MarkMsg.text = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(137).pString;
			return true;
		}
		else if ( PlayerPrefs.GetInt(Hero.uniqID.ToString() + "_HeroLock", 0) != 0 )
		{
			NowHero.m_MarkMsg.text = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(138).pString;
			return true;
		}
		else if ( Hero.IsExplore() == true )
		{
			NowHero.m_MarkMsg.text = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(139).pString;
			return true;
		}
		else if ( NowHero.m_SelectNumber > 0 )
		{
			return false;
		}
		
		// Any other cell loses its mark text and is blocked only once MAX_SELL_LIMIT heroes are
		// chosen.
		NowHero.m_MarkMsg.text = string.Empty;
		return m_SelectHeros.Count >= MAX_SELL_LIMIT;
	}
	
	void HeroClick( TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA Hero, HeroSet NowHero )
	{
		// Deselecting removes the hero and moves later picks down by one. With A 1, B 2, C 3,
		// clicking B leaves A 1 and C 2.
		if ( NowHero.m_SelectNumber > 0 )
		{
			int OldValue = NowHero.m_SelectNumber;
			m_SelectHeros.Remove(Hero);
			NowHero.SetSelect(false, 0);
			foreach ( HeroSet el in m_Heros.Values )
			{
				if ( el.m_SelectNumber > OldValue )
					el.SetSelect(true, el.m_SelectNumber - 1);
			}
		}
		else if ( m_SelectHeros.Count < MAX_SELL_LIMIT )
		{
			int OldCount = m_SelectHeros.Count + 1;
			m_SelectHeros.Add(Hero);
			NowHero.SetSelect(true, OldCount);
		}
		
		// Every cell gets the new count and the limit, so all marks follow the change, not only
		// the clicked cell.
		foreach ( HeroSet el in m_Heros.Values )
		{
			el.SetMark(m_SelectHeros.Count, MAX_SELL_LIMIT);
		}
		
		CalPrice();
		SetEnterSprite();
	}

	void HeroPress( TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA Hero, HeroSet NowHero )
	{
		if ( MainScreenControll.g_Lock == true )
			return;
		
		MainScreenControll.g_Lock = true;
			
		HeroDetail pHeroDetail = HeroDetail.Create();
		// The detail view opened from here has combine, auto-equip, lock and equip turned off.
		pHeroDetail.CanCombine = false;
		pHeroDetail.CanAutoEquip = false;
		pHeroDetail.CanLock = false;
		pHeroDetail.EquipFlag = false;
		pHeroDetail.SetData(Hero);
		pHeroDetail.gameObject.SetActive(false);
		
		m_MainScreenControll.m_HiddenWnd = gameObject;
		m_MainScreenControll.AddMarkEffect(pHeroDetail);
	}
	
	void CalPrice()
	{
		int SellPrice = 0;
		// Sums GetSellPrice over the picks and puts the total into a format string from the game's
		// string data. With no picks the total is 0.
		foreach ( TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA hero in m_SelectHeros )
		{
			SellPrice += hero.GetSellPrice();
		}
		m_SellPrice.text = string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(124).pString, SellPrice);

		// Uses NGUI colour tags. When full, the limit itself is shown in red. Otherwise the count
		// is shown in white, so 3 picks passes [FFFFFF]3[-] and 10.
		if ( m_SelectHeros.Count >= MAX_SELL_LIMIT )
			m_SellNumber.text = string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(448).pString, "[FF0000]" + MAX_SELL_LIMIT.ToString() + "[-]", MAX_SELL_LIMIT);
		else
			m_SellNumber.text = string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(448).pString, "[FFFFFF]" + m_SelectHeros.Count.ToString() + "[-]", MAX_SELL_LIMIT);
	}
	
	void SetEnterSprite()
	{
		// The confirm button takes clicks only when there is at least one pick. Otherwise its
		// collider is off and it is greyed to (56,56,56)/255 at alpha 245/255.
		if ( m_SelectHeros.Count > 0 )
		{
			m_EnterBoxCollider.enabled = true;
			m_EnterSprite.color = new Color(1, 1, 1, 1);
			m_EnterLabel.color = new Color(1, 1, 1, 1);
		}
		else
		{
			m_EnterBoxCollider.enabled = false;
			m_EnterSprite.color = new Color(56f / 255f, 56f / 255f, 56f / 255f, 245f / 255f);
			m_EnterLabel.color = new Color(56f / 255f, 56f / 255f, 56f / 255f, 245f / 255f);				
		}
	}

	void SellTip()
	{
		if ( MainScreenControll.g_Lock == true )
			return;
			
		MainScreenControll.g_Lock = true;
			
		SellTipControl wnd = SellTipControl.Create();
		// ToArray hands the tip a copy, so later changes to m_SelectHeros don't alter what it
		// received.
		wnd.SetData(m_SelectHeros.ToArray());
		wnd.gameObject.SetActive(false);
		m_MainScreenControll.LoadNextWnd(wnd);
	}


	void OrderOpen()
	{
		if ( MainScreenControll.g_Lock == true )
			return;
			
		MainScreenControll.g_Lock = true;
			
		Order order = Order.Create();
		order.m_OrderTarget = Order.OrderTarget.HERO;
		order.m_UpdateFunc = HeroUpdate;
		order.gameObject.SetActive(false);
		
		m_MainScreenControll.LoadNextWnd(order);
	}

	void HeroUpdate()
	{
		List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA> Heros = GData.PlayerParams.GetHeroList();
		// After a sort with an unchanged count, each position i gets the hero now there. Its pick
		// number is found in m_SelectHeros by Equals, so pick order survives the reorder even
		// though cells change heroes.
		if ( m_Heros.Count == Heros.Count )
		{
			for ( int i = 0; i < Heros.Count; ++i )
			{
				int Index = m_SelectHeros.FindIndex(x => {return x.Equals(Heros[i]);});
				if ( Index >= 0 )
					m_Heros[i].SetSelect(true, Index + 1);
				else
					m_Heros[i].SetSelect(false, 0);

				if ( m_Heros[i].enabled == true )
					m_Heros[i].SetData(Heros[i]);
				else
					m_Heros[i].ResetData(Heros[i]);
			}
			// The forced pass redraws selection on cells that stayed visible.
			m_ForceRefresh = true;
			RefreshData();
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
		// Same 750-unit slide as the hero list. Clearing g_Lock at the end ends the transition
		// lock.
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
		
		// Unlike the hero list, this always loads Next and then destroys this window.
		m_MainScreenControll.LoadNextWnd(Next);
		Destroy(gameObject);
	}
}
