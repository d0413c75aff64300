/*
 * Once the sprite animation disables itself, it calls Cut once, waits m_WaitTime scaled seconds,
 * then re-enables the animation to loop it.
 */
using UnityEngine;

public class WaitLoopAnime : MonoBehaviour {
    public UISpriteAnimation m_Anime;
    public float m_WaitTime;

    private float m_StarTime;

	void Start () 
    {
       
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (!m_Anime.enabled)
        {
            // A zero m_StarTime means the wait hasn't started, and it is reset to zero when the
            // animation restarts.
            if (m_StarTime == 0)
            {
                m_Anime.Cut(m_Anime.frames,m_Anime.frames);
                m_StarTime = Time.time;
            }

            if (Time.time - (m_StarTime) > m_WaitTime)
            {
                m_Anime.enabled = true;
                m_StarTime = 0;
            }
        }

	}
}
