/*
 * Shows the battle-start dialog with a stage's map and point names and the money and experience a
 * battle would grant, keeping every open dialog in the static g_Asks list. CreateBattleMenuWnd
 * loads and fills a dialog, parents it to the main panel and calls Order; OnDestroy removes it and
 * reorders. A backdrop or enter click runs the cancel or OK callback and closes the dialog when
 * the callback is null or returns true. The system button hides the dialog and opens
 * BattleMenuSystemControl, whose Back shows the first dialog again through OnOff.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleMenuWnd : MonoBehaviour
{
    // Sprite类定义
    public UISprite m_BlackMark;		// Sprite类定义 

    public UILabel m_PointName;
    public UILabel m_VestigesName;
    public delegate bool Func();			// 判断操作是否继续
    public Func m_OKFunc, m_CancelFunc,m_SystemFunc;		// 方法定义

    public UILabel m_GetMoney;
    public UILabel m_Exp;

    public bool OnOffHide;

    // 创建城主选项对话框时初始化的数据 
    public static TELRELIN.GameData._POINTDATA_ m_PointData=null;
    // 服务端响应结果
    public static TELRELIN.Network.Protocols.GameClient.GameServer.M2C_CreateBattle m_CreateBattle=null;

    protected static List<BattleMenuWnd> g_Asks = new List<BattleMenuWnd>();
    /// <summary>
    /// Gitn对话框数量。
    /// </summary>
    public static int AskCount { get { return g_Asks.Count; } }

    

    /// <summary>
    /// 基础方法。创建对话框。
    /// </summary>
    public static BattleMenuWnd CreateBattleMenuWnd(TELRELIN.GameData._POINTDATA_ pointData, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_CreateBattle response,
        Func system, Func cancel,Func ok)
    {
        GameObject temp = GData.dataLoadManager.LoadObject("THSGUIEx/BattleWnd/BattleMenuWnd");

        if (temp == null) return null;
        BattleMenuWnd ask = ((GameObject)Instantiate(temp)).GetComponent<BattleMenuWnd>();
        if (ask == null) return null;
        m_PointData = pointData;
        m_CreateBattle = response;
        ask.m_OKFunc = ok;
        ask.m_CancelFunc = cancel;
        ask.m_SystemFunc = system;
        // 设置金钱
        ask.m_GetMoney.text = BattleAI.CreateBattle(pointData, response).m_GainMoney+"";
        ask.m_Exp.text = BattleAI.CreateBattle(pointData, response).m_GainExp + "";
        ask.m_VestigesName.text = pointData.MapName;
        ask.m_PointName.text = pointData.PointName;
        ask.transform.parent = GData.m_MainPanel.transform;
        ask.gameObject.SetActive(true);
        g_Asks.Add(ask);
        Order();
        return ask;
    }

    void OnDestroy()
    {
        g_Asks.Remove(this);
        Order();
    }

    /// <summary>
    /// 显示顺序
    /// </summary>
    protected static void Order()
    {
        for (int i = 0; i < g_Asks.Count; i++)
        {
            // Stacks dialogs in z by list position: with three open they sit at z -10, -20 and
            // -30, and only the first keeps its black mark enabled.
            g_Asks[i].transform.position = new Vector3(0f, 0f, -10) * (i + 1);
            g_Asks[i].m_BlackMark.enabled = (i == 0);
        }
    }

    public static BattleMenuWnd Get(string name)
    {
        for (int i = 0; i < g_Asks.Count; i++)
        {
            if (g_Asks[i].name == name) return g_Asks[i];
        }

        return null;
    }

    public static void Clear()
    {
        for (int i = 0; i < g_Asks.Count; i++)
        {
            Destroy(g_Asks[i].gameObject);
        }
        g_Asks.Clear();
    } 

	void BlackMarkClick()
	{
		if (m_CancelFunc == null || m_CancelFunc())
		{
			Destroy(gameObject);
		}
	}

	void EnterClick()
	{
        if (m_OKFunc == null || m_OKFunc())
        {      
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Only the first dialog in g_Asks is shown or hidden.
    /// </summary>
    public static void OnOff(bool active)
    {
        if (g_Asks[0] == null)
        { 
            return;
        }
        g_Asks[0].gameObject.SetActive(active);
    }

    void SystemClick()
    {
        
        this.gameObject.SetActive(false);
        BattleMenuSystemControl g = BattleMenuSystemControl.Create();
        g.transform.parent = GData.m_MainPanel.transform;
    }

}
