/*
 * Confirm prompt for combining one hero with a set of food heroes. SetData must come before Open,
 * since Init reads both to size the layout, fill up to ten cells and show the cost from
 * GetNeedMoney. Combine checks money, takes MainScreenControll.g_Lock and posts a C2M_CombineHero
 * packet with this window attached. CombineResponse hides the window and hands the result to
 * m_CombineEffectFunc, or goes Back when none is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class CombineTipControl : BaseWnd
{
    //-------------------------------Members-------------------------------------//
    //=========================================================//
    public GameObject m_Background;
    public GameObject m_Move;
    public GameObject m_Heros2;
    public UILabel m_NeedMoney;
    DB_HERO_DATA m_Eater;
    /// <summary>
    /// Ten preset cells; Init shows the first Foods count of them, so foods past ten are sent but
    /// not shown.
    /// </summary>
    public HeroSet[] m_HeroSets = new HeroSet[10];
    List<DB_HERO_DATA> m_Heros = new List<DB_HERO_DATA>();
    public delegate void CombineEffect(DB_HERO_DATA Eater);
    public CombineEffect m_CombineEffectFunc;

    //-------------------------------Methods-------------------------------------//
    //=========================================================//
    static string m_Path = "THSGUIEx/HeroWnd/CombineTip";

    public void SetData(DB_HERO_DATA HeroData, DB_HERO_DATA[] Foods)
    {
        m_Eater = HeroData;
        m_Heros.Clear();
        // ToList throws on a null array; the list is replaced, not appended to.
        m_Heros = Foods.ToList();
    }

    public static CombineTipControl Create()
    {
        CombineTipControl CT = (Instantiate(Resources.Load(m_Path)) as GameObject).GetComponent<CombineTipControl>();
        CT.m_Instance = CT.gameObject;
        return CT;
    }

    public override BaseWnd Resume()
    {
        if (m_Instance == null)
        {
            m_Instance = Instantiate(Resources.Load(m_Path)) as GameObject;
        }
        CombineTipControl CT = m_Instance.GetComponent<CombineTipControl>();
        CT.m_Instance = m_Instance;
        return CT;
    }

    protected override void Init()
    {
        // More than five foods turn on the second row, make the background 300 tall instead of 160
        // and move m_Move up to y 125 instead of -15.
        m_Heros2.SetActive(m_Heros.Count > 5);
        m_Background.transform.localScale = new Vector3(670, m_Heros.Count > 5 ? 300 : 160, 1);
        m_Move.transform.localPosition = new Vector3(0, m_Heros.Count > 5 ? 125 : -15);
        long NeedMoney = m_Eater.GetNeedMoney(m_Heros.Count);
        for (int i = 0; i < m_HeroSets.Length; ++i)
        {
            if (i < m_Heros.Count)
            {
                m_HeroSets[i].gameObject.SetActive(true);
                m_HeroSets[i].SetData(m_Heros[i]);
            }
            else
            {
                m_HeroSets[i].gameObject.SetActive(false);
            }
        }
        // String-table entry 136 is the format string, and the cost fills its {0}.
        m_NeedMoney.text = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(136).pString, NeedMoney);
    }

    public override void Open()
    {
        Init();
        // There is no opening animation, so the lock is cleared as soon as the layout is filled.
        MainScreenControll.g_Lock = false;
    }

    public override void Leave(BaseWnd Next)
    {
        gameObject.SetActive(false);
        m_MainScreenControll.LoadNextWnd(Next);
        Destroy(gameObject);
    }

    void Combine()
    {
        // Too little money shows a message from entry 164 whose confirm and cancel both call IsOK,
        // which goes Back; the lock is not taken on that path.
        if (m_Eater.GetNeedMoney(m_Heros.Count) > GData.PlayerParams.m_lMoney)
        {
            CommonAskWnd.CreateCommonAskWnd(string.Empty, _GAMEDATA_<uint, _STRINGDATA_>.GetData(164).pString, IsOK, IsOK);
            return;
        }
        // The lock stays held until OnTimeout clears it; CombineResponse does not release it.
        if (MainScreenControll.g_Lock) return;
        MainScreenControll.g_Lock = true;
        List<long> Foods = new List<long>();
        foreach (var Hero in m_Heros)
        {
            Foods.Add(Hero.uniqID);
        }
        NetworkTask.PostPacket
        (
            new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_CombineHero { Eater = m_Eater.uniqID, Foods = Foods.ToArray() },
            this
        );
    }

    /// <summary>
    /// Clears the food list and hides the window before the callback, so the effect runs with this
    /// prompt out of view.
    /// </summary>
    public void CombineResponse(DB_HERO_DATA Eater)
    {
        m_Heros.Clear();
        gameObject.SetActive(false);
        if (m_CombineEffectFunc != null)
        {
            m_CombineEffectFunc(Eater);
        }
        else
        {
            Back();
        }
    }

    bool IsOK()
    {
        Back();
        return true;
    }

    void OnTimeout()
    {
        MainScreenControll.g_Lock = false;
    }
}
