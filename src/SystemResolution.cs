using UnityEngine;


public class SystemResolution : MonoBehaviour {
	public Renderer rend;
	// Use this for initialization
	void Start () {
		rend = GetComponent<Renderer>();
	}
	
	// Update is called once per frame
	void Update () {
		// The z component is Screen.dpi, which is 0 when the platform cannot report it. Reading
		// material gives this renderer its own copy.
		rend.material.SetVector("iResolution", new Vector4(Screen.width, Screen.height, Screen.dpi, 0.0f));
		rend.material.SetFloat("iGlobalTime", Time.time);
	}
}
