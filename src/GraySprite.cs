/*
 * Copies the widget's material and gives the copy the FY/GuiGray shader, so only this widget
 * changes. It does nothing without a widget or material, and it destroys the copy with the
 * component.
 */
using UnityEngine;

public class GraySprite : MonoBehaviour
{
    protected Material m_Material;

    void Start()
    {
        UIWidget widget = GetComponent<UIWidget>();
        if( widget == null || widget.material == null )
        {
            return;
        }
        m_Material = new Material( widget.material );
        widget.material = m_Material;
        m_Material.shader = Shader.Find( "FY/GuiGray" );
    }

    void OnDestroy()
    {
        if( m_Material != null )
        {
            Destroy( m_Material );
        }
    }
}
