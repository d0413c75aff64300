/*
 * Spawns model asset |nParam[0]| near the attacker, at its position plus nParam[1..3] turned by
 * its rotation plus a world offset nParam[4..6]. The model is placed once and not parented to the
 * attacker. When nParam[7] is nonzero, the model appears only if some defender shows that this
 * result landed. The coroutine then waits until the model is destroyed elsewhere before removing
 * the effect, and GetModel exposes the model meanwhile.
 */
using System.Collections;
using UnityEngine;

//攻击者挂载模型
public class EffectAttackerModel : EffectBase
{

    GameObject m_Model;

    public override GameObject GetModel()
    {
        return m_Model;
    }

    /// <summary>
    /// 模型id x偏移 y偏移 z偏移 跟随误差x 误差y 误差z 绑定buffer
    /// </summary>
    protected override IEnumerator OnStart()
    {
        if (m_EffectData.nParam[7] != 0)
        {
            bool hit = false;
            // Expects m_Ar to be an AttackResult here.
            foreach (int nDefender in (m_Ar as BattleAI.AttackResult).defenders)
            {
                AdventurerControll defender = m_BattleWnd.GetControllByIndex(nDefender);
                if (defender == null)
                {
                    continue;
                }
                EffectBuff effectbuff = defender.GetComponent<EffectBuff>();
                // A defender counts as hit when its EffectBuff lists this result, or when it
                // carries EffectHurt or EffectDead.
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
        // Id 12 and id -12 both load "Data/mesh0012/mesh0012".
        m_Model = GData.dataLoadManager.LoadObject(string.Format("Data/mesh{0:0000}/mesh{0:0000}", Mathf.Abs(m_EffectData.nParam[0])));
        if (m_Model == null)
        {
            Destroy(this);
            yield break;
        }

        m_Model = Instantiate(m_Model) as GameObject;
        m_Model.transform.localScale = m_Adventure.ScaleBase;
        NGUITools.SetLayer(m_Model, LayerMask.NameToLayer("Map"));
        m_Model.SetActive(true);

        m_Model.transform.parent = m_BattleWnd.m_BattleMainScreen;
        m_Model.transform.position = m_Adventure.transform.position + m_Adventure.transform.rotation * new Vector3(m_EffectData.nParam[1], m_EffectData.nParam[2], m_EffectData.nParam[3]) + new Vector3(m_EffectData.nParam[4], m_EffectData.nParam[5], m_EffectData.nParam[6]);
        // Unity's null test becomes true once the clone is destroyed.
        while (m_Model != null)
        {
            yield return null;
        }
        Destroy(this);
        yield break;
    }
}
