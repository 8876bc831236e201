/*
 * Scrolls credit lines up the screen. Start parses the text asset into title, normal and blank
 * entries and scales the fonts. Each OnGUI then draws every entry at a position derived from the
 * growing scroll offset. A left click, or the last entry scrolling out of view, ends the current
 * stage through the assigned Level.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class Credits : MonoBehaviour
{
	/// <summary>
	/// Scroll offset; starting at -200 places the first entry 200 pixels below the bottom edge
	/// (Screen.height + 200).
	/// </summary>
	private float m_currY = -200f;
	public GUIStyle NormalStyle;
	public GUIStyle TitleStyle;

    public TextAsset res;
    private List<CreditsEntry> mEntries;
    private float m_fLastTime;

    public Level mLevel;

	private void Update ()
	{
		if (Input.GetMouseButtonDown(0))
		{
			Stop();
		}
	}

	private void OnGUI()
	{
        float offsetY = 0f;
        int lineCount = 0;
        foreach (CreditsEntry entry in mEntries)
		{
            // Entries stack downward from the scroll position: a blank adds 36 pixels, a title its
            // font size plus 5, and a normal line its font size plus 3.
            offsetY = Screen.height - m_currY + lineCount;
			if (entry.IsVoid)
			{
				lineCount += 36;
			}
			else if (entry.IsTitle)
			{
				GUI.Label(new Rect(0f, offsetY, Screen.width, TitleStyle.fontSize), entry.Text, TitleStyle);
				lineCount += TitleStyle.fontSize + 5;
			}
			else
			{
                GUI.Label(new Rect(0f, offsetY, Screen.width, NormalStyle.fontSize), entry.Text, NormalStyle);
                lineCount += NormalStyle.fontSize + 3;
			}
		}
        if (m_fLastTime > 0)
        {
            // Scrolls at 90 pixels a second. m_fLastTime is zero before the first call, so the
            // first frame adds nothing. Time.time doesn't change within a frame, so further OnGUI
            // calls in the same frame add nothing either.
            m_currY += (Time.time - m_fLastTime) * 30 * 3;
        }
        m_fLastTime = Time.time;

        // offsetY holds the top of the last entry, so the credits end once that entry is 100
        // pixels above the screen. With no entries, offsetY stays 0 and only a click ends them.
        if (offsetY < -100f)
		{
			Stop();
		}
	}

	private void Stop()
	{
		mLevel.GetStage().Stop();
	}
	#region Entries Management

	private void Start()
    {
        CreateEntries();
		// Sizes are scaled from a 600-pixel-high screen: at 1200 pixels high the normal font is 40
		// and the title 48.
		NormalStyle.fontSize = 20 * Screen.height / 600;
		TitleStyle.fontSize = 24 * Screen.height / 600;
	}
    protected void CreateEntries()
    {
        mEntries = new List<CreditsEntry>();
        try
        {
            using (StringReader reader = new StringReader(res.text))
            {
                string line = reader.ReadLine();
                while (line != null)
                {
                    // Each line needs a three-character tag: [T] title, [N] normal, [B] blank.
                    // Unknown tags and lines under three characters are skipped.
                    switch (line.Length < 3 ? line : line.Substring(0, 3))
                    {
                        case "[T]":
                            mEntries.Add(new CreditsEntry(line.Substring(3), true));
                            break;
                        case "[N]":
                            mEntries.Add(new CreditsEntry(line.Substring(3), false));
                            break;
                        case "[B]":
                            mEntries.Add(new CreditsEntry(string.Empty, false, true));
                            break;
                    }
                    line = reader.ReadLine();
                }
            }
        }
        catch (System.Exception) { }
    }
    #endregion
}

/// <summary>
/// Read-only record of one credits line: its text, and whether it is a title or a blank spacer.
/// </summary>
public class CreditsEntry
{
    protected bool m_bTitle;
    protected bool m_bVoid;
    protected string m_strText;

    public CreditsEntry(string strText, bool bTitle, bool isVoid = false)
    {
        m_bTitle = bTitle;
        m_strText = strText;
        m_bVoid = isVoid;
    }

    public string Text { get { return m_strText; } }
    public bool IsTitle { get { return m_bTitle; } }
    public bool IsVoid { get { return m_bVoid; } }
}
