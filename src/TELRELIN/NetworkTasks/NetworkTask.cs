/*
 * Runs the game's single client connection as a task: it opens and replaces TCP endpoints on
 * request, sends outgoing packets, and routes each received packet by protocol ID. Other code
 * queues packets through PostPacket, which posts a GlobalMessage that HandleMessage passes to
 * GlobalMessage_SendPacket. If the link is down or points at a different server than
 * m_MapConnectionMsg, the packet is held in m_Protocols and a Reconnect message is posted. The
 * held packets are sent once the server confirms with M2C_Reconnect or a successful M2C_MapLogin.
 * LateUpdate polls the endpoint through OnCycle, and received bytes go through RecvBinary to
 * DeliveryPacket, which calls MainTask or forwards account-server replies to TitleTask.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Oblefen.Tasks;

using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

using TELRELIN.Tasks.Base;
using TELRELIN.NetworkTasks;

namespace TELRELIN.NetworkTasks
{
    /// <summary>
    /// Describes which game server to connect to and for how long to wait. It is sent as the Param
    /// of MessageHandle_Reconnect, and the static m_MapConnectionMsg keeps one to compare against
    /// the live endpoint.
    /// </summary>
    public class MessageObject_ConnectServer
    {
        public string ipaddress;
        public UInt16 port;
        /// <summary>
        /// The timeout is in seconds. The Reconnect handler turns it into milliseconds for
        /// StartConnect and adds 0.5 s for the loading indicator, so 3.0 becomes 3000 ms and 3.5 s.
        /// </summary>
        public float timeout;

        public MessageObject_ConnectServer(string ip, UInt16 port, float timeout)
        {
            ipaddress = ip;
            this.port = port;
            this.timeout = timeout;
        }
    }

    /// <summary>
    /// A task that owns the TcpEndPoint and the queue of packets waiting for a reconnect. Its state
    /// changes only through HandleMessage and the endpoint's event handlers.
    /// </summary>
    public class NetworkTask : TELRELIN.Tasks.Base.Task
    {
        /// <summary>
        /// The message ID used to forward account-server (A2C_) replies to TitleTask. It is
        /// private, so only DeliveryPacket posts it.
        /// </summary>
        private const int MessageHandle_TitleSelfData = 20000;

        public const int MessageHandle_Reconnect = 20001;
        public const int MessageHandle_ResetConnect = 20002;
        public const int MessageHandle_Disconnect = 20003;
        public const int MessageHandle_ReconnectTimeout = 20004;
        /// <summary>
        /// The IDs after ReconnectTimeout are chained, so SendPacketAccount is 20005 and
        /// SendPacketBackground is 20006. Inserting a constant in between would shift both.
        /// </summary>
        public const int MessageHandle_SendPacketAccount = MessageHandle_ReconnectTimeout + 1;
        public const int MessageHandle_SendPacketBackground = MessageHandle_SendPacketAccount + 1;

        /// <summary>
        /// Null until the first Reconnect message. The Reconnect and ResetConnect cases replace it
        /// with a new endpoint, and the sending, Disconnect and ResetConnect paths dereference it
        /// directly.
        /// </summary>
        private TcpEndPoint net;
        /// <summary>
        /// Packets that could not be sent while the link was down or switching servers, kept in
        /// posting order. They are sent in that order after M2C_Reconnect succeeds or M2C_MapLogin
        /// succeeds. Repatch and ReconnectTimeout clear the queue without sending.
        /// </summary>
        private List<ProtocolBase> m_Protocols = new List<ProtocolBase>();

        /// <summary>
        /// The server the game should currently be on. GlobalMessage_SendPacket compares it with
        /// the endpoint's remote IP and port. While it is null, packets are neither sent nor
        /// queued.
        /// </summary>
        public static MessageObject_ConnectServer m_MapConnectionMsg = null;

        /// <summary>
        /// Set to IDLE by the constructor, Connecting when a connect starts, and Connected or
        /// FailedConnect by the connect handlers. OnDisconnect sets DisConnected. On a reconnect
        /// the value becomes Connected only after the server's M2C_Reconnect reply, not on the TCP
        /// connect itself.
        /// </summary>
        public ConnectStatus ConnectStatus
        {
            get;
            private set;
        }
        delegate void delegateOnCycle();
        /// <summary>
        /// Null until the first Reconnect message sets it to NormalUpdate, so LateUpdate does no
        /// network polling before any connection has been requested.
        /// </summary>
        private delegateOnCycle OnCycle;


        public NetworkTask(int priority)
            : base(TELRELIN.Tasks.Base.TaskType.NetworkTask, priority)
        {
            OnCycle = null;
            ConnectStatus = ConnectStatus.IDLE;
        }

        public override void LateUpdate()
        {
            if (OnCycle != null)
            {
                OnCycle();
            }
        }

        /// <summary>
        /// The default Connected handler for a fresh endpoint. It only records the outcome; every
        /// result other than Success counts as FailedConnect.
        /// </summary>
        public void OnConnect(object sender, ConnectedEventArgs e)
        {
            TELRELIN.Debug.Loggers.UnityLogger.Instance.Notice("OnConnect:" + e.result);

            switch (e.result)
            {
                case ConnectedResult.Success:
                    ConnectStatus = ConnectStatus.Connected;
                    break;
                case ConnectedResult.Failure:
                default:
                    ConnectStatus = ConnectStatus.FailedConnect;
                    break;
            }

        }
        
        /// <summary>
        /// The Connected handler used when a connection is being restored. On success it does not
        /// change ConnectStatus, which stays Connecting until M2C_Reconnect arrives, so packets
        /// posted meanwhile are still queued. On failure it restarts the login flow.
        /// </summary>
        public void OnReconnect(object sender, ConnectedEventArgs e)
        {
            switch (e.result)
            {
                case ConnectedResult.Success:
                    // 再接続要求パケット送信
                    TELRELIN.Network.Protocols.GameClient.GameServer.C2M_Reconnect packet;
                    packet = new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_Reconnect();
                    // The server identifies the returning session by this login ID. patch_type
                    // tells it which patch set the client is on, and 0 is sent while the tutorial
                    // window exists.
                    packet.login_id = global::GData.PlayerParams.m_lLoginID;
                    if (global::TutorialWnd.g_Instance != null)
                    {
						// チュートリアルの場合
                        packet.patch_type = 0;
                    }
                    else
                    {
                        packet.patch_type = (byte)global::GData.g_PatchType;
                    }
                    // Pack serialises the fields into the packet's data and must run before
                    // SendProtocol, which sends that data.
                    packet.Pack();
                    this.net.SendProtocol(packet);
                    break;
                case ConnectedResult.Failure:
                default:
                    ConnectStatus = ConnectStatus.FailedConnect;
                    global::GData.gameMainObject.StartCoroutine(TitleTask.C2A_Login(null));
                    break;
            }
        }
        /// <summary>
        /// A coroutine that runs when M2C_Reconnect reports a different total CRC than the loaded
        /// patch. It drops queued packets, closes the loading indicator, shows the switching mark
        /// and waits until that mark is disabled. It then releases MainTask and replaces the
        /// patcher object. After the patcher reports success it starts login again, waits until the
        /// main screen exists and hides the patcher.
        /// </summary>
        private System.Collections.IEnumerator Repatch()
        {
            // Queued packets were built for the old data set, so they are dropped rather than sent
            // after the repatch.
            m_Protocols.Clear();
            if (global::NowLoading.g_Instance != null)
            {
                GameObject.Destroy(global::NowLoading.g_Instance.gameObject);
            }

            global::MarkSwitching.CreateSwitching(null, false);
            // Waits frame by frame, and each null check lets the loop end if the mark object or
            // its component is gone.
            while (global::MarkSwitching.g_Instance != null &&
                    global::MarkSwitching.g_Instance.m_Mark != null &&
                    global::MarkSwitching.g_Instance.m_Mark.enabled == true)
            {
                yield return null;
            }

			// MainTask解放
            global::GData.ReleaseTask(TaskType.MainTask);

            if (global::GData.m_PatcherMainObject != null)
            {
                GameObject.Destroy(global::GData.m_PatcherMainObject.gameObject);
            }

			// パッチャー表示
            global::GData.m_PatcherMainObject = ((GameObject)GameObject.Instantiate(global::GData.dataLoadManager.LoadObject("THSGUIEx/TitleWnd/PatchMainObject"))).GetComponent<global::PatcherMainObject>();
            global::GData.m_PatcherMainObject.gameObject.SetActive(true);
            // Polls once per frame until the new patcher sets m_UpdateSucess. Login is not
            // restarted before that.
            while (global::GData.m_PatcherMainObject.m_UpdateSucess == false)
            {
                yield return null;
            }

            global::GData.gameMainObject.StartCoroutine(TitleTask.C2A_Login(null));

            // MainScreenControll.g_Instance appearing is the signal that login finished. Only then
            // is the patcher hidden.
            while (global::MainScreenControll.g_Instance == null)
            {
                yield return null;
            }
            global::GData.m_PatcherMainObject.gameObject.SetActive(false);
        }

        /// <summary>
        /// Handles the server's answer to C2M_Reconnect, testing the cases in order: patch
        /// mismatch, then failure, then success. A CRC of 0, or a missing patcher, skips the patch
        /// check. For example, a local total of 0x1234 against a server CRC of 0x5678 starts
        /// Repatch even if Success is true.
        /// </summary>
        private void M2C_Reconnect(TELRELIN.Network.ProtocolBase protocol, MainTask main)
        {
            TELRELIN.Network.Protocols.GameClient.GameServer.M2C_Reconnect packet;
            packet = new TELRELIN.Network.Protocols.GameClient.GameServer.M2C_Reconnect();
            packet.Unpack(protocol.Data);

            if (global::GData.m_PatcherMainObject != null && packet.CRC != 0 &&
                global::GData.m_PatcherMainObject.m_uTotalCRC != packet.CRC)
            {
                global::GData.gameMainObject.StartCoroutine(Repatch());
            }
            else if (packet.Success == false)
            {
                global::GData.gameMainObject.StartCoroutine(TitleTask.C2A_Login(null));
            }
            else
            {
                // 再接続できたため、接続中状態にして接続不能中に送信したパケットを送信。
                ConnectStatus = ConnectStatus.Connected;
                foreach (var p in m_Protocols)
                {
                    this.net.SendProtocol(p);
                }
                if (global::NowLoading.g_Instance != null && 0 < m_Protocols.Count)
                {
                    // When queued packets were just resent, the loading indicator gets 10 s to
                    // wait for their replies.
                    global::NowLoading.g_Instance.SetMaxTime(10f);
                }
                m_Protocols.Clear();

                // Removing the ID from the check list before AddFriend keeps a friend from
                // appearing both as pending and as added.
                foreach (var friend in packet.new_friends)
                {
                    global::GData.PlayerParams.m_CheckFriendList.Remove(friend.pFriendID);
                    global::GData.PlayerParams.AddFriend(friend);
                }
                global::GData.PlayerParams.AddCheckFriendList(packet.new_check_friends);
                global::GData.PlayerParams.AddMail(packet.new_mails);

                // Empty arrays are skipped, so an empty field in the reply keeps the existing
                // government, activity and award data. A non-empty field replaces the data.
                if (0 < packet.new_governments.Length)
                {
                    global::GData.PlayerParams.LoadGovernment(packet.new_governments);
                }
                if (0 < packet.new_activities.Length)
                {
                    global::GData.PlayerParams.LoadActivity(packet.new_activities);
                }
                if (0 < packet.new_activityAwards.Length)
                {
                    global::GData.PlayerParams.m_ActivityAwardList = new List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_ACTIVITYAWARD_DATA>(packet.new_activityAwards);
                }

                foreach (var boss in packet.new_raid_boss)
                {
                    // Removing the entry first lets Add store the newer boss for an owner who
                    // already had one.
                    global::GData.PlayerParams.m_RaidBosses.Remove(boss.owner);
                    global::GData.PlayerParams.m_RaidBosses.Add(boss.owner, boss);
                }
            }
        }

        /// <summary>
        /// Only records the state. The endpoint and any queued packets are kept, and the next send
        /// attempt sees a status other than Connected and triggers a reconnect.
        /// </summary>
        public void OnDisconnect(object sender, DisconnectedEventArgs e)
        {
            TELRELIN.Debug.Loggers.UnityLogger.Instance.Notice("disconnected from server");

            ConnectStatus = ConnectStatus.DisConnected;
        }

        public void OnRecvBinary(object sender, BinaryReceivedEventArgs e)
        {
            RecvBinary(e.binary);
        }

        //  受信Protocolごとの処理を呼び出す。
        public void RecvBinary(byte[] binary)
        {
            ProtocolBase protocolBase;

            protocolBase = new ProtocolBase();
            protocolBase.ID = ProtocolBase.UnpackProtocolID(binary);
            protocolBase.Data = binary;

            DeliveryPacket(ref protocolBase);
        }

        public void OnException(object sender, ExceptionEventArgs e)
        {
            TELRELIN.Debug.Loggers.UnityLogger.Instance.Notice("network task: error");
        }

        /// <summary>
        /// Installed as OnCycle. Think is called once per LateUpdate and is where the endpoint gets
        /// its chance to raise its connect, receive, exception and disconnect events.
        /// </summary>
        private void NormalUpdate()
        {
            this.net.Think();
        }


        /// <summary>
        /// Decides whether a packet can go out now or must wait for a reconnect. The checks run in
        /// order, so SendProtocol is tried only when a target is known, an endpoint exists, it
        /// points at that target and the status is Connected. A SocketError or InvalidStatus result
        /// from that send also counts as a reconnect case. Any other result counts as sent. The
        /// loading indicator is created for 15 s in every case.
        /// </summary>
        private void GlobalMessage_SendPacket(ProtocolBase protocol)
        {
            // 再接続
            bool reconnection;
            NetworkError error = NetworkError.Success;

            if (m_MapConnectionMsg == null)
            {
                reconnection = false;
            }
            else if (net == null)
            {
                reconnection = true;
            }
            else if (net.m_RemoteConnectingIP != m_MapConnectionMsg.ipaddress ||
                net.m_RemoteConnectingPort != m_MapConnectionMsg.port)
            {	//	接続切れではなく接続先が切り替わった
                reconnection = true;
            }
            else if (ConnectStatus != ConnectStatus.Connected)
            {
                reconnection = true;
            }
            else if ((error = this.net.SendProtocol(protocol)) == NetworkError.SocketError)
            {
                reconnection = true;
            }
            else if (error == NetworkError.InvalidStatus)
            {
                reconnection = true;
            }
            else
            {
                reconnection = false;
            }

            if (reconnection)
            {
                // A packet is queued only on the reconnect path. When m_MapConnectionMsg is null
                // the packet is neither sent nor queued.
                m_Protocols.Add(protocol);
            }

            if (reconnection && m_MapConnectionMsg != null)
            {
                // Reconnects to the target in m_MapConnectionMsg. The current endpoint's Connected
                // handler is changed from OnConnect to OnReconnect, so its success sends
                // C2M_Reconnect instead of only marking Connected.
                global::GData.PostMessage(TaskType.NetworkTask, MessageHandle_Reconnect, m_MapConnectionMsg);
                if (this.net != null)
                {
                    this.net.Connected -= OnConnect;
                    this.net.Connected += OnReconnect;
                }
            }

            // ローディング表示
            global::NowLoading.CreateNowLoading(15f, null);
        }

        /// <summary>
        /// The task's message entry point. Every case returns null, so callers of PostMessage get
        /// no result from this task.
        /// </summary>
        public override object HandleMessage(Message msg)
        {
            switch (msg.ID)
            {
                case (int)Message.Global.GlobalMessage:
                    GlobalMessage_SendPacket((ProtocolBase)msg.Param);
                    break;
                // Used when resuming from the background. It posts a reconnect to the stored
                // target and, on this endpoint's Connected event, sends the packet with
                // SendProtocolAsync. The packet is not added to m_Protocols.
                case MessageHandle_SendPacketBackground:
                    // 再接続
                    global::GData.PostMessage(TaskType.NetworkTask, MessageHandle_Reconnect, m_MapConnectionMsg);
                    this.net.Connected += OnReconnect;
                    this.net.Connected += delegate (object sender, ConnectedEventArgs e)
                        {	//バックグラウンドから復帰した時の再接続が完了した。あと投げっぱで送ってるから注意
                            this.net.SendProtocolAsync((ProtocolBase)msg.Param);
                        };
                    break;
                // Sends straight away with no status check, no queueing and no loading indicator,
                // and ignores the send result.
                case MessageHandle_SendPacketAccount:
                    this.net.SendProtocol((ProtocolBase)msg.Param);
                    break;
                // Closes and polls any old endpoint, then builds a new one with the default
                // handlers and starts an asynchronous connect. Polling through OnCycle is turned
                // on here. The result arrives later through OnConnect or OnReconnect, during a
                // later Think call.
                case MessageHandle_Reconnect:
                    if (net != null)
                    {
                        this.net.CloseConnect();
                        // Think is called right after CloseConnect, as in the ResetConnect and
                        // Disconnect cases, before the old endpoint is dropped.
                        this.net.Think();
                    }

                    net = new TcpEndPoint();
                    net.Connected += OnConnect;
                    net.BinaryReceived += OnRecvBinary;
                    net.Excepted += OnException;
                    net.Disconnected += OnDisconnect;

                    // The target comes from this message's Param, not from the static
                    // m_MapConnectionMsg. The two can differ if a caller passes its own target.
                    MessageObject_ConnectServer MapConnectionMsg = (MessageObject_ConnectServer)msg.Param;
                    ConnectStatus = ConnectStatus.Connecting;
                    this.net.StartConnect(MapConnectionMsg.ipaddress, MapConnectionMsg.port, (int)(MapConnectionMsg.timeout * 1000f));
                    OnCycle = NormalUpdate;

                    // 念のためタイムアウトの時間を合わせる
                    if (global::NowLoading.g_Instance != null)
                    {
                        global::NowLoading.g_Instance.SetMaxTime(MapConnectionMsg.timeout + .5f);
                    }

                    break;
                // Replaces the endpoint without starting a connection. ConnectStatus and OnCycle
                // are left as they were, so LateUpdate keeps calling Think on the new, unconnected
                // endpoint.
                case MessageHandle_ResetConnect:
                    // 切断処理を行う
                    this.net.CloseConnect();
                    this.net.Think();

                    net = new TcpEndPoint();
                    net.Connected += OnConnect;
                    net.BinaryReceived += OnRecvBinary;
                    net.Excepted += OnException;
                    net.Disconnected += OnDisconnect;
                    break;
                // Closes the connection but keeps the endpoint object and the queued packets, so a
                // later Reconnect can still send them.
                case MessageHandle_Disconnect:
                    this.net.CloseConnect();
                    this.net.Think();
                    break;
                // Discards every queued packet, so a connection restored later will not resend
                // them.
                case MessageHandle_ReconnectTimeout:
                    if (msg != null)
                    {
                        m_Protocols.Clear();
                    }
                    break;
                default:
                    break;
            }

            return (null);
        }

        /// <summary>
        /// The usual way to send a game packet from anywhere. It routes through the task's
        /// GlobalMessage case.
        /// </summary>
        public static object PostPacket(ProtocolBase protocolBase)
        {
            return PostPacket(protocolBase, null);
        }
        /// <summary>
        /// The target is a MonoBehaviour stored on the loading indicator, if one exists at this
        /// point. DeliveryPacket later calls its OnTimeout method when an M2C_Note arrives.
        /// </summary>
        public static object PostPacket(ProtocolBase protocolBase, UnityEngine.MonoBehaviour target)
        {
            var retval = global::GData.PostMessage(TaskType.NetworkTask, (int)Message.Global.GlobalMessage, protocolBase);
            if (target == null)
            {
                return retval;
            }
            if (global::NowLoading.g_Instance != null)
            {
                global::NowLoading.g_Instance.m_Target = target;
            }
            return retval;
        }

        /// <summary>
        /// First closes the loading indicator for any packet outside six login and reconnect IDs.
        /// Those six are left alone because their own handling continues to show loading. The
        /// packet is then dispatched by ID.
        /// </summary>
        private void DeliveryPacket(ref ProtocolBase protocolBase)
        {
            if ((ProtocolID)protocolBase.ID != ProtocolID.A2C_InputContinueCode &&
                (ProtocolID)protocolBase.ID != ProtocolID.M2C_SelfData &&
                (ProtocolID)protocolBase.ID != ProtocolID.M2C_MapLogin &&
                (ProtocolID)protocolBase.ID != ProtocolID.M2C_Reconnect &&
                (ProtocolID)protocolBase.ID != ProtocolID.A2C_EntryWorld &&
                (ProtocolID)protocolBase.ID != ProtocolID.M2C_Night)
            {   // ここに入ったものはインジケーター表示で受けてないため
                // An M2C_Note while a caller is waiting on the indicator means the request ended
                // with a notice. The caller is told through a Unity SendMessage to its OnTimeout
                // method before the indicator goes away.
                if ((ProtocolID)protocolBase.ID == ProtocolID.M2C_Note &&
                    global::NowLoading.g_Instance != null && global::NowLoading.g_Instance.m_Target != null)
                {
                    global::NowLoading.g_Instance.m_Target.SendMessage("OnTimeout");
                }
                global::NowLoading.DestroyNowLoading();
            }

            // Looked up once per packet. Each MainTask case below silently drops its packet when
            // MainTask is not running, for example on the title screen or during Repatch.
            MainTask main = (MainTask)global::GData.GetTask(TELRELIN.Tasks.Base.TaskType.MainTask);

            switch ((ProtocolID)protocolBase.ID)
            {
                //  受信マップ情報パケットの処理を呼び出す。
                case ProtocolID.M2C_Note:
                    if (main != null)
                    {
                        main.M2C_Note(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_Heros:
                    if (main != null)
                    {
                        main.M2C_Heros(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_Items:
                    if (main != null)
                    {
                        main.M2C_Items(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_CreateBattle:
                    if (main != null)
                    {
                        main.M2C_CreateBattle(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_RefreshPVPEnemy:
                    if (main != null)
                    {
                        main.M2C_RefreshPVPEnemy(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_GetVItemForCardNo:
                    if (main != null)
                    {
                        main.M2C_GetVItemForCardNo(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_BattleFinish:
                    if (main != null)
                    {
                        main.M2C_BattleFinish(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_RefreshPVPBattle:
                    if (main != null)
                    {
                        main.M2C_RefreshPVPBattle(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_DrawCard:
                    if (main != null)
                    {
                        main.M2C_DrawCard(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_BattleResult:
                    if (main != null)
                    {
                        main.M2C_BattleResult(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_Government:
                    if (main != null)
                    {
                        main.M2C_Government(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_Resources:
                    if (main != null)
                    {
                        main.M2C_Resources(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_UpdateMessage:
                    if (main != null)
                    {
                        main.M2C_UpdateMessage(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_LockMail:
                    if (main != null)
                    {
                        main.M2C_LockMail(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_ReadMail:
                    if (main != null)
                    {
                        main.M2C_ReadMail(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_GetAward:
                    if (main != null)
                    {
                        main.M2C_GetAward(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_SaveAward:
                    if (main != null)
                    {
                        main.M2C_SaveAward(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_DelMail:
                    if (main != null)
                    {
                        main.M2C_DelMail(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_SendMail:
                    if (main != null)
                    {
                        main.M2C_SendMail(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_ProduceContinueCode:
                    if (main != null)
                    {
                        main.M2C_ProduceContinueCode(protocolBase);
                    }
                    break;

                case ProtocolID.M2C_ItemExpand:
                    if (main != null)
                    {
                        main.M2C_ItemExpand(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_FriendExpand:
                    if (main != null)
                    {
                        main.M2C_FriendExpand(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_RequestFriendInfo:
                    if (main != null)
                    {
                        main.M2C_RequestFriendInfo(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_RequestMate:
                    if (main != null)
                    {
                        main.M2C_RequestMate(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_SellItems:
                    if (main != null)
                    {
                        main.M2C_SellItems(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_SellHeros:
                    if (main != null)
                    {
                        main.M2C_SellHeros(protocolBase);
                    }
                    break;

                case ProtocolID.M2C_CombineItems:
                    if (main != null)
                    {
                        main.M2C_CombineItems(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_CombineHero:
                    if (main != null)
                    {
                        main.M2C_CombineHero(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_UpgradeItem:
                    if (main != null)
                    {
                        main.M2C_UpgradeItem(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_EquipItem:
                    if (main != null)
                    {
                        main.M2C_EquipItem(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_EquipHero:
                    if (main != null)
                    {
                        main.M2C_EquipHero(protocolBase);
                    }
                    break;
                // M2C_SelfData is one of the IDs excluded from the indicator check above, so the
                // loading display stays up while MainTask handles it.
                case ProtocolID.M2C_SelfData:
                    if (main != null)
                    {
                        main.M2C_SelfData(protocolBase);
                    }
                    break;
                case ProtocolID.A2C_EntryWorld:
                    // A2C_EntryWorldはMainTaskが動いてないため、特別に処理
                    TELRELIN.Network.Protocols.GameClient.GameServer.A2C_EntryWorld entryWorld = new TELRELIN.Network.Protocols.GameClient.GameServer.A2C_EntryWorld();
                    entryWorld.Unpack(protocolBase.Data);
                    global::GData.ServerTime = new DateTime(entryWorld.server_time);
                    global::GData.gameMainObject.StartCoroutine(TitleTask.A2C_EntryWorld(entryWorld));

                    break;
                // On success the queued packets are sent first, as in M2C_Reconnect, so they
                // follow the map login. TitleTask is told the result whether or not login
                // succeeded.
                case ProtocolID.M2C_MapLogin:
                    TELRELIN.Network.Protocols.GameClient.GameServer.M2C_MapLogin mapLogin = new TELRELIN.Network.Protocols.GameClient.GameServer.M2C_MapLogin();
                    mapLogin.Unpack(protocolBase.Data);
                    if (mapLogin.is_succeeded)
                    {
                        foreach (var p in m_Protocols)
                        {
                            this.net.SendProtocol(p);
                        }
                        if (global::NowLoading.g_Instance != null && 0 < m_Protocols.Count)
                        {
                            global::NowLoading.g_Instance.SetMaxTime(10f);
                        }
                        m_Protocols.Clear();
                    }
                    TitleTask.M2C_ResponseMapLogin(mapLogin);
                    break;
                case ProtocolID.M2C_LoginSign:
                    if (main != null)
                    {
                        main.M2C_LoginSign(protocolBase);
                    }
                    break;
                case ProtocolID.A2C_Note:
                    // A note from the account server, shown by the title task
                    global::GData.PostMessage(TaskType.TitleTask, MessageHandle_TitleSelfData, protocolBase);
                    break;
                case ProtocolID.M2C_LockHero:
                    if (main != null)
                    {
                        main.M2C_LockHero(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_LockItem:
                    if (main != null)
                    {
                        main.M2C_LockItem(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_GetCheckFriend:
                    if (main != null)
                    {
                        main.M2C_GetCheckFriend(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_GetFriend:
                    if (main != null)
                    {
                        main.M2C_GetFriend(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_TalkToHero:
                    if (main != null)
                    {
                        main.M2C_TalkToHero(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_GiftToHero:
                    if (main != null)
                    {
                        main.M2C_GiftToHero(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_GetActivity:
                    if (main != null)
                    {
                        main.M2C_GetActivity(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_UpdateAdventurerBook:
                    if (main != null)
                    {
                        main.M2C_UpdateAdventurerBook(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_RequestRaidBossInviting:
                    if (main != null)
                    {
                        main.M2C_RequestRaidBossInviting(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_RequestRaidBossInvited:
                    if (main != null)
                    {
                        main.M2C_RequestRaidBossInvited(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_RaidBoss:
                    if (main != null)
                    {
                        main.M2C_RaidBoss(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_AwardReocrd:
                    if (main != null)
                    {
                        main.M2C_AwardRecord(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_UpdateWorldBoss:
                    if (main != null)
                    {
                        main.M2C_UpdateWorldBoss(protocolBase);
                    }
                    break;
                // This ID is known but has no handler. It only closes the loading indicator,
                // through the check at the start of the method.
                case ProtocolID.M2C_AddWorldBossTimes:
                    break;
                case ProtocolID.M2C_GetWorldBossRank:
                    if (main != null)
                    {
                        main.M2C_GetWorldBossRank(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_PVP:
                    if (main != null)
                    {
                        main.M2C_PVP(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_EnergyResume:
                    if (main != null)
                    {
                        main.M2C_EnergyResume(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_GetPVPRank:
                    if (main != null)
                    {
                        main.M2C_GetPVPRank(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_GetPVPEnemyData:
                    if (main != null)
                    {
                        main.M2C_GetPVPEnemyData(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_GetRank:
                    if (main != null)
                    {
                        main.M2C_GetRank(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_CheckAdd:
                    // 本人が確認した
                    if (main != null)
                    {
                        main.M2C_CheckAdd(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_FriendIDSearch:
                    // フレンドIDで検索
                    if (main != null)
                    {
                        main.M2C_FriendIDSearch(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_AddFriendApply:
                    // 申請が来た
                    if (main != null)
                    {
                        main.M2C_AddFriendApply(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_DelFriend:
                    if (main != null)
                    {
                        main.M2C_DelFriend(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_UpdatePoint:
                    if (main != null)
                    {
                        main.M2C_UpdatePoint(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_RankUpHero:
                    if (main != null)
                    {
                        main.M2C_RankUpHero(protocolBase);
                    }
                    break;
                // Handled here rather than in MainTask, because the answer decides between a
                // repatch, a fresh login and resuming the session.
                case ProtocolID.M2C_Reconnect:
                    M2C_Reconnect(protocolBase, main);
                    break;
                case ProtocolID.A2C_NameRepeat:
                    // Whether the chosen name is taken, for the title task's character creation
                    global::GData.PostMessage(TaskType.TitleTask, MessageHandle_TitleSelfData, protocolBase);
                    break;
                case ProtocolID.A2C_InputContinueCode:
                    // 引き継ぎ
                    global::GData.PostMessage(TaskType.TitleTask, MessageHandle_TitleSelfData, protocolBase);
                    break;
                // Character creation and no-account replies are forwarded to TitleTask unparsed,
                // under the same message ID as the other A2C_ packets.
                case ProtocolID.A2C_CreateCharacter:
                    global::GData.PostMessage(TaskType.TitleTask, MessageHandle_TitleSelfData, protocolBase);
                    break;
                case ProtocolID.A2C_NoAccount:
                    global::GData.PostMessage(TaskType.TitleTask, MessageHandle_TitleSelfData, protocolBase);
                    break;
                case ProtocolID.M2C_ModifyFlag:
                    if (main != null)
                    {
                        main.M2C_ModifyFlag(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_FenceExpand:
                    if (main != null)
                    {
                        main.M2C_FenceExpand(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_GetExploreResult:
                    if (main != null)
                    {
                        main.M2C_GetExploreResult(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_FastGet:
                    if (main != null)
                    {
                        main.M2C_FastGet(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_HeroExplore:
                    if (main != null)
                    {
                        main.M2C_HeroExplore(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_PeculiarityChange:
                    if (main != null)
                    {
                        main.M2C_PeculiarityChange(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_GetNotifyData:
                    if (main != null)
                    {
                        main.M2C_GetNotifyData(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_GettAdventurerBookBonus:
                    if (main != null)
                    {
                        main.M2C_GettAdventurerBookBonus(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_BuyVIP:
                    if (main != null)
                    {
                        // VIP獲得
                        main.M2C_BuyVIP(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_PointRecord:
                    if (main != null)
                    {
                        main.M2C_PointRecord(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_PointBetResult:
                    if (main != null)
                    {
                        main.M2C_PointBetResult(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_PlayerMail:
                    if (main != null)
                    {
                        main.M2C_PlayerMail(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_AccountLock:
                    if (main != null)
                    {
                        main.M2C_AccountLock(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_BuyMarket:
                    if (main != null)
                    {
                        main.M2C_BuyMarket(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_FinishTutorial:
                    if (main != null)
                    {
                        main.M2C_FinishTutorial(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_GetWorldBossAward:
                    if (main != null)
                    {
                        main.M2C_GetWorldBossAward(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_LockFriend:
                    if (main != null)
                    {
                        main.M2C_LockFriend(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_UPdateFriendNumber:
                    if (main != null)
                    {
                        main.M2C_UPdateFriendNumber(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_EquipItems:
                    if (main != null)
                    {
                        main.M2C_EquipItems(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_InAppBilling:
                    // アプリ内課金
                    if (main != null)
                    {
                        main.M2C_InAppBilling(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_Team:
                    if (main != null)
                    {
                        main.M2C_Team(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_BattleGetAdventurer:
                    if (main != null)
                    {
                        main.M2C_BattleGetAdventurer(protocolBase);
                    }
                    break;
                case ProtocolID.M2C_BattleReborn:
                    if (main != null)
                    {
                        main.M2C_BattleReborn(protocolBase);
                    }
                    break;
                // M2C_Night is one of the IDs excluded from the indicator check, so receiving it
                // leaves any loading display open.
                case ProtocolID.M2C_Night:
                    if (main != null)
                    {
                        main.M2C_Night(protocolBase);
                    }
                    break;
                // Any unlisted ID is logged and dropped. If the ID was not one of the six excluded
                // ones, the loading indicator has already been closed by then.
                default:
                    TELRELIN.Debug.Loggers.UnityLogger.Instance.Notice("Unknouwn Protocol ID=" + protocolBase.ID);
                    break;
            }
        }
    }
}
