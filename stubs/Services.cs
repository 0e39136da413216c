// Stand-ins for the game-services, sharing, notification and game-analytics SDKs. No sign-in server,
// share sheet, device or analytics service is reached: the leaderboard keeps each board's best score
// in memory, notifications are kept by id, and the rest is printed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SA.Common.Pattern
{
    /// <summary>One instance of T, made on first use.</summary>
    public abstract class Singleton<T> where T : new()
    {
        static T instance;
        public static T Instance { get { return instance == null ? (instance = new T()) : instance; } }
        internal static void Forget() { instance = default(T); }
    }
}

// Imported by a script that names nothing from it.
namespace SA.Common.Models { static class Unused { } }

public enum UM_ConnectionState { UNDEFINED, CONNECTED, CONNECTION_FAILED }

/// <summary>Game-services stand-in: a leaderboard kept in memory, reached while "connected".</summary>
public class UM_GameServiceManager : SA.Common.Pattern.Singleton<UM_GameServiceManager>
{
    public static event Action OnPlayerConnected;
    /// <summary>Each board's best score.</summary>
    public readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
    public UM_ConnectionState ConnectionSate { get; private set; }
    public bool IsConnected { get { return ConnectionSate == UM_ConnectionState.CONNECTED; } }

    /// <summary>Answers on the next frame: connected while the network is reachable.</summary>
    public void Connect()
    {
        EngineLoop.Post(() =>
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                ConnectionSate = UM_ConnectionState.CONNECTION_FAILED;
                Debug.Log("GameServices: connection failed");
                return;
            }
            ConnectionSate = UM_ConnectionState.CONNECTED;
            Debug.Log("GameServices: connected");
            OnPlayerConnected?.Invoke();
        });
    }

    public void SubmitScore(string leaderboardId, long score)
    {
        if (!Scores.TryGetValue(leaderboardId, out var best) || score > best) Scores[leaderboardId] = score;
        Debug.Log("GameServices: score " + score + " submitted to " + leaderboardId);
    }

    public void ShowLeaderBoardUI(string leaderboardId)
    {
        Scores.TryGetValue(leaderboardId, out var best);
        Debug.Log("GameServices: leaderboard " + leaderboardId + " shown, best score " + best);
    }

    internal static void Reset()
    {
        Forget();
        OnPlayerConnected = null;
    }
}

public class GK_LeaderboardResult
{
    public bool IsSucceeded { get; set; }
    public string Error { get; set; }
}

public static class UM_ShareUtility
{
    /// <summary>
    /// The texture is not used here; only the caption and message are printed, whereas the plugin
    /// shares the image together with the text.
    /// </summary>
    public static void ShareMedia(string caption, string message, Texture2D media)
    {
        Debug.Log("Share media: " + caption + " | " + message);
    }
}

/// <summary>Share-sheet stand-in: prints what would be shared.</summary>
public class NativeShare
{
    string title = "", text = "";
    public NativeShare SetTitle(string title) { this.title = title; return this; }
    public NativeShare SetText(string text) { this.text = text; return this; }
    public void Share() { Debug.Log("Share: " + title + " | " + text); }
}

public class Notification
{
    public readonly string smallIcon, title, message;
    public DateTime time { get; internal set; }
    public bool sticky { get; private set; }
    public Notification(string smallIcon, string title, string message) { this.smallIcon = smallIcon; this.title = title; this.message = message; }
    public void SetSticky(bool sticky) { this.sticky = sticky; }
}

/// <summary>Device stand-in: keeps the scheduled notifications by id.</summary>
public static class NotificationManager
{
    public static readonly Dictionary<int, Notification> scheduled = new Dictionary<int, Notification>();

    public static void ShowNotification(int id, Notification notification, DateTime time, int repeatInterval)
    {
        notification.time = time;
        scheduled[id] = notification;
        Debug.Log("Notification " + id + " at " + time.ToString("yyyy-MM-dd HH:mm:ss") + ": " + notification.title + " - " + notification.message);
    }

    public static void Cancel(int id)
    {
        scheduled.Remove(id);
        Debug.Log("Notification " + id + " cancelled");
    }
}

namespace GameAnalyticsSDK
{
    public enum GAErrorSeverity { Undefined, Debug, Info, Warning, Error, Critical }
    public enum GAResourceFlowType { Source, Sink }

    /// <summary>Analytics stand-in: prints.</summary>
    public static class GameAnalytics
    {
        public static void Initialize() { UnityEngine.Debug.Log("GameAnalytics initialized"); }
        public static void NewErrorEvent(GAErrorSeverity severity, string message) { UnityEngine.Debug.Log("GA error " + severity + ": " + message); }
    }
}

namespace GameAnalyticsSDK.Events
{
    public static class GA_Resource
    {
        public static void NewEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            UnityEngine.Debug.Log("GA resource " + flowType + " " + currency + " " + amount + " " + itemType + " " + itemId);
        }
    }

    public static class GA_Error
    {
        /// <summary>
        /// The fields dictionary is ignored here; in GameAnalytics it is sent as custom fields with
        /// the error event.
        /// </summary>
        public static void NewEvent(GAErrorSeverity severity, string message, IDictionary<string, object> fields)
        {
            UnityEngine.Debug.Log("GA error " + severity + ": " + message);
        }
    }
}
