using System.Collections.Generic;
using UnityEngine;

public delegate void PopupCallBack(string strName, int iAnswer);

/// <summary>
/// GUI popups: a text ("Dialog" category of a chapter) over a row of answer buttons, named after the
/// text key. A click on answer i calls back (name, i) at the next Update; the popup stays up until
/// ExitPopUp. OK, Yes and No are BTOk, BTYes and BTNo of the Common chapter's Dictionary.
/// </summary>
public class PopupManager : Singleton<PopupManager> {

	#region Members

	class Popup {
		public string m_strName, m_strText;
		public string[] m_aAnswers;
		public PopupCallBack m_CallBack;
		public Rect m_Rect;
		public int m_iFrame;
	}

	List<Popup> m_lstPopup = new List<Popup>();
	Popup m_Answered;
	int m_iAnswer;
	Vector2 m_vSize;

	#endregion

	#region Public

	public void Load() {
		m_vSize = new Vector2(Screen.width / 2, Screen.height / 3);
	}

	public void Update() {
		// Called back here, out of OnGUI's loop.
		Popup popup = m_Answered;
		m_Answered = null;
		if (popup != null) {
			popup.m_CallBack(popup.m_strName, m_iAnswer);
		}
	}

	public void OnGUI() {
		foreach (Popup p in m_lstPopup) {
			Rect r = p.m_Rect;
			GUI.Box(r, string.Empty);
			GUI.Label(new Rect(r.x + 10, r.y + 10, r.width - 20, r.height - 70), p.m_strText);
			float fWidth = r.width / p.m_aAnswers.Length;
			for (int i = 0; i < p.m_aAnswers.Length; i++) {
				// Not by the click that launched it.
				if (GUI.Button(new Rect(r.x + i * fWidth + 10, r.yMax - 50, fWidth - 20, 40), p.m_aAnswers[i]) && p.m_iFrame != Time.frameCount) {
					m_Answered = p;
					m_iAnswer = i;
				}
			}
		}
	}

	public void LaunchPopUp(string strText, string strChapter, PopupCallBack callBack) {
		LaunchPopUp(strText, strChapter, callBack, Centre());
	}

	public void LaunchPopUp(string strText, string strChapter, PopupCallBack callBack, Vector2 vPosition) {
		Launch(strText, strChapter, callBack, new string[] { Common("BTOk") }, vPosition);
	}

	public void LaunchPopUpYesNo(string strText, string strChapter, PopupCallBack callBack) {
		LaunchPopUpYesNo(strText, strChapter, callBack, Centre());
	}

	public void LaunchPopUpYesNo(string strText, string strChapter, PopupCallBack callBack, Vector2 vPosition) {
		Launch(strText, strChapter, callBack, new string[] { Common("BTYes"), Common("BTNo") }, vPosition);
	}

	public void LaunchPopUpCustom(string strText, string strChapter, PopupCallBack callBack, string[] aAnswers) {
		LaunchPopUpCustom(strText, strChapter, callBack, aAnswers, Centre());
	}

	// The answers are text keys of the chapter; vPosition is the top left in GUI pixels.
	public void LaunchPopUpCustom(string strText, string strChapter, PopupCallBack callBack, string[] aAnswers, Vector2 vPosition) {
		Launch(strText, strChapter, callBack, System.Array.ConvertAll(aAnswers, s => TextManager.Instance.GetText(s, "Dialog", strChapter)), vPosition);
	}

	public void ExitPopUp(string strName) {
		m_lstPopup.RemoveAll(p => p.m_strName == strName);
	}

	public void Stop() {
		m_lstPopup.Clear();
		m_Answered = null;
	}

	#endregion

	#region Private

	Vector2 Centre() {
		return new Vector2((Screen.width - m_vSize.x) / 2, (Screen.height - m_vSize.y) / 2);
	}

	string Common(string strKey) {
		return TextManager.Instance.GetText(strKey, "Dictionary", "Common");
	}

	void Launch(string strText, string strChapter, PopupCallBack callBack, string[] aAnswers, Vector2 v) {
		Popup p = new Popup();
		p.m_strName = strText;
		p.m_strText = TextManager.Instance.GetText(strText, "Dialog", strChapter);
		p.m_aAnswers = aAnswers;
		p.m_CallBack = callBack;
		p.m_Rect = new Rect(v.x, v.y, m_vSize.x, m_vSize.y);
		p.m_iFrame = Time.frameCount;
		m_lstPopup.Add(p);
	}

	#endregion
}
