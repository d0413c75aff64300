/*
 * Drives startup and the per-frame loop. Awake publishes scene references into GData, fits the
 * cameras to the screen, and either starts the patcher or marks the game ready for setup. Update
 * then polls a small state machine: it waits for the patcher to report success, builds the task
 * scheduler and first tasks once, and afterwards forwards Update, LateUpdate and FixedUpdate to
 * the scheduler. With local settings, data tables load synchronously from Resources in Awake. A
 * frame counter feeds an optional FPS label.
 */
#define TW
using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using System;
using System.Xml;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class GameMainObject : MonoBehaviour
{
	/// <summary>
	/// StartPatch waits on the patcher, FirstSetup runs once, and WayToGo is the running state. In
	/// ErrorOccured, Update still ticks the scheduler, but LateUpdate and FixedUpdate do not.
	/// </summary>
	private enum StartState { StartPatch, FirstSetup, WayToGo, ErrorOccured }

	private StartState m_StartState;

	public UIPanel m_MainPanel;
	public Camera m_CameraClear;
	public UICamera m_CameraBackground;
	public UICamera m_CameraMain;
	public Camera m_CameraShadow;
	public UICamera m_CameraMap;
	public UICamera m_CameraBattle;
	public UICamera m_CameraForeground;
	public UICamera m_CameraTalk;
	public UICamera m_CameraPopup;
	/// <summary>
	/// Inspector settings that GData's properties expose; they decide the server URL, the data
	/// source and the font.
	/// </summary>
	public GData.SERVERTYPE g_ServerType = GData.SERVERTYPE.LOCAL;
	public GData.PatchType g_PatchType = GData.PatchType.NONE;
	public GData.SettingType g_SettingType = GData.SettingType.LOCAL_TW;
	public GData.FontType g_FontType = GData.FontType.TW;
	public bool m_bFramePerSecond = false;
	public string m_Account = string.Empty;
	public bool m_bTutorial = false;
	public bool m_bNight = false;
	public bool m_bLoginSign = false;
	public bool m_bFBShare = false;
	public bool m_bNormalLogin = false;
	public bool m_bMyCardPurchase = false;
	public bool m_bNormalPurchase = false;
	/// <summary>
	/// Holds server time minus realtimeSinceStartup as written by GData.ServerTime; read it through
	/// that property.
	/// </summary>
	public DateTime g_ServerTime;

	int m_LastScreenWidth;
	int m_LastScreenHeight;
	/// <summary>
	/// Screen size captured once in Awake, before any SetResolution call, and used as the base for
	/// later resolution changes.
	/// </summary>
	int m_FullScreenWidth;
	int m_FullScreenHeight;

	void Awake ()
	{
		TELRELIN.Utility.Initialize ();
		Application.runInBackground = true;

		// Must come before anything that reads GData settings, such as HttpServerURL below, which
		// dereferences gameMainObject.
		GData.gameMainObject = this;

		Input.multiTouchEnabled = false;

		// The cameras must be copied before the resolution step just below, because
		// OnResolutionChange reaches them only through GData.
		GData.m_MainPanel = m_MainPanel;
		GData.m_CameraClear = m_CameraClear;
		GData.m_CameraBackground = m_CameraBackground;
		GData.m_CameraMain = m_CameraMain;
		GData.m_CameraShadow = m_CameraShadow;
		GData.m_CameraMap = m_CameraMap;
		GData.m_CameraBattle = m_CameraBattle;
		GData.m_CameraForeground = m_CameraForeground;
		GData.m_CameraTalk = m_CameraTalk;
		GData.m_CameraPopup = m_CameraPopup;

		m_FullScreenWidth = Screen.width;
		m_FullScreenHeight = Screen.height;
		// A nonzero SystemResolution pref applies the three-quarter size via SetResolution(false).
		// Otherwise the viewports are only refit at the current size.
		if (PlayerPrefs.GetInt ("SystemResolution", 0) != 0) {
			SetResolution (false);
		} else {
			OnResolutionChange ();
		}

		GData.dataLoadManager = GetComponent<DataLoadManager> ();

		// A non-empty URL spawns the patcher prefab, whose own Awake begins the version check
		// while Update waits in StartPatch.
		if (GData.HttpServerURL != string.Empty) {
			m_StartState = StartState.StartPatch;
			GData.m_PatcherMainObject = ((GameObject)Instantiate (GData.dataLoadManager.LoadObject ("THSGUIEx/TitleWnd/PatchMainObject"))).GetComponent<PatcherMainObject> ();
			GData.m_PatcherMainObject.gameObject.SetActive (true);
		}
		else {
			m_StartState = StartState.FirstSetup;
		}

		// Local modes load both XML table groups here, synchronously. In Patch mode this work
		// falls to the patcher's threads once the setting bundle arrives.
		if (g_SettingType != GData.SettingType.Patch) {
			TELRELIN.GameData._GAMEDATA_.LoadDataFromXML1 (XmlReaderFunc);
			TELRELIN.GameData._GAMEDATA_.LoadDataFromXML2 (XmlReaderFunc);
			Resources.UnloadUnusedAssets ();
		}

		// Restores the account saved under the Account pref, or empty if none was saved.
		m_Account = PlayerPrefs.GetString ("Account", string.Empty);

		StartCoroutine (TELRELIN.Native.GetNotifyTokenCo (this, "OnNotifyToken"));
	}

	/// <summary>
	/// Named in the string passed to GetNotifyTokenCo in Awake, so the two must match.
	/// </summary>
	void OnNotifyToken (string token)
	{
		GData.g_NotifyToken = new TELRELIN.Network.Protocols.GameClient.GameServer.C2A_NotifyToken ();
		GData.g_NotifyToken.Parse (token);
	}

	void OnDestroy ()
	{
	}

	void Start ()
	{
		if (PlayerPrefs.GetInt ("SystemMusic", 1) != 0) {
			NGUITools.PlayMusic (GData.dataLoadManager.LoadAsAudioClip ("Data/mus01"));
		}
	}

	/// <summary>
	/// Returns null for set and drawcard and for any asset not found. LOCAL_TW reads
	/// Resources/setting and LOCAL_JP reads Resources/setting_jp; Awake never calls this in Patch
	/// mode.
	/// </summary>
	XmlTextReader XmlReaderFunc (string name)
	{
		if (name == "set" || name == "drawcard")
			return null;

		TextAsset xmlTextAsset;
		if (g_SettingType == GData.SettingType.LOCAL_TW) {
			xmlTextAsset = Resources.Load ("setting/" + name) as TextAsset;
		} else if (g_SettingType == GData.SettingType.LOCAL_JP) {
			xmlTextAsset = Resources.Load ("setting_jp/" + name) as TextAsset;
		} else {
			xmlTextAsset = null;
		}

		if (xmlTextAsset != null) {
			return new XmlTextReader (new StringReader (xmlTextAsset.text));
		} else {
			return null;
		}
	}

	void Update ()
	{
		// Both early returns skip the scheduler for that frame, so tasks added in FirstSetup first
		// tick on the next Update.
		switch (m_StartState)
		{
			case StartState.StartPatch:
				CheckIsPatched ();
				return;
			
			case StartState.FirstSetup:
				FirstSetup ();
				return;
			
			case StartState.WayToGo:
				break;
			
			case StartState.ErrorOccured:
				break;
		}
		if (GData.taskScheduler != null)
			GData.taskScheduler.Update ();
	}

	/// <summary>
	/// Forces every UI camera to a 9:16 aspect and letterboxes it. Example: a 1920x1080 screen is
	/// wider than 1080*0.5625=607.5, so ratio is 607.5/1920≈0.316 and each viewport is centred at
	/// x≈0.342. A 1080x1920 screen gives ratio 1 and fills the screen.
	/// </summary>
	void OnResolutionChange ()
	{
		float aspect = 0.5625f; //9/16
		GData.m_CameraBackground.camera.aspect = aspect;
		GData.m_CameraMain.camera.aspect = aspect;
		GData.m_CameraMap.camera.aspect = aspect;
		GData.m_CameraBattle.camera.aspect = aspect;
		GData.m_CameraForeground.camera.aspect = aspect;
		GData.m_CameraTalk.camera.aspect = aspect;
		GData.m_CameraPopup.camera.aspect = aspect;
		// The shadow camera gets a square aspect, and its viewport rect is never changed here.
		GData.m_CameraShadow.aspect = 1.0f;
		
		float rOrg = aspect;
		
		if (Screen.width > Screen.height * rOrg) {
			float ratio = (Screen.height * rOrg) / Screen.width;
			GData.m_CameraBackground.camera.rect = new Rect ((0.5f - ratio / 2.0f), 0f, ratio, 1.0f);
			GData.m_CameraMain.camera.rect = new Rect ((0.5f - ratio / 2.0f), 0f, ratio, 1.0f);
			GData.m_CameraBattle.camera.rect = new Rect ((0.5f - ratio / 2.0f), 0f, ratio, 1.0f);
			GData.m_CameraForeground.camera.rect = new Rect ((0.5f - ratio / 2.0f), 0f, ratio, 1.0f);
			GData.m_CameraTalk.camera.rect = new Rect ((0.5f - ratio / 2.0f), 0f, ratio, 1.0f);
			GData.m_CameraPopup.camera.rect = new Rect ((0.5f - ratio / 2.0f), 0f, ratio, 1.0f);
		} else {
			float ratio = (Screen.width / rOrg) / Screen.height;
			GData.m_CameraBackground.camera.rect = new Rect (0f, (0.5f - ratio / 2.0f), 1.0f, ratio);
			GData.m_CameraMain.camera.rect = new Rect (0f, (0.5f - ratio / 2.0f), 1.0f, ratio);
			GData.m_CameraBattle.camera.rect = new Rect (0f, (0.5f - ratio / 2.0f), 1.0f, ratio);
			GData.m_CameraForeground.camera.rect = new Rect (0f, (0.5f - ratio / 2.0f), 1.0f, ratio);
			GData.m_CameraTalk.camera.rect = new Rect (0f, (0.5f - ratio / 2.0f), 1.0f, ratio);
			GData.m_CameraPopup.camera.rect = new Rect (0f, (0.5f - ratio / 2.0f), 1.0f, ratio);
		}
		
		// The map camera overrides the aspect set above and gets a band of the main viewport. The
		// band is offset up by 511/1280 of that viewport's height and is 712/1280 of it tall, so
		// it follows the main camera's letterboxing.
		GData.m_CameraMap.camera.aspect = 1.011236f;
		GData.m_CameraMap.camera.rect = new Rect (GData.m_CameraMain.camera.rect.x, 
		                                          GData.m_CameraMain.camera.rect.y + GData.m_CameraMain.camera.rect.height * 511 / 1280, 
		                                          GData.m_CameraMain.camera.rect.width, 
		                                          GData.m_CameraMain.camera.rect.height * 712 / 1280);

		m_LastScreenWidth = Screen.width;
		m_LastScreenHeight = Screen.height;
	}
	
	/// <summary>
	/// true requests the full size captured in Awake and false requests three quarters of it, both
	/// windowed; the viewports are then refit.
	/// </summary>
	public void SetResolution (bool low)
	{
		if (low) {
			Screen.SetResolution (m_FullScreenWidth, m_FullScreenHeight, false);
		} else {
			Screen.SetResolution (m_FullScreenWidth * 3 / 4, m_FullScreenHeight * 3 / 4, false);
		}
		OnResolutionChange ();
	}

	void LateUpdate ()
	{
		// Scheduler LateUpdate and the frame counter run only after first setup.
		if (m_StartState != StartState.WayToGo)
			return;

		if (GData.taskScheduler != null)
			GData.taskScheduler.LateUpdate ();

		m_nFrameCount++;
		// Once at least a second has passed, the frames counted since the last reset become the
		// displayed FPS.
		if (Time.realtimeSinceStartup - m_fLastShowFPS >= 1.0f) {
			m_fLastShowFPS = Time.realtimeSinceStartup;
			m_nShowFPS = m_nFrameCount;
			m_nFrameCount = 0;
		}
	}

	void OnGUI ()
	{
		// m_nShowFPS stays 0 until the game reaches WayToGo and a full second has elapsed.
		if (m_bFramePerSecond) {
			GUI.color = Color.yellow;
			GUI.BeginGroup (new Rect (0, 0, 100, 20));
			GUILayout.Label ("FPS: " + m_nShowFPS);
			GUI.EndGroup ();
		}
	}

	float m_fLastShowFPS;
	int m_nShowFPS;
	int m_nFrameCount;
	void FixedUpdate ()
	{
		if (m_StartState != StartState.WayToGo)
			return;
		
		if (GData.taskScheduler != null)
			GData.taskScheduler.FixedUpdate ();
	}

	void CheckIsPatched ()
	{
		// Polled every frame from Update while in StartPatch; the patcher raises this flag at the
		// end of its coroutine.
		if (GData.m_PatcherMainObject.m_UpdateSucess) {
			m_StartState = StartState.FirstSetup;
		}
	}

	/// <summary>
	/// Runs once, because the state change below stops Update from calling it again. The scheduler
	/// is set up with Awake and then Start before any task is added, and PlayerParams exists before
	/// the first task ticks.
	/// </summary>
	void FirstSetup ()
	{
		GData.taskScheduler = new TELRELIN.Tasks.TaskScheduler (this);
		GData.taskScheduler.Awake ();
		GData.PlayerParams = new TELRELIN.Data.PlayerParams ();
		GData.taskScheduler.Start ();
		
		GData.AddTask (new TELRELIN.NetworkTasks.NetworkTask (50));
		GData.AddTask (new Oblefen.Tasks.TitleTask (50));

		if (GData.m_PatcherMainObject != null) {
			GData.m_PatcherMainObject.gameObject.SetActive (false);
		}

		m_StartState = StartState.WayToGo;
		// Replaces the music started in Start with another clip, at a volume set by the BGMusic
		// pref; nothing changes if the clip fails to load.
		AudioClip bgmAudioClip = GData.dataLoadManager.LoadAsAudioClip ("Data/mus016");
		if (bgmAudioClip != null) {
			AudioSource bgmAudioSource = NGUITools.PlayMusic (bgmAudioClip);
			if (PlayerPrefs.GetString ("BGMusic", "ON") == "ON") {
				bgmAudioSource.volume = 0.7f;
			} else {
				bgmAudioSource.volume = 0f;
			}
		}
	}
}
