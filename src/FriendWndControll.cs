/*
 * Runs the friend hub screen: its panels slide in, the talk box grows, the menu buttons scale up,
 * and a random line is typed into the talk box one character at a time. Init saves each panel's
 * resting transform and moves it off screen, and OpenEffect and LeaveEffect animate between those
 * two states over m_MoveSpeed seconds. Each menu handler sets the shared
 * MainScreenControll.g_Lock, creates the target window inactive and passes it to Leave. After the
 * exit animation, the main screen takes over this object and shows the next window. Start may open
 * a one-time tutorial window.
 */
using UnityEngine;
using System.Collections;
using TELRELIN;
using GameData = TELRELIN.GameData;
using TELRELIN.Tasks.Base;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;

public class FriendWndControll : BaseWnd
{
	public GameObject m_Title;
	public GameObject m_Menu;
	public GameObject m_TalkName;
	public GameObject m_Talk;
	public UILabel m_TalkContent;
	public GameObject m_MenuLabel;
	public GameObject [] m_Buttons;
	public GameObject m_TalkBtn;

	/// <summary>
	/// Resting transforms taken in Init. Both animation coroutines interpolate from these, so Init
	/// must run before either one starts.
	/// </summary>
	private Vector3 m_TitleStartPos;
	private Vector3 m_MenuStartPos;
	private Vector3 m_TalkNameStartPos;
	private Vector3 m_MenuLabelStartPos;
	private Vector3 m_TalkStartScale;
	
	private static string m_Path = "THSGUIEx/FriendWnd/FriendWnd";
	protected override void Start()
	{
		bool bTuts = GData.g_bTutorial;
		bool tutorialDone = (GData.PlayerParams.m_uFlag & (uint)_FlagDefine.FLAG_TUTORIAL) > 0;
		// The extra flag bit is tested, set locally and sent to the server, so this tutorial
		// window opens only while that bit is still clear.
		if (bTuts && tutorialDone && 
			(GData.PlayerParams.m_uFlag & 16u) == 0)
		{
			TutorialWnd.CreateTutorialWnd(7u);
			C2M_ModifyFlag msg = new C2M_ModifyFlag();
			msg.add = 16u;
			GData.PostMessage(TaskType.NetworkTask, NetworkTask.MessageHandle_SendPacketBackground, msg);
			// The flag is also updated locally, so a reopen before the server replies does not
			// show the tutorial again.
			GData.PlayerParams.m_uFlag |= 16u;
		}
	}

	public static FriendWndControll Create()
	{
		FriendWndControll Obj = (UnityEngine.Object.Instantiate(Resources.Load(m_Path)) as GameObject).GetComponent<FriendWndControll>();
		Obj.m_Instance = Obj.gameObject;
		return Obj;
	}

	public override BaseWnd Resume()
	{
		if(m_Instance == null)
		{
			m_Instance = UnityEngine.Object.Instantiate(Resources.Load(m_Path)) as GameObject;
		}
		FriendWndControll Obj = m_Instance.GetComponent<FriendWndControll>();
		Obj.m_Instance = m_Instance;
		return Obj;
	}
	
	protected override void Init()
	{
		m_TitleStartPos = m_Title.transform.localPosition;
		m_MenuStartPos = m_Menu.transform.localPosition;
		m_TalkNameStartPos = m_TalkName.transform.localPosition;
		m_MenuLabelStartPos = m_MenuLabel.transform.localPosition;
		m_TalkStartScale = m_Talk.transform.localScale;
		
		// These offsets must match the ones in OpenEffect and LeaveEffect, or the panels jump at
		// the start of an animation.
		m_Title.transform.localPosition += new Vector3(220,0,0);
		m_TalkName.transform.localPosition += new Vector3(-235,0,0);
		m_Menu.transform.localPosition += new Vector3(0,-460,0);
		
		// The talk box starts almost flat and the buttons start at 1% size. The second phase of
		// OpenEffect grows them back.
		m_Talk.transform.localScale = new Vector3(1,0.01f,1);
		foreach(GameObject Obj in m_Buttons)
		{
			Obj.transform.localScale = new Vector3(0.01f,0.01f,1);
		}
		m_TalkBtn.SetActive(false);
		
		m_Talk.SetActive(false);
		m_TalkContent.text = string.Empty;
	}
	
	public override void Open()
	{
		// Init runs on every open, so the start positions are saved again from wherever the panels
		// are sitting at that moment.
		Init();
		StartCoroutine(OpenEffect());
	}
	
	public override void Leave(BaseWnd Next)
	{
		// Stopping all coroutines also ends a WordShow that is still typing, before the exit
		// animation clears the label.
		StopAllCoroutines();
		StartCoroutine(LeaveEffect(Next));
	}

	/// <summary>
	/// FriendList, IDSearch, Mail and SendMail share one pattern: refuse while the lock is held,
	/// take the lock, build the next window hidden, then run the exit animation.
	/// </summary>
	private void FriendList()
	{
		if(MainScreenControll.g_Lock)
		{
			return;
		}
		MainScreenControll.g_Lock = true;
		
		FriendListControll Wnd = FriendListControll.Create();
		Wnd.gameObject.SetActive(false);
		Leave(Wnd);
	}
	
	private void IDSearch()
	{
		if(MainScreenControll.g_Lock)
		{
			return;
		}
		MainScreenControll.g_Lock = true;
		
		IDSearchControll Wnd = IDSearchControll.Create();
		Wnd.gameObject.SetActive(false);
		Leave(Wnd);
	}
	
	private void Mail()
	{
		if(MainScreenControll.g_Lock)
		{
			return;
		}
		MainScreenControll.g_Lock = true;
		
		ReceiveMailControll Wnd = ReceiveMailControll.Create();
		Wnd.gameObject.SetActive(false);
		Leave(Wnd);
	}
	
	private void SendMail()
	{
		if(MainScreenControll.g_Lock)
		{
			return;
		}
		MainScreenControll.g_Lock = true;
		
		SendMailControl Wnd = SendMailControl.Create();
		Wnd.gameObject.SetActive(false);
		Leave(Wnd);
	}
	
	private void NightTalk()
	{
		if(MainScreenControll.g_Lock)
		{
			return;
		}
		MainScreenControll.g_Lock = true;
		// Outside night mode nothing opens here, and the lock taken above is not released in this
		// method.
		if(GData.g_bNight)
		{
			CommonAskWnd.CreateCommonYesNoWnd(
				GameData._GAMEDATA_<uint, _STRINGDATA_>.GetData(1023).pString,
				delegate{
					MarkSwitching.CreateSwitching(OpenNightWnd, true);
					return true;
				},
				delegate{
					// Choosing no only releases the lock. Choosing yes starts a transition into
					// the night window.
					MainScreenControll.g_Lock = false;
					return true;
				});
		}
	}
	
	private void OpenNightWnd()
	{
		NightWnd.CreateNightWnd(2);
	}

	/// <summary>
	/// The first phase slides the panels home. Factor runs from 0 toward 1, so at Factor 0.5 the
	/// title sits 110 units right of its start. The second phase grows the talk box and buttons.
	/// After each loop the final values are set directly, because the last frame usually stops
	/// short of Factor 1.
	/// </summary>
	IEnumerator OpenEffect()
	{
		float StartTime = Time.time;
		while(Time.time - StartTime < m_MoveSpeed)
		{
			float Factor = (Time.time - StartTime)/m_MoveSpeed;
			m_Title.transform.localPosition = Vector3.Lerp(m_TitleStartPos + new Vector3(220,0,0), m_TitleStartPos, Factor);
			m_TalkName.transform.localPosition = Vector3.Lerp(m_TalkNameStartPos + new Vector3(-235,0,0), m_TalkNameStartPos, Factor);
			m_Menu.transform.localPosition = Vector3.Lerp(m_MenuStartPos + new Vector3(0,-460,0), m_MenuStartPos, Factor);
			yield return null;
		}
		m_Title.transform.localPosition = m_TitleStartPos;
		m_TalkName.transform.localPosition = m_TalkNameStartPos;
		m_Menu.transform.localPosition = m_MenuStartPos;
		m_MenuLabel.transform.localPosition = m_MenuLabelStartPos;
		m_Talk.SetActive(true);
		
		StartTime = Time.time;
		while(Time.time - StartTime < m_MoveSpeed)
		{
			float Factor = (Time.time - StartTime)/m_MoveSpeed;
			m_Talk.transform.localScale = Vector3.Scale(m_TalkStartScale, new Vector3(1,Factor,1));
			foreach(GameObject Obj in m_Buttons)
			{
				Obj.transform.localScale = Vector3.Lerp(new Vector3(0.01f,0.01f,1), new Vector3(1,1,1), Factor);
			}
			yield return null;
		}
		// A random string id is taken from the range given and its text is typed out by a separate
		// coroutine, while this one finishes and releases the lock.
		uint Number = (uint)Utility.GetRandomInt(950, 959);
		StartCoroutine(WordShow(GameData._GAMEDATA_<uint, GameData._STRINGDATA_>.GetData(Number).pString));
		
		m_Talk.transform.localScale = m_TalkStartScale;
		foreach(GameObject Obj in m_Buttons)
		{
			Obj.transform.localScale = new Vector3(1,1,1);
		}
		// The talk button appears only in night mode, which matches the condition NightTalk
		// checks.
		m_TalkBtn.SetActive(GData.g_bNight);
		
		MainScreenControll.g_Lock = false;
		yield break;
	}

	/// <summary>
	/// Runs the open slide in reverse and flattens the talk box. It then sets this object as the
	/// window the main screen removes and asks the main screen to run its transition into Next.
	/// </summary>
	IEnumerator LeaveEffect(BaseWnd Next)
	{
		m_TalkBtn.SetActive(false);
		float StartTime = Time.time;
		m_TalkContent.text = string.Empty;
		while(Time.time - StartTime < m_MoveSpeed)
		{
			float Factor = (Time.time - StartTime)/m_MoveSpeed;
			m_Title.transform.localPosition = Vector3.Lerp(m_TitleStartPos, m_TitleStartPos + new Vector3(220,0,0), Factor);
			m_TalkName.transform.localPosition = Vector3.Lerp(m_TalkNameStartPos, m_TalkNameStartPos + new Vector3(-235,0,0), Factor);
			m_Menu.transform.localPosition = Vector3.Lerp(m_MenuStartPos, m_MenuStartPos + new Vector3(0,-460,0), Factor);
			m_Talk.transform.localScale = Vector3.Scale(m_TalkStartScale, new Vector3(1,1-Factor,1));
			yield return null;
		}
		m_Title.transform.localPosition = m_TitleStartPos + new Vector3(220,0,0);
		m_TalkName.transform.localPosition = m_TalkNameStartPos + new Vector3(-235,0,0);
		m_Menu.transform.localPosition = m_MenuStartPos + new Vector3(0,-460,0);
		m_Talk.transform.localScale = new Vector3(1,0.01f,1);
		m_Talk.SetActive(false);
		
		m_MainScreenControll.m_DelWnd = this.gameObject;
		m_MainScreenControll.AddMarkEffect(Next);
		yield break;
	}

	/// <summary>
	/// Shows one more character every 0.1 seconds, so a 20-character line takes about 2 seconds. An
	/// empty string leaves the label empty.
	/// </summary>
	IEnumerator WordShow(string Content)
	{
		int Count = 1;
		while(Count <= Content.Length)
		{
			m_TalkContent.text = Content.Substring(0, Count);
			Count++;
			yield return new WaitForSeconds(0.1f);
		}
		yield break;
	}
}
