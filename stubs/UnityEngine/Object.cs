// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour): a plain in-memory scene graph whose messages are found by reflection, as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        /// <summary>
        /// Rebuilds from the prefab's text lines, so only objects loaded from a prefab can be
        /// copied, and runtime changes to the original are not carried over. Unity clones the
        /// object's current state and accepts any Object.
        /// </summary>
        public static Object Instantiate(Object original) =>
            Prefab.Build(((GameObject)original).source, original.name);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        /// <summary>
        /// Takes effect at once, as Unity's DestroyImmediate does; Unity's Destroy waits until the
        /// end of the frame, so here the object compares equal to null right after the call.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj == null) return;
            // A Transform falls through to the code below, which destroys its whole GameObject;
            // Unity refuses to destroy a Transform component.
            if (obj is Component c && !(c is Transform))
            {
                if (c is Behaviour b && b.isActiveAndEnabled) b.Send("OnDisable");
                (c as MonoBehaviour)?.Send("OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            var go = obj as GameObject ?? ((Component)obj).gameObject;
            if (go.activeInHierarchy) go.Propagate(false);
            go.transform.SetParent(null, true);
            foreach (var t in go.transform.Tree())
            {
                foreach (var m in t.gameObject.components.OfType<MonoBehaviour>().ToList()) if (m.awake) m.Send("OnDestroy");
                foreach (var c2 in t.gameObject.components) c2.destroyed = true;
                t.gameObject.destroyed = true;
                GameObject.live.Remove(t.gameObject);
            }
        }

        public static Object FindObjectOfType(Type type) =>
            GameObject.live.Where(g => g.activeInHierarchy).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);

        public static void DontDestroyOnLoad(Object target) =>
            (target as GameObject ?? ((Component)target).gameObject).transform.Root().gameObject.keep = true;
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal string[] source;
        internal bool keep, active = true;
        public Transform transform { get; }

        public GameObject(string name = "New Game Object") : this(name, true) { }
        internal GameObject(string name, bool isLive)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            if (isLive) live.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Propagate(value);
        }

        // Runs Awake/OnEnable (or OnDisable) down the tree as far as objects are active themselves.
        internal void Propagate(bool on)
        {
            if (!active) return;
            foreach (var c in components.OfType<Behaviour>().ToList())
            {
                if (c.destroyed) continue;
                if (on) c.Wake();
                else
                {
                    if (c.enabled) c.Send("OnDisable");
                    (c as MonoBehaviour)?.routines.Clear();
                }
            }
            foreach (var child in transform.children.ToList()) child.gameObject.Propagate(on);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy && !Prefab.building) (c as Behaviour)?.Wake();
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponentsInChildren<T>() => transform.GetComponentsInChildren<T>();

        // Finds an active object by its full path from the scene root, such as "Canvas" or "Canvas/Shop".
        public static GameObject Find(string path) =>
            live.FirstOrDefault(g => g.activeInHierarchy && g.transform.Path() == path);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        /// <summary>
        /// Includes components on inactive objects; Unity's GetComponentsInChildren skips them
        /// unless includeInactive is true.
        /// </summary>
        public T[] GetComponentsInChildren<T>() =>
            transform.Tree().SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent { get => parentTransform; set => SetParent(value, true); }
        public Vector3 position
        {
            // World position is the parent's position plus the local offset, with no parent
            // rotation or scale applied, unlike Unity.
            get => parentTransform is null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform is null ? value : value - parentTransform.position;
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) position = world;
        }

        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
                if ((t = t.children.FirstOrDefault(c => c.name == part)) is null) return null;
            return t;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        internal IEnumerable<Transform> Tree() => new[] { this }.Concat(children.ToList().SelectMany(c => c.Tree()));
        internal Transform Root() => parentTransform is null ? this : parentTransform.Root();
        internal string Path() => parentTransform is null ? name : parentTransform.Path() + "/" + name;
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;
        internal bool awake;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (gameObject.activeInHierarchy) Send(value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled => isEnabled && !destroyed && gameObject.activeInHierarchy;

        internal void Wake()
        {
            if (!awake) { awake = true; Send("Awake"); }
            if (isEnabled) Send("OnEnable");
        }

        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal void Send(string message)
        {
            if (!(this is MonoBehaviour)) return;
            var key = (GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var t = GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[key] = method;
            }
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal readonly List<Coroutine> routines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine();
            c.stack.Push(routine);
            routines.Add(c);
            if (!c.Advance(0)) routines.Remove(c);
            return c;
        }

        public void StopAllCoroutines() => routines.Clear();
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private float wait;

        // Runs the routine until its next yield; false once it has ended.
        internal bool Advance(float deltaTime)
        {
            if ((wait -= deltaTime) > 0) return true;
            while (stack.Count > 0)
            {
                var e = stack.Peek();
                if (!e.MoveNext()) { stack.Pop(); continue; }
                if (e.Current is IEnumerator nested) { stack.Push(nested); continue; }
                // A yielded Coroutine or other instruction waits only one frame here; Unity waits
                // for that coroutine to finish.
                if (e.Current is WaitForSeconds w) wait = w.seconds;
                return true;
            }
            return false;
        }
    }
}
