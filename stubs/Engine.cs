// Stand-in for the Unity engine (UnityEngine): objects and components, the life cycle
// (Awake, OnEnable, Start, Update, OnDisable), coroutines, InvokeRepeating, SendMessage and the
// frame loop that the host and the tests run. No renderer, no physics: only what the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static T Instantiate<T>(T original) where T : Object
        {
            // Only GameObjects can be cloned here; any other Object or Component throws
            // InvalidCastException, while Unity clones a component together with its GameObject.
            return (T)(Object)GameObject.CloneTree((GameObject)(Object)original);
        }

        public static void Destroy(Object o)
        {
            // Destruction happens at once, within this call, whereas Unity waits until the end of
            // the current frame.
            if (o is GameObject go) go.DestroyNow();
            else if (o is Component c) c.gameObject.RemoveComponent(c);
            else if (!ReferenceEquals(o, null)) o.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object o)
        {
            var go = o is Component c ? c.gameObject : o as GameObject;
            go.Root.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

        /// <summary>
        /// Results come in creation order here, while Unity promises no order.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var go in GameObject.all.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T self) found.Add(self);
                found.AddRange(go.components.OfType<T>().Where(c => !(c is Behaviour b) || b.enabled));
            }
            return found.ToArray();
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        bool active = true;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            // Every object here gets a RectTransform, where Unity gives a plain GameObject a
            // Transform.
            var t = new RectTransform();
            t.gameObject = this;
            components.Add(t);
            all.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        internal GameObject Root { get { return transform.parent == null ? this : transform.parent.gameObject.Root; } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Propagate(!was);
        }

        // Wakes (Awake, OnEnable) or disables (OnDisable) this object and its active children.
        internal void Propagate(bool on)
        {
            foreach (var mb in components.OfType<MonoBehaviour>().ToArray())
            {
                if (on) mb.Wake(); else mb.Sleep();
            }
            foreach (var child in transform.children.ToArray())
            {
                if (child.gameObject.active) child.gameObject.Propagate(on);
            }
        }

        public T AddComponent<T>() where T : Component { return (T)Attach(Activator.CreateInstance<T>()); }
        public GameObject gameObject { get { return this; } }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb && activeInHierarchy) mb.Wake();
            return c;
        }

        internal void RemoveComponent(Component c)
        {
            if (c is MonoBehaviour mb && activeInHierarchy) mb.Sleep();
            components.Remove(c);
            c.destroyed = true;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public void SendMessage(string methodName) { Send(methodName, new object[0]); }
        public void SendMessage(string methodName, object value) { Send(methodName, new[] { value }); }

        void Send(string methodName, object[] args)
        {
            bool received = false;
            foreach (var mb in components.OfType<MonoBehaviour>().ToArray())
            {
                var method = MonoBehaviour.FindMethod(mb.GetType(), methodName, args.Length);
                if (method == null) continue;
                received = true;
                var parameters = method.GetParameters();
                for (int i = 0; i < args.Length; i++)
                {
                    // A text argument from the host's command line is converted as the inspector would.
                    if (args[i] is string s && parameters[i].ParameterType != typeof(string) && parameters[i].ParameterType != typeof(object))
                        args[i] = Convert.ChangeType(s, parameters[i].ParameterType, System.Globalization.CultureInfo.InvariantCulture);
                }
                MonoBehaviour.Invoke(mb, method, args);
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            var parts = name.Split('/');
            foreach (var go in all.ToArray())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                var t = go.transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0 && match; i--)
                {
                    t = t.parent;
                    match = t != null && t.gameObject.name == parts[i];
                }
                if (match) return go;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return all.Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
        }

        internal void DestroyNow()
        {
            if (destroyed) return;
            // Only OnDisable runs here; unlike Unity, OnDestroy is never called, not even on scene
            // unload.
            if (activeInHierarchy) Propagate(false);
            foreach (var child in transform.children.ToArray()) child.gameObject.DestroyNow();
            transform.SetParent(null);
            foreach (var c in components) c.destroyed = true;
            destroyed = true;
            all.Remove(this);
        }

        internal static GameObject CloneTree(GameObject original)
        {
            var clone = Copy(original, null);
            clone.name = original.name + "(Clone)";
            if (clone.activeInHierarchy) clone.Propagate(true);
            return clone;
        }

        static GameObject Copy(GameObject src, Transform parent)
        {
            var go = new GameObject(src.name) { tag = src.tag, active = src.active };
            if (parent != null) go.transform.AttachTo(parent);
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localScale = src.transform.localScale;
            ((RectTransform)go.transform).sizeDelta = ((RectTransform)src.transform).sizeDelta;
            foreach (var c in src.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                for (var type = c.GetType(); type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    // As the engine: only serialized fields (public or [SerializeField]) are copied; lists get
                    // their own copy, and a button's click event starts with no runtime listeners.
                    foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                        object value = f.GetValue(c);
                        if (value is Events.UnityEvent) continue;
                        if (value is IList list && !(value is Array)) value = Activator.CreateInstance(f.FieldType, list);
                        f.SetValue(copy, value);
                    }
                }
                copy.gameObject = go;
                go.components.Add(copy);
            }
            foreach (var child in src.transform.children) Copy(child.gameObject, go.transform);
            return go;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here, so changing it never calls OnEnable or OnDisable, unlike Unity's
        /// enabled property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var m = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount);
                if (m != null) return m;
            }
            return null;
        }

        // Runs a message the way the engine does: an exception is logged, and the loop goes on.
        internal static void Invoke(MonoBehaviour target, MethodInfo method, object[] args)
        {
            try { method.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal void Call(string name)
        {
            var m = FindMethod(GetType(), name, 0);
            if (m != null) Invoke(this, m, new object[0]);
        }

        internal void Wake()
        {
            if (!awoken) { awoken = true; Call("Awake"); }
            if (enabled && gameObject.activeInHierarchy) Call("OnEnable");
        }

        internal void Sleep()
        {
            Call("OnDisable");
            EngineLoop.StopAll(this);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(this, routine);
            EngineLoop.routines.Add(c);
            c.Step();
            return c;
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.invokes.Add(new Invoker { owner = this, method = methodName, next = Time.time + time, rate = repeatRate });
        }
    }

    public class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float wakeAt;
        internal int steppedFrame = -1;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        internal void Step()
        {
            steppedFrame = EngineLoop.frameCount;
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (!more) { stack.Pop(); continue; }
                if (top.Current is IEnumerator nested) { stack.Push(nested); continue; }
                if (top.Current is WaitForSeconds w) wakeAt = Time.time + w.seconds;
                // Any other yielded value, including null, WaitForEndOfFrame or another Coroutine,
                // resumes on the next frame; Unity waits for a yielded Coroutine to finish and
                // resumes WaitForEndOfFrame within the same frame.
                return;
            }
            done = true;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    class Invoker
    {
        internal MonoBehaviour owner;
        internal string method;
        internal float next, rate;
    }

    /// <summary>The frame loop: the host and the tests run frames through it, 30 to a second.</summary>
    public static class EngineLoop
    {
        public const int FramesPerSecond = 30;
        internal static int frameCount;
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Invoker> invokes = new List<Invoker>();
        static readonly List<Action> posted = new List<Action>();
        static readonly List<Func<bool>> tickers = new List<Func<bool>>();

        /// <summary>Runs the action at the start of the next frame.</summary>
        public static void Post(Action action) { posted.Add(action); }

        /// <summary>Runs the ticker every frame, after the scripts, until it answers false.</summary>
        public static void AddTicker(Func<bool> ticker) { tickers.Add(ticker); }

        internal static void StopAll(MonoBehaviour owner)
        {
            routines.RemoveAll(r => r.owner == (object)owner);
            invokes.RemoveAll(i => i.owner == (object)owner);
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds * FramesPerSecond - 0.0001);
            for (int i = 0; i < frames && !Application.quitRequested; i++) Frame();
        }

        public static void Frame()
        {
            frameCount++;
            // The clock moves a fixed 1/30 s per frame, so deltaTime is always about 0.0333 times
            // timeScale, unlike Unity's measured frame time.
            Time.Advance(1f / FramesPerSecond);
            Input.BeginFrame();
            SceneManager.ApplyPending();
            var actions = posted.ToArray();
            posted.Clear();
            foreach (var a in actions) Guard(a);

            foreach (var mb in Live()) if (!mb.started) { mb.started = true; mb.Call("Start"); }
            foreach (var mb in Live()) if (mb.started && !mb.destroyed && mb.gameObject.activeInHierarchy) mb.Call("Update");

            foreach (var r in routines.ToArray())
            {
                if (!r.done && r.steppedFrame < frameCount && Time.time >= r.wakeAt) r.Step();
            }
            routines.RemoveAll(r => r.done);
            foreach (var inv in invokes.ToArray())
            {
                if (Time.time < inv.next) continue;
                inv.next += inv.rate;
                inv.owner.Call(inv.method);
            }
            foreach (var t in tickers.ToArray())
            {
                bool keep = false;
                Guard(() => keep = t());
                if (!keep) tickers.Remove(t);
            }
        }

        static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        static MonoBehaviour[] Live()
        {
            return GameObject.all.ToArray().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<MonoBehaviour>()).Where(mb => mb.enabled).ToArray();
        }

        /// <summary>Ends every object, routine and pending call, and sets the clock back, for a new session.</summary>
        public static void Reset()
        {
            foreach (var go in GameObject.all.ToArray()) go.DestroyNow();
            routines.Clear(); invokes.Clear(); posted.Clear(); tickers.Clear();
            Time.timeScale = 1;
            Application.quitRequested = false;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Application.openedURLs.Clear();
            SceneManager.Clear();
            AdsRequestHelper.Reset();
            UM_GameServiceManager.Reset();
            NotificationManager.scheduled.Clear();
            Facebook.Unity.FB.testResult = null;
            UnityEngine.Purchasing.UnityPurchasing.isoCurrencyCode = "USD";
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale = 1;

        internal static void Advance(float step)
        {
            unscaledDeltaTime = step;
            unscaledTime += step;
            deltaTime = step * timeScale;
            time += deltaTime;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum RuntimePlatform { Android, IPhonePlayer, OSXPlayer }
    public enum SystemLanguage { English }

    public static class Application
    {
        /// <summary>
        /// Fixed to the working directory here, whereas Unity gives a writable folder for each app.
        /// </summary>
        public static string persistentDataPath = ".";
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string identifier = "com.example.game";
        /// <summary>
        /// Always Android and English here (SystemLanguage has no other member), whatever the
        /// machine; Unity reports the real platform and language.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        /// <summary>Every URL the game opened, in order.</summary>
        public static readonly List<string> openedURLs = new List<string>();
        public static bool quitRequested;

        /// <summary>
        /// Only recorded and printed here, whereas Unity hands the URL to the system to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            openedURLs.Add(url);
            Console.WriteLine("OpenURL: " + url);
        }

        /// <summary>
        /// Only sets quitRequested, which stops EngineLoop.Run, whereas Unity ends the player.
        /// </summary>
        public static void Quit()
        {
            quitRequested = true;
            Console.WriteLine("Application.Quit");
        }

        /// <summary>No renderer here: writes a blank picture.</summary>
        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(filename, Texture2D.BlankPng);
            Console.WriteLine("Screenshot: " + filename);
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory only, so values are lost when the process ends, while Unity writes
        /// PlayerPrefs to disk; only strings are supported here.
        /// </summary>
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        public static void SetString(string key, string value) { values[key] = value; }
        public static string GetString(string key) { return values.TryGetValue(key, out var v) ? v : ""; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) { random = new System.Random(seed); }
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
        /// <summary>
        /// Uses System.Random, so seeded sequences differ from Unity's; max is never returned here,
        /// though Unity's float Range can return it.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }

    public static class Mathf
    {
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static int Clamp(int value, int min, int max) { return Math.Min(Math.Max(value, min), max); }
        public static float Clamp(float value, float min, float max) { return Math.Min(Math.Max(value, min), max); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 and settable, whereas Unity reports the real screen size.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        /// <summary>The host presses a key: it reads as down for the next frame.</summary>
        public static void PressKey(KeyCode key) { pressed.Add(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        internal static void BeginFrame()
        {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        /// <summary>
        /// Only listeners added in code exist here; Unity also runs the listeners set in the
        /// inspector.
        /// </summary>
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }
}

namespace UnityEngine.SceneManagement
{
    using UnityEngine.Events;

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static Scene active;
        static string pending;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Takes effect at the start of the next frame.</summary>
        public static void LoadScene(string sceneName) { pending = sceneName; }
        public static Scene GetActiveScene() { return active; }

        internal static void ApplyPending()
        {
            if (pending == null) return;
            string sceneName = pending;
            pending = null;
            foreach (var go in GameObject.all.ToArray())
            {
                if (go.transform.parent == null && !go.keep) go.DestroyNow();
            }
            // Only the scene name changes; no objects of the new scene are created here, unlike
            // Unity, which loads the scene's contents.
            active = new Scene { name = sceneName };
            Console.WriteLine("Scene loaded: " + sceneName);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void Clear()
        {
            pending = null;
            active = new Scene();
            sceneLoaded = null;
        }
    }
}
