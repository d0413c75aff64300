/*
 * Pulses the scale of up to two objects between their start scale and that scale times
 * m_fAddScale. Each Lerp factor is the sine of 180 times the fraction of the m_fSpeed period
 * elapsed, and Vector3.Lerp clamps it to the range 0 to 1.
 */
using UnityEngine;

public class IconAnime : MonoBehaviour
{
    #region Unity Editor
    public GameObject m_Obj1;
    public GameObject m_Obj2;
    private Vector3 StartScale1;
    private Vector3 StartScale2;
    public float m_fSpeed = 23.0f;
    public float m_fAddScale = 1.2f;

    /// <summary>
    /// The value is set in Start; only the one in Start is used for timing.
    /// </summary>
    private float m_fStartTime;
    #endregion
    #region Unity Lifecycle
    void Start()
    {
        m_fStartTime = Time.time;
        // Start scales are captured only for assigned objects. Update skips null or inactive
        // objects, which keep whatever scale they last had.
        if(m_Obj1 != null)StartScale1 = m_Obj1.transform.localScale;
        if(m_Obj2 != null)StartScale2 = m_Obj2.transform.localScale;
    }

    void Update()
    {
        if( m_Obj1 != null && m_Obj1.activeSelf == true )
        {
            // For example, a start scale of 1 with m_fAddScale 1.2 gives 1.1 whenever the sine
            // equals 0.5. Negative sine values hold the start scale.
            m_Obj1.transform.localScale =  Vector3.Lerp( StartScale1 , StartScale1*m_fAddScale , Mathf.Sin(180*((Time.time - m_fStartTime) % m_fSpeed) /m_fSpeed) );
        }
        if( m_Obj2 != null && m_Obj2.activeSelf == true )
        {
            m_Obj2.transform.localScale =  Vector3.Lerp( StartScale2 , StartScale2*m_fAddScale , Mathf.Sin(180*((Time.time - m_fStartTime) % m_fSpeed) /m_fSpeed) );
        }
    }
    #endregion
}
