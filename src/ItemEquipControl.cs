/*
 * Lists the player's items in a paged grid so one can be equipped on, or removed from, a hero in
 * the slot type set by SetType. LoadItem builds one ItemSet per slot under m_Grid, with a cancel
 * button in the first cell. RefreshItemList runs each LateUpdate while the panel checks visibility
 * and enables only the blocks inside the clip area. Clicks post C2M_EquipItem, while presses,
 * sorting and auto-equip open child windows through m_MainScreenControll. The shared
 * MainScreenControll.g_Lock flag guards the user actions and is cleared by Open and OnTimeout, and
 * SetHero and SetType must run before Open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class ItemEquipControl : BaseWnd
{
	private static string		m_Path = "THSGUIEx/ItemWnd/ItemEquip";

	public GameObject			m_Title;
	public GameObject			m_List;

	public Transform			m_Grid;
	public UIPanel				m_Panel;
	
	public UILabel				m_OrderType;
	public UILabel				m_ItemNumber;

	DB_HERO_DATA				m_Hero;
	int							m_Type;

	/// <summary>
	/// Item blocks keyed by their index in the player's item list. Empty-slot and not-expanded
	/// blocks are not stored here.
	/// </summary>
	SortedList<int, ItemSet>	m_Items = new SortedList<int, ItemSet>();
	/// <summary>
	/// Every block created by LoadItem, in creation order, which RefreshItemList walks to cull
	/// off-screen blocks.
	/// </summary>
	List<ItemSet>				m_AllBlocks = new List<ItemSet>();
	/// <summary>
	/// Set by the auto-equip window. A positive id is equipped on the next Refresh, -1 requests
	/// removal, and 0 means nothing is pending.
	/// </summary>
	long						m_AutoEquipItemUID = 0;
	/// <summary>
	/// Makes the next RefreshItemList repaint every visible block, not only those that just came
	/// into view.
	/// </summary>
	bool						m_ForceRefresh = false;

	public static ItemEquipControl Create()
	{
		GameObject tmp = GameObject.Instantiate(Resources.Load(m_Path)) as GameObject;
		ItemEquipControl MainWnd = tmp.GetComponent<ItemEquipControl>();
		MainWnd.m_Instance = MainWnd.gameObject;
		return MainWnd;
	}
	
	public override BaseWnd Resume()
	{
		if( m_Instance == null )
		{
			m_Instance = GameObject.Instantiate(Resources.Load(m_Path)) as GameObject;
		}

		BaseWnd TestWnd = m_Instance.GetComponent<ItemEquipControl>();
		TestWnd.m_Instance = m_Instance;
		
		return TestWnd;
	}
	
	public override void Refresh()
	{
		// Example: id -1 posts item 0 with type m_Type + 2, the same form UnsetItem sends, while
		// id 5000 posts item 5000 with m_Type. This path does not check or set g_Lock.
		if( m_AutoEquipItemUID > 0 || m_AutoEquipItemUID == -1 )
		{
			var EquipPro = new C2M_EquipItem();

			EquipPro.hero = m_Hero.uniqID;
			EquipPro.item = (m_AutoEquipItemUID > 0 ? m_AutoEquipItemUID : 0);
			EquipPro.type = (m_AutoEquipItemUID > 0 ? m_Type : (m_Type + 2));
		
			NetworkTask.PostPacket(EquipPro, this);
		}
		// Cleared on every Refresh so a later Refresh does not repeat the request.
		m_AutoEquipItemUID = 0;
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
		// clipRange holds the panel's clip centre in x,y and its size in z,w. Subtracting the
		// grid's local offset moves the bounds into grid space, and the 55 and 67 padding lets
		// edge blocks appear before they scroll in. The startY/endY pair bounds x and startX/endX
		// bounds y. Example: clip (0, 0, 600, 800) with the grid at (0, -100) gives x in [-355,
		// 355] and y in [-367, 567].
		float startY = (m_Panel.clipRange.x - m_Panel.clipRange.z / 2f) - m_Grid.transform.localPosition.x - 55f;
		float endY = (m_Panel.clipRange.x + m_Panel.clipRange.z / 2f) - m_Grid.transform.localPosition.x + 55f;

		float startX = (m_Panel.clipRange.y - m_Panel.clipRange.w / 2f) - m_Grid.transform.localPosition.y - 67f;
		float endX = (m_Panel.clipRange.y + m_Panel.clipRange.w / 2f) - m_Grid.transform.localPosition.y + 67f;
		
		foreach( ItemSet item in m_AllBlocks )
		{
			bool bEnable = item.enabled;
			item.enabled = (item.Center.x >= startY && item.Center.x <= endY && item.Center.y >= startX && item.Center.y <= endX);

			// A block is refreshed and snapped to its Center only when it turns visible or on a
			// forced pass. Blocks leaving the area are just disabled.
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

		// Destroy is deferred to the end of the frame, so DetachChildren empties m_Grid at once.
		// Without it, the new blocks would share the grid with old children still counted.
		for(int i = 0;i < m_Grid.childCount;++i)
		{
			GameObject.Destroy(m_Grid.GetChild(i).gameObject);
		}
		m_Grid.DetachChildren();
		
		List<DB_ITEM_DATA> temp = GData.PlayerParams.GetItemList();
		// The grid has max(item count, item limit) slots. Slots below the count hold items, and
		// the rest up to the limit are empty blocks.
		int maxNum = (temp.Count > GData.PlayerParams.m_nItemLimit ? temp.Count : GData.PlayerParams.m_nItemLimit);
		m_ItemNumber.text = string.Format("{0}/{1}", temp.Count, GData.PlayerParams.m_nItemLimit);

		Object blockObj = Resources.Load("THSGUIex/ItemWnd/Item");
		Object nullObj = Resources.Load("THSGUIex/ItemWnd/NullItem");
		Object notExpandObj = Resources.Load("THSGUIex/ItemWnd/NotExpand");
		
		// The cancel button takes the first cell of page 0, and its button message targets this
		// object.
		GameObject tmpObj = GameObject.Instantiate(Resources.Load("THSGUIEx/ItemWnd/Cancel")) as GameObject;
		UIButtonMessage tmpButton = tmpObj.GetComponent<UIButtonMessage>(); // 卸载装备按钮
		tmpButton.target = gameObject;
		ItemSet cancelItem = tmpObj.GetComponent<ItemSet>();
		cancelItem.transform.parent = m_Grid;
		cancelItem.transform.localPosition = new Vector3(-260, 295, 0);
		cancelItem.Center = new Vector3(-260, 295, 0);

		// Each x is a cell in a 35-cell page of 5 columns by 7 rows, and y is the page, with pages
		// 980 apart (7 rows of 140). Cell 0 of page 0 holds the cancel button, so index = y*35 + x
		// - 1. Example: x=1, y=0 is index 0 at (-130, 295), and x=0, y=1 is index 34 at (-260,
		// -685).
		for(int x = 0;x < 35;++x)
		{
			ItemSet itemBlock = null;
			ItemSet nullBlock = null;
			ItemSet notExpand = null;

			for(int y = 0;; ++y)
			{
				if( x == 0 && y == 0)
				{
					continue;
				}
				int index = y * 35 + (x - 1);
				
				if( index >= maxNum )
				{
					break;
				}
				
				Vector3 vec3 = new Vector3(x % 5 * 130 - 260, y * -980 + x / 5 * -140 + 295, 0);
				
				if( index < temp.Count )
				{
					// The first and last slots are instantiated from the prefab. Every other slot
					// is cloned from the previous item block made for this same x on an earlier
					// page.
					if( index == 0 || index == (maxNum - 1) )
					{
						ItemSet tmpBlock = (GameObject.Instantiate(blockObj) as GameObject).GetComponent<ItemSet>();
						tmpBlock.transform.parent = m_Grid;
						tmpBlock.transform.localPosition = vec3;
						tmpBlock.Center = vec3;
						tmpBlock.m_FilterFunc = this.ItemFilter;
						tmpBlock.m_ClickFunc = this.Click;
						tmpBlock.m_PressFunc = this.Press;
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
							itemBlock.m_FilterFunc = this.ItemFilter;
							itemBlock.m_ClickFunc = this.Click;
							itemBlock.m_PressFunc = this.Press;
							itemBlock.SetData(temp[index]);
							m_Items.Add(index, itemBlock);
							m_AllBlocks.Add(itemBlock);
						}
						else
						{
							itemBlock = itemBlock.Clone();
							itemBlock.Center = vec3;
							itemBlock.m_FilterFunc = this.ItemFilter;
							itemBlock.m_ClickFunc = this.Click;
							itemBlock.m_PressFunc = this.Press;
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
		// The forced pass makes every block inside the clip area refresh and take its Center
		// position.
		m_ForceRefresh = true;
		RefreshItemList();
	}
	
	/// <summary>
	/// Returns true when the block has no data (its mark then shows Error), when the item's element
	/// differs from the hero's and is not 7, or when m_HeroItems already holds the item. Otherwise
	/// it returns false.
	/// </summary>
	bool ItemFilter(ItemSet nowItem)
	{
		if( nowItem.m_ItemData == null )
		{
			nowItem.m_MarkMsg.text = "Error";
			return true;
		}
		
		if( nowItem.m_ItemData.ItemData.Element != m_Hero.HeroData.Element && nowItem.m_ItemData.ItemData.Element != 7 ) // 装备不闪烁
		{
			return true;
		}
		
		if( GData.PlayerParams.m_HeroItems.ContainsKey(nowItem.m_ItemUID) == true )
		{ // 装备已经 被佩戴
			return true;
		}
		return false;
	}

	void Click(ItemSet nowItem)
	{
		Submit(nowItem.m_ItemUID);
	}
	
	/// <summary>
	/// Removal is sent as item 0 with type + 2; m_Type is restored after this.
	/// </summary>
	void UnsetItem()
	{
		m_Type += 2;
		Submit(0);
		m_Type -= 2;
	}

	/// <summary>
	/// Opens the detail window in mode 1 for the pressed item. This is blocked while a tutorial
	/// window exists.
	/// </summary>
	void Press(ItemSet nowItem)
	{
		if( MainScreenControll.g_Lock == true || TutorialWnd.g_Instance != null )
		{
			return;
		}

		MainScreenControll.g_Lock = true;
		var nextWnd = ItemDetailControl.Create(1);
		nextWnd.m_Item.SetData(nowItem.m_ItemData);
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

		// m_Items is looked up by key, which is the list index, so m_Items[i] is slot i. Blocks
		// are updated only when the counts match. Hidden blocks just take the new data and are
		// painted once they scroll into view.
		if( m_Items.Count == temp.Count )
		{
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

	public void SetHero(DB_HERO_DATA hero)
	{
		// A null hero leaves m_Hero unchanged.
		if( hero != null )
		{
			m_Hero = hero.Clone();
		}
	}
	
	public void SetType(int type)
	{
		// Type 0 is ignored, which keeps the previous m_Type.
		if( type != 0 )
		{
			m_Type = type;
		}
	}
	
	void AutoEquip()
	{
		if( MainScreenControll.g_Lock == true )
		{
			return;
		}
		
		MainScreenControll.g_Lock = true;
		var nextWnd = AutoEquipTipControl.Create();
		// The auto-equip window reports its choice through EquipItemUpdate, and the packet is sent
		// by the next Refresh.
		nextWnd.SetHero(m_Hero, m_Type);
		nextWnd.m_EquipUpdate = this.EquipItemUpdate;
		nextWnd.gameObject.SetActive(false);
		m_MainScreenControll.LoadNextWnd(nextWnd);
	}
	
	void EquipItemUpdate(long itemUID)
	{
		m_AutoEquipItemUID = itemUID;
	}

	void Submit(long itemUID)
	{
		if( MainScreenControll.g_Lock == true )
		{
			return;
		}
		// The lock stays set while the request is pending. OnTimeout clears it, and EquipResponse
		// leaves the window.
		MainScreenControll.g_Lock = true;

		var pro = new C2M_EquipItem();
		pro.hero = m_Hero.uniqID;
		pro.item = itemUID;
		pro.type = m_Type;
		NetworkTask.PostPacket(pro, this);
	}

	void OnTimeout()
	{
		MainScreenControll.g_Lock = false;
	}

	public void EquipResponse()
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
		// Unlike the tip windows, this one does not destroy itself. The object is handed to
		// m_DelWnd, and AddMarkEffect handles the change to Next.
		this.StopAllCoroutines();
		m_MainScreenControll.m_DelWnd = gameObject;
		m_MainScreenControll.AddMarkEffect(Next);
	}
}
