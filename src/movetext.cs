using UnityEngine;



public class movetext : MonoBehaviour {
  

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// 2.3 units a second upward in local space, whatever the frame rate.
		transform.localPosition = new Vector3(0,Time.deltaTime*2.3f,0) + transform.localPosition;

	}
}
