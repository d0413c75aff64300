/*
 * Shows a confirmation tip for combining up to MAX_FOOD_LIMIT food items into one eater item,
 * listing the foods and the money figure from GetNeedMoney, then posts a C2M_CombineItems packet.
 * The caller fills m_Items and m_ItmeEater before Open, since Init reads both. The shared
 * MainScreenControll.g_Lock flag is cleared by Open and OnTimeout and set by Submit and Back, so
 * one action runs at a time.
 */
using UnityEngine;
using System.Collections.Generic;

using TELRELIN.GameData;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class ItemEatTipControl : BaseWnd
{
	public const int			MAX_FOOD_LIMIT = 10;
	
	private static string		m_Path = "THSGUIEx/ItemWnd/ItemEatTip";
	
	public UISprite[]			m_ItemBGs = new UISprite[MAX_FOOD_LIMIT];
	public UILabel				m_GetMoneyLabel;
	
	public ItemSet[]			m_ItemSets = new ItemSet[MAX_FOOD_LIMIT];
	public List<DB_ITEM_DATA>	m_Items = new List<DB_ITEM_DATA>();
	
	public GameObject			m_EatTip;
	public DB_ITEM_DATA		m_ItmeEater = new DB_ITEM_DATA();
	
	public static ItemEatTipControl Create()
	{
		GameObject tmp = GameObject.Instantiate(Resources.Load(m_Path)) as GameObject;
		ItemEatTipControl MainWnd = tmp.GetComponent<ItemEatTipControl>();
		MainWnd.m_Instance = MainWnd.gameObject;
		return MainWnd;
	}
	
	public override BaseWnd Resume()
	{
		if( m_Instance == null )
		{
			m_Instance = GameObject.Instantiate(Resources.Load(m_Path)) as GameObject;
		}

		BaseWnd TestWnd = m_Instance.GetComponent<ItemEatTipControl>();
		TestWnd.m_Instance = m_Instance;
		
		return TestWnd;
	}

	public override void Open()
	{
		Init();
		MainScreenControll.g_Lock = false;
	}

	protected override void Init()
	{
		m_EatTip.gameObject.SetActive(true);

		UIAtlas cFrame = GData.dataLoadManager.LoadObject("Data/icon3/icon3").GetComponent<UIAtlas>();

		// Each of the ten slots gets the background sprite, but ItemSets at or past m_Items.Count
		// are hidden. With 3 foods, slots 0 to 2 show data and slots 3 to 9 are inactive.
		for(int i = 0;i < MAX_FOOD_LIMIT;++i)
		{
			if( cFrame != null )
			{
				UISprite tmp = m_ItemBGs[i];
				tmp.atlas = cFrame;
				tmp.spriteName = "1092";
				tmp.MakePixelPerfect();
			}

			if( i < m_Items.Count )
			{
				m_ItemSets[i].SetData(m_Items[i]);
				m_ItemSets[i].gameObject.SetActive(true);
			}
			else
			{
				m_ItemSets[i].gameObject.SetActive(false);
			}
		}

		// The cost depends only on the number of foods, as computed by the eater's own data.
		long money = m_ItmeEater.GetNeedMoney(m_Items.Count);
		m_GetMoneyLabel.text = money.ToString();
	}
	
	void Submit()
	{
		if( MainScreenControll.g_Lock == true )
		{
			return;
		}
		// The lock stays set while the request is pending. OnTimeout clears it, and EatResponse
		// leaves the window.
		MainScreenControll.g_Lock = true;

		var pro = new C2M_CombineItems();
		pro.eater = m_ItmeEater.UniqID;
		// Every entry of m_Items is sent by UniqID in list order, not only the ones Init
		// displayed.
		pro.foods = new long[m_Items.Count];

		for(int i = 0;i < m_Items.Count;++i)
		{
			pro.foods[i] = m_Items[i].UniqID;
		}

		NetworkTask.PostPacket(pro, this);
	}

	void OnTimeout()
	{
		MainScreenControll.g_Lock = false;
	}

	public void EatResponse()
	{
		Leave(null);
	}

	public override void Back()
	{
		if( MainScreenControll.g_Lock == true )
		{
			return;
		}
		MainScreenControll.g_Lock = true;
		Leave(null);
	}
	
	public override void Leave(BaseWnd Next)
	{
		// The next window is loaded before this object is destroyed. Destroy itself takes effect
		// at the end of the frame.
		m_MainScreenControll.LoadNextWnd(Next);
		GameObject.Destroy(gameObject);
	}
}
