/*
 * Plays the "mu" clip at nParam[1]/100 speed and waits at least nParam[0] ms and until the clip
 * ends; without that clip it only waits the time. It then removes itself, and on removal
 * cross-fades to "fp" if that clip exists.
 */
using UnityEngine;
using System.Collections;

public class EffectCast : EffectBase
{
    protected override IEnumerator OnStart()
    {
        if (m_Adventure.m_Model["mu"] != null)
        {
            m_Adventure.m_Model["mu"].normalizedSpeed = m_EffectData.nParam[1] / 100.0f;
            m_Adventure.m_Model.CrossFade("mu", 0.1f);
            float dis = Time.time;
            // The loop continues while either time is left or normalizedTime is below 1, so both
            // must be done.
            while (Time.time - dis < m_EffectData.nParam[0] / 1000.0f || m_Adventure.m_Model["mu"].normalizedTime < 1.0f)
                yield return null;
        }
        else
        {
            float dis = Time.time;
            while (Time.time - dis < m_EffectData.nParam[0] / 1000.0f)
                yield return null;
        }
        Destroy(this);
    }

    private void OnDestroy()
    {
        if (m_Adventure.m_Model["fp"] != null)
            m_Adventure.m_Model.CrossFade("fp", 0.1f);
    }
}
