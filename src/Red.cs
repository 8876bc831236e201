/*
 * Runs the application's top-level flow as a state machine. Initialize waits for the main
 * expansion file, then goes to Menu, or, in release builds without an unlocked license, first to
 * LoadingAd, which shows an interstitial ad. Menu and Game each build a new session, forward
 * updates and GUI to it, and hand control to each other when it stops. The managers are fetched
 * only in StateInitializeEnd, so DefaultUpdate and DefaultGUI serve only the states after
 * Initialize.
 */
using System;
using UnityEngine;

using Soomla.Store;
using GoogleMobileAds.Api;

public class Red : StateGraphMB
{
    #region Member

    public GameObject[] prefabsToInstantiate;

    SceneManager scnMng;
    ResManager resMng;
    FontManager fontMng;
	SoundManager soundMng;
    FadeManager fadeMng;
    PopupManager popupMng;

	public Texture texBlack;

    StateMB Initialize;
    StateMB Menu;
    StateMB Game;
	StateMB LoadingAd;

	InterstitialAd m_interstitial = null;
	float m_adLoadTime = 0.0f;
	bool m_adLoadFailed = false;

	private GameSession gameSession;
    private MenuSession menuSession;

    /// <summary>
    /// This flag is set true once initialization finishes; it is static, so it can be read without
    /// a reference to this object.
    /// </summary>
    public static bool gameRunning = false;

    public UserInterface _ILoading;

	string expPath;
	string mainPath;
    
    #endregion
    #region Override Methods


    protected override void OnStart()
    {
        Initialize = new StateMB(this,"Initialize", StateInitializeBegin, StateInitializeUpdate, StateInitializeEnd);
		LoadingAd = new StateMB(this,"LoadingAd", StateLoadingAdBegin, StateLoadingAdUpdate, StateLoadingAdEnd, DefaultGUI);
        Menu = new StateMB(this,"Menu", StateMenuBegin, StateMenuUpdate, StateMenuEnd, StateMenuGUI);
        Game = new StateMB(this,"Game", StateGameBegin, StateGameUpdate, StateGameEnd, StateGameGUI);

        ChangeState(Initialize);
    }

    #endregion
    #region State Initialize
    void StateInitializeBegin()
	{
		expPath = GooglePlayDownloader.GetExpansionFilePath();
		if (expPath == null)
		{
			Debug.LogError("Expansion file path is null ?!");
			Application.Quit();
			return;
		}
		mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
		// Without the main file, the download is started, and StateInitializeUpdate polls each
		// frame until the path appears.
		if (mainPath == null)
		{
			GooglePlayDownloader.FetchOBB();
		} else {
			ChangeState( (Debug.isDebugBuild || Singleton<LicenseMng>.Instance.IsUnlock()) ? Menu : LoadingAd);
		}
    }

    void StateInitializeUpdate()
    {
		mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
		if (mainPath != null)
		{
			ChangeState((Debug.isDebugBuild || Singleton<LicenseMng>.Instance.IsUnlock()) ? Menu : LoadingAd);
		}
    }

    void StateInitializeEnd()
	{
        // Leaving Initialize creates the listed prefabs and sets up the shared managers that every
        // later state uses.
        Array.ForEach(prefabsToInstantiate, (GameObject go) => { Instantiate(go); });

        gameRunning = true;

        scnMng = Singleton<SceneManager>.Instance;

        resMng = Singleton<ResManager>.Instance;

		soundMng = Singleton<SoundManager>.Instance;

        fadeMng = Singleton<FadeManager>.Instance;
        fadeMng.Initialize(texBlack);

        fontMng = Singleton<FontManager>.Instance;
        fontMng.Load();

        popupMng = Singleton<PopupManager>.Instance;
        popupMng.Load();

        Singleton<LoadingManager>.Instance.SetUI(_ILoading);

        SoomlaStore.Initialize(new SoomlaStoreGoods());
    }
    #endregion
    #region State Loading Google Ad
	/// <summary>
	/// This is the per-frame work shared by the states after Initialize: it updates the sound,
	/// resource, scene and popup managers, then lets the save manager check for a save.
	/// </summary>
	void DefaultUpdate()
	{
		soundMng.Update();
		resMng.Update();
        scnMng.Update();
        popupMng.Update();

		// Check for save
		Singleton<SaveManager>.Instance.CheckForSave();
	}

	void DefaultGUI()
	{
		fadeMng.OnGUI();
		popupMng.OnGUI();
	}

	void StateLoadingAdBegin()
	{
		string strAdUnitId = "YOUR_AD_UNIT_ID";
		AdRequest.Builder builder = new AdRequest.Builder();

        if (Debug.isDebugBuild)
		{
            builder = builder.AddTestDevice("SIMULATOR").AddTestDevice("YOUR_TEST_DEVICE_ID");
		}

		m_interstitial = new InterstitialAd(strAdUnitId);
		m_interstitial.AdFailedToLoad += HandleAdFailedToLoad;
		m_interstitial.LoadAd(builder.Build());

		m_adLoadTime = 0.0f;

		LoadingManager loadMng = Singleton<LoadingManager>.Instance;
		loadMng.Start(false);
	}
	
	void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
	{
		m_adLoadFailed = true;
	}

	void StateLoadingAdUpdate()
	{
		DefaultUpdate();
		

		// The ad gets 30 seconds of accumulated frame time; a failure reported through
		// HandleAdFailedToLoad, or the timeout, moves on to the menu without showing it.
		m_adLoadTime += Time.deltaTime;

		if(m_interstitial.IsLoaded())
		{
			m_interstitial.Show();
			ChangeState(Menu);
		}
		else if(m_adLoadFailed || (m_adLoadTime > 30))
		{
            ChangeState(Menu);
		}
	}

	void StateLoadingAdEnd()
	{
		m_interstitial.Destroy();
		m_interstitial = null;
	}

    #endregion
    #region State Menu
	void StateMenuBegin()
    {
        menuSession = new MenuSession();
        menuSession.Play();
    }

    void StateMenuUpdate()
    {
        DefaultUpdate();
        menuSession.Update();

        // A stopped menu session either quits the application or starts a game.
        if (menuSession.IsStopped())
        {
            if (menuSession.bQuitting)
            {
                Application.Quit();
            }
            else
            {
                ChangeState(Game);
            }
        }
    }

    void StateMenuEnd()
    {
    }

    void StateMenuGUI()
    {
        DefaultGUI();
        menuSession.OnGUI();
    }
    #endregion
    #region State Game
	void StateGameBegin()
    {
        // Each entry into Game creates a new GameSession, and a stopped game returns to a freshly
        // built menu session.
        gameSession = new GameSession();
        gameSession.Launch(string.Empty);
    }

    void StateGameUpdate()
    {
        DefaultUpdate();
        gameSession.Update();

        if (gameSession.IsStopped())
        {
			ChangeState(Menu);
        }
    }

    void StateGameEnd()
    {
    }

    void StateGameGUI()
    {
        DefaultGUI();
        gameSession.OnGUI();
    }

    #endregion
}
