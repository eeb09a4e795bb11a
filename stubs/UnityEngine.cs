// Stand-in for the Unity engine: not the real engine. It holds only the members that the game's
// scripts, the example and the tests call, and the host's part (Host.RunFrame) that runs frames
// the way Unity calls a scene's scripts. There is no physics, rendering or audio: triggers and
// collisions come from the caller through GameObject.SendMessage, and a body moves by the velocity
// that AddForce gave it, with no gravity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static T FindObjectOfType<T>() where T : Object
        {
            return Host.ActiveComponents().OfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Only the flag changes here. Unity also calls OnEnable or OnDisable, and runs Awake on
        /// first activation.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }

        public bool CompareTag(string value) { return tag == value; }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            // Awake waits for the next RunFrame here. In Unity, AddComponent on an active object
            // runs Awake at once.
            Component component = (Component)Activator.CreateInstance(componentType);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public static GameObject Find(string name)
        {
            // Only a plain name is compared here. Unity's GameObject.Find also follows a path
            // written with slashes.
            return Host.ActiveObjects().FirstOrDefault(o => o.name == name);
        }

        /// <summary>Calls the named method on every script of this object, private ones included.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A method no script has is skipped silently here. Unity's default SendMessage logs an
            // error when there is no receiver.
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                Host.Call(behaviour, methodName, value == null ? new object[0] : new[] { value });
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        private readonly List<Transform> children = new List<Transform>();
        public Vector3 position;
        public Vector3 eulerAngles;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public void Rotate(Vector3 eulers) { eulerAngles = eulerAngles + eulers; }

        public Transform GetChild(int index) { return children[index]; }

        /// <summary>Finds a child by name or by an "a/b/c" path; inactive children are found too.</summary>
        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string part in path.Split('/'))
            {
                found = found?.children.FirstOrDefault(c => c.gameObject.name == part);
            }
            return found;
        }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { routine = routine };
            if (coroutine.Step())
            {
                Host.coroutines.Add(coroutine);
            }
            return coroutine;
        }

        public void Invoke(string methodName, float time)
        {
            Host.invokes.Add(Tuple.Create(this, methodName, Time.time + time));
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;

        /// <summary>Runs the routine to its next yield; false once it has ended.</summary>
        internal bool Step()
        {
            return routine.MoveNext();
        }

        internal bool Ready()
        {
            object wait = routine.Current;
            if (wait is WaitForSeconds)
            {
                return Time.time >= ((WaitForSeconds)wait).until;
            }
            if (wait is WaitUntil)
            {
                return ((WaitUntil)wait).predicate();
            }
            // Here any other yielded value resumes on the next frame. In Unity, yielding an
            // AsyncOperation waits until it is done.
            return true;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float until;
        public WaitForSeconds(float seconds) { until = Time.time + seconds; }
    }

    public class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    /// <summary>
    /// The host's part that Unity plays: the scene's objects, and one frame at a time.
    /// </summary>
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();

        internal static List<GameObject> ActiveObjects()
        {
            return objects.Where(o => o.activeInHierarchy).ToList();
        }

        internal static List<Component> ActiveComponents()
        {
            return ActiveObjects().SelectMany(o => o.components).ToList();
        }

        internal static void Call(object target, string methodName, object[] args)
        {
            MethodInfo method = target.GetType().GetMethod(methodName,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                args.Select(a => a.GetType()).ToArray(), null);
            method?.Invoke(target, args);
        }

        /// <summary>Starts an empty scene: no objects, coroutines, input, events or loaded scene.</summary>
        public static void NewScene()
        {
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            Time.time = 0;
            Input.Reset();
            SystemInfo.deviceType = DeviceType.Desktop;
            Application.isEditor = false;
            Application.openedURLs.Clear();
            SceneManagement.SceneManager.Reset();
            Analytics.Analytics.events.Clear();
            AndroidJavaObject.calls.Clear();
        }

        /// <summary>
        /// Runs one frame: Awake then Start on new scripts, FixedUpdate, the bodies' moves, Update,
        /// due coroutines and Invoke calls, LateUpdate.
        /// </summary>
        public static void RunFrame()
        {
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.awoken))
            {
                b.awoken = true;
                Call(b, "Awake", new object[0]);
            }
            foreach (MonoBehaviour b in Behaviours().Where(b => b.awoken && !b.started))
            {
                b.started = true;
                Call(b, "Start", new object[0]);
            }
            Time.time += Time.deltaTime;
            Message("FixedUpdate");
            foreach (Rigidbody body in ActiveComponents().OfType<Rigidbody>())
            {
                if (!body.isKinematic)
                {
                    body.position = body.position + body.velocity * Time.deltaTime;
                }
            }
            Message("Update");
            SceneManagement.SceneManager.Advance();
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (coroutine.Ready() && !coroutine.Step())
                {
                    coroutines.Remove(coroutine);
                }
            }
            foreach (var invoke in invokes.Where(i => Time.time >= i.Item3).ToList())
            {
                invokes.Remove(invoke);
                Call(invoke.Item1, invoke.Item2, new object[0]);
            }
            Message("LateUpdate");
            Input.keysDown.Clear();
        }

        /// <summary>Runs frames until the given seconds have passed.</summary>
        public static void RunSeconds(float seconds)
        {
            float end = Time.time + seconds;
            while (Time.time < end - Time.deltaTime / 2)
            {
                RunFrame();
            }
        }

        private static List<MonoBehaviour> Behaviours()
        {
            return ActiveComponents().OfType<MonoBehaviour>().ToList();
        }

        private static void Message(string methodName)
        {
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started))
            {
                Call(b, methodName, new object[0]);
            }
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public void Set(float newX, float newY, float newZ)
        {
            x = newX;
            y = newY;
            z = newZ;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public override string ToString() { return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z); }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        /// <summary>A force over one step, on a body of mass 1; a kinematic body takes none.</summary>
        public void AddForce(Vector3 force)
        {
            if (!isKinematic)
            {
                velocity = velocity + force * Time.deltaTime;
            }
        }
    }

    public class AsyncOperation
    {
        public float progress;
        public bool isDone;
        internal int sceneIndex;
    }

    public class Collider : Component { }

    public class Collision
    {
        public GameObject gameObject;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        /// <summary>Held keys by name, set by the caller.</summary>
        public static readonly HashSet<string> keys = new HashSet<string>();
        /// <summary>Keys pressed in this frame; cleared after each frame.</summary>
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static int touchCount;
        public static Vector3 acceleration;

        public static bool GetKey(string name) { return keys.Contains(name); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        public static float GetAxis(string axisName)
        {
            float value;
            return axes.TryGetValue(axisName, out value) ? value : 0;
        }

        internal static void Reset()
        {
            keys.Clear();
            keysDown.Clear();
            axes.Clear();
            touchCount = 0;
            acceleration = new Vector3();
        }
    }

    public static class Time
    {
        public static float time;
        /// <summary>
        /// A fixed step of 0.02 s every frame. In Unity deltaTime varies from frame to frame.
        /// </summary>
        public static float deltaTime = 0.02f;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class SystemInfo
    {
        public static DeviceType deviceType = DeviceType.Desktop;
    }

    public enum SystemLanguage { English, Spanish, Unknown }

    public static class Application
    {
        public static bool isEditor;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        /// <summary>The addresses opened, in order; no browser is behind them.</summary>
        public static readonly List<string> openedURLs = new List<string>();

        public static void OpenURL(string url) { openedURLs.Add(url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory for the run. Unity writes PlayerPrefs to disk.
        /// </summary>
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static void SetInt(string key, int value) { values[key] = value; }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static void DeleteAll() { values.Clear(); }

        private static T Get<T>(string key, T defaultValue)
        {
            object value;
            return values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }
    }

    public static class Resources
    {
        /// <summary>The art is missing: each load gives a blank placeholder named by its path.</summary>
        public static T Load<T>(string path) where T : Object, new()
        {
            return new T { name = path };
        }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        /// <summary>The clips played, in order; nothing is heard.</summary>
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip) { played.Add(clip); }
    }

    public class Canvas : Behaviour { }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.ContainsKey(name) && bools[name]; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    /// <summary>The Android bridge, with no device behind it: each call is recorded.</summary>
    public class AndroidJavaObject
    {
        /// <summary>Each call made: class, method and arguments.</summary>
        public static readonly List<Tuple<string, string, object[]>> calls = new List<Tuple<string, string, object[]>>();
        protected readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            calls.Add(Tuple.Create(className, "<init>", args));
        }

        public T Call<T>(string methodName, params object[] args) { return Record<T>(methodName, args); }
        public void Call(string methodName, params object[] args) { Record<object>(methodName, args); }

        protected T Record<T>(string member, object[] args)
        {
            calls.Add(Tuple.Create(className, member, args));
            // A string call returns the member's own name, and an object call returns a new
            // recorded object named class.member. On a device these come from the Java side.
            object result = typeof(T) == typeof(string) ? member : null;
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                result = new AndroidJavaObject(className + "." + member);
            }
            return (T)result;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public T GetStatic<T>(string fieldName) { return Record<T>(fieldName, new object[0]); }
        public T CallStatic<T>(string methodName, params object[] args) { return Record<T>(methodName, args); }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToList())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public readonly Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The index of the scene loaded last; -1 while none has been loaded.</summary>
        public static int loadedSceneIndex = -1;
        private static readonly List<AsyncOperation> loading = new List<AsyncOperation>();

        /// <summary>
        /// Only the index is recorded here. Unity unloads the current scene's objects.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) { loadedSceneIndex = sceneBuildIndex; }

        /// <summary>Loads over frames: a quarter of the way each frame.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            AsyncOperation operation = new AsyncOperation { sceneIndex = sceneBuildIndex };
            loading.Add(operation);
            return operation;
        }

        internal static void Advance()
        {
            foreach (AsyncOperation operation in loading.ToList())
            {
                operation.progress = Math.Min(1f, operation.progress + 0.25f);
                if (operation.progress >= 1f)
                {
                    loading.Remove(operation);
                    operation.isDone = true;
                    LoadScene(operation.sceneIndex);
                }
            }
        }

        internal static void Reset()
        {
            loadedSceneIndex = -1;
            loading.Clear();
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        /// <summary>The events sent, in order; nothing leaves the machine.</summary>
        public static readonly List<string> events = new List<string>();

        public static AnalyticsResult CustomEvent(string customEventName)
        {
            events.Add(customEventName);
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    internal class Namespace { }
}

namespace TMPro
{
    internal class Namespace { }
}
