// Stand-in for Unity's player loop (Unity engine): object registry, lifecycle messages, Invoke timers, coroutines, destroy and clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Object> doomed = new List<Object>();
        internal static bool makingPrefab, loading, inStep, endOfFrame;

        internal class InvokeEntry { public MonoBehaviour owner; public string method; public double due; public float rate; }

        // ---- messages ----
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static MethodInfo Method(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out var m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                foreach (var mi in t.GetMethods(All))
                    if (mi.Name == name && mi.GetParameters().Length == args && !mi.IsGenericMethodDefinition) { m = mi; break; }
            return methods[(type, name, args)] = m;
        }

        // Calls a method by name (public or private), with one argument when given; returns its result.
        internal static object Call(object target, string name, object arg)
        {
            MethodInfo m = arg == null ? Method(target.GetType(), name, 0) : null;
            object[] args = null;
            if (m == null)
            {
                m = Method(target.GetType(), name, 1);
                if (m == null) { m = Method(target.GetType(), name, 0); return m == null ? null : Call(target, name, null); }
                Type pt = m.GetParameters()[0].ParameterType;
                if (arg != null && !pt.IsInstanceOfType(arg))
                    try { arg = pt.IsEnum ? Enum.ToObject(pt, arg) : Convert.ChangeType(arg, pt); } catch (Exception) { return null; }
                args = new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            }
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); return null; }
        }

        // Logged as Unity does, and the frame goes on; the trace stops where the stand-in's reflection call begins.
        internal static void Report(Exception e)
        {
            string trace = e.StackTrace ?? "";
            int cut = trace.IndexOf("   at System.Reflection.", StringComparison.Ordinal);
            int stub = trace.IndexOf("   at InvokeStub_", StringComparison.Ordinal);
            if (stub >= 0 && (cut < 0 || stub < cut)) cut = stub;
            Debug.LogError(e.GetType().FullName + ": " + e.Message + "\n" + (cut >= 0 ? trace.Substring(0, cut) : trace).TrimEnd());
        }

        // ---- lifecycle ----
        internal static bool Live(Component c) => !c.destroyed && c.go != null && !c.go.destroyed;

        internal static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour mb) || !Live(mb)) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake", null); }
            if (mb.enabled && !mb.enableSent && Live(mb) && mb.go.activeInHierarchy) { mb.enableSent = true; Call(mb, "OnEnable", null); }
        }

        static void Sleep(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            StopRoutines(r => r.owner == mb);
            if (mb.enableSent) { mb.enableSent = false; Call(mb, "OnDisable", null); }
        }

        // Awake/OnEnable for every component of an active hierarchy (after a clone or a scene build).
        internal static void Wake(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            if (go == null || !go.inScene || loading || !go.activeInHierarchy) return;
            Walk(go, g => { foreach (var c in g.components.ToArray()) Awaken(c); });
        }

        // The object and its descendants that share its active state (inactive children stay as they are).
        static void Walk(GameObject go, Action<GameObject> act, bool root = true)
        {
            if (!root && !go.activeSelf) return;
            act(go);
            foreach (Transform t in go.transform.Children()) Walk(t.gameObject, act, false);
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was == now || !go.inScene || loading) return;
            Walk(go, g => { foreach (var c in g.components.ToArray()) if (now) Awaken(c); else Sleep(c); });
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || b.go == null || !b.go.inScene || loading || !b.go.activeInHierarchy) return;
            if (mb.enabled) Awaken(mb);
            else if (mb.enableSent) { mb.enableSent = false; Call(mb, "OnDisable", null); }
        }

        internal static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (var c in go.components) if (c is MonoBehaviour mb && !mb.destroyed) list.Add(mb);
            return list;
        }

        internal static void RunStarts()
        {
            // Starts that bring more behaviours awake run in further passes, up to 100; Unity has
            // no such pass limit.
            for (int pass = 0; pass < 100; pass++)
            {
                var todo = Behaviours().FindAll(mb => mb.awoken && !mb.started && mb.enabled);
                if (todo.Count == 0) return;
                foreach (var mb in todo)
                {
                    if (mb.started || !Live(mb) || !mb.isActiveAndEnabled) continue;
                    mb.started = true;
                    if (Call(mb, "Start", null) is IEnumerator e) StartRoutine(mb, e, "Start");
                }
            }
        }

        internal static void Broadcast(string name, object arg = null, bool startedOnly = true)
        {
            foreach (var mb in Behaviours())
                if (Live(mb) && mb.go.activeInHierarchy && (!startedOnly || mb.started && mb.enabled)) Call(mb, name, arg);
        }

        // ---- finding ----
        internal static List<Object> Find(Type type)
        {
            var found = new List<Object>();
            foreach (var go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (var c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            return found;
        }

        internal static T[] Collect<T>(GameObject go, bool includeInactive)
        {
            var list = new List<T>();
            void Add(GameObject g)
            {
                if (!includeInactive && !g.activeInHierarchy) return;
                foreach (var c in g.components) if (!c.destroyed && c is T t) list.Add(t);
                foreach (Transform k in g.transform.Children()) Add(k.gameObject);
            }
            Add(go);
            return list.ToArray();
        }

        internal static void Unscene(GameObject go)
        {
            go.inScene = false;
            objects.Remove(go);
            foreach (Transform t in go.transform.Children()) Unscene(t.gameObject);
        }

        // ---- destroy ----
        internal static void Destroy(Object obj, bool now)
        {
            if (obj == null) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
            if (!now) { if (!doomed.Contains(obj)) doomed.Add(obj); return; }
            if (obj is GameObject go)
            {
                go.transform.Detach();
                Kill(go);
            }
            else if (obj is Component c)
            {
                Sleep(c);
                if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy", null);
                c.destroyed = true;
                c.go?.components.Remove(c);
                invokes.RemoveAll(i => i.owner == c);
            }
            else obj.destroyed = true;
        }

        static void Kill(GameObject go)
        {
            if (go.destroyed) return;
            foreach (var c in go.components.ToArray()) Sleep(c);
            foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy", null);
            go.destroyed = true;
            objects.Remove(go);
            foreach (var c in go.components) { c.destroyed = true; if (c is MonoBehaviour mb) invokes.RemoveAll(i => i.owner == mb); }
            foreach (Transform t in go.transform.Children()) Kill(t.gameObject);
        }

        internal static void FlushDestroys()
        {
            while (doomed.Count > 0)
            {
                var list = doomed.ToArray();
                doomed.Clear();
                foreach (var o in list) if (o) Destroy(o, true);
            }
        }

        // ---- invoke ----
        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate) =>
            invokes.Add(new InvokeEntry { owner = mb, method = method, due = Time.timeD + time, rate = rate });

        internal static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (!invokes.Contains(i)) continue;
                if (!Live(i.owner)) { invokes.Remove(i); continue; }
                if (Time.timeD + 1e-6 < i.due) continue;
                if (i.rate > 0f) i.due += i.rate; else invokes.Remove(i);
                if (Method(i.owner.GetType(), i.method, 0) == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                else Call(i.owner, i.method, null);
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (!Live(mb) || !mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(mb, routine, method);
            routines.Add(c);
            c.Advance();
            return c;
        }

        internal static void StopRoutines(Predicate<Coroutine> which)
        {
            foreach (var c in routines.ToArray()) if (which(c)) { c.done = true; routines.Remove(c); }
        }

        internal static void RunRoutines(bool eof)
        {
            endOfFrame = eof;
            foreach (var c in routines.ToArray())
            {
                if (c.done) continue;
                if (!Live(c.owner) || !c.owner.go.activeInHierarchy) { c.done = true; routines.Remove(c); continue; }
                if (c.Ready(eof)) c.Advance();
            }
            endOfFrame = false;
        }

        // ---- clone ----
        internal static Object Clone(Object original, Transform parent, bool noWake = false)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var copy = original.CloneRaw();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>();
            var pairs = new List<(Component, Component)>();
            GameObject Copy(GameObject g, Transform under)
            {
                var n = new GameObject(g.name) { layer = g.layer };
                map[g] = n;
                if (g.transform is RectTransform) n.AddComponent(typeof(RectTransform));
                map[g.transform] = n.transform;
                n.transform.localPosition = g.transform.localPosition;
                n.transform.localRotation = g.transform.localRotation;
                n.transform.localScale = g.transform.localScale;
                if (under != null) n.transform.SetParent(under, false);
                if (!g.activeSelf) n.Deactivated();
                foreach (var c in g.components)
                {
                    if (c is Transform || c.destroyed) continue;
                    var k = (Component)Activator.CreateInstance(c.GetType(), true);
                    n.Attach(k);
                    if (c is Behaviour b) ((Behaviour)k).enabled = b.enabled;
                    map[c] = k;
                    pairs.Add((c, k));
                }
                foreach (Transform t in g.transform.Children()) Copy(t.gameObject, n.transform);
                return n;
            }
            bool was = loading;
            loading = true;
            GameObject root = Copy(src, null);
            root.name = src.name + "(Clone)";
            foreach (var (from, to) in pairs) Fields.Copy(from, to, map);
            if (parent != null) root.transform.SetParent(parent, false);
            loading = was;
            if (!noWake && !loading) Wake(root);
            return (Object)map[original];
        }
    }
}
