// Small working replacements for the tween libraries (iTween, LeanTween): they run in the frame
// loop with exact delays, durations, values and callbacks; the ease curve is linear.
using System;
using System.Collections;
using UnityEngine;

public class iTween
{
    public enum EaseType { linear, easeInSine, easeInBack, easeOutBack, easeOutElastic, easeInOutCubic }
    public enum LoopType { none, loop, pingPong }

    readonly GameObject target;
    readonly Hashtable args;
    readonly Func<float, object> valueAt;
    bool stopped;

    iTween(GameObject target, Hashtable args, Func<float, object> valueAt)
    {
        this.target = target;
        this.args = args;
        this.valueAt = valueAt;
        var all = Running(target);
        all.Add(this);
        float delay = Number("delay", 0), time = Number("time", 1), elapsed = 0;
        bool started = false, forward = true;
        var loop = args.ContainsKey("looptype") ? (LoopType)args["looptype"] : LoopType.none;
        EngineLoop.AddTicker(() =>
        {
            if (stopped || target == null) return false;
            if (!target.activeInHierarchy) return true;
            // This stub always uses game time: an "ignoretimescale" entry is never read, whereas
            // iTween then runs on real time.
            elapsed += Time.deltaTime;
            if (elapsed < delay) return true;
            if (!started) { started = true; Call("onstart", null); }
            float t = time <= 0 ? 1 : Math.Min(1, (elapsed - delay) / time);
            Call("onupdate", valueAt(forward ? t : 1 - t));
            if (t < 1) return true;
            if (loop == LoopType.none)
            {
                all.Remove(this);
                Call("oncomplete", null);
                return false;
            }
            if (loop == LoopType.pingPong) forward = !forward;
            elapsed = delay;
            return true;
        });
    }

    static System.Collections.Generic.List<iTween> Running(GameObject target)
    {
        return running.GetValue(target, _ => new System.Collections.Generic.List<iTween>());
    }

    static readonly System.Runtime.CompilerServices.ConditionalWeakTable<GameObject, System.Collections.Generic.List<iTween>> running =
        new System.Runtime.CompilerServices.ConditionalWeakTable<GameObject, System.Collections.Generic.List<iTween>>();

    float Number(string key, float fallback) { return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback; }

    void Call(string key, object value)
    {
        // Only Action<object> callbacks run. A method-name string, which iTween sends as a message
        // to the target or to its callback-target entry, is skipped here.
        if (args[key] is Action<object> callback) callback(value);
    }

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    static Vector3 Towards(Hashtable args, Vector3 from)
    {
        float Get(string key, float current) { return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : current; }
        return new Vector3(Get("x", from.x), Get("y", from.y), Get("z", from.z));
    }

    static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t); }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        bool local = args.ContainsKey("islocal") && (bool)args["islocal"];
        var tr = target.transform;
        Vector3 from = local ? tr.localPosition : tr.position, to = Towards(args, from);
        new iTween(target, args, t =>
        {
            if (local) tr.localPosition = Lerp(from, to, t); else tr.position = Lerp(from, to, t);
            return null;
        });
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        var tr = target.transform;
        Vector3 from = tr.localScale, to = Towards(args, from);
        new iTween(target, args, t => { tr.localScale = Lerp(from, to, t); return null; });
    }

    /// <summary>No rotation is kept here: the shake only takes its time.</summary>
    public static void ShakeRotation(GameObject target, Hashtable args)
    {
        new iTween(target, args, t => null);
    }

    /// <summary>Tweens a float, int or Color from "from" to "to", handing each value to onupdate.</summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        object from = args["from"], to = args["to"];
        Func<float, object> valueAt;
        if (from is Color a && to is Color b)
            valueAt = t => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        else if (from is int i && to is int j)
            valueAt = t => (int)Math.Round(i + (j - i) * t);
        else
        {
            // Other types, such as the Vector3 that iTween's ValueTo also accepts, reach
            // Convert.ToSingle and throw InvalidCastException here.
            float f = Convert.ToSingle(from), g = Convert.ToSingle(to);
            valueAt = t => f + (g - f) * t;
        }
        new iTween(target, args, valueAt);
    }

    public static void StopByName(GameObject target, string name)
    {
        foreach (var tween in Running(target).ToArray())
        {
            if ((string)tween.args["name"] != name) continue;
            tween.stopped = true;
            Running(target).Remove(tween);
        }
    }
}

public class LTDescr
{
    internal bool ignoreTimeScale;
    public LTDescr setIgnoreTimeScale(bool useUnScaledTime) { ignoreTimeScale = useUnScaledTime; return this; }
}

public static class LeanTween
{
    /// <summary>Calls back after the delay, in game time or, when set, in real time.</summary>
    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        var descr = new LTDescr();
        float elapsed = 0;
        EngineLoop.AddTicker(() =>
        {
            elapsed += descr.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            if (elapsed < delayTime) return true;
            callback();
            return false;
        });
        return descr;
    }
}
