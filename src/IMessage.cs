/*
 * Shows a localized message with either one OK button or Yes and No buttons, and ends its wait
 * through Exit when an active button is clicked. It starts hidden and becomes visible through
 * Launch, which sets the texts and enables the matching colliders around the base UserInterface's
 * Play.
 */
using UnityEngine;

public class IMessage : UserInterface {

    #region Members

    public TextMesh     MyText;
    public TextMesh     TextOk;
    public TextMesh     TextYes;
    public TextMesh     TextNo;

    public Collider     ColliderOK;
    public Collider     ColliderYes;
    public Collider     ColliderNo;

    #endregion

    #region Monobehaviour

    protected override void OnStart() {
        base.OnStart();
        // Stays hidden until Launch plays it.
        SetActive(false);
    }

    #endregion

    #region Public
    public void Launch(string strMsg, EMessageType type = EMessageType.MESSAGE_OK) {
        MyText.text = Singleton<TextManager>.Instance.GetText(strMsg,"Dictionary","Menu");
        Play();
        // Only these two types change the buttons; any other EMessageType leaves them as the
        // previous launch set them.
        switch(type) {
            case EMessageType.MESSAGE_OK :
                {
                    ColliderOK.gameObject.SetActive(true);
                    ColliderYes.gameObject.SetActive(false);
                    ColliderNo.gameObject.SetActive(false);
                    TextOk.text = Singleton<TextManager>.Instance.GetText("BTOk","Dictionary","Menu");
                }
                break;
            case EMessageType.MESSAGE_YESNO :
                {
                    ColliderOK.gameObject.SetActive(false);
                    ColliderYes.gameObject.SetActive(true);
                    ColliderNo.gameObject.SetActive(true);
                    TextYes.text = Singleton<TextManager>.Instance.GetText("BTYes","Dictionary","Menu");
                    TextNo.text = Singleton<TextManager>.Instance.GetText("BTNo","Dictionary","Menu");
                }
                break;
        }
    }

    #endregion

    #region UserInterface

    protected override void OnWaitUpdate() {
        if((Input.GetMouseButtonDown(0))) {
            RaycastHit  hit;
            Ray     iRayWay = renderCamera.ScreenPointToRay(Input.mousePosition);
            // The activeSelf checks keep hidden buttons from reacting; every active button that
            // the ray hits calls Exit, whatever its label.
            if(ColliderOK.gameObject.activeSelf && ColliderOK.Raycast(iRayWay, out hit, 1000.0f)) { Exit(); }
            if(ColliderYes.gameObject.activeSelf && ColliderYes.Raycast(iRayWay, out hit, 1000.0f)) { Exit(); }
            if(ColliderNo.gameObject.activeSelf && ColliderNo.Raycast(iRayWay, out hit, 1000.0f)) { Exit(); }
        }
    }

    #endregion
}
