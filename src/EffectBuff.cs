/*
 * Shows an adventurer's buff state: attack and defense icons, arrows and round labels under its UI
 * transform, plus looping particle effects for heal, poison, seal and reduce. OnEnable reconciles
 * these with the current BuffResult each time the component is enabled. It creates what is newly
 * needed and removes what no longer applies; particles whose buff ended stop emitting and move to
 * m_FadingOut. OnUpdate keeps the particles on the model and fades new ones in and old ones out
 * over 0.8 s, then disables the component. It destroys the component once nothing is left to show,
 * and OnDestroy removes every element it still holds.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectBuff : EffectBase
{
    private UISprite m_AtkIcon;
    private UISprite m_ArrowAtk;
    private UILabel m_AtkRound;
    private UISprite m_DefIcon;
    private UISprite m_ArrowDef;
    private UILabel m_DefRound;
    /// <summary>
    /// Sign of the last Atk value, used to tell when an existing arrow points the wrong way;
    /// m_DefUp does the same for Def.
    /// </summary>
    private bool m_AtkUp;
    private bool m_DefUp;
    private ParticleSystem m_Heal;
    private ParticleSystem m_Poison;
    private ParticleSystem m_Seal;
    private ParticleSystem m_Reduce;

    public HashSet<BattleAI.ActionResult> m_AttackResults = new HashSet<BattleAI.ActionResult>();
    /// <summary>
    /// Particle systems whose buff ended; they keep their existing particles visible while fading
    /// and are destroyed after the 0.8 s window or in OnDestroy.
    /// </summary>
    private List<ParticleSystem> m_FadingOut = new List<ParticleSystem>();

    protected override void OnUpdate (float time)
    {
        // The effect counts as finished only when every icon, label and particle slot is empty;
        // any live one clears this flag.
        bool bFinished = true;
            
        // Unity objects destroyed in OnEnable compare equal to null here, so a slot whose buff
        // ended reads as empty even though its field was not cleared.
        if(m_AtkIcon != null)
            bFinished = false;
        if(m_ArrowAtk != null)
            bFinished = false;
        if(m_AtkRound != null)
            bFinished = false;
        if(m_DefIcon != null)
            bFinished = false;
        if(m_ArrowDef != null)
            bFinished = false;
        if(m_DefRound != null)
            bFinished = false;
        
        // Fade-in alpha for live particles: 0.5 at 0.4 s, fully opaque from 0.8 s on.
        Color color = time > 0.8f ? Color.white : new Color(1, 1, 1, time/0.8f);
        if(m_Heal != null)
        {
            // The particles are parented to this object's parent, not to the adventurer, so they
            // are moved to the model each frame; heal and seal sit 30 units up, poison and reduce
            // 20.
            m_Heal.transform.position = m_Adventure.m_Model.transform.position + new Vector3(0, 30, -5);
            m_Heal.renderer.material.color = color;
            bFinished = false;
        }
        
        if(m_Poison != null)
        {
            m_Poison.transform.position = m_Adventure.m_Model.transform.position + new Vector3(0, 20, -5);
            m_Poison.renderer.material.color = color;
            bFinished = false;
        }
        
        if(m_Seal != null)
        {
            m_Seal.transform.position = m_Adventure.m_Model.transform.position + new Vector3(0, 30, -5);
            m_Seal.renderer.material.color = color;
            bFinished = false;
        }
        
        if(m_Reduce != null)
        {
            m_Reduce.transform.position = m_Adventure.m_Model.transform.position + new Vector3(0, 20, -5);
            m_Reduce.renderer.material.color = color;
            bFinished = false;
        }

        // After 0.8 s the fade-outs are done: they are destroyed and the component disables
        // itself, so a later enable runs OnEnable again.
        if(time > 0.8f)
        {
            for(int i=0; i<m_FadingOut.Count; ++i)
            {
                if(m_FadingOut[i] != null)
                    Destroy(m_FadingOut[i].gameObject);
            }
            m_FadingOut.Clear();
            enabled = false;

            // With an EffectDead on the same object the effect ends now even if icons remain, and
            // OnDestroy clears them.
            if (GetComponent<EffectDead>())
            {
                bFinished = true;
            }
        }
        else
        {
            foreach(ParticleSystem effect in m_FadingOut)
            {
                if (effect == null)
                    continue;

                // Fade-out alpha mirrors the fade-in: 1 at the start, 0.5 at 0.4 s.
                effect.renderer.material.color = new Color(1,1,1, 1 - time/0.8f);

                bFinished = false;
            }
        }

        if(bFinished)
        {
            Destroy(this);
        }
    }
    
    void OnEnable()
    {
        // m_fStartTime is re-stamped on every enable, not only the first.
        m_fStartTime = Time.time;

        // The lookups run only while a field is still null, so repeated enables reuse them.
        if(m_BattleWnd == null)
            m_BattleWnd = NGUITools.FindInParents<BattleWnd>(gameObject);
        if(m_Adventure == null)
            m_Adventure = GetComponent<AdventurerControll>();

        // A result that is not a BuffResult leaves every element as it was.
        BattleAI.BuffResult buff=m_Ar as BattleAI.BuffResult;
        if(buff == null)
            return;

        // Each element follows one pattern: it is created from the cached template when its value
        // turns non-zero, destroyed when the value turns zero, and otherwise kept. For example,
        // Atk 3 and then Atk 0 creates the icon on the first enable and destroys it on the second.
        if(m_AtkIcon == null && buff.Atk!=0)
            m_AtkIcon = (UISprite)Instantiate(m_BattleWnd.m_CachedAtkIcon);
        else if(m_AtkIcon!=null && buff.Atk==0)
            Destroy(m_AtkIcon.gameObject);

        if(m_AtkRound == null && buff.Atk!=0)
            m_AtkRound = (UILabel)Instantiate(m_BattleWnd.m_CachedBuffLabel);
        else if(m_AtkRound!=null && buff.Atk==0)
            Destroy(m_AtkRound.gameObject);

        // An existing arrow is replaced when the value changes sign, so it follows the current direction.
        if(m_ArrowAtk != null && buff.Atk != 0 && m_AtkUp != (buff.Atk > 0))
        {
            Destroy(m_ArrowAtk.gameObject);
            m_ArrowAtk = null;
        }
        // The sign is stored only after the comparison above, which needs the previous value.
        m_AtkUp = buff.Atk > 0;
        if(m_ArrowAtk == null && buff.Atk>0)
            m_ArrowAtk = (UISprite)Instantiate(m_BattleWnd.m_CachedUpArrow);
        else if(m_ArrowAtk == null && buff.Atk<0)
            m_ArrowAtk = (UISprite)Instantiate(m_BattleWnd.m_CachedDownArrow);
        else if(m_ArrowAtk!=null && buff.Atk==0)
            Destroy(m_ArrowAtk.gameObject);


        if(m_DefIcon == null && buff.Def!=0)
            m_DefIcon = (UISprite)Instantiate(m_BattleWnd.m_CachedDefIcon);
        else if(m_DefIcon!=null && buff.Def==0)
            Destroy(m_DefIcon.gameObject);

        if(m_DefRound == null && buff.Def!=0)
            m_DefRound = (UILabel)Instantiate(m_BattleWnd.m_CachedBuffLabel);
        else if(m_DefRound!=null && buff.Def==0)
            Destroy(m_DefRound.gameObject);

        if(m_ArrowDef != null && buff.Def != 0 && m_DefUp != (buff.Def > 0))
        {
            Destroy(m_ArrowDef.gameObject);
            m_ArrowDef = null;
        }
        m_DefUp = buff.Def > 0;
        if(m_ArrowDef == null && buff.Def>0)
            m_ArrowDef = (UISprite)Instantiate(m_BattleWnd.m_CachedUpArrow);
        else if(m_ArrowDef == null && buff.Def<0)
            m_ArrowDef = (UISprite)Instantiate(m_BattleWnd.m_CachedDownArrow);
        else if(m_ArrowDef!=null && buff.Def==0)
            Destroy(m_ArrowDef.gameObject);
        
        // New and kept elements alike are re-parented and placed on every enable; the attack group
        // sits left of the defense group, with the arrows above the round labels.
        if(m_AtkIcon != null)
        {
            m_AtkIcon.transform.parent = m_Adventure.m_UITransform;
            m_AtkIcon.transform.localPosition = new Vector3(-70, 110, -1);
            m_AtkIcon.transform.localScale = new Vector3(33, 33, 1);
            m_AtkIcon.gameObject.SetActive(true);
        }
        if(m_AtkRound != null)
        {
            m_AtkRound.transform.parent = m_Adventure.m_UITransform;
            m_AtkRound.transform.localPosition = new Vector3(-40, 105, -2);
            m_AtkRound.gameObject.SetActive(true);
            // Round counts are rewritten on every enable, so a kept label shows the current count.
            m_AtkRound.text = buff.AtkRound.ToString();
        }
        if(m_ArrowAtk != null)
        {
            m_ArrowAtk.transform.parent = m_Adventure.m_UITransform;
            m_ArrowAtk.transform.localPosition = new Vector3(-40, 125, -1);
            m_ArrowAtk.transform.localScale = new Vector3(25, 12, 1);
            m_ArrowAtk.gameObject.SetActive(true);
        }
        if(m_DefIcon != null)
        {
            m_DefIcon.transform.parent = m_Adventure.m_UITransform;
            m_DefIcon.transform.localPosition = new Vector3(0, 110, -1);
            m_DefIcon.transform.localScale = new Vector3(33, 37, 1);
            m_DefIcon.gameObject.SetActive(true);
        }
        if(m_DefRound != null)
        {
            m_DefRound.transform.parent = m_Adventure.m_UITransform;
            m_DefRound.transform.localPosition = new Vector3(30, 105, -2);
            m_DefRound.gameObject.SetActive(true);
            m_DefRound.text = buff.DefRound.ToString();
        }
        if(m_ArrowDef != null)
        {
            m_ArrowDef.transform.parent = m_Adventure.m_UITransform;
            m_ArrowDef.transform.localPosition = new Vector3(30, 125, -1);
            m_ArrowDef.transform.localScale = new Vector3(25, 12, 1);
            m_ArrowDef.gameObject.SetActive(true);
        }
        if(buff.Heal && m_Heal == null)
        {
            // New particle systems start at alpha 0 and are faded in by OnUpdate; they are put on
            // the map camera's layer so that camera renders them.
            m_Heal = ((GameObject)Instantiate(GData.dataLoadManager.LoadObject("Data/par1001/par1001"))).GetComponent<ParticleSystem>();
            m_Heal.renderer.material.color = new Color(1,1,1,0);
            m_Heal.transform.parent = transform.parent;
            m_Heal.transform.position = m_Adventure.m_Model.transform.position + new Vector3(0, 30, -5);
            NGUITools.SetLayer(m_Heal.gameObject, GData.m_CameraMap.gameObject.layer);
            m_Heal.gameObject.SetActive(true);
        }
        else if(!buff.Heal && m_Heal != null)
        {
            // Emission stops and the system goes to m_FadingOut, so existing particles fade out instead
            // of vanishing at once.
            m_Heal.enableEmission = false;
            m_FadingOut.Add(m_Heal);
            m_Heal = null;
        }

        if(buff.Poison && m_Poison == null)
        {
            m_Poison = ((GameObject)Instantiate(GData.dataLoadManager.LoadObject("Data/par1002/par1002"))).GetComponent<ParticleSystem>();
            m_Poison.renderer.material.color = new Color(1,1,1,0);
            m_Poison.transform.parent = transform.parent;
            m_Poison.transform.position = m_Adventure.m_Model.transform.position + new Vector3(0, 20, -5);
            NGUITools.SetLayer(m_Poison.gameObject, GData.m_CameraMap.gameObject.layer);
            m_Poison.gameObject.SetActive(true);
        }
        else if(!buff.Poison && m_Poison != null)
        {
            m_Poison.enableEmission = false;
            m_FadingOut.Add(m_Poison);
            m_Poison = null;
        }

        if(buff.Seal && m_Seal == null)
        {
            m_Seal = ((GameObject)Instantiate(GData.dataLoadManager.LoadObject("Data/par1004/par1004"))).GetComponent<ParticleSystem>();
            m_Seal.renderer.material.color = new Color(1,1,1,0);
            m_Seal.transform.parent = transform.parent;
            m_Seal.transform.position = m_Adventure.m_Model.transform.position + new Vector3(0, 30, -5);
            NGUITools.SetLayer(m_Seal.gameObject, GData.m_CameraMap.gameObject.layer);
            m_Seal.gameObject.SetActive(true);
        }
        else if(!buff.Seal && m_Seal != null)
        {
            m_Seal.enableEmission = false;
            m_FadingOut.Add(m_Seal);
            m_Seal = null;

        }

        if(buff.Reduce && m_Reduce == null)
        {
            m_Reduce = ((GameObject)Instantiate(GData.dataLoadManager.LoadObject("Data/par1007/par1007"))).GetComponent<ParticleSystem>();
            m_Reduce.renderer.material.color = new Color(1,1,1,0);
            m_Reduce.transform.parent = transform.parent;
            m_Reduce.transform.position = m_Adventure.m_Model.transform.position + new Vector3(0, 20, -5);
            NGUITools.SetLayer(m_Reduce.gameObject, GData.m_CameraMap.gameObject.layer);
            m_Reduce.gameObject.SetActive(true);
        }
        else if(!buff.Reduce && m_Reduce != null)
        {
            m_Reduce.enableEmission = false;
            m_FadingOut.Add(m_Reduce);
            m_Reduce = null;
        }
    }

    void OnDestroy()
    {
        // Destroying the effect removes every element it still holds.
        if(m_AtkIcon != null)
        {
            Destroy(m_AtkIcon.gameObject);
        }

        if(m_ArrowAtk != null)
        {
            Destroy(m_ArrowAtk.gameObject);
        }

        if(m_AtkRound != null)
        {
            Destroy(m_AtkRound.gameObject);
        }
        
        if(m_DefIcon != null)
        {
            Destroy(m_DefIcon.gameObject);
        }
        if(m_ArrowDef != null)
        {
            Destroy(m_ArrowDef.gameObject);
        }
        if(m_DefRound != null)
        {
            Destroy(m_DefRound.gameObject);
        }
        
        if(m_Heal != null)
        {
            Destroy(m_Heal.gameObject);
        }
        
        if(m_Poison != null)
        {
            Destroy(m_Poison.gameObject);
        }
        
        if(m_Seal != null)
        {
            Destroy(m_Seal.gameObject);
        }
        
        if(m_Reduce != null)
        {
            Destroy(m_Reduce.gameObject);
        }

        // Systems still fading are destroyed too, so none outlives the effect.
        foreach(ParticleSystem effect in m_FadingOut)
        {
            if(effect != null)
                Destroy(effect.gameObject);
        }
    }
}
