// Stand-in for the Unity engine core (UnityEngine): objects, GameObject/Transform, the MonoBehaviour
// lifecycle, coroutines and the frame loop (Engine), run by the start program instead of the Unity player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId = 1;
        readonly int id = nextId++;
        internal bool destroyed;
        public string name = string.Empty;
        public int GetInstanceID() { return id; }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object other ? this == other : base.Equals(o); }
        public override int GetHashCode() { return id; }
        public override string ToString() { return name; }

        /// <summary>
        /// The delay t is ignored and destruction happens at once, while Unity waits t seconds and
        /// then destroys the object after the current Update loop.
        /// </summary>
        public static void Destroy(Object o, float t = 0f)
        {
            if (o == null) return;
            if (o is GameObject g) g.destroyObject();
            else if (o is Component c) c.gameObject.removeComponent(c);
            else o.destroyed = true;
        }
        public static void DontDestroyOnLoad(Object o) { }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var res = Instantiate(original);
            var go = res as GameObject ?? (res as Component)?.gameObject;
            // Rotation is ignored here; Unity also applies it to the copy.
            if (go != null) go.transform.position = position;
            return res;
        }
        public static Object Instantiate(Object original)
        {
            if (original is GameObject g) return g.cloneTree(null);
            if (original is Component c) return c.gameObject.cloneTree(null).GetComponent(c.GetType());
            if (original is ScriptableObject s) return s.cloneObject();
            // Any other Object is returned itself, not copied as Unity would copy it.
            return original;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
        internal Object cloneObject() { return (Object)MemberwiseClone(); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type t) { return gameObject.GetComponent(t); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb && gameObject != null && gameObject.activeInHierarchy && mb.awoken)
                    Engine.call(mb, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 size = Vector2.one;
        public Vector2 offset;
        internal readonly HashSet<Collider2D> touching = new HashSet<Collider2D>();
    }
    public class BoxCollider2D : Collider2D { }
    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject { get { return collider.gameObject; } }
    }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;
        public Vector2 velocity;
        /// <summary>
        /// Force goes straight into velocity, with no mass or time step, and nothing in the frame
        /// loop moves the body by that velocity; Unity applies force scaled by mass over the
        /// physics step.
        /// </summary>
        public void AddForce(Vector2 force) { velocity += force; }
    }

    public class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal IEnumerator root;
        internal object waiting;
        internal float waitUntil;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { root = routine };
            co.stack.Push(routine);
            if (gameObject == null || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            Engine.step(co);
            return co;
        }
        public void StopCoroutine(Coroutine co) { if (co != null) { co.done = true; coroutines.Remove(co); } }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in coroutines.Where(c => c.root == routine).ToList()) StopCoroutine(co);
        }
        public void StopAllCoroutines() { foreach (var co in coroutines.ToList()) StopCoroutine(co); }
        /// <summary>
        /// Runs through a coroutine, so StopAllCoroutines cancels it here, unlike Unity, where only
        /// CancelInvoke does.
        /// </summary>
        public void Invoke(string method, float time) { StartCoroutine(invokeLater(method, time)); }
        IEnumerator invokeLater(string method, float time) { yield return new WaitForSeconds(time); Engine.call(this, method); }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        bool _active = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] componentTypes)
        {
            this.name = name;
            transform = componentTypes.Contains(typeof(RectTransform)) ? new RectTransform { gameObject = this } : new Transform { gameObject = this };
            components.Add(transform);
            all.Add(this);
            foreach (var t in componentTypes) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        /// <summary>Makes this object a prefab: active, but outside the scene until Instantiate copies it.</summary>
        public GameObject AsPrefab()
        {
            foreach (Transform child in transform) child.gameObject.AsPrefab();
            if (transform.parent == null) _active = true;
            all.Remove(this);
            return this;
        }

        public bool activeSelf { get { return _active; } }
        public bool activeInHierarchy { get { return !destroyed && _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (_active == value) return;
            bool before = activeInHierarchy;
            _active = value;
            bool after = activeInHierarchy;
            if (!before && after) Engine.activateTree(this);
            else if (before && !after) Engine.deactivateTree(this);
        }

        public T AddComponent<T>() where T : Component, new() { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type t)
        {
            var c = (Component)Activator.CreateInstance(t);
            c.gameObject = this;
            // The name is copied once, so renaming the object later leaves this component's name
            // behind, while Unity's Component.name always reads the object's name.
            c.name = name;
            serializedDefaults(c);
            components.Add(c);
            if (activeInHierarchy && c is MonoBehaviour mb) Engine.awake(mb);
            return c;
        }
        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(x => !(x is Object o) || !o.destroyed); }
        public Component GetComponent(Type t) { return components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>()
        {
            var own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform)
            {
                var found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default(T);
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // An unknown tag gives an empty array here, unlike Unity, which throws.
            return all.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
        public static GameObject Find(string name) { return all.FirstOrDefault(g => g.name == name && g.activeInHierarchy); }

        internal void removeComponent(Component c)
        {
            if (c is MonoBehaviour mb && activeInHierarchy && mb.awoken && mb.enabled) Engine.call(mb, "OnDisable");
            if (c is MonoBehaviour m) m.StopAllCoroutines();
            c.destroyed = true;
            components.Remove(c);
        }
        internal void destroyObject(bool deactivated = false)
        {
            if (destroyed) return;
            if (!deactivated && activeInHierarchy) Engine.deactivateTree(this);
            foreach (Transform child in transform.Cast<Transform>().ToList()) child.gameObject.destroyObject(true);
            // OnDestroy goes to every MonoBehaviour here, including ones never awoken; Unity sends
            // it only to objects that have been active.
            foreach (var c in components) { c.destroyed = true; if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); Engine.call(mb, "OnDestroy"); } }
            destroyed = true;
            transform.SetParent(null);
            all.Remove(this);
        }

        // Instantiate: copies the hierarchy and its components, pointing references inside the copied tree at the copies.
        internal GameObject cloneTree(Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var copy = copyTree(this, map);
            foreach (var pair in map.ToList())
                if (pair.Value is Component c && !(c is Transform)) remap(c, map);
            if (parent != null) copy.transform.SetParent(parent, false);
            if (copy.activeInHierarchy) Engine.activateTree(copy);
            return copy;
        }
        static GameObject copyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag, layer = src.layer, _active = src._active };
            map[src] = g;
            // Only local position is copied; localScale, rotation, eulerAngles and a
            // RectTransform's anchoredPosition keep their defaults, whereas Unity copies the whole
            // transform.
            g.transform.localPosition = src.transform.localPosition;
            map[src.transform] = g.transform;
            if (src.transform is RectTransform srcRect)
            {
                g.components.Remove(g.transform);
                var rect = new RectTransform { gameObject = g, sizeDelta = srcRect.sizeDelta, localPosition = srcRect.localPosition };
                g.transform = rect;
                g.components.Insert(0, rect);
                map[src.transform] = rect;
            }
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                // MemberwiseClone also copies private fields without SerializeField, which Unity's
                // Instantiate would leave at their initial values.
                var cc = (Component)c.MemberwiseCloneComponent();
                cc.gameObject = g;
                if (cc is MonoBehaviour mb) { mb.awoken = false; mb.started = false; }
                resetRuntimeState(cc);
                g.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in src.transform)
                copyTree(child.gameObject, map).transform.SetParent(g.transform, false);
            return g;
        }
        static IEnumerable<FieldInfo> fieldsOf(Type t)
        {
            for (; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }
        // As Unity's serializer does: serialized events, arrays, lists and strings are never null.
        static void serializedDefaults(Component c)
        {
            foreach (var f in fieldsOf(c.GetType()))
            {
                if (f.GetValue(c) != null || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                var t = f.FieldType;
                if (typeof(Events.UnityEventBase).IsAssignableFrom(t) && !t.IsAbstract) f.SetValue(c, Activator.CreateInstance(t));
                else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
                else if (t == typeof(string)) f.SetValue(c, string.Empty);
            }
        }
        static void resetRuntimeState(Component c)
        {
            foreach (var f in fieldsOf(c.GetType()))
            {
                var v = f.GetValue(c);
                if (v is Events.UnityEventBase || (v is Delegate == false && v != null && f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
                    f.SetValue(c, v is Events.UnityEventBase ? Activator.CreateInstance(v.GetType()) : Activator.CreateInstance(v.GetType(), v));
            }
            if (c is MonoBehaviour mb) mb.coroutines.Clear();
            if (c is Collider2D col) col.touching.Clear();
        }
        /// <summary>
        /// Only fields holding an Object or an array of them are pointed at the copies; Objects
        /// inside List fields still reference the originals, which Unity would remap too.
        /// </summary>
        static void remap(Component c, Dictionary<Object, Object> map)
        {
            foreach (var f in fieldsOf(c.GetType()))
            {
                var v = f.GetValue(c);
                if (v is Object o && map.TryGetValue(o, out var copy)) f.SetValue(c, copy);
                else if (v is Array arr && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
                {
                    var na = (Array)arr.Clone();
                    for (int i = 0; i < na.Length; i++)
                        if (na.GetValue(i) is Object e && map.TryGetValue(e, out var ec)) na.SetValue(ec, i);
                    f.SetValue(c, na);
                }
            }
        }
    }

    public static class ComponentCloneExtension
    {
        static readonly MethodInfo clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        internal static object MemberwiseCloneComponent(this Component c) { return clone.Invoke(c, null); }
    }

    public class Transform : Component, IEnumerable
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 eulerAngles;

        public Transform parent { get { return _parent; } set { SetParent(value); } }
        public Vector3 position
        {
            // World position is the parent's position plus localPosition; parent scale and
            // rotation are ignored, unlike Unity.
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int i) { return children[i]; }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            var world = position;
            bool wasActive = gameObject.activeInHierarchy;
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
            if (worldPositionStays) position = world;
            bool nowActive = gameObject.activeInHierarchy;
            if (!wasActive && nowActive) Engine.activateTree(gameObject);
            else if (wasActive && !nowActive) Engine.deactivateTree(gameObject);
        }
        public void SetAsFirstSibling() { if (_parent == null) return; _parent.children.Remove(this); _parent.children.Insert(0, this); }
        public void SetAsLastSibling() { if (_parent == null) return; _parent.children.Remove(this); _parent.children.Add(this); }
        public int GetSiblingIndex() { return _parent == null ? 0 : _parent.children.IndexOf(this); }
        public void Translate(float x, float y, float z) { position += new Vector3(x, y, z); }
        public void Translate(Vector3 v) { position += v; }
        /// <summary>
        /// Changes only eulerAngles; rotation is a separate field here and stays as it was, while
        /// Unity keeps the two in step.
        /// </summary>
        public void Rotate(Vector3 euler) { eulerAngles += euler; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
        /// <summary>
        /// Looks only at direct children by exact name; Unity's Find also accepts a slash-separated
        /// path.
        /// </summary>
        public Transform Find(string n) { return children.FirstOrDefault(c => c.name == n || c.gameObject.name == n); }
    }
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;
    }

    /// <summary>The engine's part: lifecycle calls, the frame loop, coroutines and 2D trigger contacts.</summary>
    public static class Engine
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();
        public static int frameCount { get; private set; }
        static readonly List<Action> later = new List<Action>();
        /// <summary>Runs an action at the start of the next frame, as plug-ins answer from the device's thread.</summary>
        public static void Later(Action a) { later.Add(a); }

        static MethodInfo find(Type t, string method)
        {
            if (cache.TryGetValue((t, method), out var m)) return m;
            for (var x = t; x != null && m == null; x = x.BaseType)
                m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == method);
            return cache[(t, method)] = m;
        }

        /// <summary>Calls a message (Awake, Start, OnTriggerEnter2D...) if the behaviour has it; an IEnumerator result runs as a coroutine.</summary>
        public static void call(MonoBehaviour mb, string method, params object[] args)
        {
            var m = find(mb.GetType(), method);
            if (m == null || m.GetParameters().Length != args.Length) return;
            object res;
            try { res = m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return; }
            if (res is IEnumerator routine) mb.StartCoroutine(routine);
        }

        internal static void awake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; call(mb, "Awake"); }
            if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) call(mb, "OnEnable");
        }
        internal static void activateTree(GameObject g)
        {
            if (!g.activeInHierarchy) return;
            foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                if (!mb.destroyed && g.activeInHierarchy) awake(mb);
            foreach (Transform child in g.transform)
                if (child.gameObject.activeSelf) activateTree(child.gameObject);
        }
        internal static void deactivateTree(GameObject g)
        {
            foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
            {
                mb.StopAllCoroutines();
                if (mb.awoken && mb.enabled) call(mb, "OnDisable");
            }
            foreach (Transform child in g.transform)
                if (child.gameObject.activeSelf) deactivateTree(child.gameObject);
        }

        static IEnumerable<MonoBehaviour> liveBehaviours()
        {
            return GameObject.all.ToList().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>().ToList()).Where(b => b.enabled && !b.destroyed);
        }

        /// <summary>Runs one frame of dt seconds: Start, Update, coroutines and trigger contacts.</summary>
        public static void Tick(float dt)
        {
            Time.deltaTime = dt;
            Time.time += dt * Time.timeScale;
            Time.unscaledTime += dt;
            frameCount++;
            var now = later.ToList();
            later.Clear();
            foreach (var a in now) a();
            foreach (var mb in liveBehaviours().ToList())
                if (!mb.started && mb.gameObject.activeInHierarchy && !mb.destroyed) { mb.started = true; call(mb, "Start"); }
            foreach (var mb in liveBehaviours().ToList())
                if (mb.started && mb.gameObject.activeInHierarchy && !mb.destroyed) call(mb, "Update");
            foreach (var mb in liveBehaviours().ToList())
                foreach (var co in mb.coroutines.ToList())
                    if (!co.done && mb.gameObject.activeInHierarchy && ready(co)) step(co);
            // Contacts are found after Update and coroutines, whereas Unity runs physics and its
            // trigger and collision callbacks before Update.
            contacts();
        }

        /// <summary>Runs frames of dt seconds until the given time has passed.</summary>
        public static void Run(float seconds, float dt = 0.05f)
        {
            for (float t = 0; t < seconds; t += dt) Tick(dt);
        }

        /// <summary>Sends OnApplicationPause to every live behaviour, as the player does when the app goes to the background
        /// or back; the scene's objects hear it before the managers made first, so the managers save what they stored.</summary>
        public static void Pause(bool isPause)
        {
            foreach (var mb in liveBehaviours().Reverse().ToList()) call(mb, "OnApplicationPause", isPause);
        }

        /// <summary>Removes every object, as when the player closes.</summary>
        public static void Reset()
        {
            foreach (var g in GameObject.all.ToList()) if (g.transform.parent == null) g.destroyObject();
            GameObject.all.Clear();
            later.Clear();
            Camera.main = null;
            Time.time = 0; Time.unscaledTime = 0; Time.timeScale = 1;
        }

        static bool ready(Coroutine co)
        {
            switch (co.waiting)
            {
                case null: return true;
                case WaitForSeconds w: return Time.time >= co.waitUntil;
                case WaitForSecondsRealtime w: return Time.unscaledTime >= co.waitUntil;
                case Coroutine inner: return inner.done;
                case AsyncOperation op: return op.isDone;
                // WaitForEndOfFrame lands here, so the coroutine resumes at the next Tick rather
                // than at the end of the current frame as in Unity.
                default: return true;
            }
        }

        internal static void step(Coroutine co)
        {
            while (co.stack.Count > 0 && !co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; break; }
                if (co.done) return;
                if (!more) { co.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waiting = y;
                if (y is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
                else if (y is WaitForSecondsRealtime r) co.waitUntil = Time.unscaledTime + r.seconds;
                return;
            }
            co.done = true;
        }

        /// <summary>
        /// Only enter messages are sent; leaving an overlap just clears the pair, so
        /// OnTriggerExit2D, OnTriggerStay2D and the collision equivalents never arrive, unlike
        /// Unity.
        /// </summary>
        static void contacts()
        {
            var cols = GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    if (a.gameObject == b.gameObject) continue;
                    bool overlap = overlaps(a, b);
                    if (overlap && !a.touching.Contains(b))
                    {
                        a.touching.Add(b); b.touching.Add(a);
                        bool trigger = a.isTrigger || b.isTrigger;
                        send(a.gameObject, trigger, b);
                        send(b.gameObject, trigger, a);
                    }
                    else if (!overlap && a.touching.Contains(b)) { a.touching.Remove(b); b.touching.Remove(a); }
                }
        }
        /// <summary>
        /// Boxes are compared axis aligned, ignoring scale and rotation; a Rigidbody2D is not
        /// needed for a contact here, though Unity needs one on at least one side.
        /// </summary>
        static bool overlaps(Collider2D a, Collider2D b)
        {
            Vector2 pa = (Vector2)a.transform.position + a.offset, pb = (Vector2)b.transform.position + b.offset;
            return Math.Abs(pa.x - pb.x) * 2 < a.size.x + b.size.x && Math.Abs(pa.y - pb.y) * 2 < a.size.y + b.size.y;
        }
        static void send(GameObject g, bool trigger, Collider2D other)
        {
            foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                if (mb.enabled && !mb.destroyed && g.activeInHierarchy)
                {
                    if (trigger) call(mb, "OnTriggerEnter2D", other);
                    else call(mb, "OnCollisionEnter2D", new Collision2D { collider = other });
                }
        }
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float s) { seconds = s; } }
    public class WaitForSecondsRealtime : YieldInstruction { internal float seconds; public WaitForSecondsRealtime(float s) { seconds = s; } }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class AsyncOperation : YieldInstruction { internal Func<bool> doneCheck; public bool isDone { get { return doneCheck == null || doneCheck(); } } }
}
