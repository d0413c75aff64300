/*
 * Builds an automatic gear plan for one hero or for every player hero, and then either submits it
 * to the server or hands one chosen slot back to a caller. AutoEquip drives each pass. RemoveEquip
 * empties the slots, Sort orders heroes and items by the chosen stat, and EquipSolo or EquipAll
 * fills up to two slots per hero from the sorted items. The result then goes to Submit, or to
 * m_EquipUpdate followed by Back. SetHero must run before Open, because Init only gathers all
 * heroes when no single hero has been set. MainScreenControll.g_Lock blocks further submits and
 * exits while one is in flight.
 */
using UnityEngine;
using System;
using System.Linq;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;
using System.Collections.Generic;

// 文件职责：主场景自动装备弹窗（Wnd 层），负责把装备自动穿戴到玩家英雄身上。
// - 入口：按排序类型的按钮（Rank/ATK/HP/Resume/DEF/裸装）调用 AutoEquip(type)。
// - 流程：取出玩家英雄（单个或全部）→ 删除旧装备 → 按规则排序英雄/材料 → 自动填充装备位 → 发送自动装备请求。

/// <summary>
/// 主场景自动装备辅助窗口，负责把装备快速装备到英雄身上
/// </summary>
public class AutoEquipTipControl : BaseWnd {
    public delegate void EquipUpdate(long itemUID);

    // 待装备的英雄（null 表示给全部英雄尝试装备）
    private DB_HERO_DATA m_Hero = null;
    // 手持装备的槽位（0/1/2）
    private int m_Hand = 0;
    // 排序类型（1=Rank, 2=ATK, 3=HP, 4=Resume, 5=DEF, 6=裸装）
    private int m_Type = 0;
    /// <summary>
    /// Set by the caller when m_Hand is 1 or 2. It receives the chosen item UID, or -1 when that
    /// slot ended up empty.
    /// </summary>
    public EquipUpdate m_EquipUpdate = null;
    private List<DB_HERO_DATA> m_HeroList = new List<DB_HERO_DATA>();
    private List<DB_ITEM_DATA> m_ItemList = new List<DB_ITEM_DATA>();//所有材料

    public AutoEquipTipControl() {
    }

    private static string m_Path = "THSGUIEx/ItemWnd/AutoEquipTip";

    // 从主场景上下文创建弹窗
    public static AutoEquipTipControl Create() {
        // Instantiates the prefab at m_Path and records its GameObject as m_Instance, so Resume
        // and Leave work on the same window.
        AutoEquipTipControl pRet = (Instantiate(Resources.Load(m_Path)) as GameObject).GetComponent<AutoEquipTipControl>();
        pRet.m_Instance = pRet.gameObject;
        return pRet;
    }

    // 恢复弹窗（从主场景切换返回时调用）
    public override BaseWnd Resume() {
        // When the earlier instance has been destroyed, a fresh prefab copy is made, and that
        // copy's component is returned instead of this one.
        if (m_Instance == null) {
            m_Instance = Instantiate(Resources.Load(m_Path)) as GameObject;
        }
        BaseWnd pRet = m_Instance.GetComponent<AutoEquipTipControl>();
        pRet.m_Instance = m_Instance;
        return pRet;
    }

    // Update is called once per frame
    void Update() {

    }

    // 窗口打开流程
    public override void Open() {
        Init();
        MainScreenControll.g_Lock = false;
    }

    // 初始化数据：英雄列表 + 装备材料列表，并清掉旧装备（重新排装备）
    protected override void Init() {
        if (m_Hero == null) {
            foreach (var temp in GData.PlayerParams.m_Heros.Values) {
                // Only reached in all-heroes mode. In single-hero mode m_HeroList stays empty
                // until EquipSolo appends m_Hero.
                m_HeroList.Add(temp.Clone());//所有英雄
            }
        }
        // ToList builds a new list, so the later sorting reorders this list and not the player's
        // item dictionary.
        m_ItemList = GData.PlayerParams.m_Items.Values.ToList();//所有材料
        
        RemoveEquip(); //删除已装备材料
    }

    private void RankClick() {
        AutoEquip(1);
    }

    private void ATKClick() {
        AutoEquip(2);
    }

    private void HPClick() {
        AutoEquip(3);
    }

    private void ResumeClick() {
        AutoEquip(4);
    }

    private void DEFClick() {
        AutoEquip(5);
    }

    private void NudeClick() {
        AutoEquip(6);
    }

    // 自动装备主流程：按当前类型排序 → 区分"单英雄"/"全体"两种装备模式 → 回写装备位 → 提交请求/返回
    private void AutoEquip(int type) {
        // Each button press reruns the whole plan from empty slots, so switching stat type never
        // stacks on an earlier result.
        m_Type = type;
        RemoveEquip(); //删除上次分配的装备
        Sort();
        if (m_Hero != null) {
            EquipSolo();
        }
        else {
            EquipAll();
        }
        // Hand 0 submits the plan. Hand 1 or 2 reports only that slot of the first listed hero.
        // For example, with m_Hand 2 and equip2 still 0 after equipping, the callback gets -1.
        // With no callback set, neither Back nor Submit runs.
        if (m_Hand != 0) {
            if (m_EquipUpdate != null) {
                if (m_Hand == 1) {
                    m_EquipUpdate(m_HeroList[0].equip1 > 0 ? m_HeroList[0].equip1 : -1);
                }
                else if (m_Hand == 2) {
                    m_EquipUpdate(m_HeroList[0].equip2 > 0 ? m_HeroList[0].equip2 : -1);
                }
                Back();
            }
        }
        else {
            Submit();
        }
    }

    // 清掉所有英雄的旧装备槽位（装备前先卸载）
    private void RemoveEquip() {
        if (m_Hero != null) {
            m_Hero.equip1 = 0;
            m_Hero.equip2 = 0;
        }
        else {
            foreach (var temp in m_HeroList) {
                temp.equip1 = 0;
                temp.equip2 = 0;
            }
        }
    }

    // 把英雄和装备按当前装备类型（m_Type）降序排序
    private void Sort() {
        // Heroes and items are both sorted in descending order, so the first hero in the list gets
        // first pick of the best matching items. List.Sort is not stable, so ties can come out in
        // any order. Type 6 and any unknown type leave both lists as they are.
        switch (m_Type)
        {
            case 1://Rank
                //order by Rank.HeroData Desc			
                m_HeroList.Sort((name1, name2) => name2.HeroData.Rank.CompareTo(name1.HeroData.Rank));
                //order by Rank.ItemData Desc			
                m_ItemList.Sort((name1, name2) => name2.ItemData.Rank.CompareTo(name1.ItemData.Rank));
                break;
            case 2://ATK
                //order by Attr.ATK Desc	
                m_HeroList.Sort((name1, name2) => name2.Attr.nATK.CompareTo(name1.Attr.nATK));
                //order by Attr.ATK Desc	
                m_ItemList.Sort((name1, name2) => name2.Attr.nATK.CompareTo(name1.Attr.nATK));
                break;
            case 3://HP
                //order by Attr.HP Desc
                m_HeroList.Sort((name1, name2) => name2.Attr.nMaxHP.CompareTo(name1.Attr.nMaxHP));
                //order by Attr.HP Desc
                m_ItemList.Sort((name1, name2) => name2.Attr.nMaxHP.CompareTo(name1.Attr.nMaxHP));
                break;
            case 4://Resume
                //order by Attr.Resume Desc
                m_HeroList.Sort((name1, name2) => name2.Attr.nResume.CompareTo(name1.Attr.nResume));
                //order by Attr.Resume Desc
                m_ItemList.Sort((name1, name2) => name2.Attr.nResume.CompareTo(name1.Attr.nResume));
                break;
            case 5://DEF
                //order by Attr.DEF Desc
                m_HeroList.Sort((name1, name2) => name2.Attr.nDEF.CompareTo(name1.Attr.nDEF));
                //order by Attr.DEF Desc
                m_ItemList.Sort((name1, name2) => name2.Attr.nDEF.CompareTo(name1.Attr.nDEF));
                break;
            default://裸装
                break;
        }
    }

    // 为单个英雄挑选装备（英雄元素与装备一致或装备无属性，且不属于其它英雄）
    private void EquipSolo() {
        // For type 6 no item is assigned, so the hero is submitted with both slots at 0.
        if (m_Type != 6) {//不是 裸装
            long heroItem = 0;
            // Items are taken in sorted order. The first two that pass the checks fill equip1 and
            // then equip2. For example, with a fire hero sorted by ATK over [fire 90, water 80,
            // element-7 70], equip1 gets the first item and equip2 gets the third.
            foreach (var item in m_ItemList) {
                if ((m_Hero.equip1 != 0) && (m_Hero.equip2 != 0)) {
                    break;//装备已齐全
                }

                //本装备已经被其它英雄装备
                if (GData.PlayerParams.m_HeroItems.TryGetValue(item.UniqID, out heroItem)) {
                    if (m_Hero.uniqID != heroItem)//检查是否属于本英雄
                        continue;
                }

                if ((m_Hero.HeroData.Element == item.ItemData.Element)//装备属性相符
                    || (item.ItemData.Element == 7))//装备无属性则无限制
                {
                    if (m_Hero.equip1 == 0) {
                        m_Hero.equip1 = item.UniqID;
                    }
                    else if (m_Hero.equip2 == 0) {
                        m_Hero.equip2 = item.UniqID;
                    }
                }
            }
        }
        m_HeroList.Add(m_Hero);
    }

    // 为所有英雄尝试装备（按英雄顺序分配，每件装备只分配一次）
    private void EquipAll() {
        // Heroes are served in sorted order, and itemUsed keeps any item from going to two heroes
        // in this plan. Here m_HeroItems is not consulted, since every hero in the list is being
        // re-equipped together.
        if (m_Type != 6) {//不是 裸装
            int used = 0;
            int count = m_ItemList.Count;
            var itemUsed = new List<long>();
            foreach (var hero in m_HeroList) {
                if (used == count) {
                    break;//装备材料全部用完
                }

                foreach (var item in m_ItemList) {
                    if ((hero.equip1 != 0) && (hero.equip2 != 0)) {
                        break;//英雄换装结束
                    }

                    if (itemUsed.Contains(item.UniqID)) {
                        continue;//装备已经被安装
                    }

                    if ((hero.HeroData.Element == item.ItemData.Element)//装备属性相符
                        || (item.ItemData.Element == 7))//装备无属性则无限制
                    {
                        itemUsed.Add(item.UniqID);
                        if (hero.equip1 == 0) {
                            hero.equip1 = item.UniqID;
                        }
                        else if (hero.equip2 == 0) {
                            hero.equip2 = item.UniqID;
                        }
                    }
                }
            }
        }
    }

    // 设置本次装备的目标英雄（默认手持 0）
    public void SetHero(DB_HERO_DATA hero) {
        SetHero(hero, 0);
    }

    // 设置本次装备的目标英雄与手持槽位
    public void SetHero(DB_HERO_DATA hero, int hand) {
        // The hand value picks the outcome in AutoEquip: 0 submits, while 1 or 2 reports that slot
        // through m_EquipUpdate.
        m_Hero = hero.Clone();
        m_Hand = hand;
    }

    private void Submit() {
        // A request already in flight holds the lock, so a second press does nothing until
        // OnTimeout or the window change releases it.
        if (MainScreenControll.g_Lock)
            return;
        MainScreenControll.g_Lock = true;
        // The packet carries the whole planned hero list together with the stat type. The window
        // itself is passed along with it.
        NetworkTask.PostPacket(new C2M_EquipItems { heros = m_HeroList.ToArray(), type = m_Type }, this);
    }

    private void OnTimeout() {
        MainScreenControll.g_Lock = false;
    }

    // 服务器确认装备成功后关闭窗口
    public void AutoEquipResponse() {
        Leave(null);
    }

    public override void Back() {
        // Back takes the lock before leaving, so no further submit or exit can start while the
        // window switch happens. Open releases the lock again for the next window.
        if (MainScreenControll.g_Lock)
            return;
        MainScreenControll.g_Lock = true;
        Leave(null);
    }

    public override void Leave(BaseWnd Next) {
        // Hands control to the next window (null here), then destroys this window's GameObject.
        m_MainScreenControll.LoadNextWnd(Next);
        Destroy(gameObject);
    }
}
