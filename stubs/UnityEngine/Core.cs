// Stand-in for the Unity engine's core object model and frame loop (Object, GameObject, Transform,
// Component, MonoBehaviour, coroutines, Invoke, Time, Input); runs headless.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

    public class Object
    {
        internal bool destroyed;
        private string _name = "";
        public virtual string name { get => _name; set => _name = value; }

        public static bool operator ==(Object a, Object b)
        {
            if (a is null) return b is null || b.destroyed;
            if (b is null) return a.destroyed;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        /// <summary>Destroyed at the end of the frame (after t seconds of game time).</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj is null) return;
            EngineLoop.pendingDestroy.Add((obj, EngineLoop.time + t));
        }
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, position);

        /// <summary>
        /// Clones the tree with its components; fields as Unity's serializer copies them, references
        /// into the tree pointed at the clone's own; then Awake/OnEnable if active in the hierarchy.
        /// The rotation is not kept (nothing reads it).
        /// </summary>
        private static Object Clone(Object original, Transform parent, Vector3? position)
        {
            if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src is null)
            {
                var copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(src, map);
            clone.name = src.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component sc && !(sc is Transform)) Serial.CopyFields(sc, (Component)pair.Value, map);
            Transform t = clone.transform;
            t.Attach(parent);
            if (position.HasValue) t.position = position.Value;
            else if (parent is null) t.position = src.transform.position;
            foreach (var c in clone.InChildren(true))
                if (c is MonoBehaviour mb) EngineLoop.behaviours.Add(mb);
            EngineLoop.RefreshTree(clone);
            return original is GameObject ? clone : (Object)map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, false) { _activeSelf = src._activeSelf };
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.CopyLocal(src.transform);
            foreach (var c in src.comps)
            {
                if (c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc._go = go;
                go.comps.Add(nc);
                map[c] = nc;
            }
            foreach (var child in src.transform.children)
            {
                var ct = CloneTree(child.gameObject, map).transform;
                ct._parent = go.transform;
                go.transform.children.Add(ct);
            }
            return go;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool _activeSelf = true, hidden;
        private readonly Transform _transform;

        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool root)
        {
            this.name = name;
            // Every object gets a RectTransform, even outside a canvas, unlike Unity, where a
            // plain new GameObject gets a Transform; a cast of any transform to RectTransform
            // therefore succeeds here.
            _transform = new RectTransform { _go = this };
            comps.Add(_transform);
            if (root) EngineLoop.roots.Add(this);
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy
        {
            get
            {
                for (var t = _transform; t != null; t = t._parent)
                    if (!t._go._activeSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            EngineLoop.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Null serialized fields get what Unity's serializer gives them, before Awake.</summary>
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return _transform;
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                throw new ArgumentException("AddComponent: not a component type: " + type);
            var c = (Component)Activator.CreateInstance(type, true);
            c._go = this;
            Serial.ApplyDefaults(c, 0);
            comps.Add(c);
            if (c is MonoBehaviour mb)
            {
                EngineLoop.behaviours.Add(mb);
                EngineLoop.Refresh(mb);
            }
            return c;
        }

        /// <summary>
        /// The first attached component of the type; a missing stand-in component (Text, Image,
        /// Button, AudioSource...) is added blank, a missing game script gives null.
        /// </summary>
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in comps)
                if (type.IsInstanceOfType(c)) return c;
            bool blank = type.Assembly == typeof(Object).Assembly && type.IsClass && !type.IsAbstract
                && typeof(Component).IsAssignableFrom(type);
            return blank ? AddComponent(type) : null;
        }
        /// <summary>The attached components of the type; adds nothing.</summary>
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();

        internal IEnumerable<Component> InChildren(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (var c in comps.ToArray()) yield return c;
            foreach (var child in _transform.children.ToArray())
                foreach (var c in child._go.InChildren(includeInactive)) yield return c;
        }

        /// <summary>
        /// "Root/child/..." (or a name searched everywhere); a missing part of the path is made
        /// of new blank active objects, the placeholder for what the scene does not hold.
        /// </summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 1)
            {
                // The single-name search also walks inactive objects, unlike Unity's
                // GameObject.Find, which returns only active ones; a miss falls through and
                // creates a new root of that name, where Unity gives null.
                foreach (var root in EngineLoop.roots.ToArray())
                    foreach (var t in root.InChildren(true).OfType<Transform>())
                        if (t.name == name) return t.gameObject;
            }
            GameObject top = EngineLoop.roots.FirstOrDefault(r => r.name == parts[0]) ?? new GameObject(parts[0]);
            return parts.Length == 1 ? top : top.transform.Find(string.Join("/", parts.Skip(1))).gameObject;
        }
    }

    public class Component : Object
    {
        internal GameObject _go;
        public GameObject gameObject => _go;
        public Transform transform => _go?.transform;
        public override string name { get => _go?.name; set { if (_go != null) _go.name = value; } }
        public T GetComponent<T>() => _go.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb) EngineLoop.Refresh(mb);
            }
        }
    }

    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        /// <summary>World position: the sum of the local positions up the chain (scale ignored).</summary>
        public Vector3 position
        {
            get => _parent is null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent is null ? value : value - _parent.position;
        }
        /// <summary>
        /// Only the world position is subtracted, so rotation and scale are ignored, while Unity's
        /// InverseTransformPoint applies both.
        /// </summary>
        public Vector3 InverseTransformPoint(Vector3 p) => p - position;

        public Transform parent => _parent;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            for (var t = p; t != null; t = t._parent)
                if (t == this) throw new InvalidOperationException("SetParent: a transform cannot be its own ancestor");
            Vector3 world = position;
            Attach(p);
            if (worldPositionStays) position = world;
            EngineLoop.RefreshTree(_go);
        }

        internal void Attach(Transform p)
        {
            if (_parent is null) EngineLoop.roots.Remove(_go);
            else _parent.children.Remove(this);
            _parent = p;
            if (p is null) { if (!_go.hidden) EngineLoop.roots.Add(_go); }
            else p.children.Add(this);
        }

        /// <summary>Child by path "a/b/c"; a missing part is created as new blank active objects.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                Transform next = t.children.FirstOrDefault(c => c.name == part);
                // Unity's Transform.Find returns null for a missing child; here the child is
                // created and attached under t instead, and because it is built with root false it
                // never enters the roots list.
                if (next is null)
                {
                    next = new GameObject(part, false).transform;
                    next.Attach(t);
                }
                t = next;
            }
            return t;
        }

        internal virtual void CopyLocal(Transform src)
        {
            localPosition = src.localPosition;
            localScale = src.localScale;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 offsetMin { get; set; }

        internal override void CopyLocal(Transform src)
        {
            base.CopyLocal(src);
            if (src is RectTransform r)
            {
                sizeDelta = r.sizeDelta;
                offsetMin = r.offsetMin;
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enabledState;

        public static void print(object message) => Debug.Log(message);

        /// <summary>Runs the first step at once; inactive objects cannot start coroutines (as Unity).</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (_go is null || destroyed || !_go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this };
            co.stack.Push(routine);
            EngineLoop.coroutines.Add(co);
            EngineLoop.Advance(co);
            return co;
        }

        /// <summary>The method (by name, any access) after time seconds of game time, even if disabled.</summary>
        public void Invoke(string methodName, float time)
            => EngineLoop.invokes.Add(new EngineLoop.Invocation { owner = this, method = methodName, due = EngineLoop.time + time, frame = EngineLoop.frame });
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int yieldFrame, eofSerial;
        internal double waitUntil;
        internal bool done;
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    /// <summary>Counted in game time too: the loop is headless.</summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly double until;
        public WaitForSecondsRealtime(float time) { until = EngineLoop.time + time; }
        public override bool keepWaiting => EngineLoop.time + 1e-6 < until;
    }

    public static class Time
    {
        /// <summary>
        /// Counted as frame × 1/30 s rather than measured, unlike Unity; after 3 frames it reads
        /// 0.1.
        /// </summary>
        public static float time => (float)EngineLoop.time;
        /// <summary>
        /// A fixed 1/30 s every frame, unlike Unity, where deltaTime follows the measured length of
        /// the last frame.
        /// </summary>
        public static float deltaTime => (float)EngineLoop.FrameTime;
    }

    /// <summary>
    /// Only Escape is defined, unlike Unity's KeyCode, which lists every key; its value 27 matches
    /// Unity's.
    /// </summary>
    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        /// <summary>
        /// True only for keys passed to EngineLoop.PressKey before this frame's Step, never from
        /// real input; Step clears them when the frame ends.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => EngineLoop.keysDown.Contains(key);
        public static Vector3 mousePosition => EngineLoop.MousePosition;
    }

    /// <summary>
    /// The frame loop the game's start drives: scene building, frames of 1/30 s, focus, quit and
    /// the console's key presses.
    /// </summary>
    public static class EngineLoop
    {
        internal const double FrameTime = 1.0 / 30.0;
        internal static int frame;
        internal static double time;
        internal static bool loading, quitRequested, quitDone, inStep;
        internal static string sceneName = "";
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<(Object obj, double due)> pendingDestroy = new List<(Object, double)>();
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static HashSet<KeyCode> keysPending = new HashSet<KeyCode>();
        private static int eofSerial;
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public int frame;
            public bool cancelled;
        }

        public static Vector3 MousePosition { get; set; }
        public static bool HasQuit => quitRequested;
        public static IReadOnlyList<GameObject> Roots => roots.ToArray();

        public static string PathOf(Transform t)
        {
            var names = new List<string>();
            for (; t != null; t = t._parent) names.Insert(0, t.name);
            return string.Join("/", names);
        }

        /// <summary>Until EndSceneLoad, new objects and components get no Awake/OnEnable.</summary>
        public static void BeginSceneLoad(string name)
        {
            sceneName = name;
            loading = true;
        }

        /// <summary>Awake then OnEnable per component, objects depth-first in creation order.</summary>
        public static void EndSceneLoad()
        {
            loading = false;
            foreach (var root in roots.ToArray()) RefreshTree(root);
        }

        public static void PressKey(KeyCode key) => keysPending.Add(key);

        /// <summary>One frame: Start, Update, coroutines, Invokes, tweens, end-of-frame coroutines, Destroys.</summary>
        public static void Step()
        {
            if (quitRequested) return;
            inStep = true;
            frame++;
            time = frame * FrameTime;
            keysDown = keysPending;
            keysPending = new HashSet<KeyCode>();
            var snap = behaviours.ToArray();
            foreach (var mb in snap)
                if (mb.enabledState && !mb.destroyed && !mb.started) DoStart(mb);
            foreach (var mb in snap)
            {
                if (!mb.enabledState || mb.destroyed) continue;
                if (!mb.started) DoStart(mb);
                if (mb.enabledState && !mb.destroyed) Call(mb, "Update");
            }
            ResumeCoroutines(false);
            RunInvokes();
            DG.Tweening.DOTween.Advance(FrameTime);
            ResumeCoroutines(true);
            foreach (var p in pendingDestroy.Where(p => p.due <= time + 1e-6).ToArray())
            {
                pendingDestroy.Remove(p);
                DestroyNow(p.obj);
            }
            behaviours.RemoveAll(b => b.destroyed);
            keysDown.Clear();
            inStep = false;
            if (quitRequested) Quit();
        }

        /// <summary>OnApplicationFocus(focus) on the active scripts.</summary>
        public static void Focus(bool focus)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.enabledState && !mb.destroyed) Call(mb, "OnApplicationFocus", focus);
        }

        /// <summary>OnApplicationQuit on the active scripts, once.</summary>
        public static void Quit()
        {
            // Scripts get OnApplicationQuit and then OnDisable here but no OnDestroy, unlike
            // Unity, which also calls OnDestroy as the scene's objects are destroyed on quit.
            if (quitDone) return;
            quitDone = true;
            foreach (var mb in behaviours.ToArray())
                if (mb.enabledState && !mb.destroyed) Call(mb, "OnApplicationQuit");
            // Then the scene unloads: every enabled script is disabled, as in Unity.
            foreach (var mb in behaviours.ToArray())
                if (mb.enabledState && !mb.destroyed) { mb.enabledState = false; Call(mb, "OnDisable"); }
        }

        private static void DoStart(MonoBehaviour mb)
        {
            mb.started = true;
            Call(mb, "Start");
        }

        /// <summary>Brings a script's Awake/OnEnable/OnDisable state in line with its object.</summary>
        internal static void Refresh(MonoBehaviour mb)
        {
            if (loading || mb.destroyed || mb._go is null) return;
            bool active = mb._go.activeInHierarchy;
            if (active && !mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
                if (mb.destroyed) return;
                active = mb._go.activeInHierarchy;
            }
            bool want = active && mb._enabled;
            if (want && !mb.enabledState)
            {
                mb.enabledState = true;
                Call(mb, "OnEnable");
            }
            else if (!want && mb.enabledState)
            {
                mb.enabledState = false;
                Call(mb, "OnDisable");
            }
            if (!mb._go.activeInHierarchy) StopCoroutines(mb);
        }

        internal static void RefreshTree(GameObject go)
        {
            if (loading || go.destroyed) return;
            foreach (var c in go.comps.ToArray())
                if (c is MonoBehaviour mb) Refresh(mb);
            foreach (var child in go.transform.children.ToArray()) RefreshTree(child.gameObject);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                Teardown(go);
                var t = go.transform;
                if (t._parent is null) roots.Remove(go);
                else t._parent.children.Remove(t);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (obj is Component c)
            {
                TeardownComponent(c);
                c._go?.comps.Remove(c);
            }
            else obj.destroyed = true;
        }

        private static void Teardown(GameObject go)
        {
            foreach (var c in go.comps.ToArray()) TeardownComponent(c);
            foreach (var child in go.transform.children.ToArray()) Teardown(child.gameObject);
            go.destroyed = true;
        }

        private static void TeardownComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.enabledState)
                {
                    mb.enabledState = false;
                    Call(mb, "OnDisable");
                }
                if (mb.awoken) Call(mb, "OnDestroy");
                StopCoroutines(mb);
                invokes.ForEach(i => i.cancelled |= i.owner == mb);
            }
            c.destroyed = true;
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (var co in coroutines)
                if (co.owner == (object)mb) co.done = true;
        }

        /// <summary>Steps a coroutine to its next yield; a nested IEnumerator runs inside it.</summary>
        internal static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    return;
                }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y;
                co.yieldFrame = frame;
                co.eofSerial = eofSerial;
                if (y is WaitForSeconds ws) co.waitUntil = time + ws.seconds;
                return;
            }
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            if (endOfFrame) eofSerial++;
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner._go.activeInHierarchy) { co.done = true; continue; }
                if (endOfFrame != (co.wait is WaitForEndOfFrame)) continue;
                bool ready = co.wait switch
                {
                    WaitForEndOfFrame _ => co.eofSerial < eofSerial,
                    _ when co.yieldFrame >= frame => false,
                    WaitForSeconds _ => time + 1e-6 >= co.waitUntil,
                    AsyncOperation op => op.isDone,
                    Coroutine other => other.done,
                    _ => true,
                };
                if (ready) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        private static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (inv.cancelled || inv.due > time + 1e-6 || inv.frame >= frame) continue;
                if (inv.owner.destroyed) { inv.cancelled = true; continue; }
                inv.cancelled = true;
                if (!CallMethod(inv.owner, inv.method, true, Array.Empty<object>()))
                    Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
            }
            invokes.RemoveAll(i => i.cancelled);
        }

        /// <summary>
        /// Calls a script's method by name (private or public, cached per type); an exception is
        /// logged. A returned IEnumerator is started as a coroutine (IEnumerator Start).
        /// </summary>
        internal static bool Call(MonoBehaviour mb, string name, params object[] args) => CallMethod(mb, name, false, args);
        private static bool CallMethod(MonoBehaviour mb, string name, bool any, object[] args)
        {
            var type = mb.GetType();
            if (!methods.TryGetValue((type, name + (any ? "*" : ""), args.Length), out var mi))
            {
                for (var t = type; t != null && mi == null; t = t.BaseType)
                {
                    if (!any && t.Assembly == typeof(Object).Assembly) break;
                    mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                }
                methods[(type, name + (any ? "*" : ""), args.Length)] = mi;
            }
            if (mi == null) return false;
            try
            {
                if (mi.Invoke(mb, args) is IEnumerator routine) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return true;
        }
    }

    /// <summary>What Unity's serializer copies (Instantiate) and fills in (AddComponent).</summary>
    internal static class Serial
    {
        private static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, FieldInfo[]> copied = new Dictionary<Type, FieldInfo[]>();
        private static readonly Assembly Stub = typeof(Object).Assembly;

        internal static bool IsSerializableType(Type t, int depth = 0)
        {
            if (depth > 1 && (t.IsArray || IsList(t))) return false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), depth + 2);
            if (IsList(t)) return IsSerializableType(t.GetGenericArguments()[0], depth + 2);
            return IsSerializableClass(t);
        }
        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        internal static bool IsSerializableClass(Type t)
            => t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t)
               && t.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(t);

        /// <summary>Public, not static/readonly/[NonSerialized], base class first.</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (serialized.TryGetValue(type, out var fs)) return fs;
            var list = new List<FieldInfo>();
            // Only public fields are taken, so private fields marked [SerializeField], which Unity
            // also serializes, are neither copied by Instantiate nor filled in by AddComponent
            // here.
            for (var t = type; t != null && t != typeof(object) && (t.Assembly != Stub || t.IsValueType); t = t.BaseType)
                list.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
                                && IsSerializableType(f.FieldType)));
            return serialized[type] = list.ToArray();
        }

        /// <summary>Game scripts: the serialized fields. Stand-in components: their data, not their events.</summary>
        private static FieldInfo[] CopiedFields(Type type)
        {
            if (copied.TryGetValue(type, out var fs)) return fs;
            var list = new List<FieldInfo>(Fields(type));
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                if (t.Assembly == Stub)
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType)
                                    && !typeof(Delegate).IsAssignableFrom(f.FieldType)));
            return copied[type] = list.ToArray();
        }

        internal static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            if (src is Behaviour b) ((Behaviour)dst)._enabled = b._enabled;
            foreach (var f in CopiedFields(src.GetType())) f.SetValue(dst, CloneValue(f.GetValue(src), map, 0));
        }

        private static object CloneValue(object v, Dictionary<object, object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case ValueType _: return v;
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                    return na;
            }
            var type = v.GetType();
            if (depth > 10) return v;
            if (IsList(type))
            {
                var nl = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)v) nl.Add(CloneValue(item, map, depth + 1));
                return nl;
            }
            if (!IsSerializableClass(type)) return v;
            var copy = Activator.CreateInstance(type, true);
            foreach (var f in Fields(type)) f.SetValue(copy, CloneValue(f.GetValue(v), map, depth + 1));
            return copy;
        }

        /// <summary>Null serialized fields: "" for a string, empty arrays and lists, new [Serializable] objects.</summary>
        internal static void ApplyDefaults(object obj, int depth)
        {
            if (depth > 7) return;
            foreach (var f in Fields(obj.GetType()))
            {
                var t = f.FieldType;
                object v = f.GetValue(obj);
                if (v == null)
                {
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (IsList(t)) v = Activator.CreateInstance(t);
                    else if (IsSerializableClass(t) && !t.IsValueType && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                        v = Activator.CreateInstance(t, true);
                    if (v != null) f.SetValue(obj, v);
                }
                if (v != null && !t.IsValueType && IsSerializableClass(t)) ApplyDefaults(v, depth + 1);
            }
        }
    }
}
