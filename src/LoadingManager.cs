using UnityEngine;

/// <summary>
/// Shows the loading screen while something loads; the sessions take it down once their scene is up.
/// </summary>
public class LoadingManager : Singleton<LoadingManager>
{
    UserInterface m_UI;

    public void SetUI(UserInterface ui)
    {
        m_UI = ui;
    }

    // With bFade the screen also fades in from black over the loading screen.
    public void Start(bool bFade)
    {
        m_UI.Play();
        if (bFade)
        {
            Singleton<FadeManager>.Instance.FadeIn();
        }
    }

    public void Stop()
    {
        m_UI.Exit();
    }
}
