/*
 * Every m_Speed seconds, toggles m_Light between two sprite names. MakePixelPerfect is called only
 * when switching to "0517_1".
 */
using UnityEngine;

public class LightRotation : MonoBehaviour
{
    public UISprite m_Light;
    public float m_Speed = 1.0f;
    private float m_Start;

    void Start()
    {
        m_Start = Time.time;
    }

    void Update()
    {
        if( Time.time - m_Start > m_Speed )
        {
            if( m_Light.spriteName == "0517" )
            {
                m_Light.spriteName = "0517_1";
                m_Light.MakePixelPerfect();
            }else
            {
                m_Light.spriteName = "0517";
            }
            // The timer restarts from the current time, so any lateness past m_Speed is dropped
            // instead of carried over.
            m_Start = Time.time;
        }
    }
}
