/*
 * Spawns particle prefab |nParam[0]| at the attacker, offset by nParam[1..3] turned by the
 * attacker's rotation plus a world offset nParam[4..6], under the same nParam[7] hit check as the
 * model effect. A negative id marks the effect as mirrored, which scales the prefab by the
 * attacker's ScaleBase instead of one. Particle systems not drawn as meshes get a ParticleScaler.
 * The effect lasts until the particle object is destroyed elsewhere, which OnUpdate checks each
 * frame.
 */
using System.Collections;
using UnityEngine;

//攻击者粒子
public class EffectAttackerParticle : EffectBase
{
    ParticleSystem m_Particle;

    public override ParticleSystem GetParticleSystem()
    {
        return m_Particle;
    }

    public override bool IsParticleMirror()
    {
        // The sign only flags mirroring; the asset path uses the absolute value.
        return m_EffectData.nParam[0] < 0;
    }

    /// <summary>
    /// 粒子id x偏移 y偏移 z偏移 跟随误差x 误差y 误差z 绑定buffer
    /// </summary>
    protected override IEnumerator OnStart()
    {
        if (m_EffectData.nParam[7] != 0)
        {
            bool hit = false;
            foreach (int nDefender in (m_Ar as BattleAI.AttackResult).defenders)
            {
                AdventurerControll defender = m_BattleWnd.GetControllByIndex(nDefender);
                if (defender == null)
                {
                    continue;
                }
                EffectBuff effectbuff = defender.GetComponent<EffectBuff>();
                if (effectbuff != null && effectbuff.m_AttackResults.Contains(m_Ar))
                {
                    hit = true;
                    break;
                }

                EffectHurt effecthurt = defender.GetComponent<EffectHurt>();
                if (effecthurt == null)
                {
                    EffectDead effectdead = defender.GetComponent<EffectDead>();
                    if (effectdead == null)
                    {
                        continue;
                    }
                }
                hit = true;
                break;
            }
            if (!hit)
            {
                Destroy(this);
                yield break;
            }
        }

        // Id 7 and id -7 both load "Data/par0007/par0007".
        GameObject go = GData.dataLoadManager.LoadObject(string.Format("Data/par{0:0000}/par{0:0000}", Mathf.Abs(m_EffectData.nParam[0])));
        if (go == null)
        {
            Destroy(this);
            yield break;
        }
        go = Instantiate(go) as GameObject;
        go.transform.localScale = IsParticleMirror() ? m_Adventure.ScaleBase : Vector3.one;
        // Takes the model's local rotation so the effect faces the same way as the attacker's
        // model.
        go.transform.localRotation = m_Adventure.m_Model.transform.localRotation;
        NGUITools.SetLayer(go, LayerMask.NameToLayer("Map"));

        // Systems drawn as meshes get no ParticleScaler; anything else, including a root without a
        // particle renderer, gets one.
        if (!(go.renderer is ParticleSystemRenderer) || (go.renderer as ParticleSystemRenderer).renderMode != ParticleSystemRenderMode.Mesh)
        {
            go.AddComponent<ParticleScaler>();
        }

        go.SetActive(true);

        foreach (ParticleSystem par in go.GetComponentsInChildren<ParticleSystem>())
        {
            if (!(par.renderer is ParticleSystemRenderer) || (par.renderer as ParticleSystemRenderer).renderMode != ParticleSystemRenderMode.Mesh)
            {
                par.gameObject.AddComponent<ParticleScaler>();
            }
        }

        m_Particle = go.GetComponent<ParticleSystem>();
        // A prefab with no ParticleSystem on its root is discarded together with the effect, since
        // GetParticleSystem would have nothing to return.
        if (m_Particle == null)
        {
            Destroy(go);
            Destroy(this);
            yield break;
        }

        m_Particle.transform.parent = m_BattleWnd.m_BattleMainScreen;
        m_Particle.transform.position = m_Adventure.transform.position + m_Adventure.transform.rotation * new Vector3(m_EffectData.nParam[1], m_EffectData.nParam[2], m_EffectData.nParam[3]) + new Vector3(m_EffectData.nParam[4], m_EffectData.nParam[5], m_EffectData.nParam[6]);
        yield break;
    }

    protected override void OnUpdate(float time)
    {
        if (m_Particle == null)
        {
            Destroy(this);
        }
    }
}
