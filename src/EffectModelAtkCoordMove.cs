/*
 * Moves the model created by m_CreateModel from where it is to a target near the attacker over
 * nParam[0] ms, and snaps it to that target on destruction. Awake saves the attacker's position
 * and model rotation. OnStart combines these with the direction to the defender to fix m_Target.
 */
using UnityEngine;
using System.Collections;
using Object = UnityEngine.Object;

public class EffectModelAtkCoordMove : EffectBase
{
	public EffectBase m_CreateModel;
	
	protected Vector3 m_Origin;
    protected Quaternion m_Rot;
	Vector3 m_Pos = Vector3.zero;
	Vector3 m_Target = Vector3.zero;
	
	protected void Awake()
	{
		m_Origin = transform.position;
		m_Rot = GetComponent<AdventurerControll>().m_Model.transform.rotation; //用m_Kill.transform.rotation会导致模型有翻转
	}

	protected override IEnumerator OnStart()
	{
		BattleAI.AttackResult ar = m_Ar as BattleAI.AttackResult;
		AdventurerControll defender = ar == null ? null :
			ar.defenders.Count <= 0 ? null :
			ar.defenders.Count == 1 ? m_BattleWnd.GetControllByIndex(ar.defenders[0]) :
			ar.owner < m_BattleWnd.m_CreateBattle.heros.Length ? m_BattleWnd.m_Enemys[1] : m_BattleWnd.m_Adventurers[1];

		m_Pos = m_CreateModel.GetModel().transform.position;
		Vector3 dirz = defender == null ? Vector3.zero : new Vector3(defender.transform.position.x - m_Pos.x, 0, defender.transform.position.z - m_Pos.z).normalized;
		// Perpendicular in the XZ plane; for example, dirz (0,0,1) gives (1,0,0). With no defender
		// both vectors are zero, so only the rotated offset applies.
		Vector3 dirx = new Vector3(dirz.z, 0f, -dirz.x); // 当前X方向投影至XZ平面后再逆时针旋转90度
		m_Target = m_Origin + m_Rot * new Vector3(m_EffectData.nParam[1], m_EffectData.nParam[2], m_EffectData.nParam[3])
				 + dirx * m_EffectData.nParam[5] + dirz * m_EffectData.nParam[6];
		
		yield break;
	}

	protected override void OnUpdate(float time)
	{
		// The easing exponent is given in percent; for example, 200 eases in quadratically. Zero
		// or less falls back to linear.
		float pow = m_EffectData.nParam[4] / 100f;
		if (pow <= 0)
			pow = 1;
		
		if (time < m_EffectData.nParam[0] / 1000f && m_CreateModel != null && m_CreateModel.GetModel() != null)
		{
			m_CreateModel.GetModel().transform.position = Vector3.Lerp(m_Pos, m_Target, Mathf.Pow(time * 1000 / m_EffectData.nParam[0], pow));
		}
		else
		{
			Destroy(this);
		}
	}

	protected void OnDestroy()
	{
		if (m_CreateModel != null && m_CreateModel.GetModel() != null)
		{
			m_CreateModel.GetModel().transform.position = m_Target;
		}
	}
}
