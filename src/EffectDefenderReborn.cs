/*
 * On Awake, keeps the actor's position in the inherited m_Pos and lifts it 300 up. On start it
 * destroys every move effect on the actor. nParam[4] makes it need a matching buff unless the
 * actor is hurt or dead.
 */
using UnityEngine;
using System.Collections;

public class EffectDefenderReborn : EffectReborn
{
    private void Awake()
    {
        m_Pos = transform.position;
        transform.position = m_Pos + new Vector3(0, 300, 0);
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

        EffectDefenderMove[] moveList = GetComponents<EffectDefenderMove>();
        foreach (var effect in moveList)
            Destroy(effect);
    }
}
