using UnityEngine;

/// <summary>
/// Fades the screen in from the black texture, over FADE_TIME seconds from Initialize or FadeIn.
/// </summary>
public class FadeManager : Singleton<FadeManager>
{
    const float FADE_TIME = 0.5f;

    Texture m_texBlack;
    float m_fStart;

    public void Initialize(Texture tex)
    {
        m_texBlack = tex;
        FadeIn();
    }

    public void FadeIn()
    {
        m_fStart = Time.time;
    }

    public void OnGUI()
    {
        float fAlpha = 1f - (Time.time - m_fStart) / FADE_TIME;
        if (fAlpha > 0f)
        {
            GUI.color = new Color(1f, 1f, 1f, fAlpha);
            GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), m_texBlack);
            GUI.color = Color.white;
        }
    }
}
