// Stand-in for the game engine's player loop and services: the frame loop that the host drives
// (Engine), messages sent by name, coroutines and Invoke, Time, Input fed by the host, PlayerPrefs
// kept in a file, Debug and Application. One process, no window.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's handle on the engine: it builds the scene, then calls Step once a frame.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<GameObject> pendingDestroy = new List<GameObject>();
        internal static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool started;
        static int frame, fixedSteps;

        /// <summary>Set by Application.Quit; the host ends its loop.</summary>
        public static bool quitRequested;

        /// <summary>Forgets the whole scene and every engine state, for a new scene.</summary>
        public static void Reset()
        {
            roots.Clear(); pendingDestroy.Clear(); invokes.Clear(); coroutines.Clear();
            started = false; frame = fixedSteps = 0; quitRequested = false;
            Time.time = 0; Time.deltaTime = 0;
            Input.Reset();
            PhotonNetwork.ResetState();
        }

        /// <summary>Runs one frame of 1/60 s.</summary>
        public static void Step()
        {
            if (!started)
            {
                started = true;
                foreach (GameObject root in roots.ToList()) ActivateIfLive(root);
            }
            frame++;
            Time.deltaTime = 1f / 60f;
            Time.time = frame / 60f;
            Input.BeginFrame();
            PhotonNetwork.Pump();
            while ((fixedSteps + 1) * Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                fixedSteps++;
                RunStarts();
                Broadcast("FixedUpdate", true);
                Physics2D.Simulate(Time.fixedDeltaTime);
                foreach (Coroutine co in coroutines.Where(c => c.waitsForFixedUpdate).ToList())
                {
                    co.waitsForFixedUpdate = false;
                    Advance(co);
                }
            }
            RunStarts();
            // This stub never sends a LateUpdate message, unlike Unity, which calls LateUpdate on
            // enabled behaviours each frame after Update and the coroutines.
            Broadcast("Update", true);
            foreach (var inv in invokes.Where(i => i.at <= Time.time + 1e-4f).ToList())
            {
                invokes.Remove(inv);
                if (!inv.owner.destroyed) Send(inv.owner, inv.method);
            }
            foreach (Coroutine co in coroutines.ToList())
            {
                if (!coroutines.Contains(co) || co.waitsForFixedUpdate || co.lastFrame == frame) continue;
                // Only destruction stops a coroutine here, so this loop keeps advancing the
                // coroutines of an inactive object; Unity also stops an object's coroutines when
                // its GameObject is deactivated.
                if (co.owner.destroyed) coroutines.Remove(co);
                else if (Time.time + 1e-4f >= co.resumeAt) Advance(co);
            }
            FlushDestroy();
        }

        /// <summary>Runs the frames of that much game time, at least one.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds * 60));
            for (int i = 0; i < frames && !quitRequested; i++) Step();
        }

        /// <summary>The app goes to the background (false) or comes back (true).</summary>
        public static void SetFocus(bool focused)
        {
            Broadcast("OnApplicationFocus", false, focused);
            Broadcast("OnApplicationPause", false, !focused);
        }

        /// <summary>Every active object of the scene, parents first.</summary>
        public static IEnumerable<GameObject> ActiveObjects()
        {
            foreach (GameObject root in roots.ToList())
                foreach (GameObject go in Walk(root)) yield return go;
        }

        static IEnumerable<GameObject> Walk(GameObject go)
        {
            if (!go.activeField || go.isDestroyed) yield break;
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
                foreach (GameObject below in Walk(child.gameObject)) yield return below;
        }

        static List<MonoBehaviour> LiveBehaviours() =>
            ActiveObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        /// <summary>Sends a message to the enabled behaviours of every active object.</summary>
        internal static void Broadcast(string message, bool startedOnly, params object[] args)
        {
            foreach (MonoBehaviour b in LiveBehaviours())
                if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy && (b.started || !startedOnly))
                    Send(b, message, args);
        }

        static void RunStarts()
        {
            while (true)
            {
                var waiting = LiveBehaviours().Where(b => b.enabled && !b.started).ToList();
                if (waiting.Count == 0) return;
                foreach (MonoBehaviour b in waiting)
                {
                    if (b.started || b.destroyed || !b.enabled || !b.gameObject.activeInHierarchy) continue;
                    b.started = true;
                    // A Start that returns IEnumerator only has its enumerator created and dropped
                    // by this call, so its body never runs, unlike Unity, which runs such a Start
                    // as a coroutine.
                    Send(b, "Start");
                }
            }
        }

        internal static void ActivateIfLive(GameObject go)
        {
            if (!started || !go.activeInHierarchy) return;
            foreach (GameObject obj in Walk(go).ToList())
                foreach (MonoBehaviour b in obj.components.OfType<MonoBehaviour>().ToList())
                    Wake(b);
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled) Send(b, "OnEnable");
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name);
            return methods[(type, name)] = found;
        }

        /// <summary>Calls the method of that name, if the behaviour has one; an exception is logged.</summary>
        internal static void Send(MonoBehaviour b, string name, params object[] args)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            int count = m?.GetParameters().Length ?? -1;
            if (count != 0 && count != args.Length) return;
            try
            {
                m.Invoke(b, count == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            co.lastFrame = frame;
            while (true)
            {
                IEnumerator top = co.stack.Peek();
                try
                {
                    if (!top.MoveNext())
                    {
                        co.stack.Pop();
                        if (co.stack.Count > 0) continue;
                        coroutines.Remove(co);
                        return;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    coroutines.Remove(co);
                    return;
                }
                if (top.Current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitsForFixedUpdate = top.Current is WaitForFixedUpdate;
                co.resumeAt = top.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
                return;
            }
        }

        static void FlushDestroy()
        {
            while (pendingDestroy.Count > 0)
            {
                var batch = pendingDestroy.ToList();
                pendingDestroy.Clear();
                foreach (GameObject go in batch.Where(g => !g.isDestroyed))
                {
                    // Destroyed objects get no OnDisable or OnDestroy message here, unlike Unity,
                    // which sends these before the object is removed.
                    foreach (GameObject below in go.transform.Hierarchy().ToList()) below.isDestroyed = true;
                    if (go.transform.parentField != null) go.transform.parentField.children.Remove(go.transform);
                    else roots.Remove(go);
                }
            }
        }

        /// <summary>
        /// Clones a hierarchy: every field of every component is copied, references into the
        /// original's hierarchy point into the clone, meshes and materials are copied. The clone is
        /// named "name(Clone)" and sits at the root.
        /// </summary>
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject CloneNode(GameObject src, Transform parent)
            {
                Transform t = src.transform is RectTransform ? new RectTransform() : new Transform();
                var dst = new GameObject(parent == null ? src.name + "(Clone)" : src.name, t)
                {
                    tag = src.tag, layer = src.layer, activeField = src.activeField
                };
                if (parent != null)
                {
                    roots.Remove(dst);
                    t.parentField = parent;
                    parent.children.Add(t);
                }
                t.localPosition = src.transform.localPosition;
                t.localRotation = src.transform.localRotation;
                t.localScale = src.transform.localScale;
                if (src.transform is RectTransform srcRect && t is RectTransform rect)
                {
                    rect.sizeDelta = srcRect.sizeDelta;
                    rect.pivot = srcRect.pivot;
                }
                map[src] = dst;
                map[src.transform] = t;
                foreach (Component c in src.components.Where(c => !(c is Transform)))
                {
                    var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    dst.Attach(copy);
                    map[c] = copy;
                }
                foreach (Transform child in src.transform.children) CloneNode(child.gameObject, t);
                return dst;
            }
            GameObject root = CloneNode(original, null);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if ((f.Attributes & FieldAttributes.NotSerialized) == 0) f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
            return root;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object mapped)) return mapped;
            // Unity's Instantiate keeps references to mesh and material assets, so a clone shares
            // them; here each such field gets its own copy.
            if (value is Mesh mesh) return mesh.Copy();
            if (value is Material material) return new Material(material);
            return value;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// This is fixed at 0.02 here, while in Unity the fixed step can be set, with 0.02 as its
        /// default.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
    }

    public enum KeyCode { A, D, S, W, Escape }
    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    /// <summary>Keys and touches, fed by the host between frames.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        static readonly SortedDictionary<int, Vector2> fingers = new SortedDictionary<int, Vector2>();
        static readonly List<Touch> current = new List<Touch>();

        internal static void Reset() { keys.Clear(); pressed.Clear(); keysDown.Clear(); fingers.Clear(); current.Clear(); }

        public static void SetKey(KeyCode key, bool down) { if (!down) keys.Remove(key); else if (keys.Add(key)) pressed.Add(key); }
        public static void SetTouch(int finger, Vector2 screenPoint) => fingers[finger] = screenPoint;
        public static void LiftTouch(int finger) => fingers.Remove(finger);

        /// <summary>Works out the keys pressed since the last frame and each finger's phase against the last frame.</summary>
        internal static void BeginFrame()
        {
            keysDown.Clear();
            keysDown.UnionWith(pressed);
            pressed.Clear();
            var last = current.Where(t => t.phase != TouchPhase.Ended).ToDictionary(t => t.fingerId);
            current.Clear();
            foreach (var f in fingers)
            {
                Touch t = new Touch { fingerId = f.Key, position = f.Value, phase = TouchPhase.Began };
                if (last.TryGetValue(f.Key, out Touch before))
                {
                    t.deltaPosition = f.Value - before.position;
                    t.phase = t.deltaPosition == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
                }
                current.Add(t);
            }
            foreach (Touch gone in last.Values.Where(t => !fingers.ContainsKey(t.fingerId)))
                current.Add(new Touch { fingerId = gone.fingerId, position = gone.position, phase = TouchPhase.Ended });
        }

        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static int touchCount => current.Count;
        public static Touch[] touches => current.ToArray();
        public static Touch GetTouch(int index) => current[index];
    }

    /// <summary>Player preferences, written to the file whose path the host sets after each change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();
        static string file;

        /// <summary>Loads the file, or starts empty; null keeps the values in memory only.</summary>
        public static void UseFile(string path)
        {
            file = path;
            values = path != null && File.Exists(path)
                ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                : new Dictionary<string, string>();
        }

        static void Set(string key, string typed)
        {
            values[key] = typed;
            if (file != null) File.WriteAllText(file, System.Text.Json.JsonSerializer.Serialize(values));
        }

        static string Get(string key, char type) =>
            values.TryGetValue(key, out string v) && v[0] == type ? v.Substring(2) : null;

        public static void SetInt(string key, int value) => Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "s:" + value);
        public static int GetInt(string key) => int.Parse(Get(key, 'i') ?? "0", CultureInfo.InvariantCulture);
        public static float GetFloat(string key) => float.Parse(Get(key, 'f') ?? "0", CultureInfo.InvariantCulture);
        public static string GetString(string key) => Get(key, 's') ?? "";
        public static bool HasKey(string key) => values.ContainsKey(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception e) => Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault(l => !l.Trim().StartsWith("at System."))?.Trim());
    }

    public static class Application
    {
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
        public static void Quit() { Console.WriteLine("Application.Quit"); Engine.quitRequested = true; }
    }
}
