/*
 * Confirmation dialog for selling a batch of heroes. SetData copies the chosen heroes in. Init
 * fills up to MAX_SELL_NUMBER slots, sizes the frame for one or two rows and shows the summed sell
 * price. Sell posts the heroes' unique ids under the global lock, SellResponse and OnTimeout both
 * release that lock, and leaving destroys the dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class SellTipControl : BaseWnd
{

    #region 参数

    public UnityEngine.GameObject m_Background; //背景
    public UnityEngine.GameObject m_Move; //平移组件
    public UILabel m_Price;
    // 最大出售英雄数目
    public const int MAX_SELL_NUMBER = 10;
    public UnityEngine.GameObject m_Heros2;             
    /// <summary>
    /// One slot per sellable hero; Init walks the whole array, so every entry must be assigned.
    /// </summary>
    public HeroSet[] m_HeroSets = new HeroSet[MAX_SELL_NUMBER];

    private List<DB_HERO_DATA> m_Heros = new List<DB_HERO_DATA>();

    #endregion

    #region 函数

    private static string m_Path = "THSGUIEx/HeroWnd/SellTip";

    public void SetData(DB_HERO_DATA[] Heros)
    {
        m_Heros.Clear();
        foreach (DB_HERO_DATA Hero in Heros)
        {
            m_Heros.Add(Hero);
        }
    }

    public static SellTipControl Create()
    {
        SellTipControl Wnd = (Instantiate(Resources.Load(m_Path)) as GameObject).GetComponent<SellTipControl>();
        Wnd.m_Instance = Wnd.gameObject;
        return Wnd;
    }

    public override BaseWnd Resume()
    {

        if (m_Instance == null)
        {
            m_Instance = Instantiate(Resources.Load(m_Path)) as GameObject;
        }
        SellTipControl Wnd = m_Instance.GetComponent<SellTipControl>();
        Wnd.m_Instance = m_Instance;
        return Wnd;
    }

    protected override void Init()
    {
        // 英雄数目

        m_Heros2.SetActive(m_Heros.Count > 5);
        // More than five heroes need the second row. Six heroes give a 300-high background with
        // the content moved to y = 125, while five or fewer give 160 and -15.
        m_Background.transform.localScale = new Vector3(670, m_Heros.Count > 5 ? 300 : 160, 1);
        m_Move.transform.localPosition = new Vector3(0, m_Heros.Count > 5 ? 125 : -15, 0); 

        int PriceAll = 0;
        for (int i = 0; i < m_HeroSets.Length; i++)
        {
            // Slots beyond the hero count, or for heroes without HeroData, are hidden and add
            // nothing to the price.
            if (i < m_Heros.Count && m_Heros[i].HeroData != null)
            {
                m_HeroSets[i].gameObject.SetActive(true);
                m_HeroSets[i].SetData(m_Heros[i]);
                PriceAll += m_Heros[i].GetSellPrice();
            }
            else
            {
                m_HeroSets[i].gameObject.SetActive(false);
            }
        }
        m_Price.text = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(128).pString, PriceAll);
    }

    public override void Open()
    {
        Init();
        // Clears the global lock once the dialog has been laid out.
        MainScreenControll.g_Lock = false;
    }

    public override void Leave(BaseWnd Next)
    {
        gameObject.SetActive(false);
        m_MainScreenControll.LoadNextWnd(null);
        Destroy(gameObject);
    }

    public void Sell()
    {
        if (m_Heros.Count <= 0)
        {
            return;
        }
        // 锁此状态...
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        MainScreenControll.g_Lock = true;
        // 发送
        List<long> Heros = new List<long>();
        // Only the unique ids are sent; m_Heros is kept until SellResponse clears it.
        foreach (DB_HERO_DATA Hero in m_Heros)
        {
            Heros.Add(Hero.uniqID);
        }
        NetworkTask.PostPacket(new C2M_SellHeros()
        {
            heros = Heros.ToArray()
        }, this);
    }

    public void SellResponse()
    {
        MainScreenControll.g_Lock = false;
        m_Heros.Clear();
        Back();
    }

    private void OnTimeout()
    {
        MainScreenControll.g_Lock = false;
    }
    #endregion
}
