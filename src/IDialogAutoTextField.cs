/*
 * Shrinks a CCText box to the narrowest width that still keeps its text on one line, refitting
 * whenever the text length changes, then shows this object's renderer and the background's
 * renderer. The maximum width is the width the field had at Start.
 */
using UnityEngine;

public class IDialogAutoTextField : MonoBehaviour {

    #region Members

    private float   fWidthMax;
    private int     iStringLength;
            
    public CCText   textField;
    public GameObject BackGround;
    private bool bWaitOneFrame  = false;

    #endregion

    #region MonoBehaviour

    void Start() {
        fWidthMax       = textField.Width;
    }

    void Update() {
        if(bWaitOneFrame) {
            renderer.enabled = true;
            BackGround.renderer.enabled = true;
        }
        if (iStringLength != textField.Length) {
            if (textField.Width < fWidthMax || textField.LineCount == 1) {
                iStringLength = textField.Length;
                textField.Width = fWidthMax;
                // Example: with a maximum of 10, a short text stays on one line down to width 4
                // and wraps at 3, so the next line puts the width back to 4.
                while (textField.LineCount == 1 && textField.Width > 1.0f) {
                    textField.Width--;
                }
                if (textField.LineCount > 1 && textField.Width < fWidthMax) { textField.Width++; }
                bWaitOneFrame = true;
            }
        }
        if (textField.LineCount > 1) {
            bWaitOneFrame = true;
        }
    }

    #endregion
}
