/*
 * Static helpers for first names, time-span texts and Facebook profile pictures. getFBPicture must
 * run as a coroutine: it yields frame by frame until the Graph API callback has stored its answer,
 * and only then sets the Image's sprite.
 */
using System;
using System.Collections;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public static class UtilitySlidey {

    public static string GetFirstName(string name) {
        if (string.IsNullOrEmpty(name)) {
            return "";
        }
        // Outer spaces are trimmed first, so " first second" gives "first", and a name with no
        // space comes back whole.
        return name.Trim().Split(' ')[0];
    }

    /// <summary>"1d 02h 30m"</summary>
    public static string ConvertTimeSpanToDayHourMinute(TimeSpan timeSpan) {
        // Whole days go into Days, so 26 h 30 m gives "1d 02h 30m".
        return timeSpan.Days + "d " + timeSpan.Hours.ToString("00") + "h " + timeSpan.Minutes.ToString("00") + "m";
    }

    /// <summary>"2 min 30 sec"</summary>
    public static string ConvertTimeSpanToMinuteSeconds(TimeSpan timeSpan) {
        // TotalMinutes is truncated, so hours fold into minutes: 1 h 2 min 5 s gives "62 min 5
        // sec", and the seconds are not padded.
        return (int)timeSpan.TotalMinutes + " min " + timeSpan.Seconds + " sec";
    }

    /// <summary>"2:30"</summary>
    public static string ConvertTimeSpanToMinuteSecondsWithoutText(TimeSpan timeSpan) {
        // The seconds are padded to two digits, so 62.5 s gives "1:02".
        return (int)timeSpan.TotalMinutes + ":" + timeSpan.Seconds.ToString("00");
    }

    /// <summary>Asks Facebook for the player's picture; on an error the placeholder stays.</summary>
    public static IEnumerator getFBPicture(string fbId, GameObject imgPhoto, string size) {
        IGraphResult answer = null;
        bool answered = false;
        FB.API("/" + fbId + "/picture?type=square&height=" + size + "&width=" + size, HttpMethod.GET, result => {
            answer = result;
            answered = true;
        });
        while (!answered) {
            yield return null;
        }
        if (answer == null || !string.IsNullOrEmpty(answer.Error) || answer.Texture == null) {
            Debug.Log("Facebook picture of " + fbId + " not loaded, placeholder kept");
            yield break;
        }
        // The sprite covers the whole texture, with its pivot at the centre.
        imgPhoto.GetComponent<Image>().sprite = Sprite.Create(answer.Texture, new Rect(0, 0, answer.Texture.width, answer.Texture.height), new Vector2(0.5f, 0.5f));
    }
}
