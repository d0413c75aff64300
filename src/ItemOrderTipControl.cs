/*
 * Lets the player pick the item sort key, stored in PlayerPrefs. "ItemOrder" holds the chosen key
 * as 1 to 8, and "ItemOrder" plus a key name holds a 0/1 flag for that key. Each button handler
 * passes its key number to DoOrder, which saves the choice, calls m_UpdateFunc so the list that
 * opened this tip can re-sort, and closes through Back.
 */
using UnityEngine;

using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class ItemOrderTipControl : BaseWnd
{
	public delegate void UpdateList();

	const int					ORDER_TYPE_MAX = 8;
	const string				ORDER = "ItemOrder";
	/// <summary>
	/// Names are in button order, so OrderList[type - 1] names key type.
	/// </summary>
	string[]					OrderList = {"Get", "Rank", "Element", "Level", "HP", "ATK", "Resume", "DEF"};
	
	public UISprite[]			OrderSprite = new UISprite[ORDER_TYPE_MAX];
	public UILabel[]			OrderLabel = new UILabel[ORDER_TYPE_MAX];
	
	public UpdateList			m_UpdateFunc = null;
	
	private static string		m_Path = "THSGUIEx/ItemWnd/ItemOrderTip";
	
	public static ItemOrderTipControl Create()
	{
		GameObject tmp = GameObject.Instantiate(Resources.Load(m_Path)) as GameObject;
		ItemOrderTipControl MainWnd = tmp.GetComponent<ItemOrderTipControl>();
		MainWnd.m_Instance = MainWnd.gameObject;
		return MainWnd;
	}
	
	public override BaseWnd Resume()
	{
		if( m_Instance == null )
		{
			m_Instance = GameObject.Instantiate(Resources.Load(m_Path)) as GameObject;
		}

		BaseWnd TestWnd = m_Instance.GetComponent<ItemOrderTipControl>();
		TestWnd.m_Instance = m_Instance;
		
		return TestWnd;
	}

	public override void Open()
	{
		Init();
		MainScreenControll.g_Lock = false;
	}

	protected override void Init()
	{
		SetButtonSprite(); // 更新列表按钮的颜色
	}

	void SetButtonSprite()
	{
		// The selected key's sprite and label are white and the rest are gray. With no saved key
		// GetInt returns 0, so every button stays gray.
		Color32 swap_gray = new Color32(128, 128, 128, 255);
		Color32 swap_white = new Color32(255, 255, 255, 255);
	
		for(int i = 0;i < ORDER_TYPE_MAX;++i)
		{
			if( OrderSprite[i] != null )
			{
				OrderSprite[i].color = (PlayerPrefs.GetInt(ORDER) == i + 1 ? swap_white : swap_gray);
				OrderLabel[i].color = (PlayerPrefs.GetInt(ORDER) == i + 1 ? swap_white : swap_gray);
			}
		}
	}
	
	void GetClick()
	{
		DoOrder(1);
	}
	
	void RankClick()
	{
		DoOrder(2);
	}
	
	void ElementClick()
	{
		DoOrder(3);
	}
	
	void LevelClick()
	{
		DoOrder(4);
	}
	
	void HPClick()
	{
		DoOrder(5);
	}
	
	void ATKClick()
	{
		DoOrder(6);
	}
	
	void ResumeClick()
	{
		DoOrder(7);
	}
	
	void DEFClick()
	{
		DoOrder(8);
	}

	/// <summary>
	/// Picking a new key only stores it, while picking the current key again flips that key's flag.
	/// Example: with ItemOrder at 3, ElementClick turns ItemOrderElement from 0 to 1, while
	/// RankClick sets ItemOrder to 2 and leaves all flags alone.
	/// </summary>
	void DoOrder(int type)
	{
		int now_order = PlayerPrefs.GetInt(ORDER);
		int now_order_value = PlayerPrefs.GetInt(ORDER + OrderList[type - 1], 0);
		if( now_order != type )
		{
			PlayerPrefs.SetInt(ORDER, type);
		}
		else
		{
			if( now_order_value == 0 )
			{
				PlayerPrefs.SetInt(ORDER + OrderList[type - 1], 1);
			}
			else
			{
				PlayerPrefs.SetInt(ORDER + OrderList[type - 1], 0);
			}
		}
		UpdateData();
	}

	void UpdateData()
	{
		// The callback runs before Back, while this window still exists.
		if( m_UpdateFunc != null )
		{
			m_UpdateFunc();
		}
		Back();
	}

	public override void Back()
	{
		if( MainScreenControll.g_Lock == true )
		{
			return;
		}
		MainScreenControll.g_Lock = true;
		Leave(null);
	}
	
	public override void Leave(BaseWnd Next)
	{
		m_MainScreenControll.LoadNextWnd(Next);
		GameObject.Destroy(gameObject);
	}
}
