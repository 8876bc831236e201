/*
 * Runs the title menu: two save slots with labels built from the saves and the license, delete
 * buttons with a confirm panel, restore and buy buttons, more-games and social links, and a
 * paywall image drawn with immediate-mode GUI as a secondary state. Clicks are handled in the base
 * Wait state by raycasting from renderCamera against each button collider, and only while the
 * message and waiting dialogs are stopped. Choosing a slot loads it and exits, unless that slot is
 * past the play-time limit without a license, which opens the paywall instead. The paywall returns
 * to Wait when it is closed, after a purchase request, or once the license is unlocked.
 */
using UnityEngine;

public class ITitle : UserInterface {

    #region Members

    public Collider btSlot0;
    public Collider btSlot1;
    public TextMesh btSlot0Text;
    public TextMesh btSlot1Text;
    public Collider btSlot0Delete;
    public Collider btSlot1Delete;

    public Collider btConfirm;
    public Collider btCancel;
    public TextMesh btSureText;
    public TextMesh btConfirmText;
    public TextMesh btCancelText;

    public Collider btRestore;
    public TextMesh btRestoreText;
    public Collider btBuy;
    public TextMesh btBuyText;

    public Collider btFacebook;
    public Collider btMoreGames;

    public GameObject menu;
    public GameObject confirm;
    public Camera   renderCamera;
    public BuyMng   buyMng;

    public IMessage uiMsg;
    public IWaiting uiWait;

    /// <summary>
    /// Secondary state built in OnStart; its GUI callback draws the paywall, and its update leaves
    /// it once the game is unlocked.
    /// </summary>
    protected StateMB               Paywall;
    private Texture                 mPaywallTex;
    private Texture                 mPaywallFBTex;
    private Rect                    mRectPaywallBG;
    private Rect                    mRectPaywallClose;
    private Rect                    mRectRestore;
    private Rect                    mRectFacebook;
    private Rect                    mRectBuy;
    private GoogleAnalyticsV3       mGA;

    /// <summary>
    /// Set only on Escape, just before Exit, so that a quitting exit can be told apart from one
    /// after loading a slot.
    /// </summary>
    internal bool       bQuitting   = false;
    /// <summary>
    /// True when the slot holds a save past the play-time limit and the game is not unlocked;
    /// SetText recomputes both flags.
    /// </summary>
    private bool        bSlot0Buy   = false;
    private bool        bSlot1Buy   = false;
    /// <summary>
    /// Which slot the confirm panel erases, set by the delete button that opened the panel.
    /// </summary>
    private int         m_slotToErase;

    #endregion

    #region Monobehaviour

    protected override void OnStart() {
        base.OnStart();
        menu.SetActive(true);
        confirm.SetActive(false);

        mGA = FindObjectOfType<GoogleAnalyticsV3>();

        Paywall             = new StateMB(this, "Paywall", StatePaywallBegin, StatePaywallUpdate, StatePaywallEnd, StatePaywallGUI);
        // Rects are fractions of the screen size at start; on a 1024x768 screen the close button
        // sits at about (957, 16) and measures about 52 by 46 pixels.
        mRectPaywallBG      = new Rect(0.0f, 0.0f, Screen.width, Screen.height);
        mRectPaywallClose   = new Rect(0.9345f * Screen.width, 0.0208f * Screen.height, 0.0507f * Screen.width, 0.0598f * Screen.height);
        mRectRestore        = new Rect(0.0283f * Screen.width, 0.9192f * Screen.height, 0.166f * Screen.width, 0.0598f * Screen.height);
        mRectFacebook       = new Rect(0.271f * Screen.width, 0.819f * Screen.height, 0.2792f * Screen.width, 0.0846f * Screen.height);
        mRectBuy            = new Rect(0.7002f * Screen.width, 0.8072f * Screen.height, 0.2851f * Screen.width, 0.1172f * Screen.height);

        // Prefetches the more-apps page for the main-menu location that showMoreApps uses later.
        ChartboostSDK.Chartboost.cacheMoreApps(ChartboostSDK.CBLocation.MainMenu);

        // Buttons on the right side of the iPhone4 screen clip beyond the screen, so we can fix this by moving them to the left...
        float safeHorPosition = 0.240f * Screen.width / Screen.height;
        // move facebook button
        Vector3 curPos = btFacebook.transform.localPosition;
        // The local x grows with the aspect ratio: 0.240 * 1024 / 768 = 0.32 on a 4:3 screen, and
        // about 0.427 on 16:9.
        curPos.x = safeHorPosition;
        btFacebook.transform.localPosition = curPos;
        // move more games button
        curPos = btMoreGames.transform.localPosition;
        curPos.x = safeHorPosition;
        btMoreGames.transform.localPosition = curPos;
    }

    #endregion

    #region Public methods

    public override void StateIntroBegin() {
        base.StateIntroBegin();
    }

    /// <summary>
    /// Turns the menu camera on, rebuilds all labels, and shows restore and buy only while the
    /// license is not unlocked.
    /// </summary>
    public void Refresh() {
        renderCamera.enabled                            = true;
        SetText();
        btRestore.gameObject.SetActive(!Singleton<LicenseMng>.Instance.IsUnlock());
        btRestoreText.gameObject.SetActive(!Singleton<LicenseMng>.Instance.IsUnlock());
        btBuy.gameObject.SetActive(!Singleton<LicenseMng>.Instance.IsUnlock());
        btBuyText.gameObject.SetActive(!Singleton<LicenseMng>.Instance.IsUnlock());
        btMoreGames.renderer.sharedMaterial.mainTexture = Singleton<ResManager>.Instance.GetTexture("more_games");
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Builds each slot label from the profile word, the slot number and an action: new for an
    /// empty slot, continue for an unlocked game or a short play time, and purchase once play time
    /// reaches the limit.
    /// </summary>
    void SetText() {
        btRestoreText.text          = Singleton<TextManager>.Instance.GetText("Restore","Dictionary","Menu");
        btBuyText.text              = Singleton<TextManager>.Instance.GetText("purchaseMsg","Dictionary","Menu");
        bool bS0                    = Singleton<SaveManager>.Instance.SaveExists(0);
        bool bS1                    = Singleton<SaveManager>.Instance.SaveExists(1);

        // Reset first so that a slot that was erased, or a game since unlocked, no longer sends
        // its click to the paywall.
        bSlot0Buy                   = false;
        bSlot1Buy                   = false;

        string strLabel             = Singleton<TextManager>.Instance.GetText("profile","Dictionary","Menu") + " 1: ";
        if(bS0) {
            if(Singleton<LicenseMng>.Instance.IsUnlock()) {
                strLabel           += Singleton<TextManager>.Instance.GetText("continueMsg","Dictionary","Menu");
            }
            else {
                // Loading the slot makes its PlayTime readable; a slot chosen later is loaded
                // again when it is clicked.
                Singleton<SaveManager>.Instance.Load(0);
                // Example: a saved PlayTime of 599 keeps the continue label, while 600 switches
                // the slot to purchase.
                int iAfterMinPt    = 600;
                if(Singleton<SaveManager>.Instance.GetSavedData("PlayTime") >= iAfterMinPt) {
                    bSlot0Buy       = true;
                    strLabel       += Singleton<TextManager>.Instance.GetText("purchaseMsg","Dictionary","Menu");
                }
                else {
                    strLabel       += Singleton<TextManager>.Instance.GetText("continueMsg","Dictionary","Menu");
                }
            }
        }
        else {
            strLabel               += Singleton<TextManager>.Instance.GetText("newMesg","Dictionary","Menu");
        }
        btSlot0Text.text            = strLabel;

        // Same rules as slot 0, applied to slot 1 and its own buy flag.
        strLabel                    = Singleton<TextManager>.Instance.GetText("profile","Dictionary","Menu") + " 2: ";
        if(bS1) {
            if(Singleton<LicenseMng>.Instance.IsUnlock()) {
                strLabel           += Singleton<TextManager>.Instance.GetText("continueMsg","Dictionary","Menu");
            }
            else {
                Singleton<SaveManager>.Instance.Load(1);
                int iAfterMinPt    = 600;
                if(Singleton<SaveManager>.Instance.GetSavedData("PlayTime") >= iAfterMinPt) {
                    bSlot1Buy       = true;
                    strLabel       += Singleton<TextManager>.Instance.GetText("purchaseMsg","Dictionary","Menu");
                }
                else {
                    strLabel       += Singleton<TextManager>.Instance.GetText("continueMsg","Dictionary","Menu");
                }
            }
        }
        else {
            strLabel               += Singleton<TextManager>.Instance.GetText("newMesg","Dictionary","Menu");
        }
        btSlot1Text.text            = strLabel;

        btSureText.text             = Singleton<TextManager>.Instance.GetText("sure","Dictionary","Menu");
        btConfirmText.text          = Singleton<TextManager>.Instance.GetText("confirm","Dictionary","Menu");
        btCancelText.text           = Singleton<TextManager>.Instance.GetText("cancel","Dictionary","Menu");

        // Delete buttons appear only for slots that hold a save.
        btSlot0Delete.gameObject.SetActive(bS0);
        btSlot1Delete.gameObject.SetActive(bS1);
    }

    #endregion

    #region UserInterface

    protected override void OnWaitUpdate() {
        // Any open message or waiting dialog blocks both clicks and Escape here.
        if(uiMsg.IsStopped() && uiWait.IsStopped()) {
            if(Input.GetMouseButtonDown(0)) {
                RaycastHit  hit;
                Ray     iRayWay             = renderCamera.ScreenPointToRay(Input.mousePosition);
                // menu and confirm are always switched together, so at most one of them takes the
                // click.
                if(menu.activeSelf) {
                    // Delete buttons are tested before the slot buttons, and each handled click
                    // returns, so one click performs one action.
                    if(btSlot0Delete.Raycast(iRayWay, out hit, 1000.0f)) {
                        menu.SetActive(false);
                        confirm.SetActive(true);
                        m_slotToErase   = 0;
                        return;
                    }
                    else if(btSlot1Delete.Raycast(iRayWay, out hit, 1000.0f)) {
                        menu.SetActive(false);
                        confirm.SetActive(true);
                        m_slotToErase   = 1;
                        return;
                    }
                    else if(btSlot0.Raycast(iRayWay, out hit, 1000.0f)) {
                        // A slot past the play-time limit opens the paywall instead of loading.
                        if(bSlot0Buy) {
                            ChangeState(Paywall);
                        }
                        else {
                            Singleton<SaveManager>.Instance.Load(0);
                            Exit();
                        }
                        return;
                    }
                    else if(btSlot1.Raycast(iRayWay, out hit, 1000.0f)) {
                        if(bSlot1Buy) {
                            ChangeState(Paywall);
                        }
                        else {
                            Singleton<SaveManager>.Instance.Load(1);
                            Exit();
                        }
                        return;
                    }
                    else if(btRestore.Raycast(iRayWay, out hit, 1000.0f)) {
                        buyMng.Launch(string.Empty);
                        return;
                    }
                    else if(btBuy.Raycast(iRayWay, out hit, 1000.0f)) {
                        ChangeState(Paywall);
                        return;
                    }
                    else if(btMoreGames.Raycast(iRayWay, out hit, 1000.0f)) {
                        ChartboostSDK.Chartboost.showMoreApps(ChartboostSDK.CBLocation.MainMenu);
                    }
                    // Logs the social event to analytics before opening the page in the browser.
                    if(btFacebook.Raycast(iRayWay, out hit, 1000.0f)) {
                        mGA.LogSocial("Facebook", "Open", "https://social.example/studio");
                        Application.OpenURL("https://social.example/studio");
                    }
                }
                else if(confirm.activeSelf) {
                    if(btConfirm.Raycast(iRayWay, out hit, 1000.0f)) {
                        // After erasing, SetText rebuilds the labels and delete buttons so the
                        // emptied slot shows as new.
                        Singleton<SaveManager>.Instance.Erase(m_slotToErase);

                        SetText();
                        menu.SetActive(true);
                        confirm.SetActive(false);
                        return;
                    }
                    else if(btCancel.Raycast(iRayWay, out hit, 1000.0f)) {
                        menu.SetActive(true);
                        confirm.SetActive(false);
                        return;
                    }
                }
            }
            // Escape is read on key release and needs no click; it marks the exit as quitting.
            if(Input.GetKeyUp(KeyCode.Escape)) {
                bQuitting           = true;
                Exit();
            }
        }
    }

    /// <summary>
    /// Both paywall textures are fetched each time Wait begins, so they are ready before the
    /// paywall can be entered from Wait.
    /// </summary>
    protected override void OnWaitBegin() {
        base.OnWaitBegin();
        mPaywallTex         = Singleton<ResManager>.Instance.GetTexture("Paywall");
        mPaywallFBTex       = Singleton<ResManager>.Instance.GetTexture("Paywall_FB");
    }

    #endregion

    #region Secondary state: Paywall

    private void StatePaywallBegin() {
        // Nothing special to do...
    }

    /// <summary>
    /// Leaves the paywall as soon as the license reports unlocked, whatever caused it.
    /// </summary>
    private void StatePaywallUpdate() {
        if(Singleton<LicenseMng>.Instance.IsUnlock()) {
            ChangeState(Wait);
        }
    }

    private void StatePaywallEnd() {
        // Nothing special to do...
    }

    private void StatePaywallGUI() {
        // With isFBVersion fixed to true, the drawn texture is always mPaywallTex.
        bool isFBVersion    = true;
        GUI.DrawTexture(mRectPaywallBG, isFBVersion ? mPaywallTex : mPaywallFBTex);

        // The buttons use GUIStyle.none, so they are invisible hit areas over the painted paywall
        // image.
        if(GUI.Button(mRectPaywallClose, string.Empty, GUIStyle.none)) {
            ChangeState(Wait);
        }
        // Restore and Buy each hand a request to buyMng and go back to Wait at once, without
        // waiting for its result.
        if(GUI.Button(mRectRestore, string.Empty, GUIStyle.none)) {
            buyMng.Launch(string.Empty);
            ChangeState(Wait);
        }
        if(GUI.Button(mRectBuy, string.Empty, GUIStyle.none)) {
            // Buy passes the license's PRODUCT to buyMng, where Restore passes an empty string.
            buyMng.Launch(Singleton<LicenseMng>.Instance.PRODUCT);
            ChangeState(Wait);
        }
    }

    #endregion
}
