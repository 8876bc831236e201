using UnityEngine;

/// <summary>
/// In-game dialogue line that borrows a parent while it is shown and goes back to its scene parent
/// when stopped.
/// </summary>
public class IDialogInGame : MonoBehaviour {

    #region Members

    public CCText textField;
    private Transform initParent;

    #endregion

    #region MonoBehaviour
    void Awake() {
        // Remembered on activation, before Start below moves it, so that Stop can put the object
        // back where it was first placed.
        initParent      = transform.parent;
    }
    #endregion

    #region Public

    /// <summary>
    /// Overload of the Unity Start name; the engine never calls it.
    /// </summary>
    public void Start(Transform parent, string strText, string strChap) {
        gameObject.SetActive(true);
        textField.Text  = Singleton<TextManager>.Instance.GetText(strText,"Dialog",strChap);
        transform.parent= parent;
    }

    public void Stop() {
        transform.parent= initParent;
        textField.Text  = string.Empty;
        gameObject.SetActive(false);
    }

    #endregion
}
