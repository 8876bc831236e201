using UnityEngine;

/// <summary>
/// The title menu's session: loads the Menu scene, its texts and the bundles the title draws from, then refreshes
/// and plays the ITitle; once the title exits, it unloads what it loaded and stops. bQuitting tells Red whether the
/// player quit.
/// </summary>
public class MenuSession : StateGraph
{
    #region Members

    const string MENU = "Menu";
    // The paywall art ships in the common bundle.
    const string COMMON = "Common";

    public bool bQuitting;

    State Loading;
    State Running;
    State Unloading;

    ITitle m_Title;

    #endregion

    public MenuSession()
    {
        Loading = new State(this, "Loading", StateLoadingBegin, StateLoadingUpdate, null, null);
        Running = new State(this, "Running", null, StateRunningUpdate, null, null);
        Unloading = new State(this, "Unloading", StateUnloadingBegin, StateUnloadingUpdate, null, null);
    }

    public void Play()
    {
        ChangeState(Loading);
    }

    #region States

    void StateLoadingBegin()
    {
        SceneManager.Instance.LoadScene(MENU, true);
        ResManager.Instance.Load(MENU);
        ResManager.Instance.Load(COMMON);
        TextManager.Instance.Load(MENU);
    }

    void StateLoadingUpdate()
    {
        if (ResManager.Instance.IsLoaded(MENU) && ResManager.Instance.IsLoaded(COMMON) && !SceneManager.Instance.IsLoading())
        {
            LoadingManager.Instance.Stop();
            m_Title = GameObject.Find("/" + MENU).GetComponentInChildren<ITitle>();
            m_Title.Refresh();
            m_Title.Play();
            ChangeState(Running);
        }
    }

    void StateRunningUpdate()
    {
        if (m_Title.IsStopped())
        {
            bQuitting = m_Title.bQuitting;
            ChangeState(Unloading);
        }
    }

    void StateUnloadingBegin()
    {
        TextManager.Instance.Remove(MENU);
        ResManager.Instance.Unload(MENU);
        ResManager.Instance.Unload(COMMON);
        SceneManager.Instance.UnloadScene(MENU);
    }

    void StateUnloadingUpdate()
    {
        if (ResManager.Instance.IsUnloaded(MENU) && ResManager.Instance.IsUnloaded(COMMON))
        {
            StopState();
        }
    }

    #endregion
}
