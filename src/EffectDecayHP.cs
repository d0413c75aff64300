/*
 * Animates the HP bar from its current value to the remaining HP in the result. On damage it puts
 * a dark red copy of the bar behind it that fades out. The duration grows with the share of max HP
 * that changed. At the end it sets the final HP and destroys itself; OnDestroy removes the copy
 * and updates the hero head color.
 */
using UnityEngine;
using System.Collections;

public class EffectDecayHP : EffectBase
{
    private float m_HPStart;
    private float m_HPEnd;
    private UISprite m_DecayHP;

    protected override IEnumerator OnStart()
    {
        BattleAI.HPResult ar = m_Ar as BattleAI.HPResult;
        if (ar == null)
        {
            Destroy(this);
            yield break;
        }

        // The start value is GetHP() scaled by the result's max, in the same units as now.
        m_HPStart = m_Adventure.GetHP() * ar.max;
        // Negative remaining HP clamps to 0.
        m_HPEnd = Mathf.Max(ar.now, 0.0f);
        if (ar.delta < 0)
        {
            m_DecayHP = GameObject.Instantiate(m_Adventure.m_HP) as UISprite;
            m_DecayHP.color = new Color(0.5f, 0.0f, 0.0f);
            m_DecayHP.alpha = 1;
            m_DecayHP.transform.position = m_Adventure.m_HP.transform.position + new Vector3(0, 0, 1);
            m_DecayHP.transform.parent = m_Adventure.m_HP.transform.parent;
        }
    }

    protected override void OnUpdate(float time)
    {
        long max = (m_Ar as BattleAI.HPResult).max;
        // With max 1000 and a drop from 1000 to 400: 600/1000/1.5 = 0.4 s.
        float dis = Mathf.Abs(m_HPEnd - m_HPStart) / max / 1.5f;
        if (time >= dis)
        {
            m_Adventure.SetHP((long)m_HPEnd, max);
            Destroy(this);
        }
        else
        {
            // Square-root easing moves the bar fast at first, while the copy's alpha falls with t
            // squared.
            m_Adventure.SetHP((long)Mathf.Lerp(m_HPStart, m_HPEnd, Mathf.Pow(time / dis, 0.5f)), max);
            if (m_DecayHP != null)
                m_DecayHP.alpha = 1.0f - Mathf.Pow(time / dis, 2);
        }
    }

    private void OnDestroy()
    {
        if (m_DecayHP != null)
            Destroy(m_DecayHP.gameObject);
        // Only owner indices below the hero count have a head entry to update.
        if (m_Ar.owner < m_BattleWnd.m_CreateBattle.heros.Length)
            m_BattleWnd.m_HeroHead[m_Ar.owner].transform.parent.GetComponent<HeroUISet>().UpdateColor();
    }
}
