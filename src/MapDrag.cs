/*
 * Pans m_Map by each drag delta, then clamps each axis. LeftDownLimit acts as the upper bound and
 * RightUpLimit as the lower bound.
 */
using UnityEngine;

public class MapDrag : MonoBehaviour 
{
    public Transform m_Map;

    public Vector3 LeftDownLimit = new Vector3(0, 0, 0);
    public Vector3 RightUpLimit = new Vector3(0, 0, 0);

    public void OnDrag(Vector2 Delta)
    {
        m_Map.localPosition += (Vector3)Delta;

        // For example, with LeftDownLimit.x at 0 and RightUpLimit.x at -500, x 20 clamps to 0 and
        // x -600 clamps to -500. If RightUpLimit is greater than LeftDownLimit, the later check
        // wins.
        if (m_Map.localPosition.x > LeftDownLimit.x)
        {
            m_Map.localPosition = new Vector3(LeftDownLimit.x, m_Map.localPosition.y, m_Map.localPosition.z);
        }

        if (m_Map.localPosition.x < RightUpLimit.x)
        {
            m_Map.localPosition = new Vector3(RightUpLimit.x, m_Map.localPosition.y, m_Map.localPosition.z);
        }

        if (m_Map.localPosition.y > LeftDownLimit.y)
        {
            m_Map.localPosition = new Vector3(m_Map.localPosition.x, LeftDownLimit.y, m_Map.localPosition.z);
        }

        if (m_Map.localPosition.y < RightUpLimit.y)
        {
            m_Map.localPosition = new Vector3(m_Map.localPosition.x, RightUpLimit.y, m_Map.localPosition.z);
        }
    }
}
