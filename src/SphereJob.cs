/*
 * Moves the object each frame along a looping path: each axis swings ±4 units at its own
 * frequency, centred on z = 24. With reverse set, sine and cosine swap, so at time 0 it starts at
 * (0, 4, 24) instead of (4, 0, 28).
 */
using UnityEngine;


public class SphereJob : MonoBehaviour {

    	public bool reverse;
	// Use this for initialization
	void Start ()
    	{
	
    	}
	
	// Update is called once per frame
	void Update ()
    	{
            
        if (reverse == true)
           {
		        transform.position = new Vector3(4.0f * (Mathf.Sin(Time.time * 1.4645623f)),
				                                4.0f * (Mathf.Cos(Time.time * 2.3453400f)),
				                                24 + 4.0f * (Mathf.Sin(Time.time * 1.6456234f)));
	       }
        else
           {
            transform.position = new Vector3(4.0f * (Mathf.Cos(Time.time * 1.4645623f)),
                                                4.0f * (Mathf.Sin(Time.time * 2.3453400f)),
                                                24 + 4.0f * (Mathf.Cos(Time.time * 1.6456234f)));
	       }
    	}
}
