/*
 * Copies the cached drop sprite to the actor and plays sound 909. Over one second it fades the
 * sprite in and out, arcs it while it spins, lands it, squashes it and then destroys it. OnDestroy
 * deletes the sprite and sets the drop counter to the count in the AI's drop list.
 */
using UnityEngine;
using System.Collections;

public class EffectDrop : EffectBase
{
    private UISprite m_Drop;
    private Vector3 m_PosBegin;
    private Vector3 m_PosEnd;
    private Vector3 m_Scale;

    protected override IEnumerator OnStart()
    {
        m_Drop = GameObject.Instantiate(m_BattleWnd.m_CachedDrop) as UISprite;
        m_Drop.transform.parent = m_BattleWnd.m_BattleMainScreen;
        m_Drop.transform.position = m_Adventure.transform.position;
        m_Drop.alpha = 0;
        // The copy takes this object's layer so it draws with the actor.
        m_Drop.gameObject.layer = this.gameObject.layer;
        m_Drop.gameObject.SetActive(true);

        // Both points are offset -200 on z; the end point is 70 above the start.
        m_PosBegin = m_Adventure.transform.position + new Vector3(0, 0, -200);
        m_PosEnd = m_Adventure.transform.position + new Vector3(0, 70, -200);
        m_Scale = m_Drop.transform.localScale;

        AudioClip audio = GData.dataLoadManager.LoadAsAudioClip(string.Format("Data/snd909"));
        if (audio != null)
            NGUITools.PlaySound(audio);
        yield break;
    }

    protected override void OnUpdate(float time)
    {
        // Alpha ramps up from 0 to 0.3 s, holds until 0.8 s, and reaches 0 at 1.0 s.
        if (time < 0.3f)
            m_Drop.alpha = time / 0.3f;
        else
        if (time > 0.8f)
            m_Drop.alpha = 1.0f - (time - 0.8f) / 0.2f;
        else
            m_Drop.alpha = 1.0f;

        // The phase runs from π/4 to π. The sprite starts about 49 up, peaks at 70 near 0.13 s and
        // lands on m_PosBegin at 0.4 s, drifting 80 left.
        if (time < 0.4f)
            m_Drop.transform.position = Vector3.Lerp(m_PosBegin, m_PosEnd, Mathf.Sin(time / 0.4f * 3 * Mathf.PI / 4 + Mathf.PI / 4)) + Vector3.left * time / 0.4f * 80.0f;
        else
        if (m_Drop.pivot != UIWidget.Pivot.Bottom)
            m_Drop.transform.position = m_PosBegin + Vector3.left * 80.0f;

        if (time >= 0.4f)
            m_Drop.pivot = UIWidget.Pivot.Bottom;

        // Scale grows from half to full by 0.3 s. From 0.4 to 0.6 s one sine period squashes y to
        // 0.6, then stretches it to 1.4.
        if (time < 0.3f)
            m_Drop.transform.localScale = m_Scale * (0.5f + time / 0.3f / 2.0f);
        else
        if (time < 0.4f)
            m_Drop.transform.localScale = m_Scale;
        else
        if (time < 0.6f)
            m_Drop.transform.localScale = Vector3.Scale(m_Scale, new Vector3(1, 1 - Mathf.Sin((time - 0.4f) / 0.2f * 2 * Mathf.PI) * 0.4f, 1));
        else
            m_Drop.transform.localScale = m_Scale;

        if (time < 0.4f)
            m_Drop.transform.rotation = Quaternion.Euler(0, 0, 180.0f + time / 0.4f * 180.0f);
        else
            m_Drop.transform.rotation = Quaternion.identity;

        if (time >= 1.0f)
            Destroy(this);
    }

    private void OnDestroy()
    {
        if (m_Drop != null)
            Destroy(m_Drop.gameObject);
        m_BattleWnd.m_DropCount.text = m_BattleWnd.m_BattleAI.m_Drops.Count.ToString();
    }
}
