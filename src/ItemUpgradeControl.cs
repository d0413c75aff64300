/*
 * Builds a scrollable grid of the player's items and lets the player choose one to upgrade.
 * LoadItem lays out one block per item plus empty placeholders up to the item limit. Every
 * LateUpdate in which the panel reports CheckVisibility, RefreshItemList enables and redraws only
 * the blocks inside the clip area. Clicking an upgradable item opens ItemTransControl for that
 * item and the next ID in its group. Pressing an item opens its details. Order opens a sort dialog
 * whose callback, ItemListUpdate, rebinds the blocks in the new order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class ItemUpgradeControl : BaseWnd
{
    // 道具列表
    public GameObject m_Title;
    public GameObject m_List;
    public Transform m_Grid;
    public UIPanel m_Panel;
    public UILabel m_ItemNumber;
    public UILabel m_OrderType;
    /// <summary>
    /// When set, the next RefreshItemList redraws every visible block, not just newly visible ones,
    /// and then clears the flag.
    /// </summary>
    bool m_ForceRefresh;
    /// <summary>
    /// Only blocks that hold items, keyed by their index in the list returned by GetItemList.
    /// Placeholders are kept only in m_AllBlocks.
    /// </summary>
    SortedList<int, ItemSet> m_Items = new SortedList<int, ItemSet>();
    /// <summary>
    /// Every block in the grid, including empty placeholders, in creation order. RefreshItemList
    /// walks this list.
    /// </summary>
    List<ItemSet> m_AllBlocks = new List<ItemSet>();

    static string m_Path = "THSGUIEx/ItemWnd/ItemUpgrade";
    public static ItemUpgradeControl Create()
    {
        ItemUpgradeControl wnd = ((GameObject)Instantiate(Resources.Load(m_Path))).GetComponent<ItemUpgradeControl>();
        wnd.m_Instance = wnd.gameObject;
        return wnd;
    }

    public override BaseWnd Resume()
    {
        if (m_Instance == null)
            m_Instance = (GameObject)Instantiate(Resources.Load(m_Path));
        BaseWnd wnd = m_Instance.GetComponent<ItemUpgradeControl>();
        wnd.m_Instance = m_Instance;
        return wnd;
    }

    private void LateUpdate()
    {
        if (m_Panel.CheckVisibility)
            RefreshItemList();
    }

    private void RefreshItemList()
    {
        // Builds the clip rectangle in grid-local coordinates, widened by 55 in x and 67 in y.
        // Example: a clipRange of (0,0,480,600) with the grid at the origin gives x in -295..295
        // and y in -367..367.
        float minX = m_Panel.clipRange.x - m_Panel.clipRange.z / 2 - m_Grid.transform.localPosition.x - 55;
        float maxX = m_Panel.clipRange.x + m_Panel.clipRange.z / 2 - m_Grid.transform.localPosition.x + 55;
        float minY = m_Panel.clipRange.y - m_Panel.clipRange.w / 2 - m_Grid.transform.localPosition.y - 67;
        float maxY = m_Panel.clipRange.y + m_Panel.clipRange.w / 2 - m_Grid.transform.localPosition.y + 67;
        foreach (ItemSet set in m_AllBlocks)
        {
            bool isOldEnable = set.enabled;
            // Blocks outside the rectangle are disabled, and blocks inside are enabled.
            set.enabled = (set.Center.x >= minX && set.Center.x <= maxX && set.Center.y >= minY && set.Center.y <= maxY);
            // A block is refreshed and repositioned only when it has just become enabled, or on a
            // forced pass.
            if (isOldEnable == false || m_ForceRefresh)
            {
                if (set.enabled)
                {
                    set.Refresh();
                    set.transform.localPosition = set.Center;
                }
            }
        }
        if (m_ForceRefresh)
            m_ForceRefresh = false;
        m_Panel.Refresh();
    }

    /// <summary>
    /// Init and LoadItem run before the lock is cleared.
    /// </summary>
    public override void Open()
    {
        Init();
        LoadItem();
        // 解除MainScreenControll的锁定
        MainScreenControll.g_Lock = false;
    }

    protected override void Init()
    {
        m_Title.gameObject.SetActive(true);
        m_List.gameObject.SetActive(true);
        // The label shows the string table entry selected by the player's current order type.
        m_OrderType.text = _STRINGDATA_.GetData(GData.PlayerParams.GetItemOrderType()).pString;
    }

    private void LoadItem()
    {
        m_Items.Clear();
        m_AllBlocks.Clear();

        List<DB_ITEM_DATA> datalist = GData.PlayerParams.GetItemList();
        // nLimit is the larger of the item count and m_nItemLimit, so every item gets a slot even
        // past the limit. The counter label still shows the limit itself.
        int nLimit = datalist.Count > GData.PlayerParams.m_nItemLimit ? datalist.Count : GData.PlayerParams.m_nItemLimit;
        m_ItemNumber.text = string.Format("{0}/{1}", datalist.Count, GData.PlayerParams.m_nItemLimit);

        Object item = Resources.Load("THSGUIex/ItemWnd/Item");
        Object nulld = Resources.Load("THSGUIex/ItemWnd/NullItem");
        Object nexpand = Resources.Load("THSGUIex/ItemWnd/NotExpand");
        {
            // Builds the grid column by column. b picks one of 7 positions inside a group, and spc
            // counts groups of 7.
            for (int b = 0; b < 7; b++)
            {
                ItemSet clone = null;
                ItemSet cloneNull = null;
                ItemSet cloneNExpand = null;
                for (int spc = 0; ; spc++)
                {
                    // Example: index 12 gives spc 1 and b 5, so x = 1*120-180 = -60 and y =
                    // -175-120+270 = -25. Positions b 0..3 fill a row of four, and b 4..6 fill a
                    // row of three 120 lower.
                    int index = spc * 7 + b;
                    if (index >= nLimit)
                        break;
                    Vector3 vec = new Vector3(b % 4 * 120 - 180, spc * -175 + b / 4 * -120 + 270, 0);
                    if (index < datalist.Count)
                    {
                        // The first and last slots are instantiated from the prefab. Within a
                        // column, later blocks are cloned from the previous block in that same
                        // column.
                        if (index == 0 || index == nLimit - 1)
                        {
                            ItemSet set = ((GameObject)Instantiate(item)).GetComponent<ItemSet>();
                            set.transform.parent = m_Grid;
                            set.transform.localPosition = vec;
                            set.m_ClickFunc = new ItemSet.Click(Click);
                            set.m_PressFunc = new ItemSet.Press(Press);
                            set.m_FilterFunc = new ItemSet.Filter(ItemFilter);
                            set.Center = vec;
                            m_Items.Add(index, set);
                            set.SetData(datalist[index]);
                            if (spc == 0)
                            {
                                // In the first group of 7, an item gets a TutorialMsg named
                                // "ItemSet" when the data for ItemID+1 exists, has the next id,
                                // and shares the item's Group.
                                if (_ITEMDATA_.GetData(set.m_ItemData.ItemID + 1) != null && set.m_ItemData.ItemData.id + 1 == _ITEMDATA_.GetData(set.m_ItemData.ItemID + 1).id && set.m_ItemData.ItemData.Group == _ITEMDATA_.GetData(set.m_ItemData.ItemID + 1).Group)
                                {
                                    TutorialMsg msg = set.gameObject.AddComponent<TutorialMsg>();
                                    msg.m_pName = "ItemSet";
                                }
                            }
                            m_AllBlocks.Add(set);
                        }
                        else
                        {
                            if (clone == null)
                            {
                                clone = ((GameObject)Instantiate(item)).GetComponent<ItemSet>();
                                clone.transform.parent = m_Grid;
                                clone.transform.localPosition = vec;
                                clone.m_ClickFunc = new ItemSet.Click(Click);
                                clone.m_PressFunc = new ItemSet.Press(Press);
                                clone.m_FilterFunc = new ItemSet.Filter(ItemFilter);
                                clone.Center = vec;
                                m_Items.Add(index, clone);
                                clone.SetData(datalist[index]);
                                if (spc == 0)
                                {
                                    if (_ITEMDATA_.GetData(clone.m_ItemData.ItemID + 1) != null && clone.m_ItemData.ItemData.id + 1 == _ITEMDATA_.GetData(clone.m_ItemData.ItemID + 1).id && clone.m_ItemData.ItemData.Group == _ITEMDATA_.GetData(clone.m_ItemData.ItemID + 1).Group)
                                    {
                                        TutorialMsg msg = clone.gameObject.AddComponent<TutorialMsg>();
                                        msg.m_pName = "ItemSet";
                                    }
                                }
                                m_AllBlocks.Add(clone);
                            }
                            else
                            {
                                // Each clone gets its callbacks assigned again, along with its own
                                // Center and data.
                                clone = clone.Clone();
                                clone.Center = vec;
                                clone.m_ClickFunc = new ItemSet.Click(Click);
                                clone.m_PressFunc = new ItemSet.Press(Press);
                                clone.m_FilterFunc = new ItemSet.Filter(ItemFilter);
                                m_Items.Add(index, clone);
                                clone.SetData(datalist[index]);
                                m_AllBlocks.Add(clone);
                            }
                        }
                    }
                    else if (index < nLimit)
                    {
                        // Indices between the item count and nLimit become empty NullItem blocks,
                        // which have no data or callbacks.
                        if (index == 0 || index == nLimit - 1)
                        {
                            ItemSet set = ((GameObject)Instantiate(nulld)).GetComponent<ItemSet>();
                            set.transform.parent = m_Grid;
                            set.transform.localPosition = vec;
                            set.Center = vec;
                            m_AllBlocks.Add(set);
                        }
                        else
                        {
                            if (cloneNull == null)
                            {
                                cloneNull = ((GameObject)Instantiate(nulld)).GetComponent<ItemSet>();
                                cloneNull.transform.parent = m_Grid;
                                cloneNull.transform.localPosition = vec;
                                cloneNull.Center = vec;
                                m_AllBlocks.Add(cloneNull);
                            }
                            else
                            {
                                cloneNull = cloneNull.Clone();
                                cloneNull.Center = vec;
                                m_AllBlocks.Add(cloneNull);
                            }
                        }
                    }
                    else
                    {
                        if (cloneNExpand == null)
                        {
                            cloneNExpand = ((GameObject)Instantiate(nexpand)).GetComponent<ItemSet>();
                            cloneNExpand.transform.parent = m_Grid;
                            cloneNExpand.transform.localPosition = vec;
                            m_AllBlocks.Add(cloneNExpand);
                        }
                        else
                        {
                            cloneNExpand = cloneNull.Clone();
                            m_AllBlocks.Add(cloneNExpand);
                        }
                        cloneNExpand.Center = vec;
                    }
                }
            }
            // The forced pass makes every block inside the clip area refresh and take its position
            // right after the build.
            m_ForceRefresh = true;
            RefreshItemList();
        }
    }

    private void Click(ItemSet nowItem)
    {
        _ITEMDATA_ nowItemData = nowItem.m_ItemData.ItemData;
        _ITEMDATA_ nextItemData = _ITEMDATA_.GetData(nowItem.m_ItemData.ItemID + 1);
        DB_ITEM_DATA nextItem = null;
        // An item can be upgraded only if ItemID+1 exists in the same Group and the current item
        // needs foods. Otherwise the click does nothing and the lock is untouched.
        if (nextItemData != null && nextItemData.Group == nowItemData.Group && nowItemData.Foods.Length > 0)
        {
            nextItem = DB_ITEM_DATA.CreateItem(nextItemData.id, GData.PlayerParams.m_pInviteId);
        }
        else
        {
            return;
        }

        if (MainScreenControll.g_Lock)
            return;

        MainScreenControll.g_Lock = true;
        ItemTransControl wnd = ItemTransControl.Create();
        // Both items are set before the window opens, because ItemTransControl's Init reads them.
        wnd.m_Item.SetData(nowItem.m_ItemData);
        wnd.m_Next.SetData(nextItem);
        wnd.gameObject.SetActive(false);
        // Leave loads the transform window and destroys this list, so it is not kept underneath.
        Leave(wnd);
    }

    /// <summary>
    /// Opens the detail window on top of the list without leaving it.
    /// </summary>
    private void Press(ItemSet nowItem)
    {
        if (MainScreenControll.g_Lock)
            return;

        MainScreenControll.g_Lock = true;
        ItemDetailControl wnd = ItemDetailControl.Create(1);
        wnd.m_Item.SetData(nowItem.m_ItemData);
        wnd.gameObject.SetActive(false);
        m_MainScreenControll.LoadNextWnd(wnd);
    }

    /// <summary>
    /// Returns false only for a block that holds an upgradable item. Empty blocks and items with no
    /// next step return true.
    /// </summary>
    private bool ItemFilter(ItemSet nowItem)
    {
        if (nowItem.m_ItemData == null)
            return true;
        if (CheckNext(nowItem))
            return true;
        return false;
    }

    /// <summary>
    /// Returns false when the same condition that Click uses holds: ItemID+1 exists in the same
    /// Group and the item has foods.
    /// </summary>
    bool CheckNext(ItemSet item)
    {
        _ITEMDATA_ nowItemData = item.m_ItemData.ItemData;
        _ITEMDATA_ nextItemData = _ITEMDATA_.GetData(item.m_ItemData.ItemID + 1);

        if (nextItemData != null && nextItemData.Group == nowItemData.Group && nowItemData.Foods.Length > 0)
            return false;
        else
            return true;
    }

    /// <summary>
    /// The sort dialog gets ItemListUpdate as its callback, so the grid can rebind after the order
    /// changes.
    /// </summary>
    private void Order()
    {
        if (MainScreenControll.g_Lock)
            return;
        MainScreenControll.g_Lock = true;
        ItemOrderTipControl wnd = ItemOrderTipControl.Create();
        wnd.m_UpdateFunc = new ItemOrderTipControl.UpdateList(ItemListUpdate);
        wnd.gameObject.SetActive(false);
        m_MainScreenControll.LoadNextWnd(wnd);
    }

    private void ItemListUpdate()
    {
        List<DB_ITEM_DATA> datalist = GData.PlayerParams.GetItemList();
        // Blocks are rebound only when the item count is unchanged. m_Items[i] looks up by key i,
        // and those keys are 0..Count-1.
        if (m_Items.Count == datalist.Count)
        {
            for (int i = 0; i < datalist.Count; i++)
            {
                // Disabled blocks only store the new data. RefreshItemList draws them through
                // Refresh when they become visible.
                if (m_Items[i].enabled)
                    m_Items[i].SetData(datalist[i]);
                else
                    m_Items[i].m_ItemData = datalist[i];
            }
        }
        m_ForceRefresh = true;
        RefreshItemList();

        m_OrderType.text = _STRINGDATA_.GetData(GData.PlayerParams.GetItemOrderType()).pString;
    }

    /// <summary>
    /// Does nothing while the lock is held. Otherwise it takes the lock and leaves with no next
    /// window.
    /// </summary>
    public override void Back()
    {
        if (MainScreenControll.g_Lock)
            return;
        MainScreenControll.g_Lock = true;
        Leave(null);
    }

    public override void Leave(BaseWnd Next)
    {
        // For ItemTransControl the list is destroyed at once. Any other target stops this window's
        // coroutines and hands its object to the main screen as m_DelWnd, along with the
        // AddMarkEffect call.
        if (Next is ItemTransControl)
        {
            m_MainScreenControll.LoadNextWnd(Next);
            GameObject.Destroy(this.gameObject);
        }
        else
        {
            StopAllCoroutines();
            m_MainScreenControll.m_DelWnd = this.gameObject;
            m_MainScreenControll.AddMarkEffect(Next);
        }
    }
}
