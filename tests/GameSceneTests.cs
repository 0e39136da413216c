/*
 * Exercises Game-scene features: the revival popup's free, gem, shop and ad paths, its cancel
 * counters, the winter and default themes, the share texts, a leaderboard row and the screenshot
 * button. Tests start a Game-scene session and set GameData or GameLogic fields directly. They
 * call popup methods through Session.Call or a button's onClick.Invoke, run frames, and read back
 * what Session.Saved returns. ClickUse presses the revival use button and then lets 0.1 s of
 * frames pass, so that work run on later frames lands before the asserts.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameSceneTests
{
    static RevivalManager Popup() { return UnityEngine.Object.FindObjectOfType<RevivalManager>(); }

    static void ClickUse()
    {
        Session.Named("BtnRevivalItemUse").GetComponent<Button>().onClick.Invoke();
        EngineLoop.Run(0.1f);
    }

    [Fact]
    public void RevivalPopupRevivesForFreeThenForGemsWithTheBundledBooster()
    {
        // levelOver is a nullable flag, set to true here before the popup is built; a successful
        // revival is expected to set it to null.
        Session.Start(Session.Returning + "<Gems>130</Gems>", scene: "Game");
        GameData.SingleInstance.CurrentScore = 1234;
        GameLogic.SingleInstance.levelOver = true;
        Session.Call("RevivalPopup", "SetupRevivalPopup");
        var popup = Popup();
        // The first offer is free and has no close button.
        Assert.True(popup.txtUseFree.activeSelf);
        Assert.False(popup.btnCloseButton.activeSelf);
        Assert.Equal("Score: 1234", Session.Text(popup.txtScore));

        ClickUse();
        Assert.True(GameLogic.SingleInstance.isRevival);
        Assert.Null(GameLogic.SingleInstance.levelOver);
        Assert.False(popup.gameObject.activeSelf);
        Assert.True(SingletonManager.Instance.CanvasManager.RevivalMessage.activeSelf);
        // The free revival moves the tutorial count from 0 to 1 and shows the revival message,
        // which is gone after two seconds.
        Assert.Equal(1, Session.Saved.tutorialRevivalCount);
        EngineLoop.Run(2f);
        Assert.False(SingletonManager.Instance.CanvasManager.RevivalMessage.activeSelf);

        // Step 1 asks 50 gems; the second revival of the game asks 100 and adds a booster.
        Session.Pref.tutorialRevivalCount = 3;
        popup.gameObject.SetActive(true);
        Session.Call("RevivalPopup", "SetupRevivalPopup");
        Assert.True(popup.PnlRevivalButtonBuyRevival.activeSelf);
        Assert.Equal("100", Session.Text(popup.TxtRevivalButtonPrice));
        Assert.True(popup.pnlRevivalItemsExplanation_ReviveBundle.activeSelf);
        // The icon's sprite name ties the bundled booster to BlowingBrick.
        Assert.Equal("classic_BlowingBrick_NORMAL", popup.go_imgBoosterIcon.GetComponent<Image>().sprite.name);
        ClickUse();
        var saved = Session.Saved;
        // 130 - 100 = 30 gems remain, one BlowingBrick booster is added, and this is the second
        // revival of the game.
        Assert.Equal(30, saved.Gems);
        Assert.Equal(1, saved.Boosters.BoosterList.Find(b => b.BoosterName == BoosterName.BlowingBrick).Count);
        Assert.Equal(2, GameData.SingleInstance.RevivalsUsedInThisGame);

        // A new game: its first gem offer is 50 again, and the gems are shown from the start.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Game");
        EngineLoop.Run(0.1f);
        // The new scene is expected to show the 30 remaining gems as soon as it loads.
        Assert.Equal("30", Session.Text(Session.Named("txtGems")));
        Session.Call("RevivalPopup", "SetupRevivalPopup");
        Assert.Equal("50", Session.Text(Popup().TxtRevivalButtonPrice));
    }

    [Fact]
    public void TooFewGemsOpenTheShopAndAnAdRevivesOnTheReward()
    {
        // A count of 1 is the 50-gem step and only 20 gems are held, so the gem shop opens, the
        // popup stays open and no gems are taken.
        Session.Start(Session.Returning + "<Gems>20</Gems><tutorialRevivalCount>1</tutorialRevivalCount>", scene: "Game");
        Session.Call("RevivalPopup", "SetupRevivalPopup");
        ClickUse();
        Assert.True(SingletonManager.Instance.CanvasManager.GemShop.activeSelf);
        Assert.True(Popup().gameObject.activeSelf);
        Assert.Equal(20, Session.Saved.Gems);

        // A count of 2 offers a rewarded ad instead of gems.
        Session.Pref.tutorialRevivalCount = 2;
        Session.Call("RevivalPopup", "SetupRevivalPopup");
        Assert.True(Popup().PnlRevivalButtonWatchAd.activeSelf);
        ClickUse();
        // The revival waits for the reward: the game is paused and not revived until the ad ends
        // about two seconds later, and then the count moves to 3.
        Assert.Equal(0, Time.timeScale);
        Assert.False(GameLogic.SingleInstance.isRevival);
        EngineLoop.Run(2f);
        Assert.True(GameLogic.SingleInstance.isRevival);
        Assert.Equal(3, Session.Saved.tutorialRevivalCount);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void CancelCountsGemOffersAndEndsTheLevel()
    {
        // A count of 1 is a gem offer, so cancelling records one cancelled gem revival and ends
        // the game, which raises the total game count from 1 to 2.
        Session.Start(Session.Returning + "<tutorialRevivalCount>1</tutorialRevivalCount><Count_TotalGameEnd>1</Count_TotalGameEnd>", scene: "Game");
        var main = UnityEngine.Object.FindObjectOfType<Main>();
        var popup = Popup();
        Session.Call("RevivalPopup", "SetupRevivalPopup");
        // While the popup is open the FingerGestures object is off; cancelling must turn it back
        // on.
        Assert.False(main.FingerGesturesScript.activeSelf);
        var output = Session.Output(() => Session.Call("RevivalPopup", "CancelRevivalPopup"));
        var saved = Session.Saved;
        Assert.Equal(2, saved.tutorialRevivalCount);
        Assert.Equal(1, saved.cancelledGemRevivalCount);
        Assert.Equal(2, saved.Count_TotalGameEnd);
        Assert.True(main.transform.Find("pnlGameOver").gameObject.activeSelf);
        Assert.True(main.FingerGesturesScript.activeSelf);
        // The cancel logs the revival as not taken with price type IAP. With the game total now 2,
        // the game-over interstitial is expected to show, as in the ads tests.
        Assert.Contains("Revival revived=False, priceType=IAP", output);
        Assert.Contains("InterstitialAds placement=GAME_OVER, action=CHANCE, network=, result=SUCCESS", output);

        // A cancelled ad offer clears the count; at step 0 the tutorial does not advance.
        popup.gameObject.SetActive(true);
        // Replacing CurrentRevivalObject turns this into an ad offer without rebuilding the popup;
        // the earlier cancelled-gem count of 1 must drop to 0.
        popup.CurrentRevivalObject = new RevivalObject { RevivalOfferPriceType = RevivalPriceType.RewardedAd };
        Session.Pref.tutorialRevivalCount = 0;
        var rewardAd = AdsRequestHelper.getRewardedAdapter();
        rewardAd.loaded = false;
        // With no ad loaded, the watch click waits, and the cancel comes while it is still
        // waiting.
        popup.BtnWatchAdToRevive_Clicked();
        popup.CancelRevivalPopup();
        Assert.Equal(0, Session.Saved.cancelledGemRevivalCount);
        Assert.Equal(0, Session.Saved.tutorialRevivalCount);

        // The watch pressed while the ad was loading ended with the cancel: the next popup plays no ad.
        popup.gameObject.SetActive(true);
        rewardAd.Request();
        EngineLoop.Run(0.1f);
        Assert.False(rewardAd.isPlaying());

        // A watch whose load fails ends with the no-ads message; a later load plays no ad.
        rewardAd.loaded = false;
        popup.BtnWatchAdToRevive_Clicked();
        // The network drops before Request, so the load the player waits for fails.
        Application.internetReachability = NetworkReachability.NotReachable;
        rewardAd.Request();
        EngineLoop.Run(0.1f);
        Assert.Equal("No videos are available right now. Please try again later.", Session.Text(popup.txtMessageForRewarded));
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        rewardAd.Request();
        EngineLoop.Run(0.1f);
        Assert.False(rewardAd.isPlaying());
        // None of the failed or abandoned watches may revive the player.
        Assert.False(GameLogic.SingleInstance.isRevival);
    }

    [Fact]
    public void InGameThemeShowsTheWinterOrDefaultLook()
    {
        // The winter theme is expected to show its decorations and background, hide the skin
        // button and narrow the top-right panel to 180 wide, against 250 in the default look.
        Session.Start(Session.Returning + "<CurrentActiveTheme>winter</CurrentActiveTheme>", scene: "Game");
        var theme = UnityEngine.Object.FindObjectOfType<ThemeOrganizer>();
        Assert.True(theme.WinterOnlyDecorations[0].activeSelf);
        Assert.True(theme.BackgroundPanel_Winter.activeSelf);
        Assert.False(theme.BackgroundPanel_Default.activeSelf);
        Assert.False(theme.skinSelectButton.activeSelf);
        Assert.Equal(180, theme.topRightPanel.GetComponent<RectTransform>().sizeDelta.x);
        Assert.Equal("1", Session.Text(Session.Named("txtLevel")));
        // ThemeFixForGameOver switches the game-over screen to white XP text and winter hills in
        // this theme.
        Session.Call("ThemeOrganizer", "ThemeFixForGameOver");
        Assert.Equal(Color.white, theme.LcGO_txtXPEarned.GetComponent<Text>().color);
        Assert.True(theme.LcGO_pnlBgHillsWinter.activeSelf);
        Assert.False(theme.LcGO_pnlMountainNormal.activeSelf);

        Session.Start(scene: "Game");
        theme = UnityEngine.Object.FindObjectOfType<ThemeOrganizer>();
        Assert.False(theme.WinterOnlyDecorations[0].activeSelf);
        Assert.True(theme.skinSelectButton.activeSelf);
        Assert.Equal(250, theme.topRightPanel.GetComponent<RectTransform>().sizeDelta.x);
        Session.Call("ThemeOrganizer", "ThemeFixForGameOver");
        // An exact float comparison against the red channel of the default XP text colour.
        Assert.Equal(0.79607844f, theme.LcGO_txtXPEarned.GetComponent<Text>().color.r);
        Assert.True(theme.LCGO_pnlMountainWinter.activeSelf == false && theme.LcGO_pnlBgHillsNormal.activeSelf);
    }

    [Fact]
    public void SharingSendsTheScoreAndTheStoreUrl()
    {
        Session.Start(scene: "Game");
        GameData.SingleInstance.CurrentScore = 4321;
        var output = Session.Output(() => Session.Call("Sharing", "Share_Clicked"));
        Assert.Contains("Event Scoreshared shared=True", output);
        // Two spaces after "Share:" mean an empty title; the text carries the score, a hashtag and
        // the store URL.
        Assert.Matches(@"Share:  \| I scored 4321 #\w+ market://details\?id=com\.example\.game", output);
        // ShareTheGame sets a title ending in "Game" and puts a colon before the URL.
        Assert.Matches(@"Share: \w+ Game \| Check out this awesome game #\w+ :market://details\?id=com\.example\.game",
            Session.Output(() => Session.Call("Sharing", "ShareTheGame")));
    }

    [Fact]
    public void LeaderboardRowShowsTheFirstNameAndScoreAndKeepsThePlaceholder()
    {
        Session.Start(scene: "Game");
        var row = UnityEngine.Object.FindObjectOfType<SocialLeaderBoardItemGUI>();
        var placeholder = row.imgPhoto.GetComponent<Image>().sprite;
        // The row shows only the first word of the name and the score as digits, and its photo
        // sprite is expected to stay the same placeholder.
        row.score = 1200;
        row.name = "John Smith";
        row.fbId = "42";
        Session.Call("SocialLeaderBoardItemGUI", "SetupItem");
        Assert.Equal("John", Session.Text(row.txtName));
        Assert.Equal("1200", Session.Text(row.txtScore));
        Assert.Same(placeholder, row.imgPhoto.GetComponent<Image>().sprite);
    }

    [Fact]
    public void ScreenshotIsWrittenAndTheButtonComesBackAndRowsAreAdded()
    {
        // Start returns the session directory, where exactly one PNG is expected to appear.
        var dir = Session.Start(scene: "Game");
        var shot = UnityEngine.Object.FindObjectOfType<TakeScreenshot>();
        Session.Call("TakeScreenshot", "btn_TakeScreenShot");
        // The button is hidden during the capture and must be back after 0.5 s.
        Assert.False(shot.Button_ScreenShot.activeSelf);
        var png = Directory.GetFiles(dir, "*.png").Single();
        // A PNG file begins with the byte 0x89 followed by "PNG", the opening of the standard PNG
        // signature.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(png).Take(4));
        EngineLoop.Run(0.5f);
        Assert.True(shot.Button_ScreenShot.activeSelf);

        Session.Call("TakeScreenshot", "CreateNewRow");
        // One new row adds 1 to 7 bricks, a second row must add more, and TopBlock reads 2 after
        // the two rows.
        int firstRow = GameObject.FindGameObjectsWithTag("Brick").Length;
        Assert.InRange(firstRow, 1, 7);
        Session.Call("TakeScreenshot", "CreateNewRow");
        Assert.True(GameObject.FindGameObjectsWithTag("Brick").Length > firstRow);
        Assert.Equal(2, GameLogic.SingleInstance.TopBlock);
    }
}
