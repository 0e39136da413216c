/// <summary>
/// Leaderboard IDs, the piggy bank offer's length in hours, and auto-connect states.
/// </summary>
public class Constants {

    public enum GameCenterAutoConnectStatus {
        NotConnected,
        Connected,
        SkipConnection
    }

    public const string LeaderboardID = "leaderboard_highscore";
    public const string LeaderboardTimedModeID = "leaderboard_timed_mode";
    public const int PiggyBankOfferActiveHours = 24;
}
