/*
 * Shows the fight confirmation, with the player's own team on one side and the chosen opponent's
 * heroes on the other, then asks the server to create the battle. SetData must run before Open,
 * because Init and LoadHero read the stored entry and view type.
 */
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;
using System;
using UnityEngine;

public class PVPFightTipControl : BaseWnd
{
    private static string m_Path = "THSGUIEx/PVPWnd/PVPFightTip";

    public const int ATTACK = 0;

    public const int DEFEND = 1;

    /// <summary>
    /// Uses the same values as PVPFightControl: 0 takes the opponent's heroes from the enemy list,
    /// and 1 takes them from the defend list.
    /// </summary>
    private int m_Type;

    private DB_PVP_DATA m_PVP;

    public UILabel m_AttackTeam;

    public UILabel m_DefendTeam;

    public HeroSet[] m_AttackHeros = new HeroSet[4];

    public HeroSet[] m_DefendHeros = new HeroSet[4];

    public static PVPFightTipControl Create()
    {
        PVPFightTipControl PVPFightTipControl = (UnityEngine.Object.Instantiate(Resources.Load(m_Path)) as GameObject).GetComponent<PVPFightTipControl>();

        PVPFightTipControl.m_Instance = PVPFightTipControl.gameObject;

        return PVPFightTipControl;
    }

    public override BaseWnd Resume()
    {
        if (m_Instance == null)
        {
            m_Instance = (UnityEngine.Object.Instantiate(Resources.Load(m_Path)) as GameObject);
        }

        BaseWnd component = m_Instance.GetComponent<PVPFightTipControl>();
        component.m_Instance = m_Instance;

        return component;
    }

    public void SetData(DB_PVP_DATA pvp, int type)
    {
        m_PVP = pvp;
        m_Type = type;
    }

    public override void Open()
    {
        Init();
        // Releases the lock that the list window took before creating this one.
        MainScreenControll.g_Lock = false;
    }

    public void Init()
    {
        if (m_PVP != null)
        {
            if (m_AttackTeam != null)
            {
                m_AttackTeam.text = string.Format(_STRINGDATA_.GetData(862u).pString, GData.PlayerParams.m_pName);
            }

            if (m_DefendTeam != null)
            {
                m_DefendTeam.text = string.Format(_STRINGDATA_.GetData(863u).pString, m_PVP.name);
            }
        }

        LoadHero();
    }

    private void LoadHero()
    {
        DB_HERO_DATA[] array = new DB_HERO_DATA[0];

        if (m_Type == 0)
        {
            array = GData.PlayerParams.m_PVPEnemyHeros;
        }
        else if (m_Type == 1)
        {
            array = GData.PlayerParams.m_PVPDefendHeros;
        }

        // The attack side always comes from slots 24 to 27 of the player's team array. A slot
        // whose id isn't in m_Heros hides its HeroSet.
        for (int i = 0; i < 4; i++)
        {
            DB_HERO_DATA heroData;
            if (GData.PlayerParams.m_Heros.TryGetValue(GData.PlayerParams.m_Team[24 + i], out heroData))
            {
                m_AttackHeros[i].SetData(heroData);
                m_AttackHeros[i].gameObject.SetActive(value: true);
            }
            else
            {
                m_AttackHeros[i].gameObject.SetActive(value: false);
            }
        }

        // Opponent heroes are matched by playerID in array order and fill the defend slots from 0.
        // Any slots left over, up to 4, are hidden.
        int num = 0;
        for (int j = 0; j < array.Length; j++)
        {
            if (array[j].playerID == m_PVP.invite_id)
            {
                m_DefendHeros[num].SetData(array[j]);
                m_DefendHeros[num].gameObject.SetActive(value: true);
                num++;
            }
        }

        while (num < 4)
        {
            m_DefendHeros[num].gameObject.SetActive(value: false);
            num++;
        }
    }

    private void Submit()
    {
        if (MainScreenControll.g_Lock)
        {
            return;
        }

        // The lock stays set until OnTimeout or another window clears it, so repeated presses send
        // only one battle request.
        MainScreenControll.g_Lock = true;
        NetworkTask.PostPacket(new C2M_CreatePVPBattle
        {
            type = m_Type,
            enemyID = m_PVP.invite_id
        }, this);
    }

    private void OnTimeout()
    {
        MainScreenControll.g_Lock = false;
        m_MainScreenControll.VestigesOnClick();
    }

    public override void Back()
    {
        if (MainScreenControll.g_Lock)
        {
            return;
        }

        // The lock is taken before leaving with no next window, so other clicks are ignored during
        // the transition.
        MainScreenControll.g_Lock = true;
        Leave(null);
    }
}
