using UnityEngine;



public class hardcore : MonoBehaviour {
	public Transform tr;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		   	// It aims before moving, so it looks at tr from last frame's position.
		   	transform.LookAt(tr);
                // Position stays within 53 units of the origin on each axis.
                transform.position = 53*new Vector3(    Mathf.Sin(Time.fixedTime*1.71f),
                                                        Mathf.Sin(Time.fixedTime*2.31f),
                                                        Mathf.Sin(Time.fixedTime*1.81f));
	}
}
