using UnityEngine;

/// <summary>
/// The level's heads-up display; the stage turns it on in the Level state, and it shows only then.
/// </summary>
public class HUD : MonoBehaviour
{
    public GameObject display;

    void OnEnable()
    {
        display.SetActive(true);
    }

    void OnDisable()
    {
        display.SetActive(false);
    }
}
