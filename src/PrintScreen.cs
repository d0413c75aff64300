/*
 * Copies each rendered camera frame into m_RT, created on first use at four texels per
 * orthographic unit, and releases it on destroy.
 */
using UnityEngine;

public class PrintScreen : MonoBehaviour
{
    public RenderTexture m_RT;

    void OnDestroy()
    {
        if (m_RT != null)
        {
            Destroy(m_RT);
        }
    }

	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
        if (m_RT == null)
        {
            // Width is orthographicSize times aspect times 4, height orthographicSize times 4:
            // size 1 with aspect 1.5 gives 6 by 4.
            m_RT = new RenderTexture((int)(this.camera.orthographicSize * this.camera.aspect * 4), (int)(this.camera.orthographicSize * 4), 0);
            m_RT.format = RenderTextureFormat.RGB565;
            m_RT.filterMode = FilterMode.Bilinear;
            m_RT.anisoLevel = 0;
        }
        
        Graphics.Blit(source, m_RT);
       
	}
}
