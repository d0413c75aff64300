/*
 * Rotates the particle system of another effect (m_CreateParticle) from the rotation it has at
 * start to the Euler angles nParam[1..3] over nParam[0] milliseconds. OnStart captures both end
 * rotations once. OnUpdate receives the elapsed seconds, sets the rotation each frame with eased
 * progress, and removes this component when the duration is reached.
 */
using UnityEngine;
using System.Collections;

public class EffectParticleRotate : EffectBase
{
    public EffectBase m_CreateParticle;
    Vector3 m_From = Vector3.zero;
    Vector3 m_To = Vector3.zero;
    
    protected override IEnumerator OnStart()
    {
        ParticleSystem particle = m_CreateParticle.GetParticleSystem();
        if (particle != null)
        {
            // If no particle system exists yet, the start angles stay at zero.
            m_From = particle.transform.rotation.eulerAngles;
        }
        
        m_To = new Vector3(m_EffectData.nParam[1], m_EffectData.nParam[2], m_EffectData.nParam[3]);

        yield break;
    }
    
    protected override void OnUpdate(float time)
    {
        // Easing exponent. Zero or negative falls back to 1, which is linear. Example:
        // nParam[4]=200 gives 2, so halfway through the duration the lerp factor is 0.5² = 0.25.
        float Acce = m_EffectData.nParam[4] / 100.0f;
        if (Acce <= 0) Acce = 1.0f;

        ParticleSystem particle = m_CreateParticle.GetParticleSystem();
        if (particle != null)
        {
            if (time * 1000 < m_EffectData.nParam[0])
                particle.transform.rotation = Quaternion.Euler(Vector3.Lerp(m_From, m_To, Mathf.Pow(time * 1000 / m_EffectData.nParam[0], Acce)));
            else 
                particle.transform.rotation = Quaternion.Euler(m_To);
        }

        // This test is outside the null check, so the component ends on time even when the
        // particle system is gone.
        if (time * 1000 >= m_EffectData.nParam[0]) Destroy(this);
    }
}
