using UnityEngine;

/// <summary>
/// The level's notepad; the stage turns it on in the Level state.
/// </summary>
public class Notepad : MonoBehaviour
{
}
