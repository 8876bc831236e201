/*
 * Builds a one-clip cutscene by hand and checks its timing against the 30 fps frame numbers it is
 * given. The checks cover camera cuts, a pause that waits for a tap, sound start and stop frames,
 * bubble animations, intro and outro fades, and ending through a stage. Each test resets the host
 * first, so every call to Build gives a fresh Cut and a new Pump.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CutsceneTests
{
	class Cut : Cutscene
	{
		public float Alpha { get { return m_fAlpha; } }
	}

	// Red's manager updates.
	class Pump : MonoBehaviour
	{
		void Update() { ResManager.Instance.Update(); SoundManager.Instance.Update(); }
	}

	class CutStage : Stage
	{
		public List<string> log = new List<string>();
		/// <summary>
		/// The stage has no session; it gets a level object with a camera of its own and attaches
		/// itself to it before any cutscene is launched.
		/// </summary>
		public CutStage() : base(null)
		{
			m_Level = new GameObject("Level").AddComponent<LevelBase>();
			m_Level.mainCamera = m_Level.gameObject.AddComponent<Camera>();
			m_Level.SetStage(this);
		}
		public void Launch(string s) { LaunchCutscene(s); }
		public void Stop(string s) { StopCutscene(s); }
		protected override void OnCutsceneMessage(string c, string m) { log.Add(c + ":" + m); }
		/// <summary>
		/// The first test depends on this stop: after the end callback the stage is back in "Level"
		/// and the cutscene is stopped and unloaded.
		/// </summary>
		protected override void OnCutsceneEnd(string c) { log.Add("end " + c); StopCutscene(c); }
	}

	// At 30 frames a second: pause clip "walk" (4 s) sends "hi" at 1 s; a cut at frame 30, a pause at 60,
	// Click looped from 15 to 90; a bubble.
	static Cut Build(bool dev)
	{
		new GameObject("Pump").AddComponent<Pump>();
		ResManager.Instance.Load("Common");
		GameObject go = new GameObject("Cut01");
		AnimationClip walk = new AnimationClip { name = "walk", length = 4, frameRate = 30 };
		walk.AddEvent(new AnimationEvent { time = 1, functionName = "SendCallBack", stringParameter = "hi" });
		go.AddComponent<Animation>().AddClip(walk, "walk");
		Cut cs = go.AddComponent<Cut>();
		GameObject b = new GameObject("Bubble");
		b.transform.parent = go.transform;
		b.AddComponent<TextMesh>();
		Animation anim = b.AddComponent<Animation>();
		anim.clip = new AnimationClip { name = "pop", length = 9 };
		anim.AddClip(anim.clip, "pop");
		BubbleText bubble = b.AddComponent<BubbleText>();
		bubble.strKey = "QuizHello";
		bubble.strChap = cs.strChap = cs.strStage = "Level01";
		cs.ArrayBubbles = new[] { bubble };
		cs.ArrayCamera = new[] { new GameObject("Cam0").AddComponent<Camera>(), new GameObject("Cam1").AddComponent<Camera>() };
		cs.ArrayFrame = new[] { 30 };
		cs.ArrayPauseAnimation = new[] { walk };
		cs.ArrayLoopAnimation = new AnimationClip[0];
		cs.ArrayPauseFrame = new[] { 60 };
		cs.ArrayPlaySFXFrame = new[] { 15 };
		cs.ArrayStopSFXFrame = new[] { 90 };
		cs.ArrayPlaySFXParam = new[] { "Click:true:0.8" };
		cs.ArrayStopSFXParam = new[] { "Click:0" };
		cs.texPlay = new Texture2D(8, 8) { name = "Play" };
		cs.isDevMode = dev;
		return cs;
	}

	/// <summary>
	/// True when camera i is the only one of the two that is enabled; 1 - i picks the other, so it
	/// only fits two-camera arrays.
	/// </summary>
	static bool On(Cut cs, int i) { return cs.ArrayCamera[i].enabled && !cs.ArrayCamera[1 - i].enabled; }

	[Fact]
	public void StageCutsceneEndsThroughTheManager()
	{
		TestUtil.Reset();
		Cut cs = Build(false);
		new GameObject("CutsceneManager").AddComponent<CutsceneManager>();
		CutStage stage = new CutStage();
		Host.Frame();
		stage.Launch("Cut01");
		Host.Wait(2.5f);
		// Stopping a cutscene of another name leaves this one running, so the state is still
		// "Cutscene".
		stage.Stop("Other");
		Assert.Equal("Cutscene", stage.GetState().m_strName);
		Host.Click(0, 0);
		// Walk is held at 2 s until the tap; 2.5 s more takes it past its 4 s length, after which
		// the log holds the end entry.
		Host.Wait(2.5f);
		Assert.Equal(new[] { "Cut01:hi", "end Cut01" }, stage.log);
		Assert.Equal("Level", stage.GetState().m_strName);
		Assert.True(cs.IsStopped() && cs.IsUnloaded());
	}

	[Fact]
	public void PlaysCutsPausesUntilATapAndSounds()
	{
		TestUtil.Reset();
		Cut cs = Build(false);
		cs.Load();
		Host.Frame();
		Assert.True(cs.IsLoaded());
		cs.Play();
		// Frame 15 is 0.5 s at 30 fps, so by 0.7 s Click has started, and camera 0 is still on
		// because the cut at frame 30 comes at 1 s.
		Host.Wait(0.7f);
		AudioSource src = GameObject.Find("SoundManager").GetComponent<AudioSource>();
		Assert.Equal(new[] { "Click" }, AudioSource.played);
		Assert.True(On(cs, 0) && src.isPlaying);
		// At 2.7 s the 1 s cut has switched to camera 1. The pause at frame 60 (2 s) holds walk at
		// 2 s, sets the bubble's pop speed to 0 and draws the play button.
		Host.Wait(2f);
		Assert.True(On(cs, 1) && cs.IsPaused() && !cs.IsFinished());
		Assert.Equal(2f, cs.animation["walk"].time, 1);
		Assert.Equal(0, cs.ArrayBubbles[0].animation["pop"].speed);
		Assert.Contains("Texture Play 960,704,64,64", GUI.drawn);
		Host.Click(0, 0);
		// Walk resumes from 2 s and is at 3.2 s after 1.2 s. That is past stop frame 90 (3 s), so
		// the sound is off, but the clip is not done; 1 s more passes its 4 s end.
		Host.Wait(1.2f);
		Assert.False(cs.IsPaused() || src.isPlaying || cs.IsFinished());
		Assert.Equal(1, cs.ArrayBubbles[0].animation["pop"].speed);
		Host.Wait(1f);
		Assert.True(cs.IsFinished());

		// A start past the cut opens on the second camera; Stop stops at once.
		cs.iStartFrame = 45;
		// Frame 45 is 1.5 s, past the cut at frame 30, so camera 1 is on from the first frame and
		// walk starts at 1.5 s.
		cs.Play();
		Assert.True(On(cs, 1));
		Assert.Equal(1.5f, cs.animation["walk"].time);
		cs.Stop();
		Assert.True(cs.IsStopped() && !cs.animation.isPlaying);

		// Stopped while paused, a replay runs its clips and bubbles again.
		cs.Play();
		// The start frame is still 45, so the pause at 2 s is reached 0.5 s in.
		Host.Wait(1f);
		Assert.True(cs.IsPaused());
		cs.Stop();
		cs.Play();
		Assert.Equal(0.5f, cs.animation["event"].speed);
		// The pop speed was 0 while paused; a replay after a stop in the pause sets it back to 1.
		Assert.Equal(1, cs.ArrayBubbles[0].animation["pop"].speed);
	}

	[Fact]
	public void DevModePlaysByItselfWithItsTextsAndNoSound()
	{
		TestUtil.Reset();
		Cut cs = Build(true);
		// This cutscene is never loaded or played here. After 1 s walk is playing, the bubble
		// shows the text for its key, and no sound has played.
		Host.Wait(1f);
		Assert.True(cs.animation.IsPlaying("walk"));
		Assert.Equal("The door is locked, inspector.", cs.ArrayBubbles[0].GetComponent<TextMesh>().text);
		Assert.Empty(AudioSource.played);
	}

	[Fact]
	public void FinishedOnlyWhenNoPauseClipPlays()
	{
		TestUtil.Reset();
		Cut cs = Build(false);
		AnimationClip a = new AnimationClip { name = "a", length = 1 }, loop = new AnimationClip { name = "loop", length = 1, wrapMode = WrapMode.Loop };
		cs.animation.AddClip(a, "a");
		cs.animation.AddClip(loop, "loop");
		cs.ArrayPauseAnimation = new[] { a, cs.ArrayPauseAnimation[0] };
		cs.ArrayLoopAnimation = new[] { loop };
		// With no pause frames, the clip lengths decide the end. Walk (4 s) outlasts a (1 s), so
		// the cutscene is not finished at 2 s but is at 4.2 s, while the looping clip still plays.
		cs.ArrayPauseFrame = new int[0];
		Host.Frame();
		cs.Play();
		Host.Wait(2f);
		Assert.False(cs.IsFinished());
		Host.Wait(2.2f);
		Assert.True(cs.IsFinished() && cs.animation.IsPlaying("loop"));
	}

	[Fact]
	public void IntroFadesInMutedAndExtroEndsTheGraph()
	{
		TestUtil.Reset();
		Cut cs = Build(false);
		Host.Frame();
		SoundManager.Instance.PlaySound("Ambience", true);
		AudioSource amb = GameObject.Find("SoundManager").GetComponent<AudioSource>();
		// Play(true) drops the ambience volume to 0 at once; Stop(true) below brings it back to 1.
		cs.Play(true);
		Assert.Equal(0, amb.volume);
		Host.Wait(1.5f);
		Assert.True(cs.IsInIntro());
		// An alpha of 0.3 at 1.5 s and 1 after 5.1 s fit a linear 5 s fade-in (1.5 / 5 = 0.3).
		// Meanwhile camera 0 renders into the Cut01_Intro texture, which is drawn full screen.
		Assert.Equal(0.3f, cs.Alpha, 2);
		Assert.Equal("Cut01_Intro", cs.ArrayCamera[0].targetTexture.name);
		Assert.Contains("Texture Cut01_Intro 0,0,1024,768", GUI.drawn);
		Host.Wait(3.6f);
		Assert.True(!cs.IsInIntro() && cs.Alpha == 1);

		cs.Stop(true);
		Assert.Equal(1, amb.volume);
		Host.Wait(4f);
		Assert.False(cs.IsStopped());
		// The outro has the same shape: 1 - 4 / 5 = 0.2 after 4 s, and it is stopped after 5.1 s
		// with camera 1's target texture cleared.
		Assert.Equal(0.2f, cs.Alpha, 2);
		Host.Wait(1.1f);
		Assert.True(cs.IsStopped() && cs.ArrayCamera[1].targetTexture == null);
	}
}
