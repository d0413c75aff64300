/*
 * Loads the particle prefab numbered by |nParam[0]| and places it under the battle main screen, at
 * the actor plus a rotated offset nParam[1..3] and a world offset nParam[4..6]. A ParticleScaler
 * is added where a renderer is not in mesh mode. The effect removes itself once the system object
 * is gone. nParam[7] makes it need a matching buff unless the actor is hurt or dead.
 */
using UnityEngine;
using System.Collections;

public class EffectDefenderParticle : EffectBase
{
    private ParticleSystem m_Particle;

    public override ParticleSystem GetParticleSystem()
    {
        return m_Particle;
    }

    public override bool IsParticleMirror()
    {
        // The sign of the id is the mirror flag and the path uses its absolute value, so -5 loads
        // par0005 mirrored.
        return m_EffectData.nParam[0] < 0;
    }

    protected override IEnumerator OnStart()
    {
        if (m_EffectData.nParam[7] != 0 && GetComponent<EffectHurt>() == null && GetComponent<EffectDead>() == null)
        {
            EffectBuff buff = GetComponent<EffectBuff>();
            if (buff == null || !buff.m_AttackResults.Contains(m_Ar))
            {
                Destroy(this);
                yield break;
            }
        }
        GameObject go = GData.dataLoadManager.LoadObject(string.Format("Data/par{0:0000}/par{0:0000}", Mathf.Abs(m_EffectData.nParam[0])));
        if (go == null)
        {
            Destroy(this);
            yield break;
        }

        go = GameObject.Instantiate(go) as GameObject;
        // Only mirrored instances take the actor's base scale; all others keep unit scale.
        go.transform.localScale = IsParticleMirror() ? m_Adventure.ScaleBase : Vector3.one;
        // Copies the model's local rotation so the effect faces the same way as the actor.
        go.transform.localRotation = m_Adventure.m_Model.transform.localRotation;
        NGUITools.SetLayer(go, LayerMask.NameToLayer("Map"));
        // An object with no ParticleSystemRenderer, or one not in mesh mode, gets a scaler.
        if (!(go.renderer is ParticleSystemRenderer) || (go.renderer as ParticleSystemRenderer).renderMode != ParticleSystemRenderMode.Mesh)
            go.AddComponent<ParticleScaler>();
        go.SetActive(true);

        ParticleSystem[] particles = go.GetComponentsInChildren<ParticleSystem>();
        foreach (var par in particles)
            if (!(par.renderer is ParticleSystemRenderer) || (par.renderer as ParticleSystemRenderer).renderMode != ParticleSystemRenderMode.Mesh)
                par.gameObject.AddComponent<ParticleScaler>();

        m_Particle = go.GetComponent<ParticleSystem>();
        // Without a system on the root, the instance is discarded and the effect ends.
        if (m_Particle == null)
        {
            Destroy(go);
            Destroy(this);
            yield break;
        }
        m_Particle.transform.parent = m_BattleWnd.m_BattleMainScreen;
        m_Particle.transform.position = m_Adventure.transform.position + m_Adventure.transform.rotation * new Vector3(m_EffectData.nParam[1], m_EffectData.nParam[2], m_EffectData.nParam[3]) + new Vector3(m_EffectData.nParam[4], m_EffectData.nParam[5], m_EffectData.nParam[6]);
    }

    protected override void OnUpdate(float time)
    {
        // Ends the effect once the particle object has been destroyed elsewhere.
        if (m_Particle == null)
            Destroy(this);
    }
};
