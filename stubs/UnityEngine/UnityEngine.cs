// Stand-in for the Unity engine (UnityEngine.dll), which can't run here: only the members that the
// game's scripts and the plug-in stand-ins call, doing the engine's work plainly, plus the host's
// part in Engine (running frames, pressing keys, a clean start).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Object has no == overload in this stub, so a destroyed object never compares equal to null,
    /// unlike Unity, where it does.
    /// </summary>
    public class Object
    {
        public string name { get; set; }

        /// <summary>
        /// Destroy acts at once in this stub, removing the object, its children and its components
        /// before the call returns; Unity waits until the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject gameObject = obj as GameObject;
            if (gameObject != null)
            {
                foreach (Transform child in gameObject.transform)
                {
                    Destroy(child.gameObject);
                }
                gameObject.transform.parent = null;
                Engine.objects.Remove(gameObject);
                foreach (Component component in gameObject.components.ToArray())
                {
                    Destroy(component);
                }
                return;
            }
            Component destroyed = (Component)obj;
            destroyed.gameObject.components.Remove(destroyed);
            MonoBehaviour behaviour = destroyed as MonoBehaviour;
            if (behaviour != null && !behaviour.destroyed)
            {
                behaviour.destroyed = true;
                Engine.behaviours.Remove(behaviour);
                if (behaviour.awoken)
                {
                    Engine.Call(behaviour, "OnDestroy");
                }
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Copy((GameObject)original, null);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copy.transform.position = original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            copy.transform.parent = parent;
            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                // Components are shallow copies in this stub, so a field pointing at an object
                // inside the original still points there; Unity redirects such references to the
                // copy's own objects.
                copy.Attach((Component)component.MemberwiseClone());
            }
            foreach (Transform child in original.transform)
            {
                Copy(child.gameObject, copy.transform);
            }
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public string tag { get; set; } = "Untagged";
        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public void SetActive(bool value)
        {
            // Only the flag changes in this stub, and a new component's Awake also waits for the
            // next Engine.Frame; Unity calls Awake and OnEnable inside SetActive and AddComponent.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                behaviour.awoken = behaviour.started = behaviour.destroyed = false;
                Engine.behaviours.Add(behaviour);
            }
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.Find(o => o.name == name && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    /// <summary>
    /// Positions are world positions; a child keeps its own when it is parented and moves along
    /// when its parent moves.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        Vector3 worldPosition;

        /// <summary>
        /// Setting rotation does not turn the children in this stub, unlike Unity.
        /// </summary>
        public Quaternion rotation { get; set; }

        public Vector3 position
        {
            get { return worldPosition; }
            set
            {
                Vector3 delta = value - worldPosition;
                worldPosition = value;
                foreach (Transform child in children)
                {
                    child.position = child.position + delta;
                }
            }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null)
                {
                    parentTransform.children.Remove(this);
                }
                parentTransform = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
            }
        }

        public void LookAt(Transform target)
        {
            Vector3 d = target.position - position;
            float yaw = (float)(Math.Atan2(d.x, d.z) * 180 / Math.PI);
            float pitch = (float)(-Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * 180 / Math.PI);
            rotation = Quaternion.Euler(pitch, yaw, 0);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started, destroyed;

        public bool enabled { get; set; } = true;

        public void Invoke(string methodName, float time)
        {
            Engine.Schedule(this, time, () => Engine.Call(this, methodName), methodName);
        }

        public void CancelInvoke(string methodName)
        {
            Engine.Cancel(this, methodName);
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Step(this, routine);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// The host's part: what Unity's player loop does. Each frame wakes and starts the new
    /// behaviours of active objects, updates the started ones, then runs the timers that are due.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Timer> timers = new List<Timer>();
        static int frameCount;
        internal static float time, unscaledTime;

        /// <summary>
        /// How many times a level was loaded, so that the host sees each load, the same level too.
        /// </summary>
        public static int levelLoads { get; internal set; }

        class Timer
        {
            public MonoBehaviour owner;
            public float due;
            public int frame;
            public string method;
            public Action action;
        }

        public static void Frame(float seconds)
        {
            frameCount++;
            Time.deltaTime = seconds * Time.timeScale;
            time += Time.deltaTime;
            unscaledTime += seconds;

            List<MonoBehaviour> asleep;
            while ((asleep = behaviours.FindAll(b => !b.awoken && b.gameObject.activeInHierarchy)).Count > 0)
            {
                foreach (MonoBehaviour behaviour in asleep.Where(b => !b.destroyed))
                {
                    behaviour.awoken = true;
                    Call(behaviour, "Awake");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours.FindAll(b => b.awoken && !b.started && b.gameObject.activeInHierarchy))
            {
                if (!behaviour.destroyed)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours.FindAll(b => b.started))
            {
                if (!behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                {
                    Call(behaviour, "Update");
                }
            }
            foreach (Timer timer in timers.FindAll(t => t.frame < frameCount && t.due <= time))
            {
                timers.Remove(timer);
                if (!timer.owner.destroyed)
                {
                    timer.action();
                }
            }
            Input.pressed.Clear();
        }

        public static void PressKey(KeyCode key)
        {
            Input.pressed.Add(key);
        }

        /// <summary>
        /// A clean start: every object destroyed, kept ones too, and the clocks and speed reset.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject gameObject in objects.ToArray())
            {
                Object.Destroy(gameObject);
            }
            timers.Clear();
            Input.pressed.Clear();
            Time.timeScale = 1;
            Application.loadedLevel = 0;
        }

        internal static void Call(MonoBehaviour behaviour, string method)
        {
            MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (info != null)
            {
                info.Invoke(behaviour, null);
            }
        }

        internal static void Schedule(MonoBehaviour owner, float delay, Action action, string method = null)
        {
            timers.Add(new Timer { owner = owner, due = time + delay, frame = frameCount, action = action, method = method });
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            timers.RemoveAll(t => t.owner == owner && t.method == method);
        }

        internal static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.destroyed || !routine.MoveNext())
            {
                return;
            }
            WaitForSeconds wait = routine.Current as WaitForSeconds;
            Schedule(owner, wait != null ? wait.seconds : 0, () => Step(owner, routine));
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key)
        {
            return pressed.Contains(key);
        }
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }

        /// <summary>
        /// Every object that DontDestroyOnLoad did not keep goes; the host builds the new scene.
        /// </summary>
        public static void LoadLevel(int index)
        {
            // The level changes and objects go at once in this stub; Unity finishes the load after
            // the current frame.
            loadedLevel = index;
            Engine.levelLoads++;
            foreach (GameObject gameObject in Engine.objects.FindAll(o => o.transform.parent == null && !o.kept))
            {
                Object.Destroy(gameObject);
            }
        }

        public static float GetStreamProgressForLevel(int levelIndex)
        {
            return 1;
        }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }
    }

    /// <summary>
    /// Typed values; Save writes them to a file beside the program that the next start reads back.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static readonly Dictionary<string, object> values = Load();

        static Dictionary<string, object> Load()
        {
            Dictionary<string, object> saved = new Dictionary<string, object>();
            if (File.Exists(file))
            {
                foreach (string[] line in File.ReadAllLines(file).Select(l => l.Split('\t')))
                {
                    saved[line[0]] = line[1] == "Int32" ? int.Parse(line[2]) : line[1] == "Single" ? float.Parse(line[2], CultureInfo.InvariantCulture) : (object)line[2];
                }
            }
            return saved;
        }

        public static void Save()
        {
            File.WriteAllLines(file, values.Select(p => p.Key + "\t" + p.Value.GetType().Name + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
        }

        public static void DeleteAll()
        {
            values.Clear();
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        static T Get<T>(string key, T defaultValue)
        {
            object value;
            return values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }

        public static int GetInt(string key)
        {
            return Get(key, 0);
        }

        public static float GetFloat(string key)
        {
            return Get(key, 0f);
        }

        public static string GetString(string key)
        {
            return Get(key, "");
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            values[key] = value;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            return min + (max - min) * generator.Next(1000001) / 1000000f;
        }
    }

    public static class Mathf
    {
        public static float Floor(float f)
        {
            return (float)Math.Floor(f);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0}, {2:0.0})", x, y, z);
        }
    }

    /// <summary>
    /// A rotation, kept as its Euler angles in degrees.
    /// </summary>
    public struct Quaternion
    {
        /// <summary>
        /// Angles are kept exactly as set in this stub, so LookAt can give a negative yaw or pitch;
        /// Unity reports each angle in 0 to 360.
        /// </summary>
        public Vector3 eulerAngles;

        public static Quaternion identity
        {
            get { return new Quaternion(); }
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion { eulerAngles = new Vector3(x, y, z) };
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color yellow { get { return new Color(1, 0.92f, 0.016f, 1); } }
        public static Color red { get { return new Color(1, 0, 0, 1); } }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0:0.000}, {1:0.000}, {2:0.000}, {3:0.000})", r, g, b, a);
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>
    /// Plays until its clip's length has passed, in real time as audio does, or until Stop or Pause.
    /// </summary>
    public class AudioSource : Component
    {
        float startedAt;
        bool playing;

        public AudioClip clip { get; set; }

        public bool isPlaying
        {
            get { return playing && clip != null && Engine.unscaledTime - startedAt < clip.length; }
        }

        public void Play()
        {
            playing = true;
            startedAt = Engine.unscaledTime;
        }

        public void Stop()
        {
            playing = false;
        }

        public void Pause()
        {
            playing = false;
        }
    }

    public class Animation : Component
    {
        string playing;

        public void CrossFade(string animation)
        {
            // The name stays "playing" until the next CrossFade in this stub, whereas Unity's
            // IsPlaying turns false when a clip that does not loop ends.
            playing = animation;
        }

        public bool IsPlaying(string name)
        {
            return playing == name;
        }
    }

    public class Camera : Component
    {
        public static Camera main
        {
            get
            {
                GameObject tagged = Engine.objects.Find(o => o.tag == "MainCamera" && o.activeInHierarchy);
                return tagged != null ? tagged.GetComponent<Camera>() : null;
            }
        }
    }

    public class Canvas : Component
    {
    }
}
