/*
 * Every 0.1 seconds, clones the instruction text mesh showing the next character of message, each
 * clone 28 units further right, cycling through the message.
 */
using UnityEngine;

public class Genwords : MonoBehaviour {
    public TextMesh instruction;
    float wait = 0f;
    float posx = 0;
    string message = "This is a test of the Emergency Broadcast System";
    int i = 0;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        wait += Time.deltaTime;
        // A long frame spawns several clones: 0.25 s gives two, leaving 0.05.
        while (wait > 0.1f)
        {
            TextMesh inst = Instantiate(instruction, instruction.transform.position + new Vector3(posx, 0, 0), instruction.transform.rotation);
            inst.text = message.Substring(i % message.Length, 1);
            wait -= 0.1f;
            posx += 28.0f;
            ++i;
        }
	}
}
