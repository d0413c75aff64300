/*
 * Lists every award type as a row, with types that have something to claim shown first. It opens
 * the detail window for a tapped type and can claim all awards in one request. Open refreshes
 * award counts before Load builds the rows. Click hides this window and hands a new
 * AwardDetailControll to MainScreenControll, holding the shared g_Lock until that window opens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class AwardListControll : BaseWnd
{
	static string m_Path = "THSGUIEx/AwardWnd/AwardList";

	public UIDraggablePanel m_DragPanel;
	public Transform m_AwardGrid;
	public UILabel m_GetAll;

	/// <summary>
	/// Maps each award type to whether it has at least one award to claim; being sorted, it keeps
	/// rows in type order within each pass.
	/// </summary>
	SortedList<uint, bool> m_AwardList = new SortedList<uint, bool>();

	public static AwardListControll Create()
	{
		GameObject obj = Instantiate(Resources.Load(m_Path)) as GameObject;

		AwardListControll comp = obj.GetComponent<AwardListControll>();
		comp.m_Instance = comp.gameObject;

		return comp;
	}

	public override BaseWnd Resume()
	{
		if(m_Instance == null)
		{
			m_Instance = Instantiate(Resources.Load(m_Path))as GameObject;
		}
		
		AwardListControll comp = m_Instance.GetComponent<AwardListControll>();
		comp.m_Instance = m_Instance;
		
		return comp;
	}

	public override void Open()
	{
		GData.PlayerParams.CalAward();
		
		Load();

		m_GetAll.text = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(1232).pString;
		MainScreenControll.g_Lock = false;
	}

	public override void Leave(BaseWnd Next)
	{
		this.StopAllCoroutines();
		// The window object is handed to the main screen as the one to delete, rather than
		// destroyed here.
		m_MainScreenControll.m_DelWnd = this.gameObject;
		m_MainScreenControll.AddMarkEffect(Next);
	}

	public override void Refresh(){
		Load();
	}

	public void Load()
	{
		m_AwardList.Clear();
		for(int i = 0; i < m_AwardGrid.childCount; ++i)
		{
			Destroy(m_AwardGrid.GetChild (i).gameObject);
		}
		m_AwardGrid.DetachChildren();
		uint TotalMap = (byte)TELRELIN.Network.Protocols.GameClient.GameServer.ENUM_AWARD_FINISHTYPE.e_AFT_Max;

		bool GetIt = false;
		// Covers types 1 up to e_AFT_Max − 1, then the activity-key type; SortedList.Add throws on
		// a duplicate key, so the key type must lie outside that range.
		for(uint i = 1; i < TotalMap; ++i)
		{
			GetIt = GData.PlayerParams.GetAwardCountByFinType((byte)i) > 0;
			m_AwardList.Add ((byte)i, GetIt);
		}
		GetIt = GData.PlayerParams.GetAwardCountByFinType((byte)TELRELIN.Network.Protocols.GameClient.GameServer.ENUM_AWARD_FINISHTYPE.e_AFT_AwardKey) > 0;
		m_AwardList.Add((uint)((byte)TELRELIN.Network.Protocols.GameClient.GameServer.ENUM_AWARD_FINISHTYPE.e_AFT_AwardKey), GetIt);

		UnityEngine.Object AwardLoader = Resources.Load("THSGUIEx/AwardWnd/AwardActive");
		int index = 0;
		// The first pass places types with claimable awards and the second pass the rest, 150
		// units apart; e.g. types 1, 2, 3 with only type 2 claimable come out as 2, 1, 3.
		for(int i = 0; i < 2; ++i)
		{
			foreach(KeyValuePair<uint, bool> kvp in m_AwardList)
			{

				if((i == 0) == kvp.Value)
				{
					AwardListSet Award = (Instantiate(AwardLoader)as GameObject).GetComponent<AwardListSet>();
					Award.transform.parent = m_AwardGrid;
					Award.transform.localPosition = new Vector3(0, -150 * index++, 0);
					Award.SetActiveData(kvp.Key, kvp.Value);
					Award.m_ClickFunc = this.Click;
				}
			}
		}	
	}

	void Click( uint AwardID)
	{
		if(MainScreenControll.g_Lock)
		{
			return;
		}

		MainScreenControll.g_Lock = true;

		AwardDetailControll ParentWnd = AwardDetailControll.Create();
		ParentWnd.SetData(AwardID);

		// Both windows are hidden before LoadNextWnd, and the detail window's Open releases the
		// lock.
		ParentWnd.gameObject.SetActive(false);
		this.gameObject.SetActive(false);
		
		//显示全部详细信息
		m_MainScreenControll.LoadNextWnd(ParentWnd);
	}

	void GetAll()
	{
		if(MainScreenControll.g_Lock)
		{
			return;
		}

		MainScreenControll.g_Lock = true;
		// Sends the ids from FastGetAward and FastGetActivityAward as the normal and activity
		// arrays of one request.
		TELRELIN.NetworkTasks.NetworkTask.PostPacket(new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_FastGet(){ uNormalAward = GData.PlayerParams.FastGetAward().ToArray(), uActivityAward = GData.PlayerParams.FastGetActivityAward().ToArray() }, (MonoBehaviour)this );

		MainScreenControll.g_Lock = false;
	}


	void OnTimeout()
	{
		MainScreenControll.g_Lock = false;
	}

}
