/*
 * Sways m_Button back and forth along one local axis around its starting local position, following
 * a sine wave, while the button is active.
 */
using UnityEngine;

public class ButtonSway : MonoBehaviour
{
    public GameObject m_Button;
    public Direction direction;
    public float m_fSwaySpeed = 10;
    public float m_fSwayRange = 25;
    public bool m_bInverse = false; 
    
    private float m_fAngle;
    private float m_fStartTime;
    private Vector3 m_StartPos;

    public enum Direction
    {
        Horizontal,
        Vertical
    }

    #region 生命周期函数

    private void Start()
    {
        m_fStartTime = Time.time;
        // The start is stored in local space, the same space it is applied in as localPosition.
        m_StartPos = m_Button.transform.localPosition;
    }

    private void Update()
    {
        // Time keeps running while the button is inactive, so the sway resumes at the current
        // phase rather than restarting.
        if (m_Button.activeSelf && m_Button.activeInHierarchy)
        {
            // m_fSwaySpeed is the period in seconds: elapsed time mod the period, divided by the
            // period, maps to 0–360 degrees. With a period of 10 and 2.5 s elapsed the angle is
            // 90, giving the full m_fSwayRange offset.
            m_fAngle = 360.0f * ((Time.time - m_fStartTime) % m_fSwaySpeed / m_fSwaySpeed);
            if (direction == Direction.Horizontal)
            {
                m_Button.transform.localPosition = m_StartPos + new Vector3(m_fSwayRange * Mathf.Sin(m_fAngle * Mathf.Deg2Rad), 0f, 0f);
            }
            
            if (direction == Direction.Vertical)
            {
                m_Button.transform.localPosition = m_StartPos + new Vector3(0f, m_fSwayRange * Mathf.Sin(m_fAngle * Mathf.Deg2Rad), 0f);
            }
        }
    }
    #endregion
}
