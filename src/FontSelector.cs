/*
 * On Start, points the shared m_Font's replacement at the TW or JP font according to
 * GData.g_FontType; any other type leaves it unchanged. The component then removes itself.
 */
using TELRELIN;
using UnityEngine;

public class FontSelector : MonoBehaviour
{
    #region Unity Editor
    public UIFont m_TW;
    public UIFont m_JP;
    public UIFont m_Font;
    #endregion
    #region Unity Lifecycle
    void Start()
    {
        if( GData.g_FontType == GData.FontType.TW )
        {
            m_Font.replacement = m_TW;
        }else if( GData.g_FontType == GData.FontType.JP )
        {
            m_Font.replacement = m_JP;
        }
        Destroy( this );
        return;
    }
    #endregion
}
