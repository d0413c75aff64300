/*
 * While flickering is on, pulses the second colour argument of an optional sprite and label, and
 * sets it to 0 when flickering is turned off; SetFlicker restarts the pulse timer.
 */
using UnityEngine;

public class CDFlicker : MonoBehaviour
{
    public bool m_IsFlicker;
    public UISprite m_Sprite;
    public UILabel m_Label;
    float m_StartTime;

    void Update()
    {
        if (m_IsFlicker)
        {
            // Elapsed time % 1 repeats each second, so the sine rises from 0 to 1 and back to 0
            // once per second.
            if (m_Sprite != null)
                m_Sprite.color = TELRELIN.Utility.NewColor(0, Mathf.Sin((Time.realtimeSinceStartup - m_StartTime) % 1 * Mathf.PI), 1, 1);

            if (m_Label != null)
                m_Label.color = TELRELIN.Utility.NewColor(0, Mathf.Sin((Time.realtimeSinceStartup - m_StartTime) % 1 * Mathf.PI), 1, 1);
        }
    }

    public void SetFlicker(bool IsFlicker)
    {
        m_IsFlicker = IsFlicker;
        m_StartTime = Time.realtimeSinceStartup;

        if (!IsFlicker)
        {
            if (m_Sprite != null)
                m_Sprite.color = TELRELIN.Utility.NewColor(0, 0, 1, 1);

            if (m_Label != null)
                m_Label.color = TELRELIN.Utility.NewColor(0, 0, 1, 1);
        }
    }
}
