/*
 * Checks the leaderboard sign-in flow and the reminder notifications by reading
 * UM_GameServiceManager's in-memory Scores and connection state, and NotificationManager's
 * scheduled table. BoardShows counts how many times the output captured during one action reports
 * the main board being shown. DelayHours turns a scheduled notification's time into whole hours
 * from now. Sessions start from saved-data XML, and network reachability is switched by hand to
 * choose whether a connect succeeds.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class GameCenterTests
{
    static UM_GameServiceManager Services { get { return UM_GameServiceManager.Instance; } }
    /// <summary>
    /// A saved-data fragment that sets GameCenterAutoConnectStatus to 1, appended to a returning
    /// player's data.
    /// </summary>
    const string Connected = "<GameCenterAutoConnectStatus>1</GameCenterAutoConnectStatus>";

    static int BoardShows(Action action)
    {
        // Regex.Matches counts every occurrence, so an action that shows the board twice gives 2
        // rather than 1.
        return Regex.Matches(Session.Output(action), "leaderboard " + Constants.LeaderboardID + " shown").Count;
    }

    [Fact]
    public void AutoConnectAfterThreeHomeLoadsSubmitsTheUnsentHighScoreOnce()
    {
        // Three home loads reach the auto-connect point; the 900 high score, not yet sent, is
        // expected to go out when the connect succeeds.
        Session.Start(Session.Returning + "<Count_HomeScreenLoad>3</Count_HomeScreenLoad><UserHighScore>900</UserHighScore>");
        Assert.True(Services.IsConnected);
        var saved = Session.Saved;
        Assert.Equal((int)Constants.GameCenterAutoConnectStatus.Connected, saved.GameCenterAutoConnectStatus);
        Assert.True(saved.UserHighScoreSentToServer);
        Assert.Equal(900, Services.Scores[Constants.LeaderboardID]);

        // Once sent, a later connect does not send it again.
        Session.Pref.UserHighScore = 1500;
        Session.Call("GameCenter", "ShowLeaderBoard");
        // The stub board keeps the higher score, so 1500 would have replaced 900 had it been sent;
        // 900 shows that the later connect did not resend.
        Assert.Equal(900, Services.Scores[Constants.LeaderboardID]);
    }

    [Fact]
    public void AutoConnectWaitsForThreeLoadsAndIsTriedOnlyOnce()
    {
        // Two home loads are below the auto-connect point, so no connect happens.
        Session.Start(Session.Returning + "<Count_HomeScreenLoad>2</Count_HomeScreenLoad>");
        Assert.False(Services.IsConnected);

        // The first attempt saves SkipConnection even when the connect fails.
        var dir = Session.Start(Session.Returning + "<Count_HomeScreenLoad>3</Count_HomeScreenLoad>", run: 0);
        EngineLoop.Frame();
        Application.internetReachability = NetworkReachability.NotReachable;
        EngineLoop.Frame();
        Assert.Equal(UM_ConnectionState.CONNECTION_FAILED, Services.ConnectionSate);
        Assert.Equal((int)Constants.GameCenterAutoConnectStatus.SkipConnection, Session.Saved.GameCenterAutoConnectStatus);

        // Booting again from the save directory returned above must not connect within 0.2 s.
        Scenes.Boot(dir);
        EngineLoop.Run(0.2f);
        Assert.False(Services.IsConnected);
    }

    [Fact]
    public void ShowLeaderBoardConnectsFirstAndShowsTheBoardOnce()
    {
        Session.Start();
        Assert.False(Services.IsConnected);
        // ShowLeaderBoard connects first while disconnected and then shows the board exactly once;
        // the second call, already connected, also shows it exactly once.
        Assert.Equal(1, BoardShows(() => Session.Call("GameCenter", "ShowLeaderBoard")));
        Assert.True(Services.IsConnected);
        Assert.Equal((int)Constants.GameCenterAutoConnectStatus.Connected, Session.Saved.GameCenterAutoConnectStatus);
        Assert.Equal(1, BoardShows(() => Session.Call("GameCenter", "ShowLeaderBoard")));
    }

    [Fact]
    public void ScoresAreKeptOnlyWhileConnected()
    {
        // The status is 1 and the score counts as sent, yet a score submitted right after start
        // must leave Scores empty, so nothing is submitted before a connection exists.
        Session.Start(Session.Returning + Connected + "<UserHighScoreSentToServer>true</UserHighScoreSentToServer>");
        Session.Call("GameCenter", "SubmitSinglePlayerScore", 300);
        Assert.Empty(Services.Scores);

        // Without network, ShowLeaderBoard must show nothing and leave ConnectionSate at
        // CONNECTION_FAILED.
        Application.internetReachability = NetworkReachability.NotReachable;
        Assert.Equal(0, BoardShows(() => Session.Call("GameCenter", "ShowLeaderBoard")));
        Assert.Equal(UM_ConnectionState.CONNECTION_FAILED, Services.ConnectionSate);

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Session.Call("GameCenter", "ShowLeaderBoard");
        Session.Call("GameCenter", "SubmitSinglePlayerScore", 300);
        Session.Call("GameCenter", "SubmitTimedSinglePlayerScore", 40);
        // Each mode has its own board: the normal score under LeaderboardID and the timed score
        // under LeaderboardTimedModeID.
        Assert.Equal(300, Services.Scores[Constants.LeaderboardID]);
        Assert.Equal(40, Services.Scores[Constants.LeaderboardTimedModeID]);
    }

    static int DelayHours(int id)
    {
        // Rounding to whole hours hides the seconds between scheduling and this check; for
        // example, 23 h 59 m 58 s gives 24.
        return (int)Math.Round((NotificationManager.scheduled[id].time - DateTime.Now).TotalHours);
    }

    [Fact]
    public void RemindersReplaceTheSetByXpAndShiftAtNight()
    {
        Session.Start(Session.Returning + "<ShamanRank>3</ShamanRank><CurrentXP>300</CurrentXP>");
        // The expected delays move 8 hours later when the clock reads 01:00 to 09:59; night is 8
        // then and 0 otherwise.
        int night = DateTime.Now.Hour >= 1 && DateTime.Now.Hour <= 9 ? 8 : 0;
        Session.Call("GameCenter", "ScheduleNotificationForPiggyBankTimeout");
        Session.Call("GameCenter", "ScheduleNotifications");
        // 300 of 1000 XP is above a fifth, so ids 1 and 2 are expected, not 3; 101 is the
        // piggy-bank reminder, added by the first call.
        Assert.Equal(new[] { 1, 2, 4, 5, 6, 7, 8, 9, 101 }, NotificationManager.scheduled.Keys.OrderBy(k => k));
        Assert.Equal("You gained 300 out of 1000 XP already.. Play now and reach to next rank", NotificationManager.scheduled[1].message);
        // Base delays: 24 hours for id 1, 120 (5 days) for id 2, 72 for id 4, 2880 (120 days) for
        // id 9 and 23 for the piggy bank.
        Assert.Equal(24 + night, DelayHours(1));
        Assert.Equal(120 + night, DelayHours(2));
        Assert.Equal(72 + night, DelayHours(4));
        Assert.Equal(2880 + night, DelayHours(9));
        Assert.Equal(23 + night, DelayHours(101));

        // A fifth of the rank or less: id 3 replaces 1 and 2.
        Session.Pref.CurrentXP = 200;
        // 200 of 1000 is exactly a fifth, the boundary case that still picks id 3.
        Session.Call("GameCenter", "ScheduleNotifications");
        Assert.Equal(new[] { 3, 4, 5, 6, 7, 8, 9, 101 }, NotificationManager.scheduled.Keys.OrderBy(k => k));
        Assert.Equal(24 + night, DelayHours(3));

        Session.Call("GameCenter", "CancelNotificationForPiggyBankTimeout");
        Assert.Equal(new[] { 3, 4, 5, 6, 7, 8, 9 }, NotificationManager.scheduled.Keys.OrderBy(k => k));
        // GetSDKLevel is expected to return whatever AndroidJNI.sdkLevel was set to, here 33.
        AndroidJNI.sdkLevel = 33;
        Assert.Equal(33, Session.Named("GameCenter").GetComponent<NotificationHandle>().GetSDKLevel());
    }
}
