/*
 * Loads the mesh prefab numbered by the absolute value of nParam[0], instantiates it under the
 * battle main screen on the Map layer and positions it. The component then stays alive as long as
 * the instance exists, and GetModel exposes that instance to callers.
 */
using UnityEngine;
using System.Collections;

public class EffectWorldModel : EffectBase
{
    GameObject m_Model;

    public override GameObject GetModel()
    {
        return m_Model;
    }

    protected override IEnumerator OnStart()
    {
        // The sign is dropped. Example: nParam[0]=-12 loads "Data/mesh0012/mesh0012".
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
        // The offset nParam[1..3] is scaled per axis by ScaleBase, while nParam[4..6] is added
        // unscaled.
        m_Model.transform.localPosition = Vector3.Scale(m_Adventure.ScaleBase, new Vector3(m_EffectData.nParam[1], m_EffectData.nParam[2], m_EffectData.nParam[3])) + new Vector3(m_EffectData.nParam[4], m_EffectData.nParam[5], m_EffectData.nParam[6]);
        while (m_Model != null) yield return null;
        // Reached only after the instance has been destroyed elsewhere, since the loop above polls
        // it every frame.
        Destroy(this);
    }
}
