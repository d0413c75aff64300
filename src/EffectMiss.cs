/*
 * Shakes the target sideways by up to 40 units in a half sine over 0.2 s, toward +x when the owner
 * index is a hero's and toward -x otherwise. It then restores the saved position and destroys
 * itself.
 */
using UnityEngine;
using System.Collections;

public class EffectMiss : EffectBase
{
	private Vector3 m_Pos;
	private Vector3 m_Dir;
	
	protected override IEnumerator OnStart()
	{
		m_Pos = m_Adventure.transform.position;
		if (m_Ar.owner < m_BattleWnd.m_CreateBattle.heros.Length)
		{
			m_Dir = new Vector3(40f, 0, 0);
		}
		else
		{
			m_Dir = new Vector3(-40f, 0, 0);
		}
		
		yield break;
	}

	protected override void OnUpdate(float time)
	{
		if (time < 0.2f)
		{
			m_Adventure.transform.position = m_Pos + m_Dir * Mathf.Sin((time) / 0.2f * 3.1415926f);
		}
		else
		{
			m_Adventure.transform.position = m_Pos;
			Destroy(this);
		}
	}
}
