/*
 * Drives the help panel for one riddle. UpdateData shows a button for each of up to five clues
 * that have help text. Clicking a button plays the opening animation, whose OnOpen event copies
 * that clue's title and text into the clue panel. m_iCurrentClue carries the clicked index from
 * Update to that later event.
 */
using UnityEngine;

public class IHelp : MonoBehaviour {

    #region Members

    public IHelp_Button[]   m_aButtons;
    public IHelp_Clue       m_Clue;
    public Camera           renderCamera;

    private string m_strRiddle;
    private string m_strChapter;
    private int m_iClueCount;

    /// <summary>
    /// -1 means no clue is open; otherwise it is the clicked button's index, which is also the clue
    /// number in its help key.
    /// </summary>
    private int m_iCurrentClue  = -1;

    #endregion

    #region Public

    public void UpdateData(string strRiddle, string strChapter) {
        m_strRiddle     = strRiddle.ToUpper();
        m_strChapter    = strChapter;
        m_iClueCount    = 0;
        for(int i = 0; i < 5; ++i) {
            string strDesc  = Singleton<TextManager>.Instance.GetText("HELP_" + m_strRiddle + "_" + i,"Help",m_strChapter);
            // A clue whose help text comes back empty gets a hidden button and is not counted.
            if(strDesc != string.Empty) {
                m_aButtons[i].SetText(Singleton<TextManager>.Instance.GetText("CLUE_" + i,"Dictionary","Common"));
                m_aButtons[i].SetVisible(true);
                m_iClueCount++;
            }
            else {
                m_aButtons[i].SetVisible(false);
            }
        }
        animation.Stop();
        animation.cullingType   = AnimationCullingType.BasedOnRenderers;
        // Sampling the opening clip at time 0 puts the panel in its starting pose before any clue
        // is chosen.
        gameObject.SampleAnimation(animation["IHelp_In"].clip, 0.0f);
    }

    public int GetClueCount() { return m_iClueCount; }

    public void Launch() {
    }

    public void Stop() {
        m_iCurrentClue      = -1;
        // An opening still playing is stopped, so its OnOpen event does not fire.
        animation.Stop();
        // Sampling the closing clip at its last frame leaves the panel fully closed at once.
        gameObject.SampleAnimation(animation["IHelp_Out"].clip, animation["IHelp_Out"].clip.length);
    }

    #endregion

    #region MonoBehaviour

    void Update() {

        if((Input.GetMouseButtonDown(0))) {
            RaycastHit  hit;
            Ray     iRayWay = renderCamera.ScreenPointToRay(Input.mousePosition);
            bool    bFound  = false;
            // The loop ends at the first button the ray hits, so one click acts on at most one
            // button.
            for(int i = 0; i < m_aButtons.Length && !bFound; ++i) {
                if(m_aButtons[i].collider.Raycast(iRayWay, out hit, 1000.0f)) { 
                    if(i == m_iCurrentClue) {
                        Close();
                    }
                    else {
                        if(m_iCurrentClue >= 0) {
                            Open(true);
                        }
                        else {
                            Open(false);
                        }
                        m_iCurrentClue    = i;
                    }
                    bFound      = true;
                }
            }
        }
    }

    #endregion

    #region Private

    void Open(bool bClose) {
        if(bClose) {
            // When another clue is already open, the panel closes first and the opening is queued,
            // so the queued opening's OnOpen sets the new text.
            animation.Play("IHelp_Out",PlayMode.StopAll);
            animation.PlayQueued("IHelp_In");
        }
        else {
            animation.Play("IHelp_In",PlayMode.StopAll);
        }
    }

    void Close() {
        animation.Play("IHelp_Out");
        m_iCurrentClue      = -1;
    }

    #endregion

    #region Ani Events

    /// <summary>
    /// By the time this runs, Update has already set m_iCurrentClue to the clicked button.
    /// </summary>
    public void OnOpen() {
        m_Clue.SetTitle(m_aButtons[m_iCurrentClue].GetText());
        m_Clue.SetDesc(Singleton<TextManager>.Instance.GetText("HELP_" + m_strRiddle + "_" + m_iCurrentClue,"Help",m_strChapter));
    }

    #endregion
}
