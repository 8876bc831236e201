using UnityEngine;

/// <summary>
/// A screen: Play shows it and runs Intro then Wait; Exit ends it, hides it and stops its graph. It is stopped until
/// played; its states are made in Awake, so it can be played before its Start.
/// </summary>
public class UserInterface : StateGraphMB
{
    public Camera renderCamera;

    protected StateMB Intro;
    protected StateMB Wait;

    void Awake()
    {
        Intro = new StateMB(this, "Intro", StateIntroBegin, null, null);
        Wait = new StateMB(this, "Wait", OnWaitBegin, OnWaitUpdate, null);
    }

    public void SetActive(bool bActive)
    {
        gameObject.SetActive(bActive);
    }

    public void Play()
    {
        SetActive(true);
        ChangeState(Intro);
    }

    public void Exit()
    {
        StopState();
        SetActive(false);
    }

    public virtual void StateIntroBegin()
    {
        ChangeState(Wait);
    }

    protected virtual void OnWaitBegin() { }

    protected virtual void OnWaitUpdate() { }
}
