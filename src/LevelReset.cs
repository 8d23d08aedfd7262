/*
 * A click on this object reloads, by name, the scene at index 0 of the loaded scenes, replacing
 * every open scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;


public class LevelReset : MonoBehaviour, IPointerClickHandler
{
    
    public void OnPointerClick(PointerEventData data)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetSceneAt(0).name);
    }
    
    void Update()
    {
    
    }
}
