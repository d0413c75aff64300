/*
 * Turns the battle map by -120° about Y over 0.4 s. Meanwhile each adventurer model swings 60° out
 * and back, cross-fading to the "fj" clip at the start and "fp" at the end. OnStart records the
 * start and target rotations in m_Rot and m_Rots. OnDestroy, reached when the coroutine destroys
 * the component, snaps the map to its target and returns the models to their start rotations.
 */
using UnityEngine;
using System.Collections;

public class EffectRound : EffectBase
{
    /// <summary>
    /// Final map rotation. OnStart uses it as the slerp target, and OnDestroy applies it again.
    /// </summary>
    Quaternion m_Rot = Quaternion.identity;
    /// <summary>
    /// Start rotation per adventurer, indexed like m_Adventurers.
    /// </summary>
    Quaternion[] m_Rots = new Quaternion[0];

    protected override IEnumerator OnStart()
    {
        Quaternion Rot1 = m_BattleWnd.m_Map.transform.rotation;
        m_Rot = m_BattleWnd.m_Map.transform.rotation * Quaternion.Euler(0.0f, -120.0f, 0.0f);

        m_Rots = new Quaternion[m_BattleWnd.m_Adventurers.Length];
        Quaternion[] Rots1 = new Quaternion[m_BattleWnd.m_Adventurers.Length];
        for (int i = 0; i < m_BattleWnd.m_Adventurers.Length; i++)
        {
            // Adventurers without a model are skipped here and in both later loops, so their slots
            // are never read.
            if (m_BattleWnd.m_Adventurers[i].m_Model == null) continue;
            if (m_BattleWnd.m_Adventurers[i].gameObject.activeInHierarchy && m_BattleWnd.m_Adventurers[i].m_Model["fj"] != null)
            {
                m_BattleWnd.m_Adventurers[i].m_Model.CrossFade("fj", 0.1f);
            }

            m_Rots[i] = m_BattleWnd.m_Adventurers[i].m_Model.transform.rotation;
            // The peak swing is 60° about the model's own Y axis, because the quaternion is
            // multiplied on the right.
            Rots1[i] = m_Rots[i] * Quaternion.Euler(0.0f, 60.0f, 0.0f);
        }

        float time = Time.time;
        while (Time.time - time < 0.4f)
        {
            m_BattleWnd.m_Map.transform.rotation = Quaternion.Slerp(Rot1, m_Rot, (Time.time - time) / 0.4f);
            for (int i = 0; i < m_BattleWnd.m_Adventurers.Length; i++)
            {
                if (m_BattleWnd.m_Adventurers[i].m_Model != null)
                {
                    // sin(π·t/0.4) rises from 0 to 1 at 0.2 s and falls back to 0, so each model
                    // swings out and returns. The 0.2 power flattens the curve near the peak.
                    // Example: at t=0.04 s, sin(0.1π)=0.309, and 0.309^0.2 ≈ 0.79.
                    m_BattleWnd.m_Adventurers[i].m_Model.transform.rotation = Quaternion.Slerp(m_Rots[i], Rots1[i], Mathf.Pow(Mathf.Sin((Time.time - time) / 0.4f * Mathf.PI), 0.2f));
                }
            }
            yield return null;
        }

        Destroy(this);
    }

    protected void OnDestroy()
    {
        // The loop's last fraction stays below 1, so the map is snapped to the exact target here.
        m_BattleWnd.m_Map.transform.rotation = m_Rot;
        for (int i = 0; i < m_BattleWnd.m_Adventurers.Length; i++)
        {
            if (m_BattleWnd.m_Adventurers[i].m_Model == null) continue;
            if (m_BattleWnd.m_Adventurers[i].gameObject.activeInHierarchy && m_BattleWnd.m_Adventurers[i].m_Model["fp"] != null)
            {
                m_BattleWnd.m_Adventurers[i].m_Model.CrossFade("fp", 0.1f);
            }

            // Models end at their start rotation rather than at the peak.
            m_BattleWnd.m_Adventurers[i].m_Model.transform.rotation = m_Rots[i];
        }
    }
}
