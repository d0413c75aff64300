/*
 * Lists the rewards from a serial-code response, up to MAX lines. SetData must run before Open.
 * Open hides every line and resets the counter, then SetInfo checks each reward field in a fixed
 * order and SetLine fills the next free label. Leave loads the next window at once and destroys
 * this one, with no slide effect.
 */
using UnityEngine;
using TELRELIN;
using GameData = TELRELIN.GameData;

public class VItemTipControl : BaseWnd
{
	private const int MAX = 4;
	/// <summary>
	/// The order must match the integers SetInfo passes to SetLine, 0 to 6.
	/// </summary>
	enum itype { REPUTAION, MONEY, GEMSTONE, ACTIONPOINT, EXP, ITEM, HERO }
	public UILabel[] m_Get = new UILabel[MAX];

	private TELRELIN.Network.Protocols.GameClient.GameServer.M2C_GetVItemForCardNo m_Data;
	/// <summary>
	/// Index of the next free label; Init resets it to zero.
	/// </summary>
	private int m_Count;

	static string m_Path = "THSGUIEx/SetWnd/VItemTip";

	public static VItemTipControl Create()
	{
		GameObject obj = Instantiate(Resources.Load(m_Path)) as GameObject;
		VItemTipControl script = obj.GetComponent<VItemTipControl>();
		
		script.m_Instance = script.gameObject;
		return script;
	}
	
	public override BaseWnd Resume()
	{
		if(m_Instance == null) {
			m_Instance
				= Instantiate(Resources.Load(m_Path)) as GameObject;
		}
		
		BaseWnd script = m_Instance.GetComponent<VItemTipControl>();
		script.m_Instance = m_Instance;
		return script;
	}

	public override void Open()
	{
		Init();
		SetInfo();
		MainScreenControll.g_Lock = false;
	}
	public void SetData(TELRELIN.Network.Protocols.GameClient.GameServer.M2C_GetVItemForCardNo data)
	{
		m_Data = data;
	}
	protected override void Init()
	{
		for(int i=0; i<MAX; i++)
		{
			m_Get[i].gameObject.SetActive(false);
		}
		m_Count = 0;
	}
	void SetInfo()
	{
		// Checks run in enum order, which sets which rewards win the limited lines.
		if(m_Data.Reputation!=0)
		{
			SetLine(0);
		}
		if(m_Data.Money!=0)
		{
			SetLine(1);
		}
		if(m_Data.Point!=0)
		{
			SetLine(2);
		}
		if(m_Data.AP!=0)
		{
			SetLine(3);
		}
		if(m_Data.EXP!=0)
		{
			SetLine(4);
		}
		if(m_Data.Item.UniqID!=0)
		{
			SetLine(5);
		}
		if(m_Data.Hero.uniqID!=0)
		{
			SetLine(6);
		}
	}
	void SetLine(int type)
	{
		// Rewards past the fourth are dropped. For example, with all seven fields set, EXP, item
		// and hero are not shown.
		if(m_Count<MAX)
		{
			switch((itype)type)
			{
				case itype.REPUTAION:
					m_Get[m_Count].text = string.Format(GameData._GAMEDATA_<uint, GameData._STRINGDATA_>.GetData(714).pString, m_Data.Reputation);
					break;
				case itype.MONEY:
					m_Get[m_Count].text = string.Format(GameData._GAMEDATA_<uint, GameData._STRINGDATA_>.GetData(715).pString, m_Data.Money);
					break;
				case itype.GEMSTONE:
					m_Get[m_Count].text = string.Format(GameData._GAMEDATA_<uint, GameData._STRINGDATA_>.GetData(716).pString, m_Data.Point);
					break;
				case itype.ACTIONPOINT:
					m_Get[m_Count].text = string.Format(GameData._GAMEDATA_<uint, GameData._STRINGDATA_>.GetData(717).pString, m_Data.AP);
					break;
				case itype.EXP:
					m_Get[m_Count].text = string.Format(GameData._GAMEDATA_<uint, GameData._STRINGDATA_>.GetData(718).pString, m_Data.EXP);
					break;
				case itype.ITEM:
					// Item and hero share one format string, filled with the name.
					m_Get[m_Count].text = string.Format(GameData._GAMEDATA_<uint, GameData._STRINGDATA_>.GetData(708).pString, m_Data.Item.ItemData.Name);
					break;
				case itype.HERO:
					m_Get[m_Count].text = string.Format(GameData._GAMEDATA_<uint, GameData._STRINGDATA_>.GetData(708).pString, m_Data.Hero.HeroData.pName);
					break;
			}
			// The post-increment shows the label just written and moves the counter to the next
			// one.
			m_Get[m_Count++].gameObject.SetActive(true);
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
		// Back passes null, so the controller picks the window that follows.
		m_MainScreenControll.LoadNextWnd(Next);
		Destroy(gameObject);
	}
}
