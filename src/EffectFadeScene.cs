/*
 * Fades out each active hero and enemy that is neither the attack owner nor a defender, keeps them
 * and their UI hidden for a while, then fades them back in. BackupMaterial stores each renderer's
 * original shared materials in m_BackupMats and swaps in transparency copies. OnStart then drives
 * the _Color alpha of those copies, and OnDestroy puts back the UI, the renderers and the original
 * materials. The three phases last nParam[0], nParam[1] and nParam[2] milliseconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectFadeScene : EffectBase
{
	class RendererComparer : IComparer<Renderer>
	{
		public int Compare(Renderer x, Renderer y)
		{
			// Orders renderers by instance ID so that SortedList can key on them; SortedList.Add
			// throws if the same renderer is added twice.
			return x.GetInstanceID().CompareTo(y.GetInstanceID());
		}
	}
	
	SortedList<Renderer, Material[]> m_BackupMats = new SortedList<Renderer, Material[]>(new RendererComparer());
	List<GameObject> m_UIs = new List<GameObject>();
	
	private void BackupMaterial(AdventurerControll adventurer)
	{
		foreach (Renderer rend in adventurer.GetComponentsInChildren<Renderer>())
		{
			Material[] bak = rend.sharedMaterials;
			m_BackupMats.Add(rend, bak);
			
			List<Material> lis = new List<Material>();
			for (int i = 0; i < rend.sharedMaterials.Length; i++)
			{
				if (rend.sharedMaterials[i].name.StartsWith("FY/NpcOutline"))
					continue;
				
				// Outline materials are left out of the new array entirely, so the character shows
				// without them until OnDestroy restores the backup.
				lis.Add(m_BattleWnd.CreateTransparencyMaterial(rend.sharedMaterials[i]));
				//人物特效控制在自己的shader中实现，此处关闭掉相关keyword
				lis[lis.Count - 1].DisableKeyword("VERTEX_COLOR");
			}
			
			rend.sharedMaterials = lis.ToArray();
		}
		
		m_UIs.Add(adventurer.m_UITransform.gameObject);
	}
	
	protected override IEnumerator OnStart()
	{
		//备份人物模型材质
		BattleAI.AttackResult ar = m_Ar as BattleAI.AttackResult;
		for (int i = 0; i < m_BattleWnd.m_CreateBattle.heros.Length; i++)
		{
			if (ar.owner != i && m_BattleWnd.m_Adventurers[i].gameObject.activeInHierarchy && !ar.defenders.Contains(i))
			{
				BackupMaterial(m_BattleWnd.m_Adventurers[i]);
			}
		}
		for (int i = 0; i < m_BattleWnd.m_Enemys.Length; i++)
		{
			// Enemies are indexed after the heroes, so enemy i is heros.Length + i in owner and
			// defender indices.
			if (ar.owner != m_BattleWnd.m_CreateBattle.heros.Length + i && m_BattleWnd.m_Enemys[i].gameObject.activeInHierarchy && !ar.defenders.Contains(m_BattleWnd.m_CreateBattle.heros.Length + i))
			{
				BackupMaterial(m_BattleWnd.m_Enemys[i]);
			}
		}
		
		//消失
		float time = Time.time;
		while (Time.time - time < m_EffectData.nParam[0] / 1000f)
		{
			// t runs from 0 to 1 over nParam[0] ms and alpha is 1 - t, so halfway gives 0.5. A
			// zero duration skips the loop, so the division is never reached.
			float t = (Time.time - time) * 1000 / m_EffectData.nParam[0];
			Color col = new Color(1 - t, 1 - t, 1 - t, 1f);
			col = new Color(1, 1, 1, 1 - t);

			foreach (Renderer rend in m_BackupMats.Keys)
			{
				foreach (Material material in rend.sharedMaterials)
				{
					//特效mat不修改，控制在自己的shader中实现
					if (material.name.StartsWith("FY/NpcOutline"))
						continue;
					
					material.SetColor("_Color", col);
				}
			}
			
			yield return null;
		}
		
		//隐藏血条
		foreach (GameObject go in m_UIs)
		{
			go.SetActive(false);
		}
		
		//隐藏
		foreach (Renderer rend in m_BackupMats.Keys)
		{
			rend.enabled = false;
		}
		
		//关闭UI层阴影
		GData.m_CameraShadow.gameObject.SetActive(false);
		
		time = Time.time;
		while (Time.time - time < m_EffectData.nParam[1] / 1000f)
		{
			yield return null;
		}
		
		//显示血条
		foreach (GameObject go in m_UIs)
		{
			go.SetActive(true);
		}
		
		//显示
		foreach (Renderer rend in m_BackupMats.Keys)
		{
			rend.enabled = true;
		}
		
		//开启UI层阴影
		GData.m_CameraShadow.gameObject.SetActive(true);
		
		//出现
		time = Time.time;
		while (Time.time - time < m_EffectData.nParam[2] / 1000f)
		{
			float t = (Time.time - time) * 1000 / m_EffectData.nParam[2];
			Color col = new Color(t, t, t, 1f);
			col = new Color(1, 1, 1, t);
			
			foreach (Renderer rend in m_BackupMats.Keys)
			{
				foreach (Material material in rend.sharedMaterials)
				{
					//特效mat不修改，控制在自己的shader中实现
					if (material.name.StartsWith("FY/NpcOutline"))
						continue;
					
					material.SetColor("_Color", col);
				}
			}
			
			yield return null;
		}
		
		Destroy(this);
	}
	
	private void OnDestroy()
	{
		foreach (GameObject go in m_UIs)
		{
			go.SetActive(true);
		}
		
		foreach (KeyValuePair<Renderer, Material[]> mat in m_BackupMats)
		{
			mat.Key.enabled = true;
			foreach (Material material in mat.Key.sharedMaterials)
			{
				if (material.name.StartsWith("FY/NpcOutline"))
					continue;
				
				material.SetColor("_Color", Color.white);
			}
			// Color is reset to white on the copies before the original array is put back.
			mat.Key.sharedMaterials = mat.Value;
		}
	}
}
