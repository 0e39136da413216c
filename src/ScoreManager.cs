/// <summary>
/// Lazily created single instance that reports the best score of the active theme. It gives the
/// winter record only when CurrentActiveTheme is exactly "winter" (case matters), and the main
/// record for any other value, including the empty default.
/// </summary>
public class ScoreManager {

    private static ScoreManager _singleInstance = null;

    public static ScoreManager SingleInstance {
        get {
            if (_singleInstance == null) {
                _singleInstance = new ScoreManager();
            }
            return _singleInstance;
        }
    }

    /// <summary>The best score of the active theme.</summary>
    public int GetHighScoreOfTheme() {
        if (GameData.SingleInstance.CurrentUserPref.CurrentActiveTheme == "winter") {
            return GameData.SingleInstance.CurrentUserPref.UserHighScoreWinter;
        }
        return GameData.SingleInstance.CurrentUserPref.UserHighScore;
    }
}
