/*
 * Drops the object from 300 units above its position back down over 0.2 s with a cosine ease, then
 * removes itself. OnDestroy restores the stored position, so the object ends exactly in place even
 * if the coroutine is cut short.
 */
using UnityEngine;
using System.Collections;

public class EffectReborn : EffectBase
{
    protected Vector3 m_Pos = Vector3.zero;

    void Awake()
    {
        m_Pos = transform.position;
        // Raising it in Awake puts the object up before OnStart begins the fall.
        transform.position = m_Pos + new Vector3(0, 300.0f, 0);
    }

    protected override IEnumerator OnStart()
    {
        float time = Time.time;
        while (Time.time - time < 0.2f)
        {
            // The height is absolute, not added to m_Pos.y. Example: at 0.1 s it is cos(π/4)·300 ≈
            // 212.
            float height = Mathf.Cos((Time.time - time) / 0.2f * Mathf.PI/2) * 300.0f;
            transform.position = new Vector3(m_Pos.x, height, m_Pos.z);
            yield return null;
        }
        Destroy(this);
    }

    void OnDestroy()
    {
        transform.position = m_Pos;
    }
}
