/*
 * Moves the model's scale in a straight line from its current value to the Awake scale times
 * nParam[1..3]/100 over nParam[0] ms, then keeps that size. It destroys other scale and ScaleEx
 * effects that have already started. nParam[4] makes it need a matching buff unless the actor is
 * hurt or dead. Its destroy handler decides between restoring the origin and keeping the target.
 */
using UnityEngine;
using System.Collections;

public class EffectDefenderScaleEx : EffectBase
{
    private Vector3 m_Origin;
    private Vector3 m_From;
    private Vector3 m_To;
    /// <summary>
    /// Set only when the timer runs out here; being destroyed by a newer scale effect or by the
    /// death effect leaves it false.
    /// </summary>
    private bool m_bHold;

    protected void Awake()
    {
        m_Adventure = GetComponent<AdventurerControll>();
        // Read at Awake; it is the base for the target and the value restored when the hold is not
        // reached.
        m_Origin = m_Adventure.m_Model.transform.localScale;
    }

    protected override IEnumerator OnStart()
    {
        if (m_EffectData.nParam[4] != 0 && GetComponent<EffectHurt>() == null && GetComponent<EffectDead>() == null)
        {
            EffectBuff buff = GetComponent<EffectBuff>();
            if (buff == null || !buff.m_AttackResults.Contains(m_Ar))
            {
                Destroy(this);
                yield break;
            }
        }
        EffectDefenderScale[] baseList = GetComponents<EffectDefenderScale>();
        foreach (var effect in baseList)
            if (effect != this && effect.m_bStarted)
                Destroy(effect);
        EffectDefenderScaleEx[] exList = GetComponents<EffectDefenderScaleEx>();
        foreach (var effect in exList)
            if (effect != this && effect.m_bStarted)
                Destroy(effect);
        m_From = m_Adventure.m_Model.transform.localScale;
        m_To = Vector3.Scale(m_Origin, new Vector3(m_EffectData.nParam[1], m_EffectData.nParam[2], m_EffectData.nParam[3]) / 100.0f);
    }

    protected override void OnUpdate(float time)
    {
        // Passing the time writes the exact target, so a late frame cannot stop short of it.
        if (time * 1000.0f > m_EffectData.nParam[0])
        {
            m_Adventure.m_Model.transform.localScale = m_To;
            m_bHold = true;
            Destroy(this);
        }
        else
        {
            // With nParam[0]=500, at 0.25 s the scale is halfway between m_From and m_To.
            m_Adventure.m_Model.transform.localScale = Vector3.Lerp(m_From, m_To, time * 1000.0f / m_EffectData.nParam[0]);
        }
    }

    protected void OnDestroy()
    {
        System.Collections.Generic.List<EffectBase> effectList = new System.Collections.Generic.List<EffectBase>();
        effectList.AddRange(m_Adventure.GetComponents<EffectDefenderScale>());
        effectList.AddRange(m_Adventure.GetComponents<EffectDefenderScaleEx>());
        // The first listed component returns the origin scale unless it has reached its hold; any
        // other leaves its target as the base for the next.
        if (!m_bHold && (effectList.Count <= 0 || effectList[0] == this))
            m_Adventure.m_Model.transform.localScale = m_Origin;
        else
            m_Adventure.m_Model.transform.localScale = m_To;
    }
}
