// Stand-in for UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour and the scene (no Unity engine here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type t) { m_Type0 = t; }
        public RequireComponent(Type t0, Type t1) { m_Type0 = t0; m_Type1 = t1; }
        public RequireComponent(Type t0, Type t1, Type t2) { m_Type0 = t0; m_Type1 = t1; m_Type2 = t2; }
    }

    public class Object
    {
        internal bool destroyed;
        private string _name = "";

        public string name
        {
            get => this is Component c ? c.gameObject?.name : _name;
            set { if (this is Component c) c.gameObject.name = value; else _name = value; }
        }

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object u ? this == u : o is null && destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => IsNull(this) ? "null" : $"{name} ({GetType().Name})";

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, false, true);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, false, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => (T)Cloner.Instantiate(original, parent, worldPositionStays, false);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Loop.pendingDestroys.Add((obj, Loop.now + Math.Max(0f, t)));
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            // Given a Transform, this stub destroys its whole GameObject; Unity refuses to destroy
            // a Transform component and logs an error instead.
            if (obj is GameObject go) DestroyTree(go, true);
            else if (obj is Transform tr) DestroyTree(tr.gameObject, true);
            else if (obj is Component c)
            {
                c.gameObject?.components.Remove(c);
                Kill(c);
            }
            else obj.destroyed = true;
        }

        /// <summary>
        /// No OnDisable or OnDestroy message is sent here, whereas Unity sends both to a
        /// MonoBehaviour being destroyed.
        /// </summary>
        static void Kill(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb) Loop.StopAll(mb);
        }

        static void DestroyTree(GameObject go, bool detach)
        {
            if (detach)
            {
                var p = go.transform._parent;
                if (p != null) { p.children.Remove(go.transform); go.transform._parent = null; }
                else Scene.roots.Remove(go);
            }
            foreach (var ch in go.transform.children.ToArray()) DestroyTree(ch.gameObject, false);
            foreach (var c in go.components) Kill(c);
            go.destroyed = true;
        }

        /// <summary>
        /// Does nothing here, so Loop.Reset still destroys the object; in Unity the object survives
        /// scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type)
        {
            foreach (var go in Scene.AllActive())
                foreach (var c in go.components)
                    if (type.IsInstanceOfType(c)) return c;
            return null;
        }
    }

    /// <summary>The scene: the root objects; walks over live objects.</summary>
    internal static class Scene
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();

        internal static IEnumerable<GameObject> Walk(GameObject go, bool activeOnly)
        {
            if (activeOnly && !go.activeSelf) yield break;
            yield return go;
            foreach (var ch in go.transform.children.ToArray())
                foreach (var g in Walk(ch.gameObject, activeOnly)) yield return g;
        }

        internal static void AwakeTree(GameObject root)
        {
            foreach (var go in Walk(root, true))
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
                    if (!mb.awoken && !mb.destroyed && go.activeInHierarchy) { mb.awoken = true; mb.Send("Awake"); }
        }

        internal static void HierarchyChanged(GameObject go)
        {
            if (go.activeInHierarchy) AwakeTree(go);
            else foreach (var g in Walk(go, false)) foreach (var mb in g.components.OfType<MonoBehaviour>()) Loop.StopAll(mb);
        }

        internal static IEnumerable<GameObject> AllActive()
        {
            foreach (var r in roots.ToArray())
                foreach (var g in Walk(r, true)) yield return g;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool _active = true;
        internal bool template;          // root of a loaded prefab: outside the scene
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, true) { }
        public GameObject(string name, params Type[] components) : this(name, false, true)
        {
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool rect, bool inScene)
        {
            this.name = name;
            transform = rect ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            if (inScene) Scene.roots.Add(this);
        }

        internal void ReplaceTransform(Transform t)
        {
            components[components.IndexOf(transform)] = t;
            t.gameObject = this;
            transform = t;
        }

        public bool activeSelf => _active;
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                var t = transform;
                while (true)
                {
                    if (!t.gameObject._active) return false;
                    if (t._parent == null) return !t.gameObject.template && Scene.roots.Contains(t.gameObject);
                    t = t._parent;
                }
            }
        }

        public void SetActive(bool value)
        {
            if (_active == value) return;
            _active = value;
            // Only Awake (on activation) or coroutine stopping (on deactivation) follows here;
            // Unity also sends OnEnable or OnDisable.
            Scene.HierarchyChanged(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = AddRaw(type);
            // Only Awake is sent here; Unity would also send OnEnable to an enabled behaviour.
            if (activeInHierarchy) Scene.AwakeTree(this);
            return c;
        }

        internal Component AddRaw(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform)) ReplaceTransform(new RectTransform().CopyFrom(transform));
                return transform;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (rt != null && GetComponent(rt) == null) AddRaw(rt);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
            => Scene.Walk(this, !includeInactive).SelectMany(g => g.components).OfType<T>().ToArray();

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var parts = name.TrimStart('/').Split('/', 2);
                foreach (var r in Scene.roots.ToArray())
                {
                    if (!r.activeSelf || r.name != parts[0]) continue;
                    var t = parts.Length == 1 ? r.transform : r.transform.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (var g in Scene.AllActive()) if (g.name == name) return g;
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject?.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        /// <summary>
        /// Setting this sends no OnEnable or OnDisable here, unlike Unity.
        /// </summary>
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isActiveAndEnabled => m_Enabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this };
            co.stack.Push(routine);
            Loop.coroutines.Add(co);
            co.Advance();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopAllCoroutines() => Loop.StopAll(this);

        // Lifecycle messages, found by reflection on the most derived declaration (private ones of base classes included).
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo Message(Type t, string name)
        {
            lock (messages)
            {
                if (messages.TryGetValue((t, name), out var m)) return m;
                for (var k = t; k != null && k != typeof(MonoBehaviour) && m == null; k = k.BaseType)
                    m = k.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        null, Type.EmptyTypes, null);
                return messages[(t, name)] = m;
            }
        }
        internal void Send(string message)
        {
            var m = Message(GetType(), message);
            if (m == null) return;
            try { m.Invoke(this, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
