/*
 * Returns the map camera to the look-at point, rotation and distance it had when this component
 * woke, blending over nParam[0] milliseconds with nParam[4] / 100 as the easing exponent. Starting
 * destroys every started look-at, rotate, distance and earlier reset effect, so none of them
 * fights the blend. OnDestroy snaps the camera to the awake state whether the blend finished or
 * was cut short.
 */
using UnityEngine;
using System.Collections;

public class EffectCameraReset : EffectBase
{
    private CameraControll m_Cam;
    private Quaternion m_RotAwake = Quaternion.identity;
    private Quaternion m_RotStart = Quaternion.identity;
    private float m_DistanceAwake;
    private float m_DistanceStart;

    private Vector3 m_LookAtAwake = Vector3.zero;
    private Vector3 m_LookAtStart = Vector3.zero;
    
    protected void Awake()
    {
        // The target state is captured in Awake, before OnStart runs, so it is the camera as it
        // stood when this component was added.
        m_Cam = GData.m_CameraMap.GetComponent<CameraControll>();
        m_LookAtAwake = m_Cam.m_LookAt;
        m_RotAwake = m_Cam.transform.rotation;
        m_DistanceAwake = m_Cam.m_Distance;
    }
    
    protected override IEnumerator OnStart()
    {
        for(int i=0; i<m_BattleWnd.m_Effects.Count; ++i)
        {
            if(m_BattleWnd.m_Effects[i] != null && m_BattleWnd.m_Effects[i] != this &&               
                m_BattleWnd.m_Effects[i].m_bStarted)
            {
                if(m_BattleWnd.m_Effects[i] is EffectCameraLookAtAttacker ||
				   m_BattleWnd.m_Effects[i] is EffectCameraRotate ||
                    m_BattleWnd.m_Effects[i] is EffectCameraDistance ||
                    m_BattleWnd.m_Effects[i] is EffectCameraReset)
                    Destroy(m_BattleWnd.m_Effects[i]);
            }
        }

        // The blend starts from the camera as the other effects left it.
        m_LookAtStart = m_Cam.m_LookAt;
        m_RotStart = m_Cam.transform.rotation;
        m_DistanceStart = m_Cam.m_Distance;

        yield break;
    }
    
    protected override void OnUpdate(float time)
    {
        // When time reaches the duration the effect destroys itself, and OnDestroy applies the
        // exact end state.
        if(time*1000 >= m_EffectData.nParam[0])
        {
            Destroy(this);
            return;
        }

        float fPower = m_EffectData.nParam[4]/100f;
        if(fPower<=0)
            fPower=1;

        float fPow = Mathf.Pow(time*1000/m_EffectData.nParam[0], fPower);
        m_Cam.m_LookAt = Vector3.Lerp(m_LookAtStart, m_LookAtAwake, fPow);
        m_Cam.transform.rotation = Quaternion.Slerp(m_RotStart, m_RotAwake, fPow);
        m_Cam.m_Distance = Mathf.Lerp(m_DistanceStart, m_DistanceAwake, fPow);

        m_Cam.Apply();
    }

    void OnDestroy()
    {
        m_Cam.m_LookAt = m_LookAtAwake;
        m_Cam.transform.rotation = m_RotAwake;
        m_Cam.m_Distance = m_DistanceAwake;
        m_Cam.Apply();
    }
}
