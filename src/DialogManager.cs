using System.Collections.Generic;
using UnityEngine;

public delegate void DialogResultCallBack(string strDialog, int nbFail);

/// <summary>
/// Plays the dialogs of Resources/Dialogs/&lt;name&gt;.txt through LevelCommon's dialog line (IDialogInGame).
/// One step a line, fields split by tabs; texts are keys of the "Dialog" category:
/// chap CHAPTER: the next texts come from CHAPTER (at first, from the stage's chapter)
/// say KEY: shows KEY; a click goes on
/// msg TEXT: sends message(dialog, TEXT) and goes on
/// ask KEY RIGHT A0|A1|...: shows KEY and the answers as buttons; answer RIGHT (from 0) calls
/// succeeded(dialog, fails) and goes on, another counts a fail of this question and calls failed(dialog, fails)
/// After the last line, the line is hidden and end(dialog) called.
/// </summary>
public class DialogManager : MonoBehaviour {

	#region Members

	public static DialogManager Instance;

	Dictionary<string, string[]> m_dDialogs = new Dictionary<string, string[]>();
	IDialogInGame m_Line;

	string m_strDialog, m_strChap;
	string[] m_aLines, m_aAnswers;
	int m_iLine, m_iRight, m_iFail;
	Transform m_Parent;
	bool m_bPause;
	// Frame of the last step, whose click is not taken.
	int m_iFrame;

	EndCallBack m_End;
	DialogResultCallBack m_Succeeded, m_Failed;
	CallBackCutscene m_Message;

	#endregion

	#region MonoBehaviour

	void Awake() {
		Instance = this;
	}

	void Update() {
		if (m_aLines != null && m_aAnswers == null && !m_bPause && Input.GetMouseButtonDown(0) && m_iFrame != Time.frameCount) {
			Next();
		}
	}

	void OnGUI() {
		if (m_aAnswers == null || m_bPause) {
			return;
		}
		for (int i = 0; i < m_aAnswers.Length; i++) {
			if (GUI.Button(new Rect(Screen.width / 4, Screen.height - 60 * (m_aAnswers.Length - i) - 10, Screen.width / 2, 50), TextManager.Instance.GetText(m_aAnswers[i], "Dialog", m_strChap)) && m_iFrame != Time.frameCount) {
				Answer(i);
				return;
			}
		}
	}

	#endregion

	#region Public

	public void Initialize() {
		// Hidden by the stage with LevelCommon's other children.
		m_Line = GameObject.Find("LevelCommon").transform.Find("DialogInGame").GetComponent<IDialogInGame>();
	}

	public void LoadDialog(string strDialog) {
		// A dialog with no file stays unloaded.
		TextAsset asset = Resources.Load<TextAsset>("Dialogs/" + strDialog);
		if (asset != null) {
			m_dDialogs[strDialog] = asset.text.Replace("\r", "").Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
		}
	}

	public bool IsDialogLoaded(string strDialog) {
		return m_dDialogs.ContainsKey(strDialog);
	}

	public void UnloadDialog(string strDialog) {
		m_dDialogs.Remove(strDialog);
	}

	public void LaunchDialog(string strDialog, EndCallBack end, DialogResultCallBack succeeded, DialogResultCallBack failed, CallBackCutscene message) {
		// The line is shown in the level, with the texts of its stage.
		LevelBase level = FindObjectOfType<LevelBase>();
		m_Parent = level.transform;
		m_strChap = level.GetStage().strName;
		m_strDialog = strDialog;
		m_aLines = m_dDialogs[strDialog];
		m_iLine = -1;
		m_bPause = false;
		m_End = end;
		m_Succeeded = succeeded;
		m_Failed = failed;
		m_Message = message;
		Next();
	}

	// Paused, the dialog keeps its place and takes no input.
	public void PauseDialog(string strDialog, bool bPause = false) {
		m_bPause = bPause;
	}

	public void StopDialog(string strDialog) {
		m_aLines = m_aAnswers = null;
		m_Line.Stop();
	}

	#endregion

	#region Steps

	void Next() {
		m_iFrame = Time.frameCount;
		m_aAnswers = null;
		if (++m_iLine == m_aLines.Length) {
			// Hidden first: end may launch a dialog.
			StopDialog(m_strDialog);
			m_End(m_strDialog);
			return;
		}
		string[] aStep = m_aLines[m_iLine].Split('\t');
		switch (aStep[0]) {
			case "chap":
				m_strChap = aStep[1];
				Next();
				break;
			case "msg":
				m_Message(m_strDialog, aStep[1]);
				// Unless the message stopped the dialog.
				if (m_aLines != null) {
					Next();
				}
				break;
			case "ask":
				m_iRight = int.Parse(aStep[2]);
				m_iFail = 0;
				m_aAnswers = aStep[3].Split('|');
				goto default;
			default:
				m_Line.Start(m_Parent, aStep[1], m_strChap);
				// The one line object shows every line: its background is laid out anew.
				m_Line.GetComponentInChildren<IDialogBKG>().SendMessage("Start");
				break;
		}
	}

	// In-game dialogs have no result callback.
	void Answer(int iAnswer) {
		if (iAnswer != m_iRight) {
			m_iFail++;
			if (m_Failed != null) {
				m_Failed(m_strDialog, m_iFail);
			}
			return;
		}
		m_aAnswers = null;
		if (m_Succeeded != null) {
			m_Succeeded(m_strDialog, m_iFail);
		}
		if (m_aLines != null) {
			Next();
		}
	}

	#endregion
}
