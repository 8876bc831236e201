/*
 * Runs a game session on Level01 whose stage is given one dialog name, then checks dialog lines,
 * answers, in-game pauses, the paywall and popups through simulated taps. Start rebuilds the world
 * each time with scenes, a dialog manager, a loading UI, popups and save slot 0 holding the given
 * play time. It then launches the session and gives it 0.5 s. Drive runs the resource, scene and
 * popup managers before the session on each frame.
 */
using System.Collections.Generic;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class DialogTests
{
    // A level script: callbacks logged, popups closed on their answer.
    class DStage : GameSession.LevelStage
    {
        public readonly List<string> log = new List<string>();
        /// <summary>
        /// A dialog named here that cannot be loaded keeps the stage in "Loading", as
        /// DialogNotLoadedKeepsTheStageLoading checks.
        /// </summary>
        public DStage(GameSession s, string strLevel, string strDialog) : base(s, strLevel) { m_aDialog.Add(strDialog); }
        public string State { get { return GetState().m_strName; } }
        public void Dialog(string d) { LaunchDialog(d); }
        public void Ok() { LaunchPopup("PopupDoor"); }
        public void YesNo() { LaunchPopupYesNo("PopupDoor", new Vector2(10, 10)); }
        public void Custom() { LaunchPopupCustom("PopupDoor", new[] { "QuizDesk", "QuizMat" }); }
        /// <summary>
        /// n counts the wrong answers given before: two misses and then the right answer log "fail
        /// 1", "fail 2", "ok 2".
        /// </summary>
        protected override void OnInteractiveDialogSucceded(string d, int n) { log.Add("ok " + n); }
        protected override void OnInteractiveDialogFailed(string d, int n) { log.Add("fail " + n); }
        protected override void OnCutsceneMessage(string c, string m) { log.Add(m); }
        /// <summary>
        /// Stopping the HUD on its end takes the stage from "HUD" back to "Level" in the popup
        /// tests.
        /// </summary>
        protected override void OnHUDEnd(string n, int i) { log.Add(n + " " + i); StopHUD(n); }
    }

    class DSession : GameSession
    {
        public DStage stage;
        public string dialog = "Quiz";
        /// <summary>
        /// Keeps the last stage built, so tests reach it through s.stage.
        /// </summary>
        protected override Stage NewStage(string l) { return stage = new DStage(this, l, dialog); }
    }

    // What Red does each frame for a game session.
    class Drive : MonoBehaviour
    {
        public GameSession s;
        void Update() { ResManager.Instance.Update(); SceneManager.Instance.Update(); PopupManager.Instance.Update(); s.Update(); }
        void OnGUI() { PopupManager.Instance.OnGUI(); s.OnGUI(); }
    }

    static DSession Start(string dialog = "Quiz", int playTime = 0)
    {
        TestUtil.Reset();
        LevelScenes.Register();
        new GameObject("DialogManager").AddComponent<DialogManager>();
        LoadingManager.Instance.SetUI(new GameObject("Loading").AddComponent<UserInterface>());
        PopupManager.Instance.Load();
        SaveManager.Instance.Load(0);
        // A play time of 599 puts the paywall one second of play away.
        SaveManager.Instance.SaveData("PlayTime", playTime, false);
        DSession s = new DSession { dialog = dialog };
        new GameObject("Drive").AddComponent<Drive>().s = s;
        s.Launch(string.Empty);
        Host.Wait(0.5f);
        return s;
    }

    // x, y in GUI pixels (y from the top).
    static void Tap(float x = 512, float y = 384) { Host.Click(x, Screen.height - y); Host.Frame(); }

    /// <summary>
    /// Returns null once the line object is inactive, which is how the end of a dialog is seen
    /// while a reference taken earlier stays usable.
    /// </summary>
    static IDialogInGame Line() { return Object.FindObjectOfType<IDialogInGame>(); }

    [Fact]
    public void DialogShowsLinesSendsMessagesAsksAndEnds()
    {
        DStage st = Start().stage;
        st.Dialog("Quiz");
        Host.Frame();
        IDialogInGame line = Line();
        Assert.Equal("Dialog", st.State);
        Assert.Equal("The door is locked, inspector.", line.textField.Text);
        Assert.Equal(GameObject.Find("/Level01").transform, line.transform.parent);
        Tap();
        Assert.Equal("Where is its key?", line.textField.Text);
        Assert.Contains(GUI.drawn, d => d.StartsWith("Button Under the mat"));
        // The answer at y 708 is the right one: "OpenDoor" arrives through OnCutsceneMessage, then
        // "ok 0".
        Tap(300, 708);
        Assert.Equal("Well found. Let us go in.", line.textField.Text);
        Assert.Equal(new[] { "OpenDoor", "ok 0" }, st.log);
        // The tap that ends it, on the desk, clicks nothing.
        Tap(300, 468);
        Assert.Null(Line());
        Assert.Equal("Level", st.State);
        Assert.DoesNotContain("Click", AudioSource.played);
        // While shown the line was under Level01; after the end it is parented back under
        // LevelCommon.
        Assert.Equal(GameObject.Find("LevelCommon").transform, line.transform.parent);
    }

    [Fact]
    public void InGameDialogPausesTheLevelAndEndDemoStopsTheSession()
    {
        DSession s = Start();
        LevelBase level = Object.FindObjectOfType<LevelBase>();
        s.stage.LaunchDialogInGame("Quiz");
        Host.Frame();
        // An in-game dialog pauses the level and leaves the stage in "Level", where LaunchDialog
        // moves it to "Dialog".
        Assert.True(level.IsPaused());
        Assert.Equal("Level", s.stage.State);
        Tap();
        Tap(300, 708);
        Tap(300, 468);
        Assert.False(level.IsPaused());
        Assert.DoesNotContain("Click", AudioSource.played);
        // Closing the EndDemo dialog stops the whole session within 0.5 s.
        s.stage.LaunchDialogInGame("EndDemo");
        Host.Frame();
        Assert.StartsWith("This is the end", Line().textField.Text);
        Tap();
        Host.Wait(0.5f);
        Assert.True(s.IsStopped());
    }

    [Fact]
    public void PaywallPausesTheDialogAndResumesItWhereItWas()
    {
        DStage st = Start("Quiz", 599).stage;
        st.Dialog("Quiz");
        // Saved at 599 s, one more second of play reaches 600, and the paywall takes over from the
        // dialog.
        Host.Wait(1.1f);
        Assert.Equal("Paywall", st.State);
        Tap();
        // The tap under the paywall leaves the dialog on its first line.
        Assert.Equal("The door is locked, inspector.", Line().textField.Text);
        StoreInventory.GiveItem(LicenseMng.Instance.PRODUCT, 1);
        Host.Frame();
        // Unlocking returns the stage to "Dialog" on the same line, and the next tap moves on as
        // usual.
        Assert.Equal("Dialog", st.State);
        Tap();
        Assert.Equal("Where is its key?", Line().textField.Text);
    }

    [Fact]
    public void DialogLineIsFittedToItsText()
    {
        Start().stage.Dialog("Quiz");
        Host.Wait(0.1f);
        CCText text = Line().textField;
        Transform bkg = Line().transform.Find("Background");
        Assert.Equal(30f, text.Width);
        Assert.True(text.renderer.enabled && bkg.renderer.enabled);
        // 30 characters of 12 px under a 12 x scale: 360 / (10 * 12).
        Assert.Equal(text.renderer.bounds.center, bkg.position);
        Assert.Equal(3f, bkg.localScale.x, 3);
        // The next, shorter line gets a background of its own size.
        Tap();
        Assert.Equal("Where is its key?", text.Text);
        // "Where is its key?" is 17 characters: 17 × 12 / (10 × 12) = 1.7.
        Assert.Equal(1.7f, bkg.localScale.x, 3);
        Assert.True(bkg.renderer.enabled);
    }

    [Fact]
    public void PopupsDrawTheirAnswersAndReportTheClickedOne()
    {
        DSession s = Start();
        s.stage.Ok();
        Assert.Equal("HUD", s.stage.State);
        // The one-button popup's button lies at y 480, and its index 0 reaches OnHUDEnd.
        Tap(300, 480);
        Host.Frame();
        Assert.Equal("Level", s.stage.State);
        s.stage.YesNo();
        // On the yes/no popup, the button at y 230 reports index 1.
        Tap(300, 230);
        Host.Frame();
        s.stage.Custom();
        Host.Frame();
        Assert.Contains("Label Open the door?", GUI.drawn);
        Assert.Contains(GUI.drawn, d => d.StartsWith("Button In the desk"));
        // The custom popup is drawn but not answered, so the log holds two entries.
        Assert.Equal(new[] { "PopupDoor 0", "PopupDoor 1" }, s.stage.log);
        s.Stop();
        Host.Wait(0.2f);
        // Stopping the session removes the popup from the GUI within 0.2 s.
        Assert.DoesNotContain("Label Open the door?", GUI.drawn);
    }

    [Fact]
    public void DialogNotLoadedKeepsTheStageLoading()
    {
        Assert.Equal("Loading", Start("Missing").stage.State);
    }

    [Fact]
    public void WrongAnswersAreCountedAndClicksBesideThemIgnored()
    {
        DStage st = Start().stage;
        st.Dialog("Quiz");
        Tap();
        // This second centre tap falls beside the answers and logs nothing.
        Tap();
        Tap(300, 648);
        Tap(300, 648);
        Tap(300, 708);
        Assert.Equal(new[] { "OpenDoor", "fail 1", "fail 2", "ok 2" }, st.log);
    }

    [Fact]
    public void PopupClickOutsideTheButtonsIsNotTaken()
    {
        DSession s = Start();
        s.stage.Ok();
        Tap(300, 300);
        Host.Frame();
        Assert.Empty(s.stage.log);
        Assert.Equal("HUD", s.stage.State);
    }

    [Fact]
    public void NarrowingStopsAtWidthOne()
    {
        TestUtil.Reset();
        Transform root = new GameObject("Root").transform;
        // Builds the dialog scene under a bare root, with no session, to test the text width
        // alone.
        DialogScene.Build(root);
        root.Find("DialogInGame").gameObject.SetActive(true);
        CCText text = Object.FindObjectOfType<CCText>();
        text.Text = "A";
        Host.Frame();
        Assert.Equal(1f, text.Width);
        // A text wrapping at full width stays at it.
        text.Text = new string('a', 50) + " " + new string('b', 50);
        Host.Frame();
        Assert.Equal(60f, text.Width);
    }
}
