/*
 * Animates the boost gauge from its current fill to the value in a BoostResult.
 */
using UnityEngine;
using System.Collections;

public class EffectBoost : EffectBase
{
    float m_HPStart;
    float m_HPEnd;

    protected override IEnumerator OnStart()
    {
        BattleAI.BoostResult u=m_Ar as BattleAI.BoostResult;
        if(u==null)
        {
            Destroy(this);
            yield break;
        }

        m_HPStart = m_BattleWnd.m_Boost.fillAmount * 100;
        m_HPEnd=u.boost;

        yield break;
    }

    protected override void OnUpdate (float time)
    {
        // The rate is 0.8 of the full gauge per second: going from 20 to 100 takes 80/100/0.8 = 1
        // s, and equal values finish on the first update.
        float fAnimationLength = Mathf.Abs(m_HPEnd - m_HPStart) / 100 / 0.8f;
        if(time >= fAnimationLength)
        {
            m_BattleWnd.SetBoost((int)m_HPEnd);
            Destroy(this);
        }
        else 
        {
            // Square-root easing moves fast early and slows near the end.
            m_BattleWnd.SetBoost((int)Mathf.Lerp(m_HPStart, m_HPEnd, Mathf.Pow(time / fAnimationLength, 0.5f)));
        }
    }
}
