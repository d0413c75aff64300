/*
 * Base for timed battle effects attached to an attacker object. OnStart runs as a coroutine once
 * nStartTime ms have passed since Start, and each frame after that OnUpdate gets the seconds
 * elapsed since that moment. Subclasses override these and may expose a particle system or model.
 */
using System.Collections;
using UnityEngine;

public class EffectBase : MonoBehaviour
{
    protected BattleWnd m_BattleWnd;
    public AdventurerControll m_Adventure;

    protected float m_fStartTime;
    /// <summary>
    /// Set when OnStart begins; move and animation effects destroy only started siblings, so
    /// pending ones survive.
    /// </summary>
    public bool m_bStarted = false;

    public TELRELIN.GameData._EFFECTDATA_ m_EffectData;
    public BattleAI.ActionResult m_Ar;

    public float m_fEnableTime;

    protected static string[] ANIMS = { string.Empty, "at1", "at2", "at3", "at4", "at5", "at6", "at7", "at8", "at9", "bj", "df", "dg", "fj", "fp", "mu", "vct" };

    // Use this for initialization
    void Start()
    {
        m_BattleWnd = NGUITools.FindInParents<BattleWnd>(gameObject);
        m_Adventure = GetComponent<AdventurerControll>();

        m_fStartTime = Time.time;
        // Null data or a zero or negative delay starts the effect at once, and this frame's Update
        // already calls OnUpdate.
        if (m_EffectData == null || m_EffectData.nStartTime <= 0)
        {
            m_bStarted = true;
            // StartCoroutine runs OnStart up to its first yield right away, so an OnStart that
            // ends with yield break is fully set up before OnUpdate.
            StartCoroutine(OnStart());
        }
    }

    // Update is called once per frame
    void Update()
    {
        float time = Time.time - m_fStartTime;
        if (m_EffectData != null)
        {
            time -= m_EffectData.nStartTime / 1000.0f;
        }
        // On the frame a delayed effect starts, OnUpdate is skipped; it runs from the next frame
        // on.
        if (!m_bStarted && time >= 0)
        {
            m_bStarted = true;
            StartCoroutine(OnStart());
        }
        else if (time >= 0)
        {
            OnUpdate(time);
        }
    }

    protected virtual IEnumerator OnStart()
    {
        yield break;
    }

    protected virtual void OnUpdate(float time)
    {

    }

    public virtual ParticleSystem GetParticleSystem()
    {
        return null;
    }

    public virtual bool IsParticleMirror()
    {
        return false;
    }

    public virtual GameObject GetModel()
    {
        return null;
    }
}
