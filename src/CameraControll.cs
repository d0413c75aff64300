/*
 * Orbits this object around m_LookAt; each drag turns pitch and yaw by half a degree per unit of
 * delta.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Camera Control")]
public class CameraControll : MonoBehaviour {
	public float m_Distance = 100.0f;
	public Vector3 m_LookAt = Vector3.zero;

	void Start () {
		Apply();
	}
	
	void OnDrag (Vector2 delta)
    {
		Vector3 v = transform.rotation.eulerAngles;
		transform.rotation = Quaternion.Euler(v.x - delta.y * 0.5f, v.y + delta.x * 0.5f, v.z);

		Apply();
	}

	/// <summary>
	/// Places the object m_Distance behind m_LookAt along its own facing: identity rotation with
	/// distance 100 puts it at (0,0,-100).
	/// </summary>
	public void Apply(){
		transform.position = transform.rotation * Vector3.back * m_Distance + m_LookAt;
	}
}
