// Stand-in for the Unity engine (UnityEngine): not Unity, only the members the game calls, plus
// Engine, the handle through which the host (example/) loads a scene and runs its frames.
// No physics, no rendering, no sound output.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Only a null reference converts to false in this stub, whereas Unity's Object also converts
    /// to false once it has been destroyed.
    /// </summary>
    public class Object
    {
        private string objectName = string.Empty;
        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static implicit operator bool(Object obj) => obj != null;

        /// <summary>Clones the hierarchy; new component instances get the public fields copied,
        /// references inside the hierarchy pointing at the clone's own parts.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = Clone(source, null, map);
            foreach (var pair in map)
            {
                if (!(pair.Key is Component)) continue;
                // Only public instance fields are copied onto the clone in this stub; Unity also
                // copies private fields marked SerializeField.
                foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    object value = field.GetValue(pair.Key);
                    if (value is Object obj && map.TryGetValue(obj, out Object mapped)) value = mapped;
                    field.SetValue(pair.Value, value);
                }
            }
            clone.name = source.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Engine.Awaken(clone);
            return (T)map[original];
        }

        static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name, source.transform.GetType()) { activeSelf = source.activeSelf };
            if (parent != null) clone.transform.parent = parent;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component part in source.components.Skip(1))
                map[part] = clone.Add((Component)Activator.CreateInstance(part.GetType()));
            foreach (Transform child in source.transform)
                Clone(child.gameObject, clone.transform, map);
            return clone;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }

        /// <summary>A new object is a root of the scene; a RectTransform among the types makes it a
        /// UI object.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Of the listed types only RectTransform is looked at and no other component is added,
            // unlike Unity, whose constructor adds a component of each listed type.
            transform = (Transform)Add(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Engine.roots.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value && !Engine.loading) Engine.Awaken(this);
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() where T : class => components.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component, new() => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            Component component = Add((Component)Activator.CreateInstance(componentType));
            if (!Engine.loading) Engine.Awaken(this);
            return component;
        }

        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() where T : class => gameObject.GetComponents<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Here enabled is a plain field, so setting it calls no OnEnable or OnDisable, as setting
        /// Unity's enabled property does.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<KeyValuePair<IEnumerator, double>> coroutines = new List<KeyValuePair<IEnumerator, double>>();

        /// <summary>Runs at once up to the first yield; resumes after null (next frame) or
        /// WaitForSeconds (game time).</summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Step(this, routine);

        /// <summary>
        /// Writes straight to the console, where Unity's print logs through Debug.Log.
        /// </summary>
        public static void print(object message) => Console.WriteLine(message);
    }

    /// <summary>A child's position follows its parent (no rotation or scale passed on).</summary>
    public class Transform : Component, IEnumerable
    {
        private Transform parentTransform;
        private readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public Vector3 eulerAngles => rotation.eulerAngles;

        /// <summary>Setting the parent keeps the world position.</summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                if (parentTransform == null) Engine.roots.Remove(gameObject);
                else parentTransform.children.Remove(this);
                parentTransform = value;
                if (value == null) Engine.roots.Add(gameObject);
                else value.children.Add(this);
                position = world;
            }
        }

        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        public void Translate(Vector3 translation) => localPosition = localPosition + rotation * translation;
    }

    public class RectTransform : Transform { }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public bool isKinematic;
    }

    public class Collider2D : Behaviour { }
    public class BoxCollider2D : Collider2D { public Vector2 size = new Vector2(1f, 1f); }
    public class CircleCollider2D : Collider2D { }

    public class Collision2D
    {
        public Collider2D collider { get; }
        public Collision2D(Collider2D collider) { this.collider = collider; }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    /// <summary>Keeps its bools; plays nothing.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }

    /// <summary>Plays nothing: prints the clip's name and the volume heard.</summary>
    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public void PlayOneShot(AudioClip clip, float volumeScale) =>
            Console.WriteLine("sound " + clip.name + " at volume " + volume * volumeScale);
    }

    public class AudioClip : Object { public AudioClip(string name) { this.name = name; } }
    public class Sprite : Object { public Sprite(string name) { this.name = name; } }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    public enum KeyCode { None, Space, D }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch { public TouchPhase phase; }

    public static class Input
    {
        internal static KeyCode keyDown;
        internal static bool touchBegan;
        /// <summary>
        /// Only the one key the host passes to Engine.Frame can be down in a frame, whereas in
        /// Unity several keys can go down in the same frame.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && key == keyDown;
        public static int touchCount => touchBegan ? 1 : 0;
        /// <summary>
        /// The index is ignored and the phase is always Began, unlike Unity, where each touch
        /// reports its own phase.
        /// </summary>
        public static Touch GetTouch(int index) => new Touch { phase = TouchPhase.Began };
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    /// <summary>Assets that the host hands in by path; they are not in the scene.</summary>
    public static class Resources
    {
        internal static readonly List<KeyValuePair<string, Object>> assets = new List<KeyValuePair<string, Object>>();

        public static void Add(string path, GameObject asset)
        {
            Engine.roots.Remove(asset);
            assets.Add(new KeyValuePair<string, Object>(path, asset));
        }

        public static T[] LoadAll<T>(string path) where T : Object =>
            assets.Where(a => a.Key == path).Select(a => a.Value).OfType<T>().ToArray();
    }

    /// <summary>Kept in memory, and in a file when the host names one.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        private static string file;

        public static void UseFile(string path)
        {
            file = path;
            values.Clear();
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] pair = line.Split('\t');
                values[pair[0]] = pair[1];
            }
        }

        public static int GetInt(string key) => int.TryParse(GetString(key), out int value) ? value : 0;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        public static string GetString(string key) => values.TryGetValue(key, out string value) ? value : string.Empty;

        public static void SetString(string key, string value)
        {
            values[key] = value;
            // Each set rewrites the whole file at once, while Unity writes to disk only on
            // PlayerPrefs.Save or when the application quits.
            if (file != null) File.WriteAllLines(file, values.Select(v => v.Key + "\t" + v.Value));
        }
    }

    public static class Application
    {
        /// <summary>
        /// Prints the address, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("open " + url);
    }

    /// <summary>The host's handle (not Unity's API): it loads a scene and runs its frames.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static bool loading;
        private static double time;

        /// <summary>An empty scene; objects made from now on wait for Load to awake.</summary>
        public static void NewScene()
        {
            roots.Clear();
            Resources.assets.Clear();
            loading = true;
            time = 0;
        }

        /// <summary>Every active object awakes, in the order of the hierarchy.</summary>
        public static void Load()
        {
            loading = false;
            foreach (GameObject root in roots.ToList()) Awaken(root);
        }

        public static IEnumerable<GameObject> Objects() => roots.ToList().SelectMany(r => Tree(r.transform));

        static IEnumerable<GameObject> Tree(Transform t) =>
            new[] { t.gameObject }.Concat(t.Cast<Transform>().SelectMany(Tree));

        static List<MonoBehaviour> Active() => Objects().Where(o => o.activeInHierarchy)
            .SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        internal static void Awaken(GameObject obj)
        {
            if (!roots.Contains(obj.transform.root().gameObject) || !obj.activeInHierarchy) return;
            foreach (MonoBehaviour behaviour in obj.components.OfType<MonoBehaviour>().ToList())
            {
                if (behaviour.awoken) continue;
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            foreach (Transform child in obj.transform) Awaken(child.gameObject);
        }

        static Transform root(this Transform t) => t.parent == null ? t : t.parent.root();

        /// <summary>One frame: Start where due, Update, coroutines, LateUpdate.</summary>
        public static void Frame(float deltaTime, KeyCode key = KeyCode.None, bool touch = false)
        {
            Time.deltaTime = deltaTime;
            time += deltaTime;
            Input.keyDown = key;
            Input.touchBegan = touch;
            foreach (MonoBehaviour b in Active().Where(b => b.enabled && !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            List<MonoBehaviour> active = Active();
            foreach (MonoBehaviour b in active.Where(b => b.enabled && b.started)) Send(b, "Update");
            foreach (MonoBehaviour b in active)
            {
                foreach (var co in b.coroutines.ToList().Where(c => c.Value <= time))
                {
                    b.coroutines.Remove(co);
                    Step(b, co.Key);
                }
            }
            foreach (MonoBehaviour b in Active().Where(b => b.enabled && b.started)) Send(b, "LateUpdate");
            Input.keyDown = KeyCode.None;
            Input.touchBegan = false;
        }

        internal static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            try
            {
                if (!routine.MoveNext()) return;
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception in a coroutine of " + owner.GetType().Name + ": " + e);
                return;
            }
            // null waits for the next frame: any later time will do.
            double wait = routine.Current is WaitForSeconds w ? w.seconds : 1e-9;
            owner.coroutines.Add(new KeyValuePair<IEnumerator, double>(routine, time + wait));
        }

        /// <summary>Calls the message on every behaviour of the object that has it.</summary>
        public static void Send(GameObject target, string message, object argument)
        {
            foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToList())
                Send(b, message, argument);
        }

        /// <summary>As Unity does, an exception is printed and the game goes on.</summary>
        static void Send(MonoBehaviour behaviour, string message, params object[] arguments)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(behaviour, arguments);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine("Exception in " + behaviour.GetType().Name + "." + message + ": " + e.InnerException);
            }
        }
    }
}
