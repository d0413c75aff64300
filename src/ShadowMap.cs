/*
 * Renders the scene from this object's camera, using a replacement shader, into a 1024×1024 render
 * texture. Each frame it publishes that texture and the camera's GPU view-projection matrix
 * globally as _ShadowTex and _ShadowVP. It also builds a child quad whose material receives the
 * inverse matrix. Any texture, mesh or renderer assigned in the inspector is kept and not rebuilt.
 * OnEnable and OnDisable switch only the quad renderer. OnDestroy releases the texture and the
 * quad object.
 */
using UnityEngine;

public class ShadowMap : MonoBehaviour
{
    public RenderTexture m_RT;
    public Shader m_Shader;
    public MeshFilter m_Mesh;
    public MeshRenderer m_MeshRenderer;

    void Start()
    {
        if (m_RT == null)
        {
            // 16-bit colour with a 16-bit depth buffer; point filtering keeps packed values from
            // blending between texels.
            m_RT = new RenderTexture(1024, 1024, 16, RenderTextureFormat.RGB565);
            m_RT.wrapMode = TextureWrapMode.Clamp;
            m_RT.filterMode = FilterMode.Point;
            m_RT.Create();
            // The target is assigned again below without a condition, so an inspector-assigned
            // texture is bound as well.
            camera.targetTexture = m_RT;
        }
        if (m_Mesh == null)
        {
            // Creates a new object for the quad on the map camera's layer, at this object's local
            // origin.
            m_Mesh = new GameObject().AddComponent<MeshFilter>();
            m_Mesh.mesh = new Mesh();
            // DontSave keeps the runtime mesh out of saved scenes.
            m_Mesh.mesh.hideFlags = HideFlags.DontSave;
            m_Mesh.mesh.MarkDynamic();
            m_Mesh.gameObject.transform.parent = transform;
            m_Mesh.gameObject.transform.localPosition = Vector3.zero;
            m_Mesh.gameObject.layer = GData.m_CameraMap.gameObject.layer;

            // The quad spans -1..1 on x and y, and its UVs map the corners to 0..1. Example:
            // vertex (-1,-1) gets UV (0,0).
            m_Mesh.mesh.vertices = new Vector3[] {
                new Vector3(-1, 1, 0),
                new Vector3(-1, -1, 0),
                new Vector3(1, -1, 0),
                new Vector3(1, 1, 0)
            };

            m_Mesh.mesh.uv = new Vector2[] {
                new Vector2(0, 1),
                new Vector2(0, 0),
                new Vector2(1, 0),
                new Vector2(1, 1)
            };

            // Two triangles, 0-1-2 and 2-3-0, cover the quad.
            m_Mesh.mesh.triangles = new int[] {
                0, 1, 2, 2, 3, 0
            };
        }
        if (m_MeshRenderer == null)
        {
            m_MeshRenderer = m_Mesh.gameObject.AddComponent<MeshRenderer>();
            // The receiver material comes from a shader looked up by name.
            m_MeshRenderer.material = new Material(Shader.Find("FY/ShadowReceiver"));
        }

        camera.targetTexture = m_RT;
        // Objects are drawn with the subshader whose "RenderType" tag matches their own. Objects
        // with no matching tag are skipped.
        camera.SetReplacementShader(m_Shader, "RenderType");
    }

    void LateUpdate()
    {
        // Passing true adjusts the projection for rendering into a texture. Projection × view
        // means world points are transformed by the view first.
        Matrix4x4 matrix = GL.GetGPUProjectionMatrix(camera.projectionMatrix, true) * camera.worldToCameraMatrix;

        // Set in LateUpdate, after Update-time camera moves, so shaders see this frame's matrix.
        Shader.SetGlobalMatrix("_ShadowVP", matrix);
        Shader.SetGlobalTexture("_ShadowTex", m_RT);

        if (m_MeshRenderer != null)
        {
            // Only the quad's material receives the inverse.
            m_MeshRenderer.material.SetMatrix("_ShadowVPInverse", Matrix4x4.Inverse(matrix));
        }
    }

    void OnEnable()
    {
        if (m_MeshRenderer != null)
        {
            m_MeshRenderer.enabled = true;
        }
    }

    void OnDisable()
    {
        if (m_MeshRenderer != null)
        {
            m_MeshRenderer.enabled = false;
        }
    }

    void OnDestroy()
    {
        if (m_RT != null)
        {
            // Destroys whatever texture m_RT holds, including an inspector-assigned one, and then
            // the quad's whole object.
            Destroy(m_RT);
        }
        if (m_Mesh != null)
        {
            Destroy(m_Mesh.gameObject);
        }
    }
}
