/*
 * Plays a reward reveal on start. A coroutine waits until no DialogWnd instance exists, drops a
 * treasure sprite in, squashes and stretches it, swaps its sprite, and plays a sound and a
 * particle burst. It then raises and enlarges m_NewAward. m_BtnMsg stays disabled for the whole
 * sequence and is enabled only at its end. m_BigTreasureSpeed is the length in seconds of each
 * treasure phase, and m_TreasureSpeed is the length of the award's rise. Back calls m_BackFunc if
 * one is set.
 */
using UnityEngine;
using System.Collections;

public class FirstOverPoint : MonoBehaviour 
{
    public float m_BigTreasureSpeed = 0.3f;
    public float m_TreasureSpeed = 0.5f;

    public delegate void BackEvent();
    public BackEvent m_BackFunc;

    public UISprite m_BigTreasure;
    public GameObject m_NewAward;
    public UIButtonMessage m_BtnMsg;

	// Use this for initialization
	void Start () 
    {
        StartCoroutine(GetNewAwardEffect());
    }

    IEnumerator GetNewAwardEffect()
    {
        // Polls once per frame, so the animation begins only after any dialog window has gone.
        while (DialogWnd.g_Instance != null)
        {
            yield return null;
        }

        float Start = Time.time;
        m_BigTreasure.spriteName = "0152";
        m_BigTreasure.gameObject.transform.localPosition = new Vector3(0, 800, 0);
        m_NewAward.SetActive(false);
        m_NewAward.transform.localPosition = new Vector3(0, 0, 0);
        m_NewAward.transform.localScale = new Vector3(0.01f, 0.01f, 1);
        m_BtnMsg.enabled = false;
        // Each phase lerps by elapsed time over its duration, then snaps to the end value, because
        // the last frame usually stops short of t = 1. A duration of zero or less skips the loop
        // and snaps at once.
        while (Time.time - Start < m_BigTreasureSpeed)
        {
            m_BigTreasure.gameObject.transform.localPosition = Vector3.Lerp(new Vector3(25, 800, -1), new Vector3(25, -143, -1), (Time.time - Start) / m_BigTreasureSpeed);
            yield return null;
        }
        m_BigTreasure.gameObject.transform.localPosition = new Vector3(25, -143, -1);

        Start = Time.time;
        // Three scale phases run back to back: 270x221 to 380x155, then to 215x320, then back to
        // 270x221. The sprite therefore ends at the size it started with.
        while (Time.time - Start < m_BigTreasureSpeed)
        {
            m_BigTreasure.gameObject.transform.localScale = Vector3.Lerp(new Vector3(270, 221, 1), new Vector3(380, 155, 1), (Time.time - Start) / m_BigTreasureSpeed);
            yield return null;
        }
        m_BigTreasure.gameObject.transform.localScale = new Vector3(380, 155, 1);
        Start = Time.time;
        while (Time.time - Start < m_BigTreasureSpeed)
        {
            m_BigTreasure.gameObject.transform.localScale = Vector3.Lerp(new Vector3(380, 155, 1), new Vector3(215, 320, 1), (Time.time - Start) / m_BigTreasureSpeed);
            yield return null;
        }
        m_BigTreasure.gameObject.transform.localScale = new Vector3(215, 320, 1);
        Start = Time.time;
        while (Time.time - Start < m_BigTreasureSpeed)
        {
            m_BigTreasure.gameObject.transform.localScale = Vector3.Lerp(new Vector3(215, 320, 1), new Vector3(270, 221, 1), (Time.time - Start) / m_BigTreasureSpeed);
            yield return null;
        }
        m_BigTreasure.gameObject.transform.localScale = new Vector3(270, 221, 1);
        m_BigTreasure.spriteName = "0152_2";
        m_BigTreasure.MakePixelPerfect();
        NGUITools.PlaySound((AudioClip)GData.dataLoadManager.LoadAsAudioClip("Data/snd910"));

        ParticleEmitter par2 = ((GameObject)GameObject.Instantiate(GData.dataLoadManager.LoadObject("Data/par0163/par0163"))).GetComponent<ParticleEmitter>();
        ParticleAnimator parAnime = par2.gameObject.GetComponent<ParticleAnimator>();
        // Autodestruct lets the emitter remove itself once its particles are gone, so nothing here
        // keeps a reference to clean it up.
        parAnime.autodestruct = true;
        par2.gameObject.AddComponent<ParticleScaler>();
        par2.transform.parent = gameObject.transform;
        // Parenting the burst here and copying this object's layer keep it inside this object's
        // hierarchy and on its layer.
        par2.gameObject.layer = gameObject.layer;
        par2.transform.localPosition = new Vector3(0, 0, -10);

        m_NewAward.SetActive(true);

        Start = Time.time;
        // With m_TreasureSpeed at 0.5, the award at 0.25 seconds sits at y 125 with an x and y
        // scale of 0.755.
        while (Time.time - Start < m_TreasureSpeed)
        {
            m_NewAward.transform.localPosition = Vector3.Lerp(new Vector3(0, 0, 0), new Vector3(0, 250, 0), (Time.time - Start) / m_TreasureSpeed);
            m_NewAward.transform.localScale = Vector3.Lerp(new Vector3(0.01f, 0.01f, 1), new Vector3(1.5f, 1.5f, 1.5f), (Time.time - Start) / m_TreasureSpeed);
            yield return null;
        }
        m_NewAward.transform.localPosition = new Vector3(0, 250, 0);
        m_NewAward.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

        ParticleEmitter par = ((GameObject)GameObject.Instantiate(GData.dataLoadManager.LoadObject("Data/par0110/par0110"))).GetComponent<ParticleEmitter>();
        par.gameObject.AddComponent<ParticleScaler>();
        // This second particle is parented to m_NewAward and is given no autodestruct setting
        // here.
        par.transform.parent = m_NewAward.transform;
        par.gameObject.layer = m_NewAward.layer;
        par.transform.localPosition = new Vector3(0, 0, -1);
        par.transform.localScale = new Vector3(1, 1, 1);

        m_BtnMsg.enabled = true;
    }

    void Back()
    {
        if (m_BackFunc != null)
        {
            m_BackFunc();
        }
    }
}
