/*
 * Drives the title screen: it builds the server list, animates the logo, and turns a touch on the
 * title into one of several outcomes. Those outcomes are character creation, a continue-code
 * login, direct world entry, or a fresh login. Accounts can come from a Facebook sign-in or from
 * the 1758 account windows, which call HTTP endpoints with SHA-256-signed query strings and then
 * hand over to TouchClick. The static m_ConnectionData picks the server every connect request
 * uses. ResetTouch must run after any window opens or closes, so the pulsing touch prompt hides
 * whenever something covers it.
 */
using UnityEngine;
using System.Collections;
using TELRELIN;
using GameData = TELRELIN.GameData;
using TELRELIN.Tasks.Base;
using TELRELIN.NetworkTasks;
using Oblefen.Tasks;
using System.Diagnostics;
using Facebook;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Several of the protected and private handlers, such as CheckTouch, Cancel, CreateCharacterEnd
/// and the Open1758 methods, have no caller in this class, so they are reached from outside it.
/// </summary>
public class TitleControll : MonoBehaviour
{
	public GameObject m_Logo;
	public UISprite m_Touch;

	public GameObject m_SelectServer;
	public GameObject m_Menu;
	public GameObject m_BG01;
	public GameObject m_Server;
	public GameObject m_ServerMenu;
	public UILabel m_ServerNow;
	
	public UILabel m_Version;
	
	/// <summary>
	/// Used only inside the SHA-256 input and the query strings of the 1758 requests; Set1758API
	/// assigns both statics.
	/// </summary>
	public static string m_1758FacId = string.Empty;
	public static string m_1758Key = string.Empty;
	
	/// <summary>
	/// Either "facebook" or "1758" once a sign-in path starts, and empty before that; Send1758Login
	/// branches on it and includes it in both the hash and the query.
	/// </summary>
	string m_Provider = string.Empty;
	
	/// <summary>
	/// Shared by the instance methods and the static A2C_InputContinueCode, so every connect
	/// request goes to whichever server was picked last.
	/// </summary>
	public static GameData._CONNECTION_ m_ConnectionData
	{
		get
		{
			return _ConnectionData;
		}
		set
		{
			// Changing servers discards the cached map connection, so TouchClick cannot enter the
			// world with an address from the previous server and falls back to a fresh login.
			if (_ConnectionData != value)
				NetworkTask.m_MapConnectionMsg = null;
			
			_ConnectionData = value;
		}
	}
	
	protected static GameData._CONNECTION_ _ConnectionData;
	
	public TitleTask m_TitleTask;
	
	/// <summary>
	/// Builds the server menu, picks its first entry as the default, hides the 1758 window, loads
	/// the 1758 endpoints, starts the logo animation and applies the login mode to the touch
	/// prompt.
	/// </summary>
	void Start()
	{
		m_Version.text = Native.GetVersionName();
		
		int i = 0;
		
		// Walks the connection table by index until GetByIndex returns null, so table order
		// decides both the menu order and the default server.
		for (int j = 0; true; j++)
		{
			GameData._CONNECTION_ Data = GameData._GAMEDATA_<uint, GameData._CONNECTION_>.GetByIndex(j);
			
			if (Data == null)
				break;
			
			// Each server type has its own per-row flag, and a row whose flag is zero is left out
			// for that type; a server type not listed here keeps every row.
			if (GData.g_ServerType == GData.SERVERTYPE.TELRELIN && Data.cFY == 0)
				continue;
			if (GData.g_ServerType == GData.SERVERTYPE.TW_TEST && Data.cTW_TEST == 0)
				continue;
			if (GData.g_ServerType == GData.SERVERTYPE.TW && Data.cTW == 0)
				continue;
			if (GData.g_ServerType == GData.SERVERTYPE.JP_TEST && Data.cJP_TEST == 0)
				continue;
			if (GData.g_ServerType == GData.SERVERTYPE.JP && Data.cJP == 0)
				continue;

			GameObject obj = Instantiate(Resources.Load("THSGUIEx/TitleWnd/Server")) as GameObject;
			obj.transform.parent = m_ServerMenu.transform;
			// Entries stack 50 units apart downward; with three servers they sit at 0, -50 and
			// -100.
			obj.transform.localPosition = new Vector3(0, -50 * i, -30);
			ServerSet controll = obj.GetComponent<ServerSet>();
			controll.m_ServerName.text = Data.pName;
			controll.m_ConnectionData = Data;
			controll.m_TitleControll = this;
			if (i == 0)
			{
				m_ServerNow.text = Data.pName;
				// Only the first server that passes the filter becomes the default connection, and
				// the setter clears the cached map connection when the value changes.
				m_ConnectionData = Data;
			}
			i++;
		}

		if (i > 1)
		{
			// The background grows and the menu shifts up by 50 per extra server; with three
			// servers both move by 100, matching the entry spacing.
			m_BG01.transform.localScale += new Vector3(0, 50 * (i - 1), 0);
			m_ServerMenu.transform.localPosition += new Vector3(0, 50 * (i - 1), 0);
			m_Server.SetActive(true);
		}
		else if (i == 1)
		{
			m_Server.SetActive(false);
		}
		else
		{
			// When no row passes the filter, the label shows table string 1046, the server button
			// is hidden, and m_ConnectionData is left unchanged.
			m_ServerNow.text = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(1046).pString;
			m_Server.SetActive(false);
		}
		
		if (m_1758Main)
			m_1758Main.SetActive(false);
		
		Set1758API();
		
		StartCoroutine(ShowLogo());
		
		ResetScreen();
	}
	
	/// <summary>
	/// Drops the logo in from 1000 units above over half a second, squashes it to half height in
	/// 0.1s, then restores it with a 50-unit hop in 0.1s. Only after that does it show the touch
	/// prompt.
	/// </summary>
	IEnumerator ShowLogo()
	{
		Vector3 pos = m_Logo.transform.position;
		
		float time = Time.time;
		
		while (Time.time - time < 0.5f)
		{
			// The offset is cos(elapsed/0.5·π/2)·1000: 1000 at the start, about 707 after 0.25s,
			// and 0 at 0.5s.
			m_Logo.transform.position = pos + Vector3.up * Mathf.Cos((Time.time - time) / 0.5f * Mathf.PI / 2) * 1000;
			yield return null;
		}
		
		// Snaps to exact values because the loop ends on a frame that falls somewhere short of the
		// full duration.
		m_Logo.transform.position = pos;
		
		Vector3 scale = m_Logo.transform.localScale;
		
		time = Time.time;
		
		while (Time.time - time < 0.1f)
		{
			m_Logo.transform.localScale = Vector3.Lerp(scale,new Vector3(scale.x, scale.y / 2, scale.z),Mathf.Sin((Time.time - time) / 0.1f * Mathf.PI / 2));
			yield return null;
		}
		
		time = Time.time;
		
		while (Time.time - time < 0.1f)
		{
			m_Logo.transform.localScale = Vector3.Lerp(scale,new Vector3(scale.x, scale.y / 2, scale.z),Mathf.Cos((Time.time - time) / 0.1f * Mathf.PI / 2));
			// sin(elapsed/0.1·π)·50 peaks at 50 units at 0.05s and returns to 0 at 0.1s, while the
			// scale eases back from half height.
			m_Logo.transform.position = pos + Vector3.up * Mathf.Sin((Time.time - time) / 0.1f * Mathf.PI) * 50;
			yield return null;
		}
		
		m_Logo.transform.position = pos;
		m_Logo.transform.localScale = scale;
		
		ResetTouch();
	}

	private float m_TouchTime;

	/// <summary>
	/// Escape always asks for confirmation before quitting. The touch prompt fades with a
	/// one-second period.
	/// </summary>
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			CommonAskWnd.CreateCommonYesNoWnd(GameData._GAMEDATA_<uint, GameData._STRINGDATA_>.GetData(1014).pString, IsQuit, null);
		}

		if (m_Touch.gameObject.activeInHierarchy)
		{
			// |sin((now − m_TouchTime)·π)| is 0 right after ResetTouch, 1 after half a second, and
			// 0 again after a full second.
			m_Touch.alpha = Mathf.Abs(Mathf.Sin((Time.time - m_TouchTime) * Mathf.PI));
		}
	}

	bool IsQuit()
	{
		// Kills the process outright; the true return value only satisfies the yes/no window's
		// callback.
		Process.GetCurrentProcess().Kill();
		return true;
	}
	
	void CheckTouch()
	{
		// Touches do nothing unless normal login is on, the same flag that ResetScreen uses to
		// show the prompt.
		if (!GData.g_bNormalLogin)
			return;
		
		TouchClick();
	}

	/// <summary>
	/// Chooses the next step from current state. An open server menu is closed, an empty account
	/// opens character creation, and a known login ID with a cached map connection enters the world
	/// directly. Otherwise a login runs through TitleTask.
	/// </summary>
	void TouchClick()
	{
		if (m_Menu.activeInHierarchy)
		{
			OpenServerMenu();
		}
		else if (GData.g_pAccount == string.Empty)
		{
			ShowCreateCharacterWnd();
		}
		else if (GData.PlayerParams.m_lLoginID != 0 && NetworkTask.m_MapConnectionMsg != null)
		{
			TELRELIN.Network.Protocols.GameClient.GameServer.A2C_EntryWorld msg = new TELRELIN.Network.Protocols.GameClient.GameServer.A2C_EntryWorld();
			msg.login_id = GData.PlayerParams.m_lLoginID;
			
			msg.pIP = NetworkTask.m_MapConnectionMsg.ipaddress;
			msg.wPort = NetworkTask.m_MapConnectionMsg.port;
			
			GData.gameMainObject.StartCoroutine(TitleTask.A2C_EntryWorld(msg));
		}
		else
		{
			GData.gameMainObject.StartCoroutine(TitleTask.C2A_Login(this));
		}
		
		ResetTouch();
	}

	protected void OnTimeout()
	{
		ResetTouch();
	}
	
	/// <summary>
	/// Restarts the fade at alpha 0 and hides the prompt's parent when a loading overlay, the
	/// server menu, character creation, the continue window or the 1758 window is active. The
	/// continue button follows the prompt and also needs normal login.
	/// </summary>
	protected void ResetTouch()
	{
		m_TouchTime = Time.time;

		// The checks run in order and any one of them hides the prompt; the prompt is shown only
		// when none of them holds.
		if (NowLoading.g_Instance != null && NowLoading.g_Instance.gameObject.activeInHierarchy)
		{
			m_Touch.transform.parent.gameObject.SetActive(false);
		}
		else if (m_Menu.activeInHierarchy)
		{
			m_Touch.transform.parent.gameObject.SetActive(false);
		}
		else if (m_CreateCharacterWnd.activeInHierarchy)
		{
			m_Touch.transform.parent.gameObject.SetActive(false);
		}
		else if (m_ContinueWnd.activeInHierarchy)
		{
			m_Touch.transform.parent.gameObject.SetActive(false);
		}
		else if (m_1758Main.activeInHierarchy)
		{
			m_Touch.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			m_Touch.transform.parent.gameObject.SetActive(true);
		}

		m_ContinueBtn.SetActive(m_Touch.transform.parent.gameObject.activeSelf && GData.g_bNormalLogin);
	}

	/// <summary>
	/// Toggles the server menu and the select-server button opposite each other, so exactly one of
	/// them stays visible if they started that way.
	/// </summary>
	public void OpenServerMenu()
	{
		m_Menu.SetActive(!m_Menu.activeSelf);
		
		m_SelectServer.SetActive(!m_SelectServer.activeSelf);
		
		ResetTouch();
	}

	public GameObject m_CreateCharacterWnd;
	public UILabel m_CreateName;
	public GameObject m_ContinueBtn;
	
	public void ShowCreateCharacterWnd()
	{
		m_CreateCharacterWnd.SetActive(true);
		ResetTouch();
	}

	protected void Cancel()
	{
		m_CreateCharacterWnd.SetActive(false);
		m_ContinueWnd.SetActive(false);
		ResetTouch();
	}

	/// <summary>
	/// Checks the name locally, connects to the chosen server, and sends the create request only if
	/// the connection succeeds. A failed or dropped connection ends the coroutine silently.
	/// </summary>
	protected IEnumerator CreateCharacterEnd()
	{
		// Accepts names of 1 to 8 characters, so "" and a 9-character name both show string 607.
		if (m_CreateName.text.Length > 8 ||
		    m_CreateName.text.Length < 1 ||
		    m_CreateName.text == string.Empty)
		{
			CommonAskWnd.CreateCommonAskWnd(string.Empty, GameData._GAMEDATA_<uint, GameData._STRINGDATA_>.GetData(607).pString, null);
			yield break;
		}
		
		if (GameData._STRINGDATA_.IsFilterWord(m_CreateName.text))
		{
			CommonAskWnd.CreateCommonAskWnd(string.Empty, GameData._GAMEDATA_<uint, GameData._STRINGDATA_>.GetData(613).pString, null);
			yield break;
		}
		
		NowLoading.CreateNowLoading(15.0f, GData.gameMainObject);
		GData.PostMessage(TaskType.NetworkTask, NetworkTaskMessage.ConnectServer,
		                  new MessageObject_ConnectServer(m_ConnectionData.pIP, m_ConnectionData.wPort, 15.0f));
		
		// While the patcher reports maintenance, the loading overlay's timeout message is replaced
		// with string 252.
		if (GData.m_PatcherMainObject != null && GData.m_PatcherMainObject.m_nIsMaintain != 0)
			NowLoading.g_Instance.m_TimeoutMsg = GameData._GAMEDATA_<uint, GameData._STRINGDATA_>.GetData(252).pString;
		
		NetworkTask nettask = (NetworkTask)GData.GetTask(TaskType.NetworkTask);
		
		// Polls once per frame until one of three end states is reached: Connected, FailedConnect
		// or DisConnected.
		while (nettask.ConnectStatus != ConnectStatus.Connected &&
		       (nettask.ConnectStatus != ConnectStatus.FailedConnect &&
		        nettask.ConnectStatus != ConnectStatus.DisConnected))
		{
			yield return null;
		}
		
		if (nettask.ConnectStatus == ConnectStatus.Connected)
		{	
			TELRELIN.Network.Protocols.GameClient.GameServer.C2A_CreateCharacter send =
				new TELRELIN.Network.Protocols.GameClient.GameServer.C2A_CreateCharacter();
			
			send.pName = m_CreateName.text;
			send.pAccount = GData.g_pAccount;
			send.uVersion = (uint)TELRELIN.Network.ProtocolID.Version;
			
			GData.PostMessage(TaskType.NetworkTask, NetworkTaskMessage.SendMessage, send);
		}
	}

	public GameObject m_ContinueWnd;
	public UILabel m_ContinueCode;
	public UILabel m_ContinuePasswd;
	
	protected void ContinueCodeOpen()
	{
		m_ContinueWnd.SetActive(true);
		ResetTouch();
	}

	/// <summary>
	/// Requires both code and password. It then connects, waits for the connection to settle, and
	/// sends the continue ID with the password passed through Utility.MD5.
	/// </summary>
	protected IEnumerator OnContinueOK()
	{
		if (m_ContinueCode.text == string.Empty ||
		    m_ContinuePasswd.text == string.Empty)
		{
			CommonAskWnd.CreateCommonAskWnd(string.Empty, GameData._GAMEDATA_<uint, GameData._STRINGDATA_>.GetData(721).pString, null);
			yield break;
		}
		
		NowLoading.CreateNowLoading(15.0f, GData.gameMainObject);
		
		if (GData.m_PatcherMainObject != null && GData.m_PatcherMainObject.m_nIsMaintain != 0)
			NowLoading.g_Instance.m_TimeoutMsg = GameData._GAMEDATA_<uint, GameData._STRINGDATA_>.GetData(252).pString;
		
		GData.PostMessage(TaskType.NetworkTask, NetworkTaskMessage.ConnectServer,
		                  new MessageObject_ConnectServer(m_ConnectionData.pIP, m_ConnectionData.wPort, 15.0f));
		
		NetworkTask nettask = (NetworkTask)GData.GetTask(TaskType.NetworkTask);
		
		while (nettask.ConnectStatus != ConnectStatus.Connected &&
		       (nettask.ConnectStatus != ConnectStatus.FailedConnect &&
		        nettask.ConnectStatus != ConnectStatus.DisConnected))
		{
			yield return null;
		}

		TELRELIN.Network.Protocols.GameClient.GameServer.C2A_InputContinueCode send = new TELRELIN.Network.Protocols.GameClient.GameServer.C2A_InputContinueCode();
		send.ContinueID = m_ContinueCode.text;
		send.Password = Utility.MD5(m_ContinuePasswd.text);
		
		GData.PostMessage(TaskType.NetworkTask, NetworkTaskMessage.SendMessage, send);
	}
	
	/// <summary>
	/// Handles the server's reply to a continue code. A non-empty account is stored globally and in
	/// PlayerPrefs under "Account". The client then reconnects and sends a check with that account,
	/// the continue ID and the protocol version. An empty account does nothing.
	/// </summary>
	public static IEnumerator A2C_InputContinueCode(TELRELIN.Network.Protocols.GameClient.GameServer.A2C_InputContinueCode protocol)
	{
		if (!string.IsNullOrEmpty(protocol.Account))
		{
			GData.g_pAccount = protocol.Account;
			PlayerPrefs.SetString("Account", protocol.Account);
			
			NowLoading.CreateNowLoading(15.0f, GData.gameMainObject);
			GData.PostMessage(TaskType.NetworkTask, NetworkTaskMessage.ConnectServer,
			                  new MessageObject_ConnectServer(m_ConnectionData.pIP, m_ConnectionData.wPort, 15.0f));

			NetworkTask nettask = (NetworkTask)GData.GetTask(TaskType.NetworkTask);

			while (nettask.ConnectStatus != ConnectStatus.Connected &&
			       (nettask.ConnectStatus != ConnectStatus.FailedConnect &&
			        nettask.ConnectStatus != ConnectStatus.DisConnected))
			{
				yield return null;
			}
		
			TELRELIN.Network.Protocols.GameClient.GameServer.C2A_CheckContinueCode send =
				new TELRELIN.Network.Protocols.GameClient.GameServer.C2A_CheckContinueCode();
			
			send.Account = protocol.Account;
			send.ContinueID = protocol.ContinueID;
			send.Version = (uint)TELRELIN.Network.ProtocolID.Version;

			GData.PostMessage(TaskType.NetworkTask, NetworkTaskMessage.SendMessage, send);
		}
	}

	/// <summary>
	/// Initializes the Facebook SDK and logs in only when needed, reads the user id from /me, and
	/// stores it as "fb_" plus the id. It then sends the 1758 login with provider "facebook". Any
	/// failure removes the loading overlay and stops.
	/// </summary>
	public IEnumerator onBundleAccountFaceBook()
	{
		m_Provider = "facebook";
		
		// The loading overlay gets float.MaxValue here instead of the 15 used for game-server
		// connects.
		NowLoading.CreateNowLoading(float.MaxValue, null);
		
		bool wait = true;
		
		if (!FB.IsInitialized)
		{
			// The init callback only ends the wait; success is judged afterwards by
			// FB.IsInitialized. The hide callback freezes game time while it reports false.
			FB.Init(() => { wait = false; },
			        GameData._GAMEDATA_<uint, GameData._STRINGDATA_>.GetData(556).pString, true, true, true, false, true,
			        delegate(bool shown) { Time.timeScale = shown ? 1 : 0; },
			        null);
			
			while (wait)
				yield return null;
			
			if (!FB.IsInitialized)
			{
				NowLoading.DestroyNowLoading();
				yield break;
			}
		}
		
		wait = true;
		
		if (!FB.IsLoggedIn)
		{
			FB.Login(string.Empty, delegate(FBResult result) { wait = false; });
			
			while (wait)
				yield return null;
			
			if (!FB.IsLoggedIn)
			{
				NowLoading.DestroyNowLoading();
				yield break;
			}
		}
		
		JObject o_info = null;
		
		// An error reply becomes an empty JObject rather than staying null, so the wait loop below
		// ends and the missing "id" stops the flow.
		FB.API("/me?access_token=" + FB.AccessToken, HttpMethod.GET, delegate (FBResult result) {
			if (result.Error != null && result.Error != string.Empty)
				o_info = new JObject();
			else
				o_info = JObject.Parse(result.Text);
		}, null);
		
		while (o_info == null)
			yield return null;
		
		JToken token = null;
		
		if (!o_info.TryGetValue("id", out token))
		{
			NowLoading.DestroyNowLoading();
			yield break;
		}
		
		NowLoading.DestroyNowLoading();
		
		// An id of "123" gives the account "fb_123"; Send1758Login later strips the first three
		// characters to send "123".
		GData.g_pAccount = "fb_" + token.ToString();
		
		Set1758API();
		StartCoroutine(Send1758Login());
	}
	
	/// <summary>
	/// Ensures the SDK is initialized, logs out if a session exists and shows string 643, then
	/// removes the loading overlay.
	/// </summary>
	public IEnumerator FaceBookLogout()
	{
		NowLoading.CreateNowLoading(float.MaxValue, null);
		
		bool wait = true;
		
		if (!FB.IsInitialized)
		{
			FB.Init(() => { wait = false; },
			        GameData._GAMEDATA_<uint, GameData._STRINGDATA_>.GetData(556).pString, true, true, true, false, true,
			        delegate(bool shown) { Time.timeScale = shown ? 1 : 0; },
			        null);
			
			while (wait)
				yield return null;
			
			if (!FB.IsInitialized)
				yield break;
		}
		
		if (FB.IsLoggedIn)
		{
			FB.Logout();
			
			CommonAskWnd.CreateCommonAskWnd(string.Empty, GameData._GAMEDATA_<uint, GameData._STRINGDATA_>.GetData(643).pString, null);
		}
		
		NowLoading.DestroyNowLoading();
	}
	
	string LOGIN_API = string.Empty;
	string REGISTER_API = string.Empty;
	string CHANGE_PWD_API = string.Empty;
	string GEN_ACCOUNT_API = string.Empty;
	
	/// <summary>
	/// Sets the facility id and key and picks one endpoint set for TW and another for TW_TEST.
	/// Every other server type gets empty endpoints, which Open1758Main treats as the 1758 login
	/// being unavailable.
	/// </summary>
	void Set1758API()
	{
		m_1758FacId = "YOUR_FAC_ID";
		m_1758Key = "YOUR_API_KEY";
		
		if (GData.g_ServerType == GData.SERVERTYPE.TW)
		{
			LOGIN_API = "https://api.1758play.com/MemberCenterServiceForSDK/Account/Login";
			REGISTER_API = "https://api.1758play.com/MemberCenterServiceForSDK/Account/JoinForFac";
			CHANGE_PWD_API = "https://api.1758play.com/MemberCenterServiceForSDK/Account/ChangePasswordForFac";
			GEN_ACCOUNT_API = "https://api.1758play.com/MemberCenterServiceForSDK/Account/GenAccountForFac";
		}
		else if (GData.g_ServerType == GData.SERVERTYPE.TW_TEST)
		{
			LOGIN_API = "http://test.b2b.1758play.com/MemberCenterServiceForSDK/Account/Login";
			REGISTER_API = "http://test.b2b.1758play.com/MemberCenterServiceForSDK/Account/JoinForFac";
			CHANGE_PWD_API = "http://test.b2b.1758play.com/MemberCenterServiceForSDK/Account/ChangePasswordForFac";
			GEN_ACCOUNT_API = "http://test.b2b.1758play.com/MemberCenterServiceForSDK/Account/GenAccountForFac";
		}
		else
		{
			LOGIN_API = string.Empty;
			REGISTER_API = string.Empty;
			CHANGE_PWD_API = string.Empty;
			GEN_ACCOUNT_API = string.Empty;
		}
	}
	
	public GameObject m_1758Main;
	
	public GameObject m_1758Login;
	public GameObject m_1758Register;
	public GameObject m_1758Change;
	public GameObject m_1758QuickReg;
	
	public UILabel m_1758LoginAcc;
	public UILabel m_1758LoginPwd;
	public UILabel m_1758RegisterAcc;
	public UILabel m_1758RegisterPwd;
	public UILabel m_1758RegisterPwd2;
	public UILabel m_1758ChangeAcc;
	public UILabel m_1758ChangePwd;
	public UILabel m_1758ChangePwd2;
	public UILabel m_1758QuickRegAcc;
	public UILabel m_1758QuickRegPwd;
	
	/// <summary>
	/// Values for m_Now1758Wnd. It starts at 0, which matches none of them, so Switch1758Wnd would
	/// hide all four sub-windows.
	/// </summary>
	const int LOGIN = 1;
	const int REGISTER = 2;
	const int CHANGE = 3;
	const int QUICK = 4;
	int m_Now1758Wnd;
	
	/// <summary>
	/// Carries credentials between the sub-windows and the requests: filled from PlayerPrefs, the
	/// login fields, a generated account or a successful password change.
	/// </summary>
	string m_Temp1758Acc = string.Empty;
	string m_Temp1758Pwd = string.Empty;
	/// <summary>
	/// Set by any login or register response that has an "otp" field. Send1758ChangePwd signs and
	/// sends it in place of the old password.
	/// </summary>
	string m_1758Otp = string.Empty;
	
	/// <summary>
	/// Opens only when every endpoint is set, then prefills the login window with the last saved
	/// 1758 credentials. With no m_1758Main assigned, the endpoint check is skipped.
	/// </summary>
	void Open1758Main()
	{
		if (m_1758Main)
		{
			m_Provider = "1758";
			
			Set1758API();
			
			if (LOGIN_API == string.Empty ||
			    REGISTER_API == string.Empty ||
			    CHANGE_PWD_API == string.Empty ||
			    GEN_ACCOUNT_API == string.Empty)
			{
				return;
			}
			
			m_1758Main.SetActive(true);
		}
		
		m_Temp1758Acc = PlayerPrefs.GetString("LastLogin_1758Account", string.Empty);
		m_Temp1758Pwd = PlayerPrefs.GetString("LastLogin_1758Pwd", string.Empty);
		Open1758Login();
		ResetTouch();
	}
	
	void Close1758Main()
	{
		if (m_1758Main)
			m_1758Main.SetActive(false);
		
		ResetTouch();
	}
	
	void Open1758Login()
	{
		m_Now1758Wnd = LOGIN;
		Switch1758Wnd();
		
		if (m_1758LoginAcc)
			m_1758LoginAcc.text = m_Temp1758Acc;
		
		if (m_1758LoginPwd)
			m_1758LoginPwd.text = m_Temp1758Pwd;
	}
	
	void Open1758Register()
	{
		m_Now1758Wnd = REGISTER;
		Switch1758Wnd();
		
		if (m_1758RegisterAcc) m_1758RegisterAcc.text = string.Empty;
		if (m_1758RegisterPwd) m_1758RegisterPwd.text = string.Empty;
		if (m_1758RegisterPwd2) m_1758RegisterPwd2.text = string.Empty;
	}
	
	/// <summary>
	/// Takes the account and password from whichever window is open, switches to the change window,
	/// and logs in again. The fresh login supplies the otp that Send1758ChangePwd needs.
	/// </summary>
	void Open1758ChangePwd()
	{
		if (m_1758ChangeAcc)
		{
			// The check is only on m_1758ChangeAcc, yet the value is read from the login or
			// quick-register label.
			if (m_Now1758Wnd == LOGIN)
				m_Temp1758Acc = m_1758LoginAcc.text;
			if (m_Now1758Wnd == QUICK)
				m_Temp1758Acc = m_1758QuickRegAcc.text;
		}
		
		if (m_Now1758Wnd == LOGIN && m_1758LoginPwd)
			m_Temp1758Pwd = m_1758LoginPwd.text;
		if (m_Now1758Wnd == QUICK && m_1758QuickRegPwd)
			m_Temp1758Pwd = m_1758QuickRegPwd.text;
		
		m_Now1758Wnd = CHANGE;
		Switch1758Wnd();
		
		if (m_1758ChangeAcc) m_1758ChangeAcc.text = m_Temp1758Acc;
		if (m_1758ChangePwd) m_1758ChangePwd.text = string.Empty;
		if (m_1758ChangePwd2) m_1758ChangePwd2.text = string.Empty;
		
		StartCoroutine(Send1758Login());
	}
	
	/// <summary>
	/// The quick-register window is filled only after a generated account is also registered; see
	/// Send1758GenAccount and Send1758Register.
	/// </summary>
	void Open1758QuickReg()
	{
		m_Now1758Wnd = QUICK;
		Switch1758Wnd();
		
		StartCoroutine(Send1758GenAccount());
	}
	
	/// <summary>
	/// Shows exactly the sub-window matching m_Now1758Wnd and skips any that are unassigned.
	/// </summary>
	void Switch1758Wnd()
	{
		if (m_1758Login)
			m_1758Login.SetActive(m_Now1758Wnd == LOGIN);
		if (m_1758Register)
			m_1758Register.SetActive(m_Now1758Wnd == REGISTER);
		if (m_1758Change)
			m_1758Change.SetActive(m_Now1758Wnd == CHANGE);
		if (m_1758QuickReg)
			m_1758QuickReg.SetActive(m_Now1758Wnd == QUICK);
	}
	
	void Back1758Wnd()
	{
		Open1758Login();
	}
	
	/// <summary>
	/// Logs in through the 1758 API for either provider. On ReturnMsgNo "1" from the login window
	/// or Facebook, it saves credentials, closes the window, sets the account to "1758_" plus uid
	/// and continues with TouchClick. On failure it shows ReturnMsg, and from the change window it
	/// clears the credentials and goes back to login.
	/// </summary>
	IEnumerator Send1758Login()
	{
		// Returns without a request while any loading overlay exists, which keeps a second 1758
		// call from starting alongside one in flight.
		if (NowLoading.g_Instance != null)
			yield break;
		
		NowLoading.CreateNowLoading(float.MaxValue, null);
		
		if (m_Provider == "1758" && m_Now1758Wnd == LOGIN)
		{
			if (m_1758LoginAcc) m_Temp1758Acc = m_1758LoginAcc.text;
			if (m_1758LoginPwd) m_Temp1758Pwd = m_1758LoginPwd.text;
		}
		
		if (m_Provider == "facebook" && GData.g_pAccount.StartsWith("fb_"))
		{
			m_Temp1758Acc = GData.g_pAccount.Remove(0, 3);
			m_Temp1758Pwd = string.Empty;
		}
		
		string acc = m_Temp1758Acc;
		string pwd = m_Temp1758Pwd;
		string ip = Network.player.ipAddress;
		string ts = GetUnixTimeStamp().ToString();
		string ex = string.Empty;
		
		ex = SystemInfo.deviceUniqueIdentifier;
		
		// The signature is SHA-256 over the eight values joined with no separators. The key goes
		// into the hash only and never into the query, and the argument order must match what the
		// endpoint expects.
		string hash = GetSHA256Hash(string.Format("{0}{1}{2}{3}{4}{5}{6}{7}",
		                                          m_1758FacId,
		                                          m_Provider,
		                                          acc,
		                                          pwd,
		                                          ip,
		                                          ts,
		                                          ex,
		                                          m_1758Key));
		
		// Values that can hold arbitrary text are escaped. The timestamp is digits and the hash is
		// lowercase hex, so both go in as they are.
		string send = string.Format("{0}?facId={1}&provider={2}&accountId={3}&accountPwd={4}&userIp={5}&timestamp={6}&extraData={7}&hash={8}",
		                            LOGIN_API,
		                            Uri.EscapeDataString(m_1758FacId),
		                            Uri.EscapeDataString(m_Provider),
		                            Uri.EscapeDataString(acc),
		                            Uri.EscapeDataString(pwd),
		                            Uri.EscapeDataString(ip),
		                            ts,
		                            Uri.EscapeDataString(ex),
		                            hash);
		
		WWW www = new WWW(send);
		
		yield return www;
		
		NowLoading.DestroyNowLoading();
		
		if (www.error != null)
			yield break;

		string msgNo = string.Empty;
		string msg = string.Empty;
		string userID = string.Empty;
		
		JObject o = JObject.Parse(www.text);							
		JToken token = null;
		
		if (o.TryGetValue("ReturnMsgNo", out token))
			msgNo = token.ToString();
		if (o.TryGetValue("ReturnMsg", out token))
			msg = token.ToString();
		if (o.TryGetValue("uid", out token))
			userID = token.ToString();
		// The otp is stored before the success check, so a change-window login refreshes it even
		// though that branch does nothing else on success.
		if (o.TryGetValue("otp", out token))
			m_1758Otp = token.ToString();
		
		if (msgNo == "1")
		{
			if (m_Now1758Wnd == LOGIN || m_Provider == "facebook")
			{
				PlayerPrefs.SetString("LastLogin_1758Account", m_Temp1758Acc);
				PlayerPrefs.SetString("LastLogin_1758Pwd", m_Temp1758Pwd);
				
				m_1758Main.SetActive(false);
				// A uid of "42" gives the account "1758_42". TouchClick then skips character
				// creation unless the server menu is open.
				GData.g_pAccount = "1758_" + userID;
				
				TouchClick();
			}
		}
		else
		{
			CommonAskWnd.CreateCommonAskWnd(string.Empty, msg, null);
			
			if (m_Now1758Wnd == CHANGE)
			{
				m_Temp1758Acc = string.Empty;
				m_Temp1758Pwd = string.Empty;
				Back1758Wnd();
			}
		}
	}

	/// <summary>
	/// From the register window it checks that all three fields exist, are non-empty and match.
	/// From quick register it sends the generated credentials already in the temp fields. Success
	/// in the register window logs in like Send1758Login; success in quick register only shows the
	/// generated account and password.
	/// </summary>
	IEnumerator Send1758Register()
	{
		if (NowLoading.g_Instance != null)
			yield break;
		
		NowLoading.CreateNowLoading(float.MaxValue, null);
		
		if (m_Now1758Wnd == REGISTER)
		{
			bool can_send = true;
			
			if (!m_1758RegisterAcc ||
			    !m_1758RegisterPwd ||
			    !m_1758RegisterPwd2)
			{
				can_send = false;
			}
			else if (m_1758RegisterAcc.text == string.Empty ||
			         m_1758RegisterPwd.text == string.Empty ||
			         m_1758RegisterPwd2.text == string.Empty)
			{
				CommonAskWnd.CreateCommonAskWnd(string.Empty, GameData._GAMEDATA_<uint, GameData._STRINGDATA_>.GetData(638).pString, null);
				can_send = false;
			}
			else if (m_1758RegisterPwd.text != m_1758RegisterPwd2.text)
			{
				CommonAskWnd.CreateCommonAskWnd(string.Empty, GameData._GAMEDATA_<uint, GameData._STRINGDATA_>.GetData(639).pString, null);
				can_send = false;
			}
			
			if (!can_send)
			{
				NowLoading.DestroyNowLoading();
				yield break;
			}
			
			m_Temp1758Acc = m_1758RegisterAcc.text;
			m_Temp1758Pwd = m_1758RegisterPwd.text;
		}
		
		string acc = m_Temp1758Acc;
		string pwd = m_Temp1758Pwd;
		string ip = Network.player.ipAddress;
		string ts = GetUnixTimeStamp().ToString();
		string ex = SystemInfo.deviceUniqueIdentifier;
		
		// Same signing scheme as login but without the provider. The query uses lowercase
		// parameter names.
		string hash = GetSHA256Hash(string.Format("{0}{1}{2}{3}{4}{5}{6}",
		                                          m_1758FacId,
		                                          acc,
		                                          pwd,
		                                          ip,
		                                          ts,
		                                          ex,
		                                          m_1758Key));
		
		string send = string.Format("{0}?facid={1}&accountid={2}&accountpwd={3}&userip={4}&timestamp={5}&extradata={6}&hash={7}",
		                            REGISTER_API,
		                            Uri.EscapeDataString(m_1758FacId),
		                            Uri.EscapeDataString(acc),
		                            Uri.EscapeDataString(pwd),
		                            Uri.EscapeDataString(ip),
		                            ts,
		                            Uri.EscapeDataString(ex),
		                            hash);
		
		WWW www = new WWW(send);
		
		yield return www;
		
		NowLoading.DestroyNowLoading();
		
		if (www.error != null)
			yield break;

		string msgNo = string.Empty;
		string msg = string.Empty;
		string userID = string.Empty;
		
		JObject o = JObject.Parse(www.text);							
		JToken token = null;
		
		if (o.TryGetValue("ReturnMsgNo", out token))
			msgNo = token.ToString();
		if (o.TryGetValue("ReturnMsg", out token))
			msg = token.ToString();
		if (o.TryGetValue("uid", out token))
			userID = token.ToString();
		if (o.TryGetValue("otp", out token))
			m_1758Otp = token.ToString();
		
		if (msgNo == "1")
		{
			if (m_Now1758Wnd == REGISTER)
			{
				PlayerPrefs.SetString("LastLogin_1758Account", m_Temp1758Acc);
				PlayerPrefs.SetString("LastLogin_1758Pwd", m_Temp1758Pwd);
				
				m_1758Main.SetActive(false);
				GData.g_pAccount = "1758_" + userID;
				
				TouchClick();
			}
			
			if (m_Now1758Wnd == QUICK)
			{
				if (m_1758QuickRegAcc) m_1758QuickRegAcc.text = m_Temp1758Acc;
				if (m_1758QuickRegPwd) m_1758QuickRegPwd.text = m_Temp1758Pwd;
			}
		}
		else
		{
			// The server's ReturnMsg takes priority and string 635 is the fallback. The same
			// pattern applies below with 636 and 637.
			CommonAskWnd.CreateCommonAskWnd(string.Empty, msg == string.Empty ? GameData._GAMEDATA_<uint, GameData._STRINGDATA_>.GetData(635).pString : msg, null);
		}
	}

	/// <summary>
	/// Checks the two new-password fields before the loading guard, so a mismatch shows string 639
	/// even during another request. The signature uses the stored otp instead of the old password,
	/// and the window always returns to login afterwards.
	/// </summary>
	IEnumerator Send1758ChangePwd()
	{
		if (!m_1758ChangePwd || !m_1758ChangePwd2)
			yield break;
		
		if (m_1758ChangePwd.text != m_1758ChangePwd2.text)
		{
			CommonAskWnd.CreateCommonAskWnd(string.Empty, GameData._GAMEDATA_<uint, GameData._STRINGDATA_>.GetData(639).pString, null);
			yield break;
		}
		
		if (NowLoading.g_Instance != null)
			yield break;
		
		NowLoading.CreateNowLoading(float.MaxValue, null);

		string newPwd = m_1758ChangePwd.text;
		string ip = Network.player.ipAddress;
		string ts = GetUnixTimeStamp().ToString();
		
		string hash = GetSHA256Hash(string.Format("{0}{1}{2}{3}{4}{5}", 
		                                          m_1758FacId,
		                                          m_1758Otp,
		                                          newPwd,
		                                          ip,
		                                          ts,
		                                          m_1758Key));
		
		string send = string.Format("{0}?facid={1}&otp={2}&newpassword={3}&userip={4}&timestamp={5}&hash={6}",
		                            CHANGE_PWD_API,
		                            Uri.EscapeDataString(m_1758FacId),
		                            Uri.EscapeDataString(m_1758Otp),
		                            Uri.EscapeDataString(newPwd),
		                            Uri.EscapeDataString(ip),
		                            ts,
		                            hash);
		
		WWW www = new WWW(send);
		
		yield return www;
		
		NowLoading.DestroyNowLoading();
		
		if (www.error != null)
			yield break;
		
		JObject o = JObject.Parse(www.text);							
		JToken token = null;
		string msgNo = string.Empty;
		string msg = string.Empty;
		
		if (o.TryGetValue("ReturnMsgNo", out token))
			msgNo = token.ToString();
		if (o.TryGetValue("ReturnMsg", out token))
			msg = token.ToString();
		
		if (msgNo == "1")
		{
			// On success the login window is prefilled with the new password through
			// m_Temp1758Pwd.
			m_Temp1758Pwd = newPwd;
		}
		else
		{
			CommonAskWnd.CreateCommonAskWnd(string.Empty, msg == string.Empty ? GameData._GAMEDATA_<uint, GameData._STRINGDATA_>.GetData(636).pString : msg, null);
		}
		
		Back1758Wnd();
	}
	
	/// <summary>
	/// Asks the API for a generated account, signed with only the facility id, timestamp and key.
	/// On success it stores the credentials and chains into Send1758Register; on failure it shows a
	/// message and returns to login.
	/// </summary>
	IEnumerator Send1758GenAccount()
	{
		if (NowLoading.g_Instance != null)
			yield break;
		
		NowLoading.CreateNowLoading(float.MaxValue, null);
		
		string ts = GetUnixTimeStamp().ToString();
		
		string hash = GetSHA256Hash(string.Format("{0}{1}{2}",
		                                          m_1758FacId,
		                                          ts,
		                                          m_1758Key));
		
		string send = string.Format("{0}?facid={1}&timestamp={2}&hash={3}",
		                            GEN_ACCOUNT_API,
		                            Uri.EscapeDataString(m_1758FacId),
		                            ts,
		                            hash);
		
		WWW www = new WWW(send);
		yield return www;
		
		NowLoading.DestroyNowLoading();
		
		if (www.error != null)
			yield break;
		
		JObject o = JObject.Parse(www.text);							
		JToken token = null;
		string msgNo = string.Empty;
		string msg = string.Empty;
		string acc = string.Empty;
		string pwd = string.Empty;
		
		if (o.TryGetValue("ReturnMsgNo", out token))
			msgNo = token.ToString();
		if (o.TryGetValue("ReturnMsg", out token))
			msg = token.ToString();
		if (o.TryGetValue("accountId", out token))
			acc = token.ToString();
		if (o.TryGetValue("accountPwd", out token))
			pwd = token.ToString();
		
		if (msgNo == "1")
		{
			m_Temp1758Acc = acc;
			m_Temp1758Pwd = pwd;
			
			// Started only after DestroyNowLoading above, because Send1758Register returns at once
			// while NowLoading.g_Instance is non-null.
			StartCoroutine(Send1758Register());
		}
		else
		{
			CommonAskWnd.CreateCommonAskWnd(string.Empty, msg == string.Empty ? GameData._GAMEDATA_<uint, GameData._STRINGDATA_>.GetData(637).pString : msg, null);
			Back1758Wnd();
		}
	}
	
	/// <summary>
	/// Whole seconds since 1970-01-01 UTC; Convert.ToInt32 rounds the fractional seconds instead of
	/// truncating them.
	/// </summary>
	int GetUnixTimeStamp()
	{
		return Convert.ToInt32((DateTime.UtcNow - new DateTime(1970,1,1)).TotalSeconds);
	}
	
	/// <summary>
	/// Encodes as UTF-8, hashes with SHA-256, and writes each of the 32 bytes as two lowercase hex
	/// digits, so the result is always 64 characters; a byte 0x0A becomes "0a".
	/// </summary>
	string GetSHA256Hash(string str)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(str);
		byte[] hash = new SHA256Managed().ComputeHash(bytes);
		
		string hashed = string.Empty;
		
		foreach(byte b in hash)
		{
			hashed += string.Format("{0:x2}",b);
		}
		
		return hashed;
	}
	
	/// <summary>
	/// Shows the touch prompt only in normal login mode; otherwise CheckTouch also ignores touches.
	/// </summary>
	void ResetScreen()
	{
		m_Touch.gameObject.SetActive(GData.g_bNormalLogin);
	}
}
