// Stand-in for the Unity engine (UnityEngine with its EventSystems, SceneManagement and Rendering
// namespaces), which is not rebuilt: only the members that src/ and host/ use. Engine is not Unity's
// API but its player loop, driven by the host: scene builders, frames and pressed keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The player loop: loads scenes by name, runs frames (Start, Update, coroutines, tweens) on the
    /// real clock and holds the keys that went down for the frame.
    /// </summary>
    public static class Engine
    {
        public static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> Coroutines = new List<(MonoBehaviour, IEnumerator)>();
        internal static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        internal static string SceneToLoad;
        internal static bool IsLoading;
        private static readonly Stopwatch clock = Stopwatch.StartNew();

        internal static double Now => clock.Elapsed.TotalSeconds;

        public static void PressKey(KeyCode key) => KeysDown.Add(key);

        /// <summary>
        /// Destroys the old scene but for DontDestroyOnLoad objects, builds the new one and wakes it.
        /// </summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject root in Roots.Where(x => x.keptOnLoad == false).ToList())
            {
                Object.Destroy(root);
            }

            IsLoading = true;
            SceneBuilders[name]();
            IsLoading = false;
            foreach (GameObject root in Roots.ToList())
            {
                root.Wake();
            }
        }

        internal static IEnumerable<GameObject> Roots => Objects.Where(x => x.transform.parent == null);

        /// <summary>
        /// Runs one frame; true when a scene was loaded at its end. A load asked for between frames,
        /// by the host's input, is carried out before the frame.
        /// </summary>
        public static bool RunFrame()
        {
            LoadPendingScene();
            List<MonoBehaviour> live = Objects.Where(x => x.activeInHierarchy).SelectMany(x => x.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour behaviour in live.Where(x => x.started == false && x.gameObject.activeInHierarchy))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }

            foreach (MonoBehaviour behaviour in live.Where(x => x.gameObject.activeInHierarchy))
            {
                Call(behaviour, "Update");
            }

            foreach ((MonoBehaviour owner, IEnumerator routine) in Coroutines.ToList())
            {
                // Only a WaitForSecondsRealtime holds a coroutine back; any other yielded value, a
                // nested IEnumerator included, resumes it on the next frame, whereas Unity runs a
                // yielded IEnumerator as a nested coroutine first.
                if (owner.gameObject.activeInHierarchy == false || (routine.Current is WaitForSecondsRealtime wait && wait.keepWaiting) == false && routine.MoveNext() == false)
                {
                    Coroutines.Remove((owner, routine));
                }
            }

            DG.Tweening.ShortcutExtensions.Step();
            KeysDown.Clear();
            return LoadPendingScene();
        }

        private static bool LoadPendingScene()
        {
            if (SceneToLoad == null)
            {
                return false;
            }

            string name = SceneToLoad;
            SceneToLoad = null;
            LoadScene(name);
            return true;
        }

        internal static void Call(Component component, string method)
        {
            component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
        }
    }

    /// <summary>
    /// Base of every engine object: Instantiate copies a hierarchy, re-pointing the fields that point
    /// inside it; Destroy removes an object and its children at once.
    /// </summary>
    public class Object
    {
        public string name { get; set; }

        public static T Instantiate<T>(T original, Transform parent = null) where T : Object
        {
            Dictionary<object, object> copies = new Dictionary<object, object>();
            GameObject copy = Copy(original as GameObject ?? (original as Component).gameObject, copies);
            foreach (KeyValuePair<object, object> pair in copies.Where(x => x.Key is Component && x.Key is Transform == false))
            {
                for (Type type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(pair.Key);
                        // Every instance field, serialized or not, is carried over, and a list or
                        // array outside the copied hierarchy stays one shared object; Unity copies
                        // only serialized fields and gives the copy its own lists and arrays.
                        field.SetValue(pair.Value, value != null && copies.TryGetValue(value, out object inside) ? inside : value);
                    }
                }
            }

            copy.transform.parent = parent;
            copy.Wake();
            return (T)copies[original];
        }

        private static GameObject Copy(GameObject source, Dictionary<object, object> copies)
        {
            GameObject copy = new GameObject(source.name) { activeSelf = source.activeSelf };
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            foreach (Component component in source.components)
            {
                Component clone = (Component)Activator.CreateInstance(component.GetType());
                clone.gameObject = copy;
                copy.components.Add(clone);
                copies[component] = clone;
            }

            foreach (Transform child in source.transform.children)
            {
                Copy(child.gameObject, copies).transform.parent = copy.transform;
            }

            return copy;
        }

        public static void Destroy(Object obj)
        {
            // Takes effect at once and accepts only a GameObject, throwing InvalidCastException
            // for a component; Unity defers destruction to the end of the frame and removes a
            // component passed alone.
            GameObject gameObject = (GameObject)obj;
            foreach (Transform child in gameObject.transform.children.ToList())
            {
                Destroy(child.gameObject);
            }

            foreach (Component component in gameObject.components.Where(x => x.awoken))
            {
                Engine.Call(component, "OnDestroy");
            }

            gameObject.destroyed = true;
            gameObject.transform.parent = null;
            Engine.Objects.Remove(gameObject);
        }

        /// <summary>
        /// Unity also accepts a component here and keeps its game object; this throws
        /// InvalidCastException for one.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).keptOnLoad = true;

        public static T[] FindObjectsByType<T>()
        {
            // Unity's version takes a FindObjectsSortMode and returns every matching component;
            // this one takes none and yields at most the first matching component of each object.
            return Engine.Objects.Where(x => x.activeInHierarchy).Select(x => x.GetComponent<T>()).Where(x => x != null).ToArray();
        }

        public static T FindFirstObjectByType<T>() => FindObjectsByType<T>().FirstOrDefault();
    }

    /// <summary>
    /// An object of a scene: a transform, components and an active flag. Components wake when the
    /// object first goes live; GetComponentInChildren looks at inactive children too.
    /// </summary>
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keptOnLoad;
        internal bool destroyed;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.Objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy => activeSelf && destroyed == false && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            Wake();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            Wake();
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Unity's one-argument GetComponentInChildren skips inactive children; this one searches
        /// them depth first.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            return GetComponent<T>() ?? transform.children.Select(x => x.gameObject.GetComponentInChildren<T>()).FirstOrDefault(x => x != null);
        }

        internal void Wake()
        {
            if (activeInHierarchy == false || Engine.IsLoading)
            {
                return;
            }

            foreach (Component component in components.Where(x => x.awoken == false).ToList())
            {
                component.awoken = true;
                // Only Awake is called; Unity also calls OnEnable when an object goes live and
                // OnDisable when it goes off, neither of which happens here.
                Engine.Call(component, "Awake");
            }

            foreach (Transform child in transform.children.ToList())
            {
                child.gameObject.Wake();
            }
        }
    }

    /// <summary>
    /// A part of a game object.
    /// </summary>
    public class Component : Object
    {
        internal bool awoken;
        internal bool started;

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    /// <summary>
    /// Position and scale relative to the parent; no rotation. Setting the parent keeps the local values.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentOfTransform;

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get => parentOfTransform;
            // Unity's parent setter keeps the world position and changes the local values to
            // match.
            set
            {
                parentOfTransform?.children.Remove(this);
                parentOfTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition);
            set
            {
                Vector3 scale = parent == null ? Vector3.one : parent.lossyScale;
                Vector3 offset = parent == null ? value : value - parent.position;
                localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
            }
        }
    }

    /// <summary>
    /// A script: coroutines run each frame after Update until they end or the object goes off.
    /// </summary>
    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Coroutines.Add((this, routine));
            if (routine.MoveNext() == false)
            {
                Engine.Coroutines.Remove((this, routine));
            }
        }

        public void StopAllCoroutines() => Engine.Coroutines.RemoveAll(x => x.owner == this);
    }

    /// <summary>
    /// Drawing order of a renderer.
    /// </summary>
    public class Renderer : Component
    {
        public string sortingLayerName { get; set; }

        public int sortingOrder { get; set; }
    }

    /// <summary>
    /// Draws a sprite tinted by a colour.
    /// </summary>
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;
    }

    /// <summary>
    /// A picture asset, known by its name.
    /// </summary>
    public class Sprite : Object
    {
    }

    /// <summary>
    /// A text drawn in the world by the renderer beside it.
    /// </summary>
    public class TextMesh : Component
    {
        public string text { get; set; }

        public Color color { get; set; } = Color.white;
    }

    /// <summary>
    /// A box that takes touches, centred on its transform and scaled with it.
    /// </summary>
    public class BoxCollider2D : Component
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);

        public Bounds bounds => new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale));
    }

    /// <summary>
    /// An orthographic camera mapping Screen.width x Screen.height pixels to the world.
    /// </summary>
    public class Camera : Component
    {
        public float orthographicSize { get; set; } = 5;

        /// <summary>
        /// Unity's Camera.main is the first enabled camera tagged MainCamera; this takes the first
        /// camera on any live object, with no tag check.
        /// </summary>
        public static Camera main => FindFirstObjectByType<Camera>();

        private float HalfWidth => orthographicSize * Screen.width / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + new Vector3((position.x / Screen.width * 2 - 1) * HalfWidth, (position.y / Screen.height * 2 - 1) * orthographicSize, position.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return ScreenToWorldPoint(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 offset = position - transform.position;
            return new Vector3((offset.x / HalfWidth + 1) / 2 * Screen.width, (offset.y / orthographicSize + 1) / 2 * Screen.height, offset.z);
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

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public override string ToString() => $"({x:F2}, {y:F2})";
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

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 down => new Vector3(0, -1, 0);

        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red => new Color(1, 0, 0);
        public static Color white => new Color(1, 1, 1);
        public static Color black => new Color(0, 0, 0);

        public static Color operator /(Color c, float d) => new Color(c.r / d, c.g / d, c.b / d, c.a / d);

        public static Color Lerp(Color from, Color to, float t) => new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
    }

    /// <summary>
    /// An axis-aligned box; Contains counts points on its faces.
    /// </summary>
    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 center { get; }

        public Vector3 size { get; }

        public Vector3 min => center - size * 0.5f;

        public Vector3 max => center + size * 0.5f;

        public bool Contains(Vector3 point)
        {
            return point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y && point.z >= min.z && point.z <= max.z;
        }
    }

    public class SerializeField : Attribute
    {
    }

    public class ExecuteInEditMode : Attribute
    {
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.KeysDown.Contains(key);
    }

    public struct SortingLayer
    {
        public string name { get; private set; }

        /// <summary>
        /// Gives only a layer named Default, whatever sorting layers a Unity project defines.
        /// </summary>
        public static SortingLayer[] layers => new[] { new SortingLayer { name = "Default" } };
    }

    /// <summary>
    /// Keeps a coroutine waiting for the given seconds on the real clock.
    /// </summary>
    public class WaitForSecondsRealtime
    {
        private readonly double end;

        public WaitForSecondsRealtime(float time) => end = Engine.Now + time;

        public bool keepWaiting => Engine.Now < end;
    }

    public enum AnisotropicFiltering
    {
        Disable
    }

    public static class QualitySettings
    {
        public static bool softVegetation;
        public static int pixelLightCount;
        public static bool realtimeReflectionProbes;
        public static AnisotropicFiltering anisotropicFiltering;
    }

    public static class Graphics
    {
        public static Rendering.GraphicsTier activeTier;
    }

    public static class Screen
    {
        /// <summary>
        /// Plain fields that the host sets, zero until then; Unity's are read-only and report the
        /// device resolution.
        /// </summary>
        public static int width;
        public static int height;
        public static int sleepTimeout;
    }

    public static class Application
    {
        /// <summary>
        /// PERSISTENT_DATA_PATH, else the user's local application data; made when missing.
        /// </summary>
        public static string persistentDataPath => Directory.CreateDirectory(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create)).FullName;
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsTier
    {
        Tier1
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// LoadSceneAsync loads the scene after the current frame.
    /// </summary>
    public static class SceneManager
    {
        /// <summary>
        /// Unity returns an AsyncOperation; this returns nothing, and a second call before the load
        /// replaces the first name.
        /// </summary>
        public static void LoadSceneAsync(string sceneName) => Engine.SceneToLoad = sceneName;
    }
}
