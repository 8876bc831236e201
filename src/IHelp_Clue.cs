/*
 * Holds the clue panel's title and description text fields that IHelp fills.
 */
using UnityEngine;

public class IHelp_Clue : MonoBehaviour {

    #region Members
    public CCText   titleText;
    public CCText   descText;
    #endregion

    #region Public

    public void SetTitle(string strText) { titleText.Text = strText; }
    public void SetDesc(string strText) { descText.Text = strText; }

    #endregion
}
