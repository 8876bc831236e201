using UnityEngine;

/// <summary>
/// Background quad that is laid over the bounds of a text field and stretched to match them.
/// </summary>
public class IDialogBKG : MonoBehaviour {

    #region Members

    public GameObject   textField;
    bool bInitialized               = false;

    #endregion

    #region MonoBehaviour

    void Start() {
        bInitialized                = false;
        // Hidden until the first Update, after the text field has had a chance to lay itself out.
        gameObject.renderer.enabled = false;
    }
	
	void Update() {
        // Waiting updatescale
        if(!bInitialized) {
            UpdateScale();
            gameObject.renderer.enabled = true;
            bInitialized                = true;
        }
    }

    #endregion

    #region Public

    void UpdateScale() {
        float fScale                = GetScale(transform.parent);
        transform.position          = textField.renderer.bounds.center;
        // Bounds are in world space, so they are divided by the product of the parent scales; the
        // factor 10 assumes a mesh 10 units across, like Unity's built-in plane, which is also why
        // the y extent goes into the z scale. For example, bounds 4 wide under a 0.5 scale give a
        // local x scale of 4 / (10 * 0.5) = 0.8.
        transform.localScale        = new Vector3((textField.renderer.bounds.max.x-textField.renderer.bounds.min.x)/(10.0f*fScale),1.0f,(textField.renderer.bounds.max.y-textField.renderer.bounds.min.y)/(10.0f*fScale));
    }

    /// <summary>
    /// Multiplies the x scales from this transform up to the root, recursing once per level; a null
    /// argument would throw.
    /// </summary>
    public float GetScale(Transform tf) {
        if(tf.parent == null) {
            return tf.localScale.x;
        }
        else {
            return tf.localScale.x * GetScale(tf.parent);
        }
    }

    #endregion
}
