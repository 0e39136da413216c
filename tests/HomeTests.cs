/*
 * Drives the home screen end to end through Session, where each test boots a fresh data folder
 * with hand-written UserPref fields, runs a few engine frames, then checks scene names, on-screen
 * texts and what was written back to disk. Session.Pref reads the preferences held in memory while
 * Session.Saved reloads them from disk, so a test can tell a held change from a persisted one.
 * Session.Call sends a message by object name and then runs 0.1 s of frames, which is why checks
 * can follow it directly. Tests run one at a time because the engine, the singletons and static
 * recorders such as NotificationManager.scheduled are shared.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class HomeTests
{
    /// <summary>
    /// Looked up on every call rather than cached, because reloading Home creates a new Intro, as
    /// ChangeLanguageReloadsHome checks with NotSame.
    /// </summary>
    static Intro Intro() { return Object.FindObjectOfType<Intro>(); }
    static ThemeOrganizerHome Themes() { return Object.FindObjectOfType<ThemeOrganizerHome>(); }

    [Fact]
    public void ReturningPlayerSeesGemsRankAndBestScoreAndTheLoadIsCounted()
    {
        // Count_HomeScreenLoad starts at 4, so this single Home load must write 5 back; CurrentXP
        // 40 is shown against 1000 as "40/1000".
        Session.Start(Session.Returning + "<Gems>120</Gems><CurrentXP>40</CurrentXP><ShamanRank>3</ShamanRank><UserHighScore>5400</UserHighScore><Count_HomeScreenLoad>4</Count_HomeScreenLoad>");

        Assert.Equal("Home", SceneManager.GetActiveScene().name);
        Assert.Equal("120", Session.Text(Session.Named("txtGems")));
        Assert.Equal("3", Session.Text(Session.Named("txtRank")));
        Assert.Equal("40/1000", Session.Text(Session.Named("txtXp")));
        Assert.Equal("Best Score: 5400", Session.Text(Intro().txtHighScore));
        Assert.True(Session.Named("pnlBackgroundHome").activeSelf);
        // Read from disk, so the increment must have been saved, not only held in memory.
        Assert.Equal(5, Session.Saved.Count_HomeScreenLoad);
        // The gift panel stays hidden for this player; the gift tests set Count_TotalGameStart to
        // 1 to make it appear.
        Assert.False(Intro().CanvasGameMessageImage.activeSelf);
    }

    [Fact]
    public void FirstStartGoesToTheTutorial()
    {
        // Empty UserPref data, with no TutorialPlayed, routes the boot through LevelLoader into
        // the tutorial in Normal mode instead of Home.
        Session.Start("");
        Assert.Equal("LevelLoader", SceneManager.GetActiveScene().name);
        Assert.Equal(SceneCommandEnum.LoadGameSingle, GameData.SingleInstance.CurrentSceneCommand.Command);
        Assert.Equal(GameModeEnum.Normal, GameData.SingleInstance.GameMode);
        Assert.True(GameData.SingleInstance.TutorialMode);
        Assert.NotNull(Session.Named("SkinSelectTutorial"));
    }

    [Fact]
    public void SavedGameIsResumedOnceAndRemoved()
    {
        // Default fields describe a returning player outside the consent area, so the saved board
        // is read into SavedGameInProgress, its file is deleted so it resumes only once, and Game
        // loads.
        var dir = Session.Start(gameInProgress: "board");
        Assert.Equal("board", GameData.SingleInstance.SavedGameInProgress);
        Assert.False(File.Exists(Path.Combine(dir, "GameInProgress.txt")));
        Assert.Null(Session.Named("SkinSelectTutorial"));
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ConsentDialogHoldsTheSavedGameUntilAccepted()
    {
        // isGDPRArea 1 opens the policy dialog on Home; while it is open the board file stays on
        // disk and the game is not resumed.
        var dir = Session.Start("<TutorialPlayed>true</TutorialPlayed><isGDPRArea>1</isGDPRArea>", gameInProgress: "board");
        Assert.Equal("Home", SceneManager.GetActiveScene().name);
        Assert.True(File.Exists(Path.Combine(dir, "GameInProgress.txt")));
        Assert.NotNull(Session.Named("panelPolicyUpdate(Clone)"));

        // The continue button accepts the dialog; consentGiven is read from disk right after the
        // click, then 0.2 s of frames gives the Home reload time to run.
        Session.Named("BtnContinueAfterInterstitialFail").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Assert.Equal(1, Session.Saved.consentGiven);
        EngineLoop.Run(0.2f);
        // Home reloaded without the dialog, so the saved game resumes now.
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.False(File.Exists(Path.Combine(dir, "GameInProgress.txt")));
    }

    [Fact]
    public void PlayButtonsSetTheCommandAndModeAndScheduleReminders()
    {
        Session.Start();
        var intro = Intro();
        // Move-based play schedules no reminders, unlike the time-based and plain Play buttons
        // below, which each leave 7 scheduled.
        intro.BtnPlayMoveBased_Clicked();
        Assert.Equal(GameModeEnum.MoveBased, GameData.SingleInstance.GameMode);
        Assert.Empty(NotificationManager.scheduled);
        intro.BtnPlayChallengeLevels_Clicked();
        Assert.Equal(SceneCommandEnum.LoadLevelChallenge, GameData.SingleInstance.CurrentSceneCommand.Command);
        intro.BtnChallenge_Clicked();
        Assert.Equal(SceneCommandEnum.LoadChallengeHome, GameData.SingleInstance.CurrentSceneCommand.Command);
        intro.BtnSettingsClicked();
        Assert.Equal(SceneCommandEnum.LoadSettings, GameData.SingleInstance.CurrentSceneCommand.Command);
        // Settings records Home as its caller in RedirectedFrom.
        Assert.Equal("Home", GameData.SingleInstance.RedirectedFrom);
        intro.BtnPlayTimeBased_Clicked();
        Assert.Equal(GameModeEnum.TimeBased, GameData.SingleInstance.GameMode);
        Assert.Equal(7, NotificationManager.scheduled.Count);
        intro.BtnPlayTutorial_Clicked();
        Assert.True(GameData.SingleInstance.TutorialMode);
        // TutorialMode is switched back off so the winter click starts from a non-tutorial state.
        GameData.SingleInstance.TutorialMode = false;
        intro.BtnPlayWinter_Clicked();
        Assert.True(Session.Saved.winterThemeUsed);

        // Cleared so the 7 counted after plain Play come from that click alone.
        NotificationManager.scheduled.Clear();
        // Set so the check below can show that plain Play clears any pending challenge data.
        GameData.SingleInstance.CurrentChallengeData = "challenge";
        // Call runs 0.1 s of frames, enough for LevelLoader to load and hand over to Game, as the
        // captured log and the active scene show.
        var output = Session.Output(() => Session.Call("Intro", "BtnPlay_Clicked"));
        Assert.Equal(SceneCommandEnum.LoadGameSingle, GameData.SingleInstance.CurrentSceneCommand.Command);
        Assert.Equal(GameModeEnum.Normal, GameData.SingleInstance.GameMode);
        Assert.Null(GameData.SingleInstance.CurrentChallengeData);
        Assert.Equal(7, NotificationManager.scheduled.Count);
        Assert.Contains("Scene loaded: LevelLoader", output);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);

        // Settings name a screen this code does not hold: the loader stays.
        GameData.SingleInstance.CurrentSceneCommand = new SceneCommand(SceneCommandEnum.LoadSettings);
        SceneManager.LoadScene("LevelLoader");
        EngineLoop.Run(0.2f);
        Assert.Equal("LevelLoader", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void WinterThemeForcesTheClassicSkinAndTheReturnRestoresIt()
    {
        // Skin index 1 is neko and index 0 is classic, as the names checked below show; the
        // separate high scores (100 normal, 70 winter) let the label reveal which theme is active.
        Session.Start(Session.Returning + "<ShamanRank>3</ShamanRank><selectedSkinIndex>1</selectedSkinIndex><selectedSkinIndex_PreviousSelection>1</selectedSkinIndex_PreviousSelection><UserHighScore>100</UserHighScore><UserHighScoreWinter>70</UserHighScoreWinter>");
        // Child 0 of the winter tab image is the mark checked again after returning to the normal
        // home.
        Assert.True(Session.Named("imgWinterTheme").transform.GetChild(0).gameObject.activeSelf);

        // Going to winter saves the theme, forces skin 0 and keeps the old choice 1 in
        // selectedSkinIndex_PreviousSelection, which the return uses to restore it.
        Session.Call("Intro", "BtnGoToWinterHome_Clicked");
        var saved = Session.Saved;
        Assert.Equal("winter", saved.CurrentActiveTheme);
        Assert.Equal(0, saved.selectedSkinIndex);
        Assert.Equal(1, saved.selectedSkinIndex_PreviousSelection);
        Assert.True(Session.Named("pnlBackgroundWinter").activeSelf);
        // The winter home has no skin button, so Named finds nothing.
        Assert.Null(Session.Named("SkinSelectButton"));
        Assert.Equal("Best Score: 70", Session.Text(Intro().txtHighScore));
        Assert.Equal("classic", SingletonManager.Instance.SkinManager.GetCurrentSkin().name);

        Session.Call("Intro", "BtnGoToNormalHome_Clicked");
        saved = Session.Saved;
        // The normal home is saved as an empty theme name.
        Assert.Equal("", saved.CurrentActiveTheme);
        Assert.Equal(1, saved.selectedSkinIndex);
        Assert.Equal("neko", SingletonManager.Instance.SkinManager.GetCurrentSkin().name);
        Assert.Equal("Best Score: 100", Session.Text(Intro().txtHighScore));
        // Winter not played yet: the tab keeps its "new" mark.
        Assert.True(Session.Named("imgWinterTheme").transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void WinterTabIsLockedBelowRankThreeAndLosesItsMarkOncePlayed()
    {
        // Rank 2 is one below the unlock rank, so the winter tab stays masked and its button can't
        // be pressed.
        Session.Start(Session.Returning + "<ShamanRank>2</ShamanRank>");
        Assert.True(Themes().pnlLockMask_Winter.activeSelf);
        Assert.False(Themes().tabBtnGoToWinter.interactable);

        // Start clears every _singleInstance field and uses a new data folder, so this boot sees
        // nothing of the first one.
        Session.Start(Session.Returning + "<ShamanRank>3</ShamanRank><winterThemeUsed>true</winterThemeUsed>");
        Assert.False(Themes().pnlLockMask_Winter.activeSelf);
        Assert.True(Themes().tabBtnGoToWinter.interactable);
        Assert.False(Session.Named("imgWinterTheme").transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void WelcomeGiftGivesSixtyGemsOnceAsTheGemsLand()
    {
        // Count_TotalGameStart 1 makes the welcome gift show; 5 starting gems make the later 65 a
        // sum of 5 + 60.
        Session.Start(Session.Returning + "<Gems>5</Gems><Count_TotalGameStart>1</Count_TotalGameStart>");
        Assert.True(Intro().CanvasGameMessageImage.activeSelf);

        Session.Call("Intro", "HideWelcomeGift");
        // After 0.7 s the gems in memory are still 5; the 60 land during the next 0.5 s, saved
        // together with WelcomeGiftGiven.
        EngineLoop.Run(0.7f);
        Assert.Equal(5, Session.Pref.Gems);
        EngineLoop.Run(0.5f);
        Assert.Equal(65, Session.Saved.Gems);
        Assert.True(Session.Saved.WelcomeGiftGiven);
        Assert.Equal("65", Session.Text(Session.Named("txtGems")));
        // The panel closes within the following second, and memory and disk agree at 65.
        EngineLoop.Run(1f);
        Assert.False(Intro().CanvasGameMessageImage.activeSelf);
        Assert.Equal(65, Session.Pref.Gems);

        // Given once: the next home start shows no gift.
        SceneManager.LoadScene("Home");
        EngineLoop.Run(0.2f);
        Assert.False(Intro().CanvasGameMessageImage.activeSelf);
    }

    [Fact]
    public void BackKeyCollectsTheShownGiftAndOtherwiseQuits()
    {
        // No Gems field, so the 60 found later are the gift alone.
        Session.Start(Session.Returning + "<Count_TotalGameStart>1</Count_TotalGameStart>");
        // With the gift panel open, the first Escape collects the gift instead of quitting; 2 s
        // lets the gems land.
        Input.PressKey(KeyCode.Escape);
        EngineLoop.Run(2f);
        Assert.False(Application.quitRequested);
        Assert.Equal(60, Session.Saved.Gems);

        // With no panel left, Escape asks the application to quit.
        Input.PressKey(KeyCode.Escape);
        EngineLoop.Run(0.1f);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void ContactRateInviteAndFacebookLogin()
    {
        Session.Start();
        Session.Call("Intro", "ContactUs_Clicked");
        // The feedback mail is percent-encoded (%20 spaces, %0D%0A line breaks, %2C commas, %27
        // apostrophes, %3A colons); \w+ accepts any game name and the body must end in six line
        // breaks.
        Assert.Matches(@"^mailto:support@example\.com\?subject=My%20FeedBack%20About%20\w+&body=Dear%20\w+%20Games%2C%20%0D%0AWhat%20I%20like%20about%20\w+%20%3A%0D%0A%0D%0AWhat%20I%20don%27t%20like%20about%20\w+%20%3A(%0D%0A){6}$",
            Application.openedURLs[0]);
        Session.Call("Intro", "RateNow_Clicked");
        Session.Call("GameCenter", "RateClicked");
        // Both rate actions, from Intro and from GameCenter, open the same store page, recorded as
        // the second and third URLs.
        Assert.Equal(new[] { "market://details?id=com.example.game", "market://details?id=com.example.game" }, Application.openedURLs.GetRange(1, 2));
        // The invite prints the store link rather than opening a URL.
        Assert.Contains("app invite market://details", Session.Output(() => Session.Call("Intro", "btn_InviteFriends_Clicked")));

        // With no result set on FB, login fails, shows a message and leaves FacebookConnected
        // false.
        Session.Call("Intro", "btnFacebookLoginClicked");
        Assert.StartsWith("Facebook login failed.", Session.Text(Session.Named("txtMessage")));
        Assert.False(Session.Pref.FacebookConnected);

        // A result carrying an access token makes the next login succeed and save
        // FacebookConnected.
        Facebook.Unity.FB.testResult = new Facebook.Unity.FacebookResult { RawResult = "{\"access_token\":\"t\"}" };
        Session.Call("Intro", "btnFacebookLoginClicked");
        Assert.True(Session.Saved.FacebookConnected);
    }

    [Fact]
    public void ChangeLanguageReloadsHome()
    {
        Session.Start();
        var before = Intro();
        // The language reaches ChangeLanguage as the SendMessage argument; Home reloads, so the
        // saved load count goes from 1 to 2.
        Session.Call("Intro", "ChangeLanguage", "German");
        Assert.Equal("German", LocalizationService.Instance.Localization);
        Assert.NotSame(before, Intro());
        Assert.Equal(2, Session.Saved.Count_HomeScreenLoad);
        // No German texts are shipped: English stands in.
        Assert.Equal("Best Score: 0", Session.Text(Intro().txtHighScore));
    }

    [Fact]
    public void MessagesPanelsAndGems()
    {
        Session.Start(Session.Returning + "<ShamanUnlockedInGame>true</ShamanUnlockedInGame>");
        // A second ShowMessage while a message is open opens no second dialog, and the first text
        // stays.
        Session.Call("Intro", "ShowMessage", "hello");
        Session.Call("Intro", "ShowMessage", "second");
        Assert.Single(Object.FindObjectsOfType<DialogInfo>());
        Assert.Equal("hello", Session.Text(Session.Named("txtMessage")));
        // Once HideMessage removes the dialog, the next ShowMessage opens one with the new text.
        Session.Call("Intro", "HideMessage");
        Assert.Empty(Object.FindObjectsOfType<DialogInfo>());
        Session.Call("Intro", "ShowMessage", "third");
        Assert.Equal("third", Session.Text(Session.Named("txtMessage")));

        Intro().pnlExitGame.SetActive(true);
        Session.Call("Intro", "pnlExitCancel_Clicked");
        Assert.False(Intro().pnlExitGame.activeSelf);

        // A fixed seed makes the balloon's random timing repeat; ten calls and just over 10 s of
        // frames leave it shown.
        UnityEngine.Random.InitState(3);
        for (int i = 0; i < 10; i++) Intro().ShowChangeMaskBaloon();
        EngineLoop.Run(10.1f);
        Assert.True(Intro().imgBaloonChangeMask.activeSelf);
        Session.Call("Intro", "HideChangeMaskBaloon");
        Assert.False(Intro().imgBaloonChangeMask.activeSelf);

        // Starting from no gems, AddGem leaves 20000 saved.
        Session.Call("Intro", "AddGem");
        Assert.Equal(20000, Session.Saved.Gems);
        // SendMessage logs a "no receiver" line when no method of that name exists, so its absence
        // shows btn_PopupTest_Clicked is handled.
        Assert.DoesNotContain("no receiver", Session.Output(() => Session.Call("Intro", "btn_PopupTest_Clicked")));
        Session.Call("Intro", "btnBuyGem_Clicked");
        Assert.True(Session.Named("GemShop").activeSelf);
    }
}
