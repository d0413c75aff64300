/*
 * Points the map camera at an offset from this adventurer, rotated with its model so the offset
 * follows its facing, and blends in from the previous look-at point over nParam[0] milliseconds.
 */
using UnityEngine;
using System.Collections;

public class EffectCameraLookAtAttacker : EffectBase
{
    private CameraControll m_Cam;

    Vector3 m_LookAt;

    protected override IEnumerator OnStart()
    {
        for(int i=0; i<m_BattleWnd.m_Effects.Count; ++i)
        {
            if(m_BattleWnd.m_Effects[i] != null && m_BattleWnd.m_Effects[i] != this &&                m_BattleWnd.m_Effects[i] is EffectCameraLookAtAttacker && 
               m_BattleWnd.m_Effects[i].m_bStarted)
                Destroy(m_BattleWnd.m_Effects[i]);
        }
        m_Cam = GData.m_CameraMap.GetComponent<CameraControll>();
        m_LookAt = m_Cam.m_LookAt;

        yield break;
    }
    
    protected override void OnUpdate(float time)
    {
        // The target point is written first because the blend below reads it back from
        // m_Cam.m_LookAt.
        m_Cam.m_LookAt = transform.position + m_Adventure.m_Model.transform.rotation * new Vector3(m_EffectData.nParam[1], m_EffectData.nParam[2], m_EffectData.nParam[3]);

        float fPower = m_EffectData.nParam[4]/100f;
        if(fPower<=0)
            fPower=1;

        // After the blend the camera tracks the point every frame; nothing here ends the effect.
        if(time*1000 < m_EffectData.nParam[0])
        {
            m_Cam.m_LookAt = Vector3.Lerp(m_LookAt, m_Cam.m_LookAt, Mathf.Pow(time*1000/m_EffectData.nParam[0], fPower));
        }

        m_Cam.Apply();
    }
}
