using UnityEngine;

/// <summary>
/// A game-time interval: IsTriggered reads true once each interval, or once after being set true.
/// </summary>
public class Every {

    private float interval;
    private float nextTime;
    private bool forced;

    public Every(float seconds) {
        interval = seconds;
        nextTime = Time.time + seconds;
    }

    public bool IsTriggered {
        get {
            if (forced || Time.time >= nextTime) {
                forced = false;
                nextTime = Time.time + interval;
                return true;
            }
            return false;
        }
        set { forced = value; }
    }
}
