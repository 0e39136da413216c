/*
 * Sends analytics events through Unity Analytics' CustomEvent. Each public method names one event
 * and passes its arguments to Send as alternating keys and values, and Send builds the parameter
 * dictionary from them. The nested enums give the allowed values for buttons, ad placements and
 * actions, screens and UI sources, and they go into the event as enum values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// The game's event logger: each call sends one analytics event with its arguments.
/// </summary>
public class TGAdjust : MonoBehaviour {

    /// <summary>
    /// Set by Awake, so it is null until a TGAdjust has woken, and it points to the latest one when
    /// there are several.
    /// </summary>
    public static TGAdjust inst;

    public enum ButtonName { Home, Game_Top_Menu, REVIVE_WATCH }
    public enum ButtonResult { SUCCESS, PENDING, UNAVAILABLE, BUSY }
    public enum InterstitialAdsPlacement { GAME_OVER }
    public enum InterstitialAdsAction { CHANCE, IMPRESSION, CLICK, CLOSE }
    public enum VideoAdsPlacement { ADP_HOME, ADP_IN_GAME, VIDEO_IN_GAME_2 }
    public enum VideoAdsAction { IMPRESSION, CLICK, REWARDED, CLOSE }
    public enum PiggyBankUI { Main, GemStore }
    public enum PlayButtonLocation { HOME }
    public enum SceneName { HOME }
    public enum SkinSelectionButton { TUTORIAL, HOME, INGAME }
    public enum ThemeSelectionButton { HOME }

    void Awake() {
        inst = this;
    }

    /// <summary>
    /// Pairs the arguments as key and value, so ("a", 1, "b", 2) gives {a: 1, b: 2}. An odd
    /// trailing argument is dropped, a repeated key keeps its last value, and a non-string key
    /// throws InvalidCastException.
    /// </summary>
    private void Send(string eventName, params object[] keysAndValues) {
        Dictionary<string, object> data = new Dictionary<string, object>();
        for (int i = 0; i + 1 < keysAndValues.Length; i += 2) {
            data[(string)keysAndValues[i]] = keysAndValues[i + 1];
        }
        Analytics.CustomEvent(eventName, data);
    }

    public void LogGemShopClick(string productId) { Send("GemShopClick", "product", productId); }
    public void LogGemsAdd(GemEarnedSources source, int amount) { Send("GemsAdd", "source", source, "amount", amount); }
    public void LogGemsSub(GemSinkSources sink, int amount) { Send("GemsSub", "sink", sink, "amount", amount); }
    /// <summary>
    /// completed defaults to false, so a call without it logs the purchase as not completed.
    /// </summary>
    public void LogPiggyBankBuy(int amount, PiggyBankUI ui, bool completed = false) { Send("PiggyBankBuy", "amount", amount, "ui", ui, "completed", completed); }
    public void LogSetting(string from) { Send("Setting", "from", from); }
    public void LogSkinButtonClicked(SkinSelectionButton button) { Send("SkinButtonClicked", "button", button); }
    public void LogSkinSelected(int skinIndex) { Send("SkinSelected", "skin", skinIndex); }
    public void LogThemeSelected(ThemeSelectionButton button, string theme) { Send("ThemeSelected", "button", button, "theme", theme); }
    public void PressButton(ButtonName button, ButtonResult result) { Send("PressButton", "button", button, "result", result); }
    public void SetPlayButtonLocation(PlayButtonLocation location) { Send("PlayButtonLocation", "location", location); }
    public void SetScene(SceneName scene) { Send("Scene", "scene", scene); }

    public void LogInterstitialAds(InterstitialAdsPlacement placement, InterstitialAdsAction action, string networkName, string result) {
        Send("InterstitialAds", "placement", placement, "action", action, "network", networkName, "result", result);
    }

    public void LogVideoAds(VideoAdsPlacement placement, VideoAdsAction action, string networkName) {
        Send("VideoAds", "placement", placement, "action", action, "network", networkName);
    }

    /// <summary>
    /// Sends the offer's price type, price, assumed price type and bundled booster. revivalObject
    /// must not be null, and booster is null when no booster is bundled.
    /// </summary>
    public void LogRevival(bool revived, RevivalObject revivalObject) {
        Send("Revival", "revived", revived, "priceType", revivalObject.RevivalOfferPriceType, "price", revivalObject.RevivalIAPPrice,
            "assumedType", revivalObject.AssumedPriceType, "booster", revivalObject.OfferBundledBooster);
    }
}
