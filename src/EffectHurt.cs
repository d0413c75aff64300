/*
 * Plays the "dg" clip, clamped on its last frame, until it ends or for at most 0.15 s. On
 * destruction it cross-fades back to "fp", which also happens when "dg" is missing.
 */
using UnityEngine;
using System.Collections;

public class EffectHurt : EffectBase
{
	protected override IEnumerator OnStart()
	{
		if (m_Adventure.m_Model["dg"] == null)
		{
			Destroy(this);
			yield break;
		}
		
		//动作被安排在attackerStart中（动作混合不可逆，如果这里将动作放到自己攻击过程之外，会导致下一个攻击者起始动作不正确），成功防御后动作为防御，不为hurt，会导致fp和dg的混合，使动作出问题
		m_Adventure.m_Model["dg"].wrapMode = WrapMode.ClampForever;
		m_Adventure.m_Model.CrossFade("dg", 0.1f);
		
		float time = Time.time;
		while (m_Adventure.m_Model["dg"].normalizedTime < 1 && Time.time - time < 0.15f)
		{
			yield return null;
		}
		
		Destroy(this);
	}
	
	private void OnDestroy()
	{
		if (m_Adventure != null && m_Adventure.m_Model != null && m_Adventure.m_Model["fp"] != null)
		{
			m_Adventure.m_Model.CrossFade("fp", 0.1f);
		}
	}
}
