// Stand-in for the Unity player: the frame loop on simulated time, scene and prefab loading, the host's
// pointer input, the trace of what a player would see and hear, and the static engine services
// (Time, Input, Debug, Application, Resources, PlayerPrefs, SceneManager).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// What the host (the editor and player of this stand-in) drives: scenes and prefabs registered as
    /// code, frames, pointer input, and the trace.
    /// </summary>
    public static class Engine
    {
        public static TextWriter output = Console.Out;
        public static int errors;
        public const float frameTime = 1f / 60f;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(double time, MonoBehaviour owner, string method)> invokes = new List<(double, MonoBehaviour, string)>();
        static readonly List<(double time, Object obj)> destroys = new List<(double, Object)>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int building;
        static readonly List<Component> unborn = new List<Component>();
        static string pendingScene;
        static readonly object NextFrame = new object();

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static void RegisterPrefab(string name, Func<GameObject> build) => prefabs[name] = new GameObject(name, build);

        /// <summary>An object by its hierarchy path from a root, "Canvas/Bar/Tool", inactive ones too.</summary>
        public static GameObject Find(string path)
        {
            int i = path.IndexOf('/');
            GameObject root = roots.LastOrDefault(r => r.name == (i < 0 ? path : path.Substring(0, i)));
            Transform t = root is null ? null : i < 0 ? root.transform : root.transform.Find(path.Substring(i + 1));
            return t is null ? null : t.gameObject;
        }

        public static void Trace(string kind, string text) => output.WriteLine($"{Time.m_Time,8:0.00}  {kind,-7} {text}");

        /// <summary>Destroys everything, clears time and input, and keeps PlayerPrefs in the given folder.</summary>
        public static void Reset(string prefsFolder)
        {
            foreach (GameObject go in roots.ToArray()) DestroyNow(go);
            roots.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); behaviours.Clear();
            pendingScene = null;
            Time.m_Time = 0; Time.frameCount = 0;
            Input.Reset();
            AudioListener.volume = 1;
            Random.rng = new System.Random(0);
            Application.persistentDataPath = prefsFolder;
            PlayerPrefs.Load();
            errors = 0;
        }

        // ---------- objects ----------

        internal static void Added(Component c)
        {
            if (building > 0) { unborn.Add(c); return; }
            if (c is Behaviour b && c.gameObject.activeInHierarchy) Awaken(b);
        }

        static void Awaken(Behaviour b)
        {
            if (b.m_Awoken || b.m_Destroyed) return;
            b.m_Awoken = true;
            behaviours.Add(b);
            CallLife(b, "Awake");
            if (b.enabled && b.gameObject.activeInHierarchy && !b.m_Destroyed) EnableChanged(b, true);
        }

        internal static void EnableChanged(Behaviour b, bool on)
        {
            if (b.m_EnableCalled == on) return;
            b.m_EnableCalled = on;
            CallLife(b, on ? "OnEnable" : "OnDisable");
        }

        internal static void ActiveChanged(GameObject go, bool on)
        {
            foreach (Behaviour b in go.GetComponentsInChildren<Behaviour>(true))
            {
                if (!b.gameObject.activeInHierarchy == on) continue;
                if (on && !b.m_Awoken) Awaken(b);
                else if (b.m_Awoken && b.enabled) EnableChanged(b, on);
                if (!on) coroutines.RemoveAll(c => c.owner == b);
            }
        }

        internal static GameObject RootOf(Object o)
        {
            Transform t = (o as GameObject)?.transform ?? ((Component)o).transform;
            while (t.parent is not null) t = t.parent;
            return t.gameObject;
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj) destroys.Add((Time.m_Time + t, obj));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) ActiveChanged(go, false);
                foreach (Transform c in go.transform.m_Children.ToArray()) DestroyNow(c.gameObject);
                foreach (Component c in go.m_Components.ToArray()) DestroyComponent(c);
                Transform p = go.transform.parent;
                if (p is null) roots.Remove(go);
                else p.m_Children.Remove(go.transform);
            }
            else if (obj is Transform) return;
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.m_EnableCalled) EnableChanged(b, false);
                c.gameObject.m_Components.Remove(c);
                DestroyComponent(c);
            }
            obj.m_Destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b && b.m_Awoken)
            {
                CallLife(b, "OnDestroy");
                behaviours.Remove(b);
                coroutines.RemoveAll(r => r.owner == b);
            }
            c.m_Destroyed = true;
        }

        internal static T Instantiate<T>(T original) where T : Object
        {
            GameObject prefab = (original as GameObject) ?? ((Component)(Object)original).gameObject;
            // Only registered prefabs can be cloned here, by running their builder again, and
            // anything else throws; Unity's Instantiate copies any object with its current state.
            if (prefab.m_PrefabBuild == null) throw new NotSupportedException("only prefabs are instantiated");
            Trace("prefab", prefab.name);
            GameObject go = Build(() => prefab.m_PrefabBuild());
            go.name = prefab.name + "(Clone)";
            if (original is GameObject) return (T)(Object)go;
            return (T)(Object)go.m_Components.First(c => original.GetType().IsInstanceOfType(c));
        }

        /// <summary>Runs a builder with Awake held back until every object and field is in place, as a scene load does.</summary>
        internal static T Build<T>(Func<T> build)
        {
            building++;
            T result;
            try { result = build(); }
            finally { building--; }
            if (building == 0)
            {
                Component[] born = unborn.ToArray();
                unborn.Clear();
                foreach (Component c in born)
                {
                    if (c is Behaviour b && c && c.gameObject.activeInHierarchy) Awaken(b);
                }
            }
            return result;
        }

        // ---------- scripts ----------

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
                if (found != null) break;
            }
            return methods[(type, name, args)] = found;
        }

        static void CallLife(Behaviour b, string name)
        {
            MethodInfo m = FindMethod(b.GetType(), name, 0);
            if (m == null) return;
            Call(() =>
            {
                object r = m.Invoke(b, null);
                if (r is IEnumerator e) StartCoroutine((MonoBehaviour)b, e);
            });
        }

        /// <summary>Runs a script callback; an exception is reported and the frame goes on, as Unity does.</summary>
        public static void Call(Action a)
        {
            try { a(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                errors++;
                Trace("error", e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Trace("error", $"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                errors++;
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                if (c.wait != null)
                {
                    if (Time.frameCount <= c.frame) return;
                    if (c.wait is WaitForSeconds && Time.m_Time < c.until - 1e-6) return;
                    if (c.wait is Coroutine other && !other.done && coroutines.Contains(other)) return;
                    if (c.wait is CustomYieldInstruction y && y.keepWaiting) return;
                    c.wait = null;
                }
                IEnumerator top = c.stack.Peek();
                bool more = false;
                Call(() => more = top.MoveNext());
                if (!coroutines.Contains(c)) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; coroutines.Remove(c); }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = current ?? NextFrame;
                c.frame = Time.frameCount;
                if (current is WaitForSeconds w) c.until = Time.m_Time + w.seconds;
            }
        }

        // ---------- frames ----------

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / frameTime); i > 0; i--) Frame();
        }

        public static void Frame()
        {
            Time.m_Time += frameTime;
            Time.frameCount++;
            if (pendingScene != null) LoadNow();
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.m_Started || !b.isActiveAndEnabled) continue;
                b.m_Started = true;
                CallLife(b, "Start");
            }
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.m_Started && b.isActiveAndEnabled) CallLife(b, "Update");
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (coroutines.Contains(c)) Advance(c);
            }
            foreach (var i in invokes.Where(i => i.time <= Time.m_Time + 1e-6).ToArray())
            {
                invokes.Remove(i);
                MethodInfo m = FindMethod(i.owner.GetType(), i.method, 0);
                if (i.owner && m != null) Call(() => m.Invoke(i.owner, null));
            }
            foreach (var d in destroys.Where(d => d.time <= Time.m_Time + 1e-6).ToArray())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
        }

        internal static void LoadScene(string name) => pendingScene = name;

        static void LoadNow()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject go in roots.Where(r => !r.m_DontDestroy).ToArray()) DestroyNow(go);
            Trace("scene", name);
            if (!scenes.TryGetValue(name, out Action build))
            {
                Trace("error", "Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                errors++;
                return;
            }
            Build(() => { build(); return 0; });
        }

        internal static GameObject LoadPrefab(string name) => prefabs.TryGetValue(name, out GameObject p) ? p : null;

        // ---------- pointer ----------

        static PointerEventData m_Pointer;
        static bool m_Dragging;

        /// <summary>A press on an object and a release on it, one frame each.</summary>
        public static void Click(GameObject target)
        {
            Vector3 p = target.transform.position;
            Press(p);
            Frame();
            Release(p);
            Frame();
        }

        /// <summary>A press on an object, a move to a point over several frames, and a release there.</summary>
        public static void Drag(GameObject from, Vector3 to, int steps = 30)
        {
            Vector3 start = from.transform.position;
            Press(start);
            Frame();
            for (int i = 1; i <= steps; i++)
            {
                Move(Vector3.Lerp(start, to, i / (float)steps));
                Frame();
            }
            Release(to);
            Frame();
        }

        public static void Press(Vector3 p)
        {
            Input.Set(p, true);
            GameObject hit = Raycast(p);
            m_Pointer = new PointerEventData { position = p, pointerPress = hit, pointerDrag = Handler<IDragHandler>(hit) };
            m_Dragging = false;
        }

        public static void Move(Vector3 p)
        {
            Input.Set(p, true);
            m_Pointer.position = p;
            if (!m_Pointer.pointerDrag) return;
            if (!m_Dragging)
            {
                m_Dragging = true;
                Execute<IBeginDragHandler>(m_Pointer.pointerDrag, h => h.OnBeginDrag(m_Pointer));
            }
            if (m_Pointer.pointerDrag) Execute<IDragHandler>(m_Pointer.pointerDrag, h => h.OnDrag(m_Pointer));
        }

        public static void Release(Vector3 p)
        {
            Input.Set(p, false);
            m_Pointer.position = p;
            if (m_Dragging)
            {
                if (m_Pointer.pointerDrag) Execute<IEndDragHandler>(m_Pointer.pointerDrag, h => h.OnEndDrag(m_Pointer));
            }
            else
            {
                GameObject click = Handler<IPointerClickHandler>(m_Pointer.pointerPress);
                if (click && click == Handler<IPointerClickHandler>(Raycast(p))) Execute<IPointerClickHandler>(click, h => h.OnPointerClick(m_Pointer));
            }
        }

        static GameObject Handler<T>(GameObject hit)
        {
            for (Transform t = hit ? hit.transform : null; t is not null; t = t.parent)
            {
                if (t.gameObject.m_Components.OfType<T>().Any(c => !(c is Behaviour b) || b.isActiveAndEnabled)) return t.gameObject;
            }
            return null;
        }

        static void Execute<T>(GameObject target, Action<T> send)
        {
            foreach (Component c in target.m_Components.ToArray())
            {
                if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled)) Call(() => send(h));
            }
        }

        /// <summary>The topmost raycast-target UI graphic at a point: later in the hierarchy is drawn on top.</summary>
        internal static GameObject Raycast(Vector3 p)
        {
            GameObject hit = null;
            // The last hit in hierarchy order wins, with DontDestroyOnLoad roots walked last;
            // Unity's raycasters order hits by canvas sorting and depth instead.
            foreach (GameObject root in roots.Where(r => !r.m_DontDestroy).Concat(roots.Where(r => r.m_DontDestroy)).ToArray()) Raycast(root.transform, p, ref hit);
            return hit;
        }

        static void Raycast(Transform t, Vector3 p, ref GameObject hit)
        {
            if (!t.gameObject.activeSelf) return;
            if (t is RectTransform rt && t.gameObject.m_Components.OfType<Graphic>().Any(g => g.enabled && g.raycastTarget))
            {
                Vector3 c = t.position, s = t.lossyScale;
                // The rectangle is centred on the position and never rotated, so pivot, anchors
                // and rotation are ignored here; Unity tests the rect around its pivot, turned
                // with the transform.
                if (Math.Abs(p.x - c.x) < Math.Abs(rt.sizeDelta.x * s.x) / 2 && Math.Abs(p.y - c.y) < Math.Abs(rt.sizeDelta.y * s.y) / 2) hit = t.gameObject;
            }
            foreach (Transform child in t.m_Children.ToArray()) Raycast(child, p, ref hit);
        }
    }

    public static class Time
    {
        internal static double m_Time;
        /// <summary>
        /// Always one fixed 1/60 s step here; Unity's deltaTime is the measured, time-scaled length
        /// of the last frame.
        /// </summary>
        public static float deltaTime => Engine.frameTime;
        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        static Vector3 m_Position;
        static bool m_Held;
        static int m_DownFrame = -1, m_UpFrame = -1;

        internal static void Set(Vector3 p, bool held)
        {
            m_Position = p;
            if (held && !m_Held) m_DownFrame = Time.frameCount + 1;
            if (!held && m_Held) m_UpFrame = Time.frameCount + 1;
            m_Held = held;
        }

        internal static void Reset()
        {
            m_Held = false;
            m_DownFrame = m_UpFrame = -1;
        }

        public static Vector3 mousePosition => m_Position;
        /// <summary>
        /// Only the left button exists here, so any other button always reads as not held; Unity
        /// reports the other mouse buttons as well.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && m_Held;
        public static bool GetMouseButtonDown(int button) => button == 0 && m_DownFrame == Time.frameCount;
        public static bool GetMouseButtonUp(int button) => button == 0 && m_UpFrame == Time.frameCount;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Trace("log", message?.ToString());
    }

    public static class Application
    {
        public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-game");
        public static string dataPath = FindAssets();
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");

        static string FindAssets()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string assets = Path.Combine(dir.FullName, "Assets");
                if (Directory.Exists(assets)) return assets;
            }
            return Path.Combine(Directory.GetCurrentDirectory(), "Assets");
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, AudioClip> m_Clips = new Dictionary<string, AudioClip>();

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(AudioClip)) return LoadClip(path) as T;
            // Beyond audio clips, only prefabs registered by name load here; other asset types
            // such as textures come back null, where Unity would load them.
            GameObject prefab = Engine.LoadPrefab(path);
            if (prefab is null) return null;
            return typeof(T) == typeof(GameObject) ? prefab as T : prefab.GetComponent<T>();
        }

        static AudioClip LoadClip(string path)
        {
            if (m_Clips.TryGetValue(path, out AudioClip clip)) return clip;
            string dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            // The first file with this name and any extension is parsed as a WAV here; Unity
            // imports other audio formats as well.
            return m_Clips[path] = file == null ? null : new AudioClip(path, File.ReadAllBytes(file));
        }
    }

    /// <summary>Kept in a file under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> m_Values;
        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        internal static void Load()
        {
            m_Values = new Dictionary<string, string>();
            if (!System.IO.File.Exists(File)) return;
            foreach (string line in System.IO.File.ReadAllLines(File))
            {
                int i = line.IndexOf('=');
                if (i > 0) m_Values[line.Substring(0, i)] = line.Substring(i + 1);
            }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (m_Values == null) Load();
                return m_Values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string v) ? int.Parse(v) : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value.ToString();

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllLines(File, Values.Select(kv => kv.Key + "=" + kv.Value));
            Engine.Trace("prefs", string.Join(" ", Values.Select(kv => kv.Key + "=" + kv.Value)));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
    }
}
