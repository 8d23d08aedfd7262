using UnityEngine;
using System.Collections.Generic;

public class logomax : MonoBehaviour {
    float times;
    int wait;
    List<GameObject> Children;

    public logomax()
    {


    }
    public void GetChildren(GameObject go)
    {
        Children = new List<GameObject>();
        // Only direct children are collected, and only once in Start.
        foreach (Transform child in go.transform)
        {
            Children.Add(child.gameObject);
        }
    }
    // Use this for initialization
    void Start () {

        GetChildren(gameObject);

    }
	
	// Update is called once per frame
	void Update () {
        print(wait);
        wait++;
        // Spawns on every second frame.
        if( 0 == wait%2){
            // Growth stops after 19 steps, at 13.3; from then on copies keep spawning at a fixed
            // 133 units along z.
            if (times < 12.82f)
                times += 0.7f;
            foreach (GameObject child in Children)
            {
                // Clones are created at the root, not under this object, so they are never copied
                // again.
                GameObject clone = Instantiate(child, child.transform.position + new Vector3(0.0f, 0.0f, times*10.0f), Quaternion.identity);
                clone.transform.localEulerAngles = new Vector3(times * 1.0f, 0.0f, 0.0f);
                // Each colour channel stays between 0.5 and 1.0.
                clone.GetComponent<Renderer>().material.color = new Color((Mathf.Sin(times) * 0.25f) + 0.75f, (Mathf.Sin(times*3.0f) * 0.25f) + 0.75f, (Mathf.Sin(times * 2.0f) * 0.25f) + 0.75f);
                // Once growth has stopped, each copy lands where the last one did, so it lasts only until the next covers it.
                if (times >= 12.82f)
                {
                    Destroy(clone.GetComponent<Renderer>().material, 0.5f);
                    Destroy(clone, 0.5f);
                }
            }
        }
       
           

	}
}
