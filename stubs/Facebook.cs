// Stand-in for the Facebook SDK (Facebook.Unity, Facebook.MiniJSON). Facebook is not reachable here:
// every call answers on the next frame with an error result, unless a test has set FB.testResult.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result);
    public enum HttpMethod { GET, POST }

    public interface IResult
    {
        string RawResult { get; }
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { Texture2D Texture { get; } }
    public interface IAppInviteResult : IResult { }

    public class FacebookResult : ILoginResult, IGraphResult, IAppInviteResult
    {
        public string RawResult { get; set; }
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public Texture2D Texture { get; set; }
    }

    public static class FB
    {
        /// <summary>The answer to every call; a test may set another.</summary>
        public static FacebookResult testResult;

        static void Answer<T>(string call, FacebookDelegate<T> callback) where T : class, IResult
        {
            var result = testResult ?? new FacebookResult { Error = "Facebook is not available", RawResult = "" };
            Debug.Log("Facebook " + call + ": " + (result.Error ?? "ok"));
            EngineLoop.Post(() => callback?.Invoke(result as T));
        }

        /// <summary>
        /// The permissions are ignored.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) { Answer("login", callback); }
        /// <summary>
        /// The query and method are ignored, so every Graph call gets the same result. Its Texture
        /// is null unless a test has set one.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback) { Answer(query, callback); }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback) { Answer("app invite " + appLinkUrl, callback); }
        }
    }
}

namespace Facebook.MiniJSON
{
    public static class Json
    {
        /// <summary>Objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;.</summary>
        public static object Deserialize(string json)
        {
            try { using (var doc = JsonDocument.Parse(json)) return Convert(doc.RootElement); }
            catch (JsonException) { return null; }
        }

        static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var d = new Dictionary<string, object>();
                    foreach (var p in e.EnumerateObject()) d[p.Name] = Convert(p.Value);
                    return d;
                case JsonValueKind.Array:
                    var l = new List<object>();
                    foreach (var x in e.EnumerateArray()) l.Add(Convert(x));
                    return l;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out var n) ? (object)n : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
