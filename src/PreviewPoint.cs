/*
 * List row that, on OnPoint, hands its point record to the owning window for playback when both
 * are set.
 */
using UnityEngine;
using TELRELIN.GameData;

public class PreviewPoint : MonoBehaviour
{
    public PreviewPointWndControll m_PreviewPointWnd;

    public UILabel m_PointName;
    public _POINTDATA_ m_PointData;

    protected void OnPoint()
    {
        if (m_PreviewPointWnd != null && m_PointData != null)
        {
            m_PreviewPointWnd.PreviewPoint(m_PointData);
        }
    }
}
