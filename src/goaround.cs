using UnityEngine;



public class goaround : MonoBehaviour {
	public float i;
	public float r;
	public float d;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// A circle of radius d in the XZ plane at r radians a second, offset by phase i; fixedTime
		// advances in physics steps.
		transform.localPosition = new Vector3(	Mathf.Sin(Time.fixedTime*r+(i))*d,
												0,
												Mathf.Cos(Time.fixedTime*r+(i))*d);
	    		transform.LookAt(new Vector3(0.0f, 0.0f , 0.0f));
			// Turned 90 degrees after facing the centre, so it faces along the circle.
			transform.RotateAroundLocal(new Vector3(0,1,0),90.0f*Mathf.Deg2Rad);	
	}
}
