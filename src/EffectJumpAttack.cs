/*
 * Jumps the adventurer from its starting position to a point beside the defender, plays an attack
 * clip there, then hops back, all within OnStart. OnDestroy snaps it back to the start and returns
 * to "fp". The position saved in Awake is both the jump origin and the return point.
 */
using TELRELIN;
using UnityEngine;
using System.Collections;

public class EffectJumpAttack : EffectBase
{
	Vector3 m_Pos;
	
	private void Awake()
	{
		m_Pos = transform.position;
	}
	
	protected override IEnumerator OnStart()
	{
		AdventurerControll defender = null;
		BattleAI.AttackResult ar = m_Ar as BattleAI.AttackResult;
		// A single defender is looked up by index; with several, the second member of the opposing
		// side is used, since heroes are the indices below heros.Length.
		defender = ar == null ? null :
			ar.defenders.Count <= 0 ? null :
			ar.defenders.Count == 1 ? m_BattleWnd.GetControllByIndex(ar.defenders[0]) :
			ar.owner < m_BattleWnd.m_CreateBattle.heros.Length ? m_BattleWnd.m_Enemys[1] : m_BattleWnd.m_Adventurers[1];
		if (defender == null)
		{
			Destroy(this);
			yield break;
		}
		
		// nParam[5..7] is an offset in the defender model's rotated frame.
		Vector3 target = defender.transform.position + defender.m_Model.transform.rotation * new Vector3(m_EffectData.nParam[5], m_EffectData.nParam[6], m_EffectData.nParam[7]);
		
		//起跳
		if (m_Adventure.m_Model["fj"] != null)
		{
			m_Adventure.m_Model.CrossFade("fj", 0.1f);
		}
		
		float time = Time.time;
		while (Time.time - time < m_EffectData.nParam[3] / 1000f)
		{
			m_Adventure.transform.position = Vector3.Lerp(m_Pos, target, (Time.time - time) * 1000 / m_EffectData.nParam[3]);
			
			// Half a sine wave gives an arc that peaks at nParam[4] units midway through the
			// nParam[3] ms jump.
			float y = Mathf.Sin((Time.time - time) * 1000 / m_EffectData.nParam[3] * 3.1415926f) * m_EffectData.nParam[4];
			m_Adventure.m_Model.transform.localPosition = new Vector3(
				m_Adventure.m_Model.transform.localPosition.x,
				y,
				m_Adventure.m_Model.transform.localPosition.z);
			
			yield return null;
		}
		
		m_Adventure.transform.position = target;
		m_Adventure.m_Model.transform.localPosition = Vector3.zero;
		
		//播放动作
		string anim = ANIMS[m_EffectData.nParam[0]];
		if (m_Adventure.m_Model[anim] != null)
		{
			// nParam[2] is a percentage; for example, 150 plays the clip at 1.5 times speed.
			m_Adventure.m_Model[anim].normalizedSpeed = m_EffectData.nParam[2] / 100f;
			m_Adventure.m_Model[anim].wrapMode = WrapMode.ClampForever;
			m_Adventure.m_Model.CrossFade(anim, 0.1f);
			
			time = Time.time;
			// Waits at least nParam[1] ms and also until the clip has finished.
			while (Time.time - time < m_EffectData.nParam[1] / 1000f || m_Adventure.m_Model[anim].normalizedTime < 1)
			{
				yield return null;
			}
		}
		else
		{
			time = Time.time;
			while (Time.time - time < m_EffectData.nParam[1] / 1000f)
			{
				yield return null;
			}
		}
		
		//落地
		if (m_Adventure.m_Model["bj"] != null)
		{
			m_Adventure.m_Model.CrossFade("bj", 0.1f);
		}
		time = Time.time;
		while (Time.time - time < 0.3f)
		{
			// The return hop takes a fixed 0.3 s, with an arc of 50 units.
			m_Adventure.transform.position = Vector3.Lerp(target, m_Pos, (Time.time - time) / 0.3f);
			
			float y = Mathf.Sin((Time.time - time) / 0.3f * 3.1415926f) * 50;
			m_Adventure.m_Model.transform.localPosition = new Vector3(
				m_Adventure.m_Model.transform.localPosition.x,
				y,
				m_Adventure.m_Model.transform.localPosition.z);
			
			yield return null;
		}
		
		Destroy(this);
	}
	
	private void OnDestroy()
	{
		m_Adventure.transform.position = m_Pos;
		m_Adventure.m_Model.transform.localPosition = Vector3.zero;
		
		//动作播放延后至attackerStart()，在UniqueInfo中强制播放fj动作且持续时间很短会导致该动作未播放
		if (m_Adventure.m_Model["fp"] != null)
		{
			m_Adventure.m_Model.CrossFade("fp", 0.1f);
		}
	}
}
