/*
 * Loads nextScene once maxSceneTime seconds have passed since Start; zero or negative disables
 * this. Start also keeps the music-tagged object across loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class SceneSwitch : MonoBehaviour {

    public float maxSceneTime;
    public string nextScene;
    private float startTime;
    

	// Use this for initialization
	void Start ()
    {
        startTime = Time.time;
        GameObject tracks = GameObject.FindGameObjectWithTag("music");
        DontDestroyOnLoad(tracks);
    }
	
	// Update is called once per frame
	void Update () {
	     if (maxSceneTime > 0 && Time.time - startTime > maxSceneTime)
         {
             SceneManager.LoadScene(nextScene);
         }
        
	}
}
