/*
 * Reports its island ID, which starts at 0, to m_ClickFunc when it is clicked and a handler is
 * set.
 */
using UnityEngine;

public class IslandSet : MonoBehaviour 
{
    public UISprite m_Island;
    public UILabel m_IslandName;
    public HeroSet m_DragObj;
    [HideInInspector]
    public delegate void Click(uint IslandID);
    [HideInInspector]
    public Click m_ClickFunc;

    uint m_IslandID = 0;

    public void SetData(uint IslandID)
    {

    }

    protected void OnClick()
    {
        if (m_ClickFunc != null)
        {
            m_ClickFunc(m_IslandID);
        }
    }
}
