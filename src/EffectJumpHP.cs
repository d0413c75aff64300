/*
 * Shows a floating Miss or HP change label above the unit, colored and scaled by the result, and
 * counts hits by owners indexed after the heroes toward the combo. OnStart builds the label hidden
 * and may delay the start by hit count. OnUpdate then moves and fades the label and ends the
 * effect at 0.5 s, and OnDestroy removes the label.
 */
using UnityEngine;
using System.Collections;

public class EffectJumpHP : EffectBase
{
	UILabel m_Text;
	Vector3 m_JumpStart = new Vector3(0f, 100f, -500f);
	Vector3 m_JumpEnd = new Vector3(0f, 180f, -500f);
	
	protected override IEnumerator OnStart()
	{
		// Projects points 40 and 60 units above the unit from the map camera into the foreground
		// camera, then forces their depth to -100.
		m_JumpStart = GData.m_CameraForeground.camera.ScreenToWorldPoint(GData.m_CameraMap.camera.WorldToScreenPoint(transform.position + Vector3.up * 40));
		m_JumpEnd = GData.m_CameraForeground.camera.ScreenToWorldPoint(GData.m_CameraMap.camera.WorldToScreenPoint(transform.position + Vector3.up * 60));
		m_JumpStart = new Vector3(m_JumpStart.x,m_JumpStart.y,-100);
		m_JumpEnd = new Vector3(m_JumpEnd.x,m_JumpEnd.y,-100);
		m_Text = Instantiate(m_BattleWnd.m_CachedHP) as UILabel;
		m_Text.transform.parent = transform.parent;
		m_Text.transform.localPosition = m_JumpStart;
		m_Text.gameObject.SetActive(true);
		
		if (m_Ar is BattleAI.MissResult)
		{
			m_Text.text = "Miss";
		}
		else if (m_Ar is BattleAI.HPResult)
		{
			m_Text.text = (m_Ar as BattleAI.HPResult).delta.ToString();
		}
		else
		{
			Destroy(this);
		}
		
		//combo是直接通过结果调用，而不是结算时累积计数显示，和美术效果类似，但这里理论上有可能算法和结算方法有差异，导致combo计数问题
		if (m_Ar is BattleAI.HPResult && (m_Ar as BattleAI.HPResult).owner >= m_BattleWnd.m_CreateBattle.heros.Length)
		{
			m_BattleWnd.m_ComboCount++;
			m_BattleWnd.SetCombo();
		}
		
		//暴击
		BattleAI.HPResult ar = m_Ar as BattleAI.HPResult;
		if (ar != null && ar.critical)
		{
            m_Text.transform.localScale = new Vector3(m_Text.transform.localScale.x * 1.5f, m_Text.transform.localScale.y * 1.5f, m_Text.transform.localScale.z);
		}
		
		if (ar == null || ar.delta == 0) //miss/平
		{
			m_Text.color = Color.white;
		}
		else if (ar.delta > 0) //治疗
		{
            m_Text.color = TELRELIN.Utility.NewColor(82, 254, 84, 255);
		}
		else //伤害
		{
            m_Text.color = TELRELIN.Utility.NewColor(255, 56, 63, 255);
		}
			
		//多段攻击
		if (m_Ar is BattleAI.HPResult)
		{
			// Each hit pushes m_fStartTime 0.2 s later; for example, hit 3 adds 0.6 s.
			m_fStartTime += (m_Ar as BattleAI.HPResult).hit * 0.2f; //客户端写死时间，服务器结果中带上具体时间过后再算
		}
		
		m_Text.alpha = 0;
		yield break;
	}

	protected override void OnUpdate(float time)
	{
		// The sine reaches its top at 0.4 s and is back to about 0.92 at 0.5 s. Alpha falls as (1
		// - time/0.5)^0.4, which is about 0.76 at 0.25 s.
		m_Text.transform.localPosition = Vector3.Lerp(m_JumpStart, m_JumpEnd, Mathf.Sin(time / 0.8f * 3.1415926f));
		m_Text.alpha = Mathf.Pow(1f - time / 0.5f, 0.4f);
		if (time >= 0.5f)
		{
			Destroy(this);
		}
	}
	
	void OnDestroy()
	{
		if (m_Text != null)
		{
			Destroy(m_Text.gameObject);
		}
	}
}
