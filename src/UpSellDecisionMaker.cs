/*
 * Lazily created single helper that, on the home screen, opens CanvasManager's welcome offer modal
 * based on the saved user data.
 */
using System;

public class UpSellDecisionMaker {

    private static UpSellDecisionMaker _singleInstance = null;

    public static UpSellDecisionMaker SingleInstance {
        get {
            if (_singleInstance == null) {
                _singleInstance = new UpSellDecisionMaker();
            }
            return _singleInstance;
        }
    }

    /// <summary>Shows the offer modal while an offer pack is running.</summary>
    public void DecideToShowWelcomePackPopup_OnHomeScreen() {
        UserPref userPref = GameData.SingleInstance.CurrentUserPref;
        // Both must hold: a named pack and an end date after now, so the defaults (an empty name
        // and DateTime.MinValue) never show it.
        if (!string.IsNullOrEmpty(userPref.ActiveOfferPack) && userPref.WelcomeOfferEndDate > DateTime.Now) {
            SingletonManager.Instance.CanvasManager.ShowWelcomeOfferModal();
        }
    }
}
