/*
 * Syncs the scenes and effects to the music. Each frame it turns the audio playback time into a
 * tracker row and reads named channel values at that row from a sync Device on a local server. The
 * Scene channel decides which scenery scene is loaded. The static row, spectrum samples and getVal
 * let other components read the same values, and getVal needs Start to have created sync first.
 * Controller axes pause, resume and seek the music. After more than four failed updates in a row,
 * playback pauses and the connection is retried.
 */
using UnityEngine;
using System.Net.Sockets;
using RocketNet;
using UnityEngine.UI;


public class RocketSync : MonoBehaviour
{
    
	public float bpm = 120;    // beats per minute
   	public int rpb = 2;       // rows per beat
    public double row_rate;
    public static Device sync;
    private bool paused;
    private bool connected;
    public AudioSource audioSource;
    public AudioSource audioSource2;
    public int bad_connections;
    public static float row;
    public static float[] _samples = new float[512];
    public AudioLowPassFilter lowpassfilter;
    public AudioHighPassFilter highpassfilter;
    public static float cur_time;
    int curscene;
    


    void Start()
	{
        Cursor.visible = false;
        Text state =  GameObject.Find("state").GetComponent<Text>();
        audioSource = GetComponent<AudioSource> ();
        row = 0;
        DontDestroyOnLoad(transform.gameObject);
        DontDestroyOnLoad(audioSource);

        // Rows per second: at 120 bpm and 2 rows per beat, 120/60*2 = 4, so 10 s of audio is row
        // 40.
        row_rate = (bpm / 60) * rpb;

        sync = new Device("torderio.rocket", true);
        if ( sync.Connect("localhost", 1338) != false)
        {
            print("successful connection");
            connected = true;
            audioSource.Play();
        }
        else
        {
            print("failed connection");
            audioSource.Pause();
        }
        
        audioSource.loop = false;
    }
    
    
    public static float getVal(string channel)
    {
    	Track track = sync.GetTrack(channel);
    	return track.GetValue(row);
    }
    
	void Update()
    {
        
        
        if (Input.GetAxis("Vertical") > 0.2)
        {
            audioSource.Pause();
        }
        if (Input.GetAxis("Vertical") < -0.2)
        {
            audioSource.UnPause();
        }
        if (Mathf.Abs(Input.GetAxis ("Horizontal")) > 0.4f)
        {
            audioSource.Pause();
            // Seeks by the axis value in seconds, clamped so the time never goes below zero.
            audioSource.time = Mathf.Max(audioSource.time + Input.GetAxis("Horizontal"),0);
            audioSource.UnPause();
        }
        cur_time = audioSource.time;
        
        // These reads use the row set on the previous frame, since row is updated further down.
        float lowpass = getVal("lowpassfilter");
        float highpass = getVal("highpassfilter");
        
        lowpassfilter.cutoffFrequency = lowpass;
        highpassfilter.cutoffFrequency = highpass;
        
	    row = (float)(audioSource.time * row_rate);
            
        print (row);
        // Fills the 512 shared spectrum bins that ToScreen indexes for FFT_val.
        audioSource.GetSpectrumData(_samples, 0, FFTWindow.Blackman);
        float fft_freq = getVal("fft_freq");
        if (sync.Update((int)row))
        {
            Track track = sync.GetTrack("Scene");
            // curscene holds the scene value from an earlier update, so reaching 11 saves the
            // tracks and quits on the next successful update.
            if (curscene == 11.0f)
            { 
                sync.SaveTracks();
                Application.Quit(); 
            }
            if (curscene != (int)track.GetValue(row))
            {
                // The channel value is truncated to an int, so 3.6 loads "scenery3"; curscene is
                // set before loading, so the load starts only once per change.
                string SceneName = "scenery" +(int)track.GetValue(row);
                curscene = (int)track.GetValue(row);
                UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(UnityEngine.SceneManagement.SceneManager.GetActiveScene());
                AsyncOperation op = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(SceneName, UnityEngine.SceneManagement.LoadSceneMode.Single);
                op.completed += (o) => UnityEngine.SceneManagement.SceneManager.SetActiveScene(UnityEngine.SceneManagement.SceneManager.GetSceneByName(SceneName));
            }
            // Any successful update clears the failure count, so a reconnect needs five failures
            // in a row.
            bad_connections = 0;
        }
        else
        {
            bad_connections += 1;
        }
                
        if (bad_connections > 4)
        {
            audioSource.Pause();
            if ( sync.Connect("localhost", 1338) != false)
            {
                print("successful connection");
                audioSource.Play();
            }
            else
            {
                print("failed connection");
            }
                    
            
        }

        if (Input.GetKey(KeyCode.Escape))
        {
            print("eskape");
            Application.Quit();
        }
        
        sync.SaveTracks();
	}
}
