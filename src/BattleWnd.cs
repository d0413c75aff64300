/*
 * Runs one battle screen from server setup to the final result. M2C_CreateBattle stores the server
 * response, fills the hero and enemy slots, builds a BattleAI, replays any orders saved for the
 * same seed, and draws the starting HP, SP, boost, rune and buff state. Player input (OnCast,
 * Boosting, revive tickets) turns into short order codes that go to BattleAI.LoadOrder and are
 * saved to PlayerPrefs. OnStart then steps BattleAI.ExecuteMain, turns each ActionResult into
 * timed EffectBase components in m_Effects, and waits until they finish. When a side has won,
 * YouWin or YouLose plays the ending and waits for the order list to be posted or for a revive.
 */
using Facebook;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class BattleWnd : BaseWnd
{
	/// <summary>
	/// Set in Awake to the most recently woken instance; nothing here clears it.
	/// </summary>
	public static BattleWnd g_Instance = null;

	public MeshRenderer m_Map;

	public Transform m_BattleMainScreen;

	public UILabel m_DropCount;

	public UILabel m_GainMoney;

	public UILabel m_RoundText;

	public UILabel m_RaidBossRoundText;

	public Transform m_Gear;

	public float m_RotateSpeed = 0.5f;

	public Transform m_BackgroundChange;

	/// <summary>
	/// Hero slots. Index i matches response.heros[i], and the same index is used for m_HeroHead,
	/// m_HeroSP and m_HeroCastTips.
	/// </summary>
	public AdventurerControll[] m_Adventurers;

	/// <summary>
	/// Enemy slots. A combined combatant index maps here as index minus m_CreateBattle.heros.Length
	/// (see GetControllByIndex).
	/// </summary>
	public AdventurerControll[] m_Enemys;

	public UISprite[] m_HeroHead;

	public UILabel[] m_HeroSP;

	public UISprite m_ElementBackground;

	public UISprite[] m_ElementBall;

	public UISprite m_Boost;

	/// <summary>
	/// True from the start of BoostEffect until the OnStart pass it launches has finished.
	/// </summary>
	public bool m_IsBoost;

	/// <summary>
	/// Created lazily by the first SetBoost call and shown only while the boost gauge is exactly
	/// full.
	/// </summary>
	private ParticleSystem m_BoostFull;

	private ParticleSystem m_BoostUse;

	public UILabel m_CachedHP;

	public UISprite m_CachedDrop;

	public UISprite m_CachedElement;

	public UISprite m_CachedAtkIcon;

	public UISprite m_CachedDefIcon;

	public UISprite m_CachedUpArrow;

	public UISprite m_CachedDownArrow;

	public UILabel m_CachedBuffLabel;

	/// <summary>
	/// One container per hero slot. M2C_CreateBattle puts the cast-tip particles under it, and
	/// SetCastTip toggles it.
	/// </summary>
	public GameObject[] m_HeroCastTips = new GameObject[5];

	[HideInInspector]
	public GameObject m_SkillBackground;

	[HideInInspector]
	public UISprite m_SkillBlin;

	[HideInInspector]
	public UISprite m_SkillHead0;

	[HideInInspector]
	public UISprite m_SkillHead1;

	[HideInInspector]
	public UISprite m_SkillMotion;

	[HideInInspector]
	public UILabel m_SkillName;

	public GameObject m_HeroCommentBase;

	public UISprite m_HeroCommentPhoto;

	public UILabel m_HeroCommentTitle;

	public UILabel m_HeroComment;

	public GameObject[] m_HeroCommentBallGO = new GameObject[4];

	public UISprite[] m_HeroCommentBall = new UISprite[4];

	/// <summary>
	/// Template that M2C_BattleReborn clones when the server answers a revive request with ticket
	/// 0.
	/// </summary>
	public TELRELIN.BuyPointControll m_BuyPoint;

	public UISprite[] m_BoostBG = new UISprite[4];

	public UISprite[] m_BoostPhoto = new UISprite[4];

	/// <summary>
	/// Set by M2C_CreateBattle. Start reads its Background path, so this must be filled before
	/// Start runs.
	/// </summary>
	[HideInInspector]
	public _POINTDATA_ m_PointData;

	public BattleAI m_BattleAI;

	/// <summary>
	/// Map camera rotation, look-at and distance as they were in Awake. OnDisable puts them back
	/// after the boss and victory camera moves.
	/// </summary>
	private Quaternion m_MapStartRotation;

	private Vector3 m_MapStartLookAt;

	private float m_MapStartDistance;

	public GameObject m_BoostGO;

	/// <summary>
	/// True while a win or lose ending is waiting to be dismissed. SendBattleFinish,
	/// M2C_BattleReborn or the arrival of CalculationWnd clear it. Start hides the ending sprites
	/// only while it is false.
	/// </summary>
	private bool m_FinishWinLose;

	public GameObject m_Win1;

	public GameObject m_Lose;

	public GameObject[] m_YOUWIN = new GameObject[12];

	public UISprite[] m_YOULOSE = new UISprite[3];

	/// <summary>
	/// True when the point's Group equals 20001. InitMonster then builds enemies from the enemy
	/// heroes in the battle param instead of monster data.
	/// </summary>
	private bool m_isPVP;

	public int m_ComboCount;

	public GameObject m_ComboGO;

	public UISprite m_TensCombo;

	public UISprite m_SingleCombo;

	public UISprite m_Combo;

	/// <summary>
	/// Server response for this battle. heros.Length is the line between hero and enemy indices
	/// everywhere in this class, seed keys the saved orders, and reborn_ticket grows with each
	/// revive.
	/// </summary>
	public M2C_CreateBattle m_CreateBattle;

	public GameObject m_FinishCollider;

	/// <summary>
	/// Set while YouWin runs its animation. Boosting is refused while either of these flags is set.
	/// </summary>
	public bool m_Winning;

	/// <summary>
	/// Set once YouWin has finished its reveal. It stays set, so boosting stays locked after a win.
	/// </summary>
	public bool m_Winning2;

	/// <summary>
	/// Effects of the current ExecuteMain step. OnStart clears it before each step and polls it
	/// with EnableEffects and HasEffect.
	/// </summary>
	public List<EffectBase> m_Effects = new List<EffectBase>();

	/// <summary>
	/// Transparent copies of materials, keyed by the source material's name. OnDestroy destroys
	/// them because they are created at runtime.
	/// </summary>
	private SortedList<string, Material> m_TransparencyMats = new SortedList<string, Material>();

	protected void Awake()
	{
		BattleWnd.g_Instance = this;
		// The map camera's state is captured here, before Start and any battle code can move it.
		CameraControll component = GData.m_CameraMap.GetComponent<CameraControll>();
		this.m_MapStartRotation = component.transform.rotation;
		this.m_MapStartLookAt = component.m_LookAt;
		this.m_MapStartDistance = component.m_Distance;
	}

	protected IEnumerator Start()
	{
		// Battle time runs 1.5 times faster. OnDisable and YouWin set it back to 1.
		Time.timeScale = 1.5f;
		// Instantiates the background mesh named by the point data and parents it under the main
		// battle screen at the world origin.
		this.m_Map = ((GameObject)UnityEngine.Object.Instantiate(GData.dataLoadManager.LoadObject(this.m_PointData.Background))).GetComponent<MeshRenderer>();
		this.m_Map.transform.parent = this.m_BattleMainScreen.transform;
		this.m_Map.transform.position = Vector3.zero;
		// Waits one frame before swapping cameras, so the new map mesh exists before the map and
		// shadow cameras take over.
		yield return null;
		GData.m_CameraBackground.gameObject.SetActive(false);
		GData.m_CameraMain.gameObject.SetActive(false);
		GData.m_CameraShadow.gameObject.SetActive(true);
		GData.m_CameraMap.gameObject.SetActive(true);
		// If M2C_CreateBattle already started a win or lose ending (the saved orders finished the
		// battle), its sprites are left alone instead of being hidden here.
		if (!this.m_FinishWinLose)
		{
			GameObject[] winObjects = this.m_YOUWIN;
			for (int i = 0; i < winObjects.Length; i++)
			{
				GameObject go = winObjects[i];
				go.SetActive(false);
			}
			UISprite[] loseSprites = this.m_YOULOSE;
			for (int i = 0; i < loseSprites.Length; i++)
			{
				UISprite sprite = loseSprites[i];
				sprite.gameObject.SetActive(false);
			}
		}
		this.m_ComboCount = 0;
		if (this.m_ComboGO)
		{
			this.m_ComboGO.SetActive(false);
		}
		yield break;
	}

	private void LateUpdate()
	{
		// Refits the orthographic shadow camera every frame to enclose all skinned meshes on its
		// layer. First it is reset to distance 0 looking at the origin, so the fit always starts
		// from the same base placement.
		CameraControll component = GData.m_CameraShadow.GetComponent<CameraControll>();
		component.m_Distance = 0f;
		component.m_LookAt = Vector3.zero;
		component.Apply();
		// min and max start at opposite extremes, so the first corner transformed sets both.
		Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
		Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
		SkinnedMeshRenderer[] renderers = this.m_BattleMainScreen.GetComponentsInChildren<SkinnedMeshRenderer>();
		for (int i = 0; i < renderers.Length; i++)
		{
			SkinnedMeshRenderer skinnedMeshRenderer = renderers[i];
			// Only renderers on the shadow camera's own layer count toward the fitted box.
			if (skinnedMeshRenderer.gameObject.layer == GData.m_CameraShadow.gameObject.layer)
			{
				// All eight corners of each world-space bounds box go into camera space, and a
				// running min/max gives a box aligned to the camera's axes. The same pattern
				// repeats for the other seven corners below.
				Vector3 corner = GData.m_CameraShadow.worldToCameraMatrix * skinnedMeshRenderer.bounds.min;
				max = Vector3.Max(max, corner);
				min = Vector3.Min(min, corner);
				corner = GData.m_CameraShadow.worldToCameraMatrix * new Vector3(skinnedMeshRenderer.bounds.min.x, skinnedMeshRenderer.bounds.min.y, skinnedMeshRenderer.bounds.max.z);
				max = Vector3.Max(max, corner);
				min = Vector3.Min(min, corner);
				corner = GData.m_CameraShadow.worldToCameraMatrix * new Vector3(skinnedMeshRenderer.bounds.min.x, skinnedMeshRenderer.bounds.max.y, skinnedMeshRenderer.bounds.min.z);
				max = Vector3.Max(max, corner);
				min = Vector3.Min(min, corner);
				corner = GData.m_CameraShadow.worldToCameraMatrix * new Vector3(skinnedMeshRenderer.bounds.min.x, skinnedMeshRenderer.bounds.max.y, skinnedMeshRenderer.bounds.max.z);
				max = Vector3.Max(max, corner);
				min = Vector3.Min(min, corner);
				corner = GData.m_CameraShadow.worldToCameraMatrix * new Vector3(skinnedMeshRenderer.bounds.max.x, skinnedMeshRenderer.bounds.min.y, skinnedMeshRenderer.bounds.min.z);
				max = Vector3.Max(max, corner);
				min = Vector3.Min(min, corner);
				corner = GData.m_CameraShadow.worldToCameraMatrix * new Vector3(skinnedMeshRenderer.bounds.max.x, skinnedMeshRenderer.bounds.min.y, skinnedMeshRenderer.bounds.max.z);
				max = Vector3.Max(max, corner);
				min = Vector3.Min(min, corner);
				corner = GData.m_CameraShadow.worldToCameraMatrix * new Vector3(skinnedMeshRenderer.bounds.max.x, skinnedMeshRenderer.bounds.max.y, skinnedMeshRenderer.bounds.min.z);
				max = Vector3.Max(max, corner);
				min = Vector3.Min(min, corner);
				corner = GData.m_CameraShadow.worldToCameraMatrix * skinnedMeshRenderer.bounds.max;
				max = Vector3.Max(max, corner);
				min = Vector3.Min(min, corner);
			}
		}
		// Centre and half-size of the box in camera space. The centre goes back to world space and
		// becomes the new look-at.
		Vector3 center = (max + min) / 2f;
		Vector3 extents = (max - min) / 2f;
		component.m_LookAt = GData.m_CameraShadow.cameraToWorldMatrix * center;
		component.Apply();
		// With the camera placed on the box centre, near and far sit at minus and plus half the
		// depth. Example: a box 40 wide, 20 high and 10 deep gives near -5, far 5,
		// orthographicSize 10 and aspect 2.
		GData.m_CameraShadow.nearClipPlane = -extents.z;
		GData.m_CameraShadow.farClipPlane = extents.z;
		GData.m_CameraShadow.orthographicSize = extents.y;
		GData.m_CameraShadow.aspect = extents.x / extents.y;
		// Spins the gear by a fixed angle each frame, so its speed follows the frame rate.
		this.m_Gear.Rotate(Vector3.back, this.m_RotateSpeed);
	}

	private void OnDisable()
	{
		// Restores the map camera captured in Awake, normal time, and the regular cameras, then
		// switches to the non-battle music if it loads.
		CameraControll component = GData.m_CameraMap.GetComponent<CameraControll>();
		component.transform.rotation = this.m_MapStartRotation;
		component.m_LookAt = this.m_MapStartLookAt;
		component.m_Distance = this.m_MapStartDistance;
		component.Apply();
		Time.timeScale = 1f;
		GData.m_CameraBackground.gameObject.SetActive(true);
		GData.m_CameraMain.gameObject.SetActive(true);
		GData.m_CameraBattle.enabled = true;
		GData.m_CameraForeground.enabled = true;
		GData.m_CameraShadow.gameObject.SetActive(false);
		GData.m_CameraMap.gameObject.SetActive(false);
		AudioClip audioClip = GData.dataLoadManager.LoadAsAudioClip("Data/mus016");
		if (audioClip != null)
		{
			NGUITools.PlayMusic(audioClip);
		}
	}

	protected override void OnDestroy()
	{
		// Removes the revive question window if it is still open, because its callbacks point at
		// this window.
		CommonAskWnd commonAskWnd = CommonAskWnd.Get("AskBattleReborn");
		if (commonAskWnd != null)
		{
			UnityEngine.Object.Destroy(commonAskWnd.gameObject);
		}
		SkillOrderSet.OnBattleWndDestroy();
		// The cached transparent materials were created with new Material, so they are destroyed
		// here with the window.
		foreach (Material material in this.m_TransparencyMats.Values)
		{
			UnityEngine.Object.Destroy(material);
		}
	}

	public override void OnMusic()
	{
		this.OnMusic(true);
	}

	protected void OnMusic(bool play_boss_sound)
	{
		// Picks the music in priority order: music disabled in settings, then the loss track, then
		// the win track, then the boss track, then the normal battle track.
		BattleAI.Winner winner = this.m_BattleAI.GetWinner();
		if (PlayerPrefs.GetInt("SystemMusic", 1) == 0)
		{
			NGUITools.PlayMusic(null);
		}
		else if (winner == BattleAI.Winner.MONSTER)
		{
			NGUITools.PlayMusic(GData.dataLoadManager.LoadAsAudioClip("Data/mus06"));
		}
		else if (winner == BattleAI.Winner.HERO)
		{
			NGUITools.PlayMusic(GData.dataLoadManager.LoadAsAudioClip("Data/mus10"));
		}
		else if (this.m_BattleAI.Boss)
		{
			NGUITools.PlayMusic(GData.dataLoadManager.LoadAsAudioClip("Data/mus01"));
		}
		else
		{
			NGUITools.PlayMusic(GData.dataLoadManager.LoadAsAudioClip("Data/mus09"));
		}
	}

	public void M2C_CreateBattle(_POINTDATA_ pointData, M2C_CreateBattle response)
	{
		this.m_CreateBattle = response;
		this.m_PointData = pointData;
		// Fills the hero slots from the response. An empty slot or a slot with no HeroData hides
		// both the 3D adventurer and its head UI.
		for (int i = 0; i < response.heros.Length; i++)
		{
			if (response.heros[i] == null || response.heros[i].HeroData == null)
			{
				this.m_Adventurers[i].gameObject.SetActive(false);
				this.m_HeroHead[i].transform.parent.gameObject.SetActive(false);
			}
			else
			{
				// The object is kept inactive while its model loads and is switched back on once
				// name and model are set.
				this.m_Adventurers[i].gameObject.SetActive(false);
				this.m_Adventurers[i].LoadModel(response.heros[i].HeroData.pModel);
				// Plays the "fp" clip only when the model has an animation state by that name.
				if (this.m_Adventurers[i].m_Model["fp"] != null)
				{
					this.m_Adventurers[i].m_Model.Play("fp");
				}
				this.m_Adventurers[i].name = response.heros[i].HeroData.pName;
				this.m_Adventurers[i].gameObject.SetActive(true);
				this.m_Adventurers[i].m_Atlas = response.heros[i].HeroData.pAtlas;
				this.m_Adventurers[i].m_pPrefix = response.heros[i].HeroData.pSprite;
				this.m_Adventurers[i].m_cElement = response.heros[i].HeroData.Element;
				// The element icon sprite name is 39 plus the element, padded to four digits.
				// Example: element 2 gives "0041". Element 0 clears the icon.
				if (response.heros[i].HeroData.Element > 0)
				{
					this.m_Adventurers[i].m_Element.spriteName = (39 + (int)response.heros[i].HeroData.Element).ToString("0000");
				}
				else
				{
					this.m_Adventurers[i].m_Element.spriteName = string.Empty;
				}
				this.m_Adventurers[i].m_Element.MakePixelPerfect();
				this.m_Adventurers[i].m_MagicData = response.heros[i].MagicData;
				// atlasObject is only checked for presence. When it loads, the head sprite
				// switches to the shared icon1 atlas; when it does not, the head keeps its current
				// atlas.
				GameObject atlasObject = GData.dataLoadManager.LoadObject(response.heros[i].HeroData.pAtlas);
				if (atlasObject != null)
				{
					this.m_HeroHead[i].atlas = GData.dataLoadManager.LoadObject("Data/icon1/icon1").GetComponent<UIAtlas>();
				}
				this.m_HeroHead[i].spriteName = response.heros[i].HeroData.pSprite;
				this.m_HeroHead[i].MakePixelPerfect();
				this.m_HeroHead[i].transform.parent.gameObject.SetActive(true);
				// Two particle prefabs per hero form the cast tip. They are only built when both
				// prefabs, the atlas and the slot's HeroUISet are all present.
				GameObject castTipPrefab = GData.dataLoadManager.LoadObject("Data/par2104/par2104");
				GameObject castTip2Prefab = GData.dataLoadManager.LoadObject("Data/par2139/par2139");
				HeroUISet heroUISet = this.m_HeroHead[i].transform.parent.GetComponent<HeroUISet>();
				if (atlasObject != null && castTipPrefab != null && castTip2Prefab != null && heroUISet != null)
				{
					UIAtlas atlas = this.m_HeroHead[i].atlas;
					ParticleSystem castTip = (UnityEngine.Object.Instantiate(castTipPrefab) as GameObject).GetComponent<ParticleSystem>();
					if (atlas != null && castTip != null)
					{
						castTip.transform.parent = this.m_HeroCastTips[i].transform;
						NGUITools.SetLayer(castTip.gameObject, this.m_HeroCastTips[i].layer);
						castTip.transform.localPosition = Vector3.zero;
						castTip.gameObject.AddComponent<ParticleScaler>();
						// Makes the cast-tip particle show the hero's head. The particle texture
						// becomes the atlas texture, and its UV scale and offset select the
						// sprite's rectangle.
						UIAtlas.Sprite sprite = atlas.GetSprite(response.heros[i].HeroData.pSprite);
						if (sprite != null)
						{
							castTip.renderer.material.SetTexture("_MainTex", atlas.spriteMaterial.GetTexture("_MainTex"));
							// Scales the particle so that its startSize matches the sprite's pixel
							// width and height.
							castTip.transform.localScale = new Vector3(sprite.outer.width / castTip.startSize, sprite.outer.height / castTip.startSize, 1f);
							// Shifts the particle by half the sprite width, weighted by the
							// difference in horizontal padding, so it lines up with the trimmed
							// sprite.
							castTip.transform.localPosition = new Vector3(-((sprite.paddingRight - sprite.paddingLeft) * (float)sprite.outer.width * 0.5f), 0f, -15f);
							castTip.renderer.material.SetTextureScale("_MainTex", new Vector2((float)sprite.outer.width / (float)atlas.texture.width, (float)sprite.outer.height / (float)atlas.texture.height));
							// The UV offset flips Y because the atlas rectangle is measured from
							// the top. Example: a 512-pixel atlas with a sprite whose yMax is 164
							// gives offset (512-164)/512 ≈ 0.68.
							castTip.renderer.material.SetTextureOffset("_MainTex", new Vector2((float)sprite.outer.x / (float)atlas.texture.width, (float)(atlas.texture.height - sprite.outer.yMax) / (float)atlas.texture.height));
							heroUISet.m_CastTip = castTip.gameObject;
							// The tip stays hidden until SetCastTip decides that this hero can
							// cast.
							this.m_HeroCastTips[i].SetActive(false);
						}
					}
					ParticleSystem castTip2 = (UnityEngine.Object.Instantiate(castTip2Prefab) as GameObject).GetComponent<ParticleSystem>();
					if (castTip2 != null)
					{
						castTip2.transform.parent = this.m_HeroCastTips[i].transform;
						NGUITools.SetLayer(castTip2.gameObject, this.m_HeroCastTips[i].layer);
						// The second tip goes 90 units left or right, on the same side as the
						// first tip's X offset.
						castTip2.transform.localPosition = new Vector3((castTip.transform.localPosition.x <= 0f) ? -90f : 90f, 0f, -30f);
						castTip2.gameObject.AddComponent<ParticleScaler>();
						heroUISet.m_CastTip2 = castTip2.gameObject;
					}
				}
			}
		}
		// Hides adventurer slots beyond the number of heroes the server sent.
		for (int i = response.heros.Length; i < this.m_Adventurers.Length; i++)
		{
			this.m_Adventurers[i].gameObject.SetActive(false);
			this.m_HeroHead[i].transform.parent.gameObject.SetActive(false);
		}
		// The background-change object shows only when five or more hero entries were sent.
		this.m_BackgroundChange.gameObject.SetActive(response.heros.Length >= 5);
		this.m_isPVP = (pointData.Group == 20001u);
		// BattleAI is built from the point data and the response. LoadOrder then replays saved
		// orders, so the Init calls below draw the state after those orders, not the fresh start.
		this.m_BattleAI = BattleAI.CreateBattle(this.m_PointData, this.m_CreateBattle);
		this.LoadOrder();
		this.InitMonster(this.m_BattleAI.GetCurrentMonsterResult());
		this.InitRune(this.m_BattleAI.GetCurrentRuneResult());
		this.InitBuff(this.m_BattleAI.GetCurrentBuffResult());
		this.InitHP();
		this.InitSP(this.m_BattleAI.GetCurrentSPResult());
		this.SetBoost(this.m_BattleAI.GetCurrentBoost());
		this.InitPosition(this.m_BattleAI.GetCurrentPosition());
		this.SetCastTip();
		// Boss stages with a configured BossDistance begin with the map camera pulled back and
		// angled. CreateMonsterResult applies the same values when a boss wave appears later.
		if (this.m_BattleAI.Boss && this.m_PointData.BossDistance > 0)
		{
			GData.m_CameraMap.GetComponent<CameraControll>().m_Distance = (float)this.m_PointData.BossDistance;
			GData.m_CameraMap.transform.rotation = Quaternion.Euler(24f, 10f, 0f);
		}
		this.SetElementBall();
		this.SetRaidBossRound();
		this.m_GainMoney.text = this.m_BattleAI.m_GainMoney.ToString();
		// If the replayed orders already decided the battle, the matching ending starts at once.
		BattleAI.Winner winner = this.m_BattleAI.GetWinner();
		if (winner == BattleAI.Winner.MONSTER)
		{
			base.StartCoroutine(this.YouLose());
		}
		else if (winner == BattleAI.Winner.HERO)
		{
			base.StartCoroutine(this.YouWin());
		}
	}

	private void InitRune(BattleAI.RuneResult ar)
	{
		// Copies rune types by index. ar.runes must have at least as many entries as
		// SkillOrderSet.g_Runes.
		for (int i = 0; i < SkillOrderSet.g_Runes.Length; i++)
		{
			SkillOrderSet.g_Runes[i].Type = ar.runes[i];
		}
	}

	private void InitMonster(BattleAI.MonsterResult ar)
	{
		if (this.m_isPVP)
		{
			DB_PVP_BATTLE_PARAM pvpParam = new DB_PVP_BATTLE_PARAM();
			// The PVP param stores its fields separated by '#', which are changed to ',' before
			// parsing.
			pvpParam.Parse(this.m_CreateBattle.param.Replace("#", ","));
			for (int i = 0; i < this.m_Enemys.Length; i++)
			{
				if (i < pvpParam.enemyHeros.Length)
				{
					_HERODATA_ heroData = pvpParam.enemyHeros[i].HeroData;
					this.m_Enemys[i].LoadModel(heroData.pModel);
					this.m_Enemys[i].m_Model.transform.rotation = Quaternion.Euler(0f, 175f, 0f);
					if (this.m_Enemys[i].m_Model["fp"] != null)
					{
						this.m_Enemys[i].m_Model.Play("fp");
					}
					// Enemy HP comes from the combined index, hero count plus slot. The slot is
					// shown only when an HP result exists and its delta is positive.
					BattleAI.HPResult currentHPResult = this.m_BattleAI.GetCurrentHPResult(this.m_CreateBattle.heros.Length + i);
					if (currentHPResult != null)
					{
						this.m_Enemys[i].SetHP(currentHPResult.now, currentHPResult.max);
					}
					this.m_Enemys[i].name = heroData.pName;
					this.m_Enemys[i].gameObject.SetActive(currentHPResult != null && currentHPResult.delta > 0L);
					this.m_Enemys[i].m_Atlas = heroData.pAtlas;
					this.m_Enemys[i].m_pPrefix = heroData.pSprite;
					this.m_Enemys[i].m_cElement = heroData.Element;
					// PVP enemies get their element sprite from _HERODATA_.GetElement. The monster
					// branch below builds the name from 39 plus the element instead.
					this.m_Enemys[i].m_Element.spriteName = ((heroData.Element > 0) ? _HERODATA_.GetElement(heroData.Element) : string.Empty);
					this.m_Enemys[i].m_Element.MakePixelPerfect();
				}
				else
				{
					this.m_Enemys[i].gameObject.SetActive(false);
				}
			}
		}
		else
		{
			for (int i = 0; i < this.m_Enemys.Length; i++)
			{
				if (i < ar.monsterDatas.Length)
				{
					if (ar.monsterDatas[i] == null)
					{
						this.m_Enemys[i].gameObject.SetActive(false);
					}
					else
					{
						this.m_Enemys[i].LoadModel(ar.monsterDatas[i].pModel);
						this.m_Enemys[i].m_Model.transform.rotation = Quaternion.Euler(0f, 175f, 0f);
						if (this.m_Enemys[i].m_Model["fp"] != null)
						{
							this.m_Enemys[i].m_Model.Play("fp");
						}
						BattleAI.HPResult currentHPResult = this.m_BattleAI.GetCurrentHPResult(this.m_CreateBattle.heros.Length + i);
						if (currentHPResult != null)
						{
							this.m_Enemys[i].SetHP(currentHPResult.now, currentHPResult.max);
						}
						this.m_Enemys[i].name = ar.monsterDatas[i].pName;
						this.m_Enemys[i].gameObject.SetActive(currentHPResult != null && currentHPResult.delta > 0L);
						this.m_Enemys[i].m_Atlas = ar.monsterDatas[i].pAtlas;
						this.m_Enemys[i].m_pPrefix = ar.monsterDatas[i].pSprite;
						// Monster elements come from the parallel ar.elements array, not from the
						// monster data.
						this.m_Enemys[i].m_cElement = ar.elements[i];
						if (ar.elements[i] > 0)
						{
							this.m_Enemys[i].m_Element.spriteName = (39 + (int)ar.elements[i]).ToString("0000");
						}
						else
						{
							this.m_Enemys[i].m_Element.spriteName = string.Empty;
						}
						this.m_Enemys[i].m_Element.MakePixelPerfect();
					}
				}
				else
				{
					this.m_Enemys[i].gameObject.SetActive(false);
				}
			}
		}
		// Hides enemy slots beyond the monster list length, on both the PVP and the monster path.
		for (int i = ar.monsterDatas.Length; i < this.m_Enemys.Length; i++)
		{
			this.m_Enemys[i].gameObject.SetActive(false);
		}
		this.SetCooldown();
		// Round label, for example "2/3" when BattleAI is on round 2 of a point with three round
		// entries.
		this.m_RoundText.text = this.m_BattleAI.m_Round + "/" + this.m_PointData.Round.Length;
	}

	private void SetCooldown()
	{
		// The cooldown array lists hero slots first and then enemies in the same combined order as
		// GetControllByIndex.
		int[] cooldown = this.m_BattleAI.GetCooldown();
		for (int i = 0; i < this.m_CreateBattle.heros.Length; i++)
		{
			this.m_Adventurers[i].m_nCooldown = cooldown[i];
		}
		for (int i = this.m_CreateBattle.heros.Length; i < cooldown.Length; i++)
		{
			this.m_Enemys[i - this.m_CreateBattle.heros.Length].m_nCooldown = cooldown[i];
			// Example: with 3 heroes, cooldown[4] = 1 goes to enemy 1, shows "CD1" and flickers,
			// because flicker is on for values 1 or less.
			this.m_Enemys[i - this.m_CreateBattle.heros.Length].m_Cooldown.text = "CD" + cooldown[i].ToString();
			this.m_Enemys[i - this.m_CreateBattle.heros.Length].m_CDLabel.SetFlicker(cooldown[i] <= 1);
		}
	}

	public void SetElementBall()
	{
		// Each element ball sprite is 54 plus its value, padded to four digits. Example: value 3
		// gives "0057". Ball slots beyond the array are hidden.
		int[] currentElementBall = this.m_BattleAI.GetCurrentElementBall();
		for (int i = 0; i < this.m_ElementBall.Length; i++)
		{
			if (i < currentElementBall.Length)
			{
				this.m_ElementBall[i].spriteName = (54 + currentElementBall[i]).ToString("0000");
				this.m_ElementBall[i].gameObject.SetActive(true);
			}
			else
			{
				this.m_ElementBall[i].gameObject.SetActive(false);
			}
		}
	}

	public IEnumerator RotateElementBall(float theta)
	{
		// The parent jumps to -theta while the background child turns by +theta, so the background
		// starts where it was. The parent then eases to -12 degrees over 0.15 s and to 0 over 0.1
		// s, which leaves the child turned by theta.
		Quaternion rot = Quaternion.Euler(0f, 0f, -theta);
		Quaternion rot2 = Quaternion.Euler(0f, 0f, -12f);
		this.m_ElementBackground.transform.parent.rotation = rot;
		this.m_ElementBackground.transform.localRotation *= Quaternion.Euler(0f, 0f, theta);
		float startTime = Time.time;
		while (Time.time - startTime < 0.15f)
		{
			this.m_ElementBackground.transform.parent.rotation = Quaternion.Slerp(rot, rot2, (Time.time - startTime) / 0.15f);
			yield return null;
		}
		startTime = Time.time;
		while (Time.time - startTime < 0.1f)
		{
			this.m_ElementBackground.transform.parent.rotation = Quaternion.Slerp(rot2, Quaternion.identity, (Time.time - startTime) / 0.1f);
			yield return null;
		}
		this.m_ElementBackground.transform.parent.rotation = Quaternion.identity;
		yield break;
	}

	public void SetRaidBossRound()
	{
		// The raid-boss counter shows only when BattleAI is a RaidBossBattle.
		RaidBossBattle raidBossBattle = this.m_BattleAI as RaidBossBattle;
		this.m_RaidBossRoundText.gameObject.SetActive(raidBossBattle != null);
		if (raidBossBattle != null)
		{
			// Shows the next action number capped at m_TillAction. Example: Action 4 with
			// m_TillAction 5 gives "5/5", and Action 5 also gives "5/5".
			this.m_RaidBossRoundText.text = Mathf.Min(raidBossBattle.Action + 1, raidBossBattle.m_TillAction) + "/" + raidBossBattle.m_TillAction;
		}
	}

	/// <summary>
	/// Attaches or reuses one EffectBuff per combatant for each non-null buff result.
	/// </summary>
	private void InitBuff(BattleAI.BuffResult[] ars)
	{
		for (int i = 0; i < ars.Length; i++)
		{
			if (ars[i] != null)
			{
				AdventurerControll controllByIndex = this.GetControllByIndex(ars[i].owner);
				if (controllByIndex != null)
				{
					EffectBuff effectBuff = controllByIndex.gameObject.GetComponent<EffectBuff>();
					if (effectBuff == null)
					{
						effectBuff = controllByIndex.gameObject.AddComponent<EffectBuff>();
					}
					effectBuff.m_Ar = ars[i];
					// Turning the component off and on makes Unity's OnDisable and OnEnable
					// callbacks run again with the new result, even if it was already enabled.
					effectBuff.enabled = false;
					effectBuff.enabled = true;
				}
			}
		}
	}

	protected void InitHP()
	{
		// Expects a non-null HP result for every hero index. Heroes at 0 HP or less are hidden,
		// and each head colour is refreshed.
		for (int i = 0; i < this.m_CreateBattle.heros.Length; i++)
		{
			BattleAI.HPResult currentHPResult = this.m_BattleAI.GetCurrentHPResult(i);
			this.m_Adventurers[i].SetHP(currentHPResult.now, currentHPResult.max);
			if (currentHPResult.now <= 0L)
			{
				this.m_Adventurers[i].gameObject.SetActive(false);
			}
			this.m_HeroHead[i].transform.parent.GetComponent<HeroUISet>().UpdateColor();
		}
	}

	protected void InitSP(BattleAI.SPResult ar)
	{
		// Stops at whichever is shorter, the SP list or the hero list. Text looks like "12/30".
		for (int i = 0; i < ar.sps.Count && i < this.m_CreateBattle.heros.Length; i++)
		{
			this.m_HeroSP[i].text = ar.sps[i].ToString() + "/" + this.m_CreateBattle.heros[i].MaxSP();
		}
	}

	public void SetBoost(int boost)
	{
		// Boost runs from 0 to 100. Example: 50 gives fillAmount 0.5.
		this.m_Boost.fillAmount = (float)boost / 100f;
		if (this.m_BoostFull == null)
		{
			GameObject gameObject = GData.dataLoadManager.LoadObject("Data/par1084/par1084");
			if (gameObject != null)
			{
				this.m_BoostFull = (UnityEngine.Object.Instantiate(gameObject) as GameObject).GetComponent<ParticleSystem>();
				NGUITools.SetLayer(this.m_BoostFull.gameObject, base.gameObject.layer);
				this.m_BoostFull.transform.parent = base.transform;
				this.m_BoostFull.transform.localPosition = new Vector3(0f, -250f, -30f);
				this.m_BoostFull.transform.localScale = new Vector3(1f, 1f, 1f);
			}
		}
		if (this.m_BoostFull != null)
		{
			// The full-gauge particle shows only at exactly 100 (fill 1).
			this.m_BoostFull.gameObject.SetActive(this.m_Boost.fillAmount == 1f);
		}
	}

	protected void InitPosition(List<int> list)
	{
		// Takes a snapshot of the slot positions first, because assigning them in place would
		// overwrite positions still needed. list[i] is the position index for hero i.
		List<Vector3> list2 = new List<Vector3>();
		AdventurerControll[] adventurers = this.m_Adventurers;
		for (int i = 0; i < adventurers.Length; i++)
		{
			AdventurerControll adventurerControll = adventurers[i];
			list2.Add(adventurerControll.transform.position);
		}
		for (int i = 0; i < list.Count; i++)
		{
			this.m_Adventurers[i].transform.position = list2[list[i]];
			// Example: list [1,0,2,3,4] swaps heroes 0 and 1. Position index 4 is the bench, so
			// hero 4's model is hidden.
			if (list[i] == 4)
			{
				this.m_Adventurers[i].gameObject.SetActive(false);
			}
		}
		list2.Clear();
		UISprite[] heroHead = this.m_HeroHead;
		for (int i = 0; i < heroHead.Length; i++)
		{
			UISprite head = heroHead[i];
			list2.Add(head.transform.parent.position);
		}
		for (int i = 0; i < list.Count; i++)
		{
			this.m_HeroHead[i].transform.parent.position = list2[list[i]];
			this.m_HeroHead[i].transform.parent.GetComponent<HeroUISet>().SetData();
			if (list[i] == 4)
			{
				// The Bench marker on a head makes OnCast ignore taps on it, and CreateBenchResult
				// later uses it to run the exchange.
				this.m_HeroHead[i].gameObject.AddComponent<Bench>();
			}
		}
	}

	public void UpdateHeroUIColor()
	{
		UISprite[] heroHead = this.m_HeroHead;
		for (int i = 0; i < heroHead.Length; i++)
		{
			UISprite head = heroHead[i];
			head.transform.parent.GetComponent<HeroUISet>().UpdateColor();
		}
	}

	public Material CreateTransparencyMaterial(Material mat)
	{
		// Returns one transparent copy per source material name. Two different materials with the
		// same name share the first copy.
		Material material;
		if (this.m_TransparencyMats.TryGetValue(mat.name, out material))
		{
			return material;
		}
		material = new Material(mat);
		material.name = mat.name;
		// The copy keeps every property of the source and only swaps the shader.
		material.shader = Shader.Find("TELRELIN/NpcBiasAlphaBlendEx");
		this.m_TransparencyMats.Add(mat.name, material);
		return material;
	}

	public void OpenHeroComment(string spriteName, _MAGICDATA_ magicData, int ball, byte element)
	{
		if (this.m_HeroCommentPhoto)
		{
			this.m_HeroCommentPhoto.atlas = GData.dataLoadManager.LoadObject("Data/icon1/icon1").GetComponent<UIAtlas>();
			this.m_HeroCommentPhoto.spriteName = spriteName;
			this.m_HeroCommentPhoto.MakePixelPerfect();
		}
		if (this.m_HeroCommentTitle)
		{
			this.m_HeroCommentTitle.text = magicData.pName;
		}
		if (this.m_HeroComment)
		{
			this.m_HeroComment.text = magicData.pComment;
		}
		// Shows the last nCostBall of the ball slots, filled from the end. Example: 4 slots and
		// cost 2 show indices 2 and 3. Element values 1 to 6 pick a sprite, and any other value
		// falls back to the element 1 sprite.
		for (int i = this.m_HeroCommentBall.Length - 1; i >= 0; i--)
		{
			if (i >= this.m_HeroCommentBall.Length - (int)magicData.nCostBall)
			{
				switch (element)
				{
				case 1:
					this.m_HeroCommentBall[i].spriteName = "0055";
					break;
				case 2:
					this.m_HeroCommentBall[i].spriteName = "0056";
					break;
				case 3:
					this.m_HeroCommentBall[i].spriteName = "0057";
					break;
				case 4:
					this.m_HeroCommentBall[i].spriteName = "0058";
					break;
				case 5:
					this.m_HeroCommentBall[i].spriteName = "0059";
					break;
				case 6:
					this.m_HeroCommentBall[i].spriteName = "0060";
					break;
				default:
					this.m_HeroCommentBall[i].spriteName = "0055";
					break;
				}
				this.m_HeroCommentBall[i].MakePixelPerfect();
			}
			this.m_HeroCommentBallGO[i].gameObject.SetActive(i >= this.m_HeroCommentBallGO.Length - (int)magicData.nCostBall);
		}
		if (this.m_HeroCommentBase)
		{
			this.m_HeroCommentBase.SetActive(true);
		}
	}

	private void CloseHeroComment()
	{
		if (this.m_HeroCommentBase)
		{
			this.m_HeroCommentBase.SetActive(false);
		}
	}

	public void SetCastTip()
	{
		// A tip shows when CanCastMagic returns 0 or less, the hero is alive and its HeroUISet is
		// not in the waiting position. Slots with no container are skipped.
		for (int i = 0; i < this.m_HeroCastTips.Length; i++)
		{
			if (!(this.m_HeroCastTips[i] == null))
			{
				HeroUISet component = this.m_HeroHead[i].transform.parent.GetComponent<HeroUISet>();
				if (component != null && !component.IsWaitPos())
				{
					this.m_HeroCastTips[i].SetActive(this.m_BattleAI.CanCastMagic(i) <= 0 && this.m_BattleAI.GetCurrentHPResult(i).now > 0L);
				}
				else
				{
					this.m_HeroCastTips[i].SetActive(false);
				}
			}
		}
	}

	private short OrderCast(int i, int target)
	{
		// A negative target asks BattleAI for an automatic target.
		if (target < 0)
		{
			target = this.m_BattleAI.GetAutoTarget(i);
		}
		// Packs the hero and target into the bitwise complement of i*4+target. Example: hero 2,
		// target 1 gives 9, which becomes -10.
		int num = i * 4 + target;
		return (short)(~(short)num);
	}

	public void OnCast(GameObject go)
	{
		// Taps do nothing while any non-buff, non-element effect is still running, and taps on
		// benched heads do nothing at all.
		if (!this.HasEffect())
		{
			if (!(go.GetComponent<Bench>() != null))
			{
				int i;
				for (i = 0; i < this.m_HeroHead.Length; i++)
				{
					if (this.m_HeroHead[i].gameObject == go)
					{
						break;
					}
				}
				if (i < this.m_HeroHead.Length)
				{
					// LoadOrder returns true only when BattleAI accepts the cast. Only then is the
					// order saved, the cut-in played and the ball display refreshed.
					if (this.m_BattleAI.LoadOrder(this.OrderCast(i, AdventurerControll.g_Target)))
					{
						this.SaveOrder();
						base.StartCoroutine(this.m_Adventurers[i].SkillCutin(true));
						this.SetElementBall();
					}
				}
			}
		}
	}

	private short OrderBoosting(int i, int target)
	{
		if (target < 0)
		{
			target = this.m_BattleAI.GetAutoTarget(i);
		}
		// Boost orders add the target to a fixed base value. The slot index only matters when the
		// target is automatic.
		int num = 40960 + target;
		return (short)num;
	}

	protected void Boosting()
	{
		// Refused while effects, rune elimination or swapping, a cast or the win sequence are in
		// progress.
		if (!this.HasEffect() && !this.HasElementEffect() && !SkillOrderSet.g_Eliminating && !SkillOrderSet.g_Changing && !AdventurerControll.Casting && !this.m_Winning && !this.m_Winning2)
		{
			int i;
			// Uses the first active adventurer's slot to pick an automatic target.
			for (i = 0; i < this.m_Adventurers.Length; i++)
			{
				if (this.m_Adventurers[i].gameObject.activeInHierarchy)
				{
					break;
				}
			}
			// An accepted boost is saved and then played by BoostEffect, which itself starts
			// OnStart to run the order.
			if (this.m_BattleAI.LoadOrder(this.OrderBoosting(i, AdventurerControll.g_Target)))
			{
				this.SaveOrder();
				base.StartCoroutine(this.BoostEffect());
			}
		}
	}

	private IEnumerator BoostEffect()
	{
		this.m_IsBoost = true;
		// Fills up to four portraits from active adventurers. A hero whose atlas does not load
		// shows a fixed fallback head instead.
		List<float> positionY = new List<float>();
		int count = 0;
		AdventurerControll[] adventurers = this.m_Adventurers;
		for (int i = 0; i < adventurers.Length; i++)
		{
			AdventurerControll adventure = adventurers[i];
			if (adventure.gameObject.activeInHierarchy && count < 4)
			{
				GameObject boostGO = GData.dataLoadManager.LoadObject(adventure.m_Atlas);
				if (this.m_BoostPhoto[count] != null)
				{
					if (boostGO == null)
					{
						boostGO = GData.dataLoadManager.LoadObject("Data/mon2015/mon2015");
						this.m_BoostPhoto[count].spriteName = "2015head";
					}
					else
					{
						this.m_BoostPhoto[count].spriteName = adventure.m_pPrefix + "head";
					}
					this.m_BoostPhoto[count].atlas = boostGO.GetComponent<UIAtlas>();
					this.m_BoostPhoto[count].MakePixelPerfect();
					// Portraits start alternately above and below centre, offset by their own Y
					// scale, and later slide to centre.
					if (count % 2 == 0)
					{
						positionY.Add(this.m_BoostPhoto[count].transform.localScale.y);
					}
					else
					{
						positionY.Add(this.m_BoostPhoto[count].transform.localScale.y * -1f);
					}
					this.m_BoostPhoto[count].transform.localPosition = new Vector3(0f, positionY[count], -2f);
				}
				count++;
			}
		}
		this.m_BoostGO.SetActive(true);
		float startTime = Time.time;
		// The backgrounds fade in over 0.5 s and are then forced to full alpha, along with each
		// filled portrait.
		while (Time.time - startTime < 0.5f)
		{
			float factor = (Time.time - startTime) / 0.5f;
			for (int j = 0; j < this.m_BoostBG.Length; j++)
			{
				this.m_BoostBG[j].alpha = Mathf.Lerp(0f, 1f, factor);
			}
			yield return null;
		}
		int k = 0;
		while (k < this.m_BoostBG.Length)
		{
			if (k < count)
			{
				this.m_BoostPhoto[k].alpha = 1f;
			}
			this.m_BoostBG[k].alpha = 1f;
			k++;
		}
		startTime = Time.time;
		// Portraits slide in one after another, 0.15 s apart. Example: with 3 portraits the loop
		// runs 0.45 s and the third starts moving at 0.3 s. Lerp clamps its factor, so portraits
		// that have not started yet stay at their offset.
		while (Time.time - startTime < 0.15f * (float)count)
		{
			int l = 0;
			while (l < count)
			{
				float factor2 = (Time.time - startTime - (float)l * 0.15f) / 0.15f;
				this.m_BoostPhoto[l].transform.localPosition = new Vector3(0f, Mathf.Lerp(positionY[l], 0f, factor2), -2f);
				l++;
			}
			yield return null;
		}
		int m = 0;
		while (m < count)
		{
			this.m_BoostPhoto[m].transform.localPosition = new Vector3(0f, 0f, -2f);
			m++;
		}
		yield return new WaitForSeconds(0.5f);
		// After a 0.5 s hold, a burst particle plays where the full-gauge particle sat, and the
		// full-gauge particle is hidden.
		GameObject original = GData.dataLoadManager.LoadObject("Data/par1085/par1085");
		ParticleSystem par = (UnityEngine.Object.Instantiate(original) as GameObject).GetComponent<ParticleSystem>();
		if (par != null)
		{
			NGUITools.SetLayer(par.gameObject, base.gameObject.layer);
			par.transform.parent = base.transform;
			par.transform.localPosition = new Vector3(0f, -250f, -30f);
			par.transform.localScale = new Vector3(1f, 1f, 1f);
		}
		if (this.m_BoostFull != null)
		{
			this.m_BoostFull.gameObject.SetActive(false);
		}
		startTime = Time.time;
		// Fades everything out between 0.2 s and 0.7 s into the particle. The loop ends when the
		// particle stops or after 0.8 s, whichever comes first.
		while (par != null && par.isPlaying && Time.time - startTime < 0.8f)
		{
			if (Time.time - startTime >= 0.2f)
			{
				float factor3 = (Time.time - startTime - 0.2f) / 0.5f;
				float alpha = Mathf.Lerp(1f, 0f, factor3);
				for (int n = 0; n < this.m_BoostBG.Length; n++)
				{
					if (n < count)
					{
						this.m_BoostPhoto[n].alpha = alpha;
					}
					this.m_BoostBG[n].alpha = alpha;
				}
			}
			yield return null;
		}
		this.m_BoostGO.SetActive(false);
		if (par != null)
		{
			UnityEngine.Object.Destroy(par.gameObject);
			par = null;
		}
		// Only after the overlay is gone does OnStart execute the boost order.
		base.StartCoroutine(this.OnStart());
		yield break;
	}

	private bool EnableEffects()
	{
		// Turns on each disabled effect whose enable time has passed. Returns true only once every
		// effect in the list is enabled; destroyed entries compare equal to null and are skipped.
		bool result = true;
		foreach (EffectBase effect in this.m_Effects)
		{
			if (!(effect == null))
			{
				if (!effect.enabled && (double)Time.time >= (double)effect.m_fEnableTime)
				{
					effect.enabled = true;
				}
				if (!effect.enabled)
				{
					result = false;
				}
			}
		}
		return result;
	}

	public bool HasEffect()
	{
		// True while any live effect other than buffs and element effects remains. Destroyed
		// components compare equal to null under Unity's operator and stop counting.
		foreach (EffectBase effect in this.m_Effects)
		{
			if (!(effect == null) && !(effect is EffectBuff) && !(effect is EffectElement))
			{
				return true;
			}
		}
		return false;
	}

	public bool HasElementEffect()
	{
		foreach (EffectBase effect in this.m_Effects)
		{
			if (!(effect == null) && effect is EffectElement)
			{
				return true;
			}
		}
		return false;
	}

	public AdventurerControll GetControllByIndex(int index)
	{
		// Combined index: heroes first, then enemies. Example: with 4 heroes, index 5 is enemy
		// slot 1.
		if (index < this.m_CreateBattle.heros.Length)
		{
			return this.m_Adventurers[index];
		}
		return this.m_Enemys[index - this.m_CreateBattle.heros.Length];
	}

	/// <summary>
	/// Builds the effect components for one attack, starting at wait2 seconds. It returns the time
	/// at which the attack's follow-up results (HP, miss, death and so on) should start.
	/// </summary>
	private float CreateAttackResult(BattleAI.AttackResult ar, float wait2)
	{
		// With effects turned off in settings, nothing is created and follow-ups start at wait2.
		if (PlayerPrefs.GetInt("SystemEffect", 1) == 0)
		{
			return wait2;
		}
		AdventurerControll controllByIndex = this.GetControllByIndex(ar.owner);
		if (controllByIndex == null)
		{
			return wait2 + 0.4f;
		}
		_EFFECTDATA_ createParticleData = null;
		_EFFECTDATA_ createModelData = null;
		_EFFECTDATA_ jumpBackwardData = null;
		// count marks the first effect not yet stamped with data. The loop at the end of each step
		// stamps everything added during that step.
		int count = this.m_Effects.Count;
		// Entries are handled in order. A Particle* or Model* modifier attaches to the effects
		// made by the latest Create* particle or model entry of this attack, so the creator must
		// come before its modifiers.
		foreach (_EFFECTDATA_ effectData in _EFFECTDATA_.Range(ar.effect))
		{
			switch (effectData.cType)
			{
			case _EFFECTDATA_.Type.AttackerJumpAttack:
				this.m_Effects.Add(controllByIndex.gameObject.AddComponent<EffectJumpAttack>());
				break;
			case _EFFECTDATA_.Type.AttackerAnimation:
				this.m_Effects.Add(controllByIndex.gameObject.AddComponent<EffectAttackerAnimation>());
				break;
			case _EFFECTDATA_.Type.AttackerAtkCoordMove:
				this.m_Effects.Add(controllByIndex.gameObject.AddComponent<EffectAttackerAtkCoordMove>());
				break;
			case _EFFECTDATA_.Type.AttackerDefCoordMove:
				this.m_Effects.Add(controllByIndex.gameObject.AddComponent<EffectAttackerDefCoordMove>());
				break;
			case _EFFECTDATA_.Type.AttackerWorldCoordMove:
				this.m_Effects.Add(controllByIndex.gameObject.AddComponent<EffectAttackerWorldCoordMove>());
				break;
			case _EFFECTDATA_.Type.AttackerParabolaMove:
				this.m_Effects.Add(controllByIndex.gameObject.AddComponent<EffectAttackerParabolaMove>());
				break;
			case _EFFECTDATA_.Type.AttackerBlur:
				this.m_Effects.Add(controllByIndex.gameObject.AddComponent<EffectAttackerBlur>());
				break;
			// Defender effects are added once per defender index that resolves to a slot.
			case _EFFECTDATA_.Type.DefenderScale:
			{
				int[] defenders = ar.defenders.ToArray();
				for (int i = 0; i < defenders.Length; i++)
				{
					int index = defenders[i];
					if (this.GetControllByIndex(index) != null)
					{
						this.m_Effects.Add(this.GetControllByIndex(index).gameObject.AddComponent<EffectDefenderScale>());
					}
				}
				break;
			}
			case _EFFECTDATA_.Type.DefenderScaleEx:
			{
				int[] defenders = ar.defenders.ToArray();
				for (int i = 0; i < defenders.Length; i++)
				{
					int index = defenders[i];
					if (this.GetControllByIndex(index) != null)
					{
						this.m_Effects.Add(this.GetControllByIndex(index).gameObject.AddComponent<EffectDefenderScaleEx>());
					}
				}
				break;
			}
			// The Hit entry creates no component. Its nStartTime, in milliseconds, sets when
			// follow-up results begin.
			case _EFFECTDATA_.Type.Hit:
				jumpBackwardData = effectData;
				break;
			case _EFFECTDATA_.Type.CreateAttackerParticle:
				createParticleData = effectData;
				this.m_Effects.Add(controllByIndex.gameObject.AddComponent<EffectAttackerParticle>());
				break;
			case _EFFECTDATA_.Type.CreateDefenderParticle:
			{
				createParticleData = effectData;
				int[] defenders = ar.defenders.ToArray();
				for (int i = 0; i < defenders.Length; i++)
				{
					int index = defenders[i];
					if (this.GetControllByIndex(index) != null)
					{
						this.m_Effects.Add(this.GetControllByIndex(index).gameObject.AddComponent<EffectDefenderParticle>());
					}
				}
				break;
			}
			case _EFFECTDATA_.Type.CreateWorldParticle:
				createParticleData = effectData;
				this.m_Effects.Add(controllByIndex.gameObject.AddComponent<EffectWorldParticle>());
				break;
			case _EFFECTDATA_.Type.ParticleRemove:
				// FindAll runs before this step's stamping loop, so it only finds effects that an
				// earlier step created for this attack.
				foreach (EffectBase effect in this.m_Effects.FindAll((EffectBase r) => r.m_EffectData == createParticleData && r.m_Ar == ar))
				{
					EffectParticleRemove effectParticleRemove = effect.gameObject.AddComponent<EffectParticleRemove>();
					effectParticleRemove.m_CreateParticle = effect;
					this.m_Effects.Add(effectParticleRemove);
				}
				break;
			case _EFFECTDATA_.Type.ParticlePause:
				foreach (EffectBase effect in this.m_Effects.FindAll((EffectBase r) => r.m_EffectData == createParticleData && r.m_Ar == ar))
				{
					EffectParticlePause effectParticlePause = effect.gameObject.AddComponent<EffectParticlePause>();
					effectParticlePause.m_CreateParticle = effect;
					this.m_Effects.Add(effectParticlePause);
				}
				break;
			case _EFFECTDATA_.Type.ParticleFade:
				foreach (EffectBase effect in this.m_Effects.FindAll((EffectBase r) => r.m_EffectData == createParticleData && r.m_Ar == ar))
				{
					EffectParticleFade effectParticleFade = effect.gameObject.AddComponent<EffectParticleFade>();
					effectParticleFade.m_CreateParticle = effect;
					this.m_Effects.Add(effectParticleFade);
				}
				break;
			case _EFFECTDATA_.Type.ParticleScale:
				foreach (EffectBase effect in this.m_Effects.FindAll((EffectBase r) => r.m_EffectData == createParticleData && r.m_Ar == ar))
				{
					EffectParticleScale effectParticleScale = effect.gameObject.AddComponent<EffectParticleScale>();
					effectParticleScale.m_CreateParticle = effect;
					this.m_Effects.Add(effectParticleScale);
				}
				break;
			case _EFFECTDATA_.Type.ParticleMoveDir:
				foreach (EffectBase effect in this.m_Effects.FindAll((EffectBase r) => r.m_EffectData == createParticleData && r.m_Ar == ar))
				{
					EffectParticleMoveDir effectParticleMoveDir = effect.gameObject.AddComponent<EffectParticleMoveDir>();
					effectParticleMoveDir.m_CreateParticle = effect;
					this.m_Effects.Add(effectParticleMoveDir);
				}
				break;
			case _EFFECTDATA_.Type.ParticleTraceLinear:
				foreach (EffectBase effect in this.m_Effects.FindAll((EffectBase r) => r.m_EffectData == createParticleData && r.m_Ar == ar))
				{
					EffectParticleTraceLinear effectParticleTraceLinear = effect.gameObject.AddComponent<EffectParticleTraceLinear>();
					effectParticleTraceLinear.m_CreateParticle = effect;
					this.m_Effects.Add(effectParticleTraceLinear);
				}
				// Gives each trace effect added in this step its position in the group, starting
				// at 0. Here count equals the list size before this step.
				for (int i = 0; i + count < this.m_Effects.Count; i++)
				{
					(this.m_Effects[count + i] as EffectParticleTraceLinear).m_Index = i;
				}
				break;
			case _EFFECTDATA_.Type.ParticleParabola:
				foreach (EffectBase effect in this.m_Effects.FindAll((EffectBase r) => r.m_EffectData == createParticleData && r.m_Ar == ar))
				{
					EffectParticleParabola effectParticleParabola = effect.gameObject.AddComponent<EffectParticleParabola>();
					effectParticleParabola.m_CreateParticle = effect;
					this.m_Effects.Add(effectParticleParabola);
				}
				break;
			case _EFFECTDATA_.Type.ParticleDrag:
				foreach (EffectBase effect in this.m_Effects.FindAll((EffectBase r) => r.m_EffectData == createParticleData && r.m_Ar == ar))
				{
					// Drag modifiers live on the attacker, not on the object that holds the
					// particle, and still refer to that particle effect.
					EffectParticleDrag effectParticleDrag = controllByIndex.gameObject.AddComponent<EffectParticleDrag>();
					effectParticleDrag.m_CreateParticle = effect;
					this.m_Effects.Add(effectParticleDrag);
				}
				break;
			case _EFFECTDATA_.Type.ParticleRotate:
				foreach (EffectBase effect in this.m_Effects.FindAll((EffectBase r) => r.m_EffectData == createParticleData && r.m_Ar == ar))
				{
					EffectParticleRotate effectParticleRotate = effect.gameObject.AddComponent<EffectParticleRotate>();
					effectParticleRotate.m_CreateParticle = effect;
					this.m_Effects.Add(effectParticleRotate);
				}
				break;
			case _EFFECTDATA_.Type.ParticleAtkCoordMove:
				foreach (EffectBase effect in this.m_Effects.FindAll((EffectBase r) => r.m_EffectData == createParticleData && r.m_Ar == ar))
				{
					EffectParticleAtkCoordMove effectParticleAtkCoordMove = controllByIndex.gameObject.AddComponent<EffectParticleAtkCoordMove>();
					effectParticleAtkCoordMove.m_CreateParticle = effect;
					this.m_Effects.Add(effectParticleAtkCoordMove);
				}
				break;
			case _EFFECTDATA_.Type.ParticleDefCoordMove:
				foreach (EffectBase effect in this.m_Effects.FindAll((EffectBase r) => r.m_EffectData == createParticleData && r.m_Ar == ar))
				{
					EffectParticleDefCoordMove effectParticleDefCoordMove = controllByIndex.gameObject.AddComponent<EffectParticleDefCoordMove>();
					effectParticleDefCoordMove.m_CreateParticle = effect;
					this.m_Effects.Add(effectParticleDefCoordMove);
				}
				break;
			case _EFFECTDATA_.Type.CreateAttackerModel:
				createModelData = effectData;
				this.m_Effects.Add(controllByIndex.gameObject.AddComponent<EffectAttackerModel>());
				break;
			case _EFFECTDATA_.Type.CreateDefenderModel:
			{
				createModelData = effectData;
				int[] defenders = ar.defenders.ToArray();
				for (int i = 0; i < defenders.Length; i++)
				{
					int index = defenders[i];
					if (this.GetControllByIndex(index) != null)
					{
						this.m_Effects.Add(this.GetControllByIndex(index).gameObject.AddComponent<EffectDefenderModel>());
					}
				}
				break;
			}
			case _EFFECTDATA_.Type.CreateWorldModel:
				createModelData = effectData;
				this.m_Effects.Add(controllByIndex.gameObject.AddComponent<EffectWorldModel>());
				break;
			case _EFFECTDATA_.Type.ModelRemove:
				foreach (EffectBase effect in this.m_Effects.FindAll((EffectBase r) => r.m_EffectData == createModelData && r.m_Ar == ar))
				{
					EffectModelRemove effectModelRemove = effect.gameObject.AddComponent<EffectModelRemove>();
					effectModelRemove.m_CreateModel = effect;
					this.m_Effects.Add(effectModelRemove);
				}
				break;
			case _EFFECTDATA_.Type.ModelFade:
				foreach (EffectBase effect in this.m_Effects.FindAll((EffectBase r) => r.m_EffectData == createModelData && r.m_Ar == ar))
				{
					EffectModelFade effectModelFade = effect.gameObject.AddComponent<EffectModelFade>();
					effectModelFade.m_CreateModel = effect;
					this.m_Effects.Add(effectModelFade);
				}
				break;
			case _EFFECTDATA_.Type.ModelScale:
				foreach (EffectBase effect in this.m_Effects.FindAll((EffectBase r) => r.m_EffectData == createModelData && r.m_Ar == ar))
				{
					EffectModelScale effectModelScale = effect.gameObject.AddComponent<EffectModelScale>();
					effectModelScale.m_CreateModel = effect;
					this.m_Effects.Add(effectModelScale);
				}
				break;
			case _EFFECTDATA_.Type.ModelMoveDir:
				foreach (EffectBase effect in this.m_Effects.FindAll((EffectBase r) => r.m_EffectData == createModelData && r.m_Ar == ar))
				{
					EffectModelMoveDir effectModelMoveDir = effect.gameObject.AddComponent<EffectModelMoveDir>();
					effectModelMoveDir.m_CreateModel = effect;
					this.m_Effects.Add(effectModelMoveDir);
				}
				break;
			case _EFFECTDATA_.Type.ModelTraceLinear:
				foreach (EffectBase effect in this.m_Effects.FindAll((EffectBase r) => r.m_EffectData == createModelData && r.m_Ar == ar))
				{
					EffectModelTraceLinear effectModelTraceLinear = effect.gameObject.AddComponent<EffectModelTraceLinear>();
					effectModelTraceLinear.m_CreateModel = effect;
					this.m_Effects.Add(effectModelTraceLinear);
				}
				for (int i = 0; i + count < this.m_Effects.Count; i++)
				{
					(this.m_Effects[count + i] as EffectModelTraceLinear).m_Index = i;
				}
				break;
			case _EFFECTDATA_.Type.ModelParabola:
				foreach (EffectBase effect in this.m_Effects.FindAll((EffectBase r) => r.m_EffectData == createModelData && r.m_Ar == ar))
				{
					EffectModelParabola effectModelParabola = effect.gameObject.AddComponent<EffectModelParabola>();
					effectModelParabola.m_CreateModel = effect;
					this.m_Effects.Add(effectModelParabola);
				}
				break;
			case _EFFECTDATA_.Type.ModelDrag:
				foreach (EffectBase effect in this.m_Effects.FindAll((EffectBase r) => r.m_EffectData == createModelData && r.m_Ar == ar))
				{
					EffectModelDrag effectModelDrag = controllByIndex.gameObject.AddComponent<EffectModelDrag>();
					effectModelDrag.m_CreateModel = effect;
					this.m_Effects.Add(effectModelDrag);
				}
				break;
			case _EFFECTDATA_.Type.ModelRotate:
				foreach (EffectBase effect in this.m_Effects.FindAll((EffectBase r) => r.m_EffectData == createModelData && r.m_Ar == ar))
				{
					EffectModelRotate effectModelRotate = effect.gameObject.AddComponent<EffectModelRotate>();
					effectModelRotate.m_CreateModel = effect;
					this.m_Effects.Add(effectModelRotate);
				}
				break;
			case _EFFECTDATA_.Type.ModelAtkCoordMove:
				foreach (EffectBase effect in this.m_Effects.FindAll((EffectBase r) => r.m_EffectData == createModelData && r.m_Ar == ar))
				{
					EffectModelAtkCoordMove effectModelAtkCoordMove = controllByIndex.gameObject.AddComponent<EffectModelAtkCoordMove>();
					effectModelAtkCoordMove.m_CreateModel = effect;
					this.m_Effects.Add(effectModelAtkCoordMove);
				}
				break;
			case _EFFECTDATA_.Type.ModelDefCoordMove:
				foreach (EffectBase effect in this.m_Effects.FindAll((EffectBase r) => r.m_EffectData == createModelData && r.m_Ar == ar))
				{
					EffectModelDefCoordMove effectModelDefCoordMove = controllByIndex.gameObject.AddComponent<EffectModelDefCoordMove>();
					effectModelDefCoordMove.m_CreateModel = effect;
					this.m_Effects.Add(effectModelDefCoordMove);
				}
				break;
			case _EFFECTDATA_.Type.PlaySound:
				this.m_Effects.Add(controllByIndex.gameObject.AddComponent<EffectSound>());
				break;
			case _EFFECTDATA_.Type.EarthQuake:
				this.m_Effects.Add(controllByIndex.gameObject.AddComponent<EffectEarthQuake>());
				break;
			case _EFFECTDATA_.Type.DefenderMove:
			{
				int[] defenders = ar.defenders.ToArray();
				for (int i = 0; i < defenders.Length; i++)
				{
					int index = defenders[i];
					if (this.GetControllByIndex(index) != null)
					{
						this.m_Effects.Add(this.GetControllByIndex(index).gameObject.AddComponent<EffectDefenderMove>());
					}
				}
				break;
			}
			case _EFFECTDATA_.Type.DefenderReborn:
			{
				int[] defenders = ar.defenders.ToArray();
				for (int i = 0; i < defenders.Length; i++)
				{
					int index = defenders[i];
					if (this.GetControllByIndex(index) != null)
					{
						this.m_Effects.Add(this.GetControllByIndex(index).gameObject.AddComponent<EffectDefenderReborn>());
					}
				}
				break;
			}
			case _EFFECTDATA_.Type.CameraLookAtAttacker:
				this.m_Effects.Add(controllByIndex.gameObject.AddComponent<EffectCameraLookAtAttacker>());
				break;
			case _EFFECTDATA_.Type.CameraRotate:
				this.m_Effects.Add(controllByIndex.gameObject.AddComponent<EffectCameraRotate>());
				break;
			case _EFFECTDATA_.Type.CameraDistance:
				this.m_Effects.Add(controllByIndex.gameObject.AddComponent<EffectCameraDistance>());
				break;
			case _EFFECTDATA_.Type.CameraReset:
				this.m_Effects.Add(controllByIndex.gameObject.AddComponent<EffectCameraReset>());
				break;
			case _EFFECTDATA_.Type.FadeScene:
			{
				// At most one EffectFadeScene can be in the list at a time.
				bool hasFadeScene = false;
				foreach (EffectBase effect in this.m_Effects)
				{
					if (effect is EffectFadeScene)
					{
						hasFadeScene = true;
						break;
					}
				}
				if (!hasFadeScene)
				{
					this.m_Effects.Add(controllByIndex.gameObject.AddComponent<EffectFadeScene>());
				}
				break;
			}
			}
			for (; count < this.m_Effects.Count; count++)
			{
				this.m_Effects[count].m_EffectData = effectData;
				this.m_Effects[count].m_Ar = ar;
				// Effects timed for now start enabled. Later ones wait for EnableEffects to switch
				// them on at m_fEnableTime.
				this.m_Effects[count].enabled = (wait2 <= 0f);
				this.m_Effects[count].m_fEnableTime = Time.time + wait2;
			}
		}
		if (jumpBackwardData != null)
		{
			// Example: wait2 of 0.2 and a Hit nStartTime of 600 give 0.8. Without a Hit,
			// follow-ups start 0.4 s after wait2.
			return wait2 + (float)jumpBackwardData.nStartTime / 1000f;
		}
		return wait2 + 0.4f;
	}

	private void CreateMissResult(BattleAI.MissResult ar, float wait)
	{
		AdventurerControll controllByIndex = this.GetControllByIndex(ar.owner);
		if (!(controllByIndex == null))
		{
			// Each miss adds a new EffectJumpHP. Only one EffectMiss is kept per combatant, and
			// later misses just replace its result.
			EffectBase effectBase = controllByIndex.gameObject.AddComponent<EffectJumpHP>();
			effectBase.m_Ar = ar;
			effectBase.enabled = false;
			effectBase.m_fEnableTime = Time.time + wait;
			this.m_Effects.Add(effectBase);
			EffectMiss effectMiss = controllByIndex.gameObject.GetComponent<EffectMiss>();
			if (effectMiss == null)
			{
				effectMiss = controllByIndex.gameObject.AddComponent<EffectMiss>();
				effectMiss.enabled = false;
				effectMiss.m_fEnableTime = Time.time + wait;
				this.m_Effects.Add(effectMiss);
			}
			effectMiss.m_Ar = ar;
		}
	}

	private void CreateHPResult(BattleAI.HPResult ar, float wait)
	{
		AdventurerControll controllByIndex = this.GetControllByIndex(ar.owner);
		if (!(controllByIndex == null))
		{
			// An inactive combatant only gets its HP value, floored at 0, with no animation.
			if (!controllByIndex.gameObject.activeInHierarchy)
			{
				controllByIndex.SetHP(Math.Max(ar.now, 0L), ar.max);
			}
			else
			{
				EffectBase effectBase = controllByIndex.gameObject.AddComponent<EffectJumpHP>();
				effectBase.m_Ar = ar;
				effectBase.enabled = false;
				effectBase.m_fEnableTime = Time.time + wait;
				this.m_Effects.Add(effectBase);
				// A single EffectDecayHP per combatant is reused. Its enable time is kept from its
				// first creation, and each HP result replaces its data.
				EffectDecayHP effectDecayHP = controllByIndex.gameObject.GetComponent<EffectDecayHP>();
				if (effectDecayHP == null)
				{
					effectDecayHP = controllByIndex.gameObject.AddComponent<EffectDecayHP>();
					effectDecayHP.enabled = false;
					effectDecayHP.m_fEnableTime = Time.time + wait;
					this.m_Effects.Add(effectDecayHP);
				}
				effectDecayHP.m_Ar = ar;
			}
		}
	}

	private void CreateHurtResult(BattleAI.HurtResult ar, float wait)
	{
		AdventurerControll controllByIndex = this.GetControllByIndex(ar.owner);
		if (!(controllByIndex == null))
		{
			// Only one EffectHurt at a time per combatant; extra hurt results are dropped while
			// one exists.
			if (!(controllByIndex.gameObject.GetComponent<EffectHurt>() != null))
			{
				EffectBase effectBase = controllByIndex.gameObject.AddComponent<EffectHurt>();
				effectBase.m_Ar = ar;
				effectBase.enabled = false;
				effectBase.m_fEnableTime = Time.time + wait;
				this.m_Effects.Add(effectBase);
			}
		}
	}

	private void CreateDeadResult(BattleAI.DeadResult ar, float wait)
	{
		AdventurerControll controllByIndex = this.GetControllByIndex(ar.owner);
		if (!(controllByIndex == null))
		{
			EffectBase effectBase = controllByIndex.gameObject.GetComponent<EffectDead>();
			if (effectBase != null)
			{
				// A second death result only pushes the existing effect's start later, never
				// earlier.
				effectBase.m_fEnableTime = Mathf.Max(effectBase.m_fEnableTime, Time.time + wait);
			}
			else
			{
				effectBase = controllByIndex.gameObject.AddComponent<EffectDead>();
				effectBase.m_Ar = ar;
				effectBase.enabled = false;
				effectBase.m_fEnableTime = Time.time + wait;
				this.m_Effects.Add(effectBase);
				EffectBuff effectBuff = controllByIndex.gameObject.GetComponent<EffectBuff>();
				if (effectBuff != null)
				{
					// A new death swaps the buff display to the empty result so that the icons
					// clear.
					effectBuff.m_Ar = BattleAI.BuffResult.Empty;
					effectBuff.enabled = true;
				}
			}
		}
	}

	private void CreateRebornResult(BattleAI.RebornResult ar, float wait)
	{
		AdventurerControll controllByIndex = this.GetControllByIndex(ar.owner);
		if (!(controllByIndex == null))
		{
			if (!(controllByIndex.gameObject.GetComponent<EffectReborn>() != null))
			{
				// The object is switched on before the effect is added, because a component on an
				// inactive object does not run.
				controllByIndex.gameObject.SetActive(true);
				EffectBase effectBase = controllByIndex.gameObject.AddComponent<EffectReborn>();
				effectBase.m_Ar = ar;
				effectBase.enabled = false;
				effectBase.m_fEnableTime = Time.time + wait;
				this.m_Effects.Add(effectBase);
			}
		}
	}

	private void CreateBuffResult(BattleAI.BuffResult ar, BattleAI.AttackResult attackresult, float wait)
	{
		AdventurerControll controllByIndex = this.GetControllByIndex(ar.owner);
		if (!(controllByIndex == null))
		{
			EffectBuff effectBuff = controllByIndex.gameObject.GetComponent<EffectBuff>();
			if (effectBuff == null)
			{
				effectBuff = controllByIndex.gameObject.AddComponent<EffectBuff>();
			}
			effectBuff.m_Ar = ar;
			// Attack results pile up on the buff effect. OnStart clears them before each step.
			effectBuff.m_AttackResults.Add(attackresult);
			effectBuff.enabled = false;
			effectBuff.m_fEnableTime = Time.time + wait;
			this.m_Effects.Add(effectBuff);
		}
	}

	private void CreateDropResult(BattleAI.DropResult ar, float wait)
	{
		AdventurerControll controllByIndex = this.GetControllByIndex(ar.owner);
		if (!(controllByIndex == null))
		{
			EffectBase effectBase = controllByIndex.gameObject.GetComponent<EffectDrop>();
			if (effectBase != null)
			{
				// Like deaths, repeated drops only delay the existing drop effect.
				effectBase.m_fEnableTime = Mathf.Max(effectBase.m_fEnableTime, Time.time + wait);
			}
			else
			{
				effectBase = controllByIndex.gameObject.AddComponent<EffectDrop>();
				effectBase.m_Ar = ar;
				effectBase.enabled = false;
				effectBase.m_fEnableTime = Time.time + wait;
				this.m_Effects.Add(effectBase);
			}
		}
	}

	private void CreateMonsterResult(BattleAI.MonsterResult ar)
	{
		// A new wave rebuilds the enemy slots and then adds an appear effect to each enemy now
		// shown.
		this.InitMonster(ar);
		for (int i = 0; i < this.m_Enemys.Length; i++)
		{
			if (this.m_Enemys[i].gameObject.activeInHierarchy)
			{
				EffectBase effectBase = this.m_Enemys[i].gameObject.AddComponent<EffectMonster>();
				effectBase.m_Ar = ar;
				this.m_Effects.Add(effectBase);
			}
		}
		for (int i = 0; i < this.m_Adventurers.Length; i++)
		{
			// Only the first active adventurer gets EffectRound and the boss camera effects, so
			// they run once.
			if (this.m_Adventurers[i].gameObject.activeInHierarchy)
			{
				this.m_Adventurers[i].gameObject.AddComponent<EffectRound>();
				if (this.m_BattleAI.Boss && this.m_PointData.BossDistance > 0)
				{
					EffectCameraDistance effectCameraDistance = this.m_Adventurers[i].gameObject.AddComponent<EffectCameraDistance>();
					effectCameraDistance.m_Ar = ar;
					effectCameraDistance.m_EffectData = new _EFFECTDATA_();
					// The camera effects take parameters from nParam: 300 in slot 0, then the boss
					// distance, or the angles 24 and 10 that M2C_CreateBattle also uses.
					effectCameraDistance.m_EffectData.nParam[0] = 300;
					effectCameraDistance.m_EffectData.nParam[1] = this.m_PointData.BossDistance;
					this.m_Effects.Add(effectCameraDistance);
					EffectCameraRotate effectCameraRotate = this.m_Adventurers[i].gameObject.AddComponent<EffectCameraRotate>();
					effectCameraRotate.m_Ar = ar;
					effectCameraRotate.m_EffectData = new _EFFECTDATA_();
					effectCameraRotate.m_EffectData.nParam[0] = 300;
					effectCameraRotate.m_EffectData.nParam[1] = 24;
					effectCameraRotate.m_EffectData.nParam[2] = 10;
					this.m_Effects.Add(effectCameraRotate);
				}
				break;
			}
		}
		// The mid-battle dialog opens when round 2 starts, if the point has one.
		if (this.m_BattleAI.m_Round == 2 && this.m_PointData.WithinDialog != 0u)
		{
			DialogWnd.CreateDialogWnd(this.m_PointData.WithinDialog, true);
		}
		if (this.m_BattleAI.Boss)
		{
			this.OnMusic();
		}
	}

	private void CreateBenchResult(BattleAI.BenchResult ar)
	{
		// The slot that was on the bench is shown again. Every head marked Bench starts its
		// exchange toward new_bench.
		this.m_Adventurers[ar.old_bench].gameObject.SetActive(true);
		EffectBench effectBench = this.m_Adventurers[ar.old_bench].gameObject.AddComponent<EffectBench>();
		effectBench.m_Ar = ar;
		this.m_Effects.Add(effectBench);
		UISprite[] heroHead = this.m_HeroHead;
		for (int i = 0; i < heroHead.Length; i++)
		{
			UISprite head = heroHead[i];
			if (head.GetComponent<Bench>() != null)
			{
				base.StartCoroutine(head.GetComponent<Bench>().Exchange(ar.new_bench));
			}
		}
	}

	private void CreateElementResult(BattleAI.ElementResult ar, float wait)
	{
		AdventurerControll controllByIndex = this.GetControllByIndex(ar.owner);
		if (!(controllByIndex == null))
		{
			EffectElement effectElement = controllByIndex.gameObject.AddComponent<EffectElement>();
			effectElement.m_Ar = ar;
			effectElement.enabled = false;
			effectElement.m_fEnableTime = Time.time + wait;
			this.m_Effects.Add(effectElement);
		}
	}

	private IEnumerator CreateSPResult(BattleAI.SPResult ar, float wait)
	{
		// Waits until the attack's follow-up time before updating the SP labels.
		if (wait > 0f)
		{
			yield return new WaitForSeconds(wait);
		}
		int i = 0;
		while (i < this.m_HeroSP.Length && i < ar.sps.Count)
		{
			this.m_HeroSP[i].text = ar.sps[i] + "/" + this.m_CreateBattle.heros[i].MaxSP();
			i++;
		}
		yield break;
	}

	private void CreateBoostResult(BattleAI.BoostResult ar, float wait)
	{
		int i;
		// The boost effect needs an active host. With no active adventurer, the gauge is set
		// directly.
		for (i = 0; i < this.m_Adventurers.Length; i++)
		{
			if (this.m_Adventurers[i].gameObject.activeInHierarchy)
			{
				break;
			}
		}
		if (i >= this.m_Adventurers.Length)
		{
			this.SetBoost(ar.boost);
		}
		else
		{
			EffectBoost effectBoost = this.m_Adventurers[i].gameObject.AddComponent<EffectBoost>();
			effectBoost.m_Ar = ar;
			effectBoost.enabled = false;
			effectBoost.m_fEnableTime = Time.time + wait;
			this.m_Effects.Add(effectBoost);
		}
	}

	private void CreateRuneResult(BattleAI.RuneResult ar)
	{
		base.StartCoroutine(SkillOrderSet.ChangeRune(ar));
	}

	public void SaveOrder()
	{
		// Saves the full order list under the battle seed, so a restart with the same seed can
		// replay it in LoadOrder.
		PlayerPrefs.SetInt("BattleSeed", this.m_CreateBattle.seed);
		PlayerPrefs.SetString("BattleOrder", ProtocolBase.ArrayToString(this.m_BattleAI.Orders));
	}

	protected bool LoadOrder()
	{
		// Saved orders from a different seed are ignored.
		if (PlayerPrefs.GetInt("BattleSeed", 0) != this.m_CreateBattle.seed)
		{
			return false;
		}
		string text = PlayerPrefs.GetString("BattleOrder", string.Empty);
		short[] array;
		if (text == string.Empty || !ProtocolBase.ParseArray(ref text, out array))
		{
			return false;
		}
		this.m_BattleAI.LoadOrder(array);
		return true;
	}

	public void WarningDestory()
	{
		base.SendMessage("OnStart");
	}

	private short OrderPass()
	{
		// Order code 0, used when nothing can be eliminated.
		return 0;
	}

	public IEnumerator OnStart()
	{
		// Each ExecuteMain call advances BattleAI by one step and fills m_ActionResules. The loop
		// runs until ExecuteMain returns false.
		while (this.m_BattleAI.ExecuteMain())
		{
			this.m_Effects.Clear();
			EffectBuff[] buffs = this.m_BattleMainScreen.GetComponentsInChildren<EffectBuff>();
			for (int i = 0; i < buffs.Length; i++)
			{
				EffectBuff effectBuff = buffs[i];
				effectBuff.m_AttackResults.Clear();
			}
			// wait2 is when the next attack starts and grows 0.2 s per attack. wait is when the
			// latest attack's follow-ups start. Example: a first attack with a 500 ms Hit sets
			// wait to 0.5, its HP result starts at 0.5, and the second attack starts at 0.2.
			float wait = 0f;
			float wait2 = 0f;
			int count = 0;
			BattleAI.AttackResult attackresult = null;
			foreach (BattleAI.ActionResult result in this.m_BattleAI.m_ActionResules)
			{
				if (result is BattleAI.AttackResult)
				{
					count++;
				}
				if (result is BattleAI.AttackResult)
				{
					BattleAI.AttackResult attackResult;
					attackresult = (attackResult = (result as BattleAI.AttackResult));
					wait = this.CreateAttackResult(attackResult, wait2);
				}
				else if (result is BattleAI.MissResult)
				{
					this.CreateMissResult(result as BattleAI.MissResult, wait);
				}
				else if (result is BattleAI.HPResult)
				{
					this.CreateHPResult(result as BattleAI.HPResult, wait);
				}
				else if (result is BattleAI.HurtResult)
				{
					this.CreateHurtResult(result as BattleAI.HurtResult, wait);
				}
				else if (result is BattleAI.DeadResult)
				{
					this.CreateDeadResult(result as BattleAI.DeadResult, wait);
				}
				else if (result is BattleAI.RebornResult)
				{
					this.CreateRebornResult(result as BattleAI.RebornResult, wait);
				}
				else if (result is BattleAI.BuffResult)
				{
					// Buff results are tied to the most recent attack seen in this batch, or null
					// before any attack.
					this.CreateBuffResult(result as BattleAI.BuffResult, attackresult, wait);
				}
				else if (result is BattleAI.DropResult)
				{
					this.CreateDropResult(result as BattleAI.DropResult, wait);
				}
				else if (result is BattleAI.MonsterResult)
				{
					this.CreateMonsterResult(result as BattleAI.MonsterResult);
				}
				else if (result is BattleAI.BenchResult)
				{
					this.CreateBenchResult(result as BattleAI.BenchResult);
				}
				else if (result is BattleAI.ElementResult)
				{
					this.CreateElementResult(result as BattleAI.ElementResult, wait);
				}
				else if (result is BattleAI.SPResult)
				{
					base.StartCoroutine(this.CreateSPResult(result as BattleAI.SPResult, wait));
				}
				else if (result is BattleAI.BoostResult)
				{
					this.CreateBoostResult(result as BattleAI.BoostResult, wait);
				}
				else if (result is BattleAI.RuneResult)
				{
					this.CreateRuneResult(result as BattleAI.RuneResult);
				}
				if (result is BattleAI.AttackResult)
				{
					wait2 += 0.2f;
				}
			}
			this.UpdateHeroUIColor();
			// Waits until every timed effect has been switched on, then switches on any still off,
			// then waits for the non-buff effects to end.
			while (!this.EnableEffects())
			{
				yield return null;
			}
			foreach (EffectBase effect in this.m_Effects)
			{
				if (!(effect == null))
				{
					if (!effect.enabled)
					{
						effect.enabled = true;
					}
				}
			}
			while (this.HasEffect())
			{
				yield return null;
			}
		}
		// Element effects do not block the step loop, but they must end before the UI is refreshed
		// and the result checked.
		while (this.HasElementEffect())
		{
			yield return null;
		}
		this.UpdateHeroUIColor();
		this.SetCastTip();
		this.m_IsBoost = false;
		this.m_ComboCount = 0;
		this.SetCombo();
		BattleAI.Winner winner = this.m_BattleAI.GetWinner();
		if (winner == BattleAI.Winner.DEUCE)
		{
			this.InitBuff(this.m_BattleAI.GetCurrentBuffResult());
			this.SetCooldown();
			this.SetRaidBossRound();
			// In an undecided battle where no elimination move exists, a pass order is saved and a
			// new OnStart runs it.
			if (!this.m_BattleAI.CanEliminate())
			{
				this.m_BattleAI.LoadOrder(this.OrderPass());
				this.SaveOrder();
				base.StartCoroutine(this.OnStart());
			}
		}
		else if (winner == BattleAI.Winner.MONSTER)
		{
			base.StartCoroutine(this.YouLose());
			this.OnMusic(false);
		}
		else if (winner == BattleAI.Winner.HERO)
		{
			base.StartCoroutine(this.YouWin());
			this.OnMusic(false);
			SkillOrderSet.ResetLinkRune();
		}
		yield break;
	}

	private bool SendBattleFinish()
	{
		// While the loading screen is up, nothing is posted and the flag stays set. The return
		// value reports whether the revive question is gone.
		if (NowLoading.g_Instance != null)
		{
			return CommonAskWnd.Get("AskBattleReborn") == null;
		}
		// Clearing the flag lets a waiting YouWin or YouLose clean up.
		this.m_FinishWinLose = false;
		NetworkTask.PostPacket(new C2M_BattleResult
		{
			orders = this.m_BattleAI.Orders
		}, this);
		return CommonAskWnd.Get("AskBattleReborn") == null;
	}

	private bool OnReborn()
	{
		// Asks for a revive by sending the current order count. The reply comes in
		// M2C_BattleReborn.
		NetworkTask.PostPacket(new C2M_BattleReborn
		{
			order_count = (short)this.m_BattleAI.Orders.Length
		});
		return false;
	}

	public void M2C_BattleReborn(M2C_BattleReborn protocol)
	{
		// Ticket 0 opens a purchase window from the template and hides the revive question until
		// Resume shows it again.
		if (protocol.ticket == 0)
		{
			TELRELIN.BuyPointControll buyPointControll = UnityEngine.Object.Instantiate(this.m_BuyPoint) as TELRELIN.BuyPointControll;
			buyPointControll.gameObject.SetActive(true);
			NGUITools.SetLayer(buyPointControll.gameObject, GData.m_CameraTalk.gameObject.layer);
			this.m_MainScreenControll.LoadNextWnd(buyPointControll);
			buyPointControll.transform.parent = this.m_BuyPoint.transform.parent;
			CommonAskWnd commonAskWnd = CommonAskWnd.Get("AskBattleReborn");
			if (commonAskWnd != null)
			{
				commonAskWnd.gameObject.SetActive(false);
			}
			return;
		}
		CommonAskWnd.Clear();
		AudioClip audioClip = GData.dataLoadManager.LoadAsAudioClip("Data/snd904");
		if (audioClip != null)
		{
			NGUITools.PlaySound(audioClip);
		}
		// Records the pair (order count, ticket) at the end of reborn_ticket. The ticket is then
		// loaded as the next order and executed.
		List<short> list = new List<short>(this.m_CreateBattle.reborn_ticket);
		list.Add((short)this.m_BattleAI.Orders.Length);
		list.Add(protocol.ticket);
		this.m_CreateBattle.reborn_ticket = list.ToArray();
		if (GData.m_CameraTalk.GetComponent<Grayscale>())
		{
			UnityEngine.Object.Destroy(GData.m_CameraTalk.GetComponent<Grayscale>());
		}
		this.m_BattleAI.LoadOrder(protocol.ticket);
		base.StartCoroutine(this.OnStart());
		this.SaveOrder();
		// Revives every hidden hero slot with an EffectReborn.
		for (int i = 0; i < this.m_Adventurers.Length && i < this.m_CreateBattle.heros.Length; i++)
		{
			if (!this.m_Adventurers[i].gameObject.activeInHierarchy)
			{
				this.m_Adventurers[i].gameObject.SetActive(true);
				this.m_Effects.Add(this.m_Adventurers[i].gameObject.AddComponent<EffectReborn>());
			}
		}
		this.OnMusic(false);
		this.SetBoost(this.m_BattleAI.GetCurrentBoost());
		this.m_FinishWinLose = false;
	}

	public override BaseWnd Resume()
	{
		// Brings back the revive question that the purchase flow hid.
		CommonAskWnd commonAskWnd = CommonAskWnd.Get("AskBattleReborn");
		if (commonAskWnd != null)
		{
			commonAskWnd.gameObject.SetActive(true);
		}
		return base.Resume();
	}

	private IEnumerator YouWin()
	{
		this.m_Winning = true;
		// Buff displays are removed and the full-gauge particle hidden before the victory scene.
		EffectBuff[] buffs = this.m_BattleMainScreen.GetComponentsInChildren<EffectBuff>();
		for (int i = 0; i < buffs.Length; i++)
		{
			EffectBuff effect = buffs[i];
			UnityEngine.Object.Destroy(effect);
		}
		if (this.m_BoostFull != null)
		{
			this.m_BoostFull.gameObject.SetActive(false);
		}
		// Waits while a dialog window is open, unless CalculationWnd is already the current
		// window.
		while (DialogWnd.g_Instance != null && !(MainScreenControll.g_Instance.m_NowWnd is CalculationWnd))
		{
			yield return null;
		}
		Time.timeScale = 1f;
		// Heroes are shown and placed in a fixed victory formation. Slots 4 and above all use the
		// last position.
		for (int j = 0; j < this.m_Adventurers.Length && j < this.m_CreateBattle.heros.Length; j++)
		{
			this.m_Adventurers[j].gameObject.SetActive(true);
			if (j == 0)
			{
				this.m_Adventurers[j].transform.localPosition = new Vector3(-20f, 0f, -100f);
			}
			else if (j == 1)
			{
				this.m_Adventurers[j].transform.localPosition = new Vector3(0f, 0f, -70f);
			}
			else if (j == 2)
			{
				this.m_Adventurers[j].transform.localPosition = new Vector3(20f, 0f, -100f);
			}
			else if (j == 3)
			{
				this.m_Adventurers[j].transform.localPosition = new Vector3(-40f, 0f, -70f);
			}
			else
			{
				this.m_Adventurers[j].transform.localPosition = new Vector3(40f, 0f, -70f);
			}
		}
		CameraControll camera = GData.m_CameraMap.GetComponent<CameraControll>();
		float startTime = Time.time;
		float factor = 0f;
		Quaternion StartRotation = camera.transform.rotation;
		// Turns the camera to face the heroes over 0.7 s.
		Quaternion EndRotation = Quaternion.Euler(10f, 180f, StartRotation.eulerAngles.z);
		while (Time.time - startTime < 0.7f)
		{
			factor = (Time.time - startTime) / 0.7f;
			camera.transform.rotation = Quaternion.Slerp(StartRotation, EndRotation, factor);
			camera.Apply();
			yield return null;
		}
		camera.transform.rotation = EndRotation;
		camera.Apply();
		startTime = Time.time;
		Vector3 LookAt = camera.m_LookAt;
		float Distance = camera.m_Distance;
		// This loop stops at 0.6 s while dividing by 0.7, so it ends near a factor of 0.857
		// (0.6/0.7). The line after the loop sets exactly that value.
		while (Time.time - startTime < 0.6f && !(this.m_MainScreenControll.m_NowWnd is CalculationWnd))
		{
			factor = (Time.time - startTime) / 0.7f;
			camera.m_LookAt = Vector3.Lerp(LookAt, new Vector3(LookAt.x, 20f, -70f), factor);
			camera.m_Distance = Mathf.Lerp(Distance, 135f, factor);
			camera.Apply();
			yield return null;
		}
		camera.m_LookAt = Vector3.Lerp(LookAt, new Vector3(LookAt.x, 20f, -70f), 0.857142866f);
		camera.m_Distance = Mathf.Lerp(Distance, 135f, 0.857142866f);
		camera.Apply();
		int Length = this.m_CreateBattle.heros.Length;
		for (int j = 0; j < this.m_Adventurers.Length && j < Length; j++)
		{
			if (this.m_Adventurers[j].m_Model != null)
			{
				this.m_Adventurers[j].gameObject.SetActive(true);
			}
			// Heroes with a "vct" clip cross-fade into it.
			if (this.m_Adventurers[j].m_Model != null && this.m_Adventurers[j].m_Model["vct"] != null)
			{
				this.m_Adventurers[j].m_Model.CrossFade("vct", 0.1f);
			}
		}
		startTime = Time.time;
		LookAt = camera.m_LookAt;
		Distance = camera.m_Distance;
		while (Time.time - startTime < 0.3f && !(this.m_MainScreenControll.m_NowWnd is CalculationWnd))
		{
			factor = (Time.time - startTime) / 0.3f;
			camera.m_LookAt = Vector3.Lerp(LookAt, new Vector3(LookAt.x, 20f, -70f), factor);
			camera.m_Distance = Mathf.Lerp(Distance, 135f, factor);
			camera.Apply();
			yield return null;
		}
		camera.m_LookAt = new Vector3(LookAt.x, 20f, -70f);
		camera.m_Distance = 135f;
		camera.Apply();
		// Waits until every "vct" clip has played through once, or until CalculationWnd appears.
		// The clips are then pinned to their last frame.
		while (!(this.m_MainScreenControll.m_NowWnd is CalculationWnd))
		{
			bool wait = false;
			int k = 0;
			while (k < this.m_Adventurers.Length && k < Length)
			{
				if (this.m_Adventurers[k].m_Model["vct"] != null && this.m_Adventurers[k].m_Model["vct"].normalizedTime < 1f)
				{
					wait = true;
				}
				k++;
			}
			if (!wait)
			{
				break;
			}
			yield return null;
		}
		for (int j = 0; j < this.m_Adventurers.Length && j < Length; j++)
		{
			if (this.m_Adventurers[j].m_Model["vct"] != null)
			{
				this.m_Adventurers[j].m_Model["vct"].normalizedTime = 1f;
			}
		}
		bool hasWinSprite = true;
		// The victory lettering runs only if every entry in m_YOUWIN is assigned.
		foreach (GameObject winObject in this.m_YOUWIN)
		{
			if (winObject == null && hasWinSprite)
			{
				hasWinSprite = false;
			}
		}
		GameObject lightGO = null;
		int parNum = 2;
		GameObject[] smokeGOs = new GameObject[4 + parNum];
		if (hasWinSprite)
		{
			this.m_FinishWinLose = true;
			Vector3[] tempPos = new Vector3[]
			{
				this.m_YOUWIN[0].transform.localPosition,
				this.m_YOUWIN[1].transform.localPosition,
				this.m_YOUWIN[2].transform.localPosition,
				this.m_YOUWIN[3].transform.localPosition
			};
			yield return new WaitForSeconds(0.5f);
			// Six smoke particles: indices 0 to 2 sit side by side under letter 0 at x -100, 0 and
			// 100, and indices 3 to 5 go under letters 1 to 3. They start hidden.
			for (int j = 0; j < 6; j++)
			{
				smokeGOs[j] = this.SetParticle("Data/par1071/par1071");
				if (smokeGOs[j] != null)
				{
					if (j <= parNum)
					{
						NGUITools.SetLayer(smokeGOs[j], this.m_YOUWIN[0].layer);
						smokeGOs[j].transform.parent = this.m_YOUWIN[0].transform;
						smokeGOs[j].transform.localPosition = new Vector3(-100f + 100f * (float)j, -75f, -100f);
					}
					else
					{
						NGUITools.SetLayer(smokeGOs[j], this.m_YOUWIN[j - parNum].layer);
						smokeGOs[j].transform.parent = this.m_YOUWIN[j - parNum].transform;
						smokeGOs[j].transform.localPosition = new Vector3(0f, -75f, -100f);
					}
					smokeGOs[j].transform.localScale = Vector3.one;
				}
				if (j < 4)
				{
					this.m_YOUWIN[j].SetActive(true);
				}
			}
			startTime = Time.time;
			// Letters 0 to 3 drop in from above 0.3 s apart, each landing within 0.05 s. Lerp
			// clamps the factor, so a letter waits at its start and stays once landed.
			while (Time.time - startTime < 1.25f)
			{
				factor = (Time.time - startTime) / 0.05f;
				this.m_YOUWIN[0].transform.localPosition = Vector3.Lerp(new Vector3(-500f, 600f, 0f), tempPos[0], factor);
				this.m_YOUWIN[0].transform.localScale = Vector3.Lerp(new Vector3(1.5f, 1.5f, 1.5f), Vector3.one, factor);
				factor = (Time.time - startTime - 0.3f) / 0.05f;
				this.m_YOUWIN[1].transform.localPosition = Vector3.Lerp(new Vector3(0f, 600f, 0f), tempPos[1], factor);
				this.m_YOUWIN[1].transform.localScale = Vector3.Lerp(new Vector3(1.5f, 1.5f, 1.5f), Vector3.one, factor);
				factor = (Time.time - startTime - 0.6f) / 0.05f;
				this.m_YOUWIN[2].transform.localPosition = Vector3.Lerp(new Vector3(250f, 600f, 0f), tempPos[2], factor);
				this.m_YOUWIN[2].transform.localScale = Vector3.Lerp(new Vector3(1.5f, 1.5f, 1.5f), Vector3.one, factor);
				factor = (Time.time - startTime - 0.9f) / 0.05f;
				this.m_YOUWIN[3].transform.localPosition = Vector3.Lerp(new Vector3(500f, 600f, 0f), tempPos[3], factor);
				this.m_YOUWIN[3].transform.localScale = Vector3.Lerp(new Vector3(1.5f, 1.5f, 1.5f), Vector3.one, factor);
				// Only the latest branch that applies runs in a frame. Objects already switched on
				// stay on, so the smoke appears in stages at 0.1, 0.4, 0.7 and 1.0 s.
				if (Time.time - startTime > 1f)
				{
					smokeGOs[3 + parNum].SetActive(true);
				}
				else if (Time.time - startTime > 0.7f)
				{
					smokeGOs[2 + parNum].SetActive(true);
				}
				else if (Time.time - startTime > 0.4f)
				{
					smokeGOs[1 + parNum].SetActive(true);
				}
				else if (Time.time - startTime > 0.1f)
				{
					for (int j = 0; j <= parNum; j++)
					{
						smokeGOs[j].SetActive(true);
					}
				}
				yield return null;
			}
			lightGO = this.SetParticle("Data/par1070/par1070");
			if (lightGO != null)
			{
				NGUITools.SetLayer(lightGO, this.m_Win1.layer);
				lightGO.transform.parent = this.m_Win1.transform;
				lightGO.transform.localPosition = new Vector3(0f, 0f, -100f);
				lightGO.transform.localScale = new Vector3(1f, 1f, 1f);
				lightGO.SetActive(true);
			}
			// The remaining letters show 0.1 s apart in the order 4, 5, 8, 6, 7, 9, 10, 11.
			this.m_YOUWIN[4].SetActive(true);
			yield return new WaitForSeconds(0.1f);
			this.m_YOUWIN[5].SetActive(true);
			yield return new WaitForSeconds(0.1f);
			this.m_YOUWIN[8].SetActive(true);
			yield return new WaitForSeconds(0.1f);
			this.m_YOUWIN[6].SetActive(true);
			yield return new WaitForSeconds(0.1f);
			this.m_YOUWIN[7].SetActive(true);
			yield return new WaitForSeconds(0.1f);
			this.m_YOUWIN[9].SetActive(true);
			yield return new WaitForSeconds(0.1f);
			this.m_YOUWIN[10].SetActive(true);
			yield return new WaitForSeconds(0.1f);
			this.m_YOUWIN[11].SetActive(true);
			yield return new WaitForSeconds(0.1f);
		}
		if (!(this.m_MainScreenControll.m_NowWnd is CalculationWnd))
		{
			// The finish collider is enabled so that the player can tap to leave the win screen.
			this.m_FinishCollider.SetActive(true);
			this.m_FinishCollider.collider.enabled = true;
		}
		this.m_Winning2 = true;
		this.m_Winning = false;
		// Holds the scene until the flag is cleared or CalculationWnd opens, then removes the
		// particles and hides the lettering.
		while (this.m_FinishWinLose)
		{
			if (this.m_MainScreenControll.m_NowWnd is CalculationWnd)
			{
				this.m_FinishWinLose = false;
			}
			yield return null;
		}
		if (lightGO != null)
		{
			UnityEngine.Object.Destroy(lightGO);
		}
		foreach (GameObject smokeGO in smokeGOs)
		{
			if (smokeGO != null)
			{
				UnityEngine.Object.Destroy(smokeGO);
			}
		}
		for (int j = 0; j < this.m_YOUWIN.Length; j++)
		{
			if (this.m_YOUWIN[j] != null)
			{
				this.m_YOUWIN[j].SetActive(false);
			}
		}
		yield break;
	}

	private IEnumerator YouLose()
	{
		this.m_FinishWinLose = true;
		if (this.m_BoostFull != null)
		{
			this.m_BoostFull.gameObject.SetActive(false);
		}
		UISprite[] youlose = this.m_YOULOSE;
		for (int i = 0; i < youlose.Length; i++)
		{
			UISprite sprite = youlose[i];
			sprite.gameObject.SetActive(true);
		}
		float startTime = Time.time;
		// Over 2 s alpha rises from 0 to 127. Sprite 0 ends black at 127/255, about half opacity,
		// and sprites 1 and 2 reach full opacity.
		while (Time.time - startTime < 2f)
		{
			float factor = (Time.time - startTime) / 2f;
			float alpha = Mathf.Lerp(0f, 127f, factor);
			for (int j = 0; j < this.m_YOULOSE.Length; j++)
			{
				this.m_YOULOSE[0].color = new Color(0f, 0f, 0f, alpha / 255f);
				this.m_YOULOSE[1].color = new Color(1f, 1f, 1f, alpha / 127f);
				this.m_YOULOSE[2].color = new Color(1f, 1f, 1f, alpha / 127f);
			}
			yield return null;
		}
		GameObject injureGO = this.SetParticle("Data/par1072/par1072");
		ParticleSystem injurePar = null;
		if (injureGO != null)
		{
			NGUITools.SetLayer(injureGO, this.m_Lose.layer);
			injureGO.transform.parent = this.m_Lose.transform;
			injureGO.transform.localPosition = new Vector3(0f, 0f, -100f);
			injureGO.transform.localScale = new Vector3(1f, 1f, 1f);
			injureGO.SetActive(true);
			injurePar = injureGO.GetComponent<ParticleSystem>();
		}
		startTime = Time.time;
		// The particle plays for up to 1.5 s and is then paused on its current frame.
		while (injurePar != null && injurePar.isPlaying && Time.time - startTime < 1.5f)
		{
			yield return null;
		}
		if (injurePar != null)
		{
			injurePar.Pause();
		}
		// Sprite 2 drops 80 units and tilts to 330 degrees. The same amounts are reversed after
		// the wait below.
		this.m_YOULOSE[2].transform.localPosition += new Vector3(0f, -80f, 0f);
		this.m_YOULOSE[2].transform.localRotation = Quaternion.Euler(0f, 0f, 330f);
		yield return new WaitForSeconds(1f);
		// If a revive is possible, a yes/no question shows the revive price, with yes calling
		// OnReborn and no calling SendBattleFinish. Otherwise a notice calls SendBattleFinish on
		// either button.
		if (this.m_BattleAI.Rebornable)
		{
			CommonAskWnd commonAskWnd = CommonAskWnd.CreateCommonYesNoWnd(string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(521u).pString, _PRICEDATA_.GetReborn()), new CommonAskWnd.Func(this.OnReborn), new CommonAskWnd.Func(this.SendBattleFinish));
			commonAskWnd.m_BlackMark.collider.enabled = false;
			commonAskWnd.name = "AskBattleReborn";
		}
		else
		{
			CommonAskWnd commonAskWnd = CommonAskWnd.CreateCommonAskWnd(string.Empty, _GAMEDATA_<uint, _STRINGDATA_>.GetData(536u).pString, new CommonAskWnd.Func(this.SendBattleFinish), new CommonAskWnd.Func(this.SendBattleFinish));
		}
		// Stays on the lose screen until SendBattleFinish or a revive clears the flag.
		while (this.m_FinishWinLose)
		{
			yield return null;
		}
		if (injureGO != null)
		{
			UnityEngine.Object.Destroy(injureGO);
		}
		this.m_YOULOSE[2].transform.localPosition += new Vector3(0f, 80f, 0f);
		this.m_YOULOSE[2].transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
		youlose = this.m_YOULOSE;
		for (int k = 0; k < youlose.Length; k++)
		{
			UISprite sprite = youlose[k];
			sprite.gameObject.SetActive(false);
		}
		yield break;
	}

	private GameObject SetParticle(string path)
	{
		// Loads and clones a particle prefab, adds ParticleScaler to the root and to each child
		// with a ParticleSystem, and returns it inactive for the caller to place and show. Returns
		// null if the prefab does not load.
		GameObject gameObject = GData.dataLoadManager.LoadObject(path);
		if (gameObject)
		{
			gameObject = (UnityEngine.Object.Instantiate(gameObject) as GameObject);
			gameObject.AddComponent<ParticleScaler>();
			ParticleSystem[] particleSystems = gameObject.GetComponentsInChildren<ParticleSystem>();
			for (int i = 0; i < particleSystems.Length; i++)
			{
				ParticleSystem particleSystem = particleSystems[i];
				particleSystem.gameObject.AddComponent<ParticleScaler>();
			}
			gameObject.SetActive(false);
			return gameObject;
		}
		return null;
	}

	public void SetCombo()
	{
	}

	private IEnumerator EndCombo()
	{
		// Fades the three combo sprites out over one second, hides the group, and restores their
		// alpha for the next show.
		float startTime = Time.time;
		float factor = 0f;
		while (Time.time - startTime < 1f)
		{
			factor = (Time.time - startTime) / 1f;
			this.m_TensCombo.alpha = Mathf.Lerp(1f, 0f, factor);
			this.m_SingleCombo.alpha = Mathf.Lerp(1f, 0f, factor);
			this.m_Combo.alpha = Mathf.Lerp(1f, 0f, factor);
			yield return null;
		}
		this.m_ComboGO.SetActive(false);
		this.m_TensCombo.alpha = 1f;
		this.m_SingleCombo.alpha = 1f;
		this.m_Combo.alpha = 1f;
		yield break;
	}

	public override void Back()
	{
		// Opens the quit menu only when neither battle menu has a question open.
		if (BattleMenuWnd.AskCount <= 0 && BattleMenuSystemControl.AskCount <= 0)
		{
			this.QuitBattle();
		}
	}

	private bool SendBattleMenu()
	{
		// Same as SendBattleFinish except that it leaves m_FinishWinLose alone and checks
		// BattleMenuWnd for the question window.
		if (NowLoading.g_Instance != null)
		{
			return BattleMenuWnd.Get("AskBattleReborn") == null;
		}
		NetworkTask.PostPacket(new C2M_BattleResult
		{
			orders = this.m_BattleAI.Orders
		}, this);
		return BattleMenuWnd.Get("AskBattleReborn") == null;
	}

	private void QuitBattle()
	{
		// The battle menu gets SendBattleMenu, so quitting from it posts the orders made so far.
		BattleMenuWnd.CreateBattleMenuWnd(this.m_PointData, this.m_CreateBattle, null, null, new BattleMenuWnd.Func(this.SendBattleMenu));
	}
}
