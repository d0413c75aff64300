/*
 * Plays the sound clip numbered nParam[0] through NGUITools and then removes itself. When
 * nParam[4] is nonzero, the sound plays only if some defender shows the hit. A defender shows it
 * when it carries an EffectBuff holding this attack result, or an EffectHurt or EffectDead
 * component.
 */
using UnityEngine;
using System.Collections;

public class EffectSound : EffectBase
{
    protected override IEnumerator OnStart()
    {
        if (m_EffectData.nParam[4] != 0)
        {
            bool hit = false;
            // The search stops at the first qualifying defender. Indices with no control are
            // skipped.
            foreach (int defender in (m_Ar as BattleAI.AttackResult).defenders)
            {
                AdventurerControll controll = m_BattleWnd.GetControllByIndex(defender);
                if (controll == null) continue;

                EffectBuff buff = controll.GetComponent<EffectBuff>();
                if (buff != null && buff.m_AttackResults.Contains(m_Ar))
                {
                    hit = true;
                    break;
                }

                EffectHurt hurt = controll.GetComponent<EffectHurt>();
                EffectDead dead = controll.GetComponent<EffectDead>();
                if (hurt == null && dead == null) continue;
                hit = true;
                break;
            }

            if (!hit) 
            {
                Destroy(this);
                yield break;
            }
        }

        // The number is zero-padded to three digits. Example: nParam[0]=7 loads "Data/snd007".
        AudioClip Clip = GData.dataLoadManager.LoadAsAudioClip(string.Format("Data/snd{0:000}", m_EffectData.nParam[0]));
        if (Clip != null)
        {
            NGUITools.PlaySound(Clip);
        }
        Destroy(this);
    }

}
