/*
 * Every saved value is a public field with an initializer, so a new UserPref holds a fresh
 * player's state; GameData keeps the loaded one as CurrentUserPref.
 */
using System;

/// <summary>
/// The user's saved data; IOManager keeps it in UserPref.xml.
/// </summary>
public class UserPref {
    public bool TutorialPlayed = false;
    public int Gems = 0;
    public int CurrentXP = 0;
    public int ShamanRank = 0;
    public bool ShamanUnlockedInGame = false;
    public int UserHighScore = 0;
    /// <summary>The best score of the winter theme.</summary>
    public int UserHighScoreWinter = 0;
    public bool UserHighScoreSentToServer = false;
    public int Count_HomeScreenLoad = 0;
    public int Count_TotalGameStart = 0;
    public int Count_TotalGameEnd = 0;
    /// <summary>
    /// Empty by default; ScoreManager treats any value other than "winter" as the main theme.
    /// </summary>
    public string CurrentActiveTheme = "";
    public bool winterThemeUsed = false;
    /// <summary>
    /// Index into SkinManager.skins, read by SkinManager.ChangeSkin.
    /// </summary>
    public int selectedSkinIndex = 0;
    public int selectedSkinIndex_PreviousSelection = 0;
    public bool changeSkinButtonClicked = false;
    public bool WelcomeGiftGiven = false;
    public string ActiveOfferPack = "";
    /// <summary>
    /// DateTime.MinValue is never after now, so by default no offer runs.
    /// </summary>
    public DateTime WelcomeOfferEndDate = DateTime.MinValue;
    /// <summary>
    /// PiggyBankPanel runs the offer only while this is above zero and the end date below is still
    /// ahead.
    /// </summary>
    public int PiggyBankAmount = 0;
    public DateTime PiggyBankOfferEndDate = DateTime.MinValue;
    public bool RemoveAdsPurchased = false;
    public DateTime WatchRewardedLastTime = DateTime.MinValue;
    public bool WatchRewardedInGame = false;
    public int tutorialRevivalCount = 0;
    public int cancelledGemRevivalCount = 0;
    public int GameCenterAutoConnectStatus = (int)Constants.GameCenterAutoConnectStatus.NotConnected;
    public bool FacebookConnected = false;
    public string UserFacebookId = "";
    public int isGDPRArea = -1;
    public int consentGiven = -1;
    public GameBoosters Boosters = new GameBoosters();
}
