/*
 * Runs the title and character-creation screens. It also drives login, using coroutines that post
 * connect requests to NetworkTask and poll its ConnectStatus every frame. C2A_Login connects to
 * the title server and sends the account and protocol version. A2C_EntryWorld switches to the map
 * server and sends C2M_MapLogin. A successful M2C_ResponseMapLogin then runs SendLogin, which adds
 * MainTask and requests player data. HandleMessage turns server replies into window changes.
 * ShowTitle builds the window and keeps the TitleControll and CreateCharacterControll references
 * that the handlers rely on.
 */
using System;
using System.Collections;
using System.Diagnostics;
using UnityEngine;
using TELRELIN.Tasks.Base;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;
using TELRELIN.Network;


namespace Oblefen.Tasks
{
    /// <summary>
    /// Title-screen task. Handles Message_Protocol, which carries a ProtocolBase in Param, and Message_ExitCreateCharacter,
    /// which leaves character creation.
    /// </summary>
    public class TitleTask : Task
    {
        public TitleTask(int priority)
            : base(TaskType.TitleTask, priority)
        {
        }

        public override void OnAddTask()
        {
            // The stored map connection target is cleared here, as it is on a failed map login,
            // and set again only by A2C_EntryWorld.
            NetworkTask.m_MapConnectionMsg = null;
            this.ShowTitle();
        }

        public override void OnRelease()
        {
            // Each window is destroyed only if ShowTitle managed to attach it.
            if (this.m_CreateCharacterControll != null)
            {
                UnityEngine.Object.Destroy(this.m_CreateCharacterControll.gameObject);
            }
            if (this.m_TitleControll != null)
            {
                UnityEngine.Object.Destroy(this.m_TitleControll.gameObject);
            }
        }

        public override object HandleMessage(Message msg)
        {
            switch (msg.ID)
            {
                case Message_Protocol:
                    {
                        // For Message_Protocol, Param must be a ProtocolBase, or this cast throws.
                        ProtocolBase protocolBase = (ProtocolBase)msg.Param;
                        switch (protocolBase.ID)
                        {
                            case ProtocolID.A2C_NameRepeat:
                                {
                                    A2C_NameRepeat a2C_NameRepeat = new A2C_NameRepeat();
                                    a2C_NameRepeat.Unpack(protocolBase.Data);
                                    // There is no null check, so ShowTitle must have wired
                                    // m_CreateCharacterControll before this reply arrives.
                                    this.m_CreateCharacterControll.A2C_NameRepeat(a2C_NameRepeat);
                                    break;
                                }
                            case ProtocolID.A2C_CreateCharacter:
                                {
                                    A2C_CreateCharacter a2C_CreateCharacter = new A2C_CreateCharacter();
                                    a2C_CreateCharacter.Unpack(protocolBase.Data);
                                    // An empty account shows string 612 with no callbacks.
                                    // Otherwise the account becomes GData.g_pAccount.
                                    if (a2C_CreateCharacter.pAccount == string.Empty)
                                    {
                                        CommonAskWnd.CreateCommonAskWnd(string.Empty, _GAMEDATA_<uint, _STRINGDATA_>.GetData((uint)612).pString, null, null);
                                    }
                                    else
                                    {
                                        // Accounts starting "fb_" or "gl_" are kept only in
                                        // memory. "abc" is saved to PlayerPrefs "Account", but
                                        // "fb_123" is not.
                                        if (!a2C_CreateCharacter.pAccount.StartsWith("fb_") && !a2C_CreateCharacter.pAccount.StartsWith("gl_"))
                                        {
                                            PlayerPrefs.SetString("Account", a2C_CreateCharacter.pAccount);
                                        }
                                        GData.g_pAccount = a2C_CreateCharacter.pAccount;
                                    }
                                    break;
                                }
                            case ProtocolID.A2C_NoAccount:
                                if (this.m_TitleControll != null)
                                {
                                    this.m_TitleControll.ShowCreateCharacterWnd();
                                }
                                break;
                            case ProtocolID.A2C_Note:
                                {
                                    A2C_Note a2C_Note = new A2C_Note();
                                    a2C_Note.Unpack(protocolBase.Data);
                                    CommonAskWnd.Func callback = null;
                                    // Note 208 is the same string ID ShowTitle uses for a protocol
                                    // version mismatch, so it gets OnProtocolVersionOK for both
                                    // answers.
                                    if (a2C_Note.uNoteID == 208)
                                    {
                                        callback = new CommonAskWnd.Func(this.OnProtocolVersionOK);
                                    }
                                    _STRINGDATA_ data = _GAMEDATA_<uint, _STRINGDATA_>.GetData(a2C_Note.uNoteID);
                                    // With no string entry but with parameters, the format is
                                    // "{0}". Params ["x","y"] therefore shows only "x". With
                                    // neither, no window opens.
                                    if (data != null || a2C_Note.Params.Length > 0)
                                    {
                                        CommonAskWnd.CreateCommonAskWnd(_GAMEDATA_<uint, _STRINGDATA_>.GetData(1022u).pString, string.Format((data != null) ? data.pString : "{0}", a2C_Note.Params), callback, callback);
                                    }
                                    // A missing title window is rebuilt after any note.
                                    if (this.m_TitleControll == null)
                                    {
                                        this.ShowTitle();
                                    }
                                    break;
                                }

                            case ProtocolID.A2C_InputContinueCode:
                                {
                                    A2C_InputContinueCode a2C_InputContinueCode = new A2C_InputContinueCode();
                                    a2C_InputContinueCode.Unpack(protocolBase.Data);
                                    // The static TitleControll coroutine runs on
                                    // GData.gameMainObject.
                                    GData.gameMainObject.StartCoroutine(TitleControll.A2C_InputContinueCode(a2C_InputContinueCode));
                                    break;
                                }
                        }
                        // Protocol IDs not listed here are ignored.
                        break;
                    }
                // Destroys the creation window with the old title and shows a new title screen.
                case Message_ExitCreateCharacter:
                    // Both references are used without null checks, so this message needs windows
                    // that ShowTitle attached.
                    UnityEngine.Object.Destroy(this.m_CreateCharacterControll.gameObject);
                    UnityEngine.Object.Destroy(this.m_TitleControll.gameObject);
                    this.ShowTitle();
                    break;
            }
            // Every message returns null to the scheduler.
            return null;
        }

        /// <summary>
        /// Port 0 means no map server, so MessageHandle_ResetConnect is posted to NetworkTask and the routine ends.
        /// Otherwise it drops the current connection, waits for the patcher settings thread to
        /// finish, connects, and waits until the state is Connected, FailedConnect or DisConnected.
        /// C2M_MapLogin is sent only on Connected; on failure the routine just ends.
        /// </summary>
        public static IEnumerator A2C_EntryWorld(A2C_EntryWorld protocol)
        {
            if (protocol.wPort == 0u)
            {
                GData.PostMessage(TaskType.NetworkTask, NetworkTask.MessageHandle_ResetConnect, null);
                yield break;
            }
            // The disconnect goes out on the account channel before the map reconnect.
            GData.PostMessage(TaskType.NetworkTask, NetworkTask.MessageHandle_SendPacketAccount, new CMD_Disconnect());
            while (GData.m_PatcherMainObject != null && GData.m_PatcherMainObject.m_LoadSettingThread != null && GData.m_PatcherMainObject.m_LoadSettingThread.IsAlive)
            {
                yield return null;
            }
            GData.PlayerParams.m_lLoginID = protocol.login_id;
            // The 3 second map connection request is kept in m_MapConnectionMsg and also posted as
            // the reconnect target.
            NetworkTask.m_MapConnectionMsg = new MessageObject_ConnectServer(protocol.pIP, protocol.wPort, 3f);
            GData.PostMessage(TaskType.NetworkTask, NetworkTask.MessageHandle_Reconnect, NetworkTask.m_MapConnectionMsg);
            NetworkTask nettask = (NetworkTask)GData.GetTask(TaskType.NetworkTask);
            // This polls once per frame until one of the three final states is reached.
            while (nettask.ConnectStatus != ConnectStatus.Connected && nettask.ConnectStatus != ConnectStatus.FailedConnect && nettask.ConnectStatus != ConnectStatus.DisConnected)
            {
                yield return null;
            }
            if (nettask.ConnectStatus == ConnectStatus.FailedConnect || nettask.ConnectStatus == ConnectStatus.DisConnected)
            {
                yield break;
            }
            if (NowLoading.g_Instance != null)
            {
                NowLoading.g_Instance.SetMaxTime(15f);
            }
            C2M_MapLogin send = new C2M_MapLogin();
            send.login_id = protocol.login_id;
            // The login ID stored above is sent back with the notify token.
            send.notify_token = GData.g_NotifyToken;
            NetworkTask.PostPacket(send);
            yield break;
        }

        /// <summary>
        /// On success, if no MainTask exists yet, SendLogin runs as the callback of a MarkSwitching
        /// transition; otherwise it runs immediately. On failure the stored map connection is
        /// dropped and MessageHandle_ResetConnect is posted.
        /// </summary>
        public static void M2C_ResponseMapLogin(M2C_MapLogin protocol)
        {
            if (protocol.is_succeeded)
            {
                if (GData.GetTask(TaskType.MainTask) == null)
                {
                    // If MainTask is missing, SendLogin waits for the switching transition's
                    // callback.
                    MarkSwitching.CreateSwitching(new MarkSwitching.Switch(TitleTask.SendLogin), false);
                }
                else
                {
                    TitleTask.SendLogin();
                }
            }
            else
            {
                NetworkTask.m_MapConnectionMsg = null;
                GData.PostMessage(TaskType.NetworkTask, NetworkTask.MessageHandle_ResetConnect, null);
            }
        }

        /// <summary>
        /// MainTask is checked again because this can run later as a callback. The hero list is
        /// cleared before both requests go out with the switching instance.
        /// </summary>
        private static void SendLogin()
        {
            if (GData.GetTask(TaskType.MainTask) == null)
            {
                // MainTask is added at priority 50, and the scheduler orders tasks by that value.
                GData.AddTask(new MainTask(50));
            }
            GData.PlayerParams.m_Heros.Clear();
            C2M_Government protocol = new C2M_Government();
            NetworkTask.PostPacket(protocol, MarkSwitching.g_Instance);
            C2M_RequestSelfData protocol2 = new C2M_RequestSelfData();
            NetworkTask.PostPacket(protocol2, MarkSwitching.g_Instance);
        }

        /// <summary>
        /// The window's references are wired only when both the main panel and the instantiated
        /// prefab exist. Otherwise the fields keep their earlier values.
        /// </summary>
        private void ShowTitle()
        {
            GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("THSGUIEx/TitleWnd/TitleWnd")) as GameObject;
            if (GData.m_MainPanel != null && gameObject != null)
            {
                gameObject.transform.parent = GData.m_MainPanel.transform;
                this.m_TitleControll = gameObject.GetComponent<TitleControll>();
                this.m_TitleControll.m_TitleTask = this;
                this.m_CreateCharacterControll = this.m_TitleControll.m_CreateCharacterWnd.GetComponent<CreateCharacterControll>();
            }
            // ProtocolID.Version is formatted as lowercase hex without leading zeros and compared,
            // case-sensitively, with the patcher's string. A version of 0x1A2 gives "1a2", which
            // does not match "1A2".
            if (GData.m_PatcherMainObject != null && ((uint)ProtocolID.Version).ToString("x") != GData.m_PatcherMainObject.m_ProtocolVersion)
            {
                CommonAskWnd.CreateCommonAskWnd(_GAMEDATA_<uint, _STRINGDATA_>.GetData(1022u).pString, _GAMEDATA_<uint, _STRINGDATA_>.GetData(208u).pString, new CommonAskWnd.Func(this.OnProtocolVersionOK), new CommonAskWnd.Func(this.OnProtocolVersionOK));
            }
        }

        /// <summary>
        /// An empty executable URL does nothing. Otherwise the URL is opened and the current
        /// process is killed. It returns true in both cases.
        /// </summary>
        private bool OnProtocolVersionOK()
        {
            if (TELRELIN.Native.GetExecutableURL() == string.Empty)
            {
                return true;
            }
            Application.OpenURL(TELRELIN.Native.GetExecutableURL());
            Process.GetCurrentProcess().Kill();
            return true;
        }

        /// <summary>
        /// Connects to the title server with a 15 second timeout and waits for the connection
        /// outcome. On Connected it posts C2A_Login as MessageHandle_SendPacketAccount. When the patcher reports
        /// maintenance, string 252 becomes the timeout message.
        /// </summary>
        public static IEnumerator C2A_Login(MonoBehaviour target)
        {
            // A loading window is created with a 15 second limit, or the existing one is reset to
            // 15 seconds.
            if (NowLoading.g_Instance == null)
            {
                NowLoading.CreateNowLoading(15f, target);
            }
            else
            {
                NowLoading.g_Instance.SetMaxTime(15f);
            }
            if (GData.m_PatcherMainObject != null && GData.m_PatcherMainObject.m_nIsMaintain != 0)
            {
                // The maintenance flag only changes the timeout text. The connect attempt still
                // goes ahead.
                NowLoading.g_Instance.m_TimeoutMsg = _GAMEDATA_<uint, _STRINGDATA_>.GetData(252u).pString;
            }
            // The target address comes from the static TitleControll.m_ConnectionData.
            GData.PostMessage(TaskType.NetworkTask, NetworkTask.MessageHandle_Reconnect, new MessageObject_ConnectServer(TitleControll.m_ConnectionData.pIP, TitleControll.m_ConnectionData.wPort, 15f));
            NetworkTask nettask = (NetworkTask)GData.GetTask(TaskType.NetworkTask);
            while (nettask.ConnectStatus != ConnectStatus.Connected && nettask.ConnectStatus != ConnectStatus.FailedConnect && nettask.ConnectStatus != ConnectStatus.DisConnected)
            {
                yield return null;
            }
            if (nettask.ConnectStatus == ConnectStatus.FailedConnect || nettask.ConnectStatus == ConnectStatus.DisConnected)
            {
                yield break;
            }
            C2A_Login send = new C2A_Login();
            send.pAccount = GData.g_pAccount;
            // The server can compare this version with its own, and a mismatch may arrive as note
            // 208.
            send.uVersion = (uint)ProtocolID.Version;
            GData.PostMessage(TaskType.NetworkTask, NetworkTask.MessageHandle_SendPacketAccount, send);
            yield break;
        }

        /// <summary>
        /// These are the message IDs that HandleMessage switches on.
        /// </summary>
        public const int Message_Protocol = 20000;

        public const int Message_ExitCreateCharacter = 20001;

        private CreateCharacterControll m_CreateCharacterControll;

        private TitleControll m_TitleControll;

    }
}
