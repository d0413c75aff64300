/*
 * Runs a board of ten rune slots. Each rune registers itself by slot index in static arrays.
 * Pressing a rune starts a chain, and dragging adds further runes of a type already in the chain.
 * Releasing over a hero head packs the chain, the head and a target into a short order. The battle
 * AI must accept that order with a rune result before the chained runes are animated out and given
 * new types. The g_Eliminating and g_Changing flags keep those animations from overlapping each
 * other or a new order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillOrderSet : MonoBehaviour
{	
	/// <summary>
	/// m_Index must already be set, since it picks both the registry slot and the rest position
	/// that Spring, ChangeRune and EliminateRune return the rune to.
	/// </summary>
	void Awake()
	{
		g_Runes[m_Index] = this;
		g_Pos[m_Index] = this.transform.localPosition;
		g_BattleWnd = NGUITools.FindInParents<BattleWnd>(this.gameObject);
		m_Icon       = this.GetComponent<UISprite>();
	}
	
	void OnDestroy()
	{
		g_Runes[m_Index] = null;
	}
	
	public static void OnBattleWndDestroy()
	{
	}
	
	/// <summary>
	/// Runes in the order they joined the chain; a rune's place here sets its stacking offset, and
	/// leaving the list ends its Dragging loop.
	/// </summary>
	static List<SkillOrderSet> g_LinkedRunes = new List<SkillOrderSet>();
	public static SkillOrderSet[] g_Runes   = new SkillOrderSet[10];
	public static Vector3[] g_Pos           = new Vector3[10];
	/// <summary>
	/// OnPress refuses new orders while either flag is set.
	/// </summary>
	public static bool g_Changing           = false;
	public static bool g_Eliminating        = false;
	static BattleWnd g_BattleWnd;
	
	/// <summary>
	/// Follows the drag ray until this rune leaves g_LinkedRunes, which happens on ResetLinkRune,
	/// on an accepted order, or when ChangeRune targets its slot.
	/// </summary>
	IEnumerator Dragging()
	{
		g_LinkedRunes.Add(this) ;
		NGUITools.PlaySound(GData.dataLoadManager.LoadAsAudioClip("Data/snd" + (g_LinkedRunes.Count == 1 ? 931 : 932)));
		float start = Time.realtimeSinceStartup;
		while((g_LinkedRunes.IndexOf(this) >= 0))
		{
			// Vector3.Lerp clamps the factor, so the rune is halfway to the ray origin at 0.15 s
			// and sits on it from 0.3 s.
			float factor = (Time.realtimeSinceStartup - start) / 0.3f;
			this.transform.localPosition = Vector3.Lerp(g_Pos[this.m_Index], g_DraggingRay.origin, factor);
			int index = g_LinkedRunes.IndexOf(this);
			// The third rune (index 2) is shifted +10 in x and -10 in y and sits at rest z - 48.
			this.transform.localPosition = new Vector3(this.transform.localPosition.x + index * 5,
												   	   this.transform.localPosition.y - index * 5, 
												   	   g_Pos[this.m_Index].z - 50 + index);
			yield return null;
		}
	}
	
	private IEnumerator Spring()
	{
		Vector3 pos = this.transform.localPosition;
		float time = Time.realtimeSinceStartup;
		while(Time.realtimeSinceStartup - time < 0.2f)
		{
			float t = (Time.realtimeSinceStartup - time) / 0.2f;
			this.transform.localPosition = Vector3.Lerp(pos, g_Pos[m_Index], t);
			yield return null;
		}
		
		this.transform.localPosition = g_Pos[m_Index];
	}
	
	/// <summary>
	/// Release turns the chain into an order only over a hero head while no effect, elimination,
	/// change or cast is running; otherwise every chained rune springs back.
	/// </summary>
	void OnPress(bool press)
	{
		if(g_BattleWnd.m_Winning) return;
		if(press)
		{
			g_DraggingRay = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
			StartCoroutine(Dragging());
		}
		else
		{
			if(g_LinkedRunes.Count <= 0) return;
			int target = RaycastHeroHead();
			if(target >= 0 && !g_BattleWnd.HasEffect() && !g_BattleWnd.HasElementEffect() && !g_Eliminating && !g_Changing  && !AdventurerControll.Casting)
			{
				short order = GetCurrentRuneOrder(target, AdventurerControll.g_Target);
				// Any outcome other than a loaded order whose first result is a RuneResult undoes
				// the chain.
				if(!g_BattleWnd.m_BattleAI.LoadOrder(order) || g_BattleWnd.m_BattleAI.m_ActionResules.Count <= 0 || !(g_BattleWnd.m_BattleAI.m_ActionResules[0] is BattleAI.RuneResult))
				{
					ResetLinkRune();
					return;
				}
				else
				{
					 g_BattleWnd.SaveOrder();
					 BattleAI.RuneResult ar = g_BattleWnd.m_BattleAI.m_ActionResules[0] as BattleAI.RuneResult;
					 // Clearing the chain ends every Dragging loop and leaves the runes in place
					 // for EliminateRune to reset.
					 g_LinkedRunes.Clear();
					 // EliminateRune is static, so the battle window hosts it.
					 g_BattleWnd.StartCoroutine(EliminateRune(order, ar));
					 g_BattleWnd.StartCoroutine(g_BattleWnd.OnStart());
					 return;
				}
			}
			else
			{
				ResetLinkRune();
			}
		}
	}
	
	private HashSet<int> GetAvailableRune()
	{
		HashSet<int> result = new HashSet<int>();
		foreach(SkillOrderSet ui in g_LinkedRunes)
		{
			result.Add(ui.m_Type);
		}
		return result;
	}
	
	static Ray g_DraggingRay;
	/// <summary>
	/// Each drag event moves the ray that Dragging follows. It adds at most one rune: the first one
	/// not yet chained whose type is already in the chain and whose collider the ray hits.
	/// </summary>
	void OnDrag(Vector2 delta)
	{
		g_DraggingRay = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
		HashSet<int> available = GetAvailableRune();
		for(int i = 0; i < g_Runes.Length; i++)
		{
			if(g_LinkedRunes.Contains(g_Runes[i])) continue;
			if(!available.Contains(g_Runes[i].m_Type)) continue;
			RaycastHit ihit;
			if(!g_Runes[i].collider.Raycast(g_DraggingRay, out ihit, float.MaxValue)) continue;
			StartCoroutine(g_Runes[i].Dragging());
			break;
		}
	}
	
	/// <summary>
	/// Bits from 5 up mark chained slots, the head is shifted by 2, and the target fills the low
	/// bits. A negative target is replaced by the AI's auto target. Example: slots 0 and 2, head 1
	/// and target 3 give 32 | 128 | 4 | 3 = 167.
	/// </summary>
	public static short GetCurrentRuneOrder(int head, int target)
	{
		short order = 0;
		foreach(SkillOrderSet ui in g_LinkedRunes)
		{
			order |= (short)(32 << ui.m_Index);
		}
		if(target < 0) 
		{
			target  = g_BattleWnd.m_BattleAI.GetAutoTarget(head);
		}
		order |= (short)(head << 2);
		order |= (short)(target);
		return order;
	}
	
	public static void ResetLinkRune()
	{
		NGUITools.PlaySound(GData.dataLoadManager.LoadAsAudioClip("Data/snd933"));
		foreach(SkillOrderSet ui in g_LinkedRunes)
		{
			ui.StartCoroutine(ui.Spring());
		}
		g_LinkedRunes.Clear();
	}
	
	/// <summary>
	/// Skips heads that carry a Bench component and returns -1 when no head is hit.
	/// </summary>
	public static int RaycastHeroHead()
	{
		RaycastHit ihit; Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
		for(int i = 0; i < g_BattleWnd.m_HeroHead.Length; i++)
		{
			if(g_BattleWnd.m_HeroHead[i].GetComponent<Bench>() == null)
			{
				if(g_BattleWnd.m_HeroHead[i].collider.Raycast(ray, out ihit, float.MaxValue)) return i;
			}
		}
		return -1;
	}
	
	public UISprite m_Icon;
	public int m_Index;
	int m_Type;
	/// <summary>
	/// Also picks the icon; for example, value 2 gives sprite "0050".
	/// </summary>
	public int Type{set{
		m_Type = value;
		m_Icon.spriteName = (48+value).ToString("0000");
	}}
	/// <summary>
	/// Shrinks the target icons for 0.2 s and pauses 0.2 s. It then assigns every slot its type
	/// from ar.runes and grows the targets back for 0.2 s. The particles are destroyed 0.4 s after
	/// the flag clears.
	/// </summary>
	public static IEnumerator ChangeRune(BattleAI.RuneResult ar)
	{
		if(ar.targets == null || ar.targets.Count <= 0) yield break;
		while(g_Eliminating) yield return null;
		g_Changing = true;
		g_BattleWnd.UpdateHeroUIColor();
		string[,] paths = new string[,]{{string.Empty, string.Empty,       string.Empty,       string.Empty,      string.Empty,       string.Empty},
										{string.Empty, string.Empty,       "Data/par1051/par1051", "Data/par1050/par1050", "Data/par1052/par1052", "Data/par1053/par1053"},
										{string.Empty, "Data/par1058/par1058", string.Empty,       "Data/par1059/par1059", "Data/par1060/par1060", "Data/par1061/par1061"},
										{string.Empty, "Data/par1054/par1054", "Data/par1055/par1055", string.Empty,       "Data/par1056/par1056", "Data/par1057/par1057"},
										{string.Empty, "Data/par1062/par1062", "Data/par1064/par1064", "Data/par1063/par1063", string.Empty,       "Data/par1065/par1065"},
										{string.Empty, "Data/par1066/par1066", "Data/par1068/par1068", "Data/par1067/par1067", "Data/par1069/par1069", string.Empty}};
		List<ParticleSystem> pars = new List<ParticleSystem>();
		for(int i = 0; i < ar.targets.Count; i++)
		{
			// The table is indexed by the current type and the new type; m_Type still holds the
			// old type because Type is only reassigned further down.
			GameObject go = GData.dataLoadManager.LoadObject(paths[g_Runes[ar.targets[i]].m_Type, ar.runes[ar.targets[i]]]);
			if(go == null) continue;
			NGUITools.SetLayer(go, GData.m_CameraForeground.gameObject.layer);
			pars.Add(Instantiate(go.GetComponent<ParticleSystem>()) as ParticleSystem);
			pars[pars.Count - 1].transform.parent = g_Runes[0].transform.parent;
			pars[pars.Count - 1].transform.localPosition = g_Pos[ar.targets[i]] + Vector3.back * 10;
		}
		
		float time = Time.realtimeSinceStartup;
		while(Time.realtimeSinceStartup - time < 0.2f)
		{
			for(int i = 0; i < ar.targets.Count; i++)
			{
				// MakePixelPerfect restores native size first, so the factor applies to that size
				// instead of compounding; at 0.1 s the icon is half size.
				g_Runes[ar.targets[i]].m_Icon.MakePixelPerfect();
				g_Runes[ar.targets[i]].m_Icon.transform.localScale = g_Runes[ar.targets[i]].m_Icon.transform.localScale * (1 - (Time.realtimeSinceStartup - time) / 0.2f);
			}
			yield return null;
		}
		
		yield return new WaitForSeconds(0.2f);
		
		for(int i = 0; i < g_LinkedRunes.Count; i++)
		{
			// i-- keeps the entry after a RemoveAt from being skipped.
			if(!ar.targets.Contains(g_LinkedRunes[i].m_Index)) continue;
			g_LinkedRunes[i].transform.localPosition = g_Pos[g_LinkedRunes[i].m_Index];
			g_LinkedRunes.RemoveAt(i--);
		}
		
		for(int i = 0; i < ar.runes.Length; i++)
		{
			g_Runes[i].Type = ar.runes[i];
		}
		
		time = Time.realtimeSinceStartup;
		while(Time.realtimeSinceStartup - time < 0.2f)
		{
			for(int i = 0; i < ar.targets.Count; i++)
			{
				g_Runes[ar.targets[i]].m_Icon.MakePixelPerfect();
				g_Runes[ar.targets[i]].m_Icon.transform.localScale = g_Runes[ar.targets[i]].m_Icon.transform.localScale * (Time.realtimeSinceStartup - time) / 0.2f;
			}
			yield return null;
		}
		
		for(int i = 0; i < ar.targets.Count; i++)
		{
			g_Runes[ar.targets[i]].m_Icon.MakePixelPerfect();
		}
		
		g_Changing = false;
		g_BattleWnd.UpdateHeroUIColor();
		
		yield return new WaitForSeconds(0.4f);
		foreach(ParticleSystem par in pars)
		{
			if(par != null)	Destroy(par.gameObject);
		}
	}
	
	/// <summary>
	/// The marked runes shrink for 0.2 s. Then every slot takes its new type and rest position, and
	/// the marked icons grow back.
	/// </summary>
	public static IEnumerator EliminateRune(short order, BattleAI.RuneResult ar)
	{
		g_Eliminating = true;
		g_BattleWnd.UpdateHeroUIColor();
		List<SkillOrderSet> eliminates = new List<SkillOrderSet>();
		// Drops the head and target bits: 167 becomes 5, which marks slots 0 and 2.
		order >>= (5);
		for(int i = 0; i < g_Runes.Length; i++) 
		{
			if((order & (1 << i)) != 0) eliminates.Add(g_Runes[i]);
		}
		float time = Time.realtimeSinceStartup;
		while(Time.realtimeSinceStartup - time < 0.2f)
		{
			for(int i = 0; i < eliminates.Count; i++)
			{
				eliminates[i].m_Icon.MakePixelPerfect();
				eliminates[i].m_Icon.transform.localScale = eliminates[i].m_Icon.transform.localScale * (1 - (Time.realtimeSinceStartup - time) / 0.2f);
			}
			yield return null;
		}
		for(int i = 0; i < g_Runes.Length; i++)
		{
			g_Runes[i].Type = ar.runes[i];
			g_Runes[i].transform.localPosition = g_Pos[i];
		}
		for(int i = 0; i < eliminates.Count; i++)
		{
			eliminates[i].m_Icon.transform.localScale= new Vector3(0.01f, 0.01f, 1);
		}
		// The clock is not restarted, so this phase lasts only until 0.3 s after the shrink began.
		while(Time.realtimeSinceStartup - time < 0.3f)
		{
			for(int i = 0; i < eliminates.Count; i++)
			{
				eliminates[i].m_Icon.MakePixelPerfect();
				eliminates[i].m_Icon.transform.localScale = eliminates[i].m_Icon.transform.localScale * (Time.realtimeSinceStartup - time) / 0.2f;
			}
			yield return null;
		}
		for(int i = 0; i < eliminates.Count; i++) 
		{
			eliminates[i].m_Icon.MakePixelPerfect();
		}
		g_Eliminating = false;
		g_BattleWnd.UpdateHeroUIColor();
	}
	
}
