/*
 * Lists the player's heroes as a scrolling grid of blocks, so that one item can be equipped to a
 * chosen hero. SetItem must come first, because Init reads m_Item to find the hero already holding
 * it. LoadHero builds the blocks, and on visible frames RefreshHeroList enables, fills and places
 * only the blocks inside the panel's clip area. HeroFilter marks heroes that cannot take the item,
 * and a click sends C2M_EquipHero under MainScreenControll.g_Lock. The order window calls
 * HeroListUpdate back, which rewrites the hero blocks in place.
 */
using UnityEngine;
using System.Collections;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System.Collections.Generic;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;

// 文件职责：主场景装备物品时的"英雄选择"弹窗，列出英雄宫格并执行装备。
// - 入口：外部传入 SetItem 指定要装备的物品，Open 时加载英雄列表。
// - 流程：构建英雄/空位宫格 → 筛选不可装备的英雄 → 点击英雄提交装备请求。

/// <summary>
/// 装备物品时选择要装备英雄的弹窗
/// </summary>
public class HeroEquipControl : BaseWnd {
    public Transform m_Grid = null;
    public UIPanel m_Panel = null;
    public UILabel m_OrderType = null;
    public UILabel m_HeroNumber = null;

    /// <summary>
    /// UID of the hero currently holding m_Item, or 0 when no hero holds it.
    /// </summary>
    private long m_EquipHero = 0;
    private DB_ITEM_DATA m_Item = null;
    private bool m_ForceRefresh = false;
    /// <summary>
    /// Keyed by hero index in GetHeroList order. HeroListUpdate relies on keys running 0 to
    /// count-1.
    /// </summary>
    private SortedList<int, HeroSet> m_Heros = new SortedList<int, HeroSet>();
    /// <summary>
    /// Every hero and locked-slot block, checked each refresh for visibility. The cancel block is
    /// not in this list, so it is never culled.
    /// </summary>
    private List<HeroSet> m_AllBlocks = new List<HeroSet>();

    public HeroEquipControl() {
    }

    private static string m_Path = "THSGUIEx/ItemWnd/HeroEquip";

    // 从主场景上下文创建弹窗
    public static HeroEquipControl Create() {
        HeroEquipControl pRet = (Instantiate(Resources.Load(m_Path)) as GameObject).GetComponent<HeroEquipControl>();
        pRet.m_Instance = pRet.gameObject;
        return pRet;
    }

    // 恢复弹窗（从其它弹窗返回时回到此弹窗）
    public override BaseWnd Resume() {
        if (m_Instance == null) {
            m_Instance = Instantiate(Resources.Load(m_Path)) as GameObject;
        }
        BaseWnd pRet = m_Instance.GetComponent<HeroEquipControl>();
        pRet.m_Instance = m_Instance;
        return pRet;
    }

    // 每帧窗口显示时刷新可见英雄列表
    void LateUpdate() {
        if (m_Panel.CheckVisibility) {
            RefreshHeroList();
        }
    }

    // 按裁剪区域计算可见范围，刷新 m_AllBlocks 中进入/离开可视区的宫格
    private void RefreshHeroList() {
        // The clip rectangle, with clipRange x,y as its center and z,w as its size, is converted
        // into grid-local space with a margin of 55 and 67. For example, clip (0,0,600,800) with
        // the grid at (0,-200) gives an x range of -355 to 355 and a y range of -267 to 667.
        float xMin = m_Panel.clipRange.x - m_Panel.clipRange.z / 2 - m_Grid.transform.localPosition.x - 55;
        float xMax = m_Panel.clipRange.x + m_Panel.clipRange.z / 2 - m_Grid.transform.localPosition.x + 55;
        float yMin = m_Panel.clipRange.y - m_Panel.clipRange.w / 2 - m_Grid.transform.localPosition.y - 67;
        float yMax = m_Panel.clipRange.y + m_Panel.clipRange.w / 2 - m_Grid.transform.localPosition.y + 67;
        foreach (HeroSet hero in m_AllBlocks) {
            bool preIsActive = hero.enabled;
            hero.enabled = hero.Center.x >= xMin && hero.Center.x <= xMax &&
                    hero.Center.y >= yMin && hero.Center.y <= yMax;
            // Only blocks that have just become visible, or all visible blocks on a forced pass,
            // are refilled and moved to their Center. Cloned blocks get their position this way.
            if (!preIsActive || m_ForceRefresh) {
                if (hero.enabled) {
                    hero.Refresh();
                    hero.transform.localPosition = hero.Center;
                }
            }
        }
        if (m_ForceRefresh) {
            m_ForceRefresh = false;
        }
        m_Panel.Refresh();
    }

    // 窗口打开流程
    public override void Open() {
        Init();
        LoadHero();
        MainScreenControll.g_Lock = false;
    }

    // 初始化：读取当前物品已装备的英雄 UID 与英雄排序类型
    protected override void Init() {
        // When no hero holds the item, TryGetValue fails and m_EquipHero is set to 0.
        if (!GData.PlayerParams.m_HeroItems.TryGetValue(m_Item.UniqID, out m_EquipHero)) {
            m_EquipHero = 0;
        }
        m_OrderType.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(GData.PlayerParams.GetHeroOrderType()).pString;
    }

    // 外部传入要装备到英雄身上的物品
    public void SetItem(DB_ITEM_DATA item) {
        m_Item = item.Clone();
    }

    // 加载英雄宫格：清除旧节点，放置取消格，再按列生成"活动英雄格 + 备用格"
    private void LoadHero() {
        m_Heros.Clear();
        m_AllBlocks.Clear();
        for (int i = 0; i < m_Grid.childCount; i++) {
            Object.Destroy(m_Grid.GetChild(i).gameObject);
        }
        // Destroy takes effect only at the end of the frame, so the old children are detached at
        // once to keep them apart from the new blocks.
        m_Grid.DetachChildren();
        List<DB_HERO_DATA> heroList = GData.PlayerParams.GetHeroList();
        // The grid covers whichever is larger: the hero count or the hero limit. Slots beyond the
        // hero count become locked blocks.
        int size = heroList.Count > GData.PlayerParams.m_nHeroLimit ? heroList.Count : GData.PlayerParams.m_nHeroLimit;
        m_HeroNumber.text = string.Format("{0}/{1}", heroList.Count, GData.PlayerParams.m_nHeroLimit);

        //第一个

        GameObject first = Instantiate(Resources.Load("THSGUIEx/HeroWnd/Cancel")) as GameObject;

        UIButtonMessage myObj = null;
        myObj = first.GetComponent<UIButtonMessage>();
        myObj.target = gameObject;
        HeroSet uiSet = null;
        uiSet = first.GetComponent<HeroSet>();
        uiSet.transform.parent = m_Grid;
        // The cancel block takes the first cell, which is why hero indexes below are shifted by
        // one.
        uiSet.transform.localPosition = new Vector3(-260, 345, 0);
        uiSet.Center = new Vector3(-260, 345, 0);
        Object.Destroy(uiSet.m_Frame3.gameObject);//去掉底
        Object otherHero = Resources.Load("THSGUIex/HeroWnd/Hero");//活动英雄
        Object nullHero = Resources.Load("THSGUIex/HeroWnd/NullHero");//备用英雄，锁住的不能点
        Object notExpand = Resources.Load("THSGUIex/HeroWnd/NotExpand");//最后位置不能再买了
        // Cells are laid out 35 to a page in 5 columns. A page is 7 lines of 140 units, which
        // gives the 980 step between pages. cur_index = row*35 + col - 1. For example, col 6 on
        // page 0 is index 5 at (-130, 205), and col 0 on page 1 is index 34 at (-260, -635).
        for (int col = 0; col < 35; col++) {
            HeroSet pHero = null;
            HeroSet pNullHero = null;
            HeroSet pNotExpand = null;
            for (int row = 0; ; row++) {
                if (col == 0 && row == 0)//第一个
                    continue;
                int cur_index = row * 35 + col - 1;
                if (cur_index >= size)
                    break;
                Vector3 cur_pos = new Vector3(col % 5 * 130 - 260, row * -980 + col / 5 * -140 + 345, 0);
                if (cur_index < heroList.Count) //还有活动的英雄
                {
                    // The first and last index each get their own instantiated block. Other cells
                    // in a column are instantiated once, and each later page's cell clones the
                    // column's previous block.
                    if (cur_index == 0 || cur_index == size - 1)//第一个 或 最后一个
                    {
                        var other = (Instantiate(otherHero) as GameObject).GetComponent<HeroSet>();
                        other.transform.parent = m_Grid;
                        other.transform.localPosition = cur_pos;
                        other.Center = cur_pos;
                        other.m_ClickFunc = Click;
                        other.m_FilterFunc = HeroFilter;
                        other.SetData(heroList[cur_index]);//活动英雄
                        m_Heros.Add(cur_index, other);
                        m_AllBlocks.Add(other);
                    }
                    else if (pHero == null) {
                        pHero = (Instantiate(otherHero) as GameObject).GetComponent<HeroSet>();
                        pHero.transform.parent = m_Grid;
                        pHero.transform.localPosition = cur_pos;
                        pHero.Center = cur_pos;
                        pHero.m_ClickFunc = Click;
                        pHero.m_FilterFunc = HeroFilter;
                        pHero.SetData(heroList[cur_index]);//活动英雄
                        m_Heros.Add(cur_index, pHero);
                        m_AllBlocks.Add(pHero);
                    }
                    else//超出效果
                    {
                        // The clone gets only a Center here. Its position is set when
                        // RefreshHeroList first finds it visible.
                        pHero = pHero.Clone();
                        pHero.Center = cur_pos;
                        pHero.m_ClickFunc = Click;
                        pHero.m_FilterFunc = HeroFilter;
                        pHero.SetData(heroList[cur_index]);//活动英雄
                        m_Heros.Add(cur_index, pHero);
                        m_AllBlocks.Add(pHero);
                    }
                }
                else if (cur_index < size)
                {
                    if (cur_index == 0 || cur_index == size - 1)//第一个 或 最后一个
                    {
                        // Locked slot blocks have no click or filter callback, so they cannot be
                        // chosen.
                        var nHero = (Instantiate(nullHero) as GameObject).GetComponent<HeroSet>();
                        nHero.transform.parent = m_Grid;
                        nHero.transform.localPosition = cur_pos;
                        nHero.Center = cur_pos;//备用英雄，锁住的不能点
                        m_AllBlocks.Add(nHero);
                    }
                    else if (pNullHero == null)
                    {
                        pNullHero = (Instantiate(nullHero) as GameObject).GetComponent<HeroSet>();
                        pNullHero.transform.parent = m_Grid;
                        pNullHero.transform.localPosition = cur_pos;
                        pNullHero.Center = cur_pos;//备用英雄，锁住的不能点
                        m_AllBlocks.Add(pNullHero);
                    }
                    else//超出效果
                    {
                        pNullHero = pNullHero.Clone();
                        pNullHero.Center = cur_pos;
                        m_AllBlocks.Add(pNullHero);
                    }
                }
                else//备用格子的最后一个位置不再允许买格子
                {
                    if (pNotExpand == null)
                    {
                        pNotExpand = (Instantiate(notExpand) as GameObject).GetComponent<HeroSet>();
                        pNotExpand.transform.parent = m_Grid;
                        pNotExpand.transform.localPosition = cur_pos;
                        m_AllBlocks.Add(pNotExpand);
                    }
                    else//超出效果
                    {
                        pNotExpand = pNullHero.Clone();
                        m_AllBlocks.Add(pNotExpand);
                    }
                }
            }
        }
        // Forcing the refresh fills and places every block that is currently visible, including
        // ones that were already enabled.
        m_ForceRefresh = true;
        RefreshHeroList();
    }

    // 不可装备的英雄返回 true（无英雄数据、属性不符、已装备本物品、装备位已满）
    private bool HeroFilter(DB_HERO_DATA Hero, HeroSet Heroset) {
        // 没有英雄数据的格子
        if (Heroset.m_HeroData == null) {
            return true;
        }
        //属性不符
        if (m_Item.ItemData.Element != 7 && Heroset.m_HeroData.HeroData.Element != m_Item.ItemData.Element) {
            return true;
        }
        //已经装备本物品
        if (Heroset.m_HeroData.uniqID == m_EquipHero) {
            return true;
        }
        //手中装备已经装备满了
        if (Heroset.m_HeroData.equip1 != 0 && Heroset.m_HeroData.equip2 != 0) {
            return true;
        }
        return false;
    }

    // 打开英雄排序窗口；完成后刷新英雄列表
    private void OrderOpen() {
        // The lock stays held while the order window is opened. That window is handed to
        // LoadNextWnd deactivated.
        if (MainScreenControll.g_Lock)
            return;
        MainScreenControll.g_Lock = true;
        Order pOrderControl = Order.Create();
        pOrderControl.m_OrderTarget = Order.OrderTarget.HERO;
        pOrderControl.m_UpdateFunc = HeroListUpdate;
        pOrderControl.gameObject.SetActive(false);
        m_MainScreenControll.LoadNextWnd(pOrderControl);
    }

    // 排序完成回调：若英雄数未变就地更新数据，然后强制刷新可见宫格
    private void HeroListUpdate() {
        List<DB_HERO_DATA> heroList = GData.PlayerParams.GetHeroList();
        //列表人数没变，改变数据
        if (m_Heros.Count == heroList.Count) {
            for (int i = 0; i < heroList.Count; i++) {
                if (m_Heros[i].enabled) { //该宫格可见
                    m_Heros[i].SetData(heroList[i]);//活动英雄
                }
                else {
                    m_Heros[i].ResetData(heroList[i]);//活动英雄
                }
            }
        }
        m_ForceRefresh = true;
        RefreshHeroList();
        m_OrderType.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(GData.PlayerParams.GetHeroOrderType()).pString;
    }

    // 点击英雄宫格的装备回调
    private void Click(DB_HERO_DATA Hero, HeroSet NowHero) {
        Submit(Hero.uniqID);
    }

    private void UnsetHero() {
        // Sends hero UID 0, the same value Init uses for an item that no hero holds.
        Submit(0);
    }

    private void Submit(long heroUID) {
        // One equip request at a time: the lock stays set until OnTimeout, or until Open in the
        // next window clears it.
        if (MainScreenControll.g_Lock)
            return;
        MainScreenControll.g_Lock = true;
        // Sends the chosen hero UID with the item UID. The window is passed along with the packet.
        NetworkTask.PostPacket(new C2M_EquipHero { hero = heroUID, item = m_Item.UniqID }, this);
    }

    private void OnTimeout() {
        MainScreenControll.g_Lock = false;
    }

    // 服务器确认装备成功后关闭窗口
    public void EquipResponse() {
        Leave(null);
    }

    public override void Back() {
        if (MainScreenControll.g_Lock)
            return;
        MainScreenControll.g_Lock = true;
        Leave(null);
    }

    public override void Leave(BaseWnd Next) {
        // Loads the next window (null here), then destroys this window's GameObject.
        m_MainScreenControll.LoadNextWnd(Next);
        Destroy(gameObject);
    }
}
