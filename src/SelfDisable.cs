/*
 * Deactivates its object m_AutoDisableSec scaled seconds after each enable, because OnEnable
 * restarts the timer.
 */
using UnityEngine;

public class SelfDisable : MonoBehaviour 
{
    public float m_AutoDisableSec;

    private float timer;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (Time.time > timer + m_AutoDisableSec)
        {
            gameObject.SetActive(false);
        }
	}

    void OnEnable()
    {
        timer = Time.time;
    }
}
