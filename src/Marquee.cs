/*
 * Slides m_Message linearly from m_StartPos to m_EndPos once every m_fMoveSpeed seconds, jumping
 * back to the start at each wrap. For example, with a 10 s period at 5 s, x is halfway, at −337.5.
 */
using UnityEngine;

public class Marquee : MonoBehaviour
{
    #region Unity Editor
    public GameObject m_Message;
    public Vector3 m_StartPos = new Vector3( 375f , 0 , -1f );
    public Vector3 m_EndPos = new Vector3( -1050f , 0 , -1f );
    public float m_fMoveSpeed = 10.0f;

    private float m_fStartTime = 0;
    #endregion
    #region Unity Lifecycle
    void Start()
    {
        m_fStartTime = Time.time;
    }

    void Update()
    {
        m_Message.transform.localPosition = Vector3.Lerp( m_StartPos , m_EndPos , ((Time.time - m_fStartTime) % m_fMoveSpeed) / m_fMoveSpeed );
    }
    #endregion
}
