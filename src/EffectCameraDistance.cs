/*
 * Moves the map camera's distance to nParam[1] over nParam[0] milliseconds, using nParam[4] / 100
 * as the easing exponent, then destroys itself.
 */
using UnityEngine;
using System.Collections;

public class EffectCameraDistance : EffectBase
{
    private CameraControll m_Cam;
    private float m_Distance;

    protected override IEnumerator OnStart()
    {
        // Only the newest started distance effect drives the camera; earlier ones are destroyed.
        for(int i=0; i<m_BattleWnd.m_Effects.Count; ++i)
        {
            if(m_BattleWnd.m_Effects[i] != null && m_BattleWnd.m_Effects[i] != this &&                m_BattleWnd.m_Effects[i] is EffectCameraDistance && 
               m_BattleWnd.m_Effects[i].m_bStarted)
                Destroy(m_BattleWnd.m_Effects[i]);
        }

        m_Cam = GData.m_CameraMap.GetComponent<CameraControll>();

        m_Distance = m_Cam.m_Distance;

        yield break;
    }
    
    protected override void OnUpdate(float time)
    {
        float fPower = m_EffectData.nParam[4]/100f;
        // A zero or negative exponent gives linear easing.
        if(fPower<=0)
            fPower=1;

        // For example, nParam[0] 500 at time 0.25 s with exponent 2 goes (250/500)^2 = 0.25 of the
        // way, while nParam[0] 0 snaps at once.
        if(time*1000 < m_EffectData.nParam[0])
        {
            m_Cam.m_Distance = Mathf.Lerp(m_Distance, m_EffectData.nParam[1], Mathf.Pow(time*1000/m_EffectData.nParam[0], fPower));
        }
        else
        {
            m_Cam.m_Distance = m_EffectData.nParam[1];
        }

        m_Cam.Apply();

        if(time*1000 >= m_EffectData.nParam[0])
        {
            Destroy(this);
        }
    }
}
