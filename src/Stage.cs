/*
 * Drives one level through its life as a state graph. Load enters Loading, which loads resources,
 * the level and common scenes and the dialogs, then parks in Waiting until LaunchLevel or Play
 * enters Level. From Level the stage moves to Dialog, HUD, Cutscene, Reward, Movie or Paywall, and
 * Unload releases everything before stopping the graph. Subclasses script a level by overriding
 * the virtual hooks and calling the protected launch methods. Play time counts in Level and
 * Dialog; at ten minutes without an unlocked license it diverts to a paywall that resumes the
 * interrupted state after purchase.
 */
using System.Collections.Generic;
using UnityEngine;

public class Stage : StateGraph
{
    private string m_strDialog;
    private string m_strMovie;
    /// <summary>
    /// Seconds played, persisted under the "PlayTime" save key; see TimedStateBegin and
    /// TimedStateEnd.
    /// </summary>
    private float m_playTime;
    /// <summary>
    /// The Level or Dialog state that the paywall interrupted; it is restored once the license is
    /// unlocked.
    /// </summary>
    private State m_previousState;
    /// <summary>
    /// Set just before switching to Paywall and cleared only by TimedStateUpdate. It is therefore
    /// still set when Dialog is re-entered from the paywall, so the Dialog handlers pause the
    /// dialog instead of launching or stopping it.
    /// </summary>
    private bool m_goingThroughPaywall;

    protected State Loading;
    protected State Waiting;
    protected State Unloading;
    protected State Level;
    protected State Cutscene;
    protected State Dialog;
    protected State DialogInGame;
	protected State HUD;
    protected State Reward;
    protected State Movie;
    protected State Paywall;

    protected string m_strLevel;

    /// <summary>
    /// Optional shared resource and text set. When it is empty, every load, check and unload of it
    /// is skipped.
    /// </summary>
    protected string m_strCommonName = string.Empty;
    protected string m_strNextLevel;
    protected string m_strPreviousLevel;
    protected string m_strName;
	private string m_strCutscene;

    protected GameObject m_RootLevel;
    protected LevelBase m_Level;
    private List<StageAction> m_lstAction;
    /// <summary>
    /// Names of dialogs loaded with the stage and unloaded with it; loading doesn't finish until
    /// each one reports loaded.
    /// </summary>
    protected readonly List<string> m_aDialog = new List<string>();

    protected string m_strAmbienceSFX;
    protected string m_strAmbienceMusic;

    /// <summary>
    /// True until the first entry into Level, which plays the intro; later entries skip it.
    /// </summary>
    protected bool m_playIntroLevel = true;
    protected GameSession m_gameSession;

	//All paywall stuff
	Texture m_paywall;
	Texture m_paywallFB;
	Rect m_rectPaywallBG;
	Rect m_rectPaywallClose;
	Rect m_rectRestore;
	Rect m_rectFacebook;
	Rect m_rectBuy;

	/// <summary>
	/// A click handler may set this to silence the click sound for that one click;
	/// OnInteractiveObjectClick clears it afterwards.
	/// </summary>
	protected bool m_bCancelClickSound = false;

	public string strName { get { return m_strName; } }

	public Stage(GameSession gameSession)
    {
        m_gameSession = gameSession;

        Waiting = new State(this, "Waiting", StateWaitingBegin, StateWaitingUpdate, StateWaitingEnd, null);
        // Level alone is a StateP, adding handlers that pause the level and resume it with Play,
        // plus a GUI handler.
        Level = new StateP(this, "Level", StateLevelBegin, StateLevelUpdate, StateLevelEnd, StateLevelBeginPause, StateLevelEndPause, StateLevelGUI);
        Loading = new State(this, "Loading", StateLoadingBegin, StateLoadingUpdate, StateLoadingEnd, null);
        Unloading = new State(this, "Unloading", StateUnloadingBegin, StateUnloadingUpdate, StateUnloadingEnd, null);
		Cutscene = new State(this, "Cutscene", StateCutsceneBegin, StateCutsceneUpdate, StateCutsceneEnd, null);
        DialogInGame = new State(this, "DialogInGame", StateDialogInGameBegin, StateDialogInGameUpdate, StateDialogInGameEnd, null);
        Dialog = new State(this, "Dialog", StateDialogBegin, StateDialogUpdate, StateDialogEnd, null);
        HUD = new State(this, "HUD", StateHUDBegin, StateHUDUpdate, StateHUDEnd, null);
        Reward = new State(this, "Reward", StateRewardBegin, StateRewardUpdate, StateRewardEnd, null);
        // Movie has no end handler here; PlayMovie fills m_End with the caller's callback.
        Movie = new State(this, "Movie", StateMovieBegin, StateMovieUpdate, null, StateMovieGUI);
        Paywall = new State(this, "Paywall", StatePaywallBegin, StatePaywallUpdate, StatePaywallEnd, StatePaywallGUI);

		// EndDemo is added to the dialogs loaded with the stage. When it ends as an in-game
		// dialog, OnDialogInGameEnd ends the session.
		m_aDialog.Add("EndDemo");

		m_rectPaywallBG = new Rect( 0, 0, 
		                           Screen.width, Screen.height);

		// Button areas are fractions of the screen size, taken once at construction. On a 1024x768
		// screen the close button sits at about (957, 16) and is about 52 by 46 pixels.
		m_rectPaywallClose =  new Rect(  0.9345f * Screen.width, 
		                               0.0208f * Screen.height,
		                               0.0507f * Screen.width,
		                               0.0598f * Screen.height);
		
		m_rectRestore = new Rect(0.0283f * Screen.width, 
		                         0.9192f * Screen.height,
		                         0.1660f * Screen.width,
		                         0.0598f * Screen.height);
		
		m_rectFacebook = new Rect(0.2710f * Screen.width, 
		                          0.8190f * Screen.height,
		                          0.2792f * Screen.width,
		                          0.0846f * Screen.height);
		
		m_rectBuy = new Rect(0.7002f * Screen.width, 
		                     0.8072f * Screen.height,
		                     0.2851f * Screen.width,
		                     0.1172f * Screen.height);
	}

    #region overloadable methods from parent

    protected virtual void OnLevelBegin() { }
    protected virtual void OnLevelUpdate() { }
    protected virtual void OnLoadingBegin() { }
    protected virtual void OnLevelEnd() { }

    public virtual void OnMinigamePlay(string mgName) { }
    public virtual void OnMinigameSignal(string mgName, string signal) { }
    public virtual void OnMinigameQuit(string mgName) { }
    public virtual void OnMinigameSucceded(string mgName) { }
	public virtual void OnMinigamePreSucceded(string mgName) { }
	public virtual void OnMinigamePreQuit(string mgName) { }

    protected virtual void OnDialogBegin(string strDialog)
    {
    }

    protected virtual void OnDialogInGameEnd(string strDialog)
    {
        StopDialogInGame(strDialog);
		if(strDialog == "EndDemo")
			Stop();
    }


    protected virtual void OnDialogEnd(string strDialog)
    {
        StopDialog(strDialog);
    }

	protected virtual void OnInteractiveDialogSucceded(string strDialog, int nbFail)
    {
    }

	protected virtual void OnInteractiveDialogFailed(string strDialog, int nbFail)
    {
    }

	protected virtual void OnCutsceneBegin(string strDialog){}
	protected virtual void OnCutsceneUpdate(string strCutscene){}
	protected virtual void OnCutsceneMessage(string strCutscene, string strMessage){}
	protected virtual void OnCutsceneEnd(string strDialog){}

    protected virtual void OnActionBegin(string strDialog) { }
    protected virtual void OnActionEnd(string strAct) { }

    protected virtual void OnHUDEnd(string strName, int iAnswer) { }

    //Called when we get an object in inventory
    public virtual void OnGetObject(string strName) { }

    public virtual void OnChangeCamera(string strCamera) { }

    public void OnInteractiveObjectClick(GameObject objClick)
    {
		// Clicks are handled only while in Level; in any other state they are dropped without a
		// sound.
		if(m_State == Level)
		{
            _OnInteractiveObjectClick(objClick);
			if (!m_bCancelClickSound)
			{
				SoundManager.Instance.PlaySound("Click");
			}
			else
			{
				m_bCancelClickSound = false;
			}
		}
    }

	protected virtual void _OnInteractiveObjectClick(GameObject objClick) { }

    #endregion

    #region overloadable get/set

	protected virtual int GetStep()
    {
		return 0;
	}

	protected virtual int[] GetTriggers()
    {
        return null;
    }

	protected virtual void SetStep(int iStep)
    {
	}

	protected virtual void SetTriggers(int[] iTriggers)
    {	
	}

    #endregion

    #region state methods

	//interface function laucnhed when changing stages
	public void Load()
    {
		ChangeState(Loading);
	}

	//called while doing update to know if the resources are all loaded or not
	public bool IsLoaded()
    {
		return (GetState() == Waiting);
	}

	//Launch the level after all resources have loaded
	public void LaunchLevel()
    {
		ChangeState(Level);
	}

	//To know if the level has been destroyed or not
	public bool IsUnloaded()
    {
		return IsStopped();
	}

	//Unload everything
	public void Unload()
    {
		ChangeState(Unloading);
	}

    /// <summary>
    /// Each channel is touched only when it is requested and its name is set, so for a stage
    /// without ambience names these calls do nothing.
    /// </summary>
    protected void PlayAmbiance(bool bSFX = true, bool bMusic = true, float fFade = 3f, float fVolume = 1f)
    {
        if (bSFX && m_strAmbienceSFX != null)
		{
            SoundManager.Instance.PlaySound(m_strAmbienceSFX, true, fVolume, fFade);
		}

        if (bMusic && m_strAmbienceMusic != null)
        {
            SoundManager.Instance.PlaySound(m_strAmbienceMusic, true, fVolume, fFade);
        }
    }

    protected void StopAmbiance(bool bSFX = true, bool bMusic = true, float fFade = 3f)
    {
        if (bSFX && m_strAmbienceSFX != null)
        {
            SoundManager.Instance.StopSound(m_strAmbienceSFX, fFade);
        }

        if (bMusic && m_strAmbienceMusic != null)
        {
            SoundManager.Instance.StopSound(m_strAmbienceMusic, fFade);
        }
    }

    protected void StopImmediateAmbiance(bool bSFX = true, bool bMusic = true)
    {
        if (bSFX && m_strAmbienceSFX != null)
        {
            SoundManager.Instance.StopSound(m_strAmbienceSFX);
        }

        if (bMusic &&  m_strAmbienceMusic != null)
        {
            SoundManager.Instance.StopSound(m_strAmbienceMusic);
        }
    }

    /// <summary>
    /// Mute and unmute fade the ambience volume to 0 or 1 rather than stopping it, so it can be
    /// brought back.
    /// </summary>
    protected void MuteAmbiance(bool bSFX = true, bool bMusic = true, float fFade = 3f)
    {
        ChangeVolumeAmbiance(0f, fFade, bSFX, bMusic);
    }

    protected void UnmuteAmbiance(bool bSFX = true, bool bMusic = true, float fFade = 3f)
    {
        ChangeVolumeAmbiance(1f, fFade, bSFX, bMusic);
    }

    protected void ChangeVolumeAmbiance(float fVolume, float fFade = 3f, bool bSFX = true, bool bMusic = true)
    {
        if (bSFX && m_strAmbienceSFX != null)
        {
            SoundManager.Instance.ChangeVolume(m_strAmbienceSFX, fVolume, fFade);
        }

        if (bMusic && m_strAmbienceMusic != null)
        {
            SoundManager.Instance.ChangeVolume(m_strAmbienceMusic, fVolume, fFade);
        }
    }

    #endregion

    /// <summary>
    /// m_Level is set during Loading, so this must follow IsLoaded returning true.
    /// </summary>
    public virtual void Play()
    {
        PlayAmbiance();
        LaunchLevel();
    }

    #region methods

    public virtual void ClueAnalysed(string clueKey) { }
	public virtual void NotepadLeft() { }

    protected void LaunchDialog(string strDialog)
    {
        m_strDialog = strDialog;
        ChangeState(Dialog);
    }

	/// <summary>
	/// Unlike LaunchDialog, this leaves the state unchanged. It only pauses the level, and
	/// OnDialogInGameEnd unpauses it when the dialog finishes. No success or failure callbacks are
	/// passed.
	/// </summary>
	public void LaunchDialogInGame(string strDialog)
    {
        m_Level.Pause(true);
        DialogManager.Instance.LaunchDialog(strDialog, OnDialogInGameEnd, null, null, OnCutsceneMessage);
	}


	protected void StopDialogInGame(string strDialog)
    {
        m_Level.UnPause();
    }

    protected void StopDialog(string strDialog)
    {
        ChangeState(Level);
    }


	protected void LaunchCutscene(string strCutscene, bool bIntro = false)
    {
		m_strCutscene = strCutscene;
		ChangeState(Cutscene);
	}

	protected void StopCutscene(string strCutscene)
    {
		// A wrong name leaves the cutscene running and the state unchanged; only a warning is
		// logged.
		if(m_strCutscene == strCutscene)
        {
            ChangeState(Level);
        }
        else
        {
			Debug.LogWarning("StopCutscene : " + strCutscene + " isn't the current cutscene");
        }
	}

	/// <summary>
	/// Every popup variant sends the answer to OnHUDEnd and enters HUD. StopHUD closes the popup
	/// and returns to Level.
	/// </summary>
	protected void LaunchPopup(string strText, Vector2 v)
    {
		PopupManager.Instance.LaunchPopUp(strText, m_strName, OnHUDEnd, v);
		ChangeState(HUD);
	}
	protected void LaunchPopup(string strText)
    {
		PopupManager.Instance.LaunchPopUp(strText, m_strName, OnHUDEnd);
		ChangeState(HUD);
	}

	protected void LaunchPopupYesNo(string strText, Vector2 v)
    {
		PopupManager.Instance.LaunchPopUpYesNo(strText, m_strName, OnHUDEnd, v);
		ChangeState(HUD);
	}
	protected void LaunchPopupYesNo(string strText)
    {
		PopupManager.Instance.LaunchPopUpYesNo(strText, m_strName, OnHUDEnd);
		ChangeState(HUD);
	}

	protected void LaunchPopupCustom(string strText, Vector2 v, string[] strAnswer)
    {
		PopupManager.Instance.LaunchPopUpCustom(strText, m_strName, OnHUDEnd, strAnswer, v);
		ChangeState(HUD);
	}
	protected void LaunchPopupCustom(string strText, string[] strAnswer)
    {
        PopupManager.Instance.LaunchPopUpCustom(strText, m_strName, OnHUDEnd, strAnswer);
		ChangeState(HUD);
	}

	protected void StopHUD(string strPopup)
    {
        PopupManager.Instance.ExitPopUp(strPopup);
        ChangeState(Level);
    }

	protected void LaunchTutorial(string strTuto)
    {
    }

    /// <summary>
    /// The callback goes into Movie's end slot, replacing whatever an earlier call left there; null
    /// leaves Movie with no end handler.
    /// </summary>
    protected void PlayMovie(string movieName, StateMethod onMovieEnd = null)
    {
		Movie.m_End = onMovieEnd;
		m_strMovie = movieName;
        ChangeState(Movie);
    }
	#endregion

	#region easy methods

	/// <summary>
	/// Queues action to run once, on the first Update more than fTime seconds after this call. For
	/// example, WaitAndDo(2, f) at time 10 runs f on the first frame after time 12.
	/// </summary>
	protected void WaitAndDo(float fTime, ActionMethod action)
    {
        if (m_lstAction == null)
        {
			m_lstAction = new List<StageAction>();
		}
			
		m_lstAction.Add(new StageAction(fTime, action));
	}

	#endregion

    public override void Update()
    {
		// A copy is walked, so an action may add another one; a finished action is removed after
		// the walk (one a frame).
		if (m_lstAction != null)
		{
			StageAction finished = null;
            foreach (StageAction action in m_lstAction.ToArray())
			{
				action.Update();
				if (action.IsStopped())
				{
					finished = action;
				}
			}
			if (finished != null)
			{
				m_lstAction.Remove(finished);
			}
		}

        base.Update();
    }

    public override void Pause(bool bPause)
    {
        base.Pause(bPause);
    }

	bool bSceneLoaded;
	/// <summary>
	/// True when every dialog in m_aDialog reports loaded, and at once when the list is empty.
	/// </summary>
	bool IsDialogLoaded()
    {
        foreach (string dialog in m_aDialog)
        {
            if (!DialogManager.Instance.IsDialogLoaded(dialog))
            {
                return false;
            }
        }
        return true;
    }

    #region states

    private void StateLoadingBegin()
    {
        OnLoadingBegin();

        // Starts the loads; StateLoadingUpdate polls for completion every frame.
        ResManager.Instance.Load(m_strName);
		if (m_strCommonName != string.Empty)
        {
			ResManager.Instance.Load(m_strCommonName);
		}

		SceneManager.Instance.LoadScene(m_strLevel, true);
        SceneManager.Instance.LoadScene("LevelCommon", true);

		// Reset so the post-load setup in StateLoadingUpdate runs exactly once per load.
		bSceneLoaded = false;
	}

	private void StateLoadingUpdate()
    {
		// Setup waits for the stage resources, the common resources if any, and the scene loads.
		// bSceneLoaded then stops it from repeating.
		if (ResManager.Instance.IsLoaded(m_strName))
        {
			if (m_strCommonName == string.Empty || ResManager.Instance.IsLoaded(m_strCommonName))
            {
                if (!SceneManager.Instance.IsLoading() && !bSceneLoaded)
                {
                    // Every child of LevelCommon is deactivated except those carrying BuyMng,
                    // which the paywall uses. Both LevelCommon and the level root must exist, or
                    // the lookups return null and the setup throws.
                    GameObject common = GameObject.Find("LevelCommon");
                    foreach (Transform t in common.transform)
                    {
                        if (t.GetComponent<BuyMng>() != null)
                            continue;
                        t.gameObject.SetActive(false);
                    }

                    bSceneLoaded = true;
                    DialogManager.Instance.Initialize();

                    // The level root is found as a top-level object named like the scene; its
                    // LevelBase may sit on the root or on a child.
                    m_RootLevel = GameObject.Find("/" + m_strLevel);
                    m_Level = m_RootLevel.GetComponent<LevelBase>();
                    if (m_Level == null)
                    {
                        m_Level = m_RootLevel.GetComponentInChildren<LevelBase>();
                    }

                    //Dialog to load
                    foreach (string dialog in m_aDialog)
                    {
                        DialogManager.Instance.LoadDialog(dialog);
                    }
                }
            }
        }

        // Leaving for Waiting runs StateLoadingEnd, which needs m_Level from the setup above.
        if (bSceneLoaded && IsDialogLoaded())
        {
            ChangeState(Waiting);
        }
    }

	private void StateLoadingEnd()
    {
        TextManager.Instance.Load(m_strName);
		if (m_strCommonName != string.Empty)
		{
            TextManager.Instance.Load(m_strCommonName);
		}

		// The level is bound to this stage before OnLevelAdded runs, so subclass hooks can use it.
		m_Level.SetStage(this);

		OnLevelAdded();

        SetStep(0);
		// The initial trigger state is a one-element array holding 0.
		SetTriggers(new int[1]);

		m_paywall = ResManager.Instance.GetTexture("Paywall");
		m_paywallFB = ResManager.Instance.GetTexture("Paywall_FB");
	}

	protected virtual void OnLevelAdded()
    {
    }

	private void StateWaitingBegin()
    {
    }

	private void StateWaitingUpdate()
    {
    }

	private void StateWaitingEnd()
    {
    }

    private void StateLevelBeginPause()
    {
        m_Level.Pause(true);
    }

    private void StateLevelEndPause()
    {
        m_Level.Play();
    }

    /// <summary>
    /// Play time is reloaded from the save on each entry into Level or Dialog, so the counter
    /// carries across states and sessions.
    /// </summary>
    private void TimedStateBegin()
    {
        m_playTime = SaveManager.Instance.GetSavedData("PlayTime");
    }

    private void TimedStateUpdate()
    {
        // Cleared every timed frame, so the flag stays set only after a paywall switch.
        m_goingThroughPaywall = false;
        if (!m_Level.IsPaused())
        {
            m_playTime += Time.deltaTime;
        }

        // Ten minutes. For example, with 590 seconds saved, ten more seconds of unpaused play
        // switch to Paywall and remember Level or Dialog as the state to return to.
        float timeOut = 10.0f * 60.0f;
        if (!LicenseMng.Instance.IsUnlock() && m_playTime >= timeOut)
        {
            m_previousState = GetState();
            m_goingThroughPaywall = true;
            ChangeState(Paywall);
        }
    }

    private void TimedStateEnd()
    {
        // Saved as whole seconds, so 123.9 is stored as 123 and the fraction is lost on each save.
        SaveManager.Instance.SaveData("PlayTime", Mathf.FloorToInt(m_playTime), true);
    }

    private void StateLevelBegin()
    {
        // On the first entry the intro plays and OnLevelBegin waits for OnIntroAnimEnd. On later
        // entries, such as returning from a dialog, OnLevelBegin runs at once.
        m_Level.Play(m_playIntroLevel);
        if (m_playIntroLevel)
        {
            m_playIntroLevel = false;
        }
        else
        {
            OnLevelBegin();
        }

        // The notepad and HUD components are enabled only while in Level; StateLevelEnd disables
        // them again.
        Notepad notepad = m_Level.gameObject.GetComponent<Notepad>();
        if (notepad != null)
        {
            notepad.enabled = true;
        }

        HUD hud = m_Level.gameObject.GetComponent<HUD>();
        if (hud)
        {
            hud.enabled = true;
        }

        TimedStateBegin();
    }

    public virtual void OnIntroAnimEnd()
    {
        OnLevelBegin();
    }

    public virtual void OnExtroAnimEnd()
    {
    }

    public virtual void onAnimationStateEnd(string animName)
    {
    }

	private void StateLevelUpdate()
    {
        OnLevelUpdate();
        TimedStateUpdate();
    }

    private void StateLevelGUI()
    {
    }

	private void StateLevelEnd()
    {
		Notepad notepad = m_Level.gameObject.GetComponent<Notepad>();
		if (notepad != null)
		{
			notepad.enabled = false;
		}

		HUD hud = m_Level.gameObject.GetComponent<HUD>();
		if (hud)
		{
			hud.enabled = false;
		}
        
        // When m_StateBegin is Unloading, the level's pause state is not touched.
        if (m_StateBegin != Unloading)
        {
            //Pause if DialogInGame or HUD, else leave it play
            m_Level.Pause(m_StateBegin == DialogInGame || m_StateBegin == HUD);
        }

        TimedStateEnd();
		OnLevelEnd();
	}

    protected void LaunchReward(string strNextLevel)
    {
		m_strNextLevel = strNextLevel;
		ChangeState(Reward);
    }

    /// <summary>
    /// The reward fades the level's render texture out. OnRewardEnd fades it back and hands over to
    /// the next stage through the game session, which is the only way this state is left.
    /// </summary>
    private void StateRewardBegin()
    {
        m_Level.FadeRenderTexture(LevelBase.MG_FADE_END);
        IReward.Instance.LaunchMgReward(OnRewardEnd);
    }

	private void OnRewardEnd()
    {
        m_Level.FadeRenderTexture(LevelBase.MG_FADE_START);
        m_gameSession.GoToStage(m_strNextLevel);
    }

	private void StateRewardUpdate()
    {
    }

	private void StateRewardEnd()
    {
    }

	private void StateHUDBegin()
    {
	}

	private void StateHUDUpdate()
    {
    }

	private void StateHUDEnd()
    {
    }

	private void StateDialogInGameBegin()
    {
	}

	private void StateDialogInGameUpdate()
    {
    }

    private void StateDialogInGameEnd()
    {
	}

	private void StateCutsceneBegin()
    {
		// The cutscene reports its end and its messages to the overridable hooks; leaving the
		// state stops it by name.
		CutsceneManager.Instance.PlayCutscene(m_strCutscene, OnCutsceneEnd, OnCutsceneMessage);
	}

	private void StateCutsceneUpdate()
    {
		OnCutsceneUpdate(m_strCutscene);
    }

    private void StateCutsceneEnd()
    {
		CutsceneManager.Instance.StopCutscene(m_strCutscene);
	}

    private void StateDialogBegin()
    {
        // Dialog time counts towards the paywall just like Level time.
        TimedStateBegin();
        if (!m_goingThroughPaywall)
        {
            DialogManager.Instance.LaunchDialog(m_strDialog, OnDialogEnd, OnInteractiveDialogSucceded, OnInteractiveDialogFailed, OnCutsceneMessage);
        }
        else
        {
            DialogManager.Instance.PauseDialog(m_strDialog);
        }
    }

	private void StateDialogUpdate()
    {
        TimedStateUpdate();
    }

	private void StateDialogEnd()
    {
        // Leaving for the paywall pauses the dialog rather than stopping it; any other exit stops
        // it.
        if (!m_goingThroughPaywall)
        {
            DialogManager.Instance.StopDialog(m_strDialog);
        }
        else
        {
            DialogManager.Instance.PauseDialog(m_strDialog, true);
        }
        TimedStateEnd();
    }

    private void StateMovieBegin()
    {
        Handheld.PlayFullScreenMovie(m_strMovie + ".mp4", Color.black, FullScreenMovieControlMode.Hidden);
    }

    private void StateMovieUpdate()
    {
        // Movie lasts only until its first update, which switches straight back to Level.
        ChangeState(Level);
    }

    private void StateMovieGUI()
    {
    }

    private void StateUnloadingBegin()
    {
        // Clears any pause before teardown.
        Pause(false);

        if (m_strCommonName != string.Empty)
        {
			TextManager.Instance.Remove(m_strCommonName);
            ResManager.Instance.Unload(m_strCommonName);
		}

		TextManager.Instance.Remove(m_strName);
        ResManager.Instance.Unload(m_strName);

        SoundManager.Instance.Stop();
        PopupManager.Instance.Stop();

		m_Level.Unload();
        SceneManager.Instance.UnloadScene(m_strLevel);
        SceneManager.Instance.UnloadScene("LevelCommon");

        // We unload dialogs
        foreach (string dialog in m_aDialog)
        {
            DialogManager.Instance.UnloadDialog(dialog);
        }
    }

	/// <summary>
	/// IsUnloaded reports the graph as stopped once both resource sets report unloaded.
	/// </summary>
	private void StateUnloadingUpdate()
    {
        if (ResManager.Instance.IsUnloaded(m_strName))
		{
			if (m_strCommonName == string.Empty || ResManager.Instance.IsUnloaded(m_strCommonName))
            {
				StopState();
            }
		}
    }

    private void StateUnloadingEnd()
    {
    }

    private void StatePaywallBegin()
    {
        // The level stays paused under the paywall until StatePaywallEnd unpauses it.
        m_Level.Pause(true);
    }

    private void StatePaywallUpdate()
    {
        // Returns to the interrupted state only once the license is unlocked and no purchase flow
        // is running.
        if (LicenseMng.Instance.IsUnlock() && BuyMng.Instance.IsStopped())
        {
            ChangeState(m_previousState);
        }
    }

    private void StatePaywallEnd()
    {
        m_Level.UnPause();
    }

    private void StatePaywallGUI()
    {
        // Nothing is drawn while a purchase or restore is in progress.
        if (!BuyMng.Instance.IsStopped())
        {
            return;
        }
		bool isFirst = true;

		GUI.DrawTexture(m_rectPaywallBG, isFirst ? m_paywall : m_paywallFB);

		// The buttons are invisible hit areas over the paywall picture. Close ends the whole
		// session, restore launches BuyMng with an empty product, and buy launches the license
		// product.
		if (GUI.Button(m_rectPaywallClose, string.Empty, GUIStyle.none))
        {
            Stop();
        }

		if (GUI.Button(m_rectRestore, string.Empty, GUIStyle.none))
        {
            BuyMng.Instance.Launch(string.Empty);
		}

		if (GUI.Button(m_rectBuy, string.Empty, GUIStyle.none))
        {
            BuyMng.Instance.Launch(LicenseMng.Instance.PRODUCT);
        }
    }

    #endregion

    /// <summary>
    /// Ends the whole game session, not just this stage.
    /// </summary>
    public void Stop() 
	{
		m_gameSession.Stop();
	}

    protected void Save(int iStep)
    {
    }
}

/// <summary>
/// One-shot timer behind WaitAndDo.
/// </summary>
public class StageAction
{
	float m_fTime;
	float m_fStartTime;
	ActionMethod	m_Action;
	bool m_bStop = false;

	public StageAction(float fTime, ActionMethod action)
	{
		m_fTime = fTime;
		m_Action = action;
		// Timing starts at construction, which is when WaitAndDo is called.
		m_fStartTime = Time.time;
		m_bStop = false;
	}

	public void Update()
	{
		if (!m_bStop)
		{
			// The comparison is strict, so with fTime 0 the action runs on the next frame at the
			// earliest, since Time.time doesn't change within a frame.
			if ((Time.time - m_fStartTime) > m_fTime)
			{
				// Marked stopped before the call, so the action runs only once even if it throws
				// or triggers another update.
				m_bStop = true;
				m_Action();
			}
		}
	}

	public bool IsStopped()
	{
		return m_bStop;
	}
}
