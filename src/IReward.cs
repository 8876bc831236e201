/*
 * Plays one reward or intro screen at a time and reports its end to the caller. Each Launch method
 * stores a callback, hides every screen, activates the chosen one, turns on a dedicated camera and
 * plays the HUD_On animation. OnAnimEnd then runs the callback, turns the camera off and hides
 * everything again.
 */
using UnityEngine;

public delegate void RewardCallBack();

public class IReward : MonoBehaviour {

    #region Members

    /// <summary>
    /// Set in Awake, so other code can reach the instance in the scene without holding a reference.
    /// </summary>
    public static IReward Instance;

    public GameObject   debriefWin;
    public GameObject   debriefLoose;

    public GameObject   mgWin;

    public GameObject   monologIntro;
    public GameObject   monologWin;
    public GameObject   monologLoose;

    public GameObject   dialogIntro;
    public GameObject   dialogWin;
    public GameObject   dialogLoose;

    public Camera       renderCamera;

    private bool        m_bIsInAnim         = false;

    /// <summary>
    /// Each Launch replaces it, so only the most recent caller is told when an animation ends.
    /// </summary>
    private RewardCallBack    m_rdCB      = null;
    #endregion

    #region Monobehaviour

    void Awake() {
        Instance                = this;
    }

    void Start() {
        // The camera stays off until a reward is launched.
        renderCamera.enabled    = false;
    }

    #endregion

    #region Public

    public void LaunchDebriefReward(bool bWin, RewardCallBack rdCB) {
        m_rdCB          = rdCB;
        HideAll();
        if(bWin) {
            debriefWin.SetActive(true);
        }
        else {
            debriefLoose.SetActive(true);
        }
        StartAnimation();
    }

    public void LaunchMgReward(RewardCallBack rdCB) {
        m_rdCB          = rdCB;
        HideAll();
        mgWin.SetActive(true);
        StartAnimation();
    }

    public void LaunchMonologIntro(RewardCallBack rdCB) {
        m_rdCB          = rdCB;
        HideAll();
        monologIntro.SetActive(true);
        StartAnimation();
    }

    public void LaunchMonologReward(bool bWin, RewardCallBack rdCB) {
        m_rdCB          = rdCB;
        HideAll();
        if(bWin) {
            monologWin.SetActive(true);
        }
        else {
            monologLoose.SetActive(true);
        }
        StartAnimation();
    }

    public void LaunchDialogIntro(RewardCallBack rdCB) {
        m_rdCB          = rdCB;
        HideAll();
        dialogIntro.SetActive(true);
        StartAnimation();
    }

    public void LaunchDialogReward(bool bWin, RewardCallBack rdCB) {
        m_rdCB          = rdCB;
        HideAll();
        if(bWin) {
            dialogWin.SetActive(true);
        }
        else {
            dialogLoose.SetActive(true);
        }
        StartAnimation();
    }

    #endregion

    #region AniV3 Callback

    /// <summary>
    /// The callback runs before the camera is turned off and the screens are hidden.
    /// </summary>
    public void OnAnimEnd() {
        if(m_rdCB != null) { m_rdCB();  }
        renderCamera.enabled = false;
        HideAll();
    }

    #endregion

    #region Private

    void HideAll() {
        debriefWin.SetActive(false);
        debriefLoose.SetActive(false);

        mgWin.SetActive(false);

        monologWin.SetActive(false);
        monologLoose.SetActive(false);

        dialogWin.SetActive(false);
        dialogLoose.SetActive(false);

        monologIntro.SetActive(false);
        dialogIntro.SetActive(false);
    }

    void StartAnimation() {
        renderCamera.enabled    = true;
        animation.Play("HUD_On");
    }

    /// <summary>
    /// Stops the animation only; it neither calls the callback nor hides the screens or the camera.
    /// </summary>
    public void Stop() {
        animation.Stop();
    }
    #endregion
}
