using UnityEngine;

public class ParticalAutoDestruct : MonoBehaviour {
    public ParticleSystem Partical;

	// Update is called once per frame
	void Update () 
    {
        // Destroys the particle's own object, which need not be this one, once playback has
        // stopped.
        if (Partical != null && !Partical.isPlaying)
        {
            Destroy(Partical.gameObject);
        }
	
	}
}
