/*
 * Plays a cutscene of camera cuts, animation clips, bubble texts and timed sounds, driven by a
 * StateGraph with Intro, Play and Extro states that Update and OnGUI forward to each frame. Start
 * builds an extra clip named event whose animation events call ChangeCamera, PauseAnim, PlaySound
 * and StopSound at the listed frames, so Start must run before Play. Play resets everything to
 * iStartFrame and enters Intro, which fades the scene in through a render texture, or enters Play
 * directly. Stop either fades out through Extro or halts at once.
 */
using UnityEngine;
using System;

[Serializable]
public class Cutscene : MonoBehaviour
{
    #region Variables

    // Parameters
	public int[] ArrayFrame = new int[0];
    public int iStartFrame;
	/// <summary>
	/// Cameras are used in order, and ArrayFrame[i] is the frame where camera i hands over to
	/// camera i + 1. Start therefore reads ArrayCamera.Length - 1 entries of ArrayFrame.
	/// </summary>
	public Camera[] ArrayCamera = new Camera[1];
	public AnimationClip[] ArrayPauseAnimation;
	public AnimationClip[] ArrayLoopAnimation;
	public BubbleText[] ArrayBubbles;
	public int[] ArrayPauseFrame = new int[0];
	public int[] ArrayPlaySFXFrame = new int[0];
	/// <summary>
	/// Each entry is split on ':'. The first field is the sound passed to SoundManager and used for
	/// the bundle path in Load; the second is parsed as a bool and the third as a float. Entry i
	/// pairs with ArrayPlaySFXFrame[i].
	/// </summary>
	public string[] ArrayPlaySFXParam = new string[0];
	public int[] ArrayStopSFXFrame = new int[0];
	/// <summary>
	/// Each entry is split on ':', and the second field is parsed as a float for
	/// SoundManager.StopSound.
	/// </summary>
	public string[] ArrayStopSFXParam = new string[0];
    
    public bool isDevMode = true;
    
    // Member
    StateGraph m_SG;
	RenderTexture texRender;

    //current Camera index
    int m_iCurrentCamera;
	bool m_bPause;
	float m_fStartTime = -1;
	public Texture texPlay;
    public string strChap;
    public string strStage;

	public bool mIsFinished = false;

	/// <summary>
	/// This is the length in seconds of both the intro fade-in and the extro fade-out, and also the
	/// fade passed when Extro or Reset stop the sounds.
	/// </summary>
	readonly float m_fTimeIntro = 5.0f;

	State SIntro, SPlay, SExtro;

	CallBackCutscene m_CallBack;
    #endregion
    
    #region Unity Functions
    
    void Start ()
    {
        m_SG = new StateGraph();
        SIntro = new State(m_SG,"Intro", StateIntroBegin, StateIntroUpdate, StateIntroEnd, StateIntroGUI);
		SPlay = new State(m_SG,"Play", StatePlayBegin, StatePlayUpdate, StatePlayEnd, StatePlayGUI);
		SExtro = new State(m_SG,"Extro", StateExtroBegin, StateExtroUpdate, StateExtroEnd, StateExtroGUI);

        if(isDevMode) // Hack to test in editor with textes
        {
			FontManager fMng = Singleton<FontManager>.Instance;
			fMng.Load();

			TextManager tMng = Singleton<TextManager>.Instance;
			tMng.Load(strChap, string.Empty);
        }

		if (gameObject.animation.GetClip("event") != null)
			gameObject.animation.RemoveClip("event");

		// Add event on animation
		AnimationClip clip = new AnimationClip();
		if (ArrayCamera.Length>1)
		{
			for(int i=0;i<ArrayCamera.Length-1;i++)
			{
				AnimationEvent evt = new AnimationEvent();
				// With a clip frame rate of 60, frame 120 gives an event time of 2 s; because the
				// event clip runs at speed 0.5, that event fires about 4 s after play starts from
				// frame 0.
				evt.time = ArrayFrame[i]/clip.frameRate;
				evt.functionName = "ChangeCamera";
				
				ArrayCamera[i].targetTexture = null;
				ArrayCamera[i].enabled = false;
				
				clip.AddEvent(evt);
			}
		}

		ArrayCamera[ArrayCamera.Length-1].targetTexture = null;

		for (int i=0;i<ArrayPauseFrame.Length;i++)
		{
			AnimationEvent evt = new AnimationEvent();
			evt.time = ArrayPauseFrame[i]/clip.frameRate;
			evt.functionName = "PauseAnim";
			
			clip.AddEvent(evt);
		}

		for (int i=0;i<ArrayPlaySFXFrame.Length;i++)
		{
			AnimationEvent evt = new AnimationEvent();
			evt.time = ArrayPlaySFXFrame[i]/clip.frameRate;
			evt.functionName = "PlaySound";
			evt.stringParameter = ArrayPlaySFXParam[i];
			
			clip.AddEvent(evt);
		}

		for (int i=0;i<ArrayStopSFXFrame.Length;i++)
		{
			AnimationEvent evt = new AnimationEvent();
			evt.time = ArrayStopSFXFrame[i]/clip.frameRate;
			evt.functionName = "StopSound";
			evt.stringParameter = ArrayStopSFXParam[i];
			
			clip.AddEvent(evt);
		}

		gameObject.animation.AddClip(clip, "event");
		gameObject.animation["event"].speed = 0.5f;
		gameObject.animation["event"].layer = 5;
        
        if (isDevMode)
        {
            Play();
		}
	}

	void Update()
	{
		if (m_SG != null)
			m_SG.Update();
	}

	void OnGUI()
	{
		if (m_SG != null)
			m_SG.OnGUI();
	}

	public void SetCallback(CallBackCutscene cb)
	{
		m_CallBack = cb;
	}
    #endregion
    
	#region Public Methods

	public bool IsStopped()
	{
		return(m_SG.IsStopped());
	}

	public bool IsInIntro()
	{
		return(m_SG.GetState() == SIntro);
	}

	public void Load()
	{
		ResManager resMng = Singleton<ResManager>.Instance;
        resMng.CreateBundle(name);
		
		for (int i=0;i<ArrayPlaySFXFrame.Length;i++)
		{
			resMng.AddSoundToBundles(strStage +"/Standard/Sounds/" + ArrayPlaySFXParam[i].Split(':')[0], name);
        }
        resMng.LoadBundle(name);
	}

	public bool IsLoaded()
	{
		ResManager resMng = Singleton<ResManager>.Instance;
		return(resMng.IsLoaded(name));
	}

	public void Unload()
	{
		ResManager resMng = Singleton<ResManager>.Instance;
		resMng.Unload(name);
	}

	public bool IsUnloaded()
	{
		ResManager resMng = Singleton<ResManager>.Instance;
		return(resMng.IsUnloaded(name));
	}
    #endregion

	#region State Intro
	protected float m_fAlpha;
	protected void StateIntroBegin()
	{
		RTManager rtMng = Singleton<RTManager>.Instance;
        texRender = rtMng.GetRT(name + "_Intro");

		m_fStartTime = Time.time;
		m_fAlpha = 0.0f;

		// Sending every camera into the render texture keeps the scene off screen, so
		// StateIntroGUI can draw it with a rising alpha.
		UpdateTargetTexture(texRender);
	}

	protected void StateIntroUpdate()
	{
		// Example: 2.5 s into the 5 s intro, alpha is 0.5; past 5 s it is pinned at 1 and the
		// graph moves on to Play.
		if( (Time.time-m_fStartTime) > m_fTimeIntro)
		{
			m_fAlpha = 1.0f;

			m_SG.ChangeState(SPlay);
		}
		else
		{
			m_fAlpha = (Time.time-m_fStartTime)/m_fTimeIntro;
		}
	}

	protected void StateIntroGUI()
	{
		GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, m_fAlpha);
		GUI.DrawTexture(new Rect(0.0f, 0.0f, Screen.width, Screen.height), texRender);
		GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1.0f);
	}

	protected void StateIntroEnd()
	{
		// Cameras are sent back to the screen before the texture is released, so none of them
		// keeps rendering into a removed target.
		UpdateTargetTexture(null);

		RTManager rtMng = Singleton<RTManager>.Instance;
		rtMng.RemoveRT(ref texRender);
	}

	void UpdateTargetTexture(RenderTexture tex)
	{
		if (ArrayCamera.Length>1)
		{
			for(int i=0;i<ArrayCamera.Length-1;i++)
			{
				ArrayCamera[i].targetTexture = tex;
			}
		}
		
		ArrayCamera[ArrayCamera.Length-1].targetTexture = tex;
	}
    #endregion

	#region State Play
	protected void StatePlayBegin()
	{
		UpdateTargetTexture(null);
	}

	protected void StatePlayUpdate()
	{
		// Once finished, this state stops checking input and clips until Play calls Reset, which
		// clears the flag.
		if(mIsFinished)
			return;

		if (m_bPause)
		{
			if(Input.GetMouseButtonDown(0))
			{
				UnPauseAnim();
			}
		}
		else
		{
			// The cutscene counts as finished when none of the pause clips is still playing; with
			// no pause clips, it finishes on the first unpaused update.
			bool bFinished = true;

			foreach(AnimationClip clip in ArrayPauseAnimation)
			{
				if(animation.IsPlaying(clip.name))
				{
					bFinished = false;
				}
			}

			mIsFinished = bFinished;
		}
	}

	protected void StatePlayGUI()
	{
		GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1.0f);
		if (m_bPause)
		{
			// The play icon is a square one twelfth of the screen height, in the bottom-right
			// corner: 64 px on a 768 px screen.
			float fSize = Screen.height/12;
			GUI.DrawTexture(new Rect(Screen.width-fSize, Screen.height-fSize, fSize,fSize), texPlay);
		}
	}

	protected void StatePlayEnd()
	{

	}
    #endregion

	#region State Extro
		
	protected void StateExtroBegin()
	{
		StopAllSound(m_fTimeIntro);

		m_fStartTime = Time.time;

		RTManager rtMng = Singleton<RTManager>.Instance;
		texRender = rtMng.GetRT(name + "_Extro");

		UpdateTargetTexture(texRender);

		m_fAlpha = 1.0f;
	}
	
	protected void StateExtroUpdate()
	{
		// Alpha falls from 1 to 0 over the same span as the intro, and then the graph stops; the
		// clamp keeps it from going negative.
		if( (Time.time-m_fStartTime) > m_fTimeIntro)
		{
			m_SG.StopState();

			m_fAlpha = 0.0f;
		}
		else
		{
			m_fAlpha = 1.0f-(Time.time-m_fStartTime)/m_fTimeIntro;
		}

		if( m_fAlpha < 0.0f)
		{
			m_fAlpha = 0.0f;
		}
	}
	
	protected void StateExtroGUI()
	{
		GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, m_fAlpha);
		GUI.DrawTexture(new Rect(0.0f, 0.0f, Screen.width, Screen.height), texRender);
		GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1.0f);
	}
	
	protected void StateExtroEnd()
	{
		UpdateTargetTexture(null);
		
		RTManager rtMng = Singleton<RTManager>.Instance;
		rtMng.RemoveRT(ref texRender);
	}
    #endregion
	
	#region Private Methods
	void Reset()
	{
		StopAllSound(m_fTimeIntro);

		foreach (Camera cam in ArrayCamera)
		{
			cam.enabled = false;
		}

        // Camera 0 is enabled, then one cut is applied for each ArrayFrame entry at or before
        // iStartFrame. Example: frames {100, 300} with start frame 150 leave camera 1 on.
        m_iCurrentCamera = 0;
        ArrayCamera[m_iCurrentCamera].enabled = true;

		foreach(int frame in ArrayFrame)
		{
			if(frame <= iStartFrame)
			{
				ChangeCamera();
			}
		}

		// Each pause clip, then each loop clip, gets its own layer counting up from 1, so Play on
		// one clip does not stop the others on a shared layer.
		int iAnimClipLayer = 1;
        foreach (AnimationClip clip in ArrayPauseAnimation)
        {
			gameObject.animation[clip.name].layer = iAnimClipLayer;
            gameObject.animation[clip.name].time = iStartFrame/clip.frameRate;
			gameObject.animation[clip.name].speed = 1.0f;

			gameObject.animation.Play(clip.name);
			
			iAnimClipLayer++;
        }

		foreach (AnimationClip clip in ArrayLoopAnimation)
		{
			gameObject.animation[clip.name].layer = iAnimClipLayer;
			gameObject.animation.Play(clip.name);
			
			iAnimClipLayer++;
		}

		gameObject.animation["event"].time = iStartFrame/60.0f;
		// A stop while paused left the event clip at speed 0; a replay runs it at its rate again.
		gameObject.animation["event"].speed = 0.5f;
		gameObject.animation.Play("event");

		foreach (BubbleText bubble in ArrayBubbles)
			bubble.Play();

		m_bPause = false;
		mIsFinished = false;
	}
    #endregion
	
	#region Public Methods

	public void Play(bool bIntro = false)
	{
		if (bIntro)
		{
			SoundManager sndMng = Singleton<SoundManager>.Instance;
			// Entering through the intro mutes all sounds with MuteAllAndStore, which Stop with an
			// extro undoes through Restore with the same argument.
			sndMng.MuteAllAndStore(5);
		}

		Reset();

		if (bIntro)
			m_SG.ChangeState(SIntro);
		else
			m_SG.ChangeState(SPlay);
	}

	public void Stop(bool bExtro = false)
	{
		if (bExtro)
		{
			SoundManager sndMng = Singleton<SoundManager>.Instance;
			sndMng.Restore(5);
		}

		if (bExtro)
			m_SG.ChangeState(SExtro);
		else
			StopImmediate();
	}

	void StopImmediate()
	{
		m_SG.StopState();
		
		animation.Stop();

		StopAllSound(1.0f);
	}

	void StopAllSound(float fFade)
	{
		foreach(string strSnd in ArrayPlaySFXParam)
		{
			SoundManager sndMng = Singleton<SoundManager>.Instance;
			sndMng.StopSound(strSnd.Split(':')[0], fFade);
		}
	}

	/// <summary>
	/// Each call moves to the next camera; the ArrayFrame animation events and the catch-up loop in
	/// Reset are what call it.
	/// </summary>
	public void ChangeCamera()
	{
		ArrayCamera[m_iCurrentCamera].enabled = false;

		m_iCurrentCamera++;
		ArrayCamera[m_iCurrentCamera].enabled = true;
	}

	public bool IsPaused()
	{
		return m_bPause;
	}

	/// <summary>
	/// Freezes the pause clips and the event clip, so no later event fires, while loop clips keep
	/// playing; StatePlayUpdate then waits for a left click to resume.
	/// </summary>
	public void PauseAnim()
	{
		m_bPause = true;
		foreach (AnimationClip clip in ArrayPauseAnimation)
		{
			gameObject.animation[clip.name].speed = 0;
		}

		foreach (BubbleText bubble in ArrayBubbles)
			bubble.Pause();

		gameObject.animation["event"].speed = 0;
    }
    
	public void UnPauseAnim()
	{
		m_bPause = false;
		foreach (AnimationClip clip in ArrayPauseAnimation)
			gameObject.animation[clip.name].speed = 1;

		foreach (BubbleText bubble in ArrayBubbles)
			bubble.UnPause();

		gameObject.animation["event"].speed = 0.5f;
	}

	public void SendCallBack(string strMessage)
	{
		if (m_CallBack != null)
		{
			m_CallBack(name, strMessage);
		}
	}

	public void PlaySound(string strParam)
	{
        if (isDevMode)
            return;

		string[] strParams = strParam.Split(':');

		SoundManager sndMng = Singleton<SoundManager>.Instance;
		sndMng.PlaySound(strParams[0], bool.Parse(strParams[1]), float.Parse(strParams[2]), 0);
	}

	public void StopSound(string strParam)
	{
        if (isDevMode)
            return;

		string[] strParams = strParam.Split(':');
		
		SoundManager sndMng = Singleton<SoundManager>.Instance;
		sndMng.StopSound(strParams[0], float.Parse(strParams[1]));
	}

	public bool IsFinished()
	{
		return mIsFinished;
	}
	#endregion
}
