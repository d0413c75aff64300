/*
 * Moves the attacker over nParam[0] ms along an eased curve to a fixed world point, after
 * destroying every other started move effect on the object. The point is (nParam[1], nParam[2],
 * nParam[3]) with x and z negated for an enemy attacker so both sides mirror, plus an unmirrored
 * (nParam[5], 0, nParam[6]). OnDestroy leaves the object on the target.
 */
using System.Collections;
using UnityEngine;

//攻击者世界坐标移动
public class EffectAttackerWorldCoordMove : EffectBase
{

    Vector3 m_Pos = Vector3.zero;
    Vector3 m_Target = Vector3.zero;
    protected override IEnumerator OnStart()
    {
        EffectAttackerAtkCoordMove[] components = GetComponents<EffectAttackerAtkCoordMove>();
        foreach (EffectAttackerAtkCoordMove effect in components)
        {
            if (effect != this && effect.m_bStarted)
            {
                effect.StopAllCoroutines();
                Destroy(effect);
            }
        }
        EffectAttackerDefCoordMove[] components2 = GetComponents<EffectAttackerDefCoordMove>();
        foreach (EffectAttackerDefCoordMove effect in components2)
        {
            if (effect != this && effect.m_bStarted)
            {
                effect.StopAllCoroutines();
                Destroy(effect);
            }
        }
        EffectAttackerWorldCoordMove[] components3 = GetComponents<EffectAttackerWorldCoordMove>();
        foreach (EffectAttackerWorldCoordMove effect in components3)
        {
            if (effect != this && effect.m_bStarted)
            {
                effect.StopAllCoroutines();
                Destroy(effect);
            }
        }

        m_Pos = transform.position;

        // Expects m_Ar to be an AttackResult; owners below the hero count are heroes. Example:
        // nParam 10, 0, 5 gives (10,0,5) for a hero and (-10,0,-5) for an enemy.
        if ((m_Ar as BattleAI.AttackResult).owner < m_BattleWnd.m_CreateBattle.heros.Length)//attacker is hero
        {
            m_Target = new Vector3(m_EffectData.nParam[1], m_EffectData.nParam[2], m_EffectData.nParam[3]) + new Vector3(m_EffectData.nParam[5], 0, m_EffectData.nParam[6]);
        }
        else//attacker is enemy
        {
            m_Target = new Vector3(-m_EffectData.nParam[1], m_EffectData.nParam[2], -m_EffectData.nParam[3]) + new Vector3(m_EffectData.nParam[5], 0, m_EffectData.nParam[6]);
        }
        yield break;
    }

    protected override void OnUpdate(float time)
    {
        // Exponent in percent: 50 gives square-root progress, so the move starts fast; zero or
        // less means linear.
        float fPower = m_EffectData.nParam[4] / 100.0f;
        if (fPower <= 0.0f)
        {
            fPower = 1.0f;
        }
        if (time < m_EffectData.nParam[0] / 1000.0f)
        {
            transform.position = Vector3.Lerp(m_Pos, m_Target, Mathf.Pow(time * 1000.0f / m_EffectData.nParam[0], fPower));
        }
        else
        {
            Destroy(this);
        }
    }

    protected void OnDestroy()
    {
        transform.position = m_Target;
    }
}
