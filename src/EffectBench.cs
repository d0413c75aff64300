/*
 * Animates a bench swap: this hidden adventurer hops from its bench spot to the place of the
 * adventurer picked by the BenchResult index, and that adventurer hops back. Afterwards the
 * coroutine waits for the target's other effects to finish, then destroys every EffectBase on the
 * target and then itself. OnDestroy sets the final positions, shows the incoming adventurer and
 * deactivates the outgoing one.
 */
using UnityEngine;
using System.Collections;

public class EffectBench : EffectBase
{
    Vector3 m_BenchPos;
    Vector3 m_TargetPos;
    AdventurerControll m_Target;
    
    void Awake()
    {
        m_Adventure = GetComponent<AdventurerControll>();
        m_Adventure.m_UITransform.gameObject.SetActive(false);
        m_Adventure.m_Model.gameObject.SetActive(false);
        m_BenchPos = transform.position;
    }
    
    protected override IEnumerator OnStart()
    {
        m_Target = m_BattleWnd.m_Adventurers[((BattleAI.BenchResult)m_Ar).new_bench];
        m_Target.m_UITransform.gameObject.SetActive(false);
        if(m_Target.m_Model["bj"])
            m_Target.m_Model.CrossFade("bj", 0.1f);

        m_TargetPos = m_Target.transform.position;
        
        m_Adventure.m_Model.gameObject.SetActive(true);
        if(m_Adventure.m_Model["fj"] != null)
            m_Adventure.m_Model.CrossFade("fj", 0.1f);
        float fTime = Time.time;
        while(Time.time - fTime < 0.4f)
        {
            // Vector3.Lerp clamps t, so this adventurer waits 0.1 s and arrives at 0.4 s, while
            // the target leaves at once and lands at 0.3 s.
            m_Adventure.transform.position = Vector3.Lerp(m_BenchPos, m_TargetPos, (Time.time - fTime - 0.1f)/0.3f);
            m_Target.transform.position = Vector3.Lerp(m_TargetPos, m_BenchPos, (Time.time - fTime)/0.3f);
            // Both models share one arc: height 0 at both ends of the 0.4 s window, peaking at 30
            // units at 0.2 s.
            float fHeight = Mathf.Sin((Time.time - fTime) / 0.4f * Mathf.PI) * 30f;
            m_Adventure.m_Model.transform.localPosition = new Vector3(0, fHeight, 0);
            m_Target.m_Model.transform.localPosition = new Vector3(0, fHeight, 0);
            yield return null;
        }

        // Polls once per frame until the target carries no EffectBase other than an EffectBench.
        while(true)
        {
            bool bHasEffect = false;
            foreach(EffectBase eb in m_Target.GetComponentsInChildren<EffectBase>())
            {
                if(eb is EffectBench)
                    continue;
                bHasEffect = true;
                yield return null;
                break;
            }
            if(!bHasEffect)
                break;
        }

        foreach(EffectBase eb in m_Target.GetComponentsInChildren<EffectBase>())
        {
            DestroyObject(eb);
        }
        DestroyObject(this);
    }
    
    void OnDestroy()
    {
        if(m_Target.m_Model["fp"] != null)
            m_Target.m_Model.CrossFade("fp", 0.1f);
        m_Target.m_Model.transform.localPosition = Vector3.zero;
        m_Target.m_UITransform.gameObject.SetActive(true);
        // Final positions are set here because the last hop frame can stop short of t = 1.
        m_Target.transform.position = m_BenchPos;
        m_Target.gameObject.SetActive(false);

        if(m_Adventure.m_Model["fp"] != null)
            m_Adventure.m_Model.CrossFade("fp", 0.1f);
        m_Adventure.m_Model.transform.localPosition = Vector3.zero;
        m_Adventure.m_UITransform.gameObject.SetActive(true);
        m_Adventure.transform.position = m_TargetPos;
    }
}
