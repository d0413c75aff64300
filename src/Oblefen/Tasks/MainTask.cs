/*
 * Keeps the client's cached player state in GData.PlayerParams in step with server messages and
 * moves the main screen's windows in response. Most M2C_ handlers unpack a protocol payload into
 * its message type, then update shared dictionaries of heroes, items, friends, mails, awards and
 * raid bosses. They then refresh the player display through m_MainScreenControll.UpdatePlayer and
 * hand the result to the current window when it has the expected type. The main screen is built
 * hidden when the task is added and shown when the player's own data arrives; many handlers
 * dereference m_MainScreenControll without a check, so it must exist before they run. Battle
 * creation, result and finish swap the current window through LoadNextWnd, and several handlers
 * clear the global UI lock MainScreenControll.g_Lock once a response is applied.
 */
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.Tasks;
using TELRELIN.Tasks.Base;

using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json;

namespace Oblefen.Tasks
{
    /// <summary>//
    /// 主任务
    /// </summary>
    public class MainTask : Task
    {
        public const int Message_Protocol = 23000;
        /// <summary>
        /// The main screen controller that almost every handler goes through. Within this class it
        /// is assigned only in ShowMainScreen, and its game object is destroyed in OnRelease.
        /// Handlers read its m_NowWnd to decide which window, if any, hears about a message.
        /// </summary>
        public MainScreenControll m_MainScreenControll;
        /// <summary>
        /// Per-frame callback run from LateUpdate; while it is null nothing runs. OnAddTask sets
        /// it, and D_ConnectIDLEUpDate clears it from inside its own call once no network task can
        /// be found.
        /// </summary>
        private delegateMethod m_lateUpdateHandler;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="priority"></param>
        public MainTask(int priority)
            : base(TaskType.MainTask, priority)
        { }

        /// <summary>
        /// 加入任务
        /// </summary>
        public override void OnAddTask()
        {
            // The late-update handler is set up when the task is added; it drops itself once the
            // network task is gone.
            m_lateUpdateHandler = new delegateMethod(D_ConnectIDLEUpDate);
            // The screen is built only when none exists yet, so adding the task again keeps the
            // screen that is already there.
            if (m_MainScreenControll == null)
            {
                // The main screen is built at once but kept hidden until the player's own data
                // arrives.
                ShowMainScreen();
                // Because the screen is hidden here, the SetActive(true) in M2C_SelfData is what
                // first makes it visible.
                m_MainScreenControll.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 释放
        /// </summary>
        public override void OnRelease()
        {
            // The check matters because ShowMainScreen leaves the field unset when no main panel
            // exists, so there may be nothing to destroy.
            if (m_MainScreenControll != null)
            {
                // Destroying the game object also takes the MainScreenControll component attached
                // to it.
                Object.Destroy(m_MainScreenControll.gameObject);
            }
        }

        /// <summary>
        /// Forwards to m_lateUpdateHandler only while it is set. The null check is needed because
        /// the handler can clear the field during its own call, and the next frame must then skip
        /// it.
        /// </summary>
        public override void LateUpdate()
        {
            if (m_lateUpdateHandler != null)
            {
                m_lateUpdateHandler();
            }
        }

        /// <summary>
        /// Looks up the network task through GData on every call, so a task removed between frames
        /// is noticed on the next frame.
        /// </summary>
        private void D_ConnectIDLEUpDate()
        {
            // Without a network task the per-frame check is switched off for good.
            NetworkTask task = GData.GetTask(TaskType.NetworkTask) as NetworkTask;
            // The as cast also gives null when the task registered under TaskType.NetworkTask is
            // not a NetworkTask, and that switches the handler off in the same way.
            if (task == null)
            {
                m_lateUpdateHandler = null;
                return;
            }

            switch (task.ConnectStatus)
            {
                case ConnectStatus.IDLE:
                case ConnectStatus.Connecting:
                case ConnectStatus.Connected:
                    break;
                case ConnectStatus.FailedConnect:
                case ConnectStatus.DisConnected:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 消息件处理
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public override object HandleMessage(Message msg)
        {
            return null;
        }

        /// <summary>
        /// 角色数据
        /// </summary>
        /// <param name="protocol"></param>
        public void M2C_SelfData(ProtocolBase protocol)
        {
            //解析协议
            M2C_SelfData recvparam = new M2C_SelfData();
            // The first player data shows the main screen and leaves the switching transition.
            recvparam.Unpack(protocol.Data);

            // The player data is stored before the screen is built or refreshed, so UpdatePlayer
            // reads the new values.
            GData.PlayerParams.LoadSelfData(recvparam);
            // Normally the screen already exists from OnAddTask. It is rebuilt here only if it is
            // missing, for example after its game object was destroyed.
            if (m_MainScreenControll == null)
            {
                ShowMainScreen();
            }
            // UpdatePlayer runs before SetActive(true), so the screen first appears with the
            // values that were just loaded.
            m_MainScreenControll.UpdatePlayer();
            m_MainScreenControll.gameObject.SetActive(true);

            // M2C_CreateBattle ends with the same call once its window swap is done.
            MarkSwitching.Back();
        }

        /// <summary>
        /// 好友信息
        /// </summary>
        /// <param name="protocol"></param>
        public void M2C_RequestFriendInfo(ProtocolBase protocol)
        {
            //解析协议
            M2C_RequestFriendInfo recvparam = new M2C_RequestFriendInfo();
            recvparam.Unpack(protocol.Data);
        }

        /// <summary>
        /// 邮件
        /// </summary>
        /// <param name="protocol"></param>
        public void M2C_PlayerMail(ProtocolBase protocol)
        {
            //解析协议
            M2C_PlayerMail recvparam = new M2C_PlayerMail();
            recvparam.Unpack(protocol.Data);

            // Only playerMailDBData is passed on. The read, lock and delete handlers below then
            // find single mails by UniqID in GData.PlayerParams.m_Mails.
            GData.PlayerParams.LoadMail(recvparam.playerMailDBData);
        }

        /// <summary>
        /// 读邮件
        /// </summary>
        /// <param name="protocol"></param>
        public void M2C_ReadMail(ProtocolBase protocol)
        {
            //解析协议
            M2C_ReadMail recvparam = new M2C_ReadMail();
            recvparam.Unpack(protocol.Data);

            M2C_DB_MAIL_DATA pRawMail = null;
            // The mail may not be cached; the window is then still told, with a null mail.
            if (GData.PlayerParams.m_Mails.TryGetValue(recvparam.UniqID, out pRawMail))
            {
                // The read flag is set on the cached object itself, so anything else holding that
                // same mail reference sees the change.
                pRawMail.SetRead(true);
            }

           // The mail window is told only if it is the current window; otherwise the cache change
           // is all that happens.
           if(m_MainScreenControll.m_NowWnd is ReceiveMailControll)
           {
                ReceiveMailControll pControll = (ReceiveMailControll)m_MainScreenControll.m_NowWnd;
                pControll.M2C_ReadMail(recvparam, pRawMail);
           }
        }

        /// <summary>
        /// 资源，体力、金钱、声望
        /// </summary>
        /// <param name="protocol"></param>
        public void M2C_Resources(ProtocolBase protocol)
        {
            //解析协议
            M2C_Resources recvparam = new M2C_Resources();
            recvparam.Unpack(protocol.Data);
            GData.PlayerParams.LoadResources(recvparam);
            // Refreshes the player display from the resources just loaded.
            m_MainScreenControll.UpdatePlayer();
        }

        /// <summary>
        /// 显示提示的框体
        /// </summary>
        /// <param name="protocol"></param>
        public void M2C_Note(ProtocolBase protocol)
        {
            //解析协议
            M2C_Note recvparam = new M2C_Note();
            recvparam.Unpack(protocol.Data);

            // The note id is looked up in the string table. A null result is allowed here and is
            // handled by the checks below.
            _STRINGDATA_ pStrdata = _GAMEDATA_<uint, _STRINGDATA_>.GetData(recvparam.uNoteID);
            // A note is shown when either a string-table entry exists or parameters were sent.
            // With no entry, the text is just the first parameter, formatted through "{0}".
            if (pStrdata == null && recvparam.Params.Length <= 0)
            {
                return;
            }

            // bShowTitle picks the dialog title: string entry 1022 when set, a single space
            // otherwise. Both branches build the body text the same way.
            if (recvparam.bShowTitle)
            {
                // Example: with an entry "{0} got {1}" and Params {"A", 3}, the body becomes "A
                // got 3"; string.Format ignores any extra parameters. Both button callbacks are
                // IsCancel, so neither button triggers a follow-up action.
                CommonAskWnd.CreateCommonAskWnd(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(1022).pString, string.Format(pStrdata == null ? "{0}" : pStrdata.pString, recvparam.Params), IsCancel, IsCancel);
            }
            else
            {
                CommonAskWnd.CreateCommonAskWnd(" ", string.Format(pStrdata == null ? "{0}" : pStrdata.pString, recvparam.Params), IsCancel, IsCancel);
            }
        }

        /// <summary>
        /// Confirm and cancel callback that only closes the dialog; returning true lets the dialog
        /// close.
        /// </summary>
        private bool IsCancel()
        {
            return true;
        }

        /// <summary>
        /// 英雄数据
        /// </summary>
        /// <param name="protocol"></param>
        public void M2C_Heros(ProtocolBase protocol)
        {
            //解析协议
            M2C_Heros recvparam = new M2C_Heros();
            recvparam.Unpack(protocol.Data);
            // Every received hero is removed before any is added, so a hero already cached is
            // replaced rather than making Add throw on a duplicate key.
            foreach (DB_HERO_DATA pRecvHero in recvparam.heros)
            {
                GData.PlayerParams.m_Heros.Remove(pRecvHero.uniqID);
            }

            // The equip-to-hero entries of the heroes in this message are dropped and rebuilt from
            // this message; entries of other heroes are kept.
            foreach (var key in GData.PlayerParams.m_HeroItems.Where(x => recvparam.heros.Any(h => h.uniqID == x.Value)).Select(x => x.Key).ToList())
                GData.PlayerParams.m_HeroItems.Remove(key);
            // One out variable is shared by both slots of every hero; each TryGetValue overwrites
            // it before it is read.
            DB_ITEM_DATA pEquipAttr = null;
            foreach (DB_HERO_DATA pRecvHero in recvparam.heros)
            {
                // Heroes are added in message order. A uniqID that appears twice in one message
                // reaches Add twice, and Add rejects the second one because of the duplicate key.
                GData.PlayerParams.m_Heros.Add(pRecvHero.uniqID, pRecvHero);

                // For Equip
                if (pRecvHero.equip1 != 0)
                    GData.PlayerParams.m_HeroItems[pRecvHero.equip1] = pRecvHero.uniqID;
                // Zero means an empty slot. The indexer overwrites any entry already held for the
                // item, so an item listed on two heroes in one message ends up mapped to the later
                // hero.
                if (pRecvHero.equip2 != 0)
                    GData.PlayerParams.m_HeroItems[pRecvHero.equip2] = pRecvHero.uniqID;

                // Equipment attributes are copied from the item cache only when items have already
                // arrived; if heroes come first, M2C_Items fills these attributes in later.
                if (GData.PlayerParams.m_Items.Count > 0)
                {
                    // Example: a hero with equip1 = 501 and item 501 in the cache gets that item's
                    // Attr. If 501 is not cached, Equip1Attr keeps whatever the received hero
                    // object carried.
                    if (pRecvHero.equip1 != 0 && GData.PlayerParams.m_Items.TryGetValue(pRecvHero.equip1, out pEquipAttr))
                        pRecvHero.Equip1Attr = pEquipAttr.Attr;

                    if (pRecvHero.equip2 != 0 && GData.PlayerParams.m_Items.TryGetValue(pRecvHero.equip2, out pEquipAttr))
                        pRecvHero.Equip2Attr = pEquipAttr.Attr;
                }
            }

            // The display refresh is skipped when no main screen exists.
            if (m_MainScreenControll != null)
                m_MainScreenControll.UpdatePlayer();

            // A current VestigesWndControll is told to set its leader again, now from the updated
            // hero table.
            if (m_MainScreenControll.m_NowWnd is VestigesWndControll)
                ((VestigesWndControll)m_MainScreenControll.m_NowWnd).SetLeader();
        }

        /// <summary>
        /// 物品数据
        /// </summary>
        /// <param name="protocol"></param>
        public void M2C_Items(ProtocolBase protocol)
        {
            //解析协议
            M2C_Items recvparam = new M2C_Items();
            recvparam.Unpack(protocol.Data);
            // Two passes, remove then add, so received items replace cached ones without a
            // duplicate-key exception.
            foreach (DB_ITEM_DATA pRecvItem in recvparam.items)
            {
                GData.PlayerParams.m_Items.Remove(pRecvItem.UniqID);
            }

            // The stored objects are the received instances, so the hero refresh below copies Attr
            // from these new objects.
            foreach (DB_ITEM_DATA pRecvItem in recvparam.items)
            {
                GData.PlayerParams.m_Items.Add(pRecvItem.UniqID, pRecvItem);
            }

            // Items can arrive after heroes, so every cached hero's equip attributes are refreshed
            // against the newly stored items; an id missing from the item table leaves the old
            // attribute untouched.
            DB_ITEM_DATA pEquipAttr = null;
            // Every cached hero is scanned, not only those wearing the received items, so this
            // pass grows with the size of the hero table.
            if (GData.PlayerParams.m_Heros.Count > 0)
            {
                // Hero objects are changed in place while Values is being enumerated. That is
                // allowed because no keys are added or removed during the loop.
                foreach (DB_HERO_DATA pRecvHero in GData.PlayerParams.m_Heros.Values)
                {
                    if (pRecvHero.equip1 != 0 && GData.PlayerParams.m_Items.TryGetValue(pRecvHero.equip1, out pEquipAttr))
                        pRecvHero.Equip1Attr = pEquipAttr.Attr;

                    if (pRecvHero.equip2 != 0 && GData.PlayerParams.m_Items.TryGetValue(pRecvHero.equip2, out pEquipAttr))
                        pRecvHero.Equip2Attr = pEquipAttr.Attr;
                }
            }

            // The refresh is guarded, so items can be processed before the main screen exists.
            if (m_MainScreenControll != null)
                m_MainScreenControll.UpdatePlayer();
        }

        /// <summary>
        /// 创建战斗
        /// </summary>
        /// <param name="protocol"></param>
        public void M2C_CreateBattle(ProtocolBase protocol)
        {
            //解析协议
            M2C_CreateBattle recvparam = new M2C_CreateBattle();
            recvparam.Unpack(protocol.Data);

            // The overload below takes an already parsed message, so the same battle setup runs
            // whether or not a raw protocol was received.
            M2C_CreateBattle(recvparam);
        }

        /// <summary>
        /// Sets up a battle in a fixed order: guard checks, memory cleanup, seeding the stage
        /// record, copying equipment attributes, creating the dialog, creating the battle window,
        /// swapping windows, and finally music and battle start. It returns without doing anything
        /// when a battle window is already current or when the point id is not in the point table.
        /// </summary>
        public void M2C_CreateBattle(M2C_CreateBattle protocol)
        {
            // A second create message while the battle window is already open is ignored, so one
            // battle window exists at a time.
            if (m_MainScreenControll.m_NowWnd is BattleWnd)
                return;

            // protocol.point is looked up in the point table, and the same lookup is repeated when
            // the battle window is given its point data.
            _POINTDATA_ pPoint = _GAMEDATA_<uint, _POINTDATA_>.GetData(protocol.point);
            if (pPoint == null)
                return;

            // Unused assets are unloaded and a collection is forced before the battle window is
            // instantiated, to free memory first.
            Resources.UnloadUnusedAssets();
            // Resources.UnloadUnusedAssets returns an asynchronous operation that is not awaited
            // here, so this collection does not wait for the unload to finish.
            System.GC.Collect();

            // A zero-count record is seeded for a stage never played, stamped with the current
            // server time, so later lookups by stage id find an entry.
            if (!GData.PlayerParams.m_PointRecords.ContainsKey(pPoint.id))
            {
                DB_POINT_RECORD record = new DB_POINT_RECORD();
                record.point = pPoint.id;
                record.count = 0;
                // The stamp is GData.ServerTime in ticks, the same unit used for the friend
                // cooldown set further down.
                record.update_time = GData.ServerTime.Ticks;
                GData.PlayerParams.m_PointRecords.Add(pPoint.id, record);
            }

            // Battle heroes take their equipment attributes from the items in this message, not
            // from the player's cache, because they may belong to a friend or another player.
            foreach (DB_HERO_DATA hero in protocol.heros)
            {
                if (hero.equip1 != 0)
                {
                    // Items is turned into a list for every lookup. A missing id leaves the hero's
                    // attribute as it was received. Example: a hero with equip1 = 77 and an item
                    // with UniqID 77 in the message takes that item's Attr.
                    DB_ITEM_DATA equip = protocol.Items.ToList().Find(x => x.UniqID == hero.equip1);

                    if (equip != null)
                        hero.Equip1Attr = equip.Attr;
                }
                if (hero.equip2 != 0)
                {
                    DB_ITEM_DATA equip = protocol.Items.ToList().Find(x => x.UniqID == hero.equip2);

                    if (equip != null)
                        hero.Equip2Attr = equip.Attr;
                }
            }

            // The pre-battle dialog opens only when the seed differs from the one stored under
            // "BattleSeed", so it is not shown again for the same battle. It is created hidden and
            // shown only after the battle window is in place.
            if (pPoint.BeforeDialog > 0 && PlayerPrefs.GetInt("BattleSeed", 0) != protocol.seed)
            {
                DialogWnd.CreateDialogWnd(pPoint.BeforeDialog, true);
                if (DialogWnd.g_Instance != null)
                    DialogWnd.g_Instance.gameObject.SetActive(false);
            }

            // The battle window prefab is loaded through GData.dataLoadManager and instantiated.
            // The component is read from the new object, while the later steps work through
            // BattleWnd.g_Instance.
            GameObject wnd = Object.Instantiate(GData.dataLoadManager.LoadObject("THSGUIEx/BattleWnd/BattleWnd")) as GameObject;
            BattleWnd pBattleWnd = wnd.GetComponent<BattleWnd>();
            // The window gets the point data, looked up again by id, and the full message. The
            // message's heroes already carry the equipment attributes filled in above, so that
            // copying has to come first.
            pBattleWnd.M2C_CreateBattle(_GAMEDATA_<uint, _POINTDATA_>.GetData(protocol.point), protocol);
            // When the new window has set g_Instance, its local position is reset to its parent's
            // origin.
            if (BattleWnd.g_Instance != null)
                BattleWnd.g_Instance.transform.localPosition = Vector3.zero;

            // Fighting beside a friend puts that friend on a one-hour cooldown measured in
            // server-time ticks.
            if (GData.PlayerParams.m_Friends.ContainsKey(protocol.FriendID))
                GData.PlayerParams.m_Friends[protocol.FriendID].ColdTime = GData.ServerTime.AddHours(1.0).Ticks;

            // With no current window the battle window becomes the current window directly;
            // otherwise the current window is hidden and the battle window is pushed through
            // LoadNextWnd.
            if (m_MainScreenControll.m_NowWnd == null)
            {
                BattleWnd.g_Instance.gameObject.SetActive(true);
                m_MainScreenControll.m_NowWnd = BattleWnd.g_Instance;
                // m_Instance is pointed at the window's own game object because later window swaps
                // read m_Instance to hide the current window, as the else branch does.
                m_MainScreenControll.m_NowWnd.m_Instance = m_MainScreenControll.m_NowWnd.gameObject;
                m_MainScreenControll.LoadNextWnd(null);
            }
            else
            {
                // The previous window's root object is only hidden, not destroyed, and LoadNextWnd
                // receives just the battle window.
                if (m_MainScreenControll.m_NowWnd.m_Instance != null)
                    m_MainScreenControll.m_NowWnd.m_Instance.SetActive(false);

                BattleWnd.g_Instance.gameObject.SetActive(true);
                m_MainScreenControll.LoadNextWnd(BattleWnd.g_Instance);
            }

            // The dialog is shown only now, after the battle window is active, so it draws above
            // it.
            if (DialogWnd.g_Instance != null)
                DialogWnd.g_Instance.gameObject.SetActive(true);

            // Releases the global UI lock so input is accepted once the battle is on screen.
            MainScreenControll.g_Lock = false;

            m_MainScreenControll.OnMusic();
            // BattleStart runs after the lock is released and the dialog is shown, so the battle
            // begins with input enabled.
            m_MainScreenControll.BattleStart();

            MarkSwitching.Back();
        }

        /// <summary>
        /// 战斗结果
        /// </summary>
        /// <param name="protocol"></param>
        public void M2C_BattleResult(ProtocolBase protocol)
        {
            //解析协议
            M2C_BattleResult recvparam = new M2C_BattleResult();
            recvparam.Unpack(protocol.Data);

            M2C_BattleResult(recvparam);
        }

        /// <summary>
        /// Applies a battle result. Resources and the stage record are replaced only when the
        /// message has them, the first raid boss entry is stored, and the result screen takes over
        /// when the battle window is still current.
        /// </summary>
        public void M2C_BattleResult(M2C_BattleResult recvparam)
        {
            if (recvparam.resources != null)
            {
                // resources is optional in the message; when it is null the cached resources stay
                // as they are.
                GData.PlayerParams.LoadResources(recvparam.resources);
            }
            
            if (recvparam.point_record != null)
            {
                // Remove then Add replaces the stage record. This also overwrites the zero-count
                // record that M2C_CreateBattle seeds for a first play.
                if (GData.PlayerParams.m_PointRecords.ContainsKey(recvparam.point_record.point))
                    GData.PlayerParams.m_PointRecords.Remove(recvparam.point_record.point);
                GData.PlayerParams.m_PointRecords.Add(recvparam.point_record.point, recvparam.point_record);
            }

            // Only the first raid boss entry is used; it is stored under the player's own invite
            // id, replacing any earlier entry.
            if (recvparam.RaidBoss.Length > 0)
            {
                GData.PlayerParams.m_RaidBosses.Remove(GData.PlayerParams.m_pInviteId);
                GData.PlayerParams.m_RaidBosses.Add(GData.PlayerParams.m_pInviteId, recvparam.RaidBoss[0]);
            }

            // The result screen is shown only if the battle window is still current. The current
            // window is set to null before loading it so the battle window is not pushed back onto
            // the stack.
            if (m_MainScreenControll.m_NowWnd is BattleWnd)
            {
                // Unlike the battle window, the result screen is loaded through Resources.Load
                // rather than through dataLoadManager.
                GameObject wnd = Object.Instantiate(Resources.Load("THSGUIEx/BattleWnd/CalculationWnd")) as GameObject;
                CalculationWnd pCalculationWnd = wnd.GetComponent<CalculationWnd>();
                pCalculationWnd.m_Instance = pCalculationWnd.gameObject;
                // The battle window is passed to SetData and is not destroyed here. BattleFinish
                // destroys a battle window only when it is still the current window.
                pCalculationWnd.SetData(recvparam, m_MainScreenControll.m_NowWnd as BattleWnd);
                // The result screen stays hidden until LoadNextWnd takes it over.
                pCalculationWnd.gameObject.SetActive(false);

                // 因为已经进入结算了所以不能直接使用:M_MainScreenControll.OnReturn(),不然会跳过结算
                m_MainScreenControll.m_NowWnd = null;
                m_MainScreenControll.LoadNextWnd(pCalculationWnd);
            }

            // This runs even when no result screen was opened, so the resources loaded above are
            // shown in either case.
            m_MainScreenControll.UpdatePlayer();
            m_MainScreenControll.OnMusic();
        }

        /// <summary>
        /// 战斗结束
        /// </summary>
        public void M2C_BattleFinish(ProtocolBase protocol)
        {
            // The actual teardown runs as a callback of the switching transition, not right away.
            MarkSwitching.CreateSwitching(BattleFinish, true);
        }

        /// <summary>
        /// Runs when the switching transition calls back. It picks one of two ways out of a battle
        /// and then switches the music in every case.
        /// </summary>
        private void BattleFinish()
        {
            // In PVP the battle window is left through the ruins screen when the top of the window
            // stack is the PVP fight tip; otherwise a plain battle window is destroyed and the
            // next window on the stack is loaded.
            if (GData.PlayerParams.m_PVP != null && m_MainScreenControll.m_WndStack.Peek() is PVPFightTipControl)
            {
                // Only reached with m_PVP set, because && stops early otherwise. In that case the
                // window stack must not be empty, since Stack.Peek throws on an empty stack.
                m_MainScreenControll.VestigesOnClick();
            }
            else if (m_MainScreenControll.m_NowWnd is BattleWnd)
            {
                Object.Destroy(m_MainScreenControll.m_NowWnd.gameObject);
                m_MainScreenControll.LoadNextWnd(null);
            }

            m_MainScreenControll.OnMusic();
        }

        public void M2C_ModifyFlag(ProtocolBase protocol)
        {
            M2C_ModifyFlag recvparam = new M2C_ModifyFlag();
            recvparam.Unpack(protocol.Data);

            // The whole flag word is replaced with the server value, whereas M2C_FinishTutorial
            // ORs a single bit into it.
            GData.PlayerParams.m_uFlag = recvparam.flag;
        }

        public void M2C_UpdatePoint(ProtocolBase protocol)
        {
            M2C_UpdatePoint recvparam = new M2C_UpdatePoint();
            recvparam.Unpack(protocol.Data);

            // Here the message carries only points, which are handed to LoadPoints as a whole.
            GData.PlayerParams.LoadPoints(recvparam);
        }

        public void M2C_Government(ProtocolBase protocol)
        {
            //解析协议
            M2C_Government recvparam = new M2C_Government();

            recvparam.Unpack(protocol.Data);
            GData.PlayerParams.LoadGovernment(recvparam.governmentlist);
        }

        public void M2C_FriendIDSearch(ProtocolBase protocol)
        {
            //解析协议
            M2C_FriendIDSearch recvparam = new M2C_FriendIDSearch();
            recvparam.Unpack(protocol.Data);

            if (m_MainScreenControll.m_NowWnd is IDSearchControll)
            {
                IDSearchControll pControll = (IDSearchControll)m_MainScreenControll.m_NowWnd;
                // The search result is turned into a friend record that only the window receives;
                // it is not added to m_Friends.
                M2C_DB_FRIEND_DATA pFriend = new M2C_DB_FRIEND_DATA();
                pFriend.pFriendName = recvparam.name;
                pFriend.pFriendID = recvparam.invite_id;
                pFriend.Leader = recvparam.Leader;
                pFriend.lLoginTime = recvparam.login_time;
                pFriend.cLevel = recvparam.level;
                pControll.SearchResponse(pFriend);
            }
        }

        public void M2C_AddFriendApply(ProtocolBase protocol)
        {
            //解析协议
            M2C_AddFriendApply recvparam = new M2C_AddFriendApply();
            recvparam.Unpack(protocol.Data);

            if (m_MainScreenControll.m_NowWnd is IDSearchControll)
            {
                IDSearchControll pControll = (IDSearchControll)m_MainScreenControll.m_NowWnd;
                // IsSucced and pMsg are passed straight through to the window. The friend list
                // itself does not change on this message.
                pControll.AddFriendResponse(recvparam.IsSucced,recvparam.pMsg);
            }
        }

        public void M2C_GetCheckFriend(ProtocolBase protocol)
        {
            //解析协议
            M2C_GetCheckFriend recvparam = new M2C_GetCheckFriend();
            recvparam.Unpack(protocol.Data);

            GData.PlayerParams.LoadCheckFriendList(recvparam.CheckFriends);
        }

        public void M2C_CheckAdd(ProtocolBase protocol)
        {
            //解析协议
            M2C_CheckAdd recvparam = new M2C_CheckAdd();
            recvparam.Unpack(protocol.Data);

            // The pending request is removed whatever the answer; the friend is added only if the
            // request was both agreed and confirmed as added.
            if (GData.PlayerParams.m_CheckFriendList.ContainsKey(recvparam.Friend.pFriendID))
            {
                GData.PlayerParams.m_CheckFriendList.Remove(recvparam.Friend.pFriendID);
            }

            if (recvparam.IsAgree && recvparam.IsAdd)
            {
                GData.PlayerParams.AddFriend(recvparam.Friend);
            }

            // The mail window receives the full message whether the request was agreed or not.
            if (m_MainScreenControll.m_NowWnd is ReceiveMailControll)
            {
                ReceiveMailControll pControll = (ReceiveMailControll)m_MainScreenControll.m_NowWnd;
                pControll.CheckAddResponse(recvparam);
            }
        }

        public void M2C_GetFriend(ProtocolBase protocol)
        {
            //解析协议
            M2C_GetFriend recvparam = new M2C_GetFriend();
            recvparam.Unpack(protocol.Data);

            GData.PlayerParams.LoadFriend(recvparam.FriendList);
        }

        public void M2C_DelFriend(ProtocolBase protocol)
        {
            //解析协议
            M2C_DelFriend recvparam = new M2C_DelFriend();
            recvparam.Unpack(protocol.Data);

            // A friend id that is not cached is ignored, but the detail window is still notified.
            if (GData.PlayerParams.m_Friends.ContainsKey(recvparam.pFriendID))
            {
                GData.PlayerParams.m_Friends.Remove(recvparam.pFriendID);
            }
            
            if (m_MainScreenControll.m_NowWnd is HeroDetail)
            {
                HeroDetail pControll = (HeroDetail)m_MainScreenControll.m_NowWnd;
                pControll.FriendDeleteResponse();
            }
        }

        public void M2C_DrawCard(ProtocolBase protocol)
        {
            //解析协议
            M2C_DrawCard recvparam = new M2C_DrawCard();
            recvparam.Unpack(protocol.Data);

            // Resources and points from the draw are loaded before the draw window reacts and
            // before UpdatePlayer, so both see the new totals.
            GData.PlayerParams.LoadResources(recvparam.Resource);
            GData.PlayerParams.LoadPoints(recvparam.Point);

            if (m_MainScreenControll.m_NowWnd is DrawPageControl)
            {
                DrawPageControl pControll = (DrawPageControl)m_MainScreenControll.m_NowWnd;
                pControll.DrawResponse(recvparam.heros);
            }

            m_MainScreenControll.UpdatePlayer();

            m_MainScreenControll.OnMusic();
        }

        public void M2C_EnergyResume(ProtocolBase protocol)
        {
            M2C_EnergyResume recvparam = new M2C_EnergyResume();
            recvparam.Unpack(protocol.Data);

            // Energy recovery loads resources and points, refreshes the display, shows string
            // entry 511 and then clears the lock.
            GData.PlayerParams.LoadResources(recvparam.resources);
            GData.PlayerParams.LoadPoints(recvparam.points);
            m_MainScreenControll.UpdatePlayer();
            // No callbacks are passed here, unlike the dialogs created with IsCancel.
            CommonAskWnd.CreateCommonAskWnd(string.Empty,  TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(511).pString);

            MainScreenControll.g_Lock = false;
        }

        public void M2C_BattleReborn(ProtocolBase protocol)
        {
            M2C_BattleReborn recvparam = new M2C_BattleReborn();
            recvparam.Unpack(protocol.Data);

            // Only points are reloaded here. The rest of the message goes to the battle window
            // when that window is current.
            GData.PlayerParams.LoadPoints(recvparam.points);

            m_MainScreenControll.UpdatePlayer();

            if (m_MainScreenControll.m_NowWnd is BattleWnd)
                (m_MainScreenControll.m_NowWnd as BattleWnd).M2C_BattleReborn(recvparam);
        }

        public void M2C_FenceExpand(ProtocolBase protocol)
        {
            M2C_FenceExpand recvparam = new M2C_FenceExpand();
            recvparam.Unpack(protocol.Data);

            GData.PlayerParams.LoadPoints(recvparam.point);
            // The new hero limit replaces the old one rather than being added to it.
            GData.PlayerParams.m_nHeroLimit = recvparam.limit;
            m_MainScreenControll.UpdatePlayer();
            CommonAskWnd.CreateCommonAskWnd(string.Empty, TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(514).pString);

            MainScreenControll.g_Lock = false;
        }

        public void M2C_ItemExpand(ProtocolBase protocol)
        {
            M2C_ItemExpand recvparam = new M2C_ItemExpand();
            recvparam.Unpack(protocol.Data);

            GData.PlayerParams.LoadPoints(recvparam.point);
            // The item limit is replaced with the server value, following the same pattern as the
            // hero limit.
            GData.PlayerParams.m_nItemLimit = recvparam.limit;
            m_MainScreenControll.UpdatePlayer();
            CommonAskWnd.CreateCommonAskWnd(string.Empty, TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(517).pString);

            MainScreenControll.g_Lock = false;
        }

        public void M2C_FriendExpand(ProtocolBase protocol)
        {
            M2C_FriendExpand recvparam = new M2C_FriendExpand();
            recvparam.Unpack(protocol.Data);

            GData.PlayerParams.LoadPoints(recvparam.point);
            // m_nFriendLimitEx is replaced with the server value.
            GData.PlayerParams.m_nFriendLimitEx = recvparam.limit;
            m_MainScreenControll.UpdatePlayer();
            CommonAskWnd.CreateCommonAskWnd(string.Empty, TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(520).pString);
        }

        public void M2C_RequestMate(ProtocolBase protocol)
        {
            M2C_RequestMate recvparam = new M2C_RequestMate();
            recvparam.Unpack(protocol.Data);
            // RequestMate and SetStanger both get the whole message before any window is told.
            GData.PlayerParams.RequestMate(recvparam);
            GData.PlayerParams.SetStanger(recvparam);
            // The three window types are checked in order and only the first match is notified;
            // any other current window gets nothing.
            if (m_MainScreenControll.m_NowWnd is VestigesPointControll)
            {
                VestigesPointControll pControll = (VestigesPointControll)m_MainScreenControll.m_NowWnd;
                pControll.RequestMateResponse();
            }
            else if (m_MainScreenControll.m_NowWnd is WorldBossSet)
            {
                WorldBossSet pControll = (WorldBossSet)m_MainScreenControll.m_NowWnd;
                pControll.RequestMateResponse();
            }
            else if(m_MainScreenControll.m_NowWnd is BossDetail)
            {
                BossDetail pControll = (BossDetail)m_MainScreenControll.m_NowWnd;
                pControll.RequestMateResponse();
            }
        }

        public void M2C_BattleGetAdventurer(ProtocolBase protocol)
        {
        }

        public void M2C_BuyMarket(ProtocolBase protocol)
        {
            M2C_BuyMarket recvparam = new M2C_BuyMarket();
            recvparam.Unpack(protocol.Data);
            GData.PlayerParams.LoadResources(recvparam.resources);
            // Bought heroes, and after them bought items, each use the two-pass replace: every
            // received id is removed first, then each is added. An id already cached is therefore
            // replaced rather than making Add throw.
            foreach (DB_HERO_DATA hero in recvparam.heros.heros)
            {
                GData.PlayerParams.m_Heros.Remove(hero.uniqID);
            }
            foreach (DB_HERO_DATA hero in recvparam.heros.heros)
            {
                GData.PlayerParams.m_Heros.Add(hero.uniqID, hero);
            }
            foreach (DB_ITEM_DATA item in recvparam.items.items)
            {
                GData.PlayerParams.m_Items.Remove(item.UniqID);
            }
            foreach (DB_ITEM_DATA item in recvparam.items.items)
            {
                GData.PlayerParams.m_Items.Add(item.UniqID, item);
            }
            m_MainScreenControll.UpdatePlayer();

            // String entry 535 is shown once both caches have been updated.
            CommonAskWnd.CreateCommonAskWnd(string.Empty, TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(535).pString);
        }

        public void M2C_SellHeros(ProtocolBase protocol)
        {
            M2C_SellHeros recvparam = new M2C_SellHeros();
            recvparam.Unpack(protocol.Data);
            // Sold heroes are removed, and so are the map entries of the items they wore.
            GData.PlayerParams.m_lMoney = recvparam.Money;
            m_MainScreenControll.UpdatePlayer();
            // Sold heroes are removed by uniqID; an id that is not cached is simply skipped by
            // Remove.
            foreach (long lUniqID in recvparam.heros)
            {
                GData.PlayerParams.m_Heros.Remove(lUniqID);
            }

            // Only m_HeroItems entries are removed here. The items themselves stay in m_Items, now
            // without an owner.
            foreach (long lUniqID in recvparam.items)
            {
                if (GData.PlayerParams.m_HeroItems.ContainsKey(lUniqID))
                    GData.PlayerParams.m_HeroItems.Remove(lUniqID);
            }

            // The sound plays whether or not the sell window is current.
            NGUITools.PlaySound(GData.dataLoadManager.LoadAsAudioClip("Data/snd906") as AudioClip);
            if (m_MainScreenControll.m_NowWnd is SellTipControl)
            {
                SellTipControl pControll = (SellTipControl)m_MainScreenControll.m_NowWnd;
                pControll.SellResponse();
            }
        }

        public void M2C_TalkToHero(ProtocolBase protocol)
        {
            M2C_TalkToHero recvparam = new M2C_TalkToHero();
            recvparam.Unpack(protocol.Data);

            DB_HEROBOOK_DATA pData = new DB_HEROBOOK_DATA();
            if (GData.PlayerParams.m_HeroBookList.TryGetValue(recvparam.hero, out pData))
            {
            }
        }

        public void M2C_GiftToHero(ProtocolBase protocol)
        {
            M2C_GiftToHero recvparam = new M2C_GiftToHero();
            recvparam.Unpack(protocol.Data);

            // The gifted item leaves the item cache; removing an unknown id just returns false.
            GData.PlayerParams.m_Items.Remove(recvparam.gift);
        }

        public void M2C_SellItems(ProtocolBase protocol)
        {
            M2C_SellItems recvparam = new M2C_SellItems();
            recvparam.Unpack(protocol.Data);

            // Money is set to the server total, and the display refresh runs before the sold items
            // leave the cache.
            GData.PlayerParams.m_lMoney = recvparam.money;
            m_MainScreenControll.UpdatePlayer();

            // Each sold id is removed from m_Items; an id that is not cached changes nothing.
            foreach (long lUniqueID in recvparam.items)
            {
                GData.PlayerParams.m_Items.Remove(lUniqueID);
            }

            if (m_MainScreenControll.m_NowWnd is ItemSellTipControl)
            {
                ItemSellTipControl pControll = (ItemSellTipControl)m_MainScreenControll.m_NowWnd;
                pControll.SellResponse();
            }
        }

        public void M2C_CombineItems(ProtocolBase protocol)
        {
            M2C_CombineItems recvparam = new M2C_CombineItems();
            recvparam.Unpack(protocol.Data);

            // The upgraded item replaces the cached one only when it is already cached. An eater
            // that is not cached is not added.
            if (GData.PlayerParams.m_Items.ContainsKey(recvparam.eater.UniqID))
            {
                GData.PlayerParams.m_Items[recvparam.eater.UniqID] = recvparam.eater;
            }
            GData.PlayerParams.m_lMoney = recvparam.money;
            m_MainScreenControll.UpdatePlayer();

            // Each consumed id in foods is dropped from the item cache.
            foreach (long lUniqueID in recvparam.foods)
            {
                if (GData.PlayerParams.m_Items.ContainsKey(lUniqueID))
                    GData.PlayerParams.m_Items.Remove(lUniqueID);
            }

            if (m_MainScreenControll.m_NowWnd is ItemEatTipControl)
            {
                ItemEatTipControl pControll = (ItemEatTipControl)m_MainScreenControll.m_NowWnd;
                pControll.EatResponse();
            }
        }

        public void M2C_UpgradeItem(ProtocolBase protocol)
        {
            M2C_UpgradeItem recvparam = new M2C_UpgradeItem();
            recvparam.Unpack(protocol.Data);

            // Same replace-only-if-cached rule as the combine handler, followed by dropping the
            // consumed foods.
            if (GData.PlayerParams.m_Items.ContainsKey(recvparam.item.UniqID))
            {
                GData.PlayerParams.m_Items[recvparam.item.UniqID] = recvparam.item;
            }
            GData.PlayerParams.m_lMoney = recvparam.money;
            m_MainScreenControll.UpdatePlayer();

            foreach (long lUniqueID in recvparam.foods)
            {
                if (GData.PlayerParams.m_Items.ContainsKey(lUniqueID))
                    GData.PlayerParams.m_Items.Remove(lUniqueID);
            }

            if (m_MainScreenControll.m_NowWnd is ItemTransControl)
            {
                ItemTransControl pControll = (ItemTransControl)m_MainScreenControll.m_NowWnd; ;
                pControll.UpgradeResponse();
            }
        }

        public void M2C_EquipItem(ProtocolBase protocol)
        {
            M2C_EquipItem recvparam = new M2C_EquipItem();
            recvparam.Unpack(protocol.Data);

            // The cached hero is changed in place. The hero object in the message only supplies
            // the new equip ids.
            DB_HERO_DATA pData;
            if (GData.PlayerParams.m_Heros.TryGetValue(recvparam.hero.uniqID, out pData))
            {
                // The hero's current equipment is released first, both from the hero and from the
                // item-to-hero map, so the new equipment can be added to the map without a
                // duplicate key.
                if (pData.equip1 != 0 && GData.PlayerParams.m_HeroItems.ContainsKey(pData.equip1))
                {
                    GData.PlayerParams.m_HeroItems.Remove(pData.equip1);
                    pData.equip1 = 0;
                    pData.Equip1Attr = null;
                }

                if (pData.equip2 != 0 && GData.PlayerParams.m_HeroItems.ContainsKey(pData.equip2))
                {
                    GData.PlayerParams.m_HeroItems.Remove(pData.equip2);
                    pData.equip2 = 0;
                    pData.Equip2Attr = null;
                }

                DB_ITEM_DATA pEquip;
                // A new slot is filled only if the item is in the player's item table; otherwise
                // that slot stays empty.
                if (recvparam.hero.equip1 != 0 && GData.PlayerParams.m_Items.TryGetValue(recvparam.hero.equip1, out pEquip))
                {
                    pData.equip1 = recvparam.hero.equip1;
                    pData.Equip1Attr = pEquip.Attr;
                    // Add needs the item to have no mapping yet. The clearing above frees only
                    // this hero's previous items, so an item still mapped to another hero would be
                    // rejected as a duplicate key.
                    GData.PlayerParams.m_HeroItems.Add(pData.equip1, pData.uniqID);
                }
                if (recvparam.hero.equip2 != 0 && GData.PlayerParams.m_Items.TryGetValue(recvparam.hero.equip2, out pEquip))
                {
                    pData.equip2 = recvparam.hero.equip2;
                    pData.Equip2Attr = pEquip.Attr;
                    GData.PlayerParams.m_HeroItems.Add(pData.equip2, pData.uniqID);
                }
            }

            if (m_MainScreenControll.m_NowWnd is ItemEquipControl)
            {
                ItemEquipControl pControll = (ItemEquipControl)m_MainScreenControll.m_NowWnd; ;
                pControll.EquipResponse();
            }
        }

        public void M2C_EquipItems(ProtocolBase protocol)
        {
            M2C_EquipItems recvparam = new M2C_EquipItems();
            recvparam.Unpack(protocol.Data);

            DB_HERO_DATA pData;
            // First pass: every listed hero gives up all equipment. The second pass assigns, so an
            // item moved between two heroes in the same message is already free when the second
            // hero takes it.
            foreach (DB_HERO_DATA hero in recvparam.heros)
            {
                // Heroes that are not cached are skipped in both passes.
                if (GData.PlayerParams.m_Heros.TryGetValue(hero.uniqID, out pData))
                {
                    if (pData.equip1 != 0 && GData.PlayerParams.m_HeroItems.ContainsKey(pData.equip1))
                    {
                        GData.PlayerParams.m_HeroItems.Remove(pData.equip1);
                        pData.Equip1Attr = null;
                        pData.equip1 = 0;
                    }

                    if (pData.equip2 != 0 && GData.PlayerParams.m_HeroItems.ContainsKey(pData.equip2))
                    {
                        GData.PlayerParams.m_HeroItems.Remove(pData.equip2);
                        pData.Equip2Attr = null;
                        pData.equip2 = 0;
                    }
                }
            }

            DB_ITEM_DATA pEquip;
            foreach (DB_HERO_DATA hero in recvparam.heros)
            {
                if (GData.PlayerParams.m_Heros.TryGetValue(hero.uniqID, out pData))
                {
                    // Example: a hero of one element given an item of a different, non-DARK
                    // element keeps slot 1 empty. The same hero given a DARK item equips it.
                    if (hero.equip1 != 0 && GData.PlayerParams.m_Items.TryGetValue(hero.equip1, out pEquip))
                    {
                        // An item is equipped only if its element matches the hero's element or is
                        // DARK, which fits any hero; otherwise that slot is left empty.
                        if (pData.HeroData.Element == pEquip.ItemData.Element || pEquip.ItemData.Element == (uint)ItemElement.DARK)
                        {
                            pData.equip1 = pEquip.UniqID;
                            pData.Equip1Attr = pEquip.Attr;
                            GData.PlayerParams.m_HeroItems.Add(pData.equip1, pData.uniqID);
                        }
                    }
                    if (hero.equip2 != 0 && GData.PlayerParams.m_Items.TryGetValue(hero.equip2, out pEquip))
                    {
                        if (pData.HeroData.Element == pEquip.ItemData.Element || pEquip.ItemData.Element == (uint)ItemElement.DARK)
                        {
                            pData.equip2 = pEquip.UniqID;
                            pData.Equip2Attr = pEquip.Attr;
                            GData.PlayerParams.m_HeroItems.Add(pData.equip2, pData.uniqID);
                        }
                    }
                    // Clearing the hero's combined attributes means they are worked out again with
                    // the new equipment.
                    pData.Attr = null;
                }
            }

            if (m_MainScreenControll.m_NowWnd is AutoEquipTipControl)
            {
                AutoEquipTipControl pControll = (AutoEquipTipControl)m_MainScreenControll.m_NowWnd; ;
                pControll.AutoEquipResponse();
            }
        }

        public void M2C_EquipHero(ProtocolBase protocol)
        {
            M2C_EquipHero recvparam = new M2C_EquipHero();
            recvparam.Unpack(protocol.Data);

            DB_HERO_DATA hero;
            DB_ITEM_DATA pEquip ;
            // An unknown item id changes nothing, but the equip window is still notified.
            if (GData.PlayerParams.m_Items.TryGetValue(recvparam.item, out pEquip))
            {
                long lUniqueID = 0;
                DB_HERO_DATA pOwner;
                // The item is first taken off its current owner, if any, so an item is never held
                // by two heroes.
                if (GData.PlayerParams.m_HeroItems.TryGetValue(pEquip.UniqID, out lUniqueID)
                    && GData.PlayerParams.m_Heros.TryGetValue(lUniqueID, out pOwner))
                {
                    // Only the slot that holds the item is cleared. If the map points at a hero
                    // whose slots no longer hold the item, the map entry stays.
                    if (pOwner.equip1 == pEquip.UniqID)
                    {
                        GData.PlayerParams.m_HeroItems.Remove(pEquip.UniqID);
                        pOwner.Equip1Attr = null;
                        pOwner.equip1 = 0;
                    }
                    else if (pOwner.equip2 == pEquip.UniqID)
                    {
                        GData.PlayerParams.m_HeroItems.Remove(pEquip.UniqID);
                        pOwner.Equip2Attr = null;
                        pOwner.equip2 = 0;
                    }
                }

                // A hero id of 0 means the item is only taken off its owner and is not equipped
                // anywhere else.
                if (recvparam.hero != 0 && GData.PlayerParams.m_Heros.TryGetValue(recvparam.hero, out hero))
                {
                    // The item goes into the first empty slot, slot 1 before slot 2. If both are
                    // full it is not equipped, and it stays off its former owner.
                    if (hero.equip1 == 0)
                    {
                        // Example: a hero with equip1 = 0 and equip2 = 88 gets the item in slot 1.
                        // With equip1 = 5 and equip2 = 0 it goes into slot 2. With both slots
                        // nonzero, nothing happens.
                        hero.equip1 = pEquip.UniqID;
                        hero.Equip1Attr = pEquip.Attr;
                        GData.PlayerParams.m_HeroItems.Add(pEquip.UniqID, hero.uniqID);
                    }
                    else if (hero.equip2 == 0)
                    {
                        hero.equip2 = pEquip.UniqID;
                        hero.Equip2Attr = pEquip.Attr;
                        GData.PlayerParams.m_HeroItems.Add(pEquip.UniqID, hero.uniqID);
                    }
                }
            }

            if (m_MainScreenControll.m_NowWnd is HeroEquipControl)
            {
                HeroEquipControl pControll = (HeroEquipControl)m_MainScreenControll.m_NowWnd;
                pControll.EquipResponse();
            }
        }

        public void M2C_CombineHero(ProtocolBase protocol)
        {
            M2C_CombineHero recvparam = new M2C_CombineHero();
            recvparam.Unpack(protocol.Data);
            M2C_CombineHero(recvparam);
        }

        public void M2C_CombineHero(M2C_CombineHero recvparam)
        {
            // The combined hero replaces the cached one only if it is already known; the consumed
            // heroes and their equipment entries are then dropped.
            if (GData.PlayerParams.m_Heros.ContainsKey(recvparam.Eater.uniqID))
            {
                GData.PlayerParams.m_Heros[recvparam.Eater.uniqID] = recvparam.Eater;
            }

            foreach (long lUniqueID in recvparam.Foods)
            {
                if (GData.PlayerParams.m_Heros.ContainsKey(lUniqueID))
                    GData.PlayerParams.m_Heros.Remove(lUniqueID);
            }

            // recvparam.items holds equipment ids. Only their links to heroes are dropped; the
            // items themselves stay in m_Items.
            foreach (long item in recvparam.items)
            {
                if (GData.PlayerParams.m_HeroItems.ContainsKey(item))
                    GData.PlayerParams.m_HeroItems.Remove(item);
            }

            // Money is set to the server total, as in the sell handlers.
            GData.PlayerParams.m_lMoney = recvparam.Money;
            m_MainScreenControll.UpdatePlayer();
            
            if(m_MainScreenControll.m_NowWnd is CombineTipControl)
            {
                CombineTipControl pControll = (CombineTipControl)m_MainScreenControll.m_NowWnd;
                // The window gets the combined hero from the message even when that hero was not
                // cached.
                pControll.CombineResponse(recvparam.Eater);
            }
        }

        public void M2C_PeculiarityChange(ProtocolBase protocol)
        {
        }

        public void M2C_RankUpHero(ProtocolBase protocol)
        {
            M2C_RankUpHero recvparam = new M2C_RankUpHero();
            recvparam.Unpack(protocol.Data);

            // Remove then add, so the ranked-up hero is stored whether or not it was cached.
            if (GData.PlayerParams.m_Heros.ContainsKey(recvparam.Eater.uniqID))
            {
                GData.PlayerParams.m_Heros.Remove(recvparam.Eater.uniqID);
            }
            GData.PlayerParams.m_Heros.Add(recvparam.Eater.uniqID, recvparam.Eater);

            // Material items and then material heroes are removed after the ranked hero is stored;
            // ids that are not cached are skipped.
            foreach (long lUniqueID in recvparam.MaterialItems)
            {
                if (GData.PlayerParams.m_Items.ContainsKey(lUniqueID))
                    GData.PlayerParams.m_Items.Remove(lUniqueID);
            }

            foreach (long lUniqueID in recvparam.MaterialHeros)
            {
                if (GData.PlayerParams.m_Heros.ContainsKey(lUniqueID))
                    GData.PlayerParams.m_Heros.Remove(lUniqueID);
            }

            // Money is set last from the server total, and this handler does not refresh the
            // display.
            GData.PlayerParams.m_lMoney = recvparam.Money;
        }

        public void M2C_Team(ProtocolBase protocol)
        {
            M2C_Team recvparam = new M2C_Team();
            recvparam.Unpack(protocol.Data);

            // The team from the message replaces the one held in PlayerParams, so later slot
            // writes in M2C_FinishTutorial go into this collection.
            GData.PlayerParams.m_Team = recvparam.team;

            if (m_MainScreenControll.m_NowWnd is PartyEdit)
            {
                PartyEdit pControll = (PartyEdit)m_MainScreenControll.m_NowWnd;
                pControll.TeamReponse();
            }
        }

        public void M2C_UPdateFriendNumber(ProtocolBase protocol)
        {
            M2C_UPdateFriendNumber recvparam = new M2C_UPdateFriendNumber();
            recvparam.Unpack(protocol.Data);
            GData.PlayerParams.m_lFriendNumber = recvparam.lFriendNumber;

        }

        public void M2C_GetAward(ProtocolBase protocol)
        {
            M2C_GetAward recvparam = new M2C_GetAward();
            recvparam.Unpack(protocol.Data);

            GData.PlayerParams.GetAward(recvparam.Award);
            GData.PlayerParams.GetActivityAward(recvparam.ActivityAward);
            // The invite count is replaced with the server value.
            GData.PlayerParams.m_InviteNumber = recvparam.uInviteNumber;
        }

        public void M2C_SaveAward(ProtocolBase protocol)
        {
            M2C_SaveAward recvparam = new M2C_SaveAward();
            recvparam.Unpack(protocol.Data);

            // Money is added to the current amount here, while sell handlers overwrite it with the
            // server total.
            GData.PlayerParams.m_lMoney += recvparam.Money;
            GData.PlayerParams.AddReputation(recvparam.Reputation);
            GData.PlayerParams.AddFreePoints(recvparam.FreePoint);
            GData.PlayerParams.AddExp(recvparam.Exp);
            GData.PlayerParams.AddEnergy(recvparam.AP);

            // Granted items and heroes are added only when their id is new, so a repeated message
            // does not throw.
            foreach (DB_ITEM_DATA pItem in recvparam.Item)
            {
                if (!GData.PlayerParams.m_Items.ContainsKey(pItem.UniqID))
                    GData.PlayerParams.m_Items.Add(pItem.UniqID, pItem);
            }

            foreach (DB_HERO_DATA pHero in recvparam.Hero)
            {
                if (!GData.PlayerParams.m_Heros.ContainsKey(pHero.uniqID))
                    GData.PlayerParams.m_Heros.Add(pHero.uniqID, pHero);
            }

            // A type of 0 marks a normal award. It is taken out of the pending list and stamped as
            // finished now, creating the record if needed. Any other type removes it from the
            // activity award list.
            if (recvparam.cType == 0)
            {
                // FindIndex returns -1 when the id is not pending, so only an entry that was found
                // is removed, and only the first match at that.
                int nIndex = GData.PlayerParams.m_GetAwards.FindIndex(x => x.id == recvparam.uAwardID);
                if (nIndex >= 0)
                {
                    GData.PlayerParams.m_GetAwards.RemoveAt(nIndex);
                }
                // Example: award 12 already in m_Awards gets its lFinishTime set to the current
                // server time, while award 13 gets a new record with that stamp.
                if (GData.PlayerParams.m_Awards.ContainsKey(recvparam.uAwardID))
                {
                    GData.PlayerParams.m_Awards[recvparam.uAwardID].lFinishTime = GData.ServerTime.Ticks;
                }
                else
                {
                    M2C_DB_AWARD_DATA pData = new M2C_DB_AWARD_DATA();
                    pData.uAwardID = recvparam.uAwardID;
                    pData.lFinishTime = GData.ServerTime.Ticks;
                    GData.PlayerParams.m_Awards.Add(recvparam.uAwardID, pData);
                }
            }
            else
            {
                // Activity awards are matched on UniqID against the same uAwardID field.
                int nIndex = GData.PlayerParams.m_ActivityAwardList.FindIndex(x => x.UniqID == recvparam.uAwardID);
                if (nIndex >= 0)
                {
                    GData.PlayerParams.m_ActivityAwardList.RemoveAt(nIndex);
                }
            }

            m_MainScreenControll.UpdatePlayer();

            // Award state is recalculated after the lists change so pending counts match.
            GData.PlayerParams.CalAward();

            if (m_MainScreenControll.m_NowWnd is AwardDetailControll)
            {
                (m_MainScreenControll.m_NowWnd as AwardDetailControll).Load();
            }

            // Open dialogs are closed before the reward summary is shown, so it is the only one.
            CommonAskWnd.Clear();

            // The summary lists only positive amounts, one line each, then one line per hero or
            // item name, all from string entry 708.
            string pMsg = string.Empty;
            // Lines appear in a fixed order: free points, money, reputation, energy, experience,
            // then heroes, then items. Example: FreePoint 5, Money 0 and Exp 30 give two lines,
            // from entries 716 and 718, each ending in a newline.
            if (recvparam.FreePoint > 0)
            {
                pMsg += string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(716).pString, recvparam.FreePoint) + "\n";
            }
            if (recvparam.Money > 0)
            {
                pMsg += string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(715).pString, recvparam.Money) + "\n";
            }

            if (recvparam.Reputation > 0)
            {
                pMsg += string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(714).pString, recvparam.Reputation) + "\n";
            }

            if (recvparam.AP > 0)
            {
                pMsg += string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(717).pString, recvparam.AP) + "\n";
            }

            if (recvparam.Exp > 0)
            {
                pMsg += string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(718).pString, recvparam.Exp) + "\n";
            }

            // Hero lines use HeroData.pName and item lines use ItemData.Name.
            if (recvparam.Hero.Count() > 0)
            {
                foreach (DB_HERO_DATA pHero in recvparam.Hero)
                {
                    pMsg += string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(708).pString, pHero.HeroData.pName) + "\n";
                }
            }

            if (recvparam.Item.Count() > 0)
            {
                foreach (DB_ITEM_DATA pItem in recvparam.Item)
                {
                    pMsg += string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(708).pString, pItem.ItemData.Name) + "\n";
                }
            }

            // Entry 1013 is passed as the title. The body is empty when the award had no positive
            // amount and no heroes or items.
            CommonAskWnd.CreateCommonAskWnd(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(1013).pString, pMsg);

            MainScreenControll.g_Lock = false;
        }

        public void M2C_GetActivity(ProtocolBase protocol)
        {
            M2C_GetActivity recvparam = new M2C_GetActivity();
            recvparam.Unpack(protocol.Data);

            GData.PlayerParams.LoadActivity(recvparam.activityData);

            // A current VestigesWndControll re-reads the raid boss state after LoadActivity.
            if(m_MainScreenControll.m_NowWnd != null && m_MainScreenControll.m_NowWnd is VestigesWndControll)
            {
                (m_MainScreenControll.m_NowWnd as VestigesWndControll).SetRaidBoss();
            }
        }

        public void M2C_RaidBoss(ProtocolBase protocol)
        {
            M2C_RaidBoss recvparam = new M2C_RaidBoss();
            recvparam.Unpack(protocol.Data);

            foreach (DB_RAID_BOSS_DATA pData in recvparam.raid_bosses)
            {
                // Raid bosses are keyed by owner, and each received entry replaces the old one.
                GData.PlayerParams.m_RaidBosses.Remove(pData.owner);
                GData.PlayerParams.m_RaidBosses.Add(pData.owner, pData);
            }
        }

        public void M2C_RequestRaidBossInviting(ProtocolBase protocol)
        {
            M2C_RequestRaidBossInviting recvparam = new M2C_RequestRaidBossInviting();
            recvparam.Unpack(protocol.Data);

            // The invite response replaces the boss stored under its owner, just as M2C_RaidBoss
            // does for each entry.
            GData.PlayerParams.m_RaidBosses.Remove(recvparam.raid_boss.owner);
            GData.PlayerParams.m_RaidBosses.Add(recvparam.raid_boss.owner, recvparam.raid_boss);

            if (m_MainScreenControll.m_NowWnd != null && m_MainScreenControll.m_NowWnd is RaidBossInvitingControll)
            {
                (m_MainScreenControll.m_NowWnd as RaidBossInvitingControll).Load();
            }

            // String entry 246 is shown after the inviting window has reloaded.
            CommonAskWnd.CreateCommonAskWnd(string.Empty, TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(246).pString);
        }

        public void M2C_RequestRaidBossInvited(ProtocolBase protocol)
        {
            M2C_RequestRaidBossInvited recvparam = new M2C_RequestRaidBossInvited();
            recvparam.Unpack(protocol.Data);

            DB_RAID_BOSS_DATA pSelf;
            // If the player owns no boss, pSelf is null and only the received entries remain after
            // the rebuild.
            GData.PlayerParams.m_RaidBosses.TryGetValue(GData.PlayerParams.m_pInviteId, out pSelf);

            // The raid boss list is rebuilt: the player's own boss is kept, and every other entry
            // comes from this message.
            GData.PlayerParams.m_RaidBosses.Clear();

            if (pSelf != null)
            {
                GData.PlayerParams.m_RaidBosses.Add(pSelf.owner, pSelf);
            }

            for (int i = 0; i < recvparam.raid_bosses.Length; i++)
            {
                // Each received owner has to differ from the player's own owner key and from every
                // other received owner, since Add rejects duplicate keys.
                GData.PlayerParams.m_RaidBosses.Add(recvparam.raid_bosses[i].owner, recvparam.raid_bosses[i]);
            }

            if(m_MainScreenControll.m_NowWnd != null && m_MainScreenControll.m_NowWnd is BossDetail)
            {
                (m_MainScreenControll.m_NowWnd as BossDetail).M2C_RequestRaidBossInvited(recvparam);
            }
        }

        public void M2C_PointRecord(ProtocolBase protocol)
        {
            M2C_PointRecord recvparam = new M2C_PointRecord();
            recvparam.Unpack(protocol.Data);

            GData.PlayerParams.LoadPointRecords(recvparam.point_records);
        }

        public void M2C_LockHero(ProtocolBase protocol)
        {
            M2C_LockHero recvparam = new M2C_LockHero();
            recvparam.Unpack(protocol.Data);

            if (GData.PlayerParams.m_Heros.ContainsKey(recvparam.UniqueID))
            {
            }
        }

        public void M2C_LockItem(ProtocolBase protocol)
        {
            M2C_LockItem recvparam = new M2C_LockItem();
            recvparam.Unpack(protocol.Data);

            // The item must be in the cache; the indexer is used without a check.
            GData.PlayerParams.m_Items[recvparam.UniqueID].SetLock(recvparam.IsLock);
            if (m_MainScreenControll.m_NowWnd is ItemDetailControl)
            {
                ItemDetailControl pControll = (ItemDetailControl)m_MainScreenControll.m_NowWnd;
                pControll.LockResponse();
            }
        }

        public void M2C_InAppBilling(ProtocolBase protocol)
        {
            M2C_InAppBilling recvparam = new M2C_InAppBilling();
            recvparam.Unpack(protocol.Data);

            // The purchase token is confirmed with the platform whichever window is open.
            TELRELIN.Native.AskToConfirm(recvparam.pToken);

            // as gives null when another window is current, so the billing response reaches only a
            // buy window.
            BuyPointControll pControll = m_MainScreenControll.m_NowWnd as BuyPointControll;
            if (pControll != null)
            {
                pControll.M2C_InAppBilling(recvparam);
            }

            // The purchase notice appears only if paid plus free points went up compared with the
            // cached totals. That check must run before LoadPoints below, which overwrites the
            // cache.
            if (recvparam.point.lPoint + recvparam.point.lFreePoint > GData.PlayerParams.GetPoint() + GData.PlayerParams.GetFreePoint())
            {
                CommonAskWnd.CreateCommonAskWnd(string.Empty, TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(529).pString, OnInAppBillingOK, OnInAppBillingOK);
            }

            GData.PlayerParams.LoadPoints(recvparam.point);
            m_MainScreenControll.UpdatePlayer();
        }

        /// <summary>
        /// Callback for both buttons of the purchase notice. Returning true lets the dialog close,
        /// as IsCancel does.
        /// </summary>
        private bool OnInAppBillingOK()
        {
            // After a purchase made during a battle, the buy window is closed to return to the
            // battle.
            if(m_MainScreenControll.m_NowWnd is BuyPointControll && m_MainScreenControll.m_WndStack.Peek() != null && m_MainScreenControll.m_WndStack.Peek() is BattleWnd)
            {
                (m_MainScreenControll.m_NowWnd as BuyPointControll).Leave(null);
            }

            return true;
        }

        public void M2C_UpdateMessage(ProtocolBase protocol)
        {
            M2C_UpdateMessage recvparam = new M2C_UpdateMessage();
            recvparam.Unpack(protocol.Data);

            GData.PlayerParams.m_pMessage = recvparam.pMessage;
        }

        public void M2C_AccountLock(ProtocolBase protocol)
        {
            M2C_AccountLock recvparam = new M2C_AccountLock();
            recvparam.Unpack(protocol.Data);

            // The account field is replaced with pResult before either message is shown.
            // M2C_FinishTutorial later builds a preference key from this value.
            GData.g_pAccount = recvparam.pResult;

            // lock登录锁
            if (recvparam.cLockType == 1)
            {
                // A lock type of 1 is a login lock; any other value is a full account ban. Each
                // shows its own message with a dialog that only closes.
                CommonAskWnd.CreateCommonAskWnd(string.Empty, TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(720).pString, IsCancel, IsCancel);
            }
            else// 全面锁封号
            {
                CommonAskWnd.CreateCommonAskWnd(string.Empty, TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(719).pString, IsCancel, IsCancel);
            }
        }

        public void M2C_GetVItemForCardNo(ProtocolBase protocol)
        {   
            M2C_GetVItemForCardNo recvparam = new M2C_GetVItemForCardNo();
            recvparam.Unpack(protocol.Data);

            // Every amount is applied without a check, zeros included, unlike M2C_LoginSign, which
            // applies only one.
            GData.PlayerParams.m_lMoney += recvparam.Money;
            GData.PlayerParams.AddReputation(recvparam.Reputation);
            GData.PlayerParams.AddFreePoints(recvparam.Point);
            GData.PlayerParams.AddExp(recvparam.EXP);
            GData.PlayerParams.AddEnergy(recvparam.AP);
            m_MainScreenControll.UpdatePlayer();

            // A uniqID of 0 marks that the message holds no hero, or no item; an id that is
            // already cached is left untouched.
            if (recvparam.Hero.uniqID != 0 && !GData.PlayerParams.m_Heros.ContainsKey(recvparam.Hero.uniqID))
            {
                GData.PlayerParams.m_Heros.Add(recvparam.Hero.uniqID, recvparam.Hero);
            }
            if (recvparam.Item.UniqID != 0 && !GData.PlayerParams.m_Items.ContainsKey(recvparam.Item.UniqID))
            {
                GData.PlayerParams.m_Items.Add(recvparam.Item.UniqID, recvparam.Item);
            }

            if (m_MainScreenControll.m_NowWnd is VItemControl)
            {
                VItemControl pControll = (VItemControl)m_MainScreenControll.m_NowWnd;
                pControll.VItemResponse(recvparam);
            }
        }

        public void M2C_GetNotifyData(ProtocolBase protocol)
        {
            M2C_GetNotifyData recvparam = new M2C_GetNotifyData();
            recvparam.Unpack(protocol.Data);

            if (PlayerPrefs.GetString("Notify", "ON") == "ON")
            {
                int nHour = 0;
                int nMinute = 0;
                string pHourTitle = string.Empty, pHourCont = string.Empty, pMinuteTitle = string.Empty, pMinuteCont = string.Empty;
                // Hour and minute are read only when the server sends at least two values;
                // otherwise they stay 0 and the texts stay empty. Nothing is scheduled when the
                // "Notify" preference is not "ON".
                if (recvparam.uTimeDiffMinute.Length >= 2)
                {
                    nHour = (int)recvparam.uTimeDiffMinute[0];
                    nMinute = (int)recvparam.uTimeDiffMinute[1];

                    pHourTitle = _GAMEDATA_<uint, _STRINGDATA_>.GetData(213).pString;
                    pMinuteTitle = _GAMEDATA_<uint, _STRINGDATA_>.GetData(215).pString;
                    pHourCont = _GAMEDATA_<uint, _STRINGDATA_>.GetData(214).pString;
                    pMinuteCont = _GAMEDATA_<uint, _STRINGDATA_>.GetData(216).pString;
                }

            }
        }

        public void M2C_UpdateAdventurerBook(ProtocolBase protocol)
        {
            M2C_UpdateAdventurerBook recvparam = new M2C_UpdateAdventurerBook();
            recvparam.Unpack(protocol.Data);

            foreach (DB_HEROBOOK_DATA pData in recvparam.dbBookData)
            {
                // Book entries are replaced by hero id.
                GData.PlayerParams.m_HeroBookList.Remove(pData.hero);
                GData.PlayerParams.m_HeroBookList.Add(pData.hero, pData);
            }
        }

        public void M2C_GettAdventurerBookBonus(ProtocolBase protocol)
        {
            M2C_GettAdventurerBookBonus recvparam = new M2C_GettAdventurerBookBonus();
            recvparam.Unpack(protocol.Data);

            // Replaces the book entry and adds the bonus points. The dialog text is entry 519, a
            // blank line, then entry 522 formatted with the point amount, so a bonus of 50 fills
            // 522 with 50.
            GData.PlayerParams.m_HeroBookList.Remove(recvparam.dbBookData.hero);
            GData.PlayerParams.m_HeroBookList.Add(recvparam.dbBookData.hero, recvparam.dbBookData);
            GData.PlayerParams.AddFreePoints(recvparam.bonusData.Point);
            m_MainScreenControll.UpdatePlayer();

            string pMsg = _GAMEDATA_<uint, _STRINGDATA_>.GetData(519).pString + "\n\n";
            pMsg += string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(522).pString, recvparam.bonusData.Point);
            CommonAskWnd.CreateCommonAskWnd(string.Empty, pMsg, IsCancel, IsCancel);
        }

        public void M2C_LockFriend(ProtocolBase protocol)
        {
            M2C_LockFriend recvparam = new M2C_LockFriend();
            recvparam.Unpack(protocol.Data);

            // The new object is not kept: TryGetValue overwrites it with the cached friend on
            // success and with null on a miss.
            M2C_DB_FRIEND_DATA pRawFriend = new M2C_DB_FRIEND_DATA();

            if (GData.PlayerParams.m_Friends.TryGetValue(recvparam.FriendID, out pRawFriend))
            {
                pRawFriend.SetLock(recvparam.IsLock);
                
                if (m_MainScreenControll.m_NowWnd is HeroDetail)
                {
                    HeroDetail pControll = (HeroDetail)m_MainScreenControll.m_NowWnd;
                    pControll.SetFriend(pRawFriend);
                    // The lock is released only when the detail window is current; otherwise this
                    // handler leaves it as it is.
                    MainScreenControll.g_Lock = false;
                }
            }
        }

        public void M2C_LockMail(ProtocolBase protocol)
        {
            M2C_LockMail recvparam = new M2C_LockMail();
            recvparam.Unpack(protocol.Data);

            // The new object is replaced by TryGetValue; a missing mail does nothing.
            M2C_DB_MAIL_DATA pRawMail = new M2C_DB_MAIL_DATA();
            if (GData.PlayerParams.m_Mails.TryGetValue(recvparam.UniqID, out pRawMail))
            {
                pRawMail.SetLock(recvparam.IsLock);

                if (m_MainScreenControll.m_NowWnd is ReceiveMailControll)
                {
                    ReceiveMailControll pControll = (ReceiveMailControll)m_MainScreenControll.m_NowWnd;
                    pControll.LockMailResponse(pRawMail);
                }
            }
        }

        public void M2C_DelMail(ProtocolBase protocol)
        {
            M2C_DelMail recvparam = new M2C_DelMail();
            recvparam.Unpack(protocol.Data);

            if (GData.PlayerParams.m_Mails.ContainsKey(recvparam.UniqID))
            {
                // Deleting an unknown mail does nothing, not even notifying the window.
                GData.PlayerParams.m_Mails.Remove(recvparam.UniqID);

                if (m_MainScreenControll.m_NowWnd is ReceiveMailControll)
                {
                    ReceiveMailControll pControll = (ReceiveMailControll)m_MainScreenControll.m_NowWnd;
                    pControll.DelMailResponse();
                }
            }
        }

        public void M2C_SendMail(ProtocolBase protocol)
        {
            M2C_SendMail recvparam = new M2C_SendMail();
            recvparam.Unpack(protocol.Data);

            // Sending and replying share this message; which window gets the result depends on the
            // current window's type.
            if (m_MainScreenControll.m_NowWnd is SendMailControl)
            {
                SendMailControl pControll = (SendMailControl)m_MainScreenControll.m_NowWnd;
                pControll.SendMailResponse(recvparam.IsSuccess, recvparam.Msg);
            }
            else if(m_MainScreenControll.m_NowWnd is ReceiveMailControll)
            {
                ReceiveMailControll pControll = (ReceiveMailControll)m_MainScreenControll.m_NowWnd;
                pControll.ReplyMailResponse(recvparam.IsSuccess, recvparam.Msg);
            }
        }

        public void M2C_AwardRecord(ProtocolBase protocol)
        {
            M2C_AwardReocrd recvparam = new M2C_AwardReocrd();
            recvparam.Unpack(protocol.Data);

            // Award records are replaced wholesale, keyed by award type; two records of the same
            // type would make Add throw.
            GData.PlayerParams.m_AwardRecords.Clear();
            foreach (DB_AWARD_RECORD record in recvparam.AwardRecords)
            {
                GData.PlayerParams.m_AwardRecords.Add(record.AwardType, record);
            }
        }

        public void M2C_FinishTutorial(ProtocolBase protocol)
        {
            M2C_FinishTutorial recvparam = new M2C_FinishTutorial();
            recvparam.Unpack(protocol.Data);

            // Clearing the hero table first means that no earlier hero survives next to the
            // tutorial heroes.
            GData.PlayerParams.m_Heros.Clear();
            foreach (DB_HERO_DATA hero in recvparam.heros)
            {
                GData.PlayerParams.m_Heros.Add(hero.uniqID, hero);
                // Team slots that none of these heroes writes keep whatever m_Team already held.
                int nPos = hero.GetTeamPos((int)PlayerDeck.TEAM);
                if (nPos > 0)
                    GData.PlayerParams.m_Team[nPos - 1] = hero.uniqID;
            }

            // |= sets the tutorial bit and leaves every other flag bit as it was.
            GData.PlayerParams.m_uFlag |= (uint)_FlagDefine.FLAG_TUTORIAL;

            GData.PlayerParams.LoadResources(recvparam.resources);
            GData.PlayerParams.LoadPointRecords(recvparam.point_record);
            GData.PlayerParams.LoadHeroBook(recvparam.herobooks);
            // The tutorial replaces the whole hero table, so the team slots are rebuilt here from
            // each hero's team position; GetTeamPos is one-based, so a position of 0 means the
            // hero is not in the team and position 3 writes slot index 2.
            m_MainScreenControll.UpdatePlayer();
            CommonAskWnd.Clear();
            // The per-account preference "Tutorial_" plus g_pAccount is deleted once the tutorial
            // is complete.
            PlayerPrefs.DeleteKey("Tutorial_" + GData.g_pAccount);
        }

        public void M2C_HeroExplore(ProtocolBase protocol)
        {
            M2C_HeroExplore recvparam = new M2C_HeroExplore();
            recvparam.Unpack(protocol.Data);

            // Remove then add stores the returned hero whether or not it was cached.
            if (GData.PlayerParams.m_Heros.ContainsKey(recvparam.Hero.uniqID))
            {
                GData.PlayerParams.m_Heros.Remove(recvparam.Hero.uniqID);
            }
            GData.PlayerParams.m_Heros.Add(recvparam.Hero.uniqID, recvparam.Hero);

            if (m_MainScreenControll.m_NowWnd is ExploreHeroControl)
            {
                ExploreHeroControl pControll = (ExploreHeroControl)m_MainScreenControll.m_NowWnd;

                pControll.Finish();
            }
        }

        public void M2C_GetExploreResult(ProtocolBase protocol)
        {
            M2C_GetExploreResult recvparam = new M2C_GetExploreResult();
            recvparam.Unpack(protocol.Data);

            // Reputation and money are set to server totals here, whereas the rewards in
            // M2C_FastGet are added to the current values.
            GData.PlayerParams.SetReputation(recvparam.Reputation);
            GData.PlayerParams.m_lMoney = recvparam.Money;

            foreach (DB_HERO_DATA pHero in recvparam.NewHeros)
            {
                if (!GData.PlayerParams.m_Heros.ContainsKey(pHero.uniqID))
                    GData.PlayerParams.m_Heros.Add(pHero.uniqID, pHero);
            }

            foreach (DB_ITEM_DATA pItem in recvparam.NewItems)
            {
                if (!GData.PlayerParams.m_Items.ContainsKey(pItem.UniqID))
                    GData.PlayerParams.m_Items.Add(pItem.UniqID, pItem);
            }

            // The exploring hero is replaced only after new heroes are added, so its returned
            // state wins over any copy in the new-hero list.
            if (GData.PlayerParams.m_Heros.ContainsKey(recvparam.Hero.uniqID))
            {
                GData.PlayerParams.m_Heros.Remove(recvparam.Hero.uniqID);
            }
            GData.PlayerParams.m_Heros.Add(recvparam.Hero.uniqID, recvparam.Hero);

            DB_HEROBOOK_DATA pHeroBook = new DB_HEROBOOK_DATA();
            // The book is looked up by heroID, not by uniqID, and a hero without a book entry gets
            // no feeling change.
            if(GData.PlayerParams.m_HeroBookList.TryGetValue(recvparam.Hero.heroID, out pHeroBook))
            {
                // Each exploration raises the hero's feeling by 1, capped at 3000; for example
                // 2999 becomes 3000, and 3000 stays 3000.
                pHeroBook.feeling += 1;

                if (pHeroBook.feeling > 3000)
                    pHeroBook.feeling = 3000;
            }

            GData.PlayerParams.LoadPoints(recvparam.Points);

            m_MainScreenControll.UpdatePlayer();

            if(m_MainScreenControll.m_NowWnd is ExploreWndControl)
            {
                (m_MainScreenControll.m_NowWnd as ExploreWndControl).ShowResult(recvparam);
            }
        }

        public void M2C_FastGet(ProtocolBase protocol)
        {
            M2C_FastGet recvparam = new M2C_FastGet();
            recvparam.Unpack(protocol.Data);

            // Unlike M2C_SaveAward, this message covers many awards at once, and its reward
            // amounts are each added once.
            GData.PlayerParams.m_lMoney += recvparam.Money;
            GData.PlayerParams.AddReputation(recvparam.Reputation);
            GData.PlayerParams.AddFreePoints(recvparam.FreePoint);
            GData.PlayerParams.AddExp(recvparam.Exp);
            GData.PlayerParams.AddEnergy(recvparam.AP);

            foreach (DB_ITEM_DATA pItem in recvparam.Item)
            {
                if (!GData.PlayerParams.m_Items.ContainsKey(pItem.UniqID))
                    GData.PlayerParams.m_Items.Add(pItem.UniqID, pItem);
            }

            foreach (DB_HERO_DATA pHero in recvparam.Hero)
            {
                if (!GData.PlayerParams.m_Heros.ContainsKey(pHero.uniqID))
                    GData.PlayerParams.m_Heros.Add(pHero.uniqID, pHero);
            }

            // Collecting rewards at once marks each normal award finished and drops each activity
            // award, like M2C_SaveAward does for one.
            foreach (uint AwardID in recvparam.uNormalAward)
            {
                // Same per-award bookkeeping as the type-0 branch of M2C_SaveAward, repeated for
                // each id in uNormalAward.
                int nIndex = GData.PlayerParams.m_GetAwards.FindIndex(x => x.id == AwardID);
                if (nIndex >= 0)
                {
                    GData.PlayerParams.m_GetAwards.RemoveAt(nIndex);
                }
                if (GData.PlayerParams.m_Awards.ContainsKey(AwardID))
                {
                    GData.PlayerParams.m_Awards[AwardID].lFinishTime = GData.ServerTime.Ticks;
                }
                else
                {
                    M2C_DB_AWARD_DATA pData = new M2C_DB_AWARD_DATA();
                    pData.uAwardID = AwardID;
                    pData.lFinishTime = GData.ServerTime.Ticks;
                    GData.PlayerParams.m_Awards.Add(AwardID, pData);
                }
            }

            foreach (uint AwardID in recvparam.uActivityAward)
            {
                int nIndex = GData.PlayerParams.m_ActivityAwardList.FindIndex(x => x.UniqID == AwardID);
                if (nIndex >= 0)
                {
                    GData.PlayerParams.m_ActivityAwardList.RemoveAt(nIndex);
                }
            }

            m_MainScreenControll.UpdatePlayer();

            GData.PlayerParams.CalAward();

            // Here the award list window reloads, where M2C_SaveAward reloads the award detail
            // window.
            if (m_MainScreenControll.m_NowWnd is AwardListControll)
            {
                (m_MainScreenControll.m_NowWnd as AwardListControll).Load();
            }

            CommonAskWnd.Clear();

            string pMsg = string.Empty;
            // The summary is built the same way as in M2C_SaveAward, from the same string entries
            // and in the same order.
            if (recvparam.FreePoint > 0)
            {
                pMsg += string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(716).pString, recvparam.FreePoint) + "\n";
            }
            if (recvparam.Money > 0)
            {
                pMsg += string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(715).pString, recvparam.Money) + "\n";
            }

            if (recvparam.Reputation > 0)
            {
                pMsg += string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(714).pString, recvparam.Reputation) + "\n";
            }

            if (recvparam.AP > 0)
            {
                pMsg += string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(717).pString, recvparam.AP) + "\n";
            }

            if (recvparam.Exp > 0)
            {
                pMsg += string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(718).pString, recvparam.Exp) + "\n";
            }

            if (recvparam.Hero.Count() > 0)
            {
                foreach (DB_HERO_DATA pHero in recvparam.Hero)
                {
                    pMsg += string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(708).pString, pHero.HeroData.pName) + "\n";
                }
            }

            if (recvparam.Item.Count() > 0)
            {
                foreach (DB_ITEM_DATA pItem in recvparam.Item)
                {
                    pMsg += string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(708).pString, pItem.ItemData.Name) + "\n";
                }
            }

            CommonAskWnd.CreateCommonAskWnd(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(1013).pString, pMsg);

            MainScreenControll.g_Lock = false;
        }

        public void M2C_UpdateWorldBoss(ProtocolBase protocol)
        {
            M2C_UpdateWorldBoss recvparam = new M2C_UpdateWorldBoss();
            recvparam.Unpack(protocol.Data);

            // The world boss state is replaced as a whole.
            GData.PlayerParams.m_WorldBoss = recvparam.WorldBoss;

            if(m_MainScreenControll.m_NowWnd is WorldBossSet)
            {
                (m_MainScreenControll.m_NowWnd as WorldBossSet).Refresh();
            }
        }

        public void M2C_Night(ProtocolBase protocol)
        {
            M2C_Night recvparam = new M2C_Night();
            recvparam.Unpack(protocol.Data);
            GData.PlayerParams.LoadNightFeeling(recvparam.feeling);
            GData.PlayerParams.LoadResources(recvparam.resources);
        }

        public void M2C_GetWorldBossRank(ProtocolBase protocol)
        {
            M2C_GetWorldBossRank recvparam = new M2C_GetWorldBossRank();
            recvparam.Unpack(protocol.Data);
            GData.PlayerParams.SetWorldBossRank(recvparam.WorldBosses);

            if(m_MainScreenControll.m_NowWnd is WorldBossSet)
            {
                m_MainScreenControll.m_NowWnd.gameObject.SetActive(false);
            }

            GameObject pObject = Object.Instantiate(Resources.Load("THSGUIEx/VestigesWnd/VES_WORLDBOSS_RANK")) as GameObject;
            WorldBossRankControl pControll = pObject.GetComponent<WorldBossRankControl>();            
            // m_IsLast is set while the rank window is still hidden, before LoadNextWnd shows it.
            pControll.m_IsLast = recvparam.IsLast;
            // The rank window is parented under the main screen and hidden until LoadNextWnd shows
            // it; the world boss window is hidden first.
            pControll.transform.parent = m_MainScreenControll.transform;
            pControll.gameObject.SetActive(false);
            m_MainScreenControll.LoadNextWnd(pControll);
        }

        public void M2C_GetWorldBossAward(ProtocolBase protocol)
        {
            M2C_GetWorldBossAward recvparam = new M2C_GetWorldBossAward();
            recvparam.Unpack(protocol.Data);

            GData.PlayerParams.m_WorldBoss = recvparam.WorldBoss;
            // Each amount is added, and then new items and heroes are added by id, as in the other
            // reward handlers.
            GData.PlayerParams.m_lMoney += recvparam.Money;
            GData.PlayerParams.AddReputation(recvparam.Reputation);
            GData.PlayerParams.AddFreePoints(recvparam.FreePoint);
            GData.PlayerParams.AddExp(recvparam.Exp);
            GData.PlayerParams.AddEnergy(recvparam.AP);

            foreach (DB_ITEM_DATA pItem in recvparam.Item)
            {
                if (!GData.PlayerParams.m_Items.ContainsKey(pItem.UniqID))
                    GData.PlayerParams.m_Items.Add(pItem.UniqID, pItem);
            }

            foreach (DB_HERO_DATA pHero in recvparam.Hero)
            {
                if (!GData.PlayerParams.m_Heros.ContainsKey(pHero.uniqID))
                    GData.PlayerParams.m_Heros.Add(pHero.uniqID, pHero);
            }
            m_MainScreenControll.UpdatePlayer();

            if (m_MainScreenControll.m_NowWnd is VestigesPointControll)
            {
                // The award control is looked up among the children of the current window.
                m_MainScreenControll.m_NowWnd.GetComponentInChildren<WorldBossAwardControl>().AwardGetResponse(recvparam);
            }
        }

        public void M2C_ProduceContinueCode(ProtocolBase protocol)
        {
            M2C_ProduceContinueCode recvparam = new M2C_ProduceContinueCode();
            recvparam.Unpack(protocol.Data);

            if (m_MainScreenControll.m_NowWnd is InheritControl)
            {
                InheritControl pControll = (InheritControl)m_MainScreenControll.m_NowWnd;
                pControll.InheritResponse(recvparam.deadline);
            }
        }

        public void M2C_LoginSign(ProtocolBase protocol)
        {
            M2C_LoginSign recvparam = new M2C_LoginSign();
            recvparam.Unpack(protocol.Data);

            // The login-sign record is replaced. Only the first nonzero reward field is applied,
            // in this order: reputation, money, free points, energy, experience, item, hero.
            if (GData.PlayerParams.m_AwardRecords.ContainsKey((byte)DB_AWARD_RECORD.AWARD_TYPE.LOGIN_SIGN))
            {
                GData.PlayerParams.m_AwardRecords.Remove((byte)DB_AWARD_RECORD.AWARD_TYPE.LOGIN_SIGN);
            }
            GData.PlayerParams.m_AwardRecords.Add(recvparam.record.AwardType, recvparam.record);

            // Example: reputation 0 and money 100 adds 100 money and nothing more, even if
            // freePoint is also set.
            if (recvparam.reputation != 0)
            {
                GData.PlayerParams.AddReputation(recvparam.reputation);
            }
            else if (recvparam.money != 0)
            {
                GData.PlayerParams.m_lMoney += recvparam.money;
            }
            else if (recvparam.freePoint != 0)
            {
                GData.PlayerParams.AddFreePoints(recvparam.freePoint);
            }
            else if (recvparam.ap != 0)
            {
                GData.PlayerParams.AddEnergy(recvparam.ap);
            }
            else if (recvparam.exp != 0)
            {
                GData.PlayerParams.AddExp(recvparam.exp);
            }
            else if (recvparam.item.UniqID != 0)
            {
                if (!GData.PlayerParams.m_Items.ContainsKey(recvparam.item.UniqID))
                    GData.PlayerParams.m_Items.Add(recvparam.item.UniqID, recvparam.item);
            }
            else if (recvparam.hero.uniqID != 0)
            {
                if (!GData.PlayerParams.m_Heros.ContainsKey(recvparam.hero.uniqID))
                    GData.PlayerParams.m_Heros.Add(recvparam.hero.uniqID, recvparam.hero);
            }

            m_MainScreenControll.UpdatePlayer();
            // The UI stays locked while the login-sign window replaces the current window.
            MainScreenControll.g_Lock = true;

            // The login-sign window is created, given its record and kept hidden, then passed to
            // the current window's Leave.
            LoginSignControl pControll = LoginSignControl.Create();
            pControll.SetRecord(recvparam.record);
            pControll.gameObject.SetActive(false);
            // Leave is called on the current window, so a current window must exist when this
            // message arrives.
            m_MainScreenControll.m_NowWnd.Leave(pControll);
        }

        public void M2C_PVP(ProtocolBase protocol)
        {
            M2C_PVP recvparam = new M2C_PVP();
            recvparam.Unpack(protocol.Data);

            GData.PlayerParams.m_PVP = recvparam.pvp;

            if(m_MainScreenControll.m_NowWnd is VestigesWndControll)
            {
                (m_MainScreenControll.m_NowWnd as VestigesWndControll).PVPResponse();
            }
        }

        public void M2C_RefreshPVPBattle(ProtocolBase protocol)
        {
            M2C_RefreshPVPBattle recvparam = new M2C_RefreshPVPBattle();
            recvparam.Unpack(protocol.Data);
            GData.PlayerParams.m_PVP = recvparam.pvp;
            GData.PlayerParams.LoadPoints(recvparam.point);
            m_MainScreenControll.UpdatePlayer();
            if(m_MainScreenControll.m_NowWnd is PVPWndControl)
            {
                // The lock is released only when the PVP window is current, and that window's
                // battle count label then shows pvp.battle.
                MainScreenControll.g_Lock = false;
                (m_MainScreenControll.m_NowWnd as PVPWndControl).m_BattleCount.text = recvparam.pvp.battle.ToString();                
            }
        }

        public void M2C_RefreshPVPEnemy(ProtocolBase protocol)
        {
            M2C_RefreshPVPEnemy recvparam = new M2C_RefreshPVPEnemy();
            recvparam.Unpack(protocol.Data);

            GData.PlayerParams.m_PVP = recvparam.pvp;

            m_MainScreenControll.UpdatePlayer();

            // A PVP fight window is left with Leave(null) instead of receiving the type.
            if (m_MainScreenControll.m_NowWnd is PVPWndControl)
            {
                (m_MainScreenControll.m_NowWnd as PVPWndControl).FightResponse(recvparam.type);
            }
            else if(m_MainScreenControll.m_NowWnd is PVPFightControl)
            {
                (m_MainScreenControll.m_NowWnd as PVPFightControl).Leave(null);
            }
        }

        public void M2C_GetPVPEnemyData(ProtocolBase protocol)
        {
            M2C_GetPVPEnemyData recvparam = new M2C_GetPVPEnemyData();
            recvparam.Unpack(protocol.Data);
            // Type 0 fills the opponent lists and marks them loaded; type 1 fills the defence
            // lists; any other type changes nothing.
            if (recvparam.type == 0)
            {
                GData.PlayerParams.m_PVPEnemy = recvparam.enemyList;
                GData.PlayerParams.m_PVPEnemyHeros = recvparam.enemyHeroList;
                GData.PlayerParams.m_hasPVPEnemyData = true;
            }
            else if (recvparam.type == 1)
            {
                GData.PlayerParams.m_PVPDefend = recvparam.enemyList;
                GData.PlayerParams.m_PVPDefendHeros = recvparam.enemyHeroList;
            }

            if (m_MainScreenControll.m_NowWnd is PVPFightControl)
            {
                (m_MainScreenControll.m_NowWnd as PVPFightControl).Init();
            }
        }

        public void M2C_GetPVPRank(ProtocolBase protocol)
        {
            M2C_GetPVPRank recvparam = new M2C_GetPVPRank();
            recvparam.Unpack(protocol.Data);

            // When the rank window is no longer open, the lock is released here, since no window
            // will release it.
            if (m_MainScreenControll.m_NowWnd is PVPRankControl)
            {
                (m_MainScreenControll.m_NowWnd as PVPRankControl).Init(recvparam.rankList, recvparam.heroList);
            }
            else
            {
                MainScreenControll.g_Lock = false;
            }
        }

        public void M2C_GetRank(ProtocolBase protocol)
        {
            M2C_GetRank recvparam = new M2C_GetRank();
            recvparam.Unpack(protocol.Data);

            if (m_MainScreenControll.m_NowWnd is RankListControl)
            {
                (m_MainScreenControll.m_NowWnd as RankListControl).RankResponse(recvparam.rankList.ToList());
            }
            else
            {
                MainScreenControll.g_Lock = false;
            }
        }

        public void M2C_PointBetResult(ProtocolBase protocol)
        {
            M2C_PointBetResult recvparam = new M2C_PointBetResult();
            recvparam.Unpack(protocol.Data);

            // Points are updated and the bet count is raised only on error code 0. The lock is
            // released here only when no bet window will handle the result.
            if (recvparam.cError == 0)
            {
                GData.PlayerParams.LoadPoints(recvparam.points);
                GData.PlayerParams.m_cPointBetTimes++;

                if (m_MainScreenControll != null)
                {
                    m_MainScreenControll.UpdatePlayer();
                }
            }

            // as gives null for any other window, so the else branch covers both a missing bet
            // window and a different current window.
            PointBetWndControl pPointBetWnd = m_MainScreenControll.m_NowWnd as PointBetWndControl;
            if (pPointBetWnd != null)
            {
                pPointBetWnd.OnPointBetResult(recvparam);
            }
            else
            {
                MainScreenControll.g_Lock = false;
            }
        }

        public void M2C_BuyVIP(ProtocolBase protocol)
        {
            M2C_BuyVIP recvparam = new M2C_BuyVIP();
            recvparam.Unpack(protocol.Data);

            // The VIP record is replaced under its fixed key, so a second purchase does not throw
            // on a duplicate.
            if (GData.PlayerParams.m_AwardRecords.ContainsKey((byte)DB_AWARD_RECORD.AWARD_TYPE.VIP))
            {
                GData.PlayerParams.m_AwardRecords.Remove((byte)DB_AWARD_RECORD.AWARD_TYPE.VIP);
            }
            GData.PlayerParams.m_AwardRecords.Add((byte)DB_AWARD_RECORD.AWARD_TYPE.VIP, recvparam.record);

            // Points come with the VIP record and are loaded after it is stored.
            GData.PlayerParams.LoadPoints(recvparam.point);

            m_MainScreenControll.UpdatePlayer();

            // Entry 529 is the same notice shown after an in-app purchase.
            CommonAskWnd.CreateCommonAskWnd(string.Empty, TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(529).pString);
        }

        /// <summary>
        /// 显示主界面
        /// </summary>
        public void ShowMainScreen()
        {
            // Builds the main screen from its prefab under the main panel.
            GameObject pObject = (GameObject)Object.Instantiate(GData.dataLoadManager.LoadObject("THSGUIEx/MainScreen/MainScreen"));
            // The main screen is kept only when the main panel exists; otherwise
            // m_MainScreenControll stays as it was.
            if (GData.m_MainPanel != null && pObject != null)
            {
                pObject.transform.parent = GData.m_MainPanel.transform;
                m_MainScreenControll = pObject.GetComponent<MainScreenControll>();
            }
        }

        public void SendNote(uint uStringID)
        {
            // An empty argument array takes the no-format path below, so braces in the string are
            // printed as they are.
            SendNote(uStringID, new object[0]);
        }

        /// <summary>
        /// Looks up a string by id; an unknown id sends nothing.
        /// </summary>
        public void SendNote(uint uStringID, object[] objs)
        {
            _STRINGDATA_ pStrdata = _GAMEDATA_<uint, _STRINGDATA_>.GetData(uStringID);
            if (pStrdata == null)
            {
                return;
            }

            string pMsg = string.Empty;
            // Format is used only when arguments are given, so a string with braces and no
            // arguments is printed as is.
            if (objs == null || objs.Length <= 0)
            {
                pMsg = pStrdata.pString;
            }
            else
            {
                // Example: an entry "{0} left" with objs {3} becomes "3 left".
                pMsg = string.Format(pStrdata.pString, objs);
            }

            // The finished text is passed on to the string overload.
            SendNote(pMsg);
        }

        public void SendNote(string pMsg)
        {
            // Notes are only written to the log here; nothing is shown on screen.
            Debug.Log("System msg : " + pMsg);
        }
    }
}
