/*
 * Lists PVP opponents, either enemies the player can attack or players who attacked the player's
 * defence, and passes a chosen one to a fight-confirmation window. Open either posts a request to
 * the server or builds rows at once from cached arrays in GData.PlayerParams. Click handlers are
 * guarded by the shared MainScreenControll.g_Lock flag, which is set before another window opens
 * and cleared in Open or OnTimeout. The m_Stay flag turns the end of Leave into a reload of this
 * same window after an enemy refresh.
 */
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PVPFightControl : BaseWnd
{
    private static string m_Path = "THSGUIEx/PVPWnd/PVPFight";

    public const int ATTACK = 0;

    public const int DEFEND = 1;

    /// <summary>
    /// View mode, ATTACK (0) or DEFEND (1). It must be set through SetType before Open, because
    /// Open, Init and Load all branch on it.
    /// </summary>
    private int m_Type;

    public UIPanel m_Panel;

    public Transform m_Grid;

    public UILabel m_Time;

    public GameObject m_RefreshButton;

    /// <summary>
    /// Set when an enemy refresh is posted. While it is set, the next completed Leave clears the
    /// cached-enemy flag and reopens this window instead of moving on.
    /// </summary>
    private bool m_Stay;

    private List<PVPSet> m_Enemys = new List<PVPSet>();

    public static PVPFightControl Create()
    {
        PVPFightControl PVPFightControl = (UnityEngine.Object.Instantiate(Resources.Load(m_Path)) as GameObject).GetComponent<PVPFightControl>();

        PVPFightControl.m_Instance = PVPFightControl.gameObject;

        return PVPFightControl;
    }

    public override BaseWnd Resume()
    {
        if (m_Instance == null)
        {
            m_Instance = (UnityEngine.Object.Instantiate(Resources.Load(m_Path)) as GameObject);
        }

        BaseWnd component = m_Instance.GetComponent<PVPFightControl>();
        component.m_Instance = m_Instance;

        return component;
    }

    public override void Refresh()
    {
        base.Open();
    }

    private void Update()
    {
        // Counts down to the next free enemy refresh. For example, a refreshEnemy 125 seconds past
        // server time gives num 125 and "02:05", and a past time shows "00:00".
        if (m_Time != null && m_Time.gameObject.activeSelf && GData.PlayerParams.m_PVP != null)
        {
            long num = (GData.PlayerParams.m_PVP.refreshEnemy - GData.ServerTime.Ticks) / TimeSpan.TicksPerSecond;

            if (num > 0L)
            {
                m_Time.text = string.Format("{0:00}:{1:00}", num / 60L, num % 60L);
            }
            else
            {
                m_Time.text = "00:00";
            }
        }
    }

    public void SetType(int type)
    {
        m_Type = type;
    }

    public override void Open()
    {
        // The attack view reuses cached enemies unless m_hasPVPEnemyData is false, and the defend
        // view always asks the server. When a request is posted, this window is passed as the
        // packet's handler and Init is not called here.
        if ((!GData.PlayerParams.m_hasPVPEnemyData && m_Type == 0) || m_Type == 1)
        {
            C2M_GetPVPEnemyData c2M_GetPVPEnemyData = new C2M_GetPVPEnemyData();
            c2M_GetPVPEnemyData.type = m_Type;
            NetworkTask.PostPacket(c2M_GetPVPEnemyData, this);
        }
        else
        {
            Init();
        }

        MainScreenControll.g_Lock = false;
    }

    public void Init()
    {
        if (m_RefreshButton != null)
        {
            // Only the attack view has the refresh button and countdown.
            m_RefreshButton.SetActive((m_Type == 0));
        }

        if (m_Time != null)
        {
            m_Time.gameObject.SetActive((m_Type == 0 ? true : false));
        }

        Load();
        base.Open();
    }

    private void Load()
    {
        // Old rows are destroyed and detached so that childCount and the m_Objs list used by Leave
        // start empty.
        m_Objs.Clear();
        m_Enemys.Clear();

        for (int i = 0; i < m_Grid.childCount; i++)
        {
            UnityEngine.Object.Destroy(m_Grid.GetChild(i).gameObject);
        }

        m_Grid.DetachChildren();
        DB_PVP_DATA[] array = new DB_PVP_DATA[0];
        DB_HERO_DATA[] array2 = new DB_HERO_DATA[0];

        if (m_Type == 0)
        {
            array = GData.PlayerParams.m_PVPEnemy;
            array2 = GData.PlayerParams.m_PVPEnemyHeros;
        }
        else if (m_Type == 1)
        {
            array = GData.PlayerParams.m_PVPDefend;
            array2 = GData.PlayerParams.m_PVPDefendHeros;
        }

        UnityEngine.Object original = Resources.Load("THSGUIEx/PVPWnd/PlayerData");

        // Rows are placed 160 units apart by array index, so a skipped entry with an empty
        // invite_id leaves a gap. The leader is the first hero whose playerID matches the
        // invite_id, or null if none matches.
        for (int j = 0; j < array.Length; j++)
        {
            DB_PVP_DATA dB_PVP_DATA = array[j];
            DB_HERO_DATA dB_HERO_DATA = null;

            if (dB_PVP_DATA.invite_id == string.Empty)
            {
                continue;
            }

            for (int k = 0; k < array2.Length; k++)
            {
                if (array2[k].playerID == dB_PVP_DATA.invite_id)
                {
                    dB_HERO_DATA = array2[k];
                    break;
                }
            }

            PVPSet component = (UnityEngine.Object.Instantiate(original) as GameObject).GetComponent<PVPSet>();
            component.transform.parent = m_Grid;
            component.transform.localPosition = new Vector3(0f, -160f * j, 0f);
            component.SetData(dB_PVP_DATA, dB_HERO_DATA, m_Type);
            component.m_ClickFunc = EnemyClick;
            component.m_HeroClickFunc = EnemyDetail;
            m_Enemys.Add(component);
            m_Objs.Add(component.gameObject.transform);
        }
    }

    private void EnemyDetail(DB_HERO_DATA hero)
    {
        if (MainScreenControll.g_Lock)
        {
            return;
        }

        MainScreenControll.g_Lock = true;
        HeroDetail heroDetail = HeroDetail.Create();
        heroDetail.CanCombine = false;
        heroDetail.CanAutoEquip = false;
        heroDetail.CanLock = false;
        heroDetail.EquipFlag = false;
        heroDetail.SetSoloHero(hero);
        heroDetail.gameObject.SetActive(value: false);
        m_MainScreenControll.m_HiddenWnd = base.gameObject;
        m_MainScreenControll.AddMarkEffect(heroDetail);
    }

    private void EnemyClick(DB_PVP_DATA pvp)
    {
        // An enemy whose id is already in the player's attack list can't be picked again.
        if (GData.PlayerParams.m_PVP.attack.ToList().Contains(pvp.invite_id))
        {
            return;
        }

        if (MainScreenControll.g_Lock)
        {
            return;
        }

        MainScreenControll.g_Lock = true;
        PVPFightTipControl pVPFightTip = PVPFightTipControl.Create();
        pVPFightTip.SetData(pvp, m_Type);
        pVPFightTip.gameObject.SetActive(value: false);
        Leave(pVPFightTip);
    }

    private void RefreshEnemy()
    {
        if (MainScreenControll.g_Lock)
        {
            return;
        }

        // Before the cooldown ends, the player must confirm a paid refresh. After it ends, the
        // refresh is sent directly.
        if (GData.PlayerParams.m_PVP.refreshEnemy > GData.ServerTime.Ticks)
        {
            CommonAskWnd.CreateCommonYesNoWnd(string.Format(_STRINGDATA_.GetData(864u).pString, _PRICEDATA_.GetRefreshEnemyPrice()), RefreshEnemySubmit, null);
        }
        else
        {
            RefreshEnemySubmit();
        }
    }

    private bool RefreshEnemySubmit()
    {
        if (MainScreenControll.g_Lock)
        {
            return true;
        }

        MainScreenControll.g_Lock = true;
        // Makes the coming Leave reload this window. The request always asks for type 0, the
        // attack list.
        m_Stay = true;
        NetworkTask.PostPacket(new C2M_RefreshPVPEnemy
        {
            type = 0
        }, this);
        return true;
    }

    private void OnTimeout()
    {
        MainScreenControll.g_Lock = false;
        // Clearing m_Stay here keeps a failed refresh from turning a later Leave into a reload.
        m_Stay = false;
        m_MainScreenControll.VestigesOnClick();
    }

    public override void Leave(BaseWnd Next)
    {
        // Rows slide out last first, each in its own coroutine. The delay grows by m_MoveTimeDelta
        // only for rows visible in the main panel. For example, with three visible rows and a
        // delta of 0.1, rows 2, 1 and 0 start at 0, 0.1 and 0.2. Row 0 is flagged final and
        // completes the transition.
        if (m_MainPanel != null && m_Objs.Count > 0)
        {
            float num = 0f;
            for (int num2 = m_Objs.Count - 1; num2 >= 0; num2--)
            {
                StartCoroutine(LeaveEffect(m_Objs[num2], Next, new Vector3(m_LeaveX, m_Objs[num2].localPosition.y, m_Objs[num2].localPosition.z), num, num2 == 0));
                if (m_MainPanel.IsVisible(m_Objs[num2].position))
                {
                    num += m_MoveTimeDelta;
                }
            }

            return;
        }

        // With no rows to animate, the same stay-or-move decision made at the end of LeaveEffect
        // happens at once.
        if (m_Stay)
        {
            m_Stay = false;
            GData.PlayerParams.m_hasPVPEnemyData = false;
            m_Objs.Clear();
            Open();
            return;
        }

        m_MainScreenControll.LoadNextWnd(Next);
        base.gameObject.SetActive(value: false);

        if (Next == null)
        {
            UnityEngine.Object.Destroy(base.gameObject);
        }
    }

    protected override IEnumerator LeaveEffect(Transform Obj, BaseWnd Next, Vector3 DesLocalPos, float DelayTime, bool IsFinal)
    {
        yield return new WaitForSeconds(DelayTime);
        Vector3 StartLocalPos = Obj.localPosition;
        float StartTime = Time.time;

        // m_MoveSpeed acts as the slide's duration in seconds. The row is then set exactly on its
        // target, because the last frame may stop short.
        while (Time.time - StartTime < m_MoveSpeed)
        {
            Obj.localPosition = Vector3.Lerp(StartLocalPos, DesLocalPos, (Time.time - StartTime) / m_MoveSpeed);
            yield return null;
        }

        Obj.localPosition = DesLocalPos;
        if (IsFinal)
        {
            if (m_Stay)
            {
                m_Stay = false;
                GData.PlayerParams.m_hasPVPEnemyData = false;
                m_Objs.Clear();
                Open();
                yield break;
            }

            m_MainScreenControll.LoadNextWnd(Next);
            base.gameObject.SetActive(value: false);

            if (Next == null)
            {
                UnityEngine.Object.Destroy(base.gameObject);
            }
        }
    }
}
