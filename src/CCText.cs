using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A text wrapped at Width, a character being one unit wide, shown through the TextMesh beside it;
/// a renderer beside it gets the bounds of the lines (one unit high).
/// </summary>
[RequireComponent(typeof(TextMesh))]
public class CCText : MonoBehaviour {

	#region Members

	string m_strText = string.Empty;
	float m_fWidth = 30f;
	int m_iLineCount = 1;

	#endregion

	#region Public

	public string Text { get { return m_strText; } set { m_strText = value; Wrap(); } }
	public float Width { get { return m_fWidth; } set { m_fWidth = value; Wrap(); } }
	public int Length { get { return m_strText.Length; } }
	public int LineCount { get { return m_iLineCount; } }

	#endregion

	#region Private

	void Wrap() {
		int iWidth = Mathf.Max(1, (int)m_fWidth), iLongest = 0;
		List<string> lstLines = new List<string>();
		string strLine = null;
		foreach (string strWord in m_strText.Split(' ')) {
			string s = strWord;
			if (strLine != null && strLine.Length + 1 + s.Length <= iWidth) {
				strLine += " " + s;
				continue;
			}
			if (strLine != null) {
				lstLines.Add(strLine);
			}
			// A word longer than a line is cut.
			for (; s.Length > iWidth; s = s.Substring(iWidth)) {
				lstLines.Add(s.Substring(0, iWidth));
			}
			strLine = s;
		}
		lstLines.Add(strLine);
		lstLines.ForEach(s => iLongest = Mathf.Max(iLongest, s.Length));
		m_iLineCount = lstLines.Count;
		GetComponent<TextMesh>().text = string.Join("\n", lstLines);
		if (renderer) {
			renderer.bounds = new Bounds(transform.position, Vector3.Scale(new Vector3(iLongest, m_iLineCount, 0), transform.lossyScale));
		}
	}

	#endregion
}
