/*
 * Forwards a button click to m_Click with this point's page number, and does nothing when no
 * callback is set.
 */
using UnityEngine;

public class PagePoint : MonoBehaviour
{
    public int m_nPage;
    [HideInInspector]
    public Click m_Click;

    void BtnClick()
    {
        if (m_Click != null)
        {
            m_Click(m_nPage);
        }
    }

    [HideInInspector]
    public delegate void Click(int Page);
}
