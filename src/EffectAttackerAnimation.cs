/*
 * Plays one attacker clip that the effect parameters choose and time, after first destroying every
 * other started instance of this effect on the object. The parameters are a clip index into ANIMS,
 * speed in percent, start and end frames at 30 per second, and a crossfade in milliseconds. The
 * coroutine waits for the end frame or for the clip to stop, then stops the clip and removes
 * itself.
 */
using System.Collections;
using UnityEngine;

//攻击者动画
public class EffectAttackerAnimation : EffectBase
{

    /// <summary>
    /// 动画名字 速度 开始时间 结束时间 动画过渡
    /// </summary>
    protected override IEnumerator OnStart()
    {
        EffectAttackerAnimation[] components = GetComponents<EffectAttackerAnimation>();
        foreach (EffectAttackerAnimation effect in components)
        {
            if (effect != this && effect.m_bStarted)
            {
                effect.StopAllCoroutines();
                Destroy(effect);
            }
        }

        string anim = ANIMS[m_EffectData.nParam[0]];
        // If the model has no clip for the index, the effect removes itself without playing
        // anything.
        if (m_Adventure.m_Model[anim] == null)
        {
            Destroy(this);
            yield break;
        }
        if (m_Adventure.m_Model["tmp"] != null)
        {
            m_Adventure.m_Model.RemoveClip("tmp");
        }

        bool bPlaying = m_Adventure.m_Model.IsPlaying(anim);
        // A clip that is already playing is copied under "tmp", so the fade and the new start time
        // act on a separate state.
        if (bPlaying)
        {
            m_Adventure.m_Model.AddClip(m_Adventure.m_Model[anim].clip, "tmp");
            anim = "tmp";
        }

        m_Adventure.m_Model.CrossFade(anim, m_EffectData.nParam[4] / 1000.0f);
        m_Adventure.m_Model[anim].speed = m_EffectData.nParam[1] / 100.0f;
        // Example: start frame 15 is 0.5 s, which on a 2 s clip is normalizedTime 0.25.
        m_Adventure.m_Model[anim].normalizedTime = m_EffectData.nParam[2] / 30.0f / m_Adventure.m_Model[anim].length;
        // A zero or negative end frame leaves the clip running and only removes the effect.
        if (m_EffectData.nParam[3] <= 0)
        {
            Destroy(this);
            yield break;
        }

        // Clamped to 1 because a non-looping clip never passes normalizedTime 1; the wait below
        // also ends once the clip stops playing.
        float end = m_EffectData.nParam[3] / 30.0f / m_Adventure.m_Model[anim].length;
        if (end > 1.0f)
        {
            end = 1.0f;
        }
        while (m_Adventure.m_Model[anim].normalizedTime < end && m_Adventure.m_Model.IsPlaying(anim))
        {
            yield return null;
        }
        m_Adventure.m_Model[anim].normalizedTime = end;
        m_Adventure.m_Model.Stop(anim);
        Destroy(this);
        yield break;
    }
}
