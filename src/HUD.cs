using UnityEngine;

/// <summary>
/// The level's heads-up display; the stage turns it on in the Level state.
/// </summary>
public class HUD : MonoBehaviour
{
}
