/*
 * Moves, turns, scales and fades models and particle systems made by other effects in a battle
 * presentation. Each component reads its settings from m_EffectData.nParam and destroys itself
 * when its time runs out. Most classes keep the creating effect and fetch the target from it
 * through GetModel or GetParticleSystem, so they stop acting once the target is gone. Durations
 * sit in nParam[0] as milliseconds and are compared against seconds, taken from Time.time in an
 * OnStart coroutine or from the time argument of OnUpdate. Where OnDestroy is defined, it writes
 * the end state, so an effect cut short still leaves its target at its final position, alpha or
 * spot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectModelDrag : EffectBase
{
    public EffectBase m_CreateModel = null;
    private Vector3 m_Pos = Vector3.zero;

    protected override IEnumerator OnStart()
    {
        // The model is read once here and both loops use it; once Unity destroys it, it compares
        // equal to null and the loops exit early.
        GameObject model = m_CreateModel.GetModel();
        Vector3 pos = model.transform.position;
        // Offset in the adventurer model's local frame; each frame it is rotated by the model's
        // current rotation, so the attach point turns with the adventurer.
        Vector3 localpos = new Vector3(m_EffectData.nParam[2], m_EffectData.nParam[3], m_EffectData.nParam[4]);
        float time = Time.time;
        // Phase one lasts nParam[0] ms, and its goal is recomputed every frame so the model chases
        // a moving adventurer; with nParam[0] at 0 the condition is false at once and the phase is
        // skipped.
        while (model != null && Time.time - time < m_EffectData.nParam[0] / 1000.0f)
        {
            // Progress is elapsed ms over nParam[0]; for example 150 ms into a 300 ms phase gives
            // 0.5, halfway from the start position to the current attach point, and Lerp clamps
            // anything past 1.
            model.transform.position = Vector3.Lerp(pos, m_Adventure.m_Model.transform.position + m_Adventure.m_Model.transform.rotation * localpos, (Time.time - time) * 1000 / m_EffectData.nParam[0]);
            yield return null;
        }
        time = Time.time;
        // Phase two keeps the model pinned to the attach point for nParam[1] ms.
        while (model != null && Time.time - time < m_EffectData.nParam[1] / 1000.0f)
        {
            model.transform.position = m_Adventure.m_Model.transform.position + m_Adventure.m_Model.transform.rotation * localpos;
            yield return null;
        }
        // Destroying the component runs OnDestroy, which places the model on the attach point one
        // final time.
        Destroy(this);
    }

    void OnDestroy()
    {
        // This also runs when the effect is removed before its loops finish, so a model that still
        // exists ends on the attach point.
        GameObject model = m_CreateModel.GetModel();
        if(model != null)
            model.transform.position = m_Adventure.m_Model.transform.position + m_Adventure.m_Model.transform.rotation * new Vector3(m_EffectData.nParam[2], m_EffectData.nParam[3], m_EffectData.nParam[4]);
    }

}

public class EffectModelFade : EffectBase
{
    public EffectBase m_CreateModel = null;
    /// <summary>
    /// Filled in OnStart and faded as one group by SetAlpha.
    /// </summary>
    public List<Material> m_Mats = new List<Material>();

    /// <summary>
    /// Keeps each material's existing RGB, read from _Color first and _TintColor second, and writes
    /// the new alpha into whichever of the two properties the shader has.
    /// </summary>
    void SetAlpha(float alpha)
    {
        foreach (var mat in m_Mats)
        {
            if (mat == null)
                continue;
            Color col = mat == null ? Color.white : mat.HasProperty("_Color") ? mat.GetColor("_Color") : mat.HasProperty("_TintColor") ? mat.GetColor("_TintColor") : Color.white;
            col.a = alpha;
            // Materials with _TintColor get half the requested alpha; for example 0.8 is written
            // as 0.4.
            if (mat.HasProperty("_TintColor"))
                col.a /= 2.0f;
            if (mat != null && mat.HasProperty("_Color"))
                mat.SetColor("_Color", col);
            if (mat != null && mat.HasProperty("_TintColor"))
                mat.SetColor("_TintColor", col);
        }
    }

    protected override IEnumerator OnStart()
    {
        // Gathers materials from the root renderer and from every renderer under the model; with
        // no model the list stays empty and the fade only waits out its duration.
        if (m_CreateModel.GetModel() != null)
        {
            if (m_CreateModel.GetModel().renderer != null)
                m_Mats.AddRange(m_CreateModel.GetModel().renderer.materials);
            foreach (var r in m_CreateModel.GetModel().GetComponentsInChildren<Renderer>())
                m_Mats.AddRange(r.materials);
        }
        float time = Time.time;
        // nParam[1] and nParam[2] are the start and end alpha on a 0 to 255 scale; a fade from 255
        // to 0 over 400 ms gives alpha 0.5 at 200 ms.
        while (Time.time - time < m_EffectData.nParam[0] / 1000.0f)
        {
            SetAlpha(Mathf.Lerp(m_EffectData.nParam[1] / 255.0f, m_EffectData.nParam[2] / 255.0f, (Time.time - time) * 1000 / m_EffectData.nParam[0]));
            yield return null;
        }
        Destroy(this);
    }
    void OnDestroy()
    {
        // Applies the end alpha, so an interrupted fade still finishes at the target value.
        SetAlpha(m_EffectData.nParam[2] / 255.0f);
    }
}

public class EffectModelMoveDir : EffectBase
{
    public EffectBase m_CreateModel = null;
    private Vector3 m_Pos;
    private Vector3 m_Dir;

    protected override IEnumerator OnStart()
    {
        // The start point is fixed here; with no model it falls back to the world origin.
        GameObject model = m_CreateModel.GetModel();
        if (model != null)
            m_Pos = model.transform.position;
        else
            m_Pos = Vector3.zero;
        // Displacement is nParam[1..3] scaled per axis by the adventurer's ScaleBase; it is
        // applied relative to the start point, not as an absolute spot.
        m_Dir = Vector3.Scale(m_Adventure.ScaleBase, new Vector3(m_EffectData.nParam[1], m_EffectData.nParam[2], m_EffectData.nParam[3]));
        yield break;
    }
    protected override void OnUpdate(float time)
    {
        // nParam[4] is an exponent in percent applied to progress: 100 is linear and 200 squares
        // it to ease in; 0 or less falls back to linear.
        float speedrate = m_EffectData.nParam[4] / 100.0f;
        if (speedrate <= 0.0f)
            speedrate = 1.0f;
        GameObject model = m_CreateModel.GetModel();
        if (model != null)
        {
            // For example, with nParam[0]=1000, time 0.5 s and nParam[4]=200, the model sits at
            // 0.5² = 0.25 of m_Dir from the start.
            if (time * 1000 < m_EffectData.nParam[0])
                model.transform.position = m_Pos + m_Dir * Mathf.Pow((time * 1000) / m_EffectData.nParam[0], speedrate);
            else
                model.transform.position = m_Pos + m_Dir;
        }
        // The time check sits outside the model test, so the effect still ends on schedule after
        // its model is gone.
        if (time * 1000 >= m_EffectData.nParam[0])
            Destroy(this);
    }
}

public class EffectModelParabola : EffectBase
{
    public EffectBase m_CreateModel = null;
    private Vector3 m_Pos = Vector3.zero;
    private Vector3 m_LastPos = Vector3.zero;

    protected override IEnumerator OnStart()
    {
        GameObject model = m_CreateModel.GetModel();
        // m_Pos gives the arc's base height, and m_LastPos lets OnUpdate tell whether something
        // else moved the model between frames.
        if (model != null)
            m_Pos = m_LastPos = model.transform.position;
        yield break;
    }
    protected override void OnUpdate(float time)
    {
        float speedrate = m_EffectData.nParam[4] / 100.0f;
        if (speedrate <= 0.0f)
            speedrate = 1.0f;
        GameObject model = m_CreateModel.GetModel();
        if (model != null)
        {
            // If nothing else moved the model since last frame, y is set absolutely to base plus
            // arc, while current x and z are kept so horizontal motion from other effects still
            // applies.
            if (model.transform.position == m_LastPos)
            {
                // Arc height is sin(progress·π)^exponent times nParam[3]; with nParam[0]=600 and
                // nParam[3]=80, at 0.3 s sin(π/2)=1 gives base+80, and at 0 and 600 ms the arc is
                // 0.
                if (time * 1000 < m_EffectData.nParam[0])
                    m_LastPos = new Vector3(model.transform.position.x, m_Pos.y + Mathf.Pow(Mathf.Sin((time * 1000) / m_EffectData.nParam[0] * Mathf.PI), speedrate) * m_EffectData.nParam[3], model.transform.position.z);
                else
                    m_LastPos = new Vector3(model.transform.position.x, m_Pos.y, model.transform.position.z);
                model.transform.position = m_LastPos;
            }
            else
            {
                // If another effect moved the model this frame, the arc height is added on top of
                // its new position instead of replacing y.
                if (time * 1000 < m_EffectData.nParam[0])
                    model.transform.position = model.transform.position + new Vector3(0, Mathf.Pow(Mathf.Sin((time * 1000) / m_EffectData.nParam[0] * Mathf.PI), speedrate) * m_EffectData.nParam[3], 0);
                // Storing the result lets the next frame tell whether the move came from this
                // effect.
                m_LastPos = model.transform.position;
            }
        }
        if (time * 1000 >= m_EffectData.nParam[0])
            Destroy(this);
    }
}
public class EffectModelRemove : EffectBase
{
    public EffectBase m_CreateModel = null;

    protected override IEnumerator OnStart()
    {
        // Removes the model's whole GameObject and then this component, all in the first step of
        // the coroutine.
        if (m_CreateModel != null && m_CreateModel.GetModel() != null)
            Destroy(m_CreateModel.GetModel().gameObject);
        Destroy(this);
        yield break;
    }
}

public class EffectModelRotate : EffectBase
{
    public EffectBase m_CreateModel = null;
    private Vector3 m_From = Vector3.zero;
    private Vector3 m_To = Vector3.zero;

    protected override IEnumerator OnStart()
    {
        GameObject model = m_CreateModel.GetModel();
        // With no model the start angles stay at zero.
        if (model != null)
            m_From = model.transform.rotation.eulerAngles;
        // The target Euler angles in degrees are absolute, not added to the start rotation.
        m_To = new Vector3(m_EffectData.nParam[1], m_EffectData.nParam[2], m_EffectData.nParam[3]);
        yield break;
    }
    protected override void OnUpdate(float time)
    {
        float speedrate = m_EffectData.nParam[4] / 100.0f;
        if (speedrate <= 0.0f)
            speedrate = 1.0f;
        GameObject model = m_CreateModel.GetModel();
        if (model != null)
        {
            // Each Euler component is lerped on its own, so a turn from 350 to 10 degrees passes
            // through 180 rather than across 0.
            if (time * 1000 < m_EffectData.nParam[0])
                model.transform.rotation = Quaternion.Euler(Vector3.Lerp(m_From, m_To, Mathf.Pow((time * 1000) / m_EffectData.nParam[0], speedrate)));
            else
                model.transform.rotation = Quaternion.Euler(m_To);
        }
        if (time * 1000 >= m_EffectData.nParam[0])
            Destroy(this);
    }
}

public class EffectModelScale : EffectBase
{
    public EffectBase m_CreateModel = null;

    /// <summary>
    /// The scale is computed fresh each frame from nParam, so it does not compound across frames.
    /// </summary>
    protected override void OnUpdate(float time)
    {
        GameObject model = m_CreateModel.GetModel();

        if (model != null)
        {
            // nParam[1..3] give the start scale and nParam[4..6] the end scale, in percent; from
            // 50 to 150 over 1000 ms gives 1.0 at 500 ms.
            if (time * 1000 < m_EffectData.nParam[0])
                model.transform.localScale = Vector3.Lerp(new Vector3(m_EffectData.nParam[1] / 100.0f, m_EffectData.nParam[2] / 100.0f, m_EffectData.nParam[3] / 100.0f), new Vector3(m_EffectData.nParam[4] / 100.0f, m_EffectData.nParam[5] / 100.0f, m_EffectData.nParam[6] / 100.0f), (time * 1000) / m_EffectData.nParam[0]);
            else
                model.transform.localScale = new Vector3(m_EffectData.nParam[4] / 100.0f, m_EffectData.nParam[5] / 100.0f, m_EffectData.nParam[6] / 100.0f);
            // Multiplies by the adventurer's ScaleBase per axis, so the percentages are relative
            // to that base scale.
            model.transform.localScale = Vector3.Scale(model.transform.localScale, m_Adventure.ScaleBase);
        }

        if (time * 1000 >= m_EffectData.nParam[0])
            Destroy(this);
    }

}

public class EffectModelTraceLinear : EffectBase
{
    public EffectBase m_CreateModel = null;
    /// <summary>
    /// Picks which entry of the attack result's defenders list to fly to; it must be a valid index
    /// into that list.
    /// </summary>
    public int m_Index = 0;
    private Vector3 m_Pos = Vector3.zero;
    private Vector3 m_Target = Vector3.zero;

    protected override IEnumerator OnStart()
    {
        GameObject model = m_CreateModel.GetModel();
        if (model != null)
            m_Pos = model.transform.position;
        BattleAI.AttackResult ar = m_Ar as BattleAI.AttackResult;
        // With no defenders, or no control found for the chosen one, the effect ends at once
        // without moving the model.
        if (ar.defenders.Count <= 0)
        {
            Destroy(this);
            yield break;
        }
        AdventurerControll defender = m_BattleWnd.GetControllByIndex(ar.defenders[m_Index]);
        if (defender == null)
        {
            Destroy(this);
            yield break;
        }
        // The target is the defender's position plus the nParam[1..3] offset, scaled by ScaleBase
        // and rotated by the defender's rotation. It is fixed at start, so the model flies to
        // where the defender stood then.
        m_Target = defender.transform.position + defender.transform.rotation * Vector3.Scale(m_Adventure.ScaleBase, new Vector3(m_EffectData.nParam[1], m_EffectData.nParam[2], m_EffectData.nParam[3]));
        yield break;
    }
    protected override void OnUpdate(float time)
    {
        float speedrate = m_EffectData.nParam[4] / 100.0f;
        if (speedrate <= 0.0f)
            speedrate = 1.0f;
        GameObject model = m_CreateModel.GetModel();
        if (model != null)
        {
            // Uses the same eased lerp as the move effects, with nParam[4] as the exponent in
            // percent.
            if (time * 1000 < m_EffectData.nParam[0])
                model.transform.position = Vector3.Lerp(m_Pos, m_Target, Mathf.Pow((time * 1000) / m_EffectData.nParam[0], speedrate));
            else
                model.transform.position = m_Target;
        }
        if (time * 1000 >= m_EffectData.nParam[0])
            Destroy(this);
    }
}

public class EffectMonster : EffectBase
{
    private Vector3 m_Pos = Vector3.zero;
    /// <summary>
    /// Records the resting position and lifts the object 300 units up until OnStart drops it.
    /// </summary>
    private void Awake()
    {
        m_Pos = transform.position;
        this.transform.position = m_Pos + new Vector3(0, 300.0f, 0);
    }

    protected override IEnumerator OnStart()
    {
        // Waits while any EffectRound component remains under the parent, so the drop starts only
        // after those effects are gone.
        while (this.transform.parent.GetComponentsInChildren<EffectRound>().Length > 0)
            yield return null;

        float time = Time.time;
        while (Time.time - time < 0.2f)
        {
            // Falls along a cosine curve over 0.2 s; at 0.1 s y = cos(π/4)·300 ≈ 212. y is
            // absolute here, and OnDestroy then restores m_Pos exactly.
            float y = Mathf.Cos(((Time.time - time) / 0.2f) * Mathf.PI / 2.0f) * 300;
            transform.position = new Vector3(m_Pos.x, y, m_Pos.z);
            yield return null;
        }
        Destroy(this);
    }
    void OnDestroy()
    {
        transform.position = m_Pos;
    }
}
public class EffectParticleAtkCoordMove : EffectBase
{
    public EffectBase m_CreateParticle = null;
    /// <summary>
    /// The attacker's position and model rotation, captured in Awake; the target is built from
    /// them.
    /// </summary>
    protected Vector3 m_Origin = Vector3.zero;
    protected Quaternion m_Rot;
    private Vector3 m_Pos = Vector3.zero;
    private Vector3 m_Target = Vector3.zero;

    protected void Awake()
    {
        m_Origin = transform.position;
        // Needs an AdventurerControll on the same GameObject; its model's rotation at Awake sets
        // the direction of the offset.
        m_Rot = GetComponent<AdventurerControll>().m_Model.transform.rotation;
    }

    protected override IEnumerator OnStart()
    {
        BattleAI.AttackResult ar = m_Ar as BattleAI.AttackResult;
        // With no attack result or no defenders this gives null, and with one defender that
        // defender is looked up. With several, element 1 of m_Enemys is chosen when the owner
        // index falls within heros, else element 1 of m_Adventurers.
        AdventurerControll defender = ar != null ? ar.defenders.Count <= 0 ? null : ar.defenders.Count == 1 ? m_BattleWnd.GetControllByIndex(ar.defenders[0]) : ar.owner < m_BattleWnd.m_CreateBattle.heros.Length ? m_BattleWnd.m_Enemys[1] : m_BattleWnd.m_Adventurers[1] : (AdventurerControll)null;
        m_Pos = m_CreateParticle.GetParticleSystem().transform.position;
        // Horizontal unit vector from the particle toward the defender; it is zero with no
        // defender, so the side and forward offsets both drop out.
        Vector3 dirz = defender == null ? Vector3.zero : new Vector3(defender.transform.position.x - m_Pos.x, 0.0f, defender.transform.position.z - m_Pos.z).normalized;
        // dirz turned 90 degrees in the XZ plane; for example dirz (0,0,1) gives dirx (1,0,0).
        Vector3 dirx = new Vector3(dirz.z, 0.0f, -dirz.x);
        // Target = attacker origin + rotated nParam[1..3] + nParam[5] to the side + nParam[6]
        // toward the defender.
        m_Target = m_Origin + m_Rot * new Vector3(m_EffectData.nParam[1], m_EffectData.nParam[2], m_EffectData.nParam[3])
            + dirx * m_EffectData.nParam[5] + dirz * m_EffectData.nParam[6];
        yield break;
    }
    protected override void OnUpdate(float time)
    {
        float speedrate = m_EffectData.nParam[4] / 100.0f;
        if (speedrate <= 0.0f)
            speedrate = 1.0f;
        // Moves only while inside nParam[0] ms and while the particle exists; otherwise it
        // destroys itself, and OnDestroy places the particle on m_Target.
        if (time < m_EffectData.nParam[0] / 1000.0f && m_CreateParticle != null && m_CreateParticle.GetParticleSystem() != null)
            m_CreateParticle.GetParticleSystem().transform.position = Vector3.Lerp(m_Pos, m_Target, Mathf.Pow((time * 1000) / m_EffectData.nParam[0], speedrate));
        else
            Destroy(this);
    }
    protected void OnDestroy()
    {
        if (m_CreateParticle != null && m_CreateParticle.GetParticleSystem() != null)
            m_CreateParticle.GetParticleSystem().transform.position = m_Target;
    }
}
public class EffectParticleDefCoordMove : EffectBase
{
    public EffectBase m_CreateParticle = null;
    private Vector3 m_Pos = Vector3.zero;
    private Vector3 m_Target = Vector3.zero;

    protected override IEnumerator OnStart()
    {
        BattleAI.AttackResult ar = m_Ar as BattleAI.AttackResult;
        AdventurerControll defender = ar != null ? ar.defenders.Count <= 0 ? null : ar.defenders.Count == 1 ? m_BattleWnd.GetControllByIndex(ar.defenders[0]) : ar.owner < m_BattleWnd.m_CreateBattle.heros.Length ? m_BattleWnd.m_Enemys[1] : m_BattleWnd.m_Adventurers[1] : (AdventurerControll)null;
        // With no defender the target becomes the particle's current position, so OnDestroy leaves
        // it where it is.
        if (ar == null || defender == null)
        {
            if (m_CreateParticle != null && m_CreateParticle.GetParticleSystem() != null)
                m_Target = m_CreateParticle.GetParticleSystem().transform.position;
            Destroy(this);
            yield break;
        }
        m_Pos = m_CreateParticle.GetParticleSystem().transform.position;
        Vector3 dirz = new Vector3(defender.transform.position.x - m_Pos.x, 0.0f, defender.transform.position.z - m_Pos.z).normalized;
        Vector3 dirx = new Vector3(dirz.z, 0.0f, -dirz.x);
        // Same construction as the attacker variant, but based at the defender's position and
        // rotated by the defender model's rotation.
        m_Target = defender.transform.position + defender.m_Model.transform.rotation * new Vector3(m_EffectData.nParam[1], m_EffectData.nParam[2], m_EffectData.nParam[3])
            + dirx * m_EffectData.nParam[5] + dirz * m_EffectData.nParam[6];
        yield break;
    }
    protected override void OnUpdate(float time)
    {
        float speedrate = m_EffectData.nParam[4] / 100.0f;
        if (speedrate <= 0.0f)
            speedrate = 1.0f;
        if (time < m_EffectData.nParam[0] / 1000.0f && m_CreateParticle != null && m_CreateParticle.GetParticleSystem() != null)
            m_CreateParticle.GetParticleSystem().transform.position = Vector3.Lerp(m_Pos, m_Target, Mathf.Pow((time * 1000) / m_EffectData.nParam[0], speedrate));
        else
            Destroy(this);
    }
    protected void OnDestroy()
    {
        if (m_CreateParticle != null && m_CreateParticle.GetParticleSystem() != null)
            m_CreateParticle.GetParticleSystem().transform.position = m_Target;
    }
}
public class EffectParticleDrag : EffectBase
{
    public EffectBase m_CreateParticle = null;
    private Vector3 m_Pos = Vector3.zero;

    protected override IEnumerator OnStart()
    {
        // Follows the same two-phase scheme as EffectModelDrag: approach over nParam[0] ms, then
        // follow for nParam[1] ms.
        ParticleSystem particle = m_CreateParticle.GetParticleSystem();
        Vector3 pos = particle.transform.position;
        Vector3 localpos = new Vector3(m_EffectData.nParam[2], m_EffectData.nParam[3], m_EffectData.nParam[4]);
        float time = Time.time;
        while (m_CreateParticle != null && particle != null && Time.time - time < m_EffectData.nParam[0] / 1000.0f)
        {
            particle.transform.position = Vector3.Lerp(pos, m_Adventure.m_Model.transform.position + m_Adventure.m_Model.transform.rotation * localpos, (Time.time - time) * 1000 / m_EffectData.nParam[0]);
            yield return null;
        }
        time = Time.time;
        while (m_CreateParticle != null && particle != null && Time.time - time < m_EffectData.nParam[1] / 1000.0f)
        {
            particle.transform.position = m_Adventure.m_Model.transform.position + m_Adventure.m_Model.transform.rotation * localpos;
            yield return null;
        }
        Destroy(this);
    }

    void OnDestroy()
    {
        // Places the particle on the attach point if it still exists, whether the loops finished
        // or were cut short.
        ParticleSystem particle = m_CreateParticle.GetParticleSystem();
        if(particle != null)
            particle.transform.position = m_Adventure.m_Model.transform.position + m_Adventure.m_Model.transform.rotation * new Vector3(m_EffectData.nParam[2], m_EffectData.nParam[3], m_EffectData.nParam[4]);
    }
}
public class EffectParticleFade : EffectBase
{
    public EffectBase m_CreateParticle = null;

    protected override IEnumerator OnStart()
    {
        ParticleSystem particle = m_CreateParticle.GetParticleSystem();
        float time = Time.time;
        // Only the particle system's own renderer materials fade, and they are read again every
        // frame.
        while (particle != null && Time.time - time < m_EffectData.nParam[0] / 1000.0f)
        {
            foreach (var mat in particle.renderer.materials)
            {
                Color col = mat == null ? Color.white : mat.HasProperty("_Color") ? mat.GetColor("_Color") : mat.HasProperty("_TintColor") ? mat.GetColor("_TintColor") : Color.white;
                // nParam[1] to nParam[2] on a 0 to 255 scale; from 0 to 255 over 1000 ms gives 0.5
                // at 500 ms, written as 0.25 on _TintColor materials.
                col.a = Mathf.Lerp(m_EffectData.nParam[1] / 255.0f, m_EffectData.nParam[2] / 255.0f, (Time.time - time) * 1000 / m_EffectData.nParam[0]);
                if (mat.HasProperty("_TintColor"))
                    col.a /= 2.0f;
                if (mat != null && mat.HasProperty("_Color"))
                    mat.SetColor("_Color", col);
                if (mat != null && mat.HasProperty("_TintColor"))
                    mat.SetColor("_TintColor", col);
            }
            yield return null;
        }
        Destroy(this);
    }
    void OnDestroy()
    {
        ParticleSystem particle = m_CreateParticle.GetParticleSystem();
        if (particle == null)
            return;
        foreach (var mat in particle.renderer.materials)
        {
            Color col = mat == null ? Color.white : mat.HasProperty("_Color") ? mat.GetColor("_Color") : mat.HasProperty("_TintColor") ? mat.GetColor("_TintColor") : Color.white;
            // Writes the end alpha, so a cut-short fade finishes at its target.
            col.a = m_EffectData.nParam[2] / 255.0f;
            if (mat.HasProperty("_TintColor"))
                col.a /= 2.0f;
            if (mat != null && mat.HasProperty("_Color"))
                mat.SetColor("_Color", col);
            if (mat != null && mat.HasProperty("_TintColor"))
                mat.SetColor("_TintColor", col);
        }
    }
}
public class EffectParticleMoveDir : EffectBase
{
    public EffectBase m_CreateParticle = null;
    private Vector3 m_Pos;
    private Vector3 m_Dir;

    protected override IEnumerator OnStart()
    {
        ParticleSystem particle = m_CreateParticle.GetParticleSystem();
        if (particle != null)
            m_Pos = particle.transform.position;
        else
            m_Pos = Vector3.zero;
        // The displacement is scaled by ScaleBase and added to the start point, as in
        // EffectModelMoveDir.
        m_Dir = Vector3.Scale(m_Adventure.ScaleBase, new Vector3(m_EffectData.nParam[1], m_EffectData.nParam[2], m_EffectData.nParam[3]));
        yield break;
    }
    protected override void OnUpdate(float time)
    {
        float speedrate = m_EffectData.nParam[4] / 100.0f;
        if (speedrate <= 0.0f)
            speedrate = 1.0f;
        ParticleSystem particle = m_CreateParticle.GetParticleSystem();
        if (particle != null)
        {
            // Progress is raised to the nParam[4] exponent; past nParam[0] ms the particle is held
            // at the full displacement.
            if (time * 1000 < m_EffectData.nParam[0])
                particle.transform.position = m_Pos + m_Dir * Mathf.Pow((time * 1000) / m_EffectData.nParam[0], speedrate);
            else
                particle.transform.position = m_Pos + m_Dir;
        }
        if (time * 1000 >= m_EffectData.nParam[0])
            Destroy(this);
    }
}

public class EffectParticleParabola : EffectBase
{
    public EffectBase m_CreateParticle = null;
    private Vector3 m_Pos = Vector3.zero;
    private Vector3 m_LastPos = Vector3.zero;

    protected override IEnumerator OnStart()
    {
        ParticleSystem particle = m_CreateParticle.GetParticleSystem();
        // Base height and last-frame position work as in EffectModelParabola.
        if (particle != null)
            m_Pos = m_LastPos = particle.transform.position;
        yield break;
    }
    protected override void OnUpdate(float time)
    {
        float speedrate = m_EffectData.nParam[4] / 100.0f;
        if (speedrate <= 0.0f)
            speedrate = 1.0f;
        ParticleSystem particle = m_CreateParticle.GetParticleSystem();
        if (particle != null)
        {
            // An unchanged position means y can be set absolutely; if another effect moved the
            // particle, the arc height is added to its new position.
            if (particle.transform.position == m_LastPos)
            {
                if (time * 1000 < m_EffectData.nParam[0])
                    m_LastPos = new Vector3(particle.transform.position.x, m_Pos.y + Mathf.Pow(Mathf.Sin((time * 1000) / m_EffectData.nParam[0] * Mathf.PI), speedrate) * m_EffectData.nParam[3], particle.transform.position.z);
                else
                    m_LastPos = new Vector3(particle.transform.position.x, m_Pos.y, particle.transform.position.z);
                particle.transform.position = m_LastPos;
            }
            else
            {
                if (time * 1000 < m_EffectData.nParam[0])
                    particle.transform.position = particle.transform.position + new Vector3(0, Mathf.Pow(Mathf.Sin((time * 1000) / m_EffectData.nParam[0] * Mathf.PI), speedrate) * m_EffectData.nParam[3], 0);
                m_LastPos = particle.transform.position;
            }
        }
        if (time * 1000 >= m_EffectData.nParam[0])
            Destroy(this);
    }

}

public class EffectParticlePause : EffectBase
{
    public EffectBase m_CreateParticle = null;

    protected override IEnumerator OnStart()
    {
        if (m_CreateParticle != null)
        {
            ParticleSystem par = m_CreateParticle.GetParticleSystem();
            if (par != null)
            {
                // Stops new emission on this system and every child system
                // (GetComponentsInChildren also returns the root); particles already alive play
                // out.
                par.enableEmission = false;
                foreach (var p in par.GetComponentsInChildren<ParticleSystem>())
                    p.enableEmission = false;
            }
        }
        Destroy(this);
        yield break;
    }
}

public class EffectParticleRemove : EffectBase
{
    public EffectBase m_CreateParticle = null;

    protected override IEnumerator OnStart()
    {
        // Removes the particle system's GameObject, then this component, in a single step.
        if (m_CreateParticle != null && m_CreateParticle.GetParticleSystem() != null)
            Destroy(m_CreateParticle.GetParticleSystem().gameObject);
        Destroy(this);
        yield break;
    }
}
