// Stand-in for the Unity engine (not Unity's code): a plain engine that lets the game's scripts run
// without Unity. Objects, components and their messages (Awake, OnEnable, Start, Update, OnDisable),
// Invoke, coroutines, SendMessage, scenes and a frame driver (Engine) for the host's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's part: runs frames, as Unity's player loop would.</summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static double now;
        internal static int frame;
        internal static string sceneName = "Main";
        /// <summary>Exceptions thrown from engine-called messages, logged as Unity logs them.</summary>
        public static List<Exception> Errors = new List<Exception>();

        public static void Frame(float dt = 1f / 60f)
        {
            Time.deltaTime = dt;
            now += dt;
            frame++;
            var live = Behaviours().ToList();
            foreach (var b in live)
                if (b.Runs && !b.started) { b.started = true; Call(b, "Start"); }
            foreach (var b in live)
                if (b.Runs && b.started) Call(b, "Update");
            foreach (var inv in invokes.Where(i => i.due <= now + 1e-5).ToList())
            {
                invokes.Remove(inv);
                if (!inv.owner.destroyed) Call(inv.owner, inv.method);
            }
            foreach (var co in coroutines.ToList())
                if (!co.done && co.frame < frame && co.resumeAt <= now + 1e-5) co.Step();
            coroutines.RemoveAll(c => c.done);
        }

        public static void Run(float seconds, float dt = 1f / 60f)
        {
            for (int i = (int)Math.Round(seconds / dt); i > 0; i--) Frame(dt);
        }

        /// <summary>Empties the scene, the clock and the saved prefs, for a new start.</summary>
        public static void Reset()
        {
            foreach (var go in objects.Where(o => o.transform.parent == null).ToList()) Object.Destroy(go);
            objects.Clear(); invokes.Clear(); coroutines.Clear(); Errors.Clear();
            now = 0; frame = 0; sceneName = "Main";
            Input.mousePosition = Vector3.zero;
            PlayerPrefs.DeleteAll();
        }

        static IEnumerable<MonoBehaviour> Behaviours() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>());

        /// <summary>Calls a message by name, as Unity does; what it throws is logged.</summary>
        internal static bool Call(MonoBehaviour b, string name, object arg = null, bool withArg = false)
        {
            var key = (b.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = Find(b.GetType(), name);
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { withArg && arg != null ? Convert(arg, ps[0].ParameterType) : (ps[0].HasDefaultValue ? ps[0].DefaultValue : null) };
            try
            {
                var r = m.Invoke(b, args);
                if (r is IEnumerator e) b.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            return true;
        }

        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo Find(Type type, string name)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                if (m != null) return m;
            }
            return null;
        }

        static object Convert(object v, Type t) =>
            t.IsInstanceOfType(v) || !(v is IConvertible) ? v : System.Convert.ChangeType(v, t);

        /// <summary>Runs a change to the hierarchy and sends OnEnable/OnDisable where activeness changed.</summary>
        internal static void ChangeActive(GameObject root, Action change)
        {
            var tree = root.Tree().ToList();
            var before = tree.Select(o => o.activeInHierarchy).ToList();
            change();
            for (int i = 0; i < tree.Count; i++)
            {
                var o = tree[i];
                if (o.destroyed || o.activeInHierarchy == before[i]) continue;
                foreach (var b in o.components.OfType<MonoBehaviour>().ToList())
                {
                    if (o.activeInHierarchy) b.Activate();
                    else if (b.enabled) b.Deactivate();
                }
            }
        }
    }

    internal class Invocation { public MonoBehaviour owner; public string method; public double due; }

    public class Object
    {
        internal bool destroyed;
        string _name = "";
        public virtual string name { get => _name; set => _name = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var src = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<object, object>();
            var copy = Clone(src, null, map);
            copy.name = src.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            foreach (var o in copy.Tree().Where(o => o.activeInHierarchy))
                foreach (var b in o.components.OfType<MonoBehaviour>()) b.Activate();
            return (T)map[original];
        }

        static GameObject Clone(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag };
            go.activeSelf = src.activeSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            var t = (RectTransform)go.transform;
            var s = (RectTransform)src.transform;
            if (parent != null) t.SetParent(parent, false);
            t.localPosition = s.localPosition; t.localScale = s.localScale; t.eulerAngles = s.eulerAngles; t.sizeDelta = s.sizeDelta;
            foreach (var c in src.components.Where(c => !(c is Transform)))
            {
                var n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = go;
                go.components.Add(n);
                map[c] = n;
            }
            foreach (var child in src.transform.children) Clone(child.gameObject, t, map);
            return go;
        }

        /// <summary>Copies the serialized fields, pointing references inside the copied tree at the copies.</summary>
        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    var v = f.GetValue(from);
                    if (v is Array a)
                    {
                        var arr = (Array)a.Clone();
                        for (int i = 0; i < arr.Length; i++)
                            if (arr.GetValue(i) != null && map.TryGetValue(arr.GetValue(i), out var m)) arr.SetValue(m, i);
                        v = arr;
                    }
                    else if (v != null && map.TryGetValue(v, out var m)) v = m;
                    f.SetValue(to, v);
                }
            if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
        }

        public static void Destroy(Object obj)
        {
            if (obj is GameObject go && go != null)
            {
                // Destruction happens at once, with OnDisable and OnDestroy called on the spot, so
                // the object equals null right after the call; Unity's Destroy waits until the end
                // of the current frame.
                foreach (var o in go.Tree().Reverse().ToList())
                {
                    foreach (var b in o.components.OfType<MonoBehaviour>().ToList())
                    {
                        if (o.activeInHierarchy && b.enabled && b.awoken) Engine.Call(b, "OnDisable");
                        if (b.awoken) Engine.Call(b, "OnDestroy");
                        b.Forget();
                    }
                    foreach (var c in o.components) c.destroyed = true;
                    o.destroyed = true;
                    Engine.objects.Remove(o);
                }
                go.transform.Detach();
            }
            else if (obj is Component c && c != null)
            {
                // Removed from its object at once, unlike Unity, whose Destroy removes the
                // component only at the end of the frame.
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour b) b.Forget();
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component).gameObject;
            go.kept = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool kept;
        public Transform transform { get; }
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            // Every GameObject gets a RectTransform in this stub, so the casts in Clone succeed;
            // in Unity a new GameObject gets a plain Transform.
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (var c in transform.children.ToList())
                foreach (var o in c.gameObject.Tree()) yield return o;
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value || destroyed) return;
            Engine.ChangeActive(this, () => activeSelf = value);
        }

        public T GetComponent<T>() => (T)(object)components.FirstOrDefault(c => c is T);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            Serialization.FillDefaults(c);
            c.OnAdded();
            if (c is MonoBehaviour b && activeInHierarchy) b.Activate();
            return c;
        }

        /// <summary>Calls the method on every script of an active object, with the value when it takes one.</summary>
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            bool found = false;
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
                found |= Engine.Call(b, methodName, value, true);
            if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name) =>
            Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
    }

    internal static class Serialization
    {
        /// <summary>Unity's defaults for serialized fields: empty arrays and lists, "" strings, new events.</summary>
        internal static void FillDefaults(Component c)
        {
            if (c.GetType().Namespace != null) return;
            for (var t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetValue(c) != null) continue;
                    if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    else if (f.FieldType == typeof(string)) f.SetValue(c, "");
                    else if (typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
                }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal virtual void OnAdded() { }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour b && gameObject.activeInHierarchy)
                {
                    if (value) b.Activate();
                    else b.Deactivate();
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal bool Runs => !destroyed && enabled && gameObject.activeInHierarchy;

        internal void Activate()
        {
            if (!awoken) { awoken = true; Engine.Call(this, "Awake"); }
            if (enabled && !destroyed && gameObject.activeInHierarchy) Engine.Call(this, "OnEnable");
        }

        internal void Deactivate()
        {
            // Coroutines stop here also when only enabled is set false, whereas Unity keeps a
            // disabled script's coroutines running and stops them only when its object is
            // deactivated or destroyed.
            StopAllCoroutines();
            Engine.Call(this, "OnDisable");
        }

        /// <summary>Drops its coroutines and pending invokes, once it is destroyed.</summary>
        internal void Forget()
        {
            StopAllCoroutines();
            Engine.invokes.RemoveAll(i => i.owner == this);
        }

        public static void print(object message) => Debug.Log(message);

        public void Invoke(string methodName, float time) =>
            Engine.invokes.Add(new Invocation { owner = this, method = methodName, due = Engine.now + time });

        public void CancelInvoke(string methodName) =>
            Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (var co in Engine.coroutines.Where(c => c.owner == this)) co.done = true;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double resumeAt;
        internal int frame;
        internal bool done;

        internal void Step()
        {
            try
            {
                if (!routine.MoveNext()) { done = true; return; }
            }
            catch (Exception e) { done = true; Debug.LogException(e); return; }
            frame = Engine.frame;
            // Every yield other than WaitForSeconds, a nested Coroutine included, resumes on the
            // next frame here, whereas Unity waits for a yielded Coroutine to finish.
            resumeAt = routine.Current is WaitForSeconds w ? Engine.now + w.seconds : 0;
        }
    }

    public class Transform : Component
    {
        Transform _parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        /// <summary>Plain stand-in: angles are the object's own, not added to the parent's.</summary>
        public Vector3 eulerAngles;

        public Vector3 position
        {
            // The parent's position is simply added, with its scale and rotation ignored, unlike
            // Unity; with a parent at (1, 0, 0) scaled 2, a local (1, 0, 0) gives (2, 0, 0) here
            // and (3, 0, 0) in Unity.
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }
        public Quaternion rotation { get => Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z); set => eulerAngles = value.eulerAngles; }
        public Transform parent { get => _parent; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            var world = position;
            Engine.ChangeActive(gameObject, () =>
            {
                Detach();
                _parent = p;
                if (p != null) p.children.Add(this);
            });
            if (worldPositionStays) position = world;
        }

        internal void Detach()
        {
            if (_parent != null) _parent.children.Remove(this);
            _parent = null;
        }

        public void SetAsLastSibling()
        {
            // A root object is left where it is, while Unity also reorders root objects in the
            // scene.
            if (_parent == null) return;
            _parent.children.Remove(this);
            _parent.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        /// <summary>
        /// Always centred on the object's origin with sizeDelta as its size; Unity's rect follows
        /// the pivot and the anchors.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
        public Vector2 anchoredPosition
        {
            // Here this is just localPosition's x and y, whereas Unity measures it from the
            // anchors.
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    public static class Time
    {
        public static float time => (float)Engine.now;
        public static float deltaTime { get; internal set; } = 1f / 60f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception e)
        {
            Engine.Errors.Add(e);
            Console.WriteLine("Exception: " + e);
        }
    }

    /// <summary>An in-memory store, as the device's would be.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => prefs[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void DeleteAll() => prefs.Clear();
    }

    /// <summary>The pointer: the device sets it, and so may a host or a test.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720, while Unity reports the actual window or device size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        float UnitsPerPixel => 2f * orthographicSize / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
    }

    public static class Mathf
    {
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Floor(float f) => (float)Math.Floor(f);
        public static float Clamp01(float f) => f < 0 ? 0 : f > 1 ? 1 : f;
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    public abstract class PropertyAttribute : Attribute { public int order { get; set; } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : PropertyAttribute
    {
        public readonly float height;
        public SpaceAttribute() : this(8) { }
        public SpaceAttribute(float height) { this.height = height; }
    }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Destroys the scene's objects but those kept with DontDestroyOnLoad, and makes name the active scene.</summary>
        public static void LoadScene(string sceneName)
        {
            foreach (var go in Engine.objects.Where(o => o.transform.parent == null && !o.kept).ToList())
                Object.Destroy(go);
            Engine.sceneName = sceneName;
        }

        public static Scene GetActiveScene() => new Scene { name = Engine.sceneName };
    }
}

namespace UnityEngine.EventSystems
{
}
