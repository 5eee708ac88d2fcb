// Stand-in for the Unity engine (namespace UnityEngine), written for this project from what the
// game's scripts call; it is not the engine. Objects and components follow the engine's lifecycle
// (Awake, OnEnable, Start, Update, Invoke, coroutines, Destroy at the end of the frame, Instantiate
// of a whole hierarchy) on a simulated clock. EngineLoop is the frame loop the engine would run:
// the example and the tests drive it. Sprite and AudioClip are blank named placeholders, AudioSource
// stands for the audio device and prints what starts playing.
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
        internal bool destroyed;

        public virtual string name { get; set; }

        // As in the engine, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aGone = ReferenceEquals(a, null) || a.destroyed;
            bool bGone = ReferenceEquals(b, null) || b.destroyed;
            return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// This casts to GameObject, so destroying a component throws InvalidCastException in this
        /// stub, while Unity removes just that component.
        /// </summary>
        public static void Destroy(Object obj) => EngineLoop.destroyQueue.Add((GameObject)obj);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type) => ActiveComponents().FirstOrDefault(type.IsInstanceOfType);

        public static T[] FindObjectsOfType<T>() where T : Object => ActiveComponents().OfType<T>().ToArray();

        static IEnumerable<Component> ActiveComponents() => EngineLoop.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToList();

        /// <summary>
        /// Copies the whole hierarchy: a new instance of each component with its public and
        /// [SerializeField] fields copied, references into the hierarchy pointed at the copies.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = Clone(source, null, copies);
            foreach (KeyValuePair<Object, Object> pair in copies)
            {
                for (Type type = pair.Key.GetType(); pair.Key is Component && type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                        {
                            // Only Object references and arrays are rebuilt. A List or other class
                            // held in a field is assigned as it is, so the original and the copy
                            // share it in this stub, which never happens with the engine's copy.
                            field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), copies));
                        }
                    }
                }
            }
            EngineLoop.ActivityChanged(copy, false);
            return (T)copies[original];
        }

        static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> copies)
        {
            // The copy keeps the source's name, while Unity names the copied root with a (Clone)
            // suffix.
            GameObject copy = new GameObject(source.name);
            copy.activeSelf = source.activeSelf;
            copy.transform.Attach(parent);
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            foreach (Component component in source.components.Where(c => !ReferenceEquals(c, source.transform)))
            {
                copies[component] = copy.Attach(component.GetType());
            }
            foreach (Transform child in source.transform.children)
            {
                Clone(child.gameObject, copy.transform, copies);
            }
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> copies)
        {
            if (value is Object obj && copies.TryGetValue(obj, out Object copy))
            {
                return copy;
            }
            if (value is Array array)
            {
                Array result = (Array)array.Clone();
                for (int i = 0; i < result.Length; i++)
                {
                    result.SetValue(Remap(result.GetValue(i), copies), i);
                }
                return result;
            }
            return value;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform in this stub; in Unity a new GameObject has a
            // plain Transform.
            transform = (Transform)Attach(typeof(RectTransform));
            EngineLoop.objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public static GameObject Find(string name) => EngineLoop.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        public T AddComponent<T>() where T : Component
        {
            Component component = Attach(typeof(T));
            if (activeInHierarchy)
            {
                EngineLoop.Enable(component);
            }
            return (T)component;
        }

        internal Component Attach(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            EngineLoop.ActivityChanged(this, wasActive);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponents<T>() => gameObject.components.OfType<T>().ToArray();
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
        public Vector3 localEulerAngles;

        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            bool wasActive = gameObject.activeInHierarchy;
            // Local position, scale and angles stay as they were here, while Unity's
            // SetParent(parent) keeps the world position and changes the local values.
            Attach(newParent);
            EngineLoop.ActivityChanged(gameObject, wasActive);
        }

        internal void Attach(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public static void print(object message) => Console.WriteLine(message);

        public void Invoke(string methodName, float time) => EngineLoop.invokes.Add(new EngineLoop.Call(this, methodName, EngineLoop.time + time));

        public void StartCoroutine(IEnumerator routine) => EngineLoop.StartRoutine(new EngineLoop.Call(this, null, 0) { routine = routine });

        public void StartCoroutine(string methodName) => EngineLoop.StartRoutine(new EngineLoop.Call(this, methodName, 0) { routine = (IEnumerator)EngineLoop.Send(this, methodName) });

        public void StopCoroutine(string methodName) => EngineLoop.routines.RemoveAll(r => r.target == this && r.method == methodName);

        public void StopCoroutine(IEnumerator routine) => EngineLoop.routines.RemoveAll(r => r.target == this && r.routine == routine);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>
    /// The engine's frame loop on a simulated clock: each frame runs Start, then Update, then the
    /// due Invokes and coroutines, then the Destroys of that frame.
    /// </summary>
    public static class EngineLoop
    {
        public const float frameTime = 0.02f;

        internal class Call
        {
            internal readonly MonoBehaviour target;
            internal readonly string method;
            internal double due;
            internal IEnumerator routine;

            internal Call(MonoBehaviour target, string method, double due)
            {
                this.target = target;
                this.method = method;
                this.due = due;
            }
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
        internal static readonly List<Call> invokes = new List<Call>();
        internal static readonly List<Call> routines = new List<Call>();
        internal static double time;
        internal static bool tap;
        internal static KeyCode? key;

        public static bool quitRequested { get; internal set; }

        /// <summary>Destroys every object and sets the clock back to zero, as loading a scene does.</summary>
        public static void Reset()
        {
            objects.ToList().ForEach(DestroyTree);
            destroyQueue.Clear();
            time = 0;
            tap = false;
            key = null;
            quitRequested = false;
        }

        /// <summary>A tap on the screen in the next frame.</summary>
        public static void Tap() => tap = true;

        /// <summary>A key pressed in the next frame.</summary>
        public static void PressKey(KeyCode pressed) => key = pressed;

        public static void RunFor(float seconds)
        {
            double end = time + seconds - frameTime / 2;
            do
            {
                Frame();
            }
            while (time < end);
        }

        public static void Frame()
        {
            time += frameTime;
            for (List<MonoBehaviour> starting; (starting = Running().Where(b => !b.started).ToList()).Count > 0;)
            {
                foreach (MonoBehaviour behaviour in starting.Where(IsRunning))
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in Running().Where(b => b.started).ToList().Where(IsRunning))
            {
                Send(behaviour, "Update");
            }
            foreach (Call call in invokes.Where(c => c.due <= time).ToList())
            {
                invokes.Remove(call);
                Send(call.target, call.method);
            }
            foreach (Call call in routines.Where(c => c.due <= time).ToList().Where(routines.Contains))
            {
                Step(call);
            }
            destroyQueue.ToList().ForEach(DestroyTree);
            destroyQueue.Clear();
            tap = false;
            key = null;
        }

        static IEnumerable<MonoBehaviour> Running() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => b.enabled);

        static bool IsRunning(MonoBehaviour behaviour) => !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;

        internal static void ActivityChanged(GameObject gameObject, bool wasActive)
        {
            if (gameObject.activeInHierarchy != wasActive)
            {
                SetTreeActive(gameObject, !wasActive);
            }
        }

        // Awake and OnEnable on activation; a deactivated object's coroutines stop, as in the engine.
        static void SetTreeActive(GameObject gameObject, bool active)
        {
            if (!gameObject.activeSelf)
            {
                return;
            }
            foreach (Component component in gameObject.components.ToList())
            {
                if (active)
                {
                    Enable(component);
                }
                else
                {
                    routines.RemoveAll(r => r.target == component);
                }
            }
            foreach (Transform child in gameObject.transform.children.ToList())
            {
                SetTreeActive(child.gameObject, active);
            }
        }

        internal static void Enable(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                if (!behaviour.awoken)
                {
                    behaviour.awoken = true;
                    Send(behaviour, "Awake");
                }
                if (behaviour.enabled)
                {
                    Send(behaviour, "OnEnable");
                }
            }
        }

        static void DestroyTree(GameObject gameObject)
        {
            foreach (Transform child in gameObject.transform.children.ToList())
            {
                DestroyTree(child.gameObject);
            }
            gameObject.destroyed = true;
            gameObject.components.ForEach(c => c.destroyed = true);
            gameObject.transform.Attach(null);
            objects.Remove(gameObject);
            invokes.RemoveAll(c => c.target.destroyed);
            routines.RemoveAll(c => c.target.destroyed);
        }

        internal static void StartRoutine(Call call)
        {
            routines.Add(call);
            Step(call);
        }

        static void Step(Call call)
        {
            bool more = false;
            try
            {
                more = call.routine.MoveNext();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
            if (!more)
            {
                routines.Remove(call);
                return;
            }
            // Any other yielded value, such as a nested IEnumerator, waits one frame here, while
            // Unity waits for the nested coroutine to finish.
            call.due = time + (call.routine.Current is WaitForSeconds wait ? wait.seconds : 0);
        }

        // Calls a message such as Start or Update, public or not; like the engine, an exception is
        // logged and the frame goes on.
        internal static object Send(MonoBehaviour target, string method)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (info != null)
                {
                    try
                    {
                        return info.Invoke(target, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        Console.Error.WriteLine(e.InnerException);
                        return null;
                    }
                }
            }
            return null;
        }
    }

    public static class Time
    {
        public static float timeSinceLevelLoad => (float)EngineLoop.time;
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        public static bool GetMouseButtonDown(int button) => button == 0 && EngineLoop.tap;

        public static bool GetKeyDown(KeyCode key) => EngineLoop.key == key;
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

        /// <summary>The folder the program runs from, where StreamingAssets/ is copied.</summary>
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');

        public static string streamingAssetsPath => dataPath + "/StreamingAssets";

        /// <summary>Where PlayerPrefs and the Android script copy are kept; a setting.</summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "VisualNovel");

        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);

        public static void Quit() => EngineLoop.quitRequested = true;
    }

    /// <summary>Reads the file at the given path.</summary>
    public class WWW
    {
        /// <summary>
        /// The argument is read at once as a plain file path and throws if the file is missing,
        /// while Unity's WWW takes a URL and loads asynchronously.
        /// </summary>
        public WWW(string url) => bytes = File.ReadAllBytes(url);

        public bool isDone => true;

        public byte[] bytes { get; }
    }

    /// <summary>Keys and values kept in PlayerPrefs.txt under persistentDataPath, written on each set.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                if (loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath) ? File.ReadLines(FilePath).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static string GetString(string key) => Values.TryGetValue(key, out string value) ? value : "";

        public static int GetInt(string key) => int.TryParse(GetString(key), out int value) ? value : 0;

        public static void SetInt(string key, int value) => SetString(key, value.ToString());

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            // Each set rewrites the whole file at once, while Unity keeps changes in memory until
            // PlayerPrefs.Save or quit.
            File.WriteAllLines(FilePath, values.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height)
        {
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y) : this(x, y, 0f)
        {
        }

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        public override string ToString() => "(" + x + ", " + y + ", " + z + ")";
    }

    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) => this.name = name;
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// This only prints, even when enabled is false; no animation runs.
        /// </summary>
        public void Play(string stateName) => Console.WriteLine(name + " plays " + stateName);
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;

        public void Play() => Console.WriteLine("Audio: " + clip.name + (loop ? " looping" : "") + (mute ? ", muted" : ""));
    }
}
