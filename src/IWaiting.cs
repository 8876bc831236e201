/*
 * A UserInterface that hides itself at start and adds nothing else.
 */
using UnityEngine;

public class IWaiting : UserInterface {

    #region Monobehaviour

    protected override void OnStart() {
        base.OnStart();
        SetActive(false);
    }

    #endregion
}
