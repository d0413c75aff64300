/*
 * Pulses the model's scale from its current value toward the Awake scale times nParam[1..3]/100
 * and back, over nParam[0] ms, then resets to the start scale. It destroys other scale and ScaleEx
 * effects that have already started. nParam[4] makes it need a matching buff unless the actor is
 * hurt or dead. On destroy, the first listed scale effect restores the Awake scale and any other
 * restores its own start scale.
 */
using UnityEngine;
using System.Collections;

public class EffectDefenderScale : EffectBase
{
    private Vector3 m_Origin;
    private Vector3 m_From;
    private Vector3 m_To;

    protected void Awake()
    {
        m_Adventure = GetComponent<AdventurerControll>();
        // Read at Awake, before this effect changes anything; it is the base for the target and
        // for the restore.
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
        // An origin of (1,1,1) with params 150,150,100 gives (1.5,1.5,1).
        m_To = Vector3.Scale(m_Origin, new Vector3(m_EffectData.nParam[1], m_EffectData.nParam[2], m_EffectData.nParam[3]) / 100.0f);
    }

    protected override void OnUpdate(float time)
    {
        if (time * 1000.0f > m_EffectData.nParam[0])
        {
            m_Adventure.m_Model.transform.localScale = m_From;
            Destroy(this);
        }
        else
        {
            // Sine peaks halfway through the time, so with nParam[0]=400 the scale is m_To at 0.2
            // s and back at m_From by 0.4 s.
            m_Adventure.m_Model.transform.localScale = Vector3.Lerp(m_From, m_To, Mathf.Sin(time * 1000.0f / m_EffectData.nParam[0] * Mathf.PI));
        }
    }

    protected void OnDestroy()
    {
        System.Collections.Generic.List<EffectBase> effectList = new System.Collections.Generic.List<EffectBase>();
        effectList.AddRange(m_Adventure.GetComponents<EffectDefenderScale>());
        effectList.AddRange(m_Adventure.GetComponents<EffectDefenderScaleEx>());
        // The list holds scale effects before ScaleEx ones; the first entry, or an empty list,
        // means restore the Awake scale.
        if (effectList.Count <= 0 || effectList[0] == this)
            m_Adventure.m_Model.transform.localScale = m_Origin;
        else
            m_Adventure.m_Model.transform.localScale = m_From;
    }
}
