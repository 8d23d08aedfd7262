using UnityEngine;



public class moveback : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// 1600 units a second along x, whatever the frame rate.
		transform.position = transform.position + new Vector3(Time.deltaTime*1600,0,0);
	}
}
