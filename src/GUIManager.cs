/*
 * Finds UI by object name at each call rather than holding references, so it works on whichever
 * scene is loaded. HideRevivalPopupAndContinueGameFlow closes the RevivalManager if one exists.
 * CancelRevivalOption runs that and counts a finished game, then saves. It then switches the theme
 * for game over, shows Main's pnlGameOver and asks the GameCenter object for an interstitial ad.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Writes the game's numbers on screen and moves the level between revival and game over.
/// </summary>
public class GUIManager {

    private static GUIManager _singleInstance = null;

    public static GUIManager SingleInstance {
        get {
            if (_singleInstance == null) {
                _singleInstance = new GUIManager();
            }
            return _singleInstance;
        }
    }

    /// <summary>Gems into every shown txtGems, each booster's count into txt&lt;BoosterName&gt;.</summary>
    public void WriteBoostersGemsToGUI() {
        // Every Text is checked against txtGems and against txt plus each booster name:
        // txtCleanColor gets the CleanColor count.
        foreach (Text text in Object.FindObjectsOfType<Text>()) {
            if (text.gameObject.name == "txtGems") {
                text.text = GameData.SingleInstance.CurrentUserPref.Gems.ToString();
            }
            foreach (Booster booster in GameData.SingleInstance.CurrentGameBoosters.BoosterList) {
                if (text.gameObject.name == "txt" + booster.BoosterName) {
                    text.text = booster.Count.ToString();
                }
            }
        }
    }

    public void WriteProcessCurrentLevelBgDesignonUI() {
        // Found by name; a scene without txtLevel gets nothing written.
        GameObject txtLevel = GameObject.Find("txtLevel");
        if (txtLevel != null) {
            txtLevel.GetComponent<Text>().text = GameData.SingleInstance.CurrentLevel.ToString();
        }
    }

    public void HideRevivalPopupAndContinueGameFlow() {
        RevivalManager revivalPopup = Object.FindObjectOfType<RevivalManager>();
        if (revivalPopup != null) {
            revivalPopup.Hide();
        }
    }

    /// <summary>The player declined to revive: the level ends with the game-over panel.</summary>
    public void CancelRevivalOption() {
        HideRevivalPopupAndContinueGameFlow();
        GameData.SingleInstance.CurrentUserPref.Count_TotalGameEnd++;
        IOManager.SingleInstance.SaveUserPref(GameData.SingleInstance.CurrentUserPref);

        ThemeOrganizer themeOrganizer = Object.FindObjectOfType<ThemeOrganizer>();
        if (themeOrganizer != null) {
            themeOrganizer.ThemeFixForGameOver();
        }
        if (SingletonManager.Instance.Main != null) {
            // Find returns null when Main has no pnlGameOver child, and the next step then throws;
            // the Game scene Scenes builds has one.
            SingletonManager.Instance.Main.transform.Find("pnlGameOver").gameObject.SetActive(true);
        }
        // SendMessage reaches any component on GameCenter with that method name; Scenes puts
        // GameCenterUtil, NotificationHandle and AdmobManager there.
        SingletonManager.Instance.GuiEventListener.ScriptGameObjectGameCenter.SendMessage("GameOver_ShowInterstitialAd");
    }
}
