/*
 * Moves the attacker over nParam[0] milliseconds along an eased curve to a point around its
 * defender. The point is the defender's position plus nParam[1..3] turned by the defender model's
 * rotation, plus nParam[5] sideways and nParam[6] along the line from attacker to defender. Like
 * the other move effects, it first destroys every other started move effect on the object, and
 * OnDestroy sets the position to the target.
 */
using System.Collections;
using UnityEngine;

//攻击者被攻击者坐标移动
public class EffectAttackerDefCoordMove : EffectBase
{

    Vector3 m_Pos = Vector3.zero;
    Vector3 m_Target = Vector3.zero;

    protected override IEnumerator OnStart()
    {
        BattleAI.AttackResult ar = m_Ar as BattleAI.AttackResult;
        // Same defender choice as the attack-coordinate move: the single defender, or slot 1 of
        // the opposing side when there are several.
        AdventurerControll defender = ar != null && ar.defenders.Count > 0 ? (ar.defenders.Count == 1 ? m_BattleWnd.GetControllByIndex(ar.defenders[0]) : (ar.owner < m_BattleWnd.m_CreateBattle.heros.Length ? m_BattleWnd.m_Enemys[1] : m_BattleWnd.m_Adventurers[1])) : null;

        if (ar == null || defender == null)
        {
            // Set before Destroy because OnDestroy writes m_Target to the position; left at zero,
            // it would send the attacker to the origin.
            m_Target = transform.position;
            Destroy(this);
            yield break;
        }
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

        // If attacker and defender share x and z, normalizing the zero vector gives zero and the
        // horizontal offsets vanish.
        Vector3 dirz = new Vector3(defender.transform.position.x - m_Pos.x, 0, defender.transform.position.z - m_Pos.z).normalized;
        Vector3 dirx = new Vector3(dirz.z, 0, -dirz.x);
        m_Target = defender.transform.position + defender.m_Model.transform.rotation * new Vector3(m_EffectData.nParam[1], m_EffectData.nParam[2], m_EffectData.nParam[3]) + dirx * m_EffectData.nParam[5] + dirz * m_EffectData.nParam[6];
        yield break;
    }

    protected override void OnUpdate(float time)
    {
        // Exponent in percent; zero or less falls back to linear.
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
