/*
 * Moves the attacker from where it stands at OnStart to a point measured from its position at
 * Awake, over nParam[0] milliseconds along an eased curve. OnStart first destroys every other
 * started attack-, defender- or world-coordinate move effect on the object, so only the newest one
 * drives the transform. The target adds nParam[1..3] turned by the model's Awake rotation, then
 * nParam[5] sideways and nParam[6] toward the defender. OnDestroy leaves the object exactly on the
 * target.
 */
using System.Collections;
using UnityEngine;

//攻击者默认坐标移动
public class EffectAttackerAtkCoordMove : EffectBase
{

    /// <summary>
    /// Taken in Awake, before any move runs, so offsets are measured from where the attacker stood
    /// when this component was added.
    /// </summary>
    protected Vector3 m_Origin;
    protected Quaternion m_Rot;
    Vector3 m_Pos = Vector3.zero;
    Vector3 m_Target = Vector3.zero;

    protected void Awake()
    {
        m_Origin = transform.position;

        m_Rot = GetComponent<AdventurerControll>().m_Model.transform.rotation;
    }

    /// <summary>
    /// 时间 xyz偏移 加速度系数 左右偏移 前后偏移
    /// </summary>
    protected override IEnumerator OnStart()
    {
        EffectAttackerAtkCoordMove[] components = GetComponents<EffectAttackerAtkCoordMove>();
        foreach (EffectAttackerAtkCoordMove effect in components)
        {
            if (effect != this && effect.m_bStarted)
            {
                effect.StopAllCoroutines();
                Destroy(effect);
            }
        }
        EffectAttackerDefCoordMove[] components2 = GetComponents<EffectAttackerDefCoordMove>();
        foreach (EffectAttackerDefCoordMove effect in components2)
        {
            if (effect != this && effect.m_bStarted)
            {
                effect.StopAllCoroutines();
                Destroy(effect);
            }
        }
        EffectAttackerWorldCoordMove[] components3 = GetComponents<EffectAttackerWorldCoordMove>();
        foreach (EffectAttackerWorldCoordMove effect in components3)
        {
            if (effect != this && effect.m_bStarted)
            {
                effect.StopAllCoroutines();
                Destroy(effect);
            }
        }

        BattleAI.AttackResult ar = m_Ar as BattleAI.AttackResult;
        // With one defender this is that defender's controller. With several it is slot 1 of the
        // opposing side, chosen by whether the owner index falls among the heroes. With no result
        // it is null.
        AdventurerControll defender = ar != null && ar.defenders.Count > 0 ? (ar.defenders.Count == 1 ? m_BattleWnd.GetControllByIndex(ar.defenders[0]) : (ar.owner < m_BattleWnd.m_CreateBattle.heros.Length ? m_BattleWnd.m_Enemys[1] : m_BattleWnd.m_Adventurers[1])) : null;

        m_Pos = transform.position;

        // With no defender the direction is zero, so the sideways and forward offsets drop out.
        Vector3 dirz = defender == null ? Vector3.zero : new Vector3(defender.transform.position.x - m_Pos.x, 0, defender.transform.position.z - m_Pos.z).normalized;
        // This is the perpendicular in the ground plane: dirz (0,0,1) gives dirx (1,0,0).
        Vector3 dirx = new Vector3(dirz.z, 0, -dirz.x);
        m_Target = m_Origin + m_Rot * new Vector3(m_EffectData.nParam[1], m_EffectData.nParam[2], m_EffectData.nParam[3]) + dirx * m_EffectData.nParam[5] + dirz * m_EffectData.nParam[6];
        yield break;
    }

    protected override void OnUpdate(float time)
    {
        // nParam[4] is an exponent in percent, and zero or less means linear; 200 squares the
        // progress, so half the time covers a quarter of the way.
        float fPower = m_EffectData.nParam[4] / 100.0f;
        if (fPower <= 0.0f)
        {
            fPower = 1.0f;
        }
        if (time < m_EffectData.nParam[0] / 1000.0f)
        {
            transform.position = Vector3.Lerp(m_Pos, m_Target, Mathf.Pow(time * 1000.0f / m_EffectData.nParam[0], fPower));
        }
        else
        {
            Destroy(this);
        }
    }

    protected void OnDestroy()
    {
        transform.position = m_Target;
    }
}
