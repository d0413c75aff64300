/*
 * Moves the model created by m_CreateModel to a point set relative to the defender over nParam[0]
 * ms, eased by nParam[4], and snaps it there on destruction. The target is the defender's
 * position, plus nParam[1..3] in its model's rotated frame. Sideways and forward shifts of
 * nParam[5] and nParam[6] are then added along the direction from the model to the defender.
 */
using TELRELIN;
using UnityEngine;
using System.Collections;
using Object = UnityEngine.Object;

public class EffectModelDefCoordMove : EffectBase
{
	public EffectBase m_CreateModel;
	
	Vector3 m_Pos = Vector3.zero;
	Vector3 m_Target = Vector3.zero;

	protected override IEnumerator OnStart()
	{
		BattleAI.AttackResult ar = m_Ar as BattleAI.AttackResult;
		AdventurerControll defender = ar == null ? null :
			ar.defenders.Count <= 0 ? null :
			ar.defenders.Count == 1 ? m_BattleWnd.GetControllByIndex(ar.defenders[0]) :
			ar.owner < m_BattleWnd.m_CreateBattle.heros.Length ? m_BattleWnd.m_Enemys[1] : m_BattleWnd.m_Adventurers[1];
		
		if (ar == null || defender == null)
		{
			if (m_CreateModel != null && m_CreateModel.GetModel() != null)
				m_Target = m_CreateModel.GetModel().transform.position;
			Destroy(this);
			yield break;
		}
		
		m_Pos = m_CreateModel.GetModel().transform.position;
		Vector3 dirz = new Vector3(defender.transform.position.x - m_Pos.x, 0, defender.transform.position.z - m_Pos.z).normalized;
		Vector3 dirx = new Vector3(dirz.z, 0f, -dirz.x); // 当前X方向投影至XZ平面后再顺时针旋转90度，若有其他变动需要调整此处公式
		m_Target = defender.transform.position + defender.m_Model.transform.rotation * new Vector3(m_EffectData.nParam[1], m_EffectData.nParam[2], m_EffectData.nParam[3])
				 + dirx * m_EffectData.nParam[5] + dirz * m_EffectData.nParam[6];
    }

	protected override void OnUpdate(float time)
	{
		float pow = m_EffectData.nParam[4] / 100f;
		// Uses the same easing as the attack-side move: nParam[4] in percent, with zero or less
		// meaning linear.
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
