/*
 * Loads the particle prefab numbered by the absolute value of nParam[0] and instantiates it on the
 * Map layer under the battle main screen. It adds ParticleScaler to each non-mesh particle
 * renderer and places the instance with the same formula as the world model effect.
 * GetParticleSystem hands the root system to effects that hold this one as m_CreateParticle.
 * OnUpdate ends the component once that system is gone.
 */
using UnityEngine;
using System.Collections;

public class EffectWorldParticle : EffectBase
{
    ParticleSystem m_Particle;

    public override ParticleSystem GetParticleSystem()
    {
        return m_Particle;
    }

    public override bool IsParticleMirror()
    {
        // A negative prefab number only selects mirroring, because loading uses the absolute
        // value.
        return m_EffectData.nParam[0] < 0;
    }

    protected override IEnumerator OnStart()
    {
        GameObject go = GData.dataLoadManager.LoadObject(string.Format("Data/par{0:0000}/par{0:0000}", Mathf.Abs(m_EffectData.nParam[0])));
        if (go == null)
        {
            Destroy(this);
            yield break;
        }

        go = Instantiate(go) as GameObject;
        // Mirrored instances take the adventurer's ScaleBase, and others take unit scale. Rotation
        // copies the adventurer model's local rotation.
        go.transform.localScale = IsParticleMirror() ? m_Adventure.ScaleBase : Vector3.one;
        go.transform.localRotation = m_Adventure.m_Model.transform.localRotation;
        NGUITools.SetLayer(go, LayerMask.NameToLayer("Map"));
        // A ParticleScaler is added unless the renderer is a ParticleSystemRenderer in Mesh mode.
        // Objects with no such renderer also get one.
        if (!(go.renderer is ParticleSystemRenderer) || (go.renderer as ParticleSystemRenderer).renderMode != ParticleSystemRenderMode.Mesh)
        {
            go.AddComponent<ParticleScaler>();
        }
        go.SetActive(true);

        // Child systems get the same test, so each non-mesh particle renderer in the hierarchy
        // gets a ParticleScaler.
        ParticleSystem[] pss = go.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem par in pss)
        {
            if (!(par.renderer is ParticleSystemRenderer) || (par.renderer as ParticleSystemRenderer).renderMode != ParticleSystemRenderMode.Mesh)
            {
                par.gameObject.AddComponent<ParticleScaler>();
            }
        }

        m_Particle = go.GetComponent<ParticleSystem>();
        // Without a ParticleSystem on the root, both the instance and this component are
        // discarded.
        if (m_Particle == null)
        {
            Destroy(go);
            Destroy(this);
            yield break;
        }
        m_Particle.transform.parent = m_BattleWnd.m_BattleMainScreen;
        // Same placement as the world model: ScaleBase times nParam[1..3], plus nParam[4..6].
        m_Particle.transform.localPosition = Vector3.Scale(m_Adventure.ScaleBase, new Vector3(m_EffectData.nParam[1], m_EffectData.nParam[2], m_EffectData.nParam[3])) + new Vector3(m_EffectData.nParam[4], m_EffectData.nParam[5], m_EffectData.nParam[6]);
    }

    protected override void OnUpdate(float time)
    {
        // The root system being destroyed elsewhere ends this effect.
        if (m_Particle == null) Destroy(this);
    }
}
