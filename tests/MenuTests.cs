/*
 * Boots the example application through Boot.Start and checks start-up, the expansion file, the
 * start-up ad, the title buttons, the paywall, profile slots, the message box and saving. Start
 * boots a Red in a given data directory, fetches the expansion file and writes the given play
 * times before any frame runs. Menu then runs 0.2 s and expects the Menu state. Click presses the
 * centre of a named object's collider and runs one frame. Several tests boot more than once, and
 * each boot returns a new Red.
 */
using System.IO;
using GoogleMobileAds.Api;
using Soomla.Store;
using UnityEngine;
using Xunit;

// Start-up and the title menu, through the example's Boot.Start and the menu scene's buttons.
public class MenuTests
{
    /// <summary>
    /// The GUI record of the full-screen paywall texture; its presence tells whether the paywall is
    /// up.
    /// </summary>
    const string PAYWALL = "Texture Paywall 0,0,1024,768";

    // Boots with the expansion file present and the given play times saved in slots 0, 1.
    static Red Start(string dir, params int[] aPlayTimes)
    {
        Red red = Boot.Start(dir);
        GooglePlayDownloader.FetchOBB();
        for (int i = 0; i < aPlayTimes.Length; i++)
        {
            SaveManager.Instance.Load(i);
            // Saved with true, as SaveIsWrittenOnlyAtTheNextCheckForSave shows that a save is
            // written only at a later check.
            SaveManager.Instance.SaveData("PlayTime", aPlayTimes[i], true);
        }
        // Called here so the slots are written before the menu reads them, not at the next frame.
        SaveManager.Instance.CheckForSave();
        return red;
    }

    static Red Menu(params int[] aPlayTimes)
    {
        Red red = Start(Path.Combine(Application.persistentDataPath, "data"), aPlayTimes);
        Host.Wait(0.2f);
        Assert.Equal("Menu", St(red));
        return red;
    }

    static string St(Red red) => red.GetState().m_strName;
    static string Text(string name) => GameObject.Find(name).GetComponent<TextMesh>().text;

    static void Click(string name)
    {
        Vector3 p = GameObject.Find(name).collider.bounds.center;
        Host.Click(p.x, p.y);
        // The frame lets the click be handled before the caller asserts.
        Host.Frame();
    }

    [Fact]
    public void StartUpFetchesAMissingExpansionFileThenSetsUpAndOpensTheMenu()
    {
        // Reset returns the directory this boot uses.
        string dir = TestUtil.Reset();
        Red red = Boot.Start(dir);
        string obb = Path.Combine(dir, "obb", "main.obb");
        Assert.False(File.Exists(obb));
        // Fetched as Initialize begins, found by its first poll.
        Host.Frame();
        Assert.True(File.Exists(obb));
        Assert.Equal("LoadingAd", St(red));
        Assert.NotNull(GameObject.Find("DialogManager(Clone)"));
        Assert.NotNull(GameObject.Find("CutsceneManager(Clone)"));
        Assert.Contains("Texture Black 0,0,1024,768", GUI.drawn);
        Assert.Equal("Loading...", Text("Loading"));
        // After 1 s of loading, the menu replaces the black screen and the loading text, and with
        // no saves both slots read "New game".
        Host.Wait(1f);
        Assert.Equal("Menu", St(red));
        Assert.Null(GameObject.Find("Loading"));
        Assert.Empty(GUI.drawn);
        Assert.Equal("Profile 1: New game", Text("Slot0"));
        Assert.Equal("Profile 2: New game", Text("Slot1"));
        Assert.Equal("Buy the full game", Text("Buy"));
        // Present at the next start: kept as it is, and the failed ad is passed in the first frame.
        File.WriteAllText(obb, "kept");
        red = Boot.Start(dir);
        Host.Frame();
        Assert.Equal("Menu", St(red));
        Assert.Equal("kept", File.ReadAllText(obb));
    }

    [Fact]
    public void StartUpAdIsShownWhenLoadedElseMenuOnFailureOrAfter30sAndSkippedWhenUnlocked()
    {
        TestUtil.Reset();
        Red red = Start(Application.persistentDataPath);
        InterstitialAd.testFill = true;
        Host.Frame();
        Host.Frame();
        // With the ad filled, it is shown once and the menu follows within two frames.
        Assert.Equal(1, InterstitialAd.shown);
        Assert.Equal("Menu", St(red));

        // Without a fill the menu still comes within two frames.
        red = Start(Application.persistentDataPath);
        Host.Frame();
        Host.Frame();
        Assert.Equal("Menu", St(red));

        red = Start(Application.persistentDataPath);
        InterstitialAd.testSilent = true;
        // A silent ad keeps LoadingAd until about 30 s, then the menu opens without showing it.
        Host.Wait(29.9f);
        Assert.Equal("LoadingAd", St(red));
        Host.Wait(0.2f);
        Assert.Equal("Menu", St(red));
        Assert.Equal(0, InterstitialAd.shown);

        red = Start(Application.persistentDataPath);
        // Once unlocked, the ad is skipped and the menu comes in one frame.
        StoreInventory.GiveItem(LicenseMng.Instance.PRODUCT, 1);
        Host.Frame();
        Assert.Equal("Menu", St(red));
    }

    [Fact]
    public void TitleButtonsAreRecordedAndThePaywallAreasWorkAndEscapeQuits()
    {
        TestUtil.Reset();
        Red red = Menu();
        Click("Facebook");
        Assert.Equal("https://social.example/studio", Application.openedURLs[0]);
        // The button opens its link and records the action with analytics.
        Assert.Equal("Facebook Open https://social.example/studio", GoogleAnalyticsV3.logged[0]);
        Click("MoreGames");
        Assert.Equal("showMoreApps Main Menu", ChartboostSDK.Chartboost.calls[1]);
        Click("Restore");
        // Restore shows the waiting screen and runs the store flow; both are gone a frame later.
        Assert.Equal("Please wait...", Text("Waiting"));
        Assert.False(BuyMng.Instance.IsStopped());
        Host.Frame();
        Assert.True(BuyMng.Instance.IsStopped());
        Assert.Null(GameObject.Find("Waiting"));
        // Close, restore and buy areas: each closes the paywall; restore and buy run a store flow.
        foreach (var area in new[] { (980f, 740f, false), (100f, 40f, true), (860f, 100f, true) })
        {
            Click("Buy");
            Assert.Contains(PAYWALL, GUI.drawn);
            Host.Click(area.Item1, area.Item2);
            Host.Frame();
            // Item3 tells whether the area starts a store flow; both the flow and the paywall are
            // gone one frame later.
            Assert.Equal(area.Item3, !BuyMng.Instance.IsStopped());
            Host.Frame();
            Assert.DoesNotContain(PAYWALL, GUI.drawn);
            Assert.True(BuyMng.Instance.IsStopped());
        }
        // None of these flows unlocks the game.
        Assert.False(LicenseMng.Instance.IsUnlock());
        Host.KeyUp(KeyCode.Escape);
        Host.Wait(0.1f);
        // Escape requests quit, and the Menu root is gone within 0.1 s.
        Assert.True(Application.quitRequested);
        Assert.Null(GameObject.Find("/Menu"));
    }

    [Fact]
    public void SlotReadsBuyFrom600sWhileLockedAndThePaywallLeavesOnlyOnceUnlocked()
    {
        TestUtil.Reset();
        Red red = Menu(599, 600);
        Assert.Equal("Profile 1: Continue", Text("Slot0"));
        // While locked, 599 s reads Continue and 600 s reads Buy, and choosing that slot opens the
        // paywall instead of the game.
        Assert.Equal("Profile 2: Buy the full game", Text("Slot1"));
        Click("Slot1");
        Host.Wait(1f);
        Assert.Contains(PAYWALL, GUI.drawn);
        StoreInventory.GiveItem(LicenseMng.Instance.PRODUCT, 1);
        Host.Frame();
        Host.Frame();
        Assert.DoesNotContain(PAYWALL, GUI.drawn);
        // Unlocking closes the paywall within two frames but stays in the menu; the game does not
        // start by itself.
        Assert.Equal("Menu", St(red));

        // A separate directory gives a fresh boot, unlocked before the menu appears.
        red = Start(Path.Combine(Application.persistentDataPath, "unlocked"), 599, 600);
        StoreInventory.GiveItem(LicenseMng.Instance.PRODUCT, 1);
        Host.Wait(0.2f);
        Assert.Equal("Profile 2: Continue", Text("Slot1"));
        Assert.Null(GameObject.Find("Buy"));
        Assert.Null(GameObject.Find("Restore"));
        Click("Slot1");
        // Choosing the slot loads its save, so PlayTime reads 600, and the Game state follows
        // within 0.1 s.
        Assert.Equal(600, SaveManager.Instance.GetSavedData("PlayTime"));
        Host.Wait(0.1f);
        Assert.Equal("Game", St(red));
    }

    [Fact]
    public void DeleteAsksFirstCancelKeepsConfirmErasesAndRelabels()
    {
        TestUtil.Reset();
        Menu(10);
        // Slot 1 has no save and so no delete button.
        Assert.Null(GameObject.Find("Slot1Delete"));
        Click("Slot0Delete");
        Assert.Equal("Erase this profile?", Text("Sure"));
        // While the question is up, the slot buttons are hidden.
        Assert.Null(GameObject.Find("Slot0"));
        Click("Cancel");
        Assert.True(SaveManager.Instance.SaveExists(0));
        Assert.Equal("Profile 1: Continue", Text("Slot0"));
        Click("Slot0Delete");
        Click("Confirm");
        Assert.False(SaveManager.Instance.SaveExists(0));
        Assert.Equal("Profile 1: New game", Text("Slot0"));
        Assert.Null(GameObject.Find("Slot0Delete"));
        Assert.Null(GameObject.Find("Sure"));
    }

    [Fact]
    public void MessageBoxShowsItsLayoutAndItAndTheWaitingScreenBlockTheTitle()
    {
        TestUtil.Reset();
        Red red = Menu();
        Transform root = GameObject.Find("/Menu").transform;
        IMessage msg = root.Find("Message").GetComponent<IMessage>();
        IWaiting wait = root.Find("Waiting").GetComponent<IWaiting>();
        Assert.False(msg.gameObject.activeSelf || wait.gameObject.activeSelf);
        msg.Launch("sure", EMessageType.MESSAGE_YESNO);
        // The key "sure" shows the same question as the delete flow.
        Assert.Equal("Erase this profile?", Text("MessageText"));
        Assert.Equal("Yes No", Text("Yes") + " " + Text("No"));
        // The hidden OK button lies between Yes and No: a click there hits nothing.
        Vector3 ok = msg.ColliderOK.bounds.center;
        Host.Click(ok.x, ok.y);
        Host.Frame();
        Assert.False(msg.IsStopped());
        // With the message up, the slot click is blocked, and No then closes the box.
        Click("Slot0");
        Click("No");
        Assert.True(msg.IsStopped());
        msg.Launch("sure");
        // Without a type the box shows OK alone, and Yes is absent.
        Assert.Null(GameObject.Find("Yes"));
        Assert.Equal("OK", Text("OK"));
        Click("OK");
        Assert.True(msg.IsStopped());
        wait.Play();
        Click("Slot0");
        Host.Wait(0.1f);
        // The waiting screen blocks the slot, so the state is still Menu after 0.1 s; once it
        // exits, the same click starts the game.
        Assert.Equal("Menu", St(red));
        wait.Exit();
        Click("Slot0");
        Host.Wait(0.1f);
        Assert.Equal("Game", St(red));
    }

    [Fact]
    public void SaveIsWrittenOnlyAtTheNextCheckForSave()
    {
        TestUtil.Reset();
        Menu();
        SaveManager save = SaveManager.Instance;
        save.Load(1);
        save.SaveData("PlayTime", 42, false);
        Host.Frame();
        // A value saved with false is not written by the next frame.
        Assert.False(save.SaveExists(1));
        save.SaveData("Step", 3, true);
        Assert.False(save.SaveExists(1));
        Host.Frame();
        // A value saved with true is written at the next frame, together with the earlier one, so
        // slot 1 then holds PlayTime 42 and Step 3.
        Assert.True(save.SaveExists(1));
        save.Load(0);
        // Slot 0 was never given a play time here, so it reads 0.
        Assert.Equal(0, save.GetSavedData("PlayTime"));
        save.Load(1);
        Assert.Equal(42, save.GetSavedData("PlayTime"));
        Assert.Equal(3, save.GetSavedData("Step"));
        save.Erase(1);
        // Erase removes the slot's save at once.
        Assert.False(save.SaveExists(1));
    }
}
