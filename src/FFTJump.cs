using UnityEngine;

public class FFTJump : MonoBehaviour {
    float origy;
    float phase;

	// Use this for initialization
	void Start () {
        origy = transform.position.y;
        // Random phase so objects don't bob in step.
        phase = Random.Range(0f, 3.14591f);
	}
	
	// Update is called once per frame
	void Update () {
        // Height scale ranges 0.9 to 1.1.
        transform.localScale = new Vector3(1, 1 + Mathf.Sin((phase+ Time.time))*0.1f, 1);
	}
}
