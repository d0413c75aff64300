/*
 * Sways two buttons around their starting local positions along one axis, in opposite phase.
 * Because sin(360 − a) = −sin(a), button 2 always mirrors button 1's offset.
 */
using UnityEngine;

public class DoubleButtonSway : MonoBehaviour
{
    #region Unity Editor
    public enum Direction
    {
        Horizontal = 0,
        Vertical = 1
    }
    public Direction direction;

    public GameObject m_Button1;
    public GameObject m_Button2;
    /// <summary>
    /// The full sway period in seconds; Update wraps the elapsed time by this value.
    /// </summary>
    public float m_fSwaySpeed = 10.0f;
    /// <summary>
    /// The largest offset from the start position, in local units.
    /// </summary>
    public float m_fSwayRange = 25.0f;

    private float m_fStartTime = 0;
    private float m_fAngle = 0;
    private Vector3 m_Btn1StartPos;
    private Vector3 m_Btn2StartPos;
    #endregion
    #region Unity Lifecycle
    void Start()
    {
        m_Btn1StartPos = m_Button1.transform.localPosition;
        m_Btn2StartPos = m_Button2.transform.localPosition;
        m_fStartTime = Time.time;
    }

    void Update()
    {
        // Maps elapsed time to an angle from 0 to 360. For example, with a 10 s period, at 2.5 s
        // the angle is 90, so button 1 moves +25 and button 2 moves −25.
        m_fAngle = 360.0f * ( ((Time.time - m_fStartTime) % m_fSwaySpeed) / m_fSwaySpeed );
        if( direction == Direction.Horizontal )
        {
            m_Button1.transform.localPosition = m_Btn1StartPos + new Vector3( m_fSwayRange * Mathf.Sin(m_fAngle / 180 * Mathf.PI) , 0 , 0 );
            m_Button2.transform.localPosition = m_Btn2StartPos + new Vector3( m_fSwayRange * Mathf.Sin((360-m_fAngle) / 180 * Mathf.PI) , 0 , 0 );
        }
        if( direction == Direction.Vertical )
        {
            m_Button1.transform.localPosition = m_Btn1StartPos + new Vector3( 0 , m_fSwayRange * Mathf.Sin(m_fAngle / 180 * Mathf.PI) , 0 );
            m_Button2.transform.localPosition = m_Btn2StartPos + new Vector3( 0 , m_fSwayRange * Mathf.Sin((360-m_fAngle) / 180 * Mathf.PI) , 0 );
        }
    }
    #endregion
}
