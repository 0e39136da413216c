// Stand-in for the ad service (AdsRequestHelper and the GoogleMobileAds SDK). No ad network is
// reached: each adapter keeps one placeholder ad in stock, loaded a frame after each request while
// the network is reachable, and "plays" it for two seconds of real time.
using System.Collections.Generic;
using UnityEngine;

public class AdsRequestHelper
{
    public interface AdsCallback
    {
        void onRequest(AdsDriver sender, string networkName);
        void onLoad(AdsDriver sender, string networkName);
        void onFail(AdsDriver sender, string msg);
        void onOpen(AdsDriver sender, string networkName);
        void onClick(AdsDriver sender, string networkName);
        void onReward(AdsDriver sender, string networkName);
        void onClose(AdsDriver sender, string networkName);
    }

    public class AdsDriver
    {
        public string networkName = "StandInNetwork";
    }

    public class AdsAdapter : AdsDriver
    {
        readonly bool rewarded;
        readonly List<AdsCallback> callbacks = new List<AdsCallback>();
        /// <summary>An ad is in stock; a test may set it false to empty the stock.</summary>
        public bool loaded;
        bool showing;

        internal AdsAdapter(bool rewarded)
        {
            this.rewarded = rewarded;
            Request();
        }

        public void AddCallback(AdsCallback callback) { if (!callbacks.Contains(callback)) callbacks.Add(callback); }
        public void RemoveCallback(AdsCallback callback) { callbacks.Remove(callback); }
        public bool isLoaded() { return loaded; }
        public bool isBusy() { return showing; }
        public bool isPlaying() { return showing; }

        /// <summary>Asks for a new ad: onRequest now, then onLoad a frame later (onFail without network).</summary>
        public void Request()
        {
            foreach (var c in callbacks.ToArray()) c.onRequest(this, networkName);
            EngineLoop.Post(() =>
            {
                bool reachable = Application.internetReachability != NetworkReachability.NotReachable;
                loaded = reachable;
                foreach (var c in callbacks.ToArray())
                {
                    if (reachable) c.onLoad(this, networkName); else c.onFail(this, "No network");
                }
            });
        }

        public void Show(AdsCallback callback)
        {
            if (!loaded) { callback.onFail(this, "No ad loaded"); return; }
            loaded = false;
            showing = true;
            Debug.Log("Ad: showing " + (rewarded ? "rewarded" : "interstitial") + " ad");
            callback.onOpen(this, networkName);
            float end = Time.unscaledTime + 2f;
            EngineLoop.AddTicker(() =>
            {
                if (Time.unscaledTime < end) return true;
                showing = false;
                if (rewarded) callback.onReward(this, networkName);
                callback.onClose(this, networkName);
                Request();
                return false;
            });
        }
    }

    static AdsAdapter rewardedAdapter, interstitialAdapter;

    public static AdsAdapter getRewardedAdapter() { return rewardedAdapter ?? (rewardedAdapter = new AdsAdapter(true)); }
    public static AdsAdapter getInterstitialAdapter() { return interstitialAdapter ?? (interstitialAdapter = new AdsAdapter(false)); }

    internal static void Reset() { rewardedAdapter = interstitialAdapter = null; }
}

namespace GoogleMobileAds.Common
{
    public static class MobileAdsEventExecutor
    {
        public static bool IsActive() { return true; }
    }
}

// Namespaces the scripts import but name nothing from.
namespace GoogleMobileAds.Api { static class Unused { } }
namespace com.ralnelia.rewardedads { static class Unused { } }
namespace GameSparks.Api.Requests { static class Unused { } }
namespace Boomlagoon.JSON { static class Unused { } }
namespace EasyMobile { static class Unused { } }
