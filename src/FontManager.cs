using UnityEngine;

/// <summary>
/// Loads the fonts under Resources/Fonts that the text components use, and keeps them.
/// </summary>
public class FontManager : Singleton<FontManager>
{
    Font[] m_aFonts;

    public void Load()
    {
        m_aFonts = Resources.LoadAll<Font>("Fonts");
    }
}
