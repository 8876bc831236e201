/*
 * A clue button that keeps its label in its CCText and shows or hides its optional separator along
 * with itself; SetText also makes the button visible.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider), typeof(CCText))]
public class IHelp_Button : MonoBehaviour {

    #region Members

    public GameObject goSeparator;

    #endregion

    #region Public

    public void SetText(string strText) {
        SetVisible(true);
        GetComponent<CCText>().Text = strText;
    }

    public string GetText() {
        return GetComponent<CCText>().Text;
    }

    public void SetBold(bool bBold) {
        // Bold is shown only by scale, 0.45 against 0.40.
        if(bBold) { transform.localScale = new Vector3(0.45f,0.45f,0.45f); } else { transform.localScale = new Vector3(0.40f,0.40f,0.40f); }
    }

    public void SetVisible(bool bVisible) {
        gameObject.SetActive(bVisible);
        if(goSeparator != null) {
            goSeparator.SetActive(bVisible);
        }
    }

    #endregion
}
