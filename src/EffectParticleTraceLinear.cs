/*
 * Moves another effect's particle system in a straight line from its starting position to the
 * average of offset points around each defender in the attack result. The move takes nParam[0]
 * milliseconds, with easing exponent nParam[4]/100. OnStart computes both end points. OnUpdate
 * interpolates each frame and removes the component once the duration is reached.
 */
using UnityEngine;
using System.Collections;

public class EffectParticleTraceLinear : EffectBase
{
    public EffectBase m_CreateParticle;
    Vector3 m_Pos = Vector3.zero;
    Vector3 m_Target = Vector3.zero;
    public int m_Index;
    
    protected override IEnumerator OnStart()
    {
        ParticleSystem particle = m_CreateParticle.GetParticleSystem();
        if (particle != null)
        {
            m_Pos = particle.transform.position;
        }

        // With no defenders there is no target, so the effect removes itself before any movement.
        BattleAI.AttackResult ar = m_Ar as BattleAI.AttackResult;
        if (ar.defenders.Count <= 0)
        {
            Destroy(this);
            yield break;
        }

        if (ar.defenders.Count <= 0)
        {
            Destroy(this);
            yield break;
        }
        
        m_Target = Vector3.zero;
        for (int i = 0; i < ar.defenders.Count; i++)
        {
            AdventurerControll defender = m_BattleWnd.GetControllByIndex(ar.defenders[i]);
            if (defender != null)
            {
                // Each point is the defender's position plus the offset nParam[1..3], scaled per
                // axis by this adventurer's ScaleBase and turned by the defender's rotation, so
                // the offset follows the defender's facing.
                m_Target += defender.transform.position + defender.transform.rotation * Vector3.Scale(m_Adventure.ScaleBase, new Vector3(m_EffectData.nParam[1], m_EffectData.nParam[2], m_EffectData.nParam[3]));
            }
        }
        // The sum is divided by the whole defender count, including indices with no control.
        // Example: two defenders at x=0 and x=10 with zero offset give a target x of 5.
        m_Target /= (float)ar.defenders.Count;
        
        yield break;
    }
    
    protected override void OnUpdate(float time)
    {
        // Same easing as the rotate effect: zero or negative becomes linear, and 200 squares the
        // progress.
        float Acce = m_EffectData.nParam[4] / 100.0f;
        if (Acce <= 0) Acce = 1.0f;

        ParticleSystem particle = m_CreateParticle.GetParticleSystem();
        if (particle != null)
        {
            if (time * 1000 < m_EffectData.nParam[0])
                particle.transform.position = Vector3.Lerp(m_Pos, m_Target, Mathf.Pow(time * 1000 / m_EffectData.nParam[0], Acce));
            else particle.transform.position = m_Target;
        }

        if (time * 1000 >= m_EffectData.nParam[0]) Destroy(this);
    }
}
