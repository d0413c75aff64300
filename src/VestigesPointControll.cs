/*
 * Shows the opened points of one map as a vertical list, optionally limited to one chapter, and
 * checks energy and storage before a point can be entered. The caller sets the map and chapter
 * with SetData before the window opens. Init sets the title, and Open and Refresh rebuild the rows
 * through Load. A row click takes the shared MainScreenControll.g_Lock and then either shows a
 * dialog (restore energy, or expand, combine or sell heroes or items) or posts a mate request.
 * RequestMateResponse then opens mate selection for the remembered point.
 */
using UnityEngine;
using System.Collections.Generic;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.Network;

public class VestigesPointControll : BaseWnd
{
	/// <summary>
	/// Prefab path used by both Create and Resume to build the window object.
	/// </summary>
	private static string				m_Path = @"THSGUIEx/VestigesWnd/VES_POINT";
	public Transform					m_Point;
	public UILabel						m_MapName;
	public UIPanel						m_Panel;
	private uint						m_MapID;
	/// <summary>
	/// Remembered at click time so RequestMateResponse can pass the chosen point to the mate
	/// selection window.
	/// </summary>
	private uint						m_PointID;
	private List<PointSet>				m_Points = new List<PointSet>();
    /// <summary>
    /// Empty means no chapter filter; Init and Load both test this value.
    /// </summary>
    private string                      m_ChapterName = string.Empty;
	
	/// <summary>
	/// Only stores the values; Init and Load read them later, so call this before the window is
	/// opened.
	/// </summary>
	public void SetData(uint MapID,string ChapterName)
	{
		this.m_MapID = MapID;
        m_ChapterName = ChapterName;
	}
	
	public static VestigesPointControll Create()
	{
		VestigesPointControll Wnd = ((GameObject)GameObject.Instantiate(Resources.Load(m_Path)))
			.GetComponent<VestigesPointControll>();
		
		// m_Instance is what Resume checks to decide whether the window object must be built
		// again.
		Wnd.m_Instance = Wnd.gameObject;
		return Wnd;
	}
	
	/// <summary>
	/// Rebuilds the object if it was destroyed and copies the map ID and chapter onto the live
	/// component, so a resumed window shows the same list; m_PointID is not copied.
	/// </summary>
	public override BaseWnd Resume()
	{
		if(m_Instance == null)
		{
			m_Instance = GameObject.Instantiate(Resources.Load(m_Path)) as GameObject;
		}
		VestigesPointControll LastWnd = m_Instance.GetComponent<VestigesPointControll>();
		LastWnd.m_Instance = m_Instance;
		
		LastWnd.m_MapID = m_MapID;

        LastWnd.m_ChapterName = m_ChapterName;

		return LastWnd;
	}
	
	protected override void Init()
	{
		base.Init();

		// When the map entry is missing or invalid, the label keeps whatever text the prefab had.
		_POINTDATA_ data = _GAMEDATA_<uint,_POINTDATA_>.GetData(m_MapID);

		if(data != null && data.Valid)
		{
            // A chapter name, when given, replaces the map name as the title.
            if (m_ChapterName == string.Empty)
            {
                m_MapName.text = data.MapName;
            }
            else
            {
                m_MapName.text = m_ChapterName;
            }
        }
        
    }
	
	public override void Open()
    {
		// Rows are built before base.Open runs.
		Load();
        base.Open();
    }
	
	public override void Refresh()
    {
		Load();
    }

    public override void OnMusic()
    {
        NGUITools.PlayMusic(GData.dataLoadManager.LoadAsAudioClip("Data/mus11"));
    }

	public void Load()
	{
		// m_Objs is refilled with the new row transforms below, so it is emptied first.
		m_Objs.Clear();
		for(int i=0;i<m_Point.childCount;i++)
		{
			// Destroy only takes effect at the end of the frame, so childCount and GetChild stay
			// stable while this loop runs by index.
			Destroy(m_Point.GetChild(i).gameObject);
		}
		// Unparents the rows still waiting for destruction right away, so the rows added below
		// never sit beside them under m_Point.
		m_Point.DetachChildren();
		List<_POINTDATA_> list = _POINTDATA_.GetMapData(m_MapID);
		list.Sort(delegate(_POINTDATA_ x, _POINTDATA_ y)
		{
			// Sorts by descending id, for example ids 3, 1, 2 become 3, 2, 1, so the highest id is
			// placed at the top.
			return y.id.CompareTo(x.id);
		});
		Object Res = Resources.Load("THSGUIEx/VestigesWnd/VestigesPoint");
        
        int n = 0;
        for (int i = 0; i < list.Count; i++)
        {
            // A point is shown only if the player has opened it and, when a chapter is set, it
            // belongs to that chapter.
            if (GData.PlayerParams.PointIsOpen(list[i]) && (m_ChapterName == string.Empty || list[i].ChapterName == m_ChapterName))
            {
                PointSet Point = ((GameObject)Instantiate(Res)).GetComponent<PointSet>();
                Point.transform.parent = m_Point;
                // n counts shown rows, not list positions, so skipped points leave no gap: if only
                // the second entry is skipped, the third gets y = -150.
                Point.transform.localPosition = new Vector3(0, -150.0f * n, 0);
                Point.SetData(list[i].id);
                Point.m_ClickFunc = PointClick;
                m_Objs.Add(Point.gameObject.transform);
                n++;
            }			
		}
	}
	
	private void PointClick(uint PointID)
	{
		_POINTDATA_ data = _GAMEDATA_<uint, _POINTDATA_>.GetData(PointID);
		// A click is ignored while another action holds the lock; the lock is taken only after the
		// point data passes this check.
		if (MainScreenControll.g_Lock || data == null || !data.Valid)
		{
			return;
		}
		m_PointID = PointID;
		MainScreenControll.g_Lock = true;
			
		// The checks run in order (energy cost above current energy, then heroes, then items), and
		// the mate request is posted only when none applies; a positive IsHeroFull or IsItemFull
		// value is also formatted into the message.
		if (data.Ap > GData.PlayerParams.GetEnergy())
		{
			CommonAskWnd.CreateCommonYesNoWnd(string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(205).pString, _PRICEDATA_.GetEnergyResume()), EnergyResume, IsCancel);
		}
		else if (GData.PlayerParams.IsHeroFull() > 0)
		{
			CommonAskWnd wnd = CommonAskWnd.CreateCommonThreeChoiceWnd(string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(223).pString, GData.PlayerParams.IsHeroFull()),
				HeroExpand, HeroCombine, HeroSell, IsCancel);
			wnd.m_ButtonLabel[0].text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(1019).pString;
			wnd.m_ButtonLabel[1].text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(1020).pString;
			wnd.m_ButtonLabel[2].text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(1021).pString;
		}
		else if (GData.PlayerParams.IsItemFull() > 0)
		{
			CommonAskWnd wnd = CommonAskWnd.CreateCommonThreeChoiceWnd(string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(224).pString, GData.PlayerParams.IsItemFull()),
				ItemExpand, ItemCombine, ItemSell, IsCancel);
			wnd.m_ButtonLabel[0].text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(1019).pString;
			wnd.m_ButtonLabel[1].text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(1020).pString;
			wnd.m_ButtonLabel[2].text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(1021).pString;
		}
		else
		{
			C2M_RequestMate packet = new C2M_RequestMate();
			NetworkTask.PostPacket(packet, this);
		}
	}

	private bool IsCancel()
	{
		// Used as the cancel action of every dialog opened here, so backing out releases the lock.
		MainScreenControll.g_Lock = false;
		return true;
	}

	private bool EnergyResume()
	{
		// Three outcomes: energy already at its limit gives a notice whose buttons both release
		// the lock, too few points for the restore price offers a recharge, and otherwise the
		// restore request is posted.
		if (GData.PlayerParams.GetEnergy() >= GData.PlayerParams.GetEnergyLimit())
		{
			CommonAskWnd.CreateCommonYesNoWnd(_GAMEDATA_<uint, _STRINGDATA_>.GetData(509).pString,
				IsCancel, IsCancel);
		}
		else if (!GData.PlayerParams.PointIsEnough(_PRICEDATA_.GetEnergyResume()))
		{
			CommonAskWnd.CreateCommonYesNoWnd(_GAMEDATA_<uint, _STRINGDATA_>.GetData(206).pString,
				GoRecharge, IsCancel);
		}
		else
		{
			C2M_EnergyResume packet = new C2M_EnergyResume();
			NetworkTask.PostPacket(packet, this);
		}

		return true;
	}

	private bool GoRecharge()
	{
		Object Res = Resources.Load("THSGUIEx/ShopWnd/BuyPointWnd");
		TELRELIN.BuyPointControll Details = ((GameObject)Instantiate(Res)).GetComponent<TELRELIN.BuyPointControll>();
		// The purchase window is created inactive and handed to Leave, which performs the switch.
		Details.m_Instance = Details.gameObject;

		Details.gameObject.SetActive(false);
		Leave(Details);
		return true;
	}

	private bool HeroExpand()
	{
		// The confirmation shows the expansion price and the current hero limit; HeroExpandOK does
		// the real checks.
		CommonAskWnd.CreateCommonYesNoWnd(string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(512).pString, _PRICEDATA_.GetFenceExpand(), GData.PlayerParams.m_nHeroLimit),
			HeroExpandOK, IsCancel);
		return true;
	}

	private bool HeroExpandOK()
	{
		// m_nHeroLimit is the current capacity and GetHeroLimit the cap, so reaching the cap shows
		// a notice instead of buying.
		if (GData.PlayerParams.m_nHeroLimit >= GData.PlayerParams.GetHeroLimit())
		{
			CommonAskWnd.CreateCommonAskWnd(string.Empty, _GAMEDATA_<uint, _STRINGDATA_>.GetData(513).pString,
				IsCancel, IsCancel);
		}
		else if (!GData.PlayerParams.PointIsEnough(_PRICEDATA_.GetFenceExpand()))
		{
			CommonAskWnd.CreateCommonYesNoWnd(_GAMEDATA_<uint, _STRINGDATA_>.GetData(206).pString,
				GoRecharge, IsCancel);
		}
		else
		{
			C2M_FenceExpand packet = new C2M_FenceExpand();
			NetworkTask.PostPacket(packet, this);
		}
		return true;
	}

	private bool HeroCombine()
	{
		CombineEaterControl Details = CombineEaterControl.Create();
		Details.gameObject.SetActive(false);
		Leave(Details);
		return true;
	}

	private bool HeroSell()
	{
		HeroSellControl Details = HeroSellControl.Create();
		Details.gameObject.SetActive(false);
		Leave(Details);
		return true;
	}

	private bool ItemExpand()
	{
		CommonAskWnd.CreateCommonYesNoWnd(string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(515).pString,
			_PRICEDATA_.GetItemExpand(), GData.PlayerParams.m_nItemLimit),
			ItemExpandOk, IsCancel);
		return true;
	}

	/// <summary>
	/// Same flow as HeroExpandOK, using the item limit, its cap and the item expansion price.
	/// </summary>
	private bool ItemExpandOk()
	{
		if (GData.PlayerParams.m_nItemLimit >= GData.PlayerParams.GetMaxItemLimit())
		{
			CommonAskWnd.CreateCommonAskWnd(string.Empty, _GAMEDATA_<uint, _STRINGDATA_>.GetData(516).pString,
				IsCancel, IsCancel);
		}
		else if (!GData.PlayerParams.PointIsEnough(_PRICEDATA_.GetItemExpand()))
		{
			CommonAskWnd.CreateCommonYesNoWnd(_GAMEDATA_<uint, _STRINGDATA_>.GetData(206).pString,
				GoRecharge, IsCancel);
		}
		else
		{
			C2M_ItemExpand packet = new C2M_ItemExpand();
			NetworkTask.PostPacket(packet, this);
		}
		return true;
	}

	private bool ItemCombine()
	{
		ItemCombineControl Details = ItemCombineControl.Create();
		Details.gameObject.SetActive(false);
		Leave(Details);
		return true;
	}

	private bool ItemSell()
	{
		ItemSellControl Details = ItemSellControl.Create();
		Details.gameObject.SetActive(false);
		Leave(Details);
		return true;
    }

    /// <summary>
    /// Goes straight to LoadNextWnd instead of Leave, after hiding both this window and the new
    /// one, and uses the point stored by PointClick.
    /// </summary>
    public void RequestMateResponse()
    {
		MateSelectControl wnd = MateSelectControl.Create();
		wnd.SetData(m_PointID, null);
		wnd.gameObject.SetActive(false);
		gameObject.SetActive(false);
        m_MainScreenControll.LoadNextWnd(wnd);
	}

	private void OnTimeout()
	{
		// Releases the lock so a lost reply cannot leave the screen blocked.
		MainScreenControll.g_Lock = false;
	}
}
