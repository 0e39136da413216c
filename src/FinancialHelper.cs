/*
 * Each gem change here updates the shared user data and writes it to disk at once. It is then
 * reported to GameAnalytics as a source or sink flow. The single instance is created on first
 * access.
 */
using GameAnalyticsSDK;
using GameAnalyticsSDK.Events;

/// <summary>
/// Adds and takes the player's gems, saving and logging each change.
/// </summary>
public class FinancialHelper {

    private static FinancialHelper _singleInstance = null;

    public static FinancialHelper SingleInstance {
        get {
            if (_singleInstance == null) {
                _singleInstance = new FinancialHelper();
            }
            return _singleInstance;
        }
    }

    public void AddPlayerGems_NoPurchase(int gems, GemEarnedSources source) {
        GameData.SingleInstance.CurrentUserPref.Gems += gems;
        IOManager.SingleInstance.SaveUserPref(GameData.SingleInstance.CurrentUserPref);
        // The source name is sent as both the item type and the item id.
        GA_Resource.NewEvent(GAResourceFlowType.Source, "Gem", gems, source.ToString(), source.ToString());
        // Only adding logs to TGAdjust here; spending leaves that to its caller.
        TGAdjust.inst.LogGemsAdd(source, gems);
    }

    /// <summary>The caller logs the spend through TGAdjust.LogGemsSub.</summary>
    public void UsePlayerGems(int gems, GemSinkSources sink) {
        // Subtracted without a balance check, so spending more than the total leaves a negative
        // gem count.
        GameData.SingleInstance.CurrentUserPref.Gems -= gems;
        IOManager.SingleInstance.SaveUserPref(GameData.SingleInstance.CurrentUserPref);
        GA_Resource.NewEvent(GAResourceFlowType.Sink, "Gem", gems, sink.ToString(), sink.ToString());
    }
}
