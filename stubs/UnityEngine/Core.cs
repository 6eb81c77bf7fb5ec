// Stand-in for Unity's engine (UnityEngine): Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour and coroutines, plus Engine, the frame loop that sends the messages (not Unity API).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; } = "";
        static bool Alive(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a is null ? !Alive(b) : b is null ? !Alive(a) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        /// <summary>
        /// Equals is plain reference equality here, so a destroyed object does not equal null;
        /// Unity's Equals compares the way == does.
        /// </summary>
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // Only a GameObject or a Component can be cloned here; any other Object, such as a
            // ScriptableObject, throws, while Unity's Instantiate copies it.
            var src = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = Engine.Clone(src, map);
            foreach (var (o, n) in map.ToArray())
                if (o is Component c && c is not Transform) Engine.CopyFields(c, (Component)n, map);
            copy.name = src.name + "(Clone)";
            copy.tr.Link(parent);
            if (!Engine.building && copy.activeInHierarchy) Engine.Wake(copy);
            return (T)map[original];
        }
        public static void Destroy(Object obj)
        {
            if (!Alive(obj)) return;
            // Outside Engine.Frame the object dies at once; Unity always puts off the actual
            // destruction until after the current update loop.
            if (Engine.inFrame) Engine.doomed.Add(obj); else Engine.Kill(obj);
        }
        public static void DontDestroyOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.gameObject;
            if (g is not null) g.ddol = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal readonly Transform tr;
        internal bool self = true, asset, ddol, dying;
        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            asset = Engine.assetDepth > 0;
            // Every GameObject gets a RectTransform here; in Unity a new GameObject gets a plain
            // Transform.
            tr = new RectTransform();
            Attach(tr);
            if (!asset) Engine.roots.Add(this);
            foreach (var t in components) AddComponent(t);
        }
        public GameObject gameObject => this;
        public Transform transform => tr;
        /// <summary>
        /// Any string is accepted as a tag here; Unity throws when the tag is not defined in the
        /// tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => self;
        public bool activeInHierarchy => self && !dying && (tr.p is null || tr.p.go.activeInHierarchy);
        public void SetActive(bool value)
        {
            if (value == self) return;
            bool was = activeInHierarchy;
            self = value;
            if (was && !value) Engine.Sleep(this);
            else if (!was && activeInHierarchy && !Engine.building) Engine.Wake(this);
        }
        internal void Attach(Component c)
        {
            c.go = this;
            comps.Add(c);
            if (!asset && c is MonoBehaviour b) Engine.all.Add(b);
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            if (c is MonoBehaviour b && !Engine.building) Engine.WakeOne(b);
            return c;
        }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() =>
            (T)(object)Engine.Tree(this).Where(g => g.activeInHierarchy).SelectMany(g => g.comps).FirstOrDefault(typeof(T).IsInstanceOfType);
        public void SendMessage(string methodName) => SendMessage(methodName, null);
        public void SendMessage(string methodName, object value)
        {
            bool any = false;
            foreach (var b in comps.OfType<MonoBehaviour>().ToArray())
            {
                var m = Engine.Find(b.GetType(), methodName, 1);
                any |= m is not null ? Engine.Call(b, methodName, value) : Engine.Call(b, methodName);
            }
            if (!any) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public static GameObject Find(string name)
        {
            int i = name.IndexOf('/');
            if (i < 0) return Engine.Walk().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
            foreach (var r in Engine.roots.ToArray())
            {
                if (r.name != name.Substring(0, i) || !r.activeInHierarchy) continue;
                var t = r.tr.Find(name.Substring(i + 1));
                if (t is not null && t.go.activeInHierarchy) return t.go;
            }
            return null;
        }
        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.Walk().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.tr;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
    }

    public class Transform : Component
    {
        internal Transform p;
        internal readonly List<Transform> kids = new List<Transform>();
        internal Transform() { }
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion rotation { get; set; }
        public Vector3 position
        {
            // The world position is the parent's plus the local one, so parent rotation and scale
            // are ignored; Unity applies the parent's full transform.
            get => p is null ? localPosition : p.position + localPosition;
            set => localPosition = p is null ? value : value - p.position;
        }
        public Transform parent { get => p; set => SetParent(value); }
        public int childCount => kids.Count;
        public Transform GetChild(int index) => kids[index];
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var s in n.Split('/'))
                if ((t = t.kids.FirstOrDefault(k => k.name == s)) is null) return null;
            return t;
        }
        public void SetParent(Transform parent) => SetParent(parent, true);
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, p)) return;
            var w = position;
            bool was = go.activeInHierarchy;
            Link(parent);
            // Only the world position is restored; Unity with worldPositionStays also keeps world
            // rotation and scale.
            if (worldPositionStays) position = w;
            if (was && !go.activeInHierarchy) Engine.Sleep(go);
            else if (!was && go.activeInHierarchy && !Engine.building) Engine.Wake(go);
        }
        internal void Link(Transform np)
        {
            if (p is null) Engine.roots.Remove(go); else p.kids.Remove(this);
            p = np;
            if (np is not null) np.kids.Add(this); else if (!go.asset) Engine.roots.Add(go);
        }
    }

    public class RectTransform : Transform
    {
        internal RectTransform() { }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool en = true;
        internal bool awoken, started, on;
        internal long ready;
        public bool enabled
        {
            get => en;
            set
            {
                if (en == value) return;
                en = value;
                if (this is MonoBehaviour b && awoken && go.activeInHierarchy) Engine.Enable(b, value);
            }
        }
        public bool isActiveAndEnabled => en && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> cos = new List<Coroutine>();
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.Run(this, routine, null);
        public Coroutine StartCoroutine(string methodName)
        {
            var m = Engine.Find(GetType(), methodName, 0);
            if (m is null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Engine.Run(this, (IEnumerator)m.Invoke(this, null), methodName);
        }
        public void StopCoroutine(string methodName)
        {
            foreach (var c in cos) if (c.name == methodName) c.done = true;
        }
        public void StopAllCoroutines()
        {
            foreach (var c in cos) c.done = true;
            cos.Clear();
        }
    }

    public sealed class Coroutine
    {
        internal IEnumerator e;
        internal string name;
        internal long at;
        internal double until;
        internal bool done;
    }

    /// <summary>The frame loop and the scene/prefab registry of the stand-in; not Unity API.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> all = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> cos = new List<Coroutine>();
        internal static readonly List<Object> doomed = new List<Object>();
        static readonly List<Func<float, bool>> ups = new List<Func<float, bool>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static AsyncOperation pending;
        internal static string scene = "";
        internal static double now;
        internal static long frame;
        internal static bool building, inFrame;
        internal static int assetDepth;

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static void RegisterPrefab(string path, Func<GameObject> build) => prefabs[Resources.Key(path)] = build;
        public static GameObject Asset(Func<GameObject> build)
        {
            assetDepth++;
            try { return build(); } finally { assetDepth--; }
        }
        public static void AddUpdater(Func<float, bool> step) => ups.Add(step);

        public static void Frame(float deltaTime)
        {
            inFrame = true;
            frame++;
            now += deltaTime;
            Time.deltaTime = deltaTime;
            if (pending is not null && pending.allowSceneActivation) Activate();
            foreach (var b in all.ToArray())
                if (!b.started && b.on && frame > b.ready) { b.started = true; Call(b, "Start"); }
            // Only Start and Update are sent each frame; Unity also sends FixedUpdate and
            // LateUpdate, which MonoBehaviours here never receive.
            foreach (var b in all.ToArray())
                if (b.started && b.on) Call(b, "Update");
            foreach (var c in cos.ToArray())
                if (!c.done && frame > c.at && now + 1e-4 >= c.until) Step(c);
            cos.RemoveAll(c => c.done);
            foreach (var u in ups.ToArray())
            {
                bool keep;
                try { keep = u(deltaTime); } catch (Exception x) { Debug.LogException(x); keep = false; }
                if (!keep) ups.Remove(u);
            }
            while (doomed.Count > 0)
            {
                var d = doomed.ToArray();
                doomed.Clear();
                foreach (var o in d) Kill(o);
            }
            inFrame = false;
            Input.down.Clear();
        }

        public static void Shutdown()
        {
            pending = null;
            foreach (var r in roots.ToArray()) Kill(r);
        }

        public static void Reset()
        {
            foreach (var g in Walk().ToList())
            {
                g.destroyed = true;
                foreach (var c in g.comps) c.destroyed = true;
            }
            roots.Clear(); all.Clear(); cos.Clear(); ups.Clear(); doomed.Clear();
            pending = null; scene = ""; now = 0; frame = 0; Time.deltaTime = 0;
            building = inFrame = false; assetDepth = 0;
            Input.down.Clear(); Input.mousePosition = default;
            Application.quitRequested = false; Debug.ExceptionCount = 0;
            PlayerPrefs.data = null; Resources.cache.Clear();
        }

        static void Activate()
        {
            var op = pending;
            pending = null;
            foreach (var r in roots.ToArray()) if (!r.ddol) Kill(r);
            scene = op.scene;
            building = true;
            try { scenes[op.scene](); } catch (Exception x) { Debug.LogException(x); } finally { building = false; }
            foreach (var r in roots.ToArray()) Wake(r);
            op.progress = 1;
            op.isDone = true;
        }

        internal static MethodInfo Find(Type t, string n, int argc)
        {
            if (methods.TryGetValue((t, n, argc), out var m)) return m;
            for (var c = t; m is null && c is not null && c != typeof(MonoBehaviour); c = c.BaseType)
                m = c.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == n && x.GetParameters().Length == argc);
            return methods[(t, n, argc)] = m;
        }

        internal static bool Call(MonoBehaviour b, string n, params object[] args)
        {
            var m = Find(b.GetType(), n, args.Length);
            if (m is null) return false;
            try { m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null); } catch (Exception x) { Debug.LogException(x); }
            return true;
        }

        internal static IEnumerable<GameObject> Tree(GameObject g)
        {
            yield return g;
            foreach (var k in g.tr.kids.ToArray())
                foreach (var x in Tree(k.go)) yield return x;
        }
        internal static IEnumerable<GameObject> Walk() => roots.ToArray().SelectMany(Tree);

        internal static void WakeOne(MonoBehaviour b)
        {
            if (b.destroyed || b.go.asset || !b.go.activeInHierarchy) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabled && !b.on && b.go.activeInHierarchy) Enable(b, true);
        }
        internal static void Wake(GameObject g)
        {
            foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour b) WakeOne(b);
            foreach (var k in g.tr.kids.ToArray()) Wake(k.go);
        }
        internal static void Enable(MonoBehaviour b, bool v)
        {
            if (v) { b.on = true; b.ready = frame; Call(b, "OnEnable"); }
            else if (b.on) { b.on = false; Call(b, "OnDisable"); }
        }
        internal static void Sleep(GameObject g)
        {
            foreach (var c in g.comps.ToArray())
                if (c is MonoBehaviour b) { Enable(b, false); b.StopAllCoroutines(); }
            foreach (var k in g.tr.kids.ToArray()) Sleep(k.go);
        }

        internal static void Kill(Object o)
        {
            if (o.destroyed) return;
            // A Transform is removed like any other component here; Unity refuses to destroy a
            // Transform component and logs an error.
            if (o is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    Enable(b, false);
                    b.StopAllCoroutines();
                    if (b.awoken) Call(b, "OnDestroy");
                }
                c.destroyed = true;
                c.go.comps.Remove(c);
                all.Remove(c as MonoBehaviour);
                return;
            }
            if (o is not GameObject g) { o.destroyed = true; return; }
            var tree = Tree(g).ToList();
            foreach (var x in tree) x.dying = true;
            Sleep(g);
            foreach (var x in tree)
                foreach (var b in x.comps.OfType<MonoBehaviour>().ToArray())
                    if (b.awoken) Call(b, "OnDestroy");
            foreach (var x in tree)
            {
                x.destroyed = true;
                foreach (var k in x.comps) k.destroyed = true;
            }
            if (g.tr.p is null) roots.Remove(g); else g.tr.p.kids.Remove(g.tr);
            all.RemoveAll(b => b.destroyed);
        }

        internal static Coroutine Run(MonoBehaviour b, IEnumerator e, string name)
        {
            if (!b.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + b.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { e = e, name = name };
            b.cos.RemoveAll(x => x.done);
            b.cos.Add(c);
            cos.Add(c);
            Step(c);
            return c;
        }
        static void Step(Coroutine c)
        {
            try
            {
                if (c.e.MoveNext())
                {
                    c.at = frame;
                    // Only WaitForSeconds delays a coroutine; any other yielded value, a nested
                    // Coroutine or IEnumerator included, resumes next frame, whereas Unity waits
                    // for a yielded Coroutine to finish.
                    c.until = c.e.Current is WaitForSeconds w ? now + w.s : 0;
                    return;
                }
            }
            catch (Exception x) { Debug.LogException(x); }
            c.done = true;
        }

        internal static GameObject Clone(GameObject s, Dictionary<Object, Object> map)
        {
            var g = new GameObject(s.name) { tag = s.tag, self = s.self };
            map[s] = g;
            map[s.tr] = g.tr;
            g.tr.localPosition = s.tr.localPosition;
            g.tr.localScale = s.tr.localScale;
            g.tr.rotation = s.tr.rotation;
            foreach (var c in s.comps)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                map[c] = n;
            }
            foreach (var k in s.tr.kids) Clone(k.go, map).tr.Link(g.tr);
            return g;
        }

        internal static void CopyFields(Component s, Component d, Dictionary<Object, Object> map)
        {
            for (var t = s.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var ft = f.FieldType;
                    // Fields of [Serializable] class types are not copied and keep what the new
                    // instance's constructor set; Unity's Instantiate copies them as well.
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly
                        && (ft.IsValueType || ft == typeof(string) || ft.IsArray || typeof(Object).IsAssignableFrom(ft)
                            || typeof(UnityEventBase).IsAssignableFrom(ft) || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)))
                        f.SetValue(d, Remap(f.GetValue(s), map));
                }
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o: return map.TryGetValue(o, out var n) ? n : o;
                case UnityEventBase e: return e.Copy();
                case IList l:
                    var a = v as Array;
                    var c = a is not null ? (IList)a.Clone() : (IList)Activator.CreateInstance(v.GetType());
                    for (int i = 0; i < l.Count; i++)
                        if (a is not null) c[i] = Remap(l[i], map); else c.Add(Remap(l[i], map));
                    return c;
                default: return v;
            }
        }
    }
}
