/*
 * Runs the screen for finding a player by ID and sending a friend request. Two panels sit at the
 * same spot: the search menu and a result card. Search checks the typed ID locally and otherwise
 * sends a search packet with this window as the handler. SearchResponse then either fills the
 * result card or shows a not-found message. SearchResult and SearchBack swap which panel is
 * visible. Every action takes MainScreenControll.g_Lock, and a dialog callback or the end of a
 * panel swap releases it.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using TELRELIN;
using GameData = TELRELIN.GameData;
using TELRELIN.Tasks.Base;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;


public class IDSearchControll : BaseWnd
{
	public GameObject m_IDSearchMenu;
	public GameObject m_SearchResult;
	public UIInput m_IDInput;
	public UILabel m_PlayerID;
	public FriendSet m_Finder;

	/// <summary>
	/// Resting positions saved by Init. Both panels are then pushed 750 units right until a
	/// coroutine places them.
	/// </summary>
	private Vector3 m_IDSearchMenuStartPos;
	private Vector3 m_SearchResultStartPos;
	
	private static string m_Path = "THSGUIEx/FriendWnd/IDSearch";
	public static IDSearchControll Create()
	{
		IDSearchControll Obj = (UnityEngine.Object.Instantiate(Resources.Load(m_Path)) as GameObject).GetComponent<IDSearchControll>();
		Obj.m_Instance = Obj.gameObject;
		return Obj;
	}

	public override BaseWnd Resume()
	{
		if(m_Instance == null)
		{
			m_Instance = UnityEngine.Object.Instantiate(Resources.Load(m_Path)) as GameObject;
		}
		IDSearchControll Obj = m_Instance.GetComponent<IDSearchControll>();
		Obj.m_Instance = m_Instance;
		return Obj;
	}
	
	protected override void Init()
	{
		m_IDSearchMenuStartPos = m_IDSearchMenu.transform.localPosition;
		m_SearchResultStartPos = m_SearchResult.transform.localPosition;

		m_IDSearchMenu.transform.localPosition += new Vector3(750,0,0);
		m_SearchResult.transform.localPosition += new Vector3(750,0,0);
	}
	
	public override void Open()
	{
		Init();
		
		// The input is prefilled with the same string as its default text. Search depends on this
		// to detect an ID the user never edited.
		m_PlayerID.text = "ID:" + GData.PlayerParams.m_pInviteId;
		m_IDInput.defaultText = GameData._GAMEDATA_<uint, _STRINGDATA_>.GetData(
			316u).pString;
		m_IDInput.text = GameData._GAMEDATA_<uint, _STRINGDATA_>.GetData(
			316u).pString;
		StartCoroutine(MenuOpen());
	}
	
	public override void Leave(BaseWnd Next)
	{
		StopAllCoroutines();
		// The exit is immediate, with no animation. The main screen is told to remove this object
		// and show Next, which is null when called from Back.
		m_MainScreenControll.m_DelWnd = this.gameObject;
		m_MainScreenControll.AddMarkEffect(Next);
	}
	
	public override void Back()
	{
		if(MainScreenControll.g_Lock)
		{
			return;
		}
		MainScreenControll.g_Lock = true;
		
		// The search menu counts as the visible panel only when its x is exactly 0. Otherwise the
		// result card is showing, and Back returns to the menu instead of closing.
		if(m_IDSearchMenu.transform.localPosition.x == 0)
		{
			Leave(null);
		}
		else
		{
			StartCoroutine(SearchBack());
		}
	}
	
	private void Search()
	{
		if(MainScreenControll.g_Lock)
		{
			return;
		}
		MainScreenControll.g_Lock = true;

		// Three local checks, in order: the ID is unedited, the ID is the player's own, the ID is
		// already a friend. Each shows a message, and both buttons run IsCancel to release the
		// lock.
		if(m_IDInput.text == m_IDInput.defaultText)
		{
			CommonAskWnd.CreateCommonAskWnd(
				string.Empty,
				GameData._GAMEDATA_<uint, _STRINGDATA_>.GetData(315u).pString, 
				delegate{return IsCancel();}, 
				delegate{return IsCancel();});
		}
		else if(m_IDInput.text == GData.PlayerParams.m_pInviteId)
		{
			CommonAskWnd.CreateCommonAskWnd(
				string.Empty,
				GameData._GAMEDATA_<uint, _STRINGDATA_>.GetData(319u).pString, 
				delegate{return IsCancel();}, 
				delegate{return IsCancel();});
		}
		else if(GData.PlayerParams.m_Friends.ContainsKey(m_IDInput.text))
		{
			CommonAskWnd.CreateCommonAskWnd(
				string.Empty,
				GameData._GAMEDATA_<uint, _STRINGDATA_>.GetData(320u).pString, 
				delegate{return IsCancel();}, 
				delegate{return IsCancel();});
		}
		else
		{
			C2M_FriendIDSearch Packet = new C2M_FriendIDSearch();
			Packet.pInviteId = m_IDInput.text;
			// The lock stays held until a reply or a timeout arrives.
			NetworkTask.PostPacket(Packet, this);
		}
	}
	
	public void SearchResponse(M2C_DB_FRIEND_DATA Friend)
	{
		// An empty friend ID in the reply means no player was found.
		if(Friend.pFriendID != string.Empty)
		{
			m_Finder.SetData(Friend);
			StartCoroutine(SearchResult());
		}
		else
		{
			CommonAskWnd.CreateCommonAskWnd(
				string.Empty,
				GameData._GAMEDATA_<uint, _STRINGDATA_>.GetData(337u).pString, 
				delegate{return IsCancel();}, 
				delegate{return IsCancel();});
		}
	}
	
	private void AddFriend()
	{
		// This also does nothing before any search result has been stored in the finder card.
		if(MainScreenControll.g_Lock || m_Finder.m_Friend == null)
		{
			return;
		}
		MainScreenControll.g_Lock = true;

		M2C_DB_FRIEND_DATA Friend = m_Finder.m_Friend;
		C2M_AddFriendApply Packet = new C2M_AddFriendApply();
		Packet.invitee_id = Friend.pFriendID;
		Packet.invite_id = GData.PlayerParams.m_pInviteId;
		Packet.invite_name = GData.PlayerParams.m_pName;
		Packet.invite_leader = GData.PlayerParams.m_lLeader;
		Packet.invite_level = GData.PlayerParams.m_cLevel;
		NetworkTask.PostPacket(Packet, this);
	}
	
	public void AddFriendResponse(bool IsSuccess, string Msg)
	{
		// The title string is used only on success. Either button returns to the search menu
		// through IsOK, and SearchBack releases the lock.
		CommonAskWnd.CreateCommonAskWnd(
			IsSuccess ? GameData._GAMEDATA_<uint, _STRINGDATA_>.GetData(1035u).pString : string.Empty, 
			Msg, 
			delegate{return IsOK();},
			delegate{return IsOK();});

	}
	
	private bool IsOK()
	{
		StartCoroutine(SearchBack());
		return true;
	}
	
	private void CancelAddFriend()
	{
		if(MainScreenControll.g_Lock)
		{
			return;
		}
		MainScreenControll.g_Lock = true;
		StartCoroutine(SearchBack());
	}
	
	bool IsCancel()
	{
		MainScreenControll.g_Lock = false;
		return true;
	}
	
	private void OnTimeout()
	{
		MainScreenControll.g_Lock = false;
	}

	/// <summary>
	/// Waits m_MoveSpeed seconds without moving anything, then places the search menu and releases
	/// the lock.
	/// </summary>
	IEnumerator MenuOpen()
	{
		Vector3 MenuMoveDis = new Vector3(750,0,0);
		float fStartTime = Time.time;
		while(Time.time - fStartTime < m_MoveSpeed)
		{
			float fFactor = (Time.time - fStartTime)/m_MoveSpeed;
			yield return new WaitForEndOfFrame();
		}
		// This restores the saved local position.
		m_IDSearchMenu.transform.localPosition = m_IDSearchMenuStartPos;
		
		MainScreenControll.g_Lock = false;
		yield break;
	}
	
	IEnumerator MenuLeave(BaseWnd NextWnd)
	{
		Vector3 MenuMoveDis = new Vector3(750,0,0);
		
		// Picks the search menu if its x is 0, otherwise the result card, and pushes that panel
		// off screen before this window is destroyed.
		GameObject MoveObj = (m_IDSearchMenu.transform.localPosition.x == 0)?m_IDSearchMenu:m_SearchResult;
		Vector3 StartPos = (m_IDSearchMenu.transform.localPosition.x == 0)?m_IDSearchMenuStartPos:m_SearchResultStartPos;
		
		MoveObj.transform.localPosition = StartPos + MenuMoveDis;
		this.gameObject.SetActive(false);
		m_MainScreenControll.LoadNextWnd(NextWnd);
		Destroy(this.gameObject);
		yield break;
	}
	
	/// <summary>
	/// The swap happens in a single frame: the menu moves 750 left and is hidden, and the result
	/// card takes its resting position.
	/// </summary>
	IEnumerator SearchResult()
	{
		m_SearchResult.SetActive(true);
		Vector3 MoveDis = new Vector3(750,0,0);

		float StartTime = Time.time;
		m_IDSearchMenu.transform.localPosition = m_IDSearchMenuStartPos - MoveDis;
		m_SearchResult.transform.localPosition = m_SearchResultStartPos;
		m_IDSearchMenu.SetActive(false);
		
		MainScreenControll.g_Lock = false;
		yield break;
	}
	
	/// <summary>
	/// Shows the menu again, waits m_MoveSpeed seconds, then restores the menu and moves the result
	/// card 750 right and hides it.
	/// </summary>
	IEnumerator SearchBack()
	{
		m_IDSearchMenu.SetActive(true);
		Vector3 MoveDis = new Vector3(750,0,0);

		float StartTime = Time.time;
		while(Time.time - StartTime < m_MoveSpeed)
		{
			float fFactor = (Time.time - StartTime)/m_MoveSpeed;
			yield return new WaitForEndOfFrame();
		}
		m_IDSearchMenu.transform.localPosition = m_IDSearchMenuStartPos;
		m_SearchResult.transform.localPosition = m_SearchResultStartPos + MoveDis;
		m_SearchResult.SetActive(false);
		
		MainScreenControll.g_Lock = false;
		yield break;
	}
}
