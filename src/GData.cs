/*
 * Holds process-wide shared state as static members, so any code can reach the scheduler, the main
 * behaviour, the loader, the patcher and the UI cameras without passing references around. Most
 * properties read or write fields on gameMainObject, and the task helpers call taskScheduler. They
 * therefore throw until GameMainObject.Awake has assigned gameMainObject and FirstSetup has
 * created the scheduler. The server base URL is picked from the patch type, and the lookups at the
 * end read loaded data tables.
 */
using UnityEngine;
using System;
using TELRELIN;
using TELRELIN.Tasks;
using TELRELIN.Tasks.Base;
using TELRELIN.NetworkTasks;
using TELRELIN.Debug.Loggers;
using Oblefen;
using Oblefen.Tasks;

public static class GData
{
	/// <summary>
	/// Null until GameMainObject.FirstSetup creates it, and every task and message wrapper below
	/// dereferences it directly.
	/// </summary>
	public static TaskScheduler taskScheduler;
	/// <summary>
	/// Assigned in GameMainObject.Awake; ServerTime and all the settings properties read through
	/// it.
	/// </summary>
	public static GameMainObject gameMainObject;
	public static DataLoadManager dataLoadManager;
	public static PatcherMainObject m_PatcherMainObject;

    public static TELRELIN.Data.PlayerParams PlayerParams { get; set; }
	public static bool IsSelfDebugMode {get{return false;}}
	/// <summary>
	/// The main object stores server time minus seconds since startup, so the value keeps advancing
	/// between server updates. Example: setting 12:00:00 when realtimeSinceStartup is 30 stores
	/// 11:59:30, and reading at 40 returns 12:00:10.
	/// </summary>
	public static DateTime ServerTime {
		get {
			return gameMainObject.g_ServerTime.AddSeconds(Time.realtimeSinceStartup);
		}
		set {
			gameMainObject.g_ServerTime = value.AddSeconds(-Time.realtimeSinceStartup);
		}
	}

	/// <summary>
	/// GameMainObject.Awake treats the empty string returned for NONE or any unlisted type as no
	/// patching. PatcherMainObject appends file names such as version.txt to the returned base.
	/// </summary>
	public static string HttpServerURL {
		get {
			switch (g_PatchType) {
			case PatchType.FY_ANDROID:
				return "http://203.0.113.10/wbw/Android/";
			case PatchType.FY_IPHONE:
				return "http://203.0.113.10/wbw/iPhone/";
			case PatchType.TW_TEST_ANDROID:
				return "http://203.0.113.20/wbw/Android/";
			case PatchType.TW_TEST_IPHONE:
				return "http://203.0.113.20/wbw/iPhone/";
			case PatchType.TW_ANDROID:
				return "http://203.0.113.30/wbw/Android/";
			case PatchType.TW_IPHONE:
				return "http://203.0.113.30/wbw/iPhone/";
			default:
				return string.Empty;
			}
		}
	}

	public static UIPanel m_MainPanel = null;
	public static Camera m_CameraClear = null;
	public static UICamera m_CameraBackground = null;
	public static UICamera m_CameraMain = null;
	public static Camera m_CameraShadow = null;
	public static UICamera m_CameraMap = null;
	public static UICamera m_CameraBattle = null;
	public static UICamera m_CameraForeground = null;
	public static UICamera m_CameraTalk = null;
	public static UICamera m_CameraPopup = null;

	/// <summary>
	/// Starts as an empty token object so readers never see null; OnNotifyToken replaces it once
	/// the native token arrives.
	/// </summary>
	public static TELRELIN.Network.Protocols.GameClient.GameServer.C2A_NotifyToken g_NotifyToken = new TELRELIN.Network.Protocols.GameClient.GameServer.C2A_NotifyToken();
	
	// 任務控制相關功能
	public static uint AddTask (Task task)
	{
		// Every task helper here forwards straight to taskScheduler, so calling one before
		// FirstSetup throws a NullReferenceException.
		return taskScheduler.AddTask (task);
	}
	
	public static void ReleaseTask (TaskType taskType)
	{
		taskScheduler.ReleaseTask (taskType);
	}
	
	public static void ReleaseTask (Task task)
	{
		taskScheduler.ReleaseTask (task);
	}

	public static void ReleaseTask (uint taskId)
	{
		taskScheduler.ReleaseTask (taskId);
	}

	public static void ReleaseAllTask ()
	{
		taskScheduler.ReleaseAllTask ();
	}
	
	public static void SendMessage (TaskType targetTaskType, int messageID, object param)
	{
		taskScheduler.SendMessage (targetTaskType, messageID, param);
	}
	
	public static void SendMessage (uint targetTaskId, int messageID, object param)
	{
		taskScheduler.SendMessage (targetTaskId, messageID, param);
	}
	
	public static object PostMessage (TaskType targetTaskType, int messageID, object param)
	{
		return taskScheduler.PostMessage (targetTaskType, messageID, param);
	}
	
	public static object PostMessage (uint targetTaskId, int messageID, object param)
	{
		return taskScheduler.PostMessage (targetTaskId, messageID, param);
	}

	public static object PostMessage (Message msg)
	{
		return taskScheduler.PostMessage (msg);
	}

	public static bool TryGetTask (TaskType taskType)
	{
		return taskScheduler.TryGetTask (taskType);
	}
	
	public static Task GetTask (TaskType taskType)
	{
		return taskScheduler.GetTask (taskType);
	}

	/// <summary>
	/// Shortcut that always targets TaskType.FieldTask.
	/// </summary>
	public static void PostMessageForFieldTask (int messageID, object param)
	{
		taskScheduler.PostMessage (TaskType.FieldTask, messageID, param);
	}

	public static void SendMessageForFieldTask (int messageID, object param)
	{
		taskScheduler.PostMessage (TaskType.FieldTask, messageID, param);
	}

	public static SERVERTYPE g_ServerType {
		get {
			return gameMainObject.g_ServerType;
		}
	}
	public static PatchType g_PatchType {
		get {
			return gameMainObject.g_PatchType;
		}
	}
	public static SettingType g_SettingType {
		get {
			return gameMainObject.g_SettingType;
		}
	}
	public static FontType g_FontType {
		get {
			return gameMainObject.g_FontType;
		}
	}
	/// <summary>
	/// Setting the account also clears NetworkTask.m_MapConnectionMsg; reading it has no such
	/// effect.
	/// </summary>
	public static string g_pAccount {
		get {
			return gameMainObject.m_Account;
		}
		set {
			gameMainObject.m_Account = value;
            NetworkTask.m_MapConnectionMsg = null;
		}
	}
	public static bool g_bGooglePlay {
		get {
			return gameMainObject.m_bNormalPurchase;
		}
	}
	public static bool g_bMyCard {
		get {
			return gameMainObject.m_bMyCardPurchase;
		}
	}
	public static bool g_bTutorial {
		get {
			return gameMainObject.m_bTutorial;
		}
	}
	public static bool g_bNight {
		get {
			return gameMainObject.m_bNight;
		}
	}
	public static bool g_bLoginSign {
		get {
			return gameMainObject.m_bLoginSign;
		}
	}
	public static bool g_bFBShare {
		get {
			return gameMainObject.m_bFBShare;
		}
	}
	public static bool g_bNormalLogin {
		get {
			return gameMainObject.m_bNormalLogin;
		}
	}

    public enum SERVERTYPE : byte
    {
		LOCAL = 1,
		TELRELIN = 2,
		TW_TEST = 3,
		TW = 4,
		JP_TEST = 5,
		JP = 6,
	}
    /// <summary>
    /// NONE is GameMainObject's default and maps to an empty server URL, which skips the patcher.
    /// </summary>
    public enum PatchType
    {
		NONE = 0,
		FY_ANDROID = 1,
		FY_IPHONE = 2,
		TW_TEST_ANDROID = 3,
		TW_TEST_IPHONE = 4,
		TW_ANDROID = 5,
		TW_IPHONE = 6,
	}
	/// <summary>
	/// The LOCAL values choose the Resources folder that GameMainObject.XmlReaderFunc reads. With
	/// Patch, tables come from the downloaded setting bundle instead.
	/// </summary>
	public enum SettingType
    {
		LOCAL_TW = 0,
		LOCAL_JP = 1,
		Patch = 2,
	}
	public enum FontType
    {
		TW = 0,
		JP = 1,
	}
	/// <summary>
	/// These lookups read tables that the XML loaders fill, either in GameMainObject.Awake or in
	/// the patcher threads.
	/// </summary>
	public static TELRELIN.GameData._STRINGDATA_ GetData(uint id)
	{
		return TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(id);
	}
	public static TELRELIN.GameData._WORLDBOSSDATA_ GetWorldBoss(uint id)
	{
		return TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._WORLDBOSSDATA_>.GetData(id);
	}
	/// <summary>
	/// Looks up by position rather than by id, in the same table as GetWorldBoss.
	/// </summary>
	public static TELRELIN.GameData._WORLDBOSSDATA_ GetWorldBossRank(int index)
	{
		return TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._WORLDBOSSDATA_>.GetByIndex(index);
	}
}
