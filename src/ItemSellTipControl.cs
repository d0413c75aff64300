/*
 * Confirms the sale of the items handed over in m_Items: it shows up to ten of them with their
 * total sell price, and Submit sends all of their unique IDs to the server in one C2M_SellItems
 * packet. The shared g_Lock stays set from Submit until OnTimeout clears it or SellResponse leaves
 * the window.
 */
using UnityEngine;
using System.Collections.Generic;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.GameClient;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;

public class ItemSellTipControl : BaseWnd
{
	public const int MAX_SELL_LIMIT = 10;

	static string m_Path = "THSGUIEx/ItemWnd/ItemSellTip";

	public UILabel m_GetMoneyLabel;
	/// <summary>
	/// Ten fixed slots; Init indexes both arrays up to MAX_SELL_LIMIT, so each array needs at least
	/// that many entries.
	/// </summary>
	public UISprite[] m_ItemBGs = new UISprite[10];
	public ItemSet[] m_ItemSets = new ItemSet[10];

	public List<DB_ITEM_DATA> m_Items = new List<DB_ITEM_DATA> ();

	public static ItemSellTipControl Create ()
	{
		ItemSellTipControl obj = (Instantiate (Resources.Load (m_Path)) as GameObject).GetComponent<ItemSellTipControl> ();
		obj.m_Instance = obj.gameObject;
		return obj;
	}
	
	public override BaseWnd Resume ()
	{
		if (m_Instance == null) {
			m_Instance = (Instantiate (Resources.Load (m_Path)) as GameObject);
		}
		BaseWnd obj = m_Instance.GetComponent<ItemSellTipControl> ();
		obj.m_Instance = m_Instance;
		return obj;
	}
	
	public override void Open ()
	{
		Init ();
		MainScreenControll.g_Lock = false;
	}
	
	protected override void Init ()
	{
		// If the atlas loads, every slot background gets sprite "1092" from it. Slots beyond
		// m_Items.Count hide their item tile, and the total sums only the items that are shown.
		UIAtlas atlas = GData.dataLoadManager.LoadObject ("Data/icon3/icon3").GetComponent<UIAtlas> ();
		int nGetMoney = 0;
		for (int i = 0; i < MAX_SELL_LIMIT; i++) {
			if (atlas != null) {
				m_ItemBGs [i].atlas = atlas;
				m_ItemBGs [i].spriteName = "1092";
				m_ItemBGs [i].MakePixelPerfect ();
			}
			if (i < m_Items.Count) {
				m_ItemSets [i].SetData (m_Items [i]);
				m_ItemSets [i].gameObject.SetActive (true);
				nGetMoney += m_Items [i].GetSellPrice ();
			}
			else {
				m_ItemSets [i].gameObject.SetActive (false);
			}
		}
		m_GetMoneyLabel.text = nGetMoney.ToString ();
	}

	void Submit ()
	{
		if (MainScreenControll.g_Lock) {
			return;
		}
		MainScreenControll.g_Lock = true;
		C2M_SellItems packet = new C2M_SellItems ();
		// One packet carries the UniqID of every item in m_Items, in list order.
		packet.items = new long[m_Items.Count];
		for (int i = 0; i < m_Items.Count; i++) {
			packet.items [i] = m_Items [i].UniqID;
		}
		NetworkTask.PostPacket (packet, this);
	}

	/// <summary>
	/// Clears the lock that Submit set, so the buttons respond again.
	/// </summary>
	void OnTimeout ()
	{
		MainScreenControll.g_Lock = false;
	}

	public void SellResponse ()
	{
		Leave (null);
	}

	public override void Back ()
	{
		if (MainScreenControll.g_Lock) {
			return;
		}
		MainScreenControll.g_Lock = true;
		Leave (null);
	}

	/// <summary>
	/// Loads Next and then destroys this window straight away.
	/// </summary>
	public override void Leave (BaseWnd Next)
	{
		m_MainScreenControll.LoadNextWnd (Next);
		Destroy (gameObject);
	}
}
