// Stand-in for the Unity engine (UnityEngine with its UI, EventSystems, SceneManagement and Audio parts).
// It is not Unity: it draws nothing, plays no sound and builds no scene. It keeps the objects, calls the
// scripts' Awake, OnEnable and Start as Unity does, and runs frames on a simulated clock (Engine.Run).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        internal bool destroyed;

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        /// <summary>
        /// Only a GameObject can be copied here, and any other Object throws. The copy gets new
        /// components of the same types with default field values, whereas Unity copies the
        /// original's field values.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => Engine.Copy(original as GameObject, null, original.name + "(Clone)") as T;

        /// <summary>
        /// Destruction is immediate in this stub and calls no OnDisable or OnDestroy, whereas Unity
        /// destroys at the end of the frame and calls them.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            var go = (GameObject)o;
            foreach (var child in go.transform.children.ToArray()) Destroy(child.gameObject);
            go.transform.parent?.children.Remove(go.transform);
            go.destroyed = true;
            go.components.ForEach(k => k.destroyed = true);
            Engine.objects.Remove(go);
        }

        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool self = true, asset, kept;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf => self;
        public bool activeInHierarchy => self && !asset && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Deactivating calls no OnDisable here, unlike Unity. Only a change from inactive to
        /// active in the hierarchy runs Awake and OnEnable and queues Start.
        /// </summary>
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            self = value;
            if (!was && activeInHierarchy) Engine.Activate(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy) Engine.Wake(c);
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 localPosition, localScale = Vector3.one;
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Transform root => parent == null ? this : parent.root;

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }

        public Transform FindChild(string n) => children.FirstOrDefault(t => t.gameObject.name == n);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting enabled calls neither OnEnable nor OnDisable in this stub, and a component
        /// disabled at activation never gets Start later, unlike Unity.
        /// </summary>
        public bool enabled { get; set; } = true;
        internal bool awoken, started;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(gameObject, routine);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
    }

    public class SerializeField : Attribute { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public void PlayOneShot(AudioClip clip) { } // the audio device: nothing to play on here
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live in memory only, and only ints are kept, unlike Unity, which stores prefs on
        /// disk across runs.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static bool HasKey(string key) => ints.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void DeleteAll() => ints.Clear();
    }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, LinuxPlayer }

    public static class Application
    {
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;
    }

    // Reads the game's Resources folder beside the build: path.png is a Sprite; path.prefab is a GameObject,
    // one line an object (its name, then its components' types), the first the root, the others its children.
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Load(path) as T;

        public static Object Load(string path)
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (File.Exists(file + ".png")) return new Sprite { name = Path.GetFileName(path) };
            if (!File.Exists(file + ".prefab")) return null;
            GameObject prefab = null;
            foreach (var words in File.ReadLines(file + ".prefab").Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries)).Where(w => w.Length > 0))
            {
                var go = new GameObject(words[0]) { asset = prefab == null };
                Engine.objects.Remove(go);
                go.transform.SetParent(prefab?.transform);
                foreach (var type in words.Skip(1)) go.AddComponent(Type.GetType(type, true));
                prefab ??= go;
            }
            return prefab;
        }
    }

    // The frame loop of this stand-in: each frame runs the pending Starts, then the coroutines and tweens
    // that are due, then the queued work (the store's answers, asynchronous scene loads).
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> starts = new List<Behaviour>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Action> queue = new List<Action>();
        static int frame;
        internal static double time;
        internal static int scene;

        class Routine { public GameObject owner; public IEnumerator body; public int frame; public double time; }

        public static IReadOnlyList<GameObject> Objects => objects;

        public static void Run(float seconds)
        {
            for (double end = time + seconds - 1e-6; time < end;) Frame();
        }

        static void Frame()
        {
            frame++;
            time += FrameTime;
            foreach (var b in starts.ToArray())
            {
                starts.Remove(b);
                if (!b || !b.enabled || !b.gameObject.activeInHierarchy) continue;
                b.started = true;
                Call(b, "Start");
            }
            foreach (var r in routines.ToArray())
                if (r.frame <= frame && r.time <= time + 1e-6) Step(r);
            var work = queue.ToArray();
            queue.Clear();
            foreach (var w in work) w();
        }

        internal static void Defer(Action work) => queue.Add(work);

        internal static void StartCoroutine(GameObject owner, IEnumerator body) => Step(new Routine { owner = owner, body = body });

        static void Step(Routine r)
        {
            routines.Remove(r);
            if (!r.owner.activeInHierarchy || !r.body.MoveNext()) return;
            r.frame = frame + 1;
            r.time = time + (r.body.Current is WaitForSeconds w ? w.seconds : 0);
            routines.Add(r);
        }

        internal static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToArray()) Wake(c);
            foreach (var t in go.transform.children.ToArray())
                if (t.gameObject.activeSelf) Activate(t.gameObject);
        }

        internal static void Wake(Component c)
        {
            if (c is not Behaviour b) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (!b.enabled || !b.gameObject.activeInHierarchy) return;
            Call(b, "OnEnable");
            if (!b.started && !starts.Contains(b)) starts.Add(b);
        }

        /// <summary>
        /// A Start that returns IEnumerator has its result dropped here, whereas Unity runs it as a
        /// coroutine.
        /// </summary>
        static void Call(Behaviour b, string method) =>
            b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
                ?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);

        internal static GameObject Copy(GameObject original, Transform parent, string name)
        {
            var copy = new GameObject(name) { self = false };
            copy.transform.SetParent(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            foreach (var c in original.components.Where(c => c is not Transform)) copy.AddComponent(c.GetType());
            foreach (var child in original.transform.children) Copy(child.gameObject, copy.transform, child.gameObject.name);
            copy.SetActive(original.self);
            return copy;
        }

        // A scene load keeps only the objects marked with DontDestroyOnLoad; the scene itself is not built.
        internal static void LoadScene(int index)
        {
            foreach (var go in objects.ToArray())
                if (go && go.transform.parent == null && !go.kept) Object.Destroy(go);
            scene = index;
        }

        internal static void Reset()
        {
            objects.Clear();
            starts.Clear();
            routines.Clear();
            queue.Clear();
            scene = 0;
            Application.platform = RuntimePlatform.LinuxPlayer;
            PlayerPrefs.DeleteAll();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
        void OnEnable() => current = this;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>
        /// The scene change happens at once in this stub, whereas Unity completes LoadScene in the
        /// next frame and builds the new scene.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var operation = new AsyncOperation();
            Engine.Defer(() =>
            {
                Engine.LoadScene(sceneBuildIndex);
                operation.isDone = true;
            });
            return operation;
        }

        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.scene };
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        /// <summary>
        /// Every name is accepted and true is returned here; Unity's AudioMixer returns false for a
        /// parameter that is not exposed.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}
