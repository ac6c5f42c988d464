// Stand-in for the Unity player loop: scene roots, Awake/Start/Update/FixedUpdate/LateUpdate/OnGUI, coroutines in
// game time, deferred Destroy, SendMessage by reflection, trigger contacts and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float resumeTime;
        internal int resumeFrame;
        internal Coroutine waitFor;
        internal bool done;
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static bool buildingTemplate;
        internal static string pendingLevel;
        static readonly HashSet<Component> awake = new HashSet<Component>(), started = new HashSet<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<float, Object>> destroyQueue = new List<KeyValuePair<float, Object>>();
        static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<string, int> levels = new Dictionary<string, int>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return roots.ToList().SelectMany(r => r.transform.Tree()).Select(t => t.gameObject).Where(g => !g.destroyed);
        }

        internal static Type FindType(string name)
        {
            if (!types.TryGetValue(name, out Type t))
                types[name] = t = typeof(Engine).Assembly.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
            if (t == null) throw new ArgumentException("Unknown component type " + name);
            return t;
        }

        internal static MethodInfo FindMethod(Type type, string name, object arg)
        {
            MethodInfo best = null;
            for (Type t = type; t != null && best == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) return m;
                    if (ps.Length == 0) best = m;
                    else if (ps.Length == 1 && best == null && arg == null) best = m;
                }
            return best;
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Console.Error.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        /// <summary>Calls a method by name on one component, as the engine calls messages; false when it has none.</summary>
        internal static bool Call(Component c, string name, object arg = null)
        {
            MethodInfo m = FindMethod(c.GetType(), name, arg);
            if (m == null) return false;
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                object result = m.Invoke(c, ps.Length == 0 ? null : new[] { arg ?? (ps[0].HasDefaultValue ? ps[0].DefaultValue : null) });
                if (result is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, null);
            }
            catch (Exception e) { Report(e); }
            return true;
        }

        internal static bool Send(GameObject go, string name, object arg, bool activeOnly)
        {
            if (go == null || (activeOnly && !go.activeInHierarchy)) return false;
            bool found = false;
            foreach (Component c in go.components.ToList())
                if (c is MonoBehaviour && !c.destroyed) found |= Call(c, name, arg);
            return found;
        }

        internal static bool IsAwake(Component c) { return awake.Contains(c); }

        internal static void Awaken(Component c)
        {
            if (!awake.Add(c)) return;
            if (!(c is MonoBehaviour)) return;
            Call(c, "Awake");
            if (((Behaviour)c).enabled && c.gameObject.activeInHierarchy) Call(c, "OnEnable");
            Call(c, "Main");
        }

        internal static void Activated(GameObject go)
        {
            if (!go.inScene) return;
            foreach (Transform t in go.transform.Tree().ToList())
                if (t.gameObject.activeInHierarchy)
                    foreach (Component c in t.gameObject.components.ToList())
                    {
                        if (!awake.Contains(c)) Awaken(c);
                        else if (c is MonoBehaviour b && b.enabled) Call(c, "OnEnable");
                    }
        }

        internal static void Deactivated(GameObject go)
        {
            foreach (Transform t in go.transform.Tree().ToList())
                foreach (Component c in t.gameObject.components)
                    if (c is MonoBehaviour b && awake.Contains(c))
                    {
                        StopCoroutines(b, x => true);
                        if (b.enabled) Call(c, "OnDisable");
                    }
        }

        internal static void SetInScene(GameObject go, bool scene)
        {
            foreach (Transform t in go.transform.Tree()) t.gameObject.inScene = scene;
        }

        // Coroutines: the first step runs at once; the rest resume after Update in game time.
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine { owner = owner, methodName = methodName };
            c.stack.Push(routine);
            if (!owner.gameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!"); c.done = true; return c; }
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == owner && which(c)).ToList()) Finish(c);
        }

        static void Finish(Coroutine c) { c.done = true; coroutines.Remove(c); }

        static void Step(Coroutine c)
        {
            c.resumeFrame = Time.frameCount + 1;
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); Finish(c); return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); return; }
                    if (top is CustomYieldInstruction) { c.resumeTime = 0; return; }
                    continue;
                }
                if (top is CustomYieldInstruction) { c.resumeTime = 0; return; }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.waitFor = y as Coroutine;
                c.resumeTime = y is WaitForSeconds w && w.seconds > 0 ? Time.time + w.seconds : 0;
                return;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done) continue;
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy) { Finish(c); continue; }
                if (c.waitFor != null && !c.waitFor.done) continue;
                if (c.resumeTime > Time.time + 1e-4f || Time.frameCount < c.resumeFrame) continue;
                c.waitFor = null;
                Step(c);
            }
        }

        // Destroy takes effect at the end of the frame.
        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            destroyQueue.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (Transform t in go.transform.Tree().Reverse().ToList())
                    foreach (Component c in t.gameObject.components.ToList()) Remove(c);
                foreach (Transform t in go.transform.Tree().ToList()) t.gameObject.destroyed = true;
                if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
                roots.Remove(go);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform here destroys its whole game object; Unity refuses and
                // logs an error instead.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                Remove(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Remove(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour b)
            {
                if (awake.Contains(c) && c.gameObject.activeInHierarchy && b.enabled) Call(c, "OnDisable");
                StopCoroutines(b, x => true);
                if (awake.Contains(c)) Call(c, "OnDestroy");
            }
            awake.Remove(c);
            started.Remove(c);
            c.destroyed = true;
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            return SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
        }

        static void Each(IEnumerable<MonoBehaviour> list, string message)
        {
            foreach (MonoBehaviour b in list)
                if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy && started.Contains(b)) Call(b, message);
        }

        /// <summary>Runs one frame of the player loop.</summary>
        internal static void Frame()
        {
            Time.Advance();
            foreach (MonoBehaviour b in Live())
                if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy && awake.Contains(b) && started.Add(b)) Call(b, "Start");
            List<MonoBehaviour> live = Live().ToList();
            // FixedUpdate runs exactly once per frame here, at the same fixed 1/30 s step as
            // Update; Unity runs it zero or more times per frame on its own fixed timestep.
            Each(live, "FixedUpdate");
            Triggers();
            Each(live, "Update");
            RunCoroutines();
            Each(Live(), "LateUpdate");
            GUI.texts.Clear();
            Each(Live(), "OnGUI");
            foreach (var d in destroyQueue.Where(d => d.Key <= Time.time + 1e-4f).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.Value);
            }
            Input.EndFrame();
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                if (ViewFile.Resolve(Application.dataPath + "/Scenes", level + ".view") == null) Debug.LogError("Level '" + level + "' couldn't be loaded");
                else Load(level);
            }
        }

        // Trigger contacts, as the physics engine reports them: at least one side a trigger, one a rigidbody.
        static void Triggers()
        {
            // Only OnTriggerEnter is sent here, once when a pair first overlaps; Unity also sends
            // OnTriggerStay while they overlap and OnTriggerExit when they part. The rigidbody is
            // looked up only on the collider's own object, and overlap uses the box test of
            // Collider.Overlaps.
            List<Collider> all = SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider a in all.Where(c => c.GetComponent<Rigidbody>() != null))
                foreach (Collider b in all)
                    if (a != b && a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger) && a.Overlaps(b)) now.Add((a, b));
            foreach (var p in now)
                if (!contacts.Contains(p))
                {
                    Send(p.Item1.gameObject, "OnTriggerEnter", p.Item2, true);
                    Send(p.Item2.gameObject, "OnTriggerEnter", p.Item1, true);
                }
            contacts.Clear();
            contacts.UnionWith(now);
        }

        /// <summary>Replaces the scene: every root not kept is destroyed, the scene's view file is built and woken.</summary>
        internal static void Load(string level)
        {
            foreach (GameObject go in roots.Where(r => !r.keep).ToList()) DestroyNow(go);
            foreach (var d in destroyQueue.ToList()) if (d.Value == null) destroyQueue.Remove(d);
            // Level numbers are handed out in the order levels are first loaded in this run,
            // starting at 0, and OnLevelWasLoaded receives that number; Unity passes the scene's
            // build index.
            if (!levels.ContainsKey(level)) levels[level] = levels.Count;
            Application.loadedLevelName = level;
            List<GameObject> built = ViewFile.Build(ViewFile.ScenePath(level), true);
            foreach (GameObject go in built) Activated(go);
            foreach (GameObject go in roots.ToList()) foreach (Transform t in go.transform.Tree().ToList()) Send(t.gameObject, "OnLevelWasLoaded", levels[level], true);
        }
    }
}
