/*
 * Drives the particle shaders of this object. It turns the "PARTICLE_SCALER" keyword on for every
 * renderer material while enabled and off when disabled. Before each render it sets the object's
 * world position, lossy scale, the rendering camera's view matrix and that matrix's inverse on
 * those materials.
 */
using UnityEngine;

public class ParticleScaler : MonoBehaviour
{
    Vector3 m_LastPos;
    Vector3 m_LastScale;
	
    void Start()
    {
        m_LastPos = transform.position;
        m_LastScale = Vector3.one;
    }

    void OnEnable()
    {
        ParticleSystem ps = GetComponent<ParticleSystem>();
        if (ps != null)
        {
            foreach (Material m in ps.renderer.materials)
            {
                m.EnableKeyword("PARTICLE_SCALER");
            }
        }
    }

    void OnDisable()
    {
        ParticleSystem ps = GetComponent<ParticleSystem>();
        if (ps != null)
        {
            foreach (Material m in ps.renderer.materials)
            {
                m.DisableKeyword("PARTICLE_SCALER");
            }
        }
    }

    /// <summary>
    /// Runs for each camera about to draw the object, so Camera.current is that camera and the
    /// matrices are per camera.
    /// </summary>
    void OnWillRenderObject()
    {
        ParticleSystem ps = GetComponent<ParticleSystem>();
        if (ps != null)
        {
            foreach (Material m in ps.renderer.materials)
            {
                m.SetVector("_Center", transform.position);
                // lossyScale includes parent scaling, such as a ScaleBase applied to the root by
                // the world particle effect.
                m.SetVector("_Scaling", transform.lossyScale);
                m.SetMatrix("_Camera", Camera.current.worldToCameraMatrix);
                m.SetMatrix("_CameraInv", Camera.current.worldToCameraMatrix.inverse);
            }
        }
    }
}
