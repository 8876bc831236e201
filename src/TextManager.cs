using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts per chapter, read from Resources/Texts/&lt;chapter&gt;.txt: one "category TAB key TAB text" a line.
/// </summary>
public class TextManager : Singleton<TextManager>
{
    #region Members

    // chapter -> "category/key" -> text
    Dictionary<string, Dictionary<string, string>> m_Chapters = new Dictionary<string, Dictionary<string, string>>();

    #endregion

    #region Public methods

    // strLanguage, when given, is a language suffix: the chapter is read from Texts/<chapter>_<language>.txt.
    public void Load(string strChapter, string strLanguage = null)
    {
        Dictionary<string, string> texts = new Dictionary<string, string>();
        TextAsset asset = Resources.Load<TextAsset>("Texts/" + strChapter + (string.IsNullOrEmpty(strLanguage) ? string.Empty : "_" + strLanguage));
        if (asset != null)
        {
            foreach (string strLine in asset.text.Split('\n'))
            {
                string[] aCells = strLine.TrimEnd('\r').Split(new char[] { '\t' }, 3);
                if (aCells.Length == 3)
                {
                    texts[aCells[0] + "/" + aCells[1]] = aCells[2];
                }
            }
        }
        m_Chapters[strChapter] = texts;
    }

    public void Remove(string strChapter)
    {
        m_Chapters.Remove(strChapter);
    }

    public string GetText(string strKey, string strCategory, string strChapter)
    {
        Dictionary<string, string> texts;
        string strText;
        if (m_Chapters.TryGetValue(strChapter, out texts) && texts.TryGetValue(strCategory + "/" + strKey, out strText))
        {
            return strText;
        }
        return string.Empty;
    }

    #endregion
}
