/// <summary>
/// Sells boosters for gems through the shared GameData. BuyBooster adds count to the named booster
/// in the player's list, takes price from the gem total and saves the user data. Like this class's
/// own instance, the booster list is created on first use.
/// </summary>
public class BoosterManager {

    private static BoosterManager _singleInstance = null;

    public static BoosterManager SingleInstance {
        get {
            if (_singleInstance == null) {
                _singleInstance = new BoosterManager();
            }
            return _singleInstance;
        }
    }

    public void BuyBooster(BoosterName boosterName, int count, int price) {
        Booster booster = GameData.SingleInstance.CurrentGameBoosters.BoosterList.Find(b => b.BoosterName == boosterName);
        booster.Count += count;
        GameData.SingleInstance.CurrentUserPref.Gems -= price;
        IOManager.SingleInstance.SaveUserPref(GameData.SingleInstance.CurrentUserPref);
    }
}
