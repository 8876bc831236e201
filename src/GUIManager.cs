using UnityEngine;

/// <summary>
/// Scales GUI drawn in the 800x600 reference frame (the 600-pixel base height Credits scales from,
/// 4:3) to the screen, and puts the previous matrix back.
/// </summary>
public class GUIManager : Singleton<GUIManager>
{
    const float REF_WIDTH   = 800f;
    const float REF_HEIGHT  = 600f;

    private Matrix4x4 m_OldMatrix;

    public void BeginGUI()
    {
        m_OldMatrix = GUI.matrix;
        GUI.matrix  = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Screen.width / REF_WIDTH, Screen.height / REF_HEIGHT, 1f));
    }

    public void EndGUI()
    {
        GUI.matrix  = m_OldMatrix;
    }
}
