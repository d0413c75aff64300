/*
 * Scales another effect's particle system linearly from nParam[1..3]/100 to nParam[4..6]/100 over
 * nParam[0] milliseconds. All of this runs inside the OnStart coroutine, which updates once per
 * frame, snaps to the final scale and then removes itself.
 */
using UnityEngine;
using System.Collections;

public class EffectParticleScale : EffectBase
{
    public EffectBase m_CreateParticle;
    
    protected override IEnumerator OnStart()
    {
        ParticleSystem par = m_CreateParticle.GetParticleSystem();
        float time = Time.time;
        // The system is fetched only once. Example: nParam[1]=150 gives a start x-scale of 1.5,
        // and at 250 ms of a 500 ms duration the factor is 0.5.
        while (par != null && (Time.time - time) * 1000 < m_EffectData.nParam[0])
        {
            par.transform.localScale = Vector3.Lerp(
                new Vector3((float)m_EffectData.nParam[1] / 100.0f, (float)m_EffectData.nParam[2] / 100.0f, (float)m_EffectData.nParam[3] / 100.0f),
                new Vector3((float)m_EffectData.nParam[4] / 100.0f, (float)m_EffectData.nParam[5] / 100.0f, (float)m_EffectData.nParam[6] / 100.0f),
                (Time.time - time) * 1000 / m_EffectData.nParam[0]);
            yield return null;
        }

        if (par != null)
        {
            // The last frame's factor stays below 1, so the end scale is set exactly here.
            par.transform.localScale = new Vector3((float)m_EffectData.nParam[4] / 100.0f, (float)m_EffectData.nParam[5] / 100.0f, (float)m_EffectData.nParam[6] / 100.0f);
        }
        Destroy(this);
    }
}
