/*
 * Drives a full game session on Level01 through TStage, which logs clicks and the intro end and
 * opens the stage's protected calls to the tests. Start rebuilds the world with a given saved play
 * time, launches the session and runs frames until the stage is in "Level". Drv then runs
 * resources, scenes, sounds and the session on each frame. The last test loads LevelCommon on its
 * own to check the reward banners without a session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class GameTests
{
    // A level script on Level01: logs what reaches it, opens the stage's protected API.
    class TStage : GameSession.LevelStage
    {
        public readonly List<string> log = new();
        public bool mute;
        public TStage(GameSession s) : base(s, "Level01") { }
        /// <summary>
        /// Setting m_bCancelClickSound from mute lets a test drop the click sound for a single
        /// object click.
        /// </summary>
        protected override void _OnInteractiveObjectClick(GameObject o) { log.Add(o.name); m_bCancelClickSound = mute; }
        public override void OnIntroAnimEnd() { log.Add("intro"); }
        public string St => GetState().m_strName;
        public LevelBase Lvl => m_Level;
        public void Reward() => LaunchReward("Level01");
        public void Popup() => LaunchPopup("Hello");
        public void EndPopup() => StopHUD("Hello");
        public void Dlg() => LaunchDialog("EndDemo");
        public void Movie() => PlayMovie("Intro", () => log.Add("movie"));
        public void Wait(float t, ActionMethod a) => WaitAndDo(t, a);
        public void Mute(bool b) { if (b) MuteAmbiance(); else UnmuteAmbiance(); }
        public void Vol(float v) => ChangeVolumeAmbiance(v, 0f);
        public void StopAmb() => StopAmbiance();
    }

    class TSession : GameSession
    {
        public TStage stage;
        protected override Stage NewStage(string l) => stage = new TStage(this);
    }

    // Runs the loading managers, the sounds and the session, as Red's Game state does.
    class Drv : MonoBehaviour
    {
        public GameSession gs;
        void Update() { ResManager.Instance.Update(); SceneManager.Instance.Update(); SoundManager.Instance.Update(); gs.Update(); }
        void OnGUI() { gs.OnGUI(); }
    }

    /// <summary>
    /// Runs up to 300 frames and stops once c holds; the final assert turns a timeout into a failed
    /// test.
    /// </summary>
    static void Until(Func<bool> c) { for (int i = 0; i < 300 && !c(); i++) Host.Frame(); Assert.True(c()); }

    static TSession Start(int playTime = 0)
    {
        TestUtil.Reset();
        LevelScenes.Register();
        SaveManager.Instance.SaveData("PlayTime", playTime, false);
        new GameObject("DialogManager").AddComponent<DialogManager>();
        LoadingManager.Instance.SetUI(new GameObject("Loading").AddComponent<UserInterface>());
        TSession gs = new TSession();
        new GameObject("Drv").AddComponent<Drv>().gs = gs;
        gs.Launch(string.Empty);
        Until(() => gs.stage.St == "Level");
        return gs;
    }

    [Fact]
    public void SessionPlaysRewardsNextLevelAndStops()
    {
        TSession gs = Start();
        TStage first = gs.stage;
        Assert.Contains("Ambience_Level01", AudioSource.played);
        Host.Wait(1.1f);
        // About 1.1 s after reaching Level, OnIntroAnimEnd has been called once.
        Assert.Equal(new[] { "intro" }, first.log);

        first.Reward();
        Assert.True(IReward.Instance.mgWin.activeSelf);
        Host.Wait(0.5f);
        // Half a second into the reward, the red channel of the level camera's material lies
        // between 0.4 and 0.6.
        Assert.InRange(first.Lvl.cameraLevel.mMaterial.color.r, 0.4f, 0.6f);
        // A new stage object replaces the first one and reaches Level.
        Until(() => gs.stage != first && gs.stage.St == "Level");

        // Unloading waits for both bundles: Common is taken again, only Level01 goes.
        gs.Stop();
        ResManager.Instance.Load("Common");
        Host.Wait(0.5f);
        Assert.Equal("Unloading", gs.stage.St);
        Assert.True(ResManager.Instance.IsUnloaded("Level01"));
        // Releasing the extra hold on Common lets the session finish stopping and removes the
        // Level01 root.
        ResManager.Instance.Unload("Common");
        Until(gs.IsStopped);
        Assert.Null(GameObject.Find("/Level01"));
    }

    [Fact]
    public void LevelClicksHelpCursorAndPause()
    {
        TSession gs = Start();
        TStage st = gs.stage;
        // The point (300, 300) hits the desk. The click is logged, plays one Click and shows the
        // desk's cursor, the first child of its Dummy.
        Host.Click(300, 300);
        Host.Frame();
        Assert.Equal("Desk", st.log.Last());
        Assert.Single(AudioSource.played, "Click");
        GameObject cursor = GameObject.Find("Desk").transform.Find("Dummy").GetChild(0).gameObject;
        Assert.True(cursor.activeSelf);

        // A cancelled click sound; off the desk, its cursor fades out.
        st.mute = true;
        Host.Click(800, 400);
        Host.Wait(0.6f);
        Assert.Equal("Door", st.log.Last());
        Assert.Single(AudioSource.played, "Click");
        // The door click played no second Click, and 0.6 s later the desk cursor is inactive.
        Assert.False(cursor.activeSelf);

        // The level pauses under popups and in-game dialogs only; clicks count in Level only.
        st.Popup();
        Assert.True(st.Lvl.IsPaused());
        st.EndPopup();
        Assert.False(st.Lvl.IsPaused());
        st.Dlg();
        Assert.False(st.Lvl.IsPaused());
        int n = st.log.Count;
        st.OnInteractiveObjectClick(GameObject.Find("Desk"));
        // With the dialog running the stage is not in Level, and this object click adds nothing to
        // the log.
        Assert.Equal(n, st.log.Count);
        st.LaunchDialogInGame("EndDemo");
        Assert.True(st.Lvl.IsPaused());
    }

    [Fact]
    public void PaywallAfter600SecondsUnlessUnlocked()
    {
        TSession gs = Start(599);
        Host.Frame(0.5f);
        Assert.Equal("Level", gs.stage.St);
        Host.Frame(0.5f);
        // Each Host.Frame(0.5f) adds half a second. At 599 + 0.5 the stage stays in Level; at 599
        // + 1 = 600 the paywall shows, the level pauses and 600 is saved.
        Assert.Equal("Paywall", gs.stage.St);
        Assert.True(gs.stage.Lvl.IsPaused());
        Assert.Equal(600, SaveManager.Instance.GetSavedData("PlayTime"));
        Assert.Contains("Texture Paywall 0,0,1024,768", GUI.drawn);

        Host.Click(990, 740); // close, top right
        Until(gs.IsStopped);

        // Back with 600 s saved: the paywall at once; play again once unlocked.
        gs.Launch(string.Empty);
        Until(() => gs.stage.St == "Level");
        Host.Frame();
        // With 600 s already saved, the paywall comes one frame after Level, and unlocking the
        // product returns to Level with the level running again.
        Assert.Equal("Paywall", gs.stage.St);
        StoreInventory.GiveItem(LicenseMng.Instance.PRODUCT, 1);
        Host.Frame();
        Assert.Equal("Level", gs.stage.St);
        Host.Wait(1f);
        Assert.False(gs.stage.Lvl.IsPaused());
    }

    [Fact]
    public void MovieWaitAndDoAndAmbience()
    {
        TSession gs = Start();
        TStage st = gs.stage;
        st.Movie();
        // Playing a movie records its name with ".mp4", and the callback runs one frame later with
        // the stage left in Level.
        Assert.Equal(new[] { "Intro.mp4" }, Handheld.movies);
        Host.Frame();
        Assert.Equal("Level", st.St);
        Assert.Single(st.log, "movie");

        // An action may add another.
        int n = 0;
        st.Wait(1f, () => { n++; st.Wait(0f, () => n += 10); });
        Host.Wait(0.95f);
        Assert.Equal(0, n);
        Host.Wait(0.1f);
        // By 1.05 s the 1 s action has run and so has the zero-delay action it queued, giving 1 +
        // 10 = 11; neither runs again.
        Assert.Equal(11, n);
        Host.Wait(1f);
        Assert.Equal(11, n);

        // Faded in over 3 s from the start; 3 s fades.
        AudioSource amb = GameObject.Find("SoundManager").GetComponents<AudioSource>().First(s => s.clip.name == "Ambience_Level01");
        Host.Wait(1f);
        st.Mute(true);
        Host.Wait(1.5f);
        // Muting fades from 1 to 0 over 3 s: 1.5 s in the volume is about 0.5, and after 3.1 s it
        // is 0. Unmuting returns it to 1 over the same time.
        Assert.InRange(amb.volume, 0.45f, 0.55f);
        Host.Wait(1.6f);
        Assert.Equal(0f, amb.volume);
        st.Mute(false);
        Host.Wait(3.1f);
        Assert.Equal(1f, amb.volume);
        st.Vol(0.3f);
        // A zero duration sets the volume at once.
        Assert.Equal(0.3f, amb.volume);
        st.StopAmb();
        Host.Wait(2f);
        Assert.True(amb.isPlaying);
        Host.Wait(1.1f);
        // Stopping also fades over 3 s: the source still plays at 2 s and has stopped by 3.1 s.
        Assert.False(amb.isPlaying);
    }

    [Fact]
    public void RewardBannersEachShowOneAndCallBackOnce()
    {
        TestUtil.Reset();
        LevelScenes.Register();
        Application.LoadLevelAdditiveAsync("LevelCommon");
        Host.Frame();
        IReward r = IReward.Instance;
        int n = 0;
        RewardCallBack cb = () => n++;
        // Banners and launch calls pair by index, so both arrays must keep the same order.
        GameObject[] all = { r.debriefWin, r.debriefLoose, r.mgWin, r.monologIntro, r.monologWin, r.monologLoose, r.dialogIntro, r.dialogWin, r.dialogLoose };
        Action[] launch = { () => r.LaunchDebriefReward(true, cb), () => r.LaunchDebriefReward(false, cb), () => r.LaunchMgReward(cb),
            () => r.LaunchMonologIntro(cb), () => r.LaunchMonologReward(true, cb), () => r.LaunchMonologReward(false, cb),
            () => r.LaunchDialogIntro(cb), () => r.LaunchDialogReward(true, cb), () => r.LaunchDialogReward(false, cb) };
        for (int i = 0; i < all.Length; i++)
        {
            launch[i]();
            Assert.Equal(new[] { all[i] }, all.Where(b => b.activeSelf));
            Assert.True(r.renderCamera.enabled);
            Host.Wait(1.1f);
            Assert.Equal(i + 1, n);
            // Each launch shows its own banner and no other and turns the render camera on. 1.1 s
            // later the callback has run once more (n = i + 1), and both the camera and the banner
            // are off.
            Assert.False(r.renderCamera.enabled || all[i].activeSelf);
        }
    }
}
