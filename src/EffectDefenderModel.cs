/*
 * Loads the mesh prefab numbered by |nParam[0]| and instantiates it on the Map layer under the
 * battle main screen. It is placed at the actor plus an offset nParam[1..3] rotated by the actor,
 * plus a world offset nParam[4..6]. The effect lives until that instance is destroyed elsewhere.
 * When nParam[7] is set and the actor is neither hurt nor dead, it runs only if a buff lists this
 * attack result.
 */
using UnityEngine;
using System.Collections;

public class EffectDefenderModel : EffectBase
{
    private GameObject m_Model;

    public override GameObject GetModel()
    {
        return m_Model;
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
        // The format pads to four digits, so 12 gives "Data/mesh0012/mesh0012".
        m_Model = GData.dataLoadManager.LoadObject(string.Format("Data/mesh{0:0000}/mesh{0:0000}", Mathf.Abs(m_EffectData.nParam[0])));
        if (m_Model == null)
        {
            Destroy(this);
            yield break;
        }

        // m_Model first holds the loaded asset, then the instance that GetModel returns.
        m_Model = GameObject.Instantiate(m_Model) as GameObject;
        m_Model.transform.localScale = m_Adventure.ScaleBase;
        NGUITools.SetLayer(m_Model, LayerMask.NameToLayer("Map"));
        m_Model.SetActive(true);
        m_Model.transform.parent = m_BattleWnd.m_BattleMainScreen;
        m_Model.transform.position = m_Adventure.transform.position + m_Adventure.transform.rotation * new Vector3(m_EffectData.nParam[1], m_EffectData.nParam[2], m_EffectData.nParam[3]) + new Vector3(m_EffectData.nParam[4], m_EffectData.nParam[5], m_EffectData.nParam[6]);

        // Unity's null check turns true once the instance has been destroyed.
        while (m_Model != null)
            yield return null;
        
        Destroy(this);
    }
}
