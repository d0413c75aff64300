/*
 * Plays the actor's death. Awake records the resting position, rotation and scale. For 0.4 s the
 * model is lifted, pushed back, tilted and shrunk. It then waits until no other effect is left
 * beneath the object, and destroys all effects, this one included. OnDestroy hides the object and
 * restores the recorded transform.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectDead : EffectBase
{
    private Vector3 m_Pos;
    private Quaternion m_Rot;
    private Vector3 m_Scale;

    private void Awake()
    {
        m_Adventure = GetComponent<AdventurerControll>();
        m_Pos = transform.position;
        m_Rot = m_Adventure.m_Model.transform.rotation;
        m_Scale = m_Adventure.m_Model.transform.localScale;
    }

    protected override IEnumerator OnStart()
    {
        if (m_Adventure.m_Model["dg"] != null)
            m_Adventure.m_Model.CrossFade("dg", 0.1f);
        float dis = Time.time;
        // Scale effects are removed first so they stop writing a scale over the shrink.
        EffectDefenderScale[] escaleList = GetComponents<EffectDefenderScale>();
        foreach (var effect in escaleList)
            Destroy(effect);
        EffectDefenderScaleEx[] escaleExList = GetComponents<EffectDefenderScaleEx>();
        foreach (var effect in escaleExList)
            Destroy(effect);
        Vector3 scaleFrom = m_Adventure.m_Model.transform.localScale;
        while (Time.time - dis < 0.4f)
        {
            // Height follows a quarter sine up to 100 at 0.4 s, and depth moves 200 in the sign of
            // the starting z; at 0.2 s that is y +70.7 and z ±100.
            transform.position = m_Pos + new Vector3(0, Mathf.Sin((Time.time - dis) / 0.4f * Mathf.PI / 2) * 100, Mathf.Sign(m_Pos.z) * (Time.time - dis) / 0.4f * 200);
            // The tilt reaches -45 degrees at 0.15 s and is clamped there.
            m_Adventure.m_Model.transform.rotation = m_Rot * Quaternion.Euler(0, 0, Mathf.Max(-(Time.time - dis) / 0.15f * 45.0f, -45.0f));
            m_Adventure.m_Model.transform.localScale = Vector3.Scale(scaleFrom, Vector3.one - Vector3.one * (Time.time - dis) / 0.4f);
            yield return null;
        }

        bool hasEffect;
        while (true)
        {
            hasEffect = false;
            // Inactive children are included; any effect other than a death effect makes the loop
            // yield one frame and check again.
            EffectBase[] effects = GetComponentsInChildren<EffectBase>(true);
            foreach (var effect in effects)
            {
                if (effect is EffectDead)
                    continue;
                hasEffect = true;
                yield return null;
                break;
            }
            if (!hasEffect)
                break;
        }

        // This list includes this EffectDead, so it destroys itself here as well.
        EffectBase[] allEffects = GetComponentsInChildren<EffectBase>(true);
        foreach (var effect in allEffects)
            Destroy(effect);
    }

    private void OnDestroy()
    {
        gameObject.SetActive(false);
        transform.position = m_Pos;
        m_Adventure.m_Model.transform.rotation = m_Rot;
        m_Adventure.m_Model.transform.localScale = m_Scale;
    }
}
