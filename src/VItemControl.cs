/*
 * Takes a serial code typed by the player and sends it to the game server; on success it opens
 * VItemTipControl with the reward response. Submit rejects empty input with a message box before
 * taking the shared lock, then posts the packet. The lock is released by OnTimeout or by a failed
 * response, or passes to the tip window on success.
 */
using UnityEngine;
using TELRELIN;
using GameData = TELRELIN.GameData;
using TELRELIN.NetworkTasks;

public class VItemControl : BaseWnd
{
	public UIInput m_Serial;
	
	static string m_Path = "THSGUIEx/SetWnd/VItem";

	public static VItemControl Create()
	{
		GameObject obj = Instantiate(Resources.Load(m_Path)) as GameObject;
		VItemControl script = obj.GetComponent<VItemControl>();
		
		script.m_Instance = script.gameObject;
		return script;
	}
	
	public override BaseWnd Resume()
	{
		if(m_Instance == null) {
			m_Instance
				= Instantiate(Resources.Load(m_Path)) as GameObject;
		}
		
		BaseWnd script = m_Instance.GetComponent<VItemControl>();
		script.m_Instance = m_Instance;
		return script;
	}
	
	public override void Open()
	{
		Init();
		MainScreenControll.g_Lock = false;
	}

	protected override void Init()
	{
		// Sets only the placeholder text shown while the field is empty.
		m_Serial.defaultText = GameData._GAMEDATA_<uint, GameData._STRINGDATA_>.GetData(713).pString;
	}

	void Clear()
	{
		m_Serial.text = string.Empty;
	}

	void Submit()
	{
		// Checked before the lock, so the empty-input message appears even while locked.
		if (m_Serial.text == string.Empty)
		{
			CommonAskWnd.CreateCommonAskWnd(string.Empty, GameData._GAMEDATA_<uint, GameData._STRINGDATA_>.GetData(726).pString, null, null);
			return;
		}
		
		if (MainScreenControll.g_Lock)	return;
		MainScreenControll.g_Lock = true;
		
		// The response arrives through VItemResponse, with this window as the receiver.
		TELRELIN.Network.Protocols.GameClient.GameServer.C2M_GetVItemForCardNo cno = new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_GetVItemForCardNo();
		cno.pCardno = m_Serial.text;
		NetworkTask.PostPacket(cno, this);
	}

	void OnTimeout()
	{
		MainScreenControll.g_Lock = false;
	}
	public void VItemResponse(TELRELIN.Network.Protocols.GameClient.GameServer.M2C_GetVItemForCardNo vItem)
	{
		// Only Result 1 opens the tip. Any other result just releases the lock so the player can
		// try again.
		if (vItem.Result == 1)
		{
			VItemTipControl obj = VItemTipControl.Create();
			
			obj.SetData(vItem);
			// The tip stays inactive until the screen controller loads it.
			obj.gameObject.SetActive(false);
			Leave(obj);
		}
		else
		{
			MainScreenControll.g_Lock = false;
		}
	}

	public override void Back()
	{
		if (MainScreenControll.g_Lock)	return;
		MainScreenControll.g_Lock = true;
		
		Leave(null);
	}

	public override void Leave(BaseWnd Next)
	{
		StopAllCoroutines();
		m_MainScreenControll.m_DelWnd = gameObject;
		m_MainScreenControll.AddMarkEffect(Next);
	}
}
