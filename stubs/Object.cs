// Stand-in for the Unity engine: objects, components, transforms and the player loop,
// worked out from the scripts in src/Assets that call them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj, float t = 0)
        {
            // Only a GameObject is destroyed here, and Destroy on a component does nothing; Unity
            // removes the component from its object.
            if (obj is GameObject g) Player.doomed.Add((g, Time.time + t));
        }

        /// <summary>
        /// This only marks the object destroyed, unlike Unity: the object stays in Player.objects
        /// and in its parent's children, and its children are not destroyed.
        /// </summary>
        public static void DestroyImmediate(Object obj) => obj.destroyed = true;

        /// <summary>
        /// Only a GameObject is taken here, and a component throws on the cast; Unity accepts a
        /// component and keeps its object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

        public static GameObject Instantiate(GameObject original) => Instantiate(original, original.transform.position, original.transform.rotation);

        // A deep copy: references into the copied tree point at the copy, the others stay.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, map, null);
            foreach (Object o in map.Values)
                if (o is Component && !(o is Transform))
                    for (Type t = o.GetType(); t != typeof(Object); t = t.BaseType)
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if (f.GetValue(o) is Object v && map.TryGetValue(v, out Object n)) f.SetValue(o, n);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        static GameObject Copy(GameObject g, Dictionary<Object, Object> map, Transform parent)
        {
            var c = new GameObject(parent is null ? g.name + "(Clone)" : g.name) { active = g.active };
            map[g] = c;
            map[g.transform] = c.transform;
            c.transform.localPosition = g.transform.localPosition;
            c.transform.angle = g.transform.angle;
            c.transform.localScale = g.transform.localScale;
            if (parent is not null)
            {
                c.transform.up = parent;
                parent.children.Add(c.transform);
            }
            foreach (Component k in g.components)
                if (!(k is Transform))
                {
                    // Fields are copied shallowly here, so arrays and lists are shared with the
                    // original; Unity's copy of serialized fields gives the clone its own.
                    var n = (Component)k.MemberwiseClone();
                    // Awake waits for the next Player.Frame; Unity runs it during Instantiate when
                    // the object is active.
                    if (n is MonoBehaviour m) m.awoken = m.started = false;
                    map[k] = n;
                    c.components.Add(n);
                }
            foreach (Transform t in g.transform.children) Copy(t.gameObject, map, c.transform);
            return c;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, kept;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name)
        {
            this.name = name;
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            Player.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// No OnEnable or OnDisable is called here, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Any(r.type.IsInstanceOfType)) AddComponent(r.type);
            // As with Instantiate, Awake is left to the next frame; Unity runs it inside
            // AddComponent.
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public static GameObject Find(string name) => Player.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public virtual bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal void Call(string message)
        {
            MethodInfo m = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            try { m?.Invoke(this, null); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }
    }

    // Turns happen about z only: angle is the turn against the parent, in degrees.
    public class Transform : Component
    {
        internal Transform up;
        internal readonly List<Transform> children = new List<Transform>();
        internal float angle;
        public Vector3 localPosition, localScale = new Vector3(1, 1, 1);

        float turn => angle + (up is null ? 0 : up.turn);
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Only a direct child's name matches here; Unity also takes a path such as a/b.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.gameObject.name == n);
        /// <summary>
        /// Turns about x and y are dropped here; Unity applies all three.
        /// </summary>
        public void Rotate(float x, float y, float z) => angle += z;
        public void Rotate(Vector3 eulers) => angle += eulers.z;

        public Quaternion rotation
        {
            get => Quaternion.Turn(turn);
            set => angle += value.Angle - turn;
        }

        public Vector3 lossyScale => up is null ? localScale : new Vector3(up.lossyScale.x * localScale.x, up.lossyScale.y * localScale.y, up.lossyScale.z * localScale.z);

        public Vector3 position
        {
            get
            {
                if (up is null) return localPosition;
                Vector3 s = up.lossyScale, o = up.position;
                float r = up.turn * Mathf.Deg2Rad, x = localPosition.x * s.x, y = localPosition.y * s.y;
                return new Vector3(o.x + x * Mathf.Cos(r) - y * Mathf.Sin(r), o.y + x * Mathf.Sin(r) + y * Mathf.Cos(r), o.z + localPosition.z * s.z);
            }
            set
            {
                if (up is null) { localPosition = value; return; }
                Vector3 s = up.lossyScale, o = up.position;
                float r = -up.turn * Mathf.Deg2Rad, x = value.x - o.x, y = value.y - o.y;
                localPosition = new Vector3((x * Mathf.Cos(r) - y * Mathf.Sin(r)) / s.x, (x * Mathf.Sin(r) + y * Mathf.Cos(r)) / s.y, (value.z - o.z) / s.z);
            }
        }

        // The object keeps its place in the world, as in the engine.
        public Transform parent
        {
            get => up;
            set
            {
                Vector3 p = position, s = lossyScale;
                float a = turn;
                up?.children.Remove(this);
                up = value;
                value?.children.Add(this);
                position = p;
                angle += a - turn;
                Vector3 ps = value is null ? new Vector3(1, 1, 1) : value.lossyScale;
                localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    // The host's side of the engine: it registers the scene builder, starts a scene and runs frames.
    public static class Player
    {
        public static Action<int> build;
        public static int scene;
        public static bool quit;
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(GameObject go, float at)> doomed = new List<(GameObject, float)>();
        internal static int next = -1;

        public static void Start(int first)
        {
            foreach (GameObject g in objects) g.destroyed = true;
            objects.Clear();
            doomed.Clear();
            Time.time = Time.realtimeSinceStartup = 0;
            Time.timeScale = 1;
            quit = false;
            next = -1;
            build(scene = first);
        }

        public static void Frame(float dt)
        {
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += dt;
            GameObject[] live = objects.ToArray();
            foreach (AudioSource a in Live<AudioSource>(live)) if (a.enabled && a.isPlaying) a.time += dt;
            foreach (MonoBehaviour m in Live<MonoBehaviour>(live)) if (!m.awoken) { m.awoken = true; m.Call("Awake"); }
            foreach (MonoBehaviour m in Live<MonoBehaviour>(live)) if (m.enabled && !m.started) { m.started = true; m.Call("Start"); }
            foreach (MonoBehaviour m in Live<MonoBehaviour>(live)) if (m.enabled && m.started) m.Call("Update");
            Input.Clear();
            foreach (var d in doomed.ToArray()) if (d.at <= Time.time) { doomed.Remove(d); Kill(d.go); }
            if (next < 0) return;
            foreach (GameObject g in objects.ToArray()) if (g.transform.parent is null && !g.kept) Kill(g);
            build(scene = next);
            next = -1;
        }

        static IEnumerable<T> Live<T>(GameObject[] live) => live.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.GetComponents<T>());

        static void Kill(GameObject g)
        {
            if (g.destroyed) return;
            g.destroyed = true;
            objects.Remove(g);
            g.transform.up?.children.Remove(g.transform);
            foreach (Transform c in g.transform.children.ToArray()) Kill(c.gameObject);
        }
    }
}
