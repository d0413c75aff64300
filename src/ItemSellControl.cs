/*
 * Lets the player pick up to ten owned items to sell, showing a grid of item tiles, a running
 * count and the total sell price. Open rebuilds the tile grid from the player's item list, and
 * Refresh does so when the item count has changed; LateUpdate then only refreshes tiles whose
 * centers fall inside the panel's clip area. Tiles call back into Click, Press and ItemFilter:
 * Click keeps the ordered selection in m_SellLists and the numbering on each tile, and the summary
 * labels and sell button are recomputed after each change. Detail, sell confirmation and ordering
 * windows are opened through the main screen, guarded by the shared MainScreenControll.g_Lock
 * flag, which Open clears.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.GameClient;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;

public class ItemSellControl : BaseWnd
{
	/// <summary>
	/// Upper bound on selected items; both Click and ItemFilter check it.
	/// </summary>
	public const int MAX_SELL_LIMIT = 10;

	/// <summary>
	/// Selected items in pick order; a tile's m_SelectNumber is its 1-based position in this list.
	/// </summary>
	List<DB_ITEM_DATA> m_SellLists = new List<DB_ITEM_DATA> ();

	static string m_Path = "THSGUIEx/ItemWnd/ItemSell";

	public GameObject m_Title;
	public GameObject m_Money;
	public GameObject m_List;
	public Transform m_Grid;
	public UIPanel m_Panel;

	/// <summary>
	/// Tiles for real items, keyed by their index in the player's item list; blank slot tiles are
	/// not included.
	/// </summary>
	SortedList<int, ItemSet> m_Items = new SortedList<int, ItemSet> ();
	/// <summary>
	/// Every tile in the grid, including blank slots, so that visibility culling covers all of
	/// them.
	/// </summary>
	List<ItemSet> m_AllBlocks = new List<ItemSet> ();
	/// <summary>
	/// Set whenever data changes so the next RefreshItemList re-applies Refresh to every visible
	/// tile, not only to tiles that have just come into view.
	/// </summary>
	bool m_ForceRefresh = false;

	public UILabel m_OrderType;
	public UILabel m_SelectNumber;
	public UILabel m_GetMoney;

	public UISprite m_SellButtonSprite;
	public UILabel m_SellButtonLabel;
	public BoxCollider m_SellButtonBoxCollider;

	ItemSet m_PressItem = null;

	public static ItemSellControl Create ()
	{
		ItemSellControl obj = (Instantiate (Resources.Load (m_Path)) as GameObject).GetComponent<ItemSellControl> ();
		obj.m_Instance = obj.gameObject;
		return obj;
	}
	
	public override BaseWnd Resume ()
	{
		if (m_Instance == null) {
			m_Instance = (Instantiate (Resources.Load (m_Path)) as GameObject);
		}
		BaseWnd obj = m_Instance.GetComponent<ItemSellControl> ();
		obj.m_Instance = m_Instance;
		return obj;
	}

	/// <summary>
	/// Rebuilds only when the item count differs from the number of item tiles; a change that keeps
	/// the same count is not picked up here.
	/// </summary>
	public override void Refresh ()
	{
		List<DB_ITEM_DATA> nowHaveItems = GData.PlayerParams.GetItemList ();
		if (m_Items.Count != nowHaveItems.Count) {
			Init ();
			LoadItem ();
		}
	}

	void LateUpdate ()
	{
		if (m_Panel.CheckVisibility) {
			RefreshItemList ();
		}
	}
	
	void RefreshItemList ()
	{
		// Visible rectangle in grid-local coordinates, widened by 55 horizontally and 67
		// vertically so tiles partly inside the clip area still count. E.g. clip center x 0, width
		// 700, grid at x 0 gives left = -350 - 55 = -405.
		float leftOffset = m_Panel.clipRange.x - m_Panel.clipRange.z / 2 - m_Grid.transform.localPosition.x - 55f;
		float rightOffset = m_Panel.clipRange.x + m_Panel.clipRange.z / 2 - m_Grid.transform.localPosition.x + 55f;
		float topOffset = m_Panel.clipRange.y - m_Panel.clipRange.w / 2 - m_Grid.transform.localPosition.y - 67f;
		float bottomOffset = m_Panel.clipRange.y + m_Panel.clipRange.w / 2 - m_Grid.transform.localPosition.y + 67f;
		foreach (ItemSet s in m_AllBlocks) {
			bool bActive = s.enabled;
			s.enabled = s.Center.x >= leftOffset && s.Center.x <= rightOffset && s.Center.y >= topOffset && s.Center.y <= bottomOffset;
			// A tile is refreshed and repositioned only when it has just become enabled or on a
			// forced pass; tiles already showing keep their state.
			if (!bActive || m_ForceRefresh) {
				if (s.enabled) {
					s.Refresh ();
					s.transform.localPosition = s.Center;
				}
			}
		}
		if (m_ForceRefresh) {
			m_ForceRefresh = false;
		}
		m_Panel.Refresh ();
	}
	
	public override void Open ()
	{
		// Init clears the selection before LoadItem builds tiles, so every new tile starts
		// unselected.
		Init ();
		LoadItem ();
		m_OrderType.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData (GData.PlayerParams.GetItemOrderType ()).pString;

		MainScreenControll.g_Lock = false;
	}
	
	protected override void Init ()
	{
		m_Title.gameObject.SetActive (true);
		m_Money.gameObject.SetActive (true);
		m_List.gameObject.SetActive (true);

		m_SellLists.Clear ();
		GetPrice ();
		SetSellButton ();
		SetSelectNumber ();
	}

	void LoadItem ()
	{
		// Old tiles are destroyed and then detached; Destroy only takes effect at the end of the
		// frame, so detaching keeps them out of the grid while the new tiles are added.
		m_Items.Clear ();
		m_AllBlocks.Clear ();
		for (int j = 0; j < m_Grid.childCount; j++) {
			Destroy (m_Grid.GetChild (j).gameObject);
		}
		m_Grid.DetachChildren ();
		List<DB_ITEM_DATA> nowHaveItems = GData.PlayerParams.GetItemList ();
		// The grid always shows at least m_nItemLimit slots; if the player holds more items than
		// that, every item still gets a slot.
		int nTotal = nowHaveItems.Count > GData.PlayerParams.m_nItemLimit ? nowHaveItems.Count : GData.PlayerParams.m_nItemLimit;
		UnityEngine.Object obj = Resources.Load ("THSGUIex/ItemWnd/Item");
		UnityEngine.Object blankObj = Resources.Load ("THSGUIex/ItemWnd/NullItem");
		UnityEngine.Object notExpandObj = Resources.Load ("THSGUIex/ItemWnd/NotExpand");
		// Tiles are laid out in pages of 35 (5 columns by 7 rows). The outer loop walks slot
		// positions within a page and the inner loop walks pages, so slot nNum = page * 35 + i.
		for (int i = 0; i < 35; i++) {
			ItemSet preObj = null;
			ItemSet preNullObj = null;
			ItemSet preExpand = null;
			for (int j = 0; j < nTotal; j += 35) {
				int nNum = j + i;
				if (nNum >= nTotal) {
					break;
				}
				// Column i % 5 is spaced 130 apart from x -260, row i / 5 is spaced 140 downward
				// from y 300, and each page moves 980 down. E.g. nNum 37 (page 1, i 2): x = 2 *
				// 130 - 260 = 0, y = -980 + 0 + 300 = -680.
				Vector3 vec3 = new Vector3 (i % 5 * 130.0f - 260.0f, j / 35 * -980.0f + i / 5 * -140.0f + 300f, 0);
				if (nNum < nowHaveItems.Count) {
					// The first and last slots are instantiated from the prefab; any other slot is
					// instantiated only for the first page at its position, and later pages at
					// that position clone the previous tile.
					if (nNum == 0 || nNum == nTotal - 1) {
						ItemSet itemObj = (Instantiate (obj) as GameObject).GetComponent<ItemSet> ();
						itemObj.transform.parent = m_Grid;
						itemObj.transform.localPosition = vec3;
						itemObj.Center = vec3;
						itemObj.m_ClickFunc = Click;
						itemObj.m_PressFunc = Press;
						itemObj.m_FilterFunc = ItemFilter;
						itemObj.SetData (nowHaveItems [nNum]);
						m_Items.Add (nNum, itemObj);
						m_AllBlocks.Add (itemObj);
					}
					else if (preObj == null) {
						preObj = (Instantiate (obj) as GameObject).GetComponent<ItemSet> ();
						preObj.transform.parent = m_Grid;
						preObj.transform.localPosition = vec3;
						preObj.Center = vec3;
						preObj.m_ClickFunc = Click;
						preObj.m_PressFunc = Press;
						preObj.m_FilterFunc = ItemFilter;
						preObj.SetData (nowHaveItems [nNum]);
						m_Items.Add (nNum, preObj);
						m_AllBlocks.Add (preObj);
					}
					else {
						preObj = preObj.Clone ();
						preObj.Center = vec3;
						preObj.m_ClickFunc = Click;
						preObj.m_PressFunc = Press;
						preObj.m_FilterFunc = ItemFilter;
						preObj.SetData (nowHaveItems [nNum]);
						m_Items.Add (nNum, preObj);
						m_AllBlocks.Add (preObj);
					}
				}
				else {
					// Slots past the item count but within nTotal get blank tiles with no
					// callbacks, built the same way as item tiles.
					if (nNum < nTotal) {
						if (nNum == 0 || nNum == nTotal - 1) {
							ItemSet itemObj = (Instantiate (blankObj) as GameObject).GetComponent<ItemSet> ();
							itemObj.transform.parent = m_Grid;
							itemObj.transform.localPosition = vec3;
							itemObj.Center = vec3;
							m_AllBlocks.Add (itemObj);
						}
						else if (preNullObj == null) {
							preNullObj = (Instantiate (blankObj) as GameObject).GetComponent<ItemSet> ();
							preNullObj.transform.parent = m_Grid;
							preNullObj.transform.localPosition = vec3;
							preNullObj.Center = vec3;
							m_AllBlocks.Add (preNullObj);
						}
						else {
							preNullObj = preNullObj.Clone ();
							preNullObj.Center = vec3;
							m_AllBlocks.Add (preNullObj);
						}
					}
					else {
						if (preExpand == null) {
							preExpand = (Instantiate (notExpandObj) as GameObject).GetComponent<ItemSet> ();
							preExpand.transform.parent = m_Grid;
							preExpand.transform.localPosition = vec3;
							m_AllBlocks.Add (preExpand);
						}
						else {
							preExpand = preNullObj.Clone ();
							m_AllBlocks.Add (preExpand);
						}
						preExpand.Center = vec3;
					}
				}
			}
		}
		// A forced pass makes every currently visible tile draw its new data at once.
		m_ForceRefresh = true;
		RefreshItemList ();
	}

	/// <summary>
	/// Toggles a tile's selection. Deselecting removes the item and shifts later numbers down by
	/// one, keeping them 1..count with no gaps; e.g. deselecting #2 of 4 turns #3 and #4 into #2
	/// and #3. Selecting appends, and is ignored once ten are picked.
	/// </summary>
	void Click (ItemSet nowItem)
	{
		if (nowItem.m_SelectNumber > 0) {
			int index = nowItem.m_SelectNumber;
			m_SellLists.Remove (nowItem.m_ItemData);
			nowItem.m_SelectNumber = 0;
			foreach (ItemSet item in m_Items.Values) {
				if (item.m_SelectNumber > index) {
					item.m_SelectNumber--;
					item.SetSelect ();
				}
			}
		}
		else {
			if (m_SellLists.Count >= MAX_SELL_LIMIT) {
				return;
			}
			m_SellLists.Add (nowItem.m_ItemData);
			nowItem.m_SelectNumber = m_SellLists.Count;
		}
		// A forced pass so every visible tile is refreshed, not just newly visible ones, before
		// the labels and button are recomputed.
		m_ForceRefresh = true;
		RefreshItemList ();
		GetPrice ();
		SetSellButton ();
		SetSelectNumber ();
	}

	/// <summary>
	/// Opens the detail window for a pressed tile; while g_Lock is set, a second window cannot be
	/// opened.
	/// </summary>
	void Press (ItemSet nowItem)
	{
		if (MainScreenControll.g_Lock) {
			return;
		}
		MainScreenControll.g_Lock = true;
		m_PressItem = nowItem;
		ItemDetailControl obj = ItemDetailControl.Create (1);
		obj.m_Item.SetData (nowItem.m_ItemData);
		obj.gameObject.SetActive (false);
		m_MainScreenControll.LoadNextWnd (obj);
	}

	/// <summary>
	/// Returns true when a tile is blocked: no data, a locked item (string 138), or an item found
	/// in m_HeroItems (string 428). Selected tiles are never blocked, so they can still be
	/// deselected; unselected tiles are blocked once the limit is reached.
	/// </summary>
	bool ItemFilter (ItemSet nowItem)
	{
		long oldID = 0;

		if (nowItem.m_ItemData == null) {
			nowItem.m_MarkMsg.text = "Error";
			return true;
		}

		if (nowItem.m_ItemData.IsLock ()) {
			nowItem.m_MarkMsg.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData (138).pString;
			return true;
		}

		if (GData.PlayerParams.m_HeroItems.TryGetValue (nowItem.m_ItemData.UniqID, out oldID)) {
			nowItem.m_MarkMsg.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData (428).pString;
			return true;
		}

		if (nowItem.m_SelectNumber > 0) {
			return false;
		}

		nowItem.m_MarkMsg.text = string.Empty;

		return m_SellLists.Count >= MAX_SELL_LIMIT;
	}

	void GetPrice ()
	{
		int nPrice = 0;
		foreach (DB_ITEM_DATA data in m_SellLists) {
			nPrice += data.GetSellPrice ();
		}
		m_GetMoney.text = nPrice.ToString ();
	}

	void SetSellButton ()
	{
		Color32 enableC = new Color32 (255, 255, 255, 255);
		Color32 disableC = new Color32 (56, 56, 56, 255);
		// While nothing is selected, the sell button is dimmed and its collider disabled.
		m_SellButtonSprite.color = m_SellLists.Count > 0 ? enableC : disableC;
		m_SellButtonLabel.color = m_SellLists.Count > 0 ? enableC : disableC;
		m_SellButtonBoxCollider.enabled = m_SellLists.Count > 0;
	}

	void SetSelectNumber ()
	{
		m_SelectNumber.text = string.Format (_GAMEDATA_<uint, _STRINGDATA_>.GetData (432).pString, m_SellLists.Count, MAX_SELL_LIMIT);
	}

	/// <summary>
	/// Copies each selected item into the confirmation window's own list, so later selection
	/// changes here do not alter that list.
	/// </summary>
	void ItemSell ()
	{
		if (MainScreenControll.g_Lock || m_SellLists.Count == 0) {
			return;
		}
		MainScreenControll.g_Lock = true;
		ItemSellTipControl obj = ItemSellTipControl.Create ();
		obj.m_Items.Clear ();
		foreach (DB_ITEM_DATA data in m_SellLists) {
			obj.m_Items.Add (data);
		}
		obj.gameObject.SetActive (false);
		m_MainScreenControll.LoadNextWnd (obj);
	}

	void Order ()
	{
		if (MainScreenControll.g_Lock) {
			return;
		}
		MainScreenControll.g_Lock = true;
		ItemOrderTipControl obj = ItemOrderTipControl.Create ();
		// The order window is given ItemListUpdate as its update callback.
		obj.m_UpdateFunc = ItemListUpdate;
		obj.gameObject.SetActive (false);
		m_MainScreenControll.LoadNextWnd (obj);
	}

	/// <summary>
	/// Each item tile takes the item now at its index, and selection numbers are rebuilt from that
	/// item's position in m_SellLists, so a selected item keeps its number wherever it moves. This
	/// only happens when the counts match; hidden tiles just store the data and draw it when they
	/// become visible.
	/// </summary>
	void ItemListUpdate ()
	{
		List<DB_ITEM_DATA> items = GData.PlayerParams.GetItemList ();

		if (m_Items.Count == items.Count) {
			for (int i = 0; i < items.Count; i++) {
				int num = m_SellLists.FindIndex (x => x.Equals (items [i]));
				if (num >= 0) {
					m_Items [i].m_SelectNumber = num + 1;
				}
				else {
					m_Items [i].m_SelectNumber = 0;
				}
				m_Items [i].SetSelect ();
				if (m_Items [i].enabled) {
					m_Items [i].SetData (items [i]);
				}
				else {
					m_Items [i].m_ItemData = items [i];
				}
			}
		}

		m_ForceRefresh = true;
		RefreshItemList ();
		m_OrderType.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData (GData.PlayerParams.GetItemOrderType ()).pString;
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
	/// Stops coroutines, records this object as the main screen's m_DelWnd, and passes Next (null
	/// when coming from Back) to AddMarkEffect.
	/// </summary>
	public override void Leave (BaseWnd Next)
	{
		StopAllCoroutines ();
		m_MainScreenControll.m_DelWnd = gameObject;
		m_MainScreenControll.AddMarkEffect (Next);
	}
}
