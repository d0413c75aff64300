/*
 * Lifts the attacker's model through one arc over nParam[0] ms. The height is sin(pi * t / T)
 * raised to nParam[4] percent, times nParam[2]; with T 1000, height 50 and power 1, at 250 ms that
 * gives about 35. OnDestroy returns the model to zero local offset.
 */
using System.Collections;
using UnityEngine;

//攻击者抛物线移动
public class EffectAttackerParabolaMove : EffectBase
{

    /// <summary>
    /// 时间 y偏移 加速度系数
    /// 上下移动,只用±y
    /// </summary>
    protected override IEnumerator OnStart()
    {
        float power = m_EffectData.nParam[4] / 100.0f;
        if (power <= 0.0f)
        {
            power = 1.0f;
        }
        float time = Time.time;
        while (Time.time - time < m_EffectData.nParam[0] / 1000.0f)
        {
            m_Adventure.m_Model.transform.localPosition = Vector3.up * Mathf.Pow(Mathf.Sin((Time.time - time) * 1000.0f / m_EffectData.nParam[0] * Mathf.PI), power) * m_EffectData.nParam[2];
            yield return null;
        }
        Destroy(this);
        yield break;
    }

    protected void OnDestroy()
    {
        m_Adventure.m_Model.transform.localPosition = Vector3.zero;
    }
}
