using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's state for this run: the loaded user data, what the next scene should do, and the
/// current level and score.
/// </summary>
public class GameData {

    private static GameData _singleInstance = null;

    public static GameData SingleInstance {
        get {
            if (_singleInstance == null) {
                _singleInstance = new GameData();
            }
            return _singleInstance;
        }
    }

    /// <summary>Null until SingletonManager loads it.</summary>
    public UserPref CurrentUserPref = null;
    public string SavedGameInProgress = null;
    public object CurrentChallengeData = null;
    public SceneCommand CurrentSceneCommand = null;
    public GameModeEnum GameMode = GameModeEnum.Normal;
    public bool TutorialMode = false;
    public string RedirectedFrom = "";
    public int CurrentLevel = 1;
    public int CurrentScore = 0;
    public int RevivalsUsedInThisGame = 0;
    public string CurrentUserGSId = "";
    public string CurrentUserGSName = "";
    public string CurrentUserGSFacebookId = "";
    public List<SocialLeaderBoardItem> friendsList = new List<SocialLeaderBoardItem>();
    public Dictionary<string, BrickFeature> CurrentLevelBrickFeatureList = new Dictionary<string, BrickFeature>();

    /// <summary>A build flag for the Amazon store; this build is not one.</summary>
    public bool IsAmazon = false;

    /// <summary>The boosters kept in the user data, made on first use.</summary>
    public GameBoosters CurrentGameBoosters {
        get {
            if (CurrentUserPref.Boosters.BoosterList.Count == 0) {
                CurrentUserPref.Boosters.BoosterList.Add(new Booster { BoosterName = BoosterName.BlowingBrick });
                CurrentUserPref.Boosters.BoosterList.Add(new Booster { BoosterName = BoosterName.CleanColor });
                CurrentUserPref.Boosters.BoosterList.Add(new Booster { BoosterName = BoosterName.CleanBoard });
            }
            return CurrentUserPref.Boosters;
        }
    }

    public string GameRateUrlAndroid { get { return "market://details?id=" + Application.identifier; } }
    public string GameRateUrlIOS { get { return "itms-apps://itunes.apple.com/app/" + Application.identifier; } }
    /// <summary>The store page of the platform this runs on.</summary>
    public string GameRateUrlUnified { get { return Application.platform == RuntimePlatform.IPhonePlayer ? GameRateUrlIOS : GameRateUrlAndroid; } }

    /// <summary>support@ the maker's domain, read from the identifier (com.maker.game: maker.com).</summary>
    public string ContactEmailAddress {
        get {
            string[] parts = Application.identifier.Split('.');
            return "support@" + (parts.Length > 1 ? parts[1] + "." + parts[0] : parts[0]);
        }
    }
}
