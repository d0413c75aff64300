using UnityEngine;

/// <summary>
/// Empty placeholder.
/// </summary>
public class ListControll : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
    {
	    
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
