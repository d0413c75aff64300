/*
 * Turns the map camera from the rotation it had at start toward the actor model's rotation plus an
 * Euler offset from nParam[1..3]. The turn is eased over nParam[0] milliseconds and then held on
 * the target. When it starts, it destroys any other camera-rotate effect that has already started,
 * so that only one drives the camera.
 */
using UnityEngine;
using System.Collections;

public class EffectCameraRotate : EffectBase
{
    private CameraControll m_Cam;
    private Quaternion m_Rot = Quaternion.identity;

    protected override IEnumerator OnStart()
    {
        for (int i = 0; i < m_BattleWnd.m_Effects.Count; ++i)
            if (m_BattleWnd.m_Effects[i] != null && m_BattleWnd.m_Effects[i] != this && m_BattleWnd.m_Effects[i] as EffectCameraRotate != null && m_BattleWnd.m_Effects[i].m_bStarted)
                Destroy(m_BattleWnd.m_Effects[i]);
        m_Cam = GData.m_CameraMap.GetComponent<CameraControll>();
        m_Rot = m_Cam.transform.rotation;
        yield break;
    }

    protected override void OnUpdate(float time)
    {
        Quaternion target = m_Adventure.m_Model.transform.rotation * Quaternion.Euler(m_EffectData.nParam[1], m_EffectData.nParam[2], m_EffectData.nParam[3]);
        // A curve of zero or less falls back to 1, which is linear easing; nParam[4]=200 gives t
        // squared, which starts slowly.
        float curve = m_EffectData.nParam[4] / 100.0f;
        if (curve <= 0.0f)
            curve = 1;
        // After nParam[0] ms the target is written directly each frame, so the camera keeps
        // following the model's rotation.
        if (time * 1000.0f < m_EffectData.nParam[0])
            target = Quaternion.Slerp(m_Rot, target, Mathf.Pow(time * 1000.0f / m_EffectData.nParam[0], curve));
        m_Cam.transform.rotation = target;
        m_Cam.Apply();
    }
}
