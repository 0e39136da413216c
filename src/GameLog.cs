/*
 * Records progress. Home-screen loads are counted in the saved user data, while tutorial starts,
 * gem buys and valid purchases go to Unity Analytics as custom events. The single instance is
 * created on first access.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;

/// <summary>
/// Counts and logs the player's progress.
/// </summary>
public class GameLog {

    private static GameLog _singleInstance = null;

    public static GameLog SingleInstance {
        get {
            if (_singleInstance == null) {
                _singleInstance = new GameLog();
            }
            return _singleInstance;
        }
    }

    public void LogHomeScreenLoad() {
        // Saved on every load, so the count on disk keeps up with memory.
        GameData.SingleInstance.CurrentUserPref.Count_HomeScreenLoad++;
        IOManager.SingleInstance.SaveUserPref(GameData.SingleInstance.CurrentUserPref);
    }

    public void LogTutorialStarted() {
        // The tutorial event carries how many home loads came before it.
        Analytics.CustomEvent("TutorialStarted", new Dictionary<string, object> { { "homeLoads", GameData.SingleInstance.CurrentUserPref.Count_HomeScreenLoad } });
    }

    public void LogGemBuy(string productId, int gems) {
        Analytics.CustomEvent("GemBuy", new Dictionary<string, object> { { "product", productId }, { "gems", gems } });
    }

    public void LogInAppValidPurchase(Product product) {
        // A null product is still logged, with a null product id.
        Analytics.CustomEvent("InAppValidPurchase", new Dictionary<string, object> { { "product", product == null ? null : product.definition.id } });
    }
}
