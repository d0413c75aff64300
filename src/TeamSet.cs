/*
 * Displays one team's four hero slots and handles taps and long presses on them. SetData reads
 * each slot's unique id from the player's shared team array through M2C_Team.IndexOf and fills or
 * hides the matching HeroSet. A tap selects a slot, a tap on a second slot swaps the two ids in
 * that array, and a held press opens details through m_PressFunc. Slot numbers run from 1 to 4,
 * while the arrays are indexed 0 to 3.
 */
using UnityEngine;
using System.Collections;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class TeamSet : MonoBehaviour
{
    #region 参数
    public HeroSet[] m_Heros = new HeroSet[4];
    public HeroSet[] m_HeroBG = new HeroSet[4];
    public UISprite[] m_Light = new UISprite[4];
    #region 方法
    public delegate void Press(DB_HERO_DATA Hero, TeamSet NowTeam);
    public Press m_PressFunc;
    public delegate void Drag(Vector2 Delta);
    public Drag m_DragFunc;
    public delegate void ReleaseEvent();
    public ReleaseEvent m_ReleaseEventFunc;
    public delegate void GetInTeam();
    public GetInTeam m_GetInFunc;
    #endregion
    public float m_PressWait = 0.5f;        // 持续点击为了看详细要求的等待值
    public int m_Team;
    public bool m_IsDetail;						// 是否正在看详细
    public bool m_DetailLock;					// 看详细锁
    public int m_SelectHero;					// 选择的英雄（1，2，3，4）
    public uint m_NowCost;
    #endregion

    #region 函数
    /// <summary>
    /// 设置队伍
    /// </summary>
    /// <param name="team">队伍号</param>
    public void SetData(int team)
    {
        m_Team = team;
        DB_HERO_DATA HeroSet = new DB_HERO_DATA();
        for (int i = 0; i < 4; i++)
        {
            m_HeroBG[i].m_ReleaseFunc = Release;
            m_Light[i].gameObject.SetActive(false) ;
            // IndexOf takes the 1-based slot number, hence i + 1.
            long uniqID = GData.PlayerParams.m_Team[M2C_Team.IndexOf(team, i + 1)];       // 为装备上的英雄编组
            if (GData.PlayerParams.m_Heros.TryGetValue(uniqID, out HeroSet)) // 有英雄
            {
                m_Heros[i].SetData(HeroSet);
            }
            else
            {
                m_Heros[i].gameObject.SetActive(false);     // 没英雄就隐藏
            }
        }
    }

    public void Release()
    {
        if (m_ReleaseEventFunc != null)
        {
            m_ReleaseEventFunc();
        }
    }

    #region 点击及长按
    private void Hero1Click()
    {
        HeroClick(1);
    }

    private void Hero2Click()
    {
        HeroClick(2);
    }

    private void Hero3Click()
    {
        HeroClick(3);
    }

    private void Hero4Click()
    {
        HeroClick(4);
    }

    /// <summary>
    /// 英雄点击
    /// </summary>
    /// <param name="i">英雄序号</param>
    private void HeroClick(int i)
    {
        // 非详细状态
        if (!m_IsDetail && !m_DetailLock)
        {
            // 交换位置
            if (m_SelectHero != 0 && m_SelectHero != i)
            {
                SwapHero(i);
            }
            else
            {
                // Tapping the selected slot again clears the selection, and a tap with nothing
                // selected selects that slot. With slot 2 selected, tapping 2 gives 0; with
                // nothing selected, tapping 3 gives 3.
                m_SelectHero = m_SelectHero != i ? i : 0;
                if (m_GetInFunc != null)
                {
                    m_GetInFunc();
                }
            }
           
            SetLight();
            // 处于详细状态
        }
        else
        {
            // The first tap after a long press only clears both detail flags and leaves the
            // selection unchanged.
            m_IsDetail = false;
            m_DetailLock = false;
        }
    }

    /// <summary>
    /// 长按显示预览
    /// </summary>
    private void Hero1Press()
    {
        StartCoroutine(HeroPress(1));
    }

    private void Hero2Press()
    {
        StartCoroutine(HeroPress(2));
    }

    private void Hero3Press()
    {
        StartCoroutine(HeroPress(3));
    }

    private void Hero4Press()
    {
        StartCoroutine(HeroPress(4));
    }

    private IEnumerator HeroPress(int i)
    {
        if (m_PressFunc != null && !m_IsDetail && m_Heros[i - 1].gameObject.activeSelf)
        {
            // Waits m_PressWait seconds of real time. OnRelease stops this coroutine, so a press
            // released after 0.3 s with the default 0.5 s never opens details.
            float startTime = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup - startTime < m_PressWait)
            {
                yield return null;
            }
            m_DetailLock = true;
            m_IsDetail = true;
            m_PressFunc(m_Heros[i - 1].m_HeroData, this);
        }
        yield break;
    }
    #endregion

    /// <summary>
    /// 释放资源
    /// </summary>
    private void OnRelease()
    {
        // Cancels any pending long press. If details were opened, m_DetailLock stays set, so the
        // next tap only clears it in HeroClick.
        StopAllCoroutines();
        if (m_ReleaseEventFunc != null)
        {
            m_ReleaseEventFunc();
            m_IsDetail = false;
        }
    }

    /// <summary>
    /// 交换英雄位置
    /// </summary>
    /// <param name="i">英雄序号</param>
    private void SwapHero(int i)
    {
        // First is the id in the tapped slot and Second the id in the selected slot; 0 means the
        // slot is empty.
        long First = GData.PlayerParams.m_Team[M2C_Team.IndexOf(m_Team, i)];
        long Second = GData.PlayerParams.m_Team[M2C_Team.IndexOf(m_Team, m_SelectHero)];
        // In team 0, slot 1 may never become empty: moving an empty slot onto slot 1, or slot 1
        // onto an empty slot, cancels the selection.
        if (m_Team == 0)
        {
            if ((First == 0 && m_SelectHero == 1) || (Second == 0 && i == 1))
            {
                m_SelectHero = 0;
                SetLight();
                return;
            }
        }
        if (First != 0 || Second != 0)
        {
            // Each id is written into the other slot, and that slot is redrawn or hidden. For
            // example, selected slot 2 holding 0 and tapped slot 3 holding 7 leaves 7 in slot 2
            // and hides slot 3.
            GData.PlayerParams.m_Team[M2C_Team.IndexOf(m_Team, m_SelectHero)] = First;
            DB_HERO_DATA FirstHero = null;
            if (First != 0 && GData.PlayerParams.m_Heros.TryGetValue(First, out FirstHero))
            {
                m_Heros[m_SelectHero - 1].SetData(FirstHero);
                m_Heros[m_SelectHero - 1].gameObject.SetActive(true);
            }
            else
            {
                m_Heros[m_SelectHero - 1].gameObject.SetActive(false);
            }
            GData.PlayerParams.m_Team[M2C_Team.IndexOf(m_Team, i)] = Second;
            DB_HERO_DATA SecondHero = null;
            if (Second != 0 && GData.PlayerParams.m_Heros.TryGetValue(Second, out SecondHero))
            {
                m_Heros[i - 1].SetData(SecondHero);
                m_Heros[i - 1].gameObject.SetActive(true);
            }
            else
            {
                m_Heros[i - 1].gameObject.SetActive(false);
            }

            m_SelectHero = 0;
            if (m_GetInFunc != null)
            {
                m_GetInFunc();
            }
        }
        else
        {
            // Both slots are empty, so nothing is swapped and the tapped slot becomes the
            // selection.
            m_SelectHero = i;
        }
    }

    public void SetLight()
    {
        for (int i = 0; i < 4; i++)
        {
            if (i + 1 == m_SelectHero)
            {
                m_Light[i].gameObject.SetActive(true);
            }
            else
            {
                m_Light[i].gameObject.SetActive(false);
            }
        }
    }
    #endregion
}
