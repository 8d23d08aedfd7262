using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    /// <summary>
    /// Turns the menu off by deactivating its object.
    /// </summary>
    public void MenuOff()
    {
        gameObject.SetActive(false);
    }
}
