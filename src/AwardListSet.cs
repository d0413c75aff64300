/*
 * A row in the award list: it shows one award type's name and a new marker, forwards drags, and
 * reports taps with the type id.
 */
using UnityEngine;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class AwardListSet : MonoBehaviour {
	
	public delegate void Click(uint mapID);
	public Click m_ClickFunc;
	
	public delegate void Drag(Vector2 delta);
	public Drag m_DragFunc;
	
	public UILabel m_AwardName;
	public GameObject m_New;
	uint m_AwardID;
	DB_ACTIVITY_DATA m_Activty;
	
	bool m_Drag = false;
	
	public void SetActiveData(uint id, bool OnOff)
	{
		m_AwardID = id;

		// Same naming as the detail window: string type + 1200, or string 2 when that entry is
		// missing or empty.
		TELRELIN.GameData._STRINGDATA_ Map = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(m_AwardID + 1200);
		
		if(Map != null && !Map.pString.Equals(string.Empty))
		{
			m_AwardName.text = Map.pString;
		}
		else //如果没有登录奖励的，显示敬请期待
		{
			m_AwardName.text = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(2).pString;
		}
		
		m_New.gameObject.SetActive(OnOff);
	}
	
	void OnDrag(Vector2 delta)
	{
		if(m_DragFunc != null)
		{
			m_DragFunc(delta);
		}
		m_Drag = true;
	}
	
	/// <summary>
	/// A click that ends a drag is swallowed, and the flag is reset on every click.
	/// </summary>
	void OnClick()
	{
		if(m_ClickFunc != null && !m_Drag)
		{
			m_ClickFunc(m_AwardID);
		}
		m_Drag = false;
	}
}
