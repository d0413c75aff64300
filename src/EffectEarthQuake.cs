/*
 * Shakes the map camera by moving its look-at point along the camera's right and up axes for
 * nParam[0] ms, then removes itself. OnDestroy puts back the saved look-at point and applies the
 * camera again.
 */
using UnityEngine;
using System.Collections;

public class EffectEarthQuake : EffectBase
{
    private Vector3 m_Lookat;

    protected override IEnumerator OnStart()
    {
        CameraControll cam = GData.m_CameraMap.GetComponent<CameraControll>();
        m_Lookat = cam.m_LookAt;
        // The axes are read once, so the shake keeps the starting view's directions.
        Vector3 u = cam.transform.rotation * Vector3.right;
        Vector3 v = cam.transform.rotation * Vector3.up;
        float time = Time.time;
        while (Time.time - time <= m_EffectData.nParam[0] / 1000.0f)
        {
            // The x amplitude is nParam[1] with nParam[3] half-cycles over the duration, and y
            // uses nParam[2] and nParam[4]; nParam[3]=4 gives two full swings.
            float x = Mathf.Sin((Time.time - time) * 1000.0f / m_EffectData.nParam[0] * Mathf.PI * m_EffectData.nParam[3]) * m_EffectData.nParam[1];
            float y = Mathf.Sin((Time.time - time) * 1000.0f / m_EffectData.nParam[0] * Mathf.PI * m_EffectData.nParam[4]) * m_EffectData.nParam[2];
            cam.m_LookAt = m_Lookat + u * x + v * y;
            cam.Apply();
            yield return null;
        }
        Destroy(this);
    }

    private void OnDestroy()
    {
        GData.m_CameraMap.GetComponent<CameraControll>().m_LookAt = m_Lookat;
        GData.m_CameraMap.GetComponent<CameraControll>().Apply();
    }
}
