/*
 * Drives the rewarded-video panel and the game-over interstitial through scripted sessions, then
 * checks gems, cooldown text, time scale, music and the ad results written to the log. Each test
 * starts a session from saved-data XML, presses buttons through Session.Call or onClick.Invoke,
 * and advances frames with EngineLoop.Run. It then compares what Session.Saved returns, or changes
 * values live through Session.Pref before the next call. The ad adapters come from
 * AdsRequestHelper, whose loaded flag and Request call let a test choose when an ad is in stock.
 */
using System;
using UnityEngine;
using Xunit;

public class AdsTests
{
    /// <summary>
    /// Looked up anew on each call, so a test that restarts the session gets the current panel
    /// rather than one from an earlier scene.
    /// </summary>
    static WatchAdPanel Panel() { return UnityEngine.Object.FindObjectOfType<WatchAdPanel>(); }
    /// <summary>
    /// Music counts as on while the shared sound trigger's music source is playing; the ad tests
    /// expect it off during an ad and on again afterwards.
    /// </summary>
    static bool MusicOn { get { return SingletonManager.Instance.SoundTrigger.musicSource.isPlaying; } }

    [Fact]
    public void RewardedAdGrantsGemsAndStartsTheCooldown()
    {
        // Gems start at 10, so the reward is the difference: a saved total of 16 to 22 means 6 to
        // 12 gems were earned.
        Session.Start(Session.Returning + "<Gems>10</Gems>");
        Assert.True(Panel().pnlAdAvailable.activeSelf);
        Assert.True(Panel().imgHighlightObj.activeSelf);

        // The click is expected to pause the game (time scale 0) and stop the music at once; both
        // should be back after two seconds of frames.
        Session.Call("WatchAdPanel", "btn_ShowRewarded_Clicked");
        Assert.Equal(0, Time.timeScale);
        Assert.False(MusicOn);
        EngineLoop.Run(2f);
        Assert.True(MusicOn);
        var saved = Session.Saved;
        Assert.InRange(saved.Gems, 16, 22);
        // The cooldown is stamped with the reward time, which must lie within 5 seconds of now.
        Assert.InRange((DateTime.Now - saved.WatchRewardedLastTime).TotalSeconds, 0, 5);
        // Watched from the home scene, so the in-game reward flag stays false, unlike the
        // Game-scene test below.
        Assert.False(saved.WatchRewardedInGame);
        Assert.Equal(1, Time.timeScale);
        // The message names the earned amount, which is the saved total minus the 10 starting
        // gems; for example, 17 saved gives "You earned 7 gems."
        Assert.Equal("Congratulations! You earned " + (saved.Gems - 10) + " gems.", Session.Text(Panel().messageBoxText));
        // The gem counter is expected to show the new total only after a further 1.2 seconds of
        // frames.
        EngineLoop.Run(1.2f);
        Assert.Equal(saved.Gems.ToString(), Session.Text(Session.Named("txtGems")));
        Assert.True(Panel().pnlAdNotAvailable.activeSelf);
        // A prefix of "9 min 5" means between 9:50 and 9:59 remain, which fits a cooldown of about
        // ten minutes that started some 3.2 seconds of frames ago.
        Assert.StartsWith("9 min 5", Session.Text(Panel().txtRemainingTime));

        // A second click during the cooldown must be logged as BUSY and must not start an ad.
        var output = Session.Output(() => Session.Call("WatchAdPanel", "btn_ShowRewarded_Clicked"));
        Assert.Contains("result=BUSY", output);
        Assert.DoesNotContain("showing rewarded ad", output);
    }

    [Fact]
    public void InGamePanelCountsDownInMinutesAndMarksTheInGameReward()
    {
        // The last watch was 150 seconds ago. In the Game scene the remaining time is shown as
        // m:ss, so about ten minutes less 2:30 gives 7:30, which matches 7:xx.
        Session.Start(Session.Returning + "<WatchRewardedLastTime>" + DateTime.Now.AddSeconds(-150).ToString("s") + "</WatchRewardedLastTime>", scene: "Game");
        Assert.Matches("^7:[0-9][0-9]$", Session.Text(Panel().txtRemainingTime));
        Assert.False(Panel().imgNotificationIconForAds.activeSelf);

        // Setting the last watch to DateTime.MinValue ends the cooldown live, so the click that
        // follows can show an ad.
        Session.Pref.WatchRewardedLastTime = DateTime.MinValue;
        Session.Call("WatchAdPanel", "btn_ShowRewarded_Clicked");
        EngineLoop.Run(2f);
        Assert.True(Session.Saved.WatchRewardedInGame);
        // While the reward message is up, the top menu canvas is expected at sorting order 1, and
        // back at 0 after five more seconds.
        Assert.Equal(1, Panel().canvasTopMenu.sortingOrder);
        EngineLoop.Run(5f);
        Assert.Equal(0, Panel().canvasTopMenu.sortingOrder);
    }

    [Fact]
    public void WithNoAdInStockTheLoadingMessageWaitsAndTheAdPlaysWhenItLoads()
    {
        Session.Start();
        var rewardAd = AdsRequestHelper.getRewardedAdapter();
        // With the ad marked as not loaded, the click has to wait: it is logged as PENDING and a
        // loading message appears.
        rewardAd.loaded = false;
        Assert.Contains("result=PENDING", Session.Output(() => Session.Call("WatchAdPanel", "btn_ShowRewarded_Clicked")));
        Assert.Equal("Loading the video...", Session.Text(Panel().messageBoxText));
        Assert.True(Panel().messageBoxPanel.activeSelf);

        // Request loads the ad; within 0.1 s the waiting click is expected to play it, stop the
        // music and close the loading box.
        rewardAd.Request();
        EngineLoop.Run(0.1f);
        Assert.True(rewardAd.isPlaying());
        Assert.False(MusicOn);
        Assert.False(Panel().messageBoxPanel.activeSelf);
        EngineLoop.Run(2f);
        Assert.True(MusicOn);
        // The same 6 to 12 reward as in the first test, where 16 to 22 was saved on top of 10
        // starting gems.
        Assert.InRange(Session.Saved.Gems, 6, 12);
    }

    [Fact]
    public void WithoutNetworkTheNoAdsMessageShows()
    {
        Session.Start();
        AdsRequestHelper.getRewardedAdapter().loaded = false;
        // With no ad loaded and no network, the click is logged as UNAVAILABLE and the no-videos
        // message shows; the box is expected to close within 5.5 seconds.
        Application.internetReachability = NetworkReachability.NotReachable;
        Assert.Contains("result=UNAVAILABLE", Session.Output(() => Session.Call("WatchAdPanel", "btn_ShowRewarded_Clicked")));
        Assert.Equal("No videos are available right now. Please try again later.", Session.Text(Panel().messageBoxText));
        EngineLoop.Run(5.5f);
        Assert.False(Panel().messageBoxPanel.activeSelf);

        // A load the player waits for fails: no-ads message, and a later load plays nothing.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Session.Call("WatchAdPanel", "btn_ShowRewarded_Clicked");
        // Dropping the network between the click and the Request is what makes the load the player
        // waits for fail.
        Application.internetReachability = NetworkReachability.NotReachable;
        AdsRequestHelper.getRewardedAdapter().Request();
        EngineLoop.Run(0.1f);
        Assert.Equal("No videos are available right now. Please try again later.", Session.Text(Panel().messageBoxText));
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        AdsRequestHelper.getRewardedAdapter().Request();
        EngineLoop.Run(0.1f);
        Assert.False(AdsRequestHelper.getRewardedAdapter().isPlaying());
    }

    [Fact]
    public void StatusCheckRestoresTimeAndMusicOnceTheAdHasStopped()
    {
        Session.Start();
        // Checking the status while the ad is still playing must leave the game paused and the
        // music off.
        Session.Call("WatchAdPanel", "btn_ShowRewarded_Clicked");
        Panel().checkRewardAdStatusAsync();
        Assert.Equal(0, Time.timeScale);
        Assert.False(MusicOn);

        EngineLoop.Run(2f);
        // The time scale is forced back to 0 after the ad has ended, so the 1 that follows can
        // only come from the status check.
        Time.timeScale = 0;
        Panel().checkRewardAdStatusAsync();
        Assert.Equal(1, Time.timeScale);
        Assert.True(MusicOn);
    }

    [Fact]
    public void GameOverInterstitialPausesTheGameUntilItCloses()
    {
        // Two finished games are stored, so the game-over call shows an interstitial (SUCCESS),
        // pauses time and music and puts up the recover panel.
        Session.Start(Session.Returning + "<Count_TotalGameEnd>2</Count_TotalGameEnd>");
        Assert.Contains("result=SUCCESS", Session.Output(() => Session.Call("GameCenter", "GameOver_ShowInterstitialAd")));
        Assert.Equal(0, Time.timeScale);
        Assert.False(MusicOn);
        // "(Clone)" is the name Unity gives an instantiated copy of a prefab; this panel is
        // expected to exist while the ad runs and to be gone once it closes.
        Assert.NotNull(Session.Named("panelInterstitialFail(Clone)"));

        EngineLoop.Run(2f);
        Assert.Equal(1, Time.timeScale);
        Assert.True(MusicOn);
        Assert.Null(Session.Named("panelInterstitialFail(Clone)"));
    }

    [Fact]
    public void InterstitialBranchesAndTheRecoverButton()
    {
        // With one finished game no interstitial is logged at all; with five games it is skipped
        // again while RemoveAdsPurchased is set.
        Session.Start(Session.Returning + "<Count_TotalGameEnd>1</Count_TotalGameEnd>");
        Assert.DoesNotContain("InterstitialAds", Session.Output(() => Session.Call("GameCenter", "GameOver_ShowInterstitialAd")));
        Session.Pref.Count_TotalGameEnd = 5;
        Session.Pref.RemoveAdsPurchased = true;
        Assert.DoesNotContain("InterstitialAds", Session.Output(() => Session.Call("GameCenter", "GameOver_ShowInterstitialAd")));

        Session.Pref.RemoveAdsPurchased = false;
        var interstitial = AdsRequestHelper.getInterstitialAdapter();
        // With no interstitial loaded, the call is logged as PENDING while the network is up and
        // as UNAVAILABLE once it is down.
        interstitial.loaded = false;
        Assert.Contains("result=PENDING", Session.Output(() => Session.Call("GameCenter", "GameOver_ShowInterstitialAd")));
        Application.internetReachability = NetworkReachability.NotReachable;
        Assert.Contains("result=UNAVAILABLE", Session.Output(() => Session.Call("GameCenter", "GameOver_ShowInterstitialAd")));

        // The recover button resumes the game when the close never comes.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        interstitial.loaded = true;
        // The ad is shown but no close arrives; clicking BtnContinueAfterInterstitialFail must
        // restore time and music at once, and the panel must be gone 0.1 s later.
        Session.Call("GameCenter", "GameOver_ShowInterstitialAd");
        Assert.Equal(0, Time.timeScale);
        Session.Named("BtnContinueAfterInterstitialFail").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Assert.Equal(1, Time.timeScale);
        Assert.True(MusicOn);
        EngineLoop.Run(0.1f);
        Assert.Null(Session.Named("panelInterstitialFail(Clone)"));

        // A failure reported through AdmobManager.onFail while the recover panel is up must also
        // unpause the game and remove the panel.
        Session.Call("GameCenter", "InterstitialFailShowRecoverPanel");
        Time.timeScale = 0;
        Session.Named("GameCenter").GetComponent<AdmobManager>().onFail(interstitial, "failed");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Session.Named("panelInterstitialFail(Clone)"));
    }
}
