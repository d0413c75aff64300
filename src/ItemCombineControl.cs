/*
 * Builds and runs a scrolling grid of the player's item list, where tapping an item opens the
 * combine (eat) window and a long press opens its detail window. LoadItem rebuilds every cell from
 * the player's item list, LateUpdate then keeps only the cells near the panel's clip area enabled,
 * and ItemListUpdate rebinds data after a re-sort. MainScreenControll.g_Lock is set before any
 * window change and cleared when the slide-in in Effect finishes. Leaving for the eat window plays
 * a slide-out first, and any other exit hands the object to the main screen at once.
 */
using System.Collections;
using System.Collections.Generic;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;

public class ItemCombineControl : BaseWnd
{
	public GameObject m_Title;

	public GameObject m_List;

	public Transform m_Grid;

	public UIPanel m_Panel;

	public UILabel m_ItemNumber;

	public UILabel m_OrderType;

	/// <summary>
	/// When true, the next RefreshItemList redraws every visible cell, not just those that have
	/// just come into view; it clears itself after one pass.
	/// </summary>
	private bool m_ForceRefresh = false;

	private static string m_Path = "THSGUIEx/ItemWnd/ItemCombine";

	/// <summary>
	/// Item cells keyed by their index in the player's item list, so ItemListUpdate can look them
	/// up by position.
	/// </summary>
	private SortedList<int, ItemSet> m_Items = new SortedList<int, ItemSet>();

	/// <summary>
	/// Every cell in the grid, including empty slots, which RefreshItemList culls against the clip
	/// area.
	/// </summary>
	private List<ItemSet> m_AllBlocks = new List<ItemSet>();

	public static ItemCombineControl Create()
	{
		ItemCombineControl component = (UnityEngine.Object.Instantiate(Resources.Load(m_Path)) as GameObject).GetComponent<ItemCombineControl>();
		component.m_Instance = component.gameObject;
		return component;
	}

	public override BaseWnd Resume()
	{
		if (m_Instance == null)
		{
			m_Instance = (UnityEngine.Object.Instantiate(Resources.Load(m_Path)) as GameObject);
		}
		BaseWnd component = m_Instance.GetComponent<ItemCombineControl>();
		component.m_Instance = m_Instance;
		return component;
	}

	/// <summary>
	/// Rebuilds the grid only when the item count has changed; otherwise the existing cells are
	/// kept.
	/// </summary>
	public override void Refresh()
	{
		Init();
		List<DB_ITEM_DATA> itemList = GData.PlayerParams.GetItemList();
		if (m_Items.Count != itemList.Count)
		{
			LoadItem();
		}
	}

	private void LateUpdate()
	{
		if (m_Panel.CheckVisibility)
		{
			RefreshItemList();
		}
	}

	private void RefreshItemList()
	{
		// Converts the panel's clip rectangle into the grid's local space by subtracting the grid
		// offset, then widens it by 55 on each side horizontally and 67 vertically so cells at the
		// edge stay enabled.
		float minX = m_Panel.clipRange.x - m_Panel.clipRange.z / 2f - m_Grid.transform.localPosition.x - 55f;
		float maxX = m_Panel.clipRange.x + m_Panel.clipRange.z / 2f - m_Grid.transform.localPosition.x + 55f;
		float minY = m_Panel.clipRange.y - m_Panel.clipRange.w / 2f - m_Grid.transform.localPosition.y - 67f;
		float maxY = m_Panel.clipRange.y + m_Panel.clipRange.w / 2f - m_Grid.transform.localPosition.y + 67f;
		foreach (ItemSet allBlock in m_AllBlocks)
		{
			bool enabled = allBlock.enabled;
			allBlock.enabled = (allBlock.Center.x >= minX && allBlock.Center.x <= maxX && allBlock.Center.y >= minY && allBlock.Center.y <= maxY);
			// Only cells that were disabled and are now inside the rectangle get redrawn and
			// repositioned, unless a forced refresh redraws all visible cells.
			if (!enabled || m_ForceRefresh)
			{
				if (allBlock.enabled)
				{
					allBlock.Refresh();
					allBlock.transform.localPosition = allBlock.Center;
				}
			}
		}
		if (m_ForceRefresh)
		{
			m_ForceRefresh = false;
		}
		m_Panel.Refresh();
	}

	public override void Open()
	{
		Init();
		LoadItem();
		StartCoroutine(Effect(true, null));
	}

	protected override void Init()
	{
		m_Title.gameObject.SetActive(value: true);
		m_List.gameObject.SetActive(value: true);
		m_OrderType.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(GData.PlayerParams.GetItemOrderType()).pString;
	}

	private void LoadItem()
	{
		m_Items.Clear();
		m_AllBlocks.Clear();
		// Destroy is deferred until the end of the frame, so DetachChildren empties m_Grid right
		// away and the new cells do not mix with the old ones.
		for (int i = 0; i < m_Grid.childCount; i++)
		{
			UnityEngine.Object.Destroy(m_Grid.GetChild(i).gameObject);
		}
		m_Grid.DetachChildren();
		List<DB_ITEM_DATA> itemList = GData.PlayerParams.GetItemList();
		// Grid size is the larger of item count and item limit; for example 40 items with a limit
		// of 50 gives 50 cells, 10 of them empty, and the label shows "40/50".
		int cellCount = (itemList.Count > GData.PlayerParams.m_nItemLimit) ? itemList.Count : GData.PlayerParams.m_nItemLimit;
		m_ItemNumber.text = $"{itemList.Count}/{GData.PlayerParams.m_nItemLimit}";
		UnityEngine.Object itemPrefab = Resources.Load("THSGUIex/ItemWnd/Item");
		UnityEngine.Object nullPrefab = Resources.Load("THSGUIex/ItemWnd/NullItem");
		UnityEngine.Object notExpandPrefab = Resources.Load("THSGUIex/ItemWnd/NotExpand");
		// Fills cells column by column: j is the slot within a 35-cell page and k is the page.
		for (int j = 0; j < 35; j++)
		{
			ItemSet itemSet = null;
			ItemSet nullSet = null;
			ItemSet notExpandSet = null;
			for (int k = 0; k * 35 + j < cellCount; k++)
			{
				int index = k * 35 + j;
				// Five columns 130 apart from x -260 to 260, seven rows 140 apart, and pages 980
				// apart; for example index 37 has k=1 and j=2, giving x=0 and y=-980+0+300=-680.
				Vector3 center = new Vector3((float)(j % 5 * 130 - 260), (float)(k * -980 + j / 5 * -140 + 300), 0f);
				if (index < itemList.Count)
				{
					// The first and last cells get their own prefab instance; all the other cells
					// in a column are made by cloning the previous cell in that column.
					if (index == 0 || index == cellCount - 1)
					{
						ItemSet component = (UnityEngine.Object.Instantiate(itemPrefab) as GameObject).GetComponent<ItemSet>();
						component.transform.parent = m_Grid;
						component.transform.localPosition = center;
						component.Center = center;
						component.m_ClickFunc = Click;
						component.m_PressFunc = Press;
						component.m_FilterFunc = ItemFilter;
						component.SetData(itemList[index]);
						m_Items.Add(index, component);
						_ATTRIBDATA_ rule = component.m_ItemData.ItemData.Rule;
						// A tutorial marker goes only on first-page items whose four rule values
						// are all positive.
						if (k == 0 && rule.nMaxHP > 0 && rule.nDEF > 0 && rule.nATK > 0 && rule.nResume > 0)
						{
							TutorialMsg tutorialMsg = component.gameObject.AddComponent<TutorialMsg>();
							tutorialMsg.m_pName = "ItemSet";
						}
						m_AllBlocks.Add(component);
					}
					else if (itemSet == null)
					{
						itemSet = (UnityEngine.Object.Instantiate(itemPrefab) as GameObject).GetComponent<ItemSet>();
						itemSet.transform.parent = m_Grid;
						itemSet.transform.localPosition = center;
						itemSet.Center = center;
						itemSet.m_ClickFunc = Click;
						itemSet.m_PressFunc = Press;
						itemSet.m_FilterFunc = ItemFilter;
						itemSet.SetData(itemList[index]);
						m_Items.Add(index, itemSet);
						_ATTRIBDATA_ rule2 = itemSet.m_ItemData.ItemData.Rule;
						if (k == 0 && rule2.nMaxHP > 0 && rule2.nDEF > 0 && rule2.nATK > 0 && rule2.nResume > 0)
						{
							TutorialMsg tutorialMsg2 = itemSet.gameObject.AddComponent<TutorialMsg>();
							tutorialMsg2.m_pName = "ItemSet";
						}
						m_AllBlocks.Add(itemSet);
					}
					else
					{
						itemSet = itemSet.Clone();
						itemSet.Center = center;
						itemSet.m_ClickFunc = Click;
						itemSet.m_PressFunc = Press;
						itemSet.m_FilterFunc = ItemFilter;
						itemSet.SetData(itemList[index]);
						m_Items.Add(index, itemSet);
						m_AllBlocks.Add(itemSet);
					}
				}
				else if (index < cellCount)
				{
					if (index == 0 || index == cellCount - 1)
					{
						ItemSet component2 = (UnityEngine.Object.Instantiate(nullPrefab) as GameObject).GetComponent<ItemSet>();
						component2.transform.parent = m_Grid;
						component2.transform.localPosition = center;
						component2.Center = center;
						m_AllBlocks.Add(component2);
					}
					else if (nullSet == null)
					{
						nullSet = (UnityEngine.Object.Instantiate(nullPrefab) as GameObject).GetComponent<ItemSet>();
						nullSet.transform.parent = m_Grid;
						nullSet.transform.localPosition = center;
						nullSet.Center = center;
						m_AllBlocks.Add(nullSet);
					}
					else
					{
						nullSet = nullSet.Clone();
						nullSet.Center = center;
						m_AllBlocks.Add(nullSet);
					}
				}
				else
				{
					if (notExpandSet == null)
					{
						notExpandSet = (UnityEngine.Object.Instantiate(notExpandPrefab) as GameObject).GetComponent<ItemSet>();
						notExpandSet.transform.parent = m_Grid;
						notExpandSet.transform.localPosition = center;
						m_AllBlocks.Add(notExpandSet);
					}
					else
					{
						// This clones from nullSet, not notExpandSet, so it depends on an empty-slot
						// cell having already been created in this column.
						notExpandSet = nullSet.Clone();
						m_AllBlocks.Add(notExpandSet);
					}
					notExpandSet.Center = center;
				}
			}
		}
		m_ForceRefresh = true;
		RefreshItemList();
	}

	/// <summary>
	/// A tap locks input and opens the eat window for this item; Leave plays the slide-out before
	/// that window loads.
	/// </summary>
	private void Click(ItemSet nowItem)
	{
		if (!MainScreenControll.g_Lock)
		{
			MainScreenControll.g_Lock = true;
			ItemEatControl itemEatControl = ItemEatControl.Create();
			itemEatControl.m_ItemEater.SetData(nowItem.m_ItemData);
			itemEatControl.gameObject.SetActive(value: false);
			Leave(itemEatControl);
		}
	}

	/// <summary>
	/// A long press opens the simple detail layout (type 1) over this window without closing it.
	/// </summary>
	private void Press(ItemSet nowItem)
	{
		if (!MainScreenControll.g_Lock)
		{
			MainScreenControll.g_Lock = true;
			ItemDetailControl itemDetailControl = ItemDetailControl.Create(1);
			itemDetailControl.m_Item.SetData(nowItem.m_ItemData);
			itemDetailControl.gameObject.SetActive(value: false);
			m_MainScreenControll.LoadNextWnd(itemDetailControl);
		}
	}

	/// <summary>
	/// Sets the cell's mark text and returns true when the item is marked: "ERROR" when it has no
	/// data, "LV MAX" when CheckRule matches.
	/// </summary>
	private bool ItemFilter(ItemSet nowItem)
	{
		if (nowItem.m_ItemData == null)
		{
			nowItem.m_MarkMsg.text = "ERROR";
			return true;
		}
		if (CheckRule(nowItem))
		{
			nowItem.m_MarkMsg.text = "[FFB900]LV MAX[-]";
			return true;
		}
		nowItem.m_MarkMsg.text = string.Empty;
		return false;
	}

	/// <summary>
	/// True when any of the four rule values is zero, which is the inverse of the combine-enabled
	/// test in the detail window.
	/// </summary>
	private bool CheckRule(ItemSet item)
	{
		_ATTRIBDATA_ rule = item.m_ItemData.ItemData.Rule;
		return rule.nMaxHP == 0 || rule.nATK == 0 || rule.nResume == 0 || rule.nDEF == 0;
	}

	private void Order()
	{
		if (!MainScreenControll.g_Lock)
		{
			MainScreenControll.g_Lock = true;
			ItemOrderTipControl itemOrderTipControl = ItemOrderTipControl.Create();
			itemOrderTipControl.m_UpdateFunc = ItemListUpdate;
			itemOrderTipControl.gameObject.SetActive(value: false);
			m_MainScreenControll.LoadNextWnd(itemOrderTipControl);
		}
	}

	/// <summary>
	/// Runs as the sort window's callback. When the counts still match, it rebinds each index in
	/// the new order: enabled cells redraw through SetData, and hidden cells only store the data
	/// until they come into view.
	/// </summary>
	private void ItemListUpdate()
	{
		List<DB_ITEM_DATA> itemList = GData.PlayerParams.GetItemList();
		if (m_Items.Count == itemList.Count)
		{
			for (int i = 0; i < itemList.Count; i++)
			{
				if (m_Items[i].enabled)
				{
					m_Items[i].SetData(itemList[i]);
				}
				else
				{
					m_Items[i].m_ItemData = itemList[i];
				}
			}
		}
		m_ForceRefresh = true;
		RefreshItemList();
		m_OrderType.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(GData.PlayerParams.GetItemOrderType()).pString;
	}

	public override void Back()
	{
		if (!MainScreenControll.g_Lock)
		{
			MainScreenControll.g_Lock = true;
			Leave(null);
		}
	}

	/// <summary>
	/// Only the eat window gets the animated exit; any other target stops the slide and gives this
	/// object to the main screen as m_DelWnd.
	/// </summary>
	public override void Leave(BaseWnd Next)
	{
		if (Next is ItemEatControl)
		{
			StartCoroutine(Effect(which: false, Next));
		}
		else
		{
			StopAllCoroutines();
			m_MainScreenControll.m_DelWnd = base.gameObject;
			m_MainScreenControll.AddMarkEffect(Next);
		}
	}

	/// <summary>
	/// When which is true, slides the title and list in from x -720 to 0 and then unlocks input;
	/// otherwise it slides them out to -720, loads next and destroys this window.
	/// </summary>
	private IEnumerator Effect(bool which, BaseWnd next)
	{
		float startX = which ? (-720f) : 0f;
		float endX = which ? 0f : (-720f);
		float startTime = Time.time;
		while (Time.time - startTime < m_MoveSpeed)
		{
			float Factor = (Time.time - startTime) / m_MoveSpeed + 0.1f;
			m_Title.transform.localPosition = new Vector3(Mathf.Lerp(startX, endX, Factor), m_Title.transform.localPosition.y, m_Title.transform.localPosition.z);
			m_List.transform.localPosition = new Vector3(Mathf.Lerp(startX, endX, Factor), m_List.transform.localPosition.y, m_List.transform.localPosition.z);
			yield return null;
		}
		m_Title.transform.localPosition = new Vector3(endX, m_Title.transform.localPosition.y, m_Title.transform.localPosition.z);
		m_List.transform.localPosition = new Vector3(endX, m_List.transform.localPosition.y, m_List.transform.localPosition.z);
		if (which)
		{
			MainScreenControll.g_Lock = false;
		}
		else
		{
			m_MainScreenControll.LoadNextWnd(next);
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
