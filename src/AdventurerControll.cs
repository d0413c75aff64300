/*
 * Drives one combatant on the battle screen. It loads and outlines the 3D model, keeps the HP bar
 * and overhead UI pinned to the model's screen position, and turns taps into enemy targeting or
 * hero skill casts. Enemy taps toggle the shared static g_Target index, then start a fade
 * coroutine on every active enemy so that only the chosen one shows its marker. Hero taps go
 * through ClickHero, which either casts at once or opens a prompt or comment window on the
 * BattleWnd. A cast encodes the hero index and g_Target into an order, saves it and runs
 * SkillCutin, whose static casting flag blocks the tap handlers until the cut-in ends and
 * BattleWnd.OnStart is started.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AdventurerControll : MonoBehaviour {

public	const int DEFAULT_FPS = 9;

	public string m_Atlas = string.Empty;
	public string m_pPrefix = string.Empty;

	public UnityEngine.Animation m_Model;
	public Transform m_UITransform;
	public UISprite m_HP;
	public UISprite m_WaitHP;
	public UILabel m_HPText;
	public UISprite m_Element;
	public bool m_bBoss;
	/// <summary>
	/// Full-health x scale of the HP bar, read in Awake; SetHP and GetHP both scale against it.
	/// </summary>
	float m_fScale;

	public UILabel m_Cooldown;
	public UISprite m_Target;

	public CDFlicker m_CDLabel;

	protected BattleWnd m_BattleWnd;

	public byte m_cElement;
	public int	m_nCooldown;
	public TELRELIN.GameData._MAGICDATA_ m_MagicData;

	public Vector3 ScaleBase = Vector3.one;

	/// <summary>
	/// Outline material created on first use in LoadModel and then shared by every instance and
	/// every renderer.
	/// </summary>
	public static Material g_OutlineMat;

	void Awake()
	{
		m_fScale = m_HP.transform.localScale.x;

		// g_Target is static, so each combatant that wakes clears the selection for all of them.
		g_Target = -1;
	}


	// Use this for initialization
	void Start () {
		m_BattleWnd = NGUITools.FindInParents<BattleWnd>(this.gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		
		if(m_Target != null && m_Target.gameObject.activeInHierarchy)
		{
			// Bobs the marker 10 units around a height of 120; sin(t·π) repeats every 2 seconds of
			// real time, so it keeps moving even while Time.timeScale is 0.
			m_Target.transform.localPosition = new Vector3(0, 120 + Mathf.Sin(Time.realtimeSinceStartup / 1 * Mathf.PI) * 10, 0);
		}

		// Projects the model's world position to the screen through the map camera, then back into
		// the foreground camera's world, so the HP UI sits over a model drawn by a different
		// camera.
		m_UITransform.position = GData.m_CameraForeground.camera.ScreenToWorldPoint(GData.m_CameraMap.camera.WorldToScreenPoint(this.transform.position));
		// Depth is flattened to 0 so the UI stays on the foreground plane whatever depth
		// ScreenToWorldPoint returned.
		m_UITransform.position = new Vector3(m_UITransform.position.x, m_UITransform.position.y, 0);

	}

	void OnEnable()
	{
		if(m_Target != null)
		{
			// Starting hidden at alpha 0 makes the next FocusTarget fade in over the full 0.3 s.
			m_Target.alpha = 0;
			m_Target.gameObject.SetActive(false);
		}
	}

	void OnDestroy()
	{
		DestroyModel();
	}

	void DestroyModel()
	{
		if(m_Model != null)
		{
			Destroy(m_Model.gameObject);
		}
	}

	public void LoadModel(string path)
	{
		DestroyModel();
		
		// When the path yields nothing, a fixed default prefab is loaded instead so that a model
		// is still shown.
		GameObject m_Go = GData.dataLoadManager.LoadObject( path);

		if (m_Go == null)
		{
			m_Go = GData.dataLoadManager.LoadObject("Data/mon2015/npc2015");
		}

		m_Model = (Instantiate(m_Go) as GameObject).GetComponent<UnityEngine.Animation>();
		m_Model.transform.parent = this.transform;
		m_Model.transform.localPosition = Vector3.zero;
		foreach(AnimationState state in m_Model)
		{
			// Only the clip named fp loops; every other clip clamps forever and holds its last
			// frame once played.
			state.wrapMode = state.name == "fp" ? WrapMode.Loop : WrapMode.ClampForever;
		}
		if(m_Model["fp"] != null)
		{
			m_Model.Play("fp");
		}

		foreach(SkinnedMeshRenderer r in m_Model.GetComponentsInChildren<SkinnedMeshRenderer>(true))
		{
			if(g_OutlineMat == null)
			{
				g_OutlineMat = new Material(Shader.Find("TELRELIN/NpcOutline"));
				g_OutlineMat.SetColor("_Color", new Color(0, 0, 0, 0.5f));
				g_OutlineMat.SetFloat("_Outline", 0.4f);
			}
			// Copies the renderer's materials and appends the outline material as an extra slot,
			// leaving the model's own materials in place.
			List<Material> luMat = new List<Material>(r.sharedMaterials);
			luMat.Add(g_OutlineMat);
			r.sharedMaterials = luMat.ToArray();
		}

		// Static meshes get the same outline slot as skinned ones.
		foreach(MeshRenderer r in m_Model.GetComponentsInChildren<MeshRenderer>(true))
		{
			if(g_OutlineMat == null)
			{
				g_OutlineMat = new Material(Shader.Find("TELRELIN/NpcOutline"));
				g_OutlineMat.SetColor("_Color", new Color(0, 0, 0, 0.5f));
				g_OutlineMat.SetFloat("_Outline", 0.4f);
			}
			List<Material> luMat = new List<Material>(r.sharedMaterials);
			luMat.Add(g_OutlineMat);
			r.sharedMaterials = luMat.ToArray();
		}

	}

	/// <summary>
	/// Ignored while any effect, rune elimination or change, cast or win is in progress. Otherwise
	/// tapping the enemy that is already selected clears g_Target to -1, and tapping another enemy
	/// selects it; e.g. with g_Target 1, tapping enemy 1 gives -1 and tapping enemy 2 gives 2.
	/// </summary>
	void ClickMonster()
	{
		if(m_BattleWnd.HasEffect() || m_BattleWnd.HasElementEffect()
		 || SkillOrderSet.g_Eliminating || SkillOrderSet.g_Changing || Casting || m_BattleWnd.m_Winning)
		{
			return;
		}
		// If this combatant is not in m_Enemys, the loop leaves i equal to the array length.
		int i = 0;
		for(; i < m_BattleWnd.m_Enemys.Length; ++i)
		{
			if(m_BattleWnd.m_Enemys[i] == this)
			{
				break;
			}
		}
		if(g_Target == i)
		{
			g_Target = -1;
		}
		else
		{
			g_Target = i;
		}
		
		
		
		
		// Every active enemy reacts, so the old target fades out while the new one fades in.
		// Inactive ones are skipped because Unity cannot start coroutines on inactive objects.
		i = 0;
		for(; i < m_BattleWnd.m_Enemys.Length; ++i)
		{
			if(!m_BattleWnd.m_Enemys[i].gameObject.activeInHierarchy)
			{
				continue;
			}
			if(g_Target == i)
			{
				m_BattleWnd.m_Enemys[i].StartCoroutine(m_BattleWnd.m_Enemys[i].FocusTarget(g_Target));
			}
			else
			{
				m_BattleWnd.m_Enemys[i].StartCoroutine(m_BattleWnd.m_Enemys[i].UnfocusTarget(g_Target));
			}		
		}

	}

	/// <summary>
	/// Fades the marker in over 0.3 s. The start time is backdated by the current alpha, so a
	/// half-faded marker (alpha 0.5) starts 0.15 s in and finishes in the remaining 0.15 s. The
	/// loop quits as soon as g_Target changes, leaving the newer coroutine in charge.
	/// </summary>
	IEnumerator FocusTarget(int target)
	{
		m_Target.gameObject.SetActive(true);

		float time = Time.time - 0.3f * m_Target.alpha;

		while(Time.time - time < 0.3f && g_Target == target)
		{
			m_Target.alpha = (Time.time - time) / 0.3f;
			yield return null;
		}
		
		// Snaps to fully visible only if the selection is still the one this run was started for.
		if(g_Target == target)
		{
			m_Target.alpha = 1;
		}
	}

	/// <summary>
	/// Mirror of FocusTarget: backdating by 1 − alpha means a fully visible marker fades over the
	/// whole 0.3 s, while an invisible one skips the loop and is deactivated at once.
	/// </summary>
	IEnumerator UnfocusTarget(int target)
	{
		float time = Time.time - 0.3f * (1 - m_Target.alpha);

		while(Time.time - time < 0.3f && g_Target == target)
		{
			m_Target.alpha = 1 - (Time.time - time) / 0.3f;
			yield return null;
		}

		// The marker is deactivated only if no newer selection took over during the fade.
		if(g_Target == target)
		{
			m_Target.gameObject.SetActive(false);
		}
	}



	/// <summary>
	/// Handles a tap on the hero button go. After the busy checks, bench slots and heroes without
	/// magic data are ignored. In the tutorial the cast happens directly. A positive CanCastMagic
	/// result or a non-zero cooldown opens the hero comment, with int.MinValue passed for the
	/// cooldown case. Otherwise the SystemCast preference, default 1, chooses between a yes/no
	/// confirmation (1) and an immediate cast (0).
	/// </summary>
	void ClickHero(GameObject go)
	{
		// The window is looked up here too in case Start has not yet set it.
		if(m_BattleWnd == null)
		{
			m_BattleWnd = NGUITools.FindInParents<BattleWnd>(this.gameObject);
		}
		if(m_BattleWnd.HasEffect() || m_BattleWnd.HasElementEffect()
		|| SkillOrderSet.g_Eliminating || SkillOrderSet.g_Changing || Casting || m_BattleWnd.m_Winning)
		{
			return;
		}

		if(go.GetComponent<Bench>() != null)
		{
			return;
		}

		// The tapped button's sprite name is passed on as the name for the comment window.
		string name = go.GetComponent<UISprite>().spriteName;

		int i = 0;
		for(; i < m_BattleWnd.m_Adventurers.Length; ++i)
		{
			if(m_BattleWnd.m_Adventurers[i] == this)
			{
				break;
			}
		}

		if(m_MagicData == null)
		{
			return;
		}
		
		if(GData.PlayerParams.IsTuturial())
		{
			m_BattleWnd.OnCast(go);
		}		
		else if(m_BattleWnd.m_BattleAI.CanCastMagic(i) > 0)
		{
			m_BattleWnd.OpenHeroComment(name, m_MagicData, m_BattleWnd.m_BattleAI.CanCastMagic(i), m_cElement);
		}
		else if(m_nCooldown != 0)
		{
			m_BattleWnd.OpenHeroComment(name, m_MagicData, int.MinValue, m_cElement);
		}
		else if(PlayerPrefs.GetInt("SystemCast", 1) == 1)
		{
			// String 240 is formatted with the magic's name and comment; confirming calls the
			// window's OnCast with the same button.
			CommonAskWnd askWnd = CommonAskWnd.CreateCommonYesNoWnd(string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(240).pString, m_MagicData.pName, m_MagicData.pComment), delegate(){ m_BattleWnd.OnCast(go); return true;}, null);
			askWnd.SetMarkVisible(false);
		}
		else if(PlayerPrefs.GetInt("SystemCast", 1) == 0)
		{
			m_BattleWnd.OnCast(go);
		}
	}

	/// <summary>
	/// Packs the hero index and target into one short: order = i·4 + target, then bitwise
	/// complement. A negative target asks the AI for an automatic one. Example: hero 1 and target 2
	/// give 6, which is returned as −7; any non-negative order comes back negative.
	/// </summary>
	short OrderCast(int i, int target)
	{
		if(target < 0)
		{
			target = m_BattleWnd.m_BattleAI.GetAutoTarget(i);
		}
		int order = i * 4 + target;

		return (short)(~order);
	}

	/// <summary>
	/// Returns true on every path, including when the cast is blocked, this hero is not in
	/// m_Adventurers, or the AI rejects the order.
	/// </summary>
	bool OnCast()
	{
		if(m_BattleWnd.HasEffect() || m_BattleWnd.HasElementEffect()
		|| SkillOrderSet.g_Eliminating || SkillOrderSet.g_Changing || Casting || m_BattleWnd.m_Winning)
		{
			return true;
		}

		int i = 0;
		for(; i < m_BattleWnd.m_Adventurers.Length; ++i)
		{
			if(m_BattleWnd.m_Adventurers[i] == this)
			{
				break;
			}
		}

		if(i >= m_BattleWnd.m_Adventurers.Length)
		{
			return true;
		}

		if(!m_BattleWnd.m_BattleAI.LoadOrder(OrderCast(i, g_Target)))
		{
			return true;
		}
		// The order is saved before the cut-in starts, and the cut-in coroutine runs on the window
		// rather than on this combatant.
		m_BattleWnd.SaveOrder();

		m_BattleWnd.StartCoroutine(SkillCutin(true));
		return true ;
	}

	/// <summary>
	/// Index into m_Enemys of the selected enemy, shared by all combatants; -1 means none, and
	/// OrderCast then picks an automatic target.
	/// </summary>
	public static int g_Target = 0;

	/// <summary>
	/// Sets the bar width to base scale × now / max; with base 200, now 30 and max 120 the x scale
	/// becomes 50. The optional wait bar gets the same fraction as fillAmount, and the label shows
	/// the raw current value.
	/// </summary>
	public void SetHP(long now, long max)
	{
		// If the base is still zero, it is read from the bar now.
		if(m_fScale == 0) m_fScale = m_HP.transform.localScale.x;
		m_HP.transform.localScale = new Vector3(m_fScale * now / max, m_HP.transform.localScale.y, m_HP.transform.localScale.z );
		
		if(m_WaitHP != null)
		{
			m_WaitHP.fillAmount =  (float) now / (float)max;
		}

		m_HPText.text = now.ToString();
	}

	/// <summary>
	/// Returns the current fraction of full width, e.g. 50 / 200 = 0.25.
	/// </summary>
	public float GetHP()
	{
		return m_HP.transform.localScale.x / m_fScale;
	}

	/// <summary>
	/// Static, so while any combatant's cut-in runs, every combatant's tap handlers return early.
	/// </summary>
	static bool m_Casting = false;
	public static bool Casting{ get{return m_Casting;}}
	/// <summary>
	/// Sets the casting flag and dims every rune. If the SystemEffect preference is non-zero, it
	/// plays the cut-in. It then clears the flag, starts the window's OnStart and restores the
	/// runes. With effects off, all of this happens in the same frame.
	/// </summary>
	public IEnumerator SkillCutin(bool showname)
	{
		m_Casting = true;
		m_BattleWnd.UpdateHeroUIColor();


			for(int i = 0; i < SkillOrderSet.g_Runes.Length; ++i)
			{
				SkillOrderSet.g_Runes[i].m_Icon.color = Color.gray;
			}
		
		
		if(PlayerPrefs.GetInt("SystemEffect", 1) != 0)
		{
			AudioClip clip = GData.dataLoadManager.LoadAsAudioClip("Data/snd907");
			if(clip != null)
			{
				NGUITools.PlaySound(clip);
			}

			// Resting transforms are captured so that each phase can animate relative to them and
			// restore them exactly.
			Vector3 motionScale = m_BattleWnd.m_SkillMotion.transform.localScale;
			Vector3 headPos0 = m_BattleWnd.m_SkillHead0.transform.localPosition;
			Vector3 headPos1 = m_BattleWnd.m_SkillHead1.transform.localPosition;
			Vector3 backgroundScale = m_BattleWnd.m_SkillBackground.transform.localScale;
			Vector3 namePos = m_BattleWnd.m_SkillName.transform.localPosition;

			// Portrait atlas comes from m_Atlas, falling back to a fixed default atlas when that
			// does not load.
			GameObject Atlas = GData.dataLoadManager.LoadObject( m_Atlas);

			if (Atlas == null)
			{
				Atlas = GData.dataLoadManager.LoadObject("Data/mon2015/mon2015");
			}

			m_BattleWnd.m_SkillHead0.atlas = Atlas.GetComponent<UIAtlas>();
			m_BattleWnd.m_SkillHead0.spriteName = m_pPrefix + "head";
			m_BattleWnd.m_SkillHead0.MakePixelPerfect();
			m_BattleWnd.m_SkillHead1.atlas = m_BattleWnd.m_SkillHead0.atlas;
			m_BattleWnd.m_SkillHead1.spriteName = m_pPrefix + "head";
			m_BattleWnd.m_SkillHead1.MakePixelPerfect();
			m_BattleWnd.m_SkillName.text = m_MagicData.pName;
			
			m_BattleWnd.m_SkillMotion.gameObject.SetActive(true);
			m_BattleWnd.m_SkillHead0.gameObject.SetActive(true);
			m_BattleWnd.m_SkillHead1.gameObject.SetActive(true);
			m_BattleWnd.m_SkillBackground.gameObject.SetActive(true);
			m_BattleWnd.m_SkillName.gameObject.SetActive(showname);
			
			// Entry phase over 0.1 s: the motion layer shrinks from 2× to 1×, both heads slide in
			// from 1280 units left, the background grows vertically from 0, and the name slides in
			// from 1024 units right.
			float time = Time.time;
			while(Time.time - time < 0.2f * 0.5f)
			{	
				m_BattleWnd.m_SkillMotion.transform.localScale = motionScale * Mathf.Lerp(2, 1, (Time.time - time) / (0.2f * 0.5f));
				m_BattleWnd.m_SkillHead0.transform.localPosition = headPos0 + Vector3.left * Mathf.Lerp(1280, 0, (Time.time - time)/ (0.2f* 0.5f));
				m_BattleWnd.m_SkillHead1.transform.localPosition = headPos1 + Vector3.left * Mathf.Lerp(1280, 0, (Time.time - time)/ (0.2f* 0.5f));
				m_BattleWnd.m_SkillBackground.transform.localScale = Vector3.Scale(backgroundScale, new Vector3(1, (Time.time - time)/ (0.2f* 0.5f), 1));
				m_BattleWnd.m_SkillName.transform.localPosition = namePos + Vector3.right * Mathf.Lerp(1024, 0, (Time.time - time)/ (0.2f* 0.5f));
				yield return null;
			}
			// The loop exits before the interpolation reaches exactly 1, so every value is snapped
			// to rest.
			m_BattleWnd.m_SkillMotion.transform.localScale = motionScale;
			m_BattleWnd.m_SkillHead0.transform.localPosition = headPos0;
			m_BattleWnd.m_SkillHead1.transform.localPosition = headPos1;
			m_BattleWnd.m_SkillBackground.transform.localScale = backgroundScale;
			m_BattleWnd.m_SkillName.transform.localPosition = namePos;
			
			
			// Two 0.2 s waits hold the cut-in on screen for 0.4 s.
			yield return new WaitForSeconds(0.2f);
			
			yield return new WaitForSeconds(0.2f);
			
			// Exit phase over 0.2 s: the motion layer scales from 2× to 4×, the heads leave 1280
			// units to the right, the background collapses and the name leaves 1024 units to the
			// left.
			time = Time.time;
			while(Time.time - time < 0.2f)
			{
				m_BattleWnd.m_SkillMotion.transform.localScale = motionScale * Mathf.Lerp(2, 4, (Time.time - time)/ 0.2f);
				m_BattleWnd.m_SkillHead0.transform.localPosition = headPos0 + Vector3.right * 1280 * (Time.time - time)/ 0.2f;
				m_BattleWnd.m_SkillHead1.transform.localPosition = headPos1 + Vector3.right * 1280 * (Time.time - time)/ 0.2f;
				m_BattleWnd.m_SkillBackground.transform.localScale = Vector3.Scale(backgroundScale, new Vector3(1, 1 - (Time.time - time)/ 0.2f, 1));
				m_BattleWnd.m_SkillName.transform.localPosition = namePos + Vector3.left * 1024 * (Time.time - time)/ 0.2f;
				yield return null;
			}
			// Transforms are reset before hiding so the next cut-in starts from the resting
			// layout.
			m_BattleWnd.m_SkillMotion.transform.localScale = motionScale;
			m_BattleWnd.m_SkillHead0.transform.localPosition = headPos0;
			m_BattleWnd.m_SkillHead1.transform.localPosition = headPos1;
			m_BattleWnd.m_SkillBackground.transform.localScale = backgroundScale;
			m_BattleWnd.m_SkillName.transform.localPosition = namePos;
			
			m_BattleWnd.m_SkillMotion.gameObject.SetActive(false);
			m_BattleWnd.m_SkillHead0.gameObject.SetActive(false);
			m_BattleWnd.m_SkillHead1.gameObject.SetActive(false);
			m_BattleWnd.m_SkillBackground.gameObject.SetActive(false);
			m_BattleWnd.m_SkillName.gameObject.SetActive(false);

		}

		m_Casting = false;
		
		m_BattleWnd.StartCoroutine(m_BattleWnd.OnStart());
		// Undoes the gray tint applied at the start, whether or not the cut-in was shown.
		for(int i = 0; i < SkillOrderSet.g_Runes.Length; ++i)
		{
			SkillOrderSet.g_Runes[i].m_Icon.color = Color.white;
		}
	}
}
