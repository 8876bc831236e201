using UnityEngine;

/// <summary>
/// The level's notepad; the stage turns it on in the Level state, and its button shows only then.
/// </summary>
public class Notepad : MonoBehaviour
{
    public GameObject button;

    void OnEnable()
    {
        button.SetActive(true);
    }

    void OnDisable()
    {
        button.SetActive(false);
    }
}
