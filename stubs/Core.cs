// Stand-in for the Unity engine's core: UnityEngine.Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour, coroutines (YieldInstruction, WaitForSeconds, Coroutine), Time, the scripting attributes, and the
// player's frame loop (EngineHost) (plain, for running the game's scripts on .NET).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int id = ++nextId;
        string objectName = "";
        internal bool destroyed;

        public string name
        {
            get => this is Component c ? c.gameObject.objectName : objectName;
            set { if (this is Component c) c.gameObject.objectName = value; else objectName = value; }
        }

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
        public override int GetHashCode() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => EngineHost.Clone(original, null, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => EngineHost.Clone(original, parent, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (!Dead(obj))
                EngineHost.pendingDestroy.Add(obj);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefabRoot;
        bool active = true;

        public Transform transform { get; }
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool outsideScene)
        {
            this.name = name;
            isPrefabRoot = outsideScene;
            transform = new Transform();
            transform.go = this;
            components.Add(transform);
            if (!outsideScene)
                EngineHost.roots.Add(transform);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal bool InScene
        {
            get
            {
                Transform t = transform;
                while (t.parent != null)
                    t = t.parent;
                return !destroyed && !t.gameObject.isPrefabRoot;
            }
        }

        // In the scene and active, so its scripts get messages.
        internal bool Live => InScene && activeInHierarchy;

        public void SetActive(bool value)
        {
            if (active != value)
                EngineHost.ChangeActivation(this, () => active = value);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found)
                    return found;
            return default;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.requiredType != null && !req.requiredType.IsAbstract && GetComponent(req.requiredType) == null)
                    AddComponent(req.requiredType);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (Live)
                EngineHost.Wake(c);
            return c;
        }

        // The first active object in the scene with that name (or path "a/b").
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            foreach (GameObject g in EngineHost.SceneObjects())
            {
                if (!g.activeInHierarchy || g.name != parts[0])
                    continue;
                Transform t = parts.Length > 1 ? g.transform.Find(name.Substring(parts[0].Length + 1)) : g.transform;
                if (t != null && t.gameObject.activeInHierarchy)
                    return t.gameObject;
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined still gives a search here, and null when no object carries it;
        /// Unity throws an exception for a tag missing from its tag list.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            EngineHost.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }

        public T GetComponent<T>() => go.GetComponent<T>();

        // Called once when the component wakes in the scene (engine components only).
        internal virtual void OnEngineAwake() { }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool enabledValue = true;

        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value)
                    return;
                enabledValue = value;
                if (this is MonoBehaviour mb && awoken && go.Live)
                    EngineHost.Send(mb, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class Transform : Component
    {
        Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        internal Transform() { }

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value; }

        public Vector3 position
        {
            get => parentT == null ? localPos : parentT.TransformPoint(localPos);
            set => localPos = parentT == null ? value : parentT.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentT == null ? localRot : parentT.rotation * localRot;
            set => localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        public Vector3 lossyScale => parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl);

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x != 0f ? local.x / s.x : 0f, s.y != 0f ? local.y / s.y : 0f, s.z != 0f ? local.z / s.z : 0f);
        }

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        // worldPositionStays keeps the world pose; otherwise the local pose is kept.
        public void SetParent(Transform p, bool worldPositionStays)
        {
            for (Transform t = p; t != null; t = t.parentT)
                if (t == this)
                    throw new InvalidOperationException("Cannot parent a transform under itself.");
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            EngineHost.ChangeActivation(go, () => Attach(p));
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = parentT == null ? Vector3.one : parentT.lossyScale;
                localScl = new Vector3(ps.x != 0f ? scale.x / ps.x : 0f, ps.y != 0f ? scale.y / ps.y : 0f, ps.z != 0f ? scale.z / ps.z : 0f);
            }
        }

        // Re-links this transform without messages or pose changes.
        internal void Attach(Transform p)
        {
            if (parentT != null)
                parentT.children.Remove(this);
            else
                EngineHost.roots.Remove(this);
            parentT = p;
            if (p != null)
                p.children.Add(this);
            else if (!go.isPrefabRoot)
                EngineHost.roots.Add(this);
        }

        // A child by name, or a path of names "a/b/c" below this transform.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null)
                    return null;
            }
            return t;
        }

        public void Rotate(float x, float y, float z) => localRot = localRot * Quaternion.Euler(x, y, z);

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 0f)
                rotation = Quaternion.LookRotation(dir, worldUp);
        }
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);

        internal void CopyLocal(Transform from)
        {
            localPos = from.localPos;
            localRot = from.localRot;
            localScl = from.localScl;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine, null);

        // Starts the method of that name (any visibility) that returns an IEnumerator.
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = EngineHost.FindMethod(GetType(), methodName, 0);
            if (m == null)
            {
                Debug.Log("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Begin((IEnumerator)m.Invoke(this, null), methodName);
        }

        Coroutine Begin(IEnumerator routine, string methodName)
        {
            if (!go.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(routine, methodName);
            coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in coroutines.Where(c => c.methodName == methodName).ToList())
                c.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines.ToList())
                c.Stop();
        }

        // Resumes the coroutines whose wait is over (once a frame, after Update).
        internal void ResumeCoroutines()
        {
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && c.Ready)
                    c.Step();
            coroutines.RemoveAll(c => c.done);
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly string methodName;
        internal bool done;
        double resumeAt;
        Coroutine waitFor;
        int lastFrame = -1;

        internal Coroutine(IEnumerator routine, string methodName)
        {
            stack.Push(routine);
            this.methodName = methodName;
        }

        internal bool Ready => lastFrame != EngineHost.frameCount && Time.now + 1e-6 >= resumeAt && (waitFor == null || waitFor.done);

        internal void Stop()
        {
            done = true;
            stack.Clear();
        }

        // Runs the routine up to its next yield.
        internal void Step()
        {
            lastFrame = EngineHost.frameCount;
            waitFor = null;
            while (!done)
            {
                if (stack.Count == 0)
                {
                    done = true;
                    return;
                }
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    EngineHost.LogException(e);
                    Stop();
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                if (y is WaitForSeconds w)
                    resumeAt = Time.now + w.seconds;
                else if (y is Coroutine c)
                    waitFor = c;
                return;
            }
        }
    }

    public static class Time
    {
        internal static double now, fixedNow;
        internal static bool inFixedStep;
        static float frameDelta;

        // The scaled time of this frame (the fixed step inside FixedUpdate and the physics messages).
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;

        internal static void BeginFrame(float unscaled)
        {
            frameDelta = unscaled * timeScale;
            now += frameDelta;
        }

        internal static void Reset()
        {
            now = fixedNow = 0;
            frameDelta = 0f;
            inFixedStep = false;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type requiredType;
        public RequireComponent(Type requiredComponent) { requiredType = requiredComponent; }
    }

    // The player's part: the scene, the frame loop, and the host's controls.
    public static class EngineHost
    {
        public static float FrameTime = 1f / 30f;

        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<GameObject> prefabs = new List<GameObject>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static int frameCount;

        public static void Reset()
        {
            foreach (GameObject g in SceneObjects().Concat(prefabs.SelectMany(Tree)).ToList())
            {
                foreach (Component c in g.components)
                    c.destroyed = true;
                g.destroyed = true;
            }
            roots.Clear();
            prefabs.Clear();
            pendingDestroy.Clear();
            frameCount = 0;
            Time.Reset();
            Input.HostReset();
            Physics.Reset();
            PlayerPrefs.Drop();
            Social.Reset();
        }

        public static GameObject NewPrefab(string name)
        {
            GameObject g = new GameObject(name, true);
            prefabs.Add(g);
            return g;
        }

        // Every live object of the scene: each root, then its children depth first.
        public static IEnumerable<GameObject> SceneObjects() => roots.ToList().Where(r => !r.destroyed).SelectMany(r => Tree(r.gameObject));

        internal static IEnumerable<GameObject> Tree(GameObject g)
        {
            yield return g;
            foreach (Transform c in g.transform.children.ToList())
                foreach (GameObject d in Tree(c.gameObject))
                    yield return d;
        }

        internal static IEnumerable<T> SceneComponents<T>() => SceneObjects().SelectMany(g => g.components.OfType<T>().ToList());

        public static void Run(float seconds)
        {
            for (double t = 0; t < seconds - 1e-6; t += FrameTime)
                Frame();
        }

        public static void Frame()
        {
            frameCount++;
            Input.BeginFrame();
            Time.BeginFrame(FrameTime);
            List<MonoBehaviour> scripts = SceneComponents<MonoBehaviour>().ToList();

            foreach (MonoBehaviour mb in scripts)
                if (!mb.destroyed && mb.awoken && !mb.started && mb.enabled && mb.go.Live)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }

            while (Time.fixedNow + Time.fixedDeltaTime <= Time.now + 1e-7)
            {
                Time.fixedNow += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try
                {
                    Each(scripts, "FixedUpdate");
                    Physics.Step(Time.fixedDeltaTime);
                }
                finally
                {
                    Time.inFixedStep = false;
                }
            }

            Each(scripts, "Update");
            foreach (MonoBehaviour mb in scripts)
                if (!mb.destroyed && mb.go.Live)
                    mb.ResumeCoroutines();
            foreach (Animator a in SceneComponents<Animator>().ToList())
                if (!a.destroyed && a.enabled && a.go.Live)
                    a.Advance(Time.deltaTime);
            Each(scripts, "LateUpdate");
            foreach (AudioSource s in SceneComponents<AudioSource>().ToList())
                s.Advance(FrameTime);
            DestroyPending();
        }

        static void Each(List<MonoBehaviour> scripts, string message)
        {
            foreach (MonoBehaviour mb in scripts)
                if (!mb.destroyed && mb.started && mb.enabled && mb.go.Live)
                    Send(mb, message);
        }

        internal static void Wake(Component c)
        {
            if (c.awoken)
                return;
            c.awoken = true;
            if (c is MonoBehaviour mb)
            {
                Send(mb, "Awake");
                if (mb.enabled && mb.go.Live && !mb.destroyed)
                    Send(mb, "OnEnable");
            }
            else
                c.OnEngineAwake();
        }

        // Runs a change (activation or parent) and sends Awake/OnEnable/OnDisable to the scripts whose object went
        // live or stopped being live by it.
        internal static void ChangeActivation(GameObject g, Action change)
        {
            List<GameObject> tree = Tree(g).ToList();
            List<bool> before = tree.Select(o => o.Live).ToList();
            change();
            for (int i = 0; i < tree.Count; i++)
            {
                bool now = tree[i].Live;
                if (now == before[i])
                    continue;
                foreach (Component c in tree[i].components.ToList())
                {
                    if (now && !c.awoken)
                        Wake(c);
                    else if (c is MonoBehaviour mb && mb.awoken)
                    {
                        if (!now)
                            mb.StopAllCoroutines();
                        if (mb.enabled)
                            Send(mb, now ? "OnEnable" : "OnDisable");
                    }
                }
            }
        }

        static void DestroyPending()
        {
            while (pendingDestroy.Count > 0)
            {
                List<Object> batch = pendingDestroy.ToList();
                pendingDestroy.Clear();
                foreach (Object o in batch)
                {
                    if (o.destroyed)
                        continue;
                    if (o is GameObject g)
                    {
                        List<GameObject> tree = Tree(g).ToList();
                        foreach (GameObject d in tree)
                            foreach (Component c in d.components.ToList())
                                Retire(c);
                        g.transform.Attach(null);
                        roots.Remove(g.transform);
                        foreach (GameObject d in tree)
                            d.destroyed = true;
                    }
                    else if (o is Component c && !(o is Transform))
                    {
                        Retire(c);
                        c.go.components.Remove(c);
                    }
                    else if (!(o is Transform))
                        o.destroyed = true;
                }
            }
        }

        static void Retire(Component c)
        {
            if (c is MonoBehaviour mb && mb.awoken)
            {
                mb.StopAllCoroutines();
                if (mb.enabled && mb.go.Live)
                    Send(mb, "OnDisable");
                Send(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        // The method of that name declared on the type or its bases (public or not) taking `args` parameters.
        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out MethodInfo found))
                return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
            return methods[(type, name, args)] = found;
        }

        // Sends a message to a script, if it defines it; an exception is logged and the game goes on, as in the player.
        internal static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), message, args.Length);
            if (m == null && args.Length > 0)
            {
                m = FindMethod(mb.GetType(), message, 0);
                args = new object[0];
            }
            if (m == null)
                return;
            try
            {
                object result = m.Invoke(mb, args);
                if (result is IEnumerator routine && message == "Start")
                    mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
        }

        internal static void LogException(Exception e) => Console.Error.WriteLine(e);

        // Instantiate: copies the hierarchy of a GameObject (or of a component's GameObject) with its components and
        // their serialized fields, references into the copied hierarchy pointing at the copy.
        internal static Object Clone(Object original, Transform parent, Vector3 pos, Quaternion rot)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original is Component comp ? comp.gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c.GetType(), c, pair.Value, map, 0);

            Transform t = copy.transform;
            copy.isPrefabRoot = false;
            t.Attach(parent);
            t.position = pos;
            t.rotation = rot;
            if (copy.InScene)
                foreach (GameObject g in Tree(copy).ToList())
                    if (g.Live)
                        foreach (Component c in g.components.ToList())
                            Wake(c);
            return original is Component ? map[original] : copy;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(source.name, true);
            g.tag = source.tag;
            g.layer = source.layer;
            g.SetActive(source.activeSelf);
            g.transform.CopyLocal(source.transform);
            map[source] = g;
            map[source.transform] = g.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform)
                    continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.go = g;
                g.components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject cg = CloneTree(child.gameObject, map);
                cg.isPrefabRoot = false;
                cg.transform.Attach(g.transform);
            }
            return g;
        }

        static bool IsSerialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType);

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (t.IsArray)
                return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializable(t.GetGenericArguments()[0]);
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly)
                return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType
                && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
        }

        static void CopyFields(Type type, object from, object to, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f))
                        f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, depth));
        }

        // A serialized value as the copy gets it: by value, with object references remapped into the copy.
        static object CopyValue(object v, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type))
                return v is Object o && map.TryGetValue(o, out Object mapped) ? mapped : v;
            if (type.IsPrimitive || type.IsEnum || (type.IsValueType && type.Assembly == typeof(Object).Assembly))
                return v;
            if (type == typeof(string))
                return v ?? "";
            if (type.IsArray)
            {
                Array a = (Array)v ?? Array.CreateInstance(type.GetElementType(), 0);
                Array r = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    r.SetValue(CopyValue(a.GetValue(i), type.GetElementType(), map, depth + 1), i);
                return r;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                if (v != null)
                    foreach (object item in (IList)v)
                        list.Add(CopyValue(item, type.GetGenericArguments()[0], map, depth + 1));
                return list;
            }
            if (depth > 10)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            object copy = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            if (v != null)
                CopyFields(type, v, copy, map, depth + 1);
            return copy;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        // Draws in the editor's scene view only; the player shows nothing.
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }
}
