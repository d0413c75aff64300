/*
 * Runs a draw page in one of two modes set in m_Type before Open: FREE spends reputation and POINT
 * spends paid plus free points. Open fills the labels and slides the menu in. The draw handlers
 * check the balance and hero capacity, then either show a dialog or post a C2M_DrawCard packet.
 * DrawResponse and the dialog choices build the next window inactive and pass it to Leave, which
 * slides the menu out, loads that window and destroys this page.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;

public class DrawPageControl : BaseWnd
{
	private static string m_Path = "THSGUIEx/DrawWnd/DrawPage";
	
	public GameObject m_Menu;

	public UILabel m_Title;
	public UILabel m_NDraw;
	public UILabel m_Msg;
	
	private Vector3 m_MenuStartPos;
	
	public enum Type
	{
		FREE,
		POINT,
	}
	
	public Type m_Type;
	
	public static DrawPageControl Create()
	{
		GameObject tmp = GameObject.Instantiate(Resources.Load(m_Path)) as GameObject;
		DrawPageControl tmpControll = tmp.GetComponent<DrawPageControl>();
		// m_Instance is the reference Resume later reuses.
		tmpControll.m_Instance = tmpControll.gameObject;
		
		return tmpControll;
	}
	
	public override BaseWnd Resume()
	{
		// A destroyed Unity object compares equal to null, so the prefab is instantiated again.
		// m_Type is copied so the returned page keeps this page's mode.
		if(m_Instance == null)
		{
			m_Instance = GameObject.Instantiate(Resources.Load(m_Path)) as GameObject;
		}
		
		DrawPageControl tmpControll = m_Instance.GetComponent<DrawPageControl>();
		tmpControll.m_Instance = m_Instance;
		tmpControll.m_Type = m_Type;
		
		return tmpControll;
	}

	protected override void Init()
	{
		m_MenuStartPos = m_Menu.transform.localPosition;
		// The rest position is saved first because OpenEffect slides the menu from this 750-unit
		// offset back to it.
		m_Menu.transform.localPosition += new Vector3(-750.0f, 0.0f, 0.0f);

		if(m_Type == Type.FREE)
		{
			m_Title.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(522).pString;
			m_Msg.text = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(525).pString, _GAMEDATA_<uint, _PRICEDATA_>.GetData((uint)1).Reputation, GData.PlayerParams.GetReputation());
			m_NDraw.text = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(526).pString, GData.PlayerParams.GetFreeDrawTimes());
		}
		else if(m_Type == Type.POINT)
		{
			m_Title.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(523).pString;
			m_Msg.text = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(524).pString, _GAMEDATA_<uint, _PRICEDATA_>.GetData((uint)2).Point, GData.PlayerParams.GetPoint() + GData.PlayerParams.GetFreePoint());
			m_NDraw.text = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(526).pString, GData.PlayerParams.GetPointDrawTimes());
		}
	}

    // 打开动画
    public override void Open()
    {
        Init();
        StartCoroutine(OpenEffect());
    }

    // 关闭动画
    public override void Leave(BaseWnd Next)
    {
        StartCoroutine(LeaveEffect(Next));
    }
	
	void OneDraw()
	{
		// MainScreenControll.g_Lock is a shared guard, and a press while it is set does nothing.
		// Once taken here, it is not released when the packet is posted, only by IsCancel,
		// OnTimeout or a later OpenEffect.
		if (MainScreenControll.g_Lock)
			return;

        MainScreenControll.g_Lock = true;
		
		long currency = (m_Type == Type.FREE) ? GData.PlayerParams.GetReputation() : (GData.PlayerParams.GetPoint() + GData.PlayerParams.GetFreePoint());
		long cost = (m_Type == Type.FREE) ? _GAMEDATA_<uint, _PRICEDATA_>.GetData((uint)1).Reputation : _GAMEDATA_<uint, _PRICEDATA_>.GetData((uint)2).Point;
		if(cost > currency)
		{
			CommonAskWnd.CreateCommonAskWnd(string.Empty, _GAMEDATA_<uint, _STRINGDATA_>.GetData((uint)((m_Type == Type.FREE) ? 527 : 510)).pString, IsCancel, IsCancel);
		}
		else if(GData.PlayerParams.IsHeroFull() > 0)
		{
			// The positive count from IsHeroFull is both the test and the number shown in the
			// message. The three buttons are relabelled in the order of the handlers passed.
			CommonAskWnd AskWnd = CommonAskWnd.CreateCommonThreeChoiceWnd(string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(223).pString, GData.PlayerParams.IsHeroFull()), HeroExpand, HeroCombine, HeroSell, IsCancel);
			AskWnd.m_ButtonLabel[0].text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(1019).pString;
			AskWnd.m_ButtonLabel[1].text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(1020).pString;
			AskWnd.m_ButtonLabel[2].text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(1021).pString;
		}
		else
		{
			C2M_DrawCard packet = new C2M_DrawCard();
			packet.DrawType = (byte)(m_Type == Type.FREE ? 2 : 4);
			packet.Times = 1;
			NetworkTask.PostPacket(packet, this);
		}
	}
	
	void NDraw()
	{
		if (MainScreenControll.g_Lock)
			return;

        MainScreenControll.g_Lock = true;
		
		int nTimes = (m_Type == Type.FREE) ? GData.PlayerParams.GetFreeDrawTimes() : GData.PlayerParams.GetPointDrawTimes();
		long currency = (m_Type == Type.FREE) ? GData.PlayerParams.GetReputation() : (GData.PlayerParams.GetPoint() + GData.PlayerParams.GetFreePoint());
		long perCost = (m_Type == Type.FREE) ? _GAMEDATA_<uint, _PRICEDATA_>.GetData((uint)1).Reputation : _GAMEDATA_<uint, _PRICEDATA_>.GetData((uint)2).Point;
		// The draw count is the player's current count for this mode. With a per-draw cost of 200
		// and 10 draws, 2000 is needed, so a balance of 1500 shows the shortage message.
		if(perCost * nTimes > currency)
		{
			CommonAskWnd.CreateCommonAskWnd(string.Empty, _GAMEDATA_<uint, _STRINGDATA_>.GetData((uint)((m_Type == Type.FREE) ? 527 : 510)).pString, IsCancel, IsCancel);
		}
		else if(GData.PlayerParams.IsHeroFull() > 0)
		{
			CommonAskWnd AskWnd = CommonAskWnd.CreateCommonThreeChoiceWnd(string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(223).pString, GData.PlayerParams.IsHeroFull()), HeroExpand, HeroCombine, HeroSell, IsCancel);
			AskWnd.m_ButtonLabel[0].text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(1019).pString;
			AskWnd.m_ButtonLabel[1].text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(1020).pString;
			AskWnd.m_ButtonLabel[2].text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(1021).pString;
		}
		else
		{
			C2M_DrawCard packet = new C2M_DrawCard();
			packet.DrawType = (byte)(m_Type == Type.FREE ? 2 : 4);
			packet.Times = (byte)nTimes;
			NetworkTask.PostPacket(packet, this);
		}
	}
	
	/// <summary>
	/// The result window is marked as a point draw only in POINT mode.
	/// </summary>
	public void DrawResponse(long[] Heros)
	{
		DrawShowControl next = DrawShowControl.Create();
		next.m_Point = (m_Type == Type.POINT);
		
		next.SetData(Heros);
		
		next.gameObject.SetActive(false);
		
		Leave(next);
	}
	
	bool HeroExpand()
	{
		string Message = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(512).pString, _PRICEDATA_.GetFenceExpand(), GData.PlayerParams.m_nHeroLimit);
		
		CommonAskWnd.CreateCommonYesNoWnd(Message, HeroExpandOK, IsCancel);
		return true;
	}

	bool HeroExpandOK()
	{
		// Shows a message if the limit has already reached GetHeroLimit, and offers a recharge if
		// points cannot cover the expansion price. Otherwise it posts the expansion request and
		// leaves the lock set.
		if(GData.PlayerParams.m_nHeroLimit >= GData.PlayerParams.GetHeroLimit())
		{
			CommonAskWnd.CreateCommonAskWnd(string.Empty, _GAMEDATA_<uint, _STRINGDATA_>.GetData(513).pString, IsCancel, IsCancel);
			}
		else if(!GData.PlayerParams.PointIsEnough(_PRICEDATA_.GetFenceExpand()))
		{
			CommonAskWnd.CreateCommonYesNoWnd(_GAMEDATA_<uint, _STRINGDATA_>.GetData(206).pString, GoRecharge, IsCancel);
			}
		else
		{
			C2M_FenceExpand packet = new C2M_FenceExpand();
			NetworkTask.PostPacket(packet, this);
		}
		return true;
	}
	
	bool GoRecharge()
	{
		// Like HeroCombine and HeroSell, this builds the next window inactive and hands it to
		// Leave.
		TELRELIN.BuyPointControll next = (GameObject.Instantiate(Resources.Load("THSGUIEx/ShopWnd/BuyPointWnd")) as GameObject).GetComponent<TELRELIN.BuyPointControll>();
		next.m_Instance = next.gameObject;
		
		next.gameObject.SetActive(false);
		
		Leave(next);
		return true;
	}
	
	bool HeroCombine()
	{
        CombineEaterControl next = CombineEaterControl.Create();

        next.gameObject.SetActive(false);

        Leave(next);
		return true;
	}
	
	bool HeroSell()
	{
        HeroSellControl next = HeroSellControl.Create();
		
		next.gameObject.SetActive(false);
		
		Leave(next);
		return true;
	}

	/// <summary>
	/// Every dialog on this page passes this as its cancel callback, so dismissing one frees the
	/// lock.
	/// </summary>
	bool IsCancel()
	{
		MainScreenControll.g_Lock = false;
		return true;
	}

	///////////////////////////////////////////////////////////////////////////////////////
	
	void OnTimeout()
	{
		MainScreenControll.g_Lock = false;
	}
	
	private IEnumerator OpenEffect()
	{
		float StartTime = Time.time;

		// m_MoveSpeed, inherited from BaseWnd, is the slide duration. With 0.5 s, at 0.25 s the
		// factor is 0.5 and the menu sits 375 units left of its rest point.
		while(Time.time - StartTime < m_MoveSpeed)
		{
			float Factor = (Time.time - StartTime) / m_MoveSpeed;

			m_Menu.transform.localPosition = Vector3.Lerp(m_MenuStartPos + new Vector3(-750.0f, 0.0f, 0.0f), m_MenuStartPos, Factor);

			yield return null;
		}

		// The loop can stop short of factor 1, so the exact rest position is set before the lock
		// is released.
		m_Menu.transform.localPosition = m_MenuStartPos;

		MainScreenControll.g_Lock = false;
	}

	private IEnumerator LeaveEffect(BaseWnd Next)
	{
		float StartTime = Time.time;
		
		while(Time.time - StartTime < m_MoveSpeed)
		{
			float Factor = (Time.time - StartTime) / m_MoveSpeed;
			
			m_Menu.transform.localPosition = Vector3.Lerp(m_MenuStartPos, m_MenuStartPos + new Vector3(750.0f, 0.0f, 0.0f), Factor);
			
			yield return null;
		}

		m_Menu.transform.localPosition = m_MenuStartPos + new Vector3(750.0f, 0.0f, 0.0f);
		
		// The next window is handed over before this page's object is destroyed.
		m_MainScreenControll.LoadNextWnd(Next);

		GameObject.Destroy(this.gameObject);
	}
}
