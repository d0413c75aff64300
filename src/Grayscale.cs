/*
 * Acts as a camera image effect: each rendered frame is blitted through a material using the
 * FY/GuiGray shader, and Gray reads or writes that material's _Blend float. The material lives
 * from Awake until OnDestroy.
 */
using UnityEngine;

public class Grayscale : MonoBehaviour {
    private Material m_GrayMaterial;
    public float Gray
    {
        get { return m_GrayMaterial.GetFloat("_Blend"); }
        set { m_GrayMaterial.SetFloat("_Blend",value); }
    }

    void Awake()
    {
        m_GrayMaterial = new Material( Shader.Find("FY/GuiGray") );
    }

    void OnDestroy()
    {
        Destroy( m_GrayMaterial );
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit( source , destination , m_GrayMaterial );
    }
}
