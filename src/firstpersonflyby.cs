/*
 * Start zeroes the shared static position and rotation and the per-instance speeds and
 * accelerations, and creates two empty lists; Update and OnApplicationQuit have empty bodies.
 */
using UnityEngine;
using System.Collections.Generic;

public class firstpersonflyby : MonoBehaviour
{
    /// <summary>
    /// Static, so all instances share one value, and each instance's Start resets it to zero.
    /// </summary>
    public static Vector3 pos;
    public static Vector3 rot;
    Vector3 pos_speed;
    Vector3 rot_speed;
    Vector3 pos_acc;
    Vector3 rot_acc;
    List<float> campos_over_time;
    List<float> camrot_over_time;
    float[] v3_campos_over_time;
    float[] v3_camrot_over_time;
    int index=0;
    bool prefetchdata=true;



    void Start()
    {
        campos_over_time = new List<float>();
        camrot_over_time = new List<float>();
        pos = new Vector3(0.0f, 0.0f, 0.0f);
        rot = new Vector3(0.0f, 0.0f, 0.0f);
        pos_speed = new Vector3(0.0f, 0.0f, 0.0f);
        rot_speed = new Vector3(0.0f, 0.0f, 0.0f);
        pos_acc = new Vector3(0.0f, 0.0f, 0.0f);
        rot_acc = new Vector3(0.0f, 0.0f, 0.0f);
        
    }
	
    
    
    void Update()
    {
    
    
    }
    
    
    void OnApplicationQuit()
    {
        
    }
}
