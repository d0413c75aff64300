/*
 * Moves the actor from where it is now to its Awake position plus an offset nParam[1..3] rotated
 * by the model, over nParam[0] ms. It destroys moves that have already started. nParam[4] makes it
 * need a matching buff unless the actor is hurt or dead. When the time is up, a lone move puts the
 * actor back at its Awake position, and sets its scale to zero if a reborn effect is attached.
 */
using UnityEngine;
using System.Collections;

public class EffectDefenderMove : EffectBase
{
    private Vector3 m_BackupPos;
    private Vector3 m_From;
    private Vector3 m_To;

    private void Awake()
    {
        // Targets and the return point are measured from this rest position, not from where an
        // earlier move left the actor.
        m_BackupPos = transform.position;
    }

    protected override IEnumerator OnStart()
    {
        if (m_EffectData.nParam[4] != 0 && GetComponent<EffectHurt>() == null && GetComponent<EffectDead>() == null)
        {
            EffectBuff buff = GetComponent<EffectBuff>();
            if (buff == null || !buff.m_AttackResults.Contains(m_Ar))
            {
                Destroy(this);
                yield break;
            }
        }
        m_From = transform.position;
        m_To = m_BackupPos + m_Adventure.m_Model.transform.rotation * new Vector3(m_EffectData.nParam[1], m_EffectData.nParam[2], m_EffectData.nParam[3]);
        EffectDefenderMove[] moveList = GetComponents<EffectDefenderMove>();
        foreach (var effect in moveList)
            if (effect != this && effect.m_bStarted)
                Destroy(effect);
    }

    protected override void OnUpdate(float time)
    {
        // With nParam[0]=200, at 0.1 s the actor is halfway from m_From to m_To.
        if (time * 1000.0f < m_EffectData.nParam[0])
            transform.position = Vector3.Lerp(m_From, m_To, time * 1000.0f / m_EffectData.nParam[0]);
        else
            transform.position = m_To;

        if (time * 1000.0f >= m_EffectData.nParam[0])
        {
            EffectDefenderMove[] effects = GetComponents<EffectDefenderMove>();
            // If other moves are still attached, the actor stays at m_To for them to move on from.
            if (effects.Length == 1 && effects[0] == this)
                transform.position = m_BackupPos;
            if (effects.Length == 1 && effects[0] == this && GetComponent<EffectDefenderReborn>() != null)
                transform.localScale = Vector3.zero;
            Destroy(this);
        }
    }
}
