/*
 * Gives two sprites their own copies of their atlas material. One copy draws only the RGB texture;
 * the other draws the atlas's alpha texture as its main texture. OnDestroy destroys both copies.
 */
using UnityEngine;

public class ColorSplit : MonoBehaviour
{
    public UISprite m_FromRGB;
    public UISprite m_FromAlpha;

    protected Material m_MatRGB;
    protected Material m_MatAlpha;
    
    private void Awake()
    {
        if (m_FromRGB != null)
        {
            // A copy is made so that clearing textures doesn't change the shared atlas material
            // used by other sprites.
            m_MatRGB = new Material(m_FromRGB.atlas.spriteMaterial);
            m_MatRGB.SetTexture("_AlphaTex", null);
            m_FromRGB.material = m_MatRGB;
        }

        if (m_FromAlpha != null)
        {
            m_MatAlpha = new Material(m_FromAlpha.atlas.spriteMaterial);
            // The alpha texture is moved into _MainTex, then _AlphaTex is cleared.
            m_MatAlpha.SetTexture("_MainTex", m_MatAlpha.GetTexture("_AlphaTex"));
            m_MatAlpha.SetTexture("_AlphaTex", null);
            m_FromAlpha.material = m_MatAlpha;
        }
    }

    private void OnDestroy()
    {
        if (m_MatRGB != null)
        {
            Object.Destroy(m_MatRGB);
        }

        if (m_MatAlpha != null)
        {
            Object.Destroy(m_MatAlpha);
        }
    }
}
