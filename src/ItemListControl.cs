/*
 * Shows the player's whole item list in a paged grid and opens a detail window when an item is
 * clicked. LoadItem builds blocks like the equip list but without a cancel cell. RefreshItemList
 * runs in LateUpdate while the panel checks visibility and enables only blocks inside the clip
 * area. Refresh rebuilds the grid only when the item count changed, and ItemUpdate repaints the
 * clicked block when the detail window calls back. The shared MainScreenControll.g_Lock flag
 * guards each user action and is cleared by Open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class ItemListControl : BaseWnd
{
	private static string		m_Path = "THSGUIEx/ItemWnd/ItemList";

	public GameObject			m_Title;
	public GameObject			m_List;

	public Transform			m_Grid;
	public UIPanel				m_Panel;
	
	public UILabel				m_ItemNumber;
	public UILabel				m_OrderType;

	/// <summary>
	/// Item blocks keyed by list index; empty-slot blocks are only in m_AllBlocks.
	/// </summary>
	SortedList<int, ItemSet>	m_Items = new SortedList<int, ItemSet>();
	List<ItemSet>				m_AllBlocks = new List<ItemSet>();
	/// <summary>
	/// The block last clicked, kept so ItemUpdate can repaint it.
	/// </summary>
	ItemSet						m_ClickItem = null;
	bool						m_ForceRefresh = false;

	public static ItemListControl Create()
	{
		GameObject tmp = GameObject.Instantiate(Resources.Load(m_Path)) as GameObject;
		ItemListControl MainWnd = tmp.GetComponent<ItemListControl>();
		MainWnd.m_Instance = MainWnd.gameObject;
		return MainWnd;
	}
	
	public override BaseWnd Resume()
	{
		if( m_Instance == null )
		{
			m_Instance = GameObject.Instantiate(Resources.Load(m_Path)) as GameObject;
		}

		BaseWnd TestWnd = m_Instance.GetComponent<ItemListControl>();
		TestWnd.m_Instance = m_Instance;
		
		return TestWnd;
	}
	
	public override void Refresh()
	{
		// Init shows the title and list again after Click hid them. A change in item count
		// triggers a full rebuild, while same-count changes are left to ItemListUpdate and
		// ItemUpdate.
		Init();
		List<DB_ITEM_DATA> temp = GData.PlayerParams.GetItemList();

		if( m_Items.Count != temp.Count )
		{
			LoadItem();
		}
	}
	
	void LateUpdate()
	{
		if( m_Panel.CheckVisibility )
		{
			RefreshItemList();
		}
	}
	
	void RefreshItemList()
	{
		// Bounds in grid space: clip x,y is the centre and z,w the size, padded by 55 and 67.
		// Example: clip (0, 0, 600, 800) with the grid at (0, 0) enables blocks with Center x in
		// [-355, 355] and y in [-467, 467].
		float startY = (m_Panel.clipRange.x - m_Panel.clipRange.z / 2f) - m_Grid.transform.localPosition.x - 55f;
		float endY = (m_Panel.clipRange.x + m_Panel.clipRange.z / 2f) - m_Grid.transform.localPosition.x + 55f;

		float startX = (m_Panel.clipRange.y - m_Panel.clipRange.w / 2f) - m_Grid.transform.localPosition.y - 67f;
		float endX = (m_Panel.clipRange.y + m_Panel.clipRange.w / 2f) - m_Grid.transform.localPosition.y + 67f;
		
		foreach( ItemSet item in m_AllBlocks )
		{
			bool bEnable = item.enabled;
			item.enabled = (item.Center.x >= startY && item.Center.x <= endY && item.Center.y >= startX && item.Center.y <= endX);

			// Only blocks that just came into view, or every visible one on a forced pass, are
			// refreshed and moved to Center.
			if( bEnable == false || m_ForceRefresh == true )
			{
				if( item.enabled == true )
				{
					item.Refresh();
					item.transform.localPosition = item.Center;
				}
			}
		}
		
		if( m_ForceRefresh == true )
		{
			m_ForceRefresh = false;
		}
		m_Panel.Refresh();
	}

	public override void Open()
	{
		Init();
		LoadItem();
		MainScreenControll.g_Lock = false;
	}

	protected override void Init()
	{
		m_Title.gameObject.SetActive(true);
		m_List.gameObject.SetActive(true);
		m_OrderType.text = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(GData.PlayerParams.GetItemOrderType()).pString;
	}
	
	void LoadItem()
	{
		m_Items.Clear();
		m_AllBlocks.Clear();

		for(int i = 0;i < m_Grid.childCount;++i)
		{
			GameObject.Destroy(m_Grid.GetChild(i).gameObject);
		}
		// Destroy is deferred to the end of the frame, so detaching empties m_Grid before the new
		// blocks are parented.
		m_Grid.DetachChildren();
		
		List<DB_ITEM_DATA> temp = GData.PlayerParams.GetItemList();
		int maxNum = (temp.Count > GData.PlayerParams.m_nItemLimit ? temp.Count : GData.PlayerParams.m_nItemLimit);
		m_ItemNumber.text = string.Format("{0}/{1}", temp.Count, GData.PlayerParams.m_nItemLimit);

		Object blockObj = Resources.Load("THSGUIex/ItemWnd/Item");
		Object nullObj = Resources.Load("THSGUIex/ItemWnd/NullItem");
		Object notExpandObj = Resources.Load("THSGUIex/ItemWnd/NotExpand");

		// Pages hold 35 cells, 5 per row with rows 140 apart, and pages are stacked 980 apart, so
		// index = y*35 + x. Example: index 36 is x=1, y=1 at (-130, -680).
		for(int x = 0;x < 35;++x)
		{
			ItemSet itemBlock = null;
			ItemSet nullBlock = null;
			ItemSet notExpand = null;

			for(int y = 0;; ++y)
			{
				int index = y * 35 + x;

				if( index >= maxNum )
				{
					break;
				}

				Vector3 vec3 = new Vector3(x % 5 * 130 - 260, y * -980 + x / 5 * -140 + 300, 0);

				if( index < temp.Count )
				{
					// The first and last slots come from the prefab. The rest are cloned from the
					// previous block of the same kind made for this x.
					if( index == 0 || index == (maxNum -1) )
					{
						ItemSet tmpBlock = (GameObject.Instantiate(blockObj) as GameObject).GetComponent<ItemSet>();
						tmpBlock.transform.parent = m_Grid;
						tmpBlock.transform.localPosition = vec3;
						tmpBlock.Center = vec3;
						tmpBlock.m_ClickFunc = this.Click;
						tmpBlock.SetData(temp[index]);
						m_Items.Add(index, tmpBlock);
						m_AllBlocks.Add(tmpBlock);
					}
					else
					{
						if( itemBlock == null )
						{
							itemBlock = (GameObject.Instantiate(blockObj) as GameObject).GetComponent<ItemSet>();
							itemBlock.transform.parent = m_Grid;
							itemBlock.transform.localPosition = vec3;
							itemBlock.Center = vec3;
							itemBlock.m_ClickFunc = this.Click;
							itemBlock.SetData(temp[index]);
							m_Items.Add(index, itemBlock);
							m_AllBlocks.Add(itemBlock);
						}
						else
						{
							itemBlock = itemBlock.Clone();
							itemBlock.Center = vec3;
							itemBlock.m_ClickFunc = this.Click;
							itemBlock.SetData(temp[index]);
							m_Items.Add(index, itemBlock);
							m_AllBlocks.Add(itemBlock);
						}
					}
				}
				else if(index < maxNum)
				{
					if( index == 0 || index == (maxNum - 1) )
					{
						ItemSet tmpBlock = (GameObject.Instantiate(nullObj) as GameObject).GetComponent<ItemSet>();
						tmpBlock.transform.parent = m_Grid;
						tmpBlock.transform.localPosition = vec3;
						tmpBlock.Center = vec3;
						m_AllBlocks.Add(tmpBlock);
					}
					else
					{
						if( nullBlock == null )
						{
							nullBlock = (GameObject.Instantiate(nullObj) as GameObject).GetComponent<ItemSet>();
							nullBlock.transform.parent = m_Grid;
							nullBlock.transform.localPosition = vec3;
							nullBlock.Center = vec3;
							m_AllBlocks.Add(nullBlock);
						}
						else
						{
							nullBlock = nullBlock.Clone();
							nullBlock.Center = vec3;
							m_AllBlocks.Add(nullBlock);
						}
					}
				}
				else
				{
					if( notExpand == null )
					{
						notExpand = (GameObject.Instantiate(notExpandObj) as GameObject).GetComponent<ItemSet>();
						notExpand.transform.parent = m_Grid;
						notExpand.transform.localPosition = vec3;
						m_AllBlocks.Add(notExpand);
					}
					else
					{
						notExpand = nullBlock.Clone();
						m_AllBlocks.Add(notExpand);
					}
					notExpand.Center = vec3;
				}
			}
		}
		m_ForceRefresh = true;
		RefreshItemList();
	}

	/// <summary>
	/// Hides this window's title and list while the detail window in mode 0 is shown, and Refresh's
	/// call to Init shows them again.
	/// </summary>
	void Click(ItemSet nowItem)
	{
		if( MainScreenControll.g_Lock == true )
		{
			return;
		}
		MainScreenControll.g_Lock = true;
		m_ClickItem = nowItem;
		var nextWnd = ItemDetailControl.Create(0);
		nextWnd.m_UpdateFunc = this.ItemUpdate;
		nextWnd.m_Item.SetData(nowItem.m_ItemData);
		m_Title.gameObject.SetActive(false);
		m_List.gameObject.SetActive(false);
		nextWnd.gameObject.SetActive(false);
		m_MainScreenControll.LoadNextWnd(nextWnd);
	}
	
	void Order()
	{
		if( MainScreenControll.g_Lock == true )
		{
			return;
		}
		
		MainScreenControll.g_Lock = true;
		var nextWnd = ItemOrderTipControl.Create();
		nextWnd.m_UpdateFunc = this.ItemListUpdate;
		nextWnd.gameObject.SetActive(false);
		m_MainScreenControll.LoadNextWnd(nextWnd);
	}
	
	void ItemListUpdate()
	{ // 把装备重新排序
		List<DB_ITEM_DATA> temp = GData.PlayerParams.GetItemList();
		
		if( m_Items.Count == temp.Count )
		{
			// m_Items[i] is looked up by key i, the list index. Visible blocks repaint now, and
			// hidden ones keep only the data until they come into view.
			for(int i = 0;i < temp.Count;++i)
			{
				if( m_Items[i].enabled )
				{
					m_Items[i].SetData(temp[i]);
				}
				else
				{
					m_Items[i].m_ItemData = temp[i];
				}
			}
		}

		m_ForceRefresh = true;
		RefreshItemList();
		m_OrderType.text = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(GData.PlayerParams.GetItemOrderType()).pString;
	}

	void ItemUpdate()
	{
		// Unity's bool conversion also treats a destroyed block as false, so the repaint is
		// skipped then.
		if( m_ClickItem )
		{
			m_ClickItem.Refresh();
			m_ClickItem = null;
		}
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
		// The window is not destroyed here. It is handed to m_DelWnd, and AddMarkEffect moves on
		// to Next.
		this.StopAllCoroutines();
		m_MainScreenControll.m_DelWnd = gameObject;
		m_MainScreenControll.AddMarkEffect(Next);
	}
}
