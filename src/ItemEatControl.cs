/*
 * Runs the window where the player picks up to ten items to feed into one fixed eater item,
 * previews the result of eating them, and plays a multi-stage combine animation once the player's
 * item count changes. Open builds a scrolling grid of ItemSet blocks from the player's item list.
 * LateUpdate re-checks which blocks fall inside the panel's clip area each frame. Click and
 * ItemFilter keep m_EatLists and each block's pick number in step, and SetPrice, SetEXP and
 * SetAttr redraw the preview from that list. CombineClick saves a snapshot of the eater into
 * m_OldItem and hands the picks to a tip window; when Refresh later sees the count change,
 * ShowCombineEffect runs ItemEatFood and Step1 together, and m_Step plus m_Next.functionName pass
 * control from Step1 through Step4, either on timers or on the Next button.
 * MainScreenControll.g_Lock is held while popups, transitions and effects run, and this window
 * clears it only at the end of the enter slide and of Step4.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

/// <summary>
/// This control is for user choosing which doll they want to eat.
/// </summary>
public class ItemEatControl : BaseWnd {
    /// <summary>
    /// Radius, in the window's local units, of the circle on which ItemEatFood lays out the eaten
    /// items before drawing them into the center.
    /// </summary>
    private const float RADIUS = 200.0f;
    /// <summary>
    /// Cap on picks: Click refuses a new pick at this count, and ItemFilter marks every unpicked
    /// block once it is reached. Init and ItemEatFood index exactly this many m_EffectItems slots,
    /// so that list must hold at least this many entries or the indexer throws.
    /// </summary>
    private const int MAX_EAT_LIMIT = 10;

    /// <summary>
    /// Title part.
    /// </summary>
    public GameObject m_Title;

    /// <summary>
    /// Detail part.
    /// </summary>
    public GameObject m_Detail;

    /// <summary>
    /// List part.
    /// </summary>
    public GameObject m_List;

    /// <summary>
    /// Grid.
    /// </summary>
    public Transform m_Grid;

    /// <summary>
    /// ItemBlockPanel.
    /// </summary>
    public UIPanel m_Panel;

    /// <summary>
    /// The item who will eat doll. (Fixed)
    /// </summary>
    public ItemSet m_ItemEater;
    #region Info

    /// <summary>
    /// Order Label.
    /// </summary>
    public UILabel m_OrderType;

    /// <summary>
    /// Change if m_EatLists.Count > 0.
    /// </summary>
    public UILabel m_SelectNumberLabel;
    #endregion

    #region Price
    /// <summary>
    /// Price label.
    /// </summary>
    public UILabel m_PriceLabel;
    #endregion

    #region EXP
    /// <summary>
    /// Change if m_EatLists.Count > 0.
    /// </summary>
    public UILabel m_EXPLabel;

    /// <summary>
    /// Set whenever block contents change (rebuild, pick, reorder) so that the next RefreshItemList
    /// refreshes every visible block, not only those that have just scrolled into view;
    /// RefreshItemList clears it again.
    /// </summary>
    private bool m_ForceRefresh = false;
    #endregion

    #region Attr
    /// <summary>
    /// Level Label.
    /// </summary>
    public UILabel m_Lv;

    /// <summary>
    /// Atk Label.
    /// </summary>
    public UILabel m_Atk;

    /// <summary>
    /// Resume Label.
    /// </summary>
    public UILabel m_Resume;

    /// <summary>
    /// Hp Label.
    /// </summary>
    public UILabel m_Hp;

    /// <summary>
    /// Def Label.
    /// </summary>
    public UILabel m_Def;

    /// <summary>
    /// Element Label.
    /// </summary>
    public UISprite m_Element;

    /// <summary>
    /// Now Exp bar.
    /// </summary>
    public UISprite m_NowEXP;

    /// <summary>
    /// Next Exp bar.
    /// </summary>
    public UISprite m_NextEXP;

    /// <summary>
    /// Full-width scale of the EXP bar, captured in Init before any scaling. Both bars scale their
    /// x between 0 and this value, so Init must run before SetEXP or ExpRun.
    /// </summary>
    private Vector3 m_NowExpStartScale;
    #endregion

    #region Button

    /// <summary>
    /// Enable if m_EatLists.Count > 0.
    /// </summary>
    public UISprite m_EatButtonSprite;

    /// <summary>
    /// Enable if m_EatLists.Count > 0.
    /// </summary>
    public UILabel m_EatButtonLabel;

    /// <summary>
    /// Enable if m_EatLists.Count > 0.
    /// </summary>
    public BoxCollider m_EatButtonBoxCollider;
    #endregion

    // 1~4, 1 : loading, 2 : remove, 3 : finish , 4 : unloading
    private int m_Step = 0;

    #region Step1
    /// <summary>
    /// Bk panel.
    /// </summary>
    public UIPanel m_BGPanel;

    /// <summary>
    /// Left cover.
    /// </summary>
    public UISprite m_LeftCover;

    /// <summary>
    /// Open position of the left cover, taken in Init. GearClose moves the cover 210 units right of
    /// here and GearOpen brings it back, so every gear animation is relative to this base.
    /// </summary>
    private Vector3 m_LeftCoverPos;

    /// <summary>
    /// Right cover.
    /// </summary>
    public UISprite m_RightCover;

    /// <summary>
    /// Open position of the right cover; the closed position mirrors the left one at 210 units to
    /// the left.
    /// </summary>
    private Vector3 m_RightCoverPos;

    /// <summary>
    /// Snapshot of the eater taken by CombineClick before the combine. Step2 and ExpRun compare it
    /// with the reloaded eater to measure the EXP actually gained. While it is null the success
    /// type falls to 0 and the EXP replay is skipped.
    /// </summary>
    private DB_ITEM_DATA m_OldItem = null;

    /// <summary>
    /// Mark is to let player can't do any thing while combining.
    /// </summary>
    public GameObject m_Mark;
    #endregion

    /// <summary>
    /// After eat doll, then it will set next button.
    /// </summary>
    public UIButtonMessage m_Next;
    /// <summary>
    /// Enable if success real combine.
    /// </summary>
    public UISprite m_Success;
    /// <summary>
    /// Eater shown in the combine effect.
    /// </summary>
    public ItemSet m_EffectEater;
    /// <summary>
    /// Other effect eat items.
    /// </summary>
    public List<ItemSet> m_EffectItems = new List<ItemSet>();
    /// <summary>
    /// Item-bearing blocks keyed by their index in GetItemList, so they sort in list order even
    /// though LoadItem creates them slot-first. Refresh and ItemListUpdate compare its count with
    /// the current item list to detect a change.
    /// </summary>
    private SortedList<int, ItemSet> m_Items = new SortedList<int, ItemSet>();
    /// <summary>
    /// Every block in the grid, empty slots included; RefreshItemList walks this list to switch
    /// blocks on and off.
    /// </summary>
    private List<ItemSet> m_AllBlocks = new List<ItemSet>();
    /// <summary>
    /// Picked items in pick order: an item's position in this list plus one is the number shown on
    /// its block.
    /// </summary>
    private List<DB_ITEM_DATA> m_EatLists = new List<DB_ITEM_DATA>();
    /// <summary>
    /// Decide the effect speed (Default = 1.0f).
    /// </summary>
    public float m_EatSpeed = 1.0f;

    /// <summary>
    /// Success type used by the combine effect.
    /// </summary>
    public int m_SType = 0;

    /// <summary>
    /// Resources path of the window prefab, shared by Create and Resume.
    /// </summary>
    private static string m_Path = "THSGUIEx/ItemWnd/ItemEat";

    /// <summary>
    /// Builds a fresh window from the prefab and records its GameObject in m_Instance so Resume can
    /// find it later.
    /// </summary>
    public static ItemEatControl Create() {
        ItemEatControl control = (Instantiate(Resources.Load(m_Path)) as GameObject).GetComponent<ItemEatControl>();
        control.m_Instance = control.gameObject;
        return control;
    }

    /// <summary>
    /// Reuses the stored window object, or rebuilds it from the prefab when m_Instance is null,
    /// which Unity also reports for a destroyed object. It then returns the component with
    /// m_Instance set on it.
    /// </summary>
    public override BaseWnd Resume() {
        if (m_Instance == null) {
            m_Instance = Instantiate(Resources.Load(m_Path)) as GameObject;
        }
        BaseWnd control = m_Instance.GetComponent<ItemEatControl>();
        control.m_Instance = m_Instance;
        return control;
    }

    /// <summary>
    /// Refresh the eater and show the combine effect if the item list changed.
    /// </summary>
    public override void Refresh() {
        // A change in item count is taken as the sign that the combine went through, because eaten
        // items have left the list. The eater's data is reloaded by UID and the effect starts. A
        // reorder with no count change does not trigger it.
        List<DB_ITEM_DATA> tempItem = GData.PlayerParams.GetItemList();
        if (m_Items.Count != tempItem.Count) {
            if (GData.PlayerParams.m_Items.TryGetValue(m_ItemEater.m_ItemUID, out m_ItemEater.m_ItemData)) {
                m_ItemEater.Refresh();
            }
            ShowCombineEffect();
        }
    }

    /// <summary>
    /// If visible the spritecollider and set position for that preventing hidden by other panel while grid change pos.
    /// </summary>
    private void LateUpdate() {
        // Block visibility is recomputed every frame the panel passes its visibility check, so
        // blocks that scroll into view are filled in lazily.
        if (m_Panel.CheckVisibility) {
            RefreshItemList();
        }
    }

    private void RefreshItemList() {
        // The bounds are the panel's clip rectangle (center x,y, size z,w) moved into grid-local
        // coordinates by subtracting the grid's offset, then widened by 55 horizontally and 67
        // vertically so blocks partly inside the edge still count. For a clip centered at 0 with
        // width 600 and the grid at x=0, left is -300 - 55 = -355.
        float left = m_Panel.clipRange.x - m_Panel.clipRange.z / 2.0f - m_Grid.transform.localPosition.x - 55.0f;
        float right = m_Panel.clipRange.x + m_Panel.clipRange.z / 2.0f - m_Grid.transform.localPosition.x + 55.0f;
        float bottom = m_Panel.clipRange.y - m_Panel.clipRange.w / 2.0f - m_Grid.transform.localPosition.y - 67.0f;
        float top = m_Panel.clipRange.y + m_Panel.clipRange.w / 2.0f - m_Grid.transform.localPosition.y + 67.0f;
        // Left, Right, Bottom, Top
        foreach (ItemSet it in m_AllBlocks) {
            // A block is refreshed and snapped to its Center only when it turns visible on this
            // pass or a forced refresh is pending. Blocks that stay visible are left alone, which
            // keeps the per-frame cost low.
            bool prevState = it.enabled;
            // Narrow down the check range.
            it.enabled = (it.Center.x >= left && it.Center.x <= right && it.Center.y >= bottom && it.Center.y <= top);
            if (!prevState || m_ForceRefresh) {
                if (it.enabled) {
                    it.Refresh();
                    it.gameObject.transform.localPosition = it.Center;
                }
            }
        }
        if (m_ForceRefresh) {
            m_ForceRefresh = false;
        }
        m_Panel.Refresh();
    }

    public override void Open() {
        // Order matters here. Init captures the cover and bar bases used by SetEXP and GearClose.
        // SetData fills the labels, which SetEXP's call to SetAttr then overwrites with the
        // preview. The picks are cleared before price, EXP and button are drawn. The covers are
        // snapped shut so Effect can slide the parts in and open them, releasing g_Lock at its
        // end.
        Init();
        SetData();
        LoadItem();

        m_EatLists.Clear();
        SetPrice();
        SetEXP();
        SetEatButton();
        m_OrderType.text = TELRELIN.GameData._GAMEDATA_<uint, _STRINGDATA_>.GetData(GData.PlayerParams.GetItemOrderType()).pString;
        GearClose(0.0f, false);

        StartCoroutine(Effect(true, null));
    }

    protected override void Init() {
        m_LeftCoverPos = m_LeftCover.transform.localPosition;
        m_RightCoverPos = m_RightCover.transform.localPosition;
        m_Mark.SetActive(false);
        m_Success.gameObject.SetActive(false);
        m_EffectEater.gameObject.SetActive(false);
        // Hides the effect slots. Single entries may be null, but the list itself needs at least
        // MAX_EAT_LIMIT entries.
        for (int i = 0; i < MAX_EAT_LIMIT; ++i) {
            if (m_EffectItems[i] != null) {
                m_EffectItems[i].gameObject.SetActive(false);
            }
        }
        SetSelectNumber();
        m_NowExpStartScale = m_NowEXP.transform.localScale;
    }

    /// <summary>
    /// Set the eater data value (Element, Lv, Atk, Hp, Def, Resume).
    /// </summary>
    public void SetData() {
        // Fills the labels from the eater's stored level and attributes. It stops early, leaving
        // the labels as they were, if the item's static data or its attribute block is missing.
        // Step3 calls it again to show the values after the combine.
        _ITEMDATA_ itemData = TELRELIN.GameData._GAMEDATA_<uint, _ITEMDATA_>.GetData(m_ItemEater.m_ItemData.ItemID);
        if (itemData == null) {
            return;
        }

        _ATTRIBDATA_ attr = m_ItemEater.m_ItemData.Attr;
        if (attr == null) {
            return;
        }

        // Each label reference is optional; Unity's bool conversion of objects skips a missing
        // one.
        if (m_Element) {
            m_Element.spriteName = _ITEMDATA_.GetElement(m_ItemEater.m_ItemData.ItemData.Element);
            m_Element.MakePixelPerfect();
        }

        if (m_Lv) {
            m_Lv.text = string.Format("{0}/{1}", m_ItemEater.m_ItemData.Level, m_ItemEater.m_ItemData.GetLevelLimit());
        }

        if (m_Hp) {
            m_Hp.text = string.Format("{0}", attr.nMaxHP);
        }

        if (m_Atk) {
            m_Atk.text = string.Format("{0}", attr.nATK);
        }

        if (m_Def) {
            m_Def.text = string.Format("{0}", attr.nDEF);
        }

        if (m_Resume) {
            m_Resume.text = string.Format("{0}", attr.nResume);
        }
    }

    /// <summary>
    /// Create the empty item set for the dragpanel.
    /// </summary>
    private void LoadItem() {
        // Both caches are rebuilt from scratch, so no block from the previous layout stays
        // referenced.
        m_Items.Clear();
        m_AllBlocks.Clear();
        for (int i = 0; i < m_Grid.childCount; ++i) {
            Destroy(m_Grid.GetChild(i).gameObject);
        }
        // Destroy only takes effect at the end of the frame, so DetachChildren is what empties
        // m_Grid at once before new blocks are parented to it.
        m_Grid.DetachChildren();

        List<DB_ITEM_DATA> items = GData.PlayerParams.GetItemList();
        // Slot count is the larger of the item count and the player's item limit. Every owned item
        // gets a block even past the limit, and unused capacity shows as empty slots.
        int limit = items.Count > GData.PlayerParams.m_nItemLimit ? items.Count : GData.PlayerParams.m_nItemLimit;
        UnityEngine.Object preset = Resources.Load("THSGUIex/ItemWnd/Item");
        UnityEngine.Object nullObj = Resources.Load("THSGUIex/ItemWnd/NullItem");
        UnityEngine.Object notExpObj = Resources.Load("THSGUIex/ItemWnd/NotExpand");
        // Slots are laid out in pages of 35 (5 columns by 7 rows). The outer loop picks the slot
        // within a page and the inner loop picks the page, so index = page*35 + slot. Each page's
        // block for a slot is cloned from the same slot's block on the page before.
        for (int j = 0; j < 35; ++j) {
            //Create the scroll range.
            ItemSet itemBlock = null;
            ItemSet nullBlock = null;
            ItemSet notExpandBlock = null;
            for (int i = 0; ; ++i) {
                int index = i * 35 + j;
                if (index >= limit) {
                    break;
                }

                // Columns are 130 apart starting at x=-260, rows are 140 apart starting at y=-125,
                // and each page sits 980 lower. For index 37: page 1, slot 2, giving (0, -1105).
                Vector3 pos = new Vector3((j % 5) * 130 - 260, (i * -980) + (j / 5) * -140 - 125);
                if (index < items.Count) {
                    // In both the item and the empty branch, the first and last slots are
                    // instantiated fresh from the prefab. Other slots reuse the previous block of
                    // the same slot through Clone and then get their own Center, callbacks and
                    // data.
                    if (index == 0 || index == limit - 1) {
                        ItemSet itemSet = (Instantiate(preset) as GameObject).GetComponent<ItemSet>();
                        itemSet.transform.parent = m_Grid;
                        itemSet.transform.localPosition = pos;
                        itemSet.Center = pos;
                        itemSet.m_ClickFunc = this.Click;
                        itemSet.m_PressFunc = Press;
                        itemSet.m_FilterFunc = ItemFilter;
                        itemSet.SetData(items[index]);
                        m_Items.Add(index, itemSet);
                        m_AllBlocks.Add(itemSet);
                    } else if (itemBlock == null) {
                        itemBlock = (Instantiate(preset) as GameObject).GetComponent<ItemSet>();
                        itemBlock.transform.parent = m_Grid;
                        itemBlock.transform.localPosition = pos;
                        itemBlock.Center = pos;
                        itemBlock.m_ClickFunc = this.Click;
                        itemBlock.m_PressFunc = Press;
                        itemBlock.m_FilterFunc = ItemFilter;
                        itemBlock.SetData(items[index]);
                        m_Items.Add(index, itemBlock);
                        m_AllBlocks.Add(itemBlock);
                    } else {
                        // Clone replaces itemBlock, so the next page for this slot clones from
                        // this new block. Its position comes only from Center, which
                        // RefreshItemList applies once the block is visible.
                        itemBlock = itemBlock.Clone();
                        itemBlock.Center = pos;
                        itemBlock.m_ClickFunc = this.Click;
                        itemBlock.m_PressFunc = Press;
                        itemBlock.m_FilterFunc = ItemFilter;
                        itemBlock.SetData(items[index]);
                        m_Items.Add(index, itemBlock);
                        m_AllBlocks.Add(itemBlock);
                    }
                } else if (index < limit) {
                    if (index == 0 || index == limit - 1) {
                        ItemSet itemSet = (Instantiate(nullObj) as GameObject).GetComponent<ItemSet>();
                        itemSet.transform.parent = m_Grid;
                        itemSet.transform.localPosition = pos;
                        itemSet.Center = pos;
                        m_AllBlocks.Add(itemSet);
                    } else if (nullBlock == null) {
                        nullBlock = (Instantiate(nullObj) as GameObject).GetComponent<ItemSet>();
                        nullBlock.transform.parent = m_Grid;
                        nullBlock.transform.localPosition = pos;
                        nullBlock.Center = pos;
                        m_AllBlocks.Add(nullBlock);
                    } else {
                        nullBlock = nullBlock.Clone();
                        nullBlock.Center = pos;
                        m_AllBlocks.Add(nullBlock);
                    }
                } else {
                    if (notExpandBlock == null) {
                        notExpandBlock = (Instantiate(notExpObj) as GameObject).GetComponent<ItemSet>();
                        notExpandBlock.transform.parent = m_Grid;
                        notExpandBlock.transform.localPosition = pos;
                        m_AllBlocks.Add(notExpandBlock);
                    } else {
                        notExpandBlock = nullBlock.Clone();
                        m_AllBlocks.Add(notExpandBlock);
                    }
                    notExpandBlock.Center = pos;
                }
            }
        }
        // Forces every visible block to load its data right after the rebuild.
        m_ForceRefresh = true;
        RefreshItemList();
    }

    /// <summary>
    /// Set the PriceLabel value.
    /// </summary>
    private void SetPrice() {
        // The eater works out the price for the current pick count, so the price is recomputed on
        // every pick, every removal and after Step4 clears the list.
        long Price = m_ItemEater.m_ItemData.GetNeedMoney(m_EatLists.Count);
        m_PriceLabel.text = Price.ToString();
    }

    /// <summary>
    /// Set the EXPLabel value.
    /// </summary>
    private void SetEXP() {
        long EXP = 0;
        // Sums what each pick gives to an eater of this element. With no picks EXP is 0, and the
        // preview bar matches the current bar.
        foreach (DB_ITEM_DATA data in m_EatLists) {
            EXP += data.GetCombineExp(m_ItemEater.m_ItemData.ItemData.Element);
        }

        int nowLv = m_ItemEater.m_ItemData.Level;
        int rank = m_ItemEater.m_ItemData.ItemData.Rank;
        // Level thresholds are scaled by the eater's rank, so nowEXP and nextEXP are the total EXP
        // at the start of the current and the next level.
        long nowEXP = _EXPDATA_.g_ItemExp.GetExp((byte)nowLv) * rank;
        long nextEXP = _EXPDATA_.g_ItemExp.GetExp((byte)(nowLv + 1)) * rank;
        long finalExp = m_ItemEater.m_ItemData.Exp;
        // At the level limit the bars and the percentage are left as they were, and only SetAttr
        // runs.
        if (nowLv < m_ItemEater.m_ItemData.GetLevelLimit()) {
            // Bars show progress within the current level. With nowEXP 1000, nextEXP 2000, Exp
            // 1500 and 300 EXP picked, the current bar is at 0.5 and the preview bar and label at
            // 0.8, shown as 80.0%. Negative values clamp to 0, and Mathf.Lerp caps the bar at full
            // width when the gain passes the next level.
            float scale = (float)(finalExp - nowEXP) / (float)(nextEXP - nowEXP);
            if (scale < 0.0f) {
                scale = 0.0f;
            }
            m_NowEXP.transform.localScale = new Vector3(Mathf.Lerp(0.0f, m_NowExpStartScale.x, scale), m_NowExpStartScale.y, m_NowExpStartScale.z);

            scale = (float)(finalExp + EXP - nowEXP) / (float)(nextEXP - nowEXP);
            if (scale < 0.0f) {
                scale = 0.0f;
            }

            m_NextEXP.transform.localScale = new Vector3(Mathf.Lerp(0.0f, m_NowExpStartScale.x, scale), m_NowExpStartScale.y, m_NowExpStartScale.z);

            // Only the label needs this cap at 100%, since Lerp has already clamped the bar.
            if (scale > 1) {
                scale = 1;
            }

            m_EXPLabel.text = string.Format("{0:F1}%", scale * 100.0f);
        }

        // The preview uses the total EXP after eating, which may cross several levels.
        SetAttr(finalExp + EXP);
    }

    /// <summary>
    /// Set the attr of user item.
    /// </summary>
    /// <param name="finalEXP">The EXP after eat doll.</param>
    private void SetAttr(long finalEXP) {
        _ITEMDATA_ itemData = m_ItemEater.m_ItemData.ItemData;
        if (itemData == null) {
            return;
        }

        // Finds the level this total EXP reaches. At or above the limit the level label shows
        // string 418, and the level is held at the limit for the attribute lookup.
        byte nextLevel = _EXPDATA_.g_ItemExp.FindLevel(finalEXP, itemData.Rank);
        if (nextLevel >= m_ItemEater.m_ItemData.GetLevelLimit()) {
            m_Lv.text = TELRELIN.GameData._GAMEDATA_<uint, _STRINGDATA_>.GetData(418).pString;
            nextLevel = m_ItemEater.m_ItemData.GetLevelLimit();
        } else {
            // Shows the bare level, replacing the current/limit text that SetData wrote.
            m_Lv.text = nextLevel.ToString();
        }

        // Attributes at the current level and the preview level are compared field by field.
        // Changed fields are drawn green and unchanged ones white. If either attribute block is
        // missing, the labels keep their old values and colors.
        _ATTRIBDATA_ beforeAttr = DB_ITEM_DATA.GetAttr(itemData, m_ItemEater.m_ItemData.Level);
        if (beforeAttr == null) {
            return;
        }

        _ATTRIBDATA_ afterAttr = DB_ITEM_DATA.GetAttr(itemData, nextLevel);
        if (afterAttr == null) {
            return;
        }

        Color good = Color.green;
        Color normal = Color.white;

        m_Lv.color = nextLevel <= m_ItemEater.m_ItemData.Level ? normal : good;

        if (m_Hp) {
            m_Hp.text = afterAttr.nMaxHP.ToString();
            m_Hp.color = beforeAttr.nMaxHP == afterAttr.nMaxHP ? normal : good;
        }

        if (m_Atk) {
            m_Atk.text = afterAttr.nATK.ToString();
            m_Atk.color = beforeAttr.nATK == afterAttr.nATK ? normal : good;
        }

        if (m_Def) {
            m_Def.text = afterAttr.nDEF.ToString();
            m_Def.color = beforeAttr.nDEF == afterAttr.nDEF ? normal : good;
        }

        if (m_Resume) {
            m_Resume.text = afterAttr.nResume.ToString();
            m_Resume.color = beforeAttr.nResume == afterAttr.nResume ? normal : good;
        }
    }

    /// <summary>
    /// Enable if doll num >= 1.
    /// </summary>
    private void SetEatButton() {
        // The button is enabled only with at least one pick. Otherwise it is greyed and its
        // collider is off, so it cannot be clicked.
        Color32 enable = new Color32(255, 255, 255, 255);
        Color32 disable = new Color32(56, 56, 56, 255);
        m_EatButtonSprite.color = m_EatLists.Count > 0 ? enable : disable;
        m_EatButtonLabel.color = m_EatLists.Count > 0 ? enable : disable;
        m_EatButtonBoxCollider.enabled = m_EatLists.Count > 0;
    }

    private void SetSelectNumber() {
        m_SelectNumberLabel.text = string.Format("{0}/{1}", m_EatLists.Count, MAX_EAT_LIMIT);
    }

    /// <summary>
    /// Callback of Itemset click.
    /// </summary>
    /// <param name="nowItem">The nowItem has been clicked.</param>
    private void Click(ItemSet nowItem) {
        // Removing a pick renumbers the later picks down by one, so numbers stay 1..count with no
        // gaps. With picks A=1, B=2, C=3, removing B leaves C at 2. List.Remove drops the first
        // entry equal to this item's data.
        if (nowItem.m_SelectNumber > 0) {//Remove Process
            int prevNumber = nowItem.m_SelectNumber;
            m_EatLists.Remove(nowItem.m_ItemData);
            nowItem.m_SelectNumber = 0;
            foreach (ItemSet set in m_Items.Values) {
                if (set.m_SelectNumber > prevNumber) {//Remove sth make following number move.
                    set.m_SelectNumber--;
                    set.SetSelect();
                }
            }
        } else {//Select Process
            // A new pick is ignored at the cap. Otherwise it gets the new list length as its
            // number, so numbers follow the order the picks were made.
            if (m_EatLists.Count >= MAX_EAT_LIMIT) {//Overflow
                return;
            }

            m_EatLists.Add(nowItem.m_ItemData);
            nowItem.m_SelectNumber = m_EatLists.Count;
        }
        //For text effect
        m_ForceRefresh = true;
        // Visible blocks are redrawn so their numbers and marks update, and then the price, EXP
        // preview, button and counter are redrawn from the new list.
        RefreshItemList();

        SetPrice();
        SetEXP();
        SetEatButton();
        SetSelectNumber();
    }

    /// <summary>
    /// Check if this item has been locked or uesed by other scene.
    /// </summary>
    /// <param name="nowItem">Item has been selected.</param>
    /// <returns></returns>
    private bool ItemFilter(ItemSet nowItem) {
        // Checks run in order and the first match decides. Missing data, the eater itself, a
        // locked item, or an item listed in m_HeroItems each set a mark message and return true. A
        // picked item returns false with its pick number as the mark. An unpicked item clears the
        // mark and returns true only once the cap is reached.
        long v = 0;
        if (nowItem.m_ItemData == null) {
            nowItem.m_MarkMsg.text = "Error";
            return true;
        }

        if (nowItem.m_ItemUID == m_ItemEater.m_ItemUID) {//Self
            nowItem.m_MarkMsg.text = TELRELIN.GameData._GAMEDATA_<uint, _STRINGDATA_>.GetData(140).pString;
            return true;
        }

        if (nowItem.m_ItemData.IsLock()) {//Lock
            nowItem.m_MarkMsg.text = TELRELIN.GameData._GAMEDATA_<uint, _STRINGDATA_>.GetData(138).pString;
            return true;
        }

        if (GData.PlayerParams.m_HeroItems.TryGetValue(nowItem.m_ItemData.UniqID, out v)) {//Hero Used
            nowItem.m_MarkMsg.text = TELRELIN.GameData._GAMEDATA_<uint, _STRINGDATA_>.GetData(428).pString;
            return true;
        }

        if (nowItem.m_SelectNumber > 0) {
            nowItem.m_MarkMsg.text = nowItem.m_SelectNumber.ToString();
            return false;
        } else {
            nowItem.m_MarkMsg.text = string.Empty;
            return m_EatLists.Count >= MAX_EAT_LIMIT;
        }
    }

    private void CombineClick() {
        // Exits while another action holds the global lock; otherwise it takes the lock so no
        // second action starts while the tip window loads.
        if (MainScreenControll.g_Lock) {
            return;
        }

        MainScreenControll.g_Lock = true;

        // Snapshot taken before the combine; Step2 and ExpRun compare against it after Refresh has
        // reloaded the eater.
        m_OldItem = m_ItemEater.m_ItemData.Clone();

        ItemEatTipControl eatTipControl = ItemEatTipControl.Create();
        // The tip window gets a Clone of the eater and its own list of the picks (ToList makes a
        // new list), and it is loaded inactive through LoadNextWnd.
        eatTipControl.m_ItmeEater = m_ItemEater.m_ItemData.Clone();
        eatTipControl.m_Items = m_EatLists.ToList();
        eatTipControl.gameObject.SetActive(false);
        m_MainScreenControll.LoadNextWnd(eatTipControl);
    }

    /// <summary>
    /// PressItemCallBack. Tell player what happen if they press item they selected.
    /// </summary>
    /// <param name="nowItem"></param>
    private void Press(ItemSet nowItem) {
        // Opens the detail view for the pressed item under the same lock rule as the other popups.
        if (MainScreenControll.g_Lock) {
            return;
        }

        MainScreenControll.g_Lock = true;

        ItemDetailControl itemDetail = ItemDetailControl.Create(1);
        itemDetail.m_Item.SetData(nowItem.m_ItemData);
        itemDetail.gameObject.SetActive(false);
        m_MainScreenControll.LoadNextWnd(itemDetail);
    }

    /// <summary>
    /// Opens the sort-order popup with ItemListUpdate registered as its update callback.
    /// </summary>
    private void Order() {
        if (MainScreenControll.g_Lock) {
            return;
        }

        MainScreenControll.g_Lock = true;

        ItemOrderTipControl OrderTipControl = ItemOrderTipControl.Create();
        OrderTipControl.m_UpdateFunc = this.ItemListUpdate;
        OrderTipControl.gameObject.SetActive(false);
        m_MainScreenControll.LoadNextWnd(OrderTipControl);
    }

    /// <summary>
    /// Callback for itemOrderTip. You always reload the list if choose differenct type.
    /// </summary>
    private void ItemListUpdate() {
        m_ItemEater.Refresh();

        // Blocks are reused rather than rebuilt. When the count is unchanged, slot i takes the
        // i-th item of the re-sorted list, and its pick number is found by looking the item up in
        // m_EatLists with Equals, so picks follow their items to new slots. m_Items is keyed by
        // list index, so m_Items[i] is the block at position i.
        List<DB_ITEM_DATA> items = GData.PlayerParams.GetItemList();
        if (m_Items.Count == items.Count) {
            for (int i = 0; i < items.Count; ++i) {
                int order = m_EatLists.FindIndex(x => x.Equals(items[i]));
                if (order >= 0) {
                    m_Items[i].m_SelectNumber = order + 1;
                } else {
                    m_Items[i].m_SelectNumber = 0;
                }
                m_Items[i].SetSelect();
                // Hidden blocks only get their data stored; RefreshItemList fills them in when
                // they come into view.
                if (m_Items[i].enabled) {
                    m_Items[i].SetData(items[i]);
                } else {
                    m_Items[i].m_ItemData = items[i];
                }
            }
        }

        // Runs whether or not the slots were remapped; it redraws visible blocks and the order
        // label.
        m_ForceRefresh = true;
        RefreshItemList();
        m_OrderType.text = TELRELIN.GameData._GAMEDATA_<uint, _STRINGDATA_>.GetData(GData.PlayerParams.GetItemOrderType()).pString;
    }

    /// <summary>
    /// Callback for back button.
    /// </summary>
    public override void Back() {
        // Ignored while locked; otherwise it locks and leaves with no next window.
        if (MainScreenControll.g_Lock) {
            return;
        }
        MainScreenControll.g_Lock = true;

        this.Leave(null);
    }

    /// <summary>
    /// Leave this wnd.
    /// </summary>
    /// <param name="Next">The wnd you want to resume.</param>
    public override void Leave(BaseWnd Next) {
        // Leaving is animated; the window loads the next one and destroys itself at the end of
        // Effect.
        StartCoroutine(Effect(false, Next));
    }

    /// <summary>
    /// With which=true, the title, detail and list parts slide in from x=720 to 0 and then the
    /// covers open. With which=false, the covers close, the parts slide out to 720, the next window
    /// is loaded and this one is destroyed. Timing comes from Time.time, so the length does not
    /// depend on frame rate.
    /// </summary>
    private IEnumerator Effect(bool which, BaseWnd next) {
        float startX = which ? 720 : 0;
        float endX = which ? 0 : 720;
        if (!which) {
            float _startTime = Time.time;
            while (Time.time - _startTime < 0.2f) {
                // Dividing by 0.1 over a 0.2 s loop drives factor up to 2. GearClose uses Lerp,
                // which clamps, so the covers shut within 0.1 s and hold for the rest.
                float factor = (Time.time - _startTime) / 0.1f;
                GearClose(factor, true);
                yield return new WaitForEndOfFrame();
            }
            GearClose(0.0f, false);
        }

        float startTime = Time.time;
        while (Time.time - startTime < m_MoveSpeed) {
            // m_MoveSpeed is the slide duration. The +0.1 offset starts the slide 10% along, so it
            // reaches the end early and holds there. The final positions are set after the loop
            // because the last frame may stop short.
            float Factor = (Time.time - startTime) / m_MoveSpeed + 0.1f;
            m_Title.transform.localPosition = new Vector3(Mathf.Lerp(startX, endX, Factor),
                                                          m_Title.transform.localPosition.y,
                                                          m_Title.transform.localPosition.z);
            m_Detail.transform.localPosition = new Vector3(Mathf.Lerp(startX, endX, Factor),
                                                           m_Detail.transform.localPosition.y,
                                                           m_Detail.transform.localPosition.z);
            m_List.transform.localPosition = new Vector3(Mathf.Lerp(startX, endX, Factor),
                                                         m_List.transform.localPosition.y,
                                                         m_List.transform.localPosition.z);

            yield return null;
        }
        m_Title.transform.localPosition = new Vector3(endX, m_Title.transform.localPosition.y, m_Title.transform.localPosition.z);
        m_Detail.transform.localPosition = new Vector3(endX, m_Detail.transform.localPosition.y, m_Detail.transform.localPosition.z);
        m_List.transform.localPosition = new Vector3(endX, m_List.transform.localPosition.y, m_List.transform.localPosition.z);

        if (which) {
            //Gear Close
            startTime = Time.time;
            while (Time.time - startTime < m_MoveSpeed) {
                float factor = (Time.time - startTime) / m_MoveSpeed;
                GearOpen(factor, true);
                yield return new WaitForEndOfFrame();
            }
            GearOpen(0.0f, false);

            // The lock is released only here, after the covers have finished opening.
            MainScreenControll.g_Lock = false;
        } else {
            m_MainScreenControll.LoadNextWnd(next);
            Destroy(this.gameObject);
        }
    }

    private void ShowCombineEffect() {
        // Stops every running coroutine on this component, including an unfinished enter slide, so
        // nothing else moves the covers. The mark blocks input, and the food and gear sequences
        // then run side by side, linked through m_Step.
        this.StopAllCoroutines();
        MainScreenControll.g_Lock = true;
        m_Mark.SetActive(true);
        m_EatButtonBoxCollider.enabled = false;
        StartCoroutine(Step1());
        StartCoroutine(ItemEatFood());
    }

    private IEnumerator Step1() {
        // Sets step 1 and points Next at Step2, letting the player skip ahead. Each wait below
        // also checks m_Step, so a skip ends the cover close, the shake and the particle wait at
        // once.
        m_Step = 1;
        m_Next.functionName = "Step2";
        float startTime = Time.time;
        while (Time.time - startTime < 0.1f && m_Step == 1) {
            float factor = (Time.time - startTime) / 0.1f;
            GearClose(factor, true);
            yield return new WaitForEndOfFrame();
        }
        GearClose(0.0f, false);


        GameObject go = SetParticle("Data/par10007/par10007");
        ParticleSystem par = null;
        if (go != null) {
            go.transform.position = new Vector3(m_EatButtonSprite.transform.position.x, m_EatButtonSprite.transform.position.y, -60.0f);
            par = go.GetComponent<ParticleSystem>();
        }

        // startTime is not reset, so the shake runs from 0.1 s to 0.4 s after Step1 began, and its
        // factor starts near 0.25.
        while (Time.time - startTime < 0.4f && m_Step == 1) {
            float factor = (Time.time - startTime) / 0.4f;
            GearShake(factor, true);
            yield return new WaitForEndOfFrame();
        }
        GearShake(0.0f, false);

        while (par != null && par.isPlaying && m_Step == 1) {
            yield return null;
        }

        if (par != null) {
            par = null;
        }

        if (go != null) {
            Destroy(go);
        }

        // Waits until ItemEatFood finishes its animation and moves the step on, or until Step2 has
        // been entered another way.
        while (m_Step != 2) {
            yield return null;
        }

        // Step2 is started here only when the stage was moved on by ItemEatFood. A Next button
        // press starts Step2 itself and clears the button's function name.
        if (m_Next.functionName == "Step2") {
            StartCoroutine(Step2());
        }
    }

    private IEnumerator Step2() {
        // Step2 starts the EXP replay alongside its own particle sequence.
        m_Step = 2;
        m_Next.functionName = string.Empty;
        int i = 0;

        StartCoroutine(ExpRun());

        long EXP = 0;
        foreach (DB_ITEM_DATA item in m_EatLists) {
            EXP += item.GetCombineExp(m_ItemEater.m_ItemData.ItemData.Element);
        }

        // layer is the EXP actually gained divided by the EXP the picks should give. For an
        // expected 100 and an actual gain of 120, layer is 1.2 and successType is 1; above 1.5 it
        // is 2; at or below 1.0, or with no snapshot, it is 0. Each type picks its own particles,
        // success sprite and firework.
        float layer = m_OldItem != null ? (float)(m_ItemEater.m_ItemData.Exp - m_OldItem.Exp) / (float)EXP : 0.0f;
        int successType = 0;
        if (layer > 1.0f) {
            successType = 1;
        }

        if (layer > 1.5f) {
            successType = 2;
        }

        m_SType = successType;

        string lightClosePath = string.Empty;
        string successPath = string.Empty;
        string FireworkPath = string.Empty;
        Vector3 FireworkScale = default(Vector3);
        Vector3 FireworkPosition = default(Vector3);

        switch (successType) {
            case 0:
                lightClosePath = string.Empty;
                successPath = "Data/par10001/par10001";
                m_Success.spriteName = "1123";
                FireworkPath = "Data/par1086/par1086";
                FireworkScale = new Vector3(1.0f, 1.0f, 1.0f);
                FireworkPosition = new Vector3(0.0f, 0.0f, -600.0f);
                break;
            case 1:
                lightClosePath = "Data/par10010/par10010";
                successPath = "Data/par10005/par10005";
                m_Success.spriteName = "1124";
                FireworkPath = "Data/par1087/par1087";
                FireworkScale = new Vector3(3.5f, 3.5f, 3.5f);
                FireworkPosition = new Vector3(0.0f, -300.0f, -600.0f);
                break;
            case 2:
                lightClosePath = "Data/par10011/par10011";
                successPath = "Data/par10006/par10006";
                m_Success.spriteName = "1125";
                FireworkPath = "Data/par1088/par1088";
                FireworkScale = new Vector3(3.0f, 3.0f, 3.0f);
                FireworkPosition = new Vector3(0.0f, -300.0f, -600.0f);
                break;
        }

        // If SetParticle returns null, this stage is skipped and the sequence moves straight on.
        GameObject lightCloseGO = SetParticle(lightClosePath);
        ParticleSystem lightClosePar = null;
        if (lightCloseGO != null) {
            lightCloseGO.transform.localPosition = new Vector3(0.0f, 0.0f, -60.0f);
            lightClosePar = lightCloseGO.GetComponent<ParticleSystem>();
            while (lightClosePar != null && lightClosePar.isPlaying) {
                yield return null;
            }
        }

        if (lightClosePar != null) {
            lightClosePar = null;
        }

        if (lightCloseGO != null) {
           Destroy(lightCloseGO);
        }

        // Only non-looping systems are waited on, since a looping system keeps playing until
        // stopped.
        List<ParticleSystem> pars = new List<ParticleSystem>();
        GameObject successGO = SetParticle(successPath);
        ParticleSystem successPar = null;
        if (successGO != null) {
            foreach (ParticleSystem par in successGO.GetComponentsInChildren<ParticleSystem>()) {
                if (!par.loop) {
                    pars.Add(par);
                }
            }
            
            successPar = successGO.GetComponent<ParticleSystem>();
            successPar.transform.localPosition = new Vector3(0.0f, -21.0f, -60.0f);
            float startTime = Time.time;
            // i counts finished systems up to the first one still playing. The loop ends once all
            // have finished (i equals the count) and is skipped when there are none. The success
            // sprite appears 0.6 s in if the effect is still running.
            while (i < pars.Count) {
                i = 0;
                foreach (ParticleSystem par in pars) {
                    if (par.isPlaying) {
                        break;
                    }
                    ++i;
                }
                if (Time.time - startTime >= 0.6f && !m_Success.gameObject.activeSelf) {
                    m_Success.gameObject.SetActive(true);
                    m_Success.MakePixelPerfect();
                }
                yield return null;
            }
        }

        if (successPar != null) {
            successPar = null;
        }

        if (successGO != null) {
            Destroy(successGO);
        }

        GameObject kirakiraGo = SetParticle(FireworkPath);
        ParticleSystem kirakiraPar = null;
        if (kirakiraGo != null) {
            kirakiraGo.transform.localScale = FireworkScale;
            kirakiraGo.transform.localPosition = FireworkPosition;
            kirakiraPar = kirakiraGo.GetComponent<ParticleSystem>();
        }

        // From here Next advances to Step3, and once Step3 has run, to Step4. The firework stays
        // until Step4 sets step 4, which ends this loop and destroys it.
        m_Next.functionName = "Step3";
        while (m_Step == 2 || m_Step == 3) {
            if (m_Step == 3) {
                m_Next.functionName = "Step4";
            }
            yield return null;
        }

        if (kirakiraPar != null) {
            kirakiraPar = null;
        }

        if (kirakiraGo != null) {
            Destroy(kirakiraGo);
        }
    }

    /// <summary>
    /// Reached from the end of ExpRun or from the Next button. SetData draws the eater's final
    /// stored values, and Next is pointed at Step4.
    /// </summary>
    private IEnumerator Step3() {
        m_Step = 3;
        SetData();
        m_Next.functionName = "Step4";
        yield break;
    }

    /// <summary>
    /// Returns the window to its picking state. The picks are cleared, the preview and grid are
    /// rebuilt from the updated item list, the overlays are hidden and the covers open over 0.5 s.
    /// Only then is the eat button redrawn (disabled, since the list is empty) and g_Lock released.
    /// </summary>
    private IEnumerator Step4() {
        m_Step = 4;
        m_Next.functionName = string.Empty;
        m_EatLists.Clear();

        SetPrice();
        SetEXP();
        SetSelectNumber();
        LoadItem();

        m_Success.gameObject.SetActive(false);
        m_Mark.SetActive(false);
        float startTime = Time.time;
        while (Time.time - startTime < 0.5f) {
            float factor = (Time.time - startTime) / 0.5f;
            GearOpen(factor, true);
            yield return new WaitForEndOfFrame();
        }
        GearOpen(0.0f, false);

        SetEatButton();
        MainScreenControll.g_Lock = false;
    }

    /// <summary>
    /// With type true, factor animates from open (0) to closed (1): the eat button spins two turns
    /// back to rest, the background clip width shrinks from 650 to 150, and each cover moves 210
    /// units inward. With type false it snaps straight to the closed state.
    /// </summary>
    private void GearClose(float factor, bool type) {
        if (type) {
            m_EatButtonSprite.transform.localRotation = Quaternion.Euler(0, 0, Mathf.Lerp(720.0f, 0.0f, factor));
            m_BGPanel.clipRange = new Vector4(m_BGPanel.clipRange.x, m_BGPanel.clipRange.y,
                                                                     Mathf.Lerp(650.0f, 150.0f, factor), m_BGPanel.clipRange.w);
            m_LeftCover.transform.localPosition = Vector3.Lerp(m_LeftCoverPos,
                                                              m_LeftCoverPos + new Vector3(210.0f, 0.0f, 0.0f), factor);
            m_RightCover.transform.localPosition = Vector3.Lerp(m_RightCoverPos,
                                                                       m_RightCoverPos + new Vector3(-210.0f, 0.0f, 0.0f), factor);
        } else {
            m_EatButtonSprite.transform.localRotation = Quaternion.Euler(Vector3.zero);
            m_BGPanel.clipRange = new Vector4(m_BGPanel.clipRange.x, m_BGPanel.clipRange.y, 150.0f, m_BGPanel.clipRange.w);
            m_LeftCover.transform.localPosition = m_LeftCoverPos + new Vector3(210.0f, 0.0f, 0.0f);
            m_RightCover.transform.localPosition = m_RightCoverPos + new Vector3(-210.0f, 0.0f, 0.0f);
        }
    }

    /// <summary>
    /// Mirror of GearClose: factor 0 is closed and 1 is open, and type false snaps to the open base
    /// positions captured in Init.
    /// </summary>
    private void GearOpen(float factor, bool type) {
        if (type) {
            m_EatButtonSprite.transform.localRotation = Quaternion.Euler(0, 0, Mathf.Lerp(0.0f, 720.0f, factor));
            m_BGPanel.clipRange = new Vector4(m_BGPanel.clipRange.x, m_BGPanel.clipRange.y,
                                                                     Mathf.Lerp(150.0f, 650.0f, factor), m_BGPanel.clipRange.w);
            m_LeftCover.transform.localPosition = Vector3.Lerp(m_LeftCoverPos + new Vector3(210.0f, 0.0f, 0.0f),
                                                              m_LeftCoverPos, factor);
            m_RightCover.transform.localPosition = Vector3.Lerp(m_RightCoverPos + new Vector3(-210.0f, 0.0f, 0.0f),
                                                                       m_RightCoverPos, factor);
        } else {
            m_EatButtonSprite.transform.localRotation = Quaternion.Euler(Vector3.zero);
            m_BGPanel.clipRange = new Vector4(m_BGPanel.clipRange.x, m_BGPanel.clipRange.y, 650.0f, m_BGPanel.clipRange.w);
            m_LeftCover.transform.localPosition = m_LeftCoverPos;
            m_RightCover.transform.localPosition = m_RightCoverPos;
        }
    }

    /// <summary>
    /// Small jitter on the closed covers. They ease from 210 to 205 units inward, so a factor of
    /// 0.5 leaves each 207.5 in. Type false returns them to the fully closed offset.
    /// </summary>
    private void GearShake(float factor, bool type) {
        if (type) {
            m_LeftCover.transform.localPosition = Vector3.Lerp(m_LeftCoverPos + new Vector3(210.0f, 0.0f, 0.0f),
                                                              m_LeftCoverPos + new Vector3(205.0f, 0.0f, 0.0f), factor);
            m_RightCover.transform.localPosition = Vector3.Lerp(m_RightCoverPos + new Vector3(-210.0f, 0.0f, 0.0f),
                                                                       m_RightCoverPos + new Vector3(-205.0f, 0.0f, 0.0f), factor);
        } else {
            m_LeftCover.transform.localPosition = m_LeftCoverPos + new Vector3(210.0f, 0.0f, 0.0f);
            m_RightCover.transform.localPosition = m_RightCoverPos + new Vector3(-210.0f, 0.0f, 0.0f);
        }
    }

    /// <summary>
    /// Loads the effect prefab through the data loader and instantiates it under this window on the
    /// window's layer. It then adds ParticleScaler to the root and to each object holding a
    /// ParticleSystem, and activates it. Callers destroy the returned object when done. Returns
    /// null when the loader gives nothing.
    /// </summary>
    private GameObject SetParticle(string path) {
        GameObject go = GData.dataLoadManager.LoadObject(path);
        if (go) {
            go = Instantiate(go) as GameObject;
            NGUITools.SetLayer(go, this.gameObject.layer);
            go.transform.parent = this.transform;

            //Add scale control.
            go.AddComponent<ParticleScaler>();
            foreach (ParticleSystem par in go.GetComponentsInChildren<ParticleSystem>()) {
                par.gameObject.AddComponent<ParticleScaler>();
            }

            go.SetActive(true);
            return go;
        }
        return null;
    }

    /// <summary>
    /// Show how many Exp will increase after eat.
    /// </summary>
    /// <returns></returns>
    private IEnumerator ExpRun() {
        // Animates the EXP bar, percentage, level and stat labels from the snapshot's EXP to the
        // eater's current EXP. The level is recomputed each frame, so level-ups show as they
        // happen. With no snapshot it exits at once and never starts Step3.
        DB_ITEM_DATA data = m_ItemEater.m_ItemData;
        if (m_OldItem == null) {
            yield break;
        }

        // How long we will replay.
        float costTime = 0.0f;

        // Format current exp and level.
        long startExp = m_OldItem.Exp;
        byte startLevel = m_OldItem.Level;

        _EXPDATA_ itemExp = _EXPDATA_.g_ItemExp;

        // Hides the preview bar for the length of the replay.
        m_NextEXP.transform.localScale = Vector3.zero;
        long EXP = data.Exp - m_OldItem.Exp;
        // At the level limit costTime stays 0, so the loop never runs and Step3 follows at once.
        if (startLevel < data.GetLevelLimit()) {
            // Take 5 seconds to replay every time.
            costTime = 5.0f;
        }

        float startTime = Time.time;

        // While we haven't replay to last state or not to max level and we are in step 2.
        while (Time.time - startTime < costTime && m_Step == 2) {
            float factor = (Time.time - startTime) / costTime;

            // Use factor to calc exp.
            long exp = (long)(Mathf.Lerp(startExp, data.Exp, factor));
            startLevel = itemExp.FindLevel(exp, data.ItemData.Rank);
            m_NowEXP.transform.localScale = Vector3.Scale(
                m_NowExpStartScale,
                new Vector3(
                    itemExp.GetExpRate(startLevel, exp, data.ItemData.Rank),
                    1.0f,
                    1.0f)
                    );

            m_EXPLabel.text = string.Format("{0:F1}%", itemExp.GetExpRate(startLevel, exp, data.ItemData.Rank) * 100.0f);

            // Format other label.
            if (startLevel >= data.GetLevelLimit()) {
                m_Lv.text = "Lv Max";
            } else {
                m_Lv.text = string.Format("{0}/{1}", startLevel, data.GetLevelLimit());
            }

            _ATTRIBDATA_ attr = DB_ITEM_DATA.GetAttr(data.ItemData, startLevel);
            if (m_Hp) {
                m_Hp.text = attr.nMaxHP.ToString();
            }

            if (m_Atk) {
                m_Atk.text = attr.nATK.ToString();
            }

            if (m_Def) {
                m_Def.text = attr.nDEF.ToString();
            }

            if (m_Resume) {
                m_Resume.text = attr.nResume.ToString();
            }
            yield return null;
        }

        // Step3 is started here only if the step is still 2; a Next press that already ran Step3
        // has moved it on.
        if (m_Step == 2) {
            StartCoroutine(Step3());
        }
    }

    /// <summary>
    /// Processing the effect show before step 1.
    /// </summary>
    /// <returns></returns>
    private IEnumerator ItemEatFood() {
        // Items are spaced evenly on a circle of RADIUS around (0,-125), at angle 2π·i/count. With
        // 4 picks, angles of 0, 90, 180 and 270 degrees put them at (0,75), (200,-125), (0,-325)
        // and (-200,-125). Unused slots sit at the origin and stay hidden.
        Vector3 center = new Vector3(0.0f, -125.0f, 0.0f);
        List<Vector3> position = new List<Vector3>();
        float factor = m_EatLists.Count / 2.0f;
        for (int i = 0; i < MAX_EAT_LIMIT; ++i) {
            if (i < m_EatLists.Count) {
                position.Add(new Vector3(Mathf.Sin(Mathf.PI / factor * i) * RADIUS,
                                        -125.0f + Mathf.Cos(Mathf.PI / factor * i) * RADIUS, 0.0f));
            } else {
                position.Add(Vector3.zero);
            }
        }

        m_Mark.SetActive(true);
        // Set effect and show.
        if (m_EffectEater != null && m_ItemEater != null && m_ItemEater.m_ItemData != null) {
            // The eater copy is shown only when the eater's data is present.
            m_EffectEater.SetData(m_ItemEater.m_ItemData);
            m_EffectEater.gameObject.SetActive(true);

        }

        for (int i = 0; i < MAX_EAT_LIMIT; ++i) {
            if (m_EffectItems[i] != null) {
                if (i < m_EatLists.Count) {
                    m_EffectItems[i].SetData(m_EatLists[i]);
                }
                m_EffectItems[i].transform.localPosition = position[i];
                m_EffectItems[i].gameObject.SetActive(i < m_EatLists.Count);
            }
        }

        yield return new WaitForSeconds(0.5f);

        // Make the doll move to the final position, this will not cost too much time.
        for (int i = 0; i < m_EatLists.Count; ++i) {
            // Items are pulled in one at a time, each over m_EatSpeed seconds. A change of m_Step
            // cuts a move short, and the item is then snapped to the center.
            float startTime = Time.time;
            while (Time.time - startTime < m_EatSpeed && m_Step == 1) {
                factor = (Time.time - startTime) / m_EatSpeed;
                m_EffectItems[i].transform.localPosition = Vector3.Lerp(position[i], center, factor);
                yield return null;
            }
            m_EffectItems[i].transform.localPosition = center;
        }
        float _startTime = Time.time;
        while (Time.time - _startTime < 0.1f && m_Step == 1) {
            yield return null;
        }
        // After the burst is placed, the eater and item copies are hidden. The wait ends when the
        // burst stops, after 2 s, or when the step moves on.
        ParticleSystem par = (Instantiate(GData.dataLoadManager.LoadObject("Data/par1082/par1082")) as GameObject).GetComponent<ParticleSystem>();
        NGUITools.SetLayer(par.gameObject, this.gameObject.layer);
        par.transform.parent = this.transform;
        par.transform.localPosition = new Vector3(0.0f, -125.0f, -60.0f);
        par.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        m_EffectEater.gameObject.SetActive(false);
        m_EffectItems.ForEach(x => x.gameObject.SetActive(false));

        _startTime = Time.time;
        while (par != null && par.isPlaying && Time.time - _startTime < 2.0f && m_Step == 1) {
            yield return null;
        }

        if (par != null) {
            Destroy(par.gameObject);
            par = null;
        }

        // Moves on to step 2 only if the step is still 1, which releases Step1's wait so that
        // Step1 starts Step2.
        if (m_Step == 1) {
            m_Step = 2;
        }
    }
}
