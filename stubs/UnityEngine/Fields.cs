// Stand-in for Unity's serialization (Unity engine): serialized fields, cloning them on Instantiate, blank scene references, JsonUtility-style data files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Fields
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly engine = typeof(Object).Assembly;
        static readonly Type[] roots = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(ScriptableObject), typeof(ValueType) };

        internal static bool IsEngine(Type t) => t.Assembly == engine;

        static bool Serialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType) &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        static bool Plain(Type t) =>
            t.IsDefined(typeof(SerializableAttribute), false) && !t.IsPrimitive && !t.IsEnum && t != typeof(string) &&
            !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface &&
            (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null);

        // Instance fields from the type down to (not including) the engine's base classes; all of them, or the serialized ones.
        internal static List<FieldInfo> Of(Type type, bool serializedOnly)
        {
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && Array.IndexOf(roots, t) < 0; t = t.BaseType)
                foreach (var f in t.GetFields(All))
                    if (!f.IsStatic && (serializedOnly ? Serialized(f) || t.IsValueType && f.IsPublic : !f.IsInitOnly)) list.Add(f);
            return list;
        }

        // ---- Instantiate: copy serialized fields (every field of an engine type), pointing references at the clones ----
        internal static void Copy(object from, object to, Dictionary<object, object> map, int depth = 0)
        {
            bool all = IsEngine(from.GetType());
            foreach (var f in Of(from.GetType(), !all))
                if (Value(f.GetValue(from), map, depth, out object v)) f.SetValue(to, v);
        }

        static bool Value(object v, Dictionary<object, object> map, int depth, out object result)
        {
            result = v;
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return true;
            if (v is Object o) { if (map.TryGetValue(o, out var m)) result = m; return true; }
            Type t = v.GetType();
            if (v is Array a)
            {
                var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Value(a.GetValue(i), map, depth, out var e) ? e : a.GetValue(i), i);
                result = copy;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) list.Add(Value(x, map, depth, out var e) ? e : x);
                result = list;
                return true;
            }
            if (Plain(t) && depth < 10)
            {
                result = Activator.CreateInstance(t, true);
                Copy(v, result, map, depth + 1);
                return true;
            }
            return t.IsValueType;
        }

        // ---- blank scene objects ----
        internal static void FillScene(List<GameObject> made)
        {
            var shared = new Dictionary<Type, Component>();
            var queue = new Queue<(Component, int)>();
            foreach (var go in made) foreach (var c in go.components) queue.Enqueue((c, 0));
            while (queue.Count > 0)
            {
                var (c, depth) = queue.Dequeue();
                if (!c.destroyed) Fill(c, 0, (ft, name) => Blank(ft, name, depth, shared, queue, made));
            }
        }

        static Object Blank(Type ft, string fieldName, int depth, Dictionary<Type, Component> shared, Queue<(Component, int)> queue, List<GameObject> made)
        {
            if (ft == typeof(GameObject)) return new GameObject(fieldName);
            if (ft.IsAbstract || ft.IsInterface || !typeof(Component).IsAssignableFrom(ft)) return null;
            bool game = !IsEngine(ft);
            if (game)
            {
                if (shared.TryGetValue(ft, out var s) && s) return s;
                // This scene's own objects, or a live one kept from before (not one waiting hidden in a pool).
                foreach (var go in Engine.objects)
                    if (!go.destroyed && (go.activeInHierarchy || made.Contains(go)) && go.GetComponent(ft) is Component found) return shared[ft] = found;
            }
            else if (depth >= 4) return null;
            var go2 = new GameObject(ft.Name);
            if (ft.Namespace == "UnityEngine.UI") go2.AddComponent(typeof(RectTransform));
            var c = go2.AddComponent(ft);
            if (game) shared[ft] = c;
            queue.Enqueue((c, depth + 1));
            return c;
        }

        // Gives the null serialized fields of an object what Unity's loading would: empty arrays and lists, "", new plain objects, and (through blank) scene references.
        internal static void Fill(object target, int depth, Func<Type, string, Object> blank)
        {
            foreach (var f in Of(target.GetType(), true))
            {
                Type ft = f.FieldType;
                object v = f.GetValue(target);
                if (v == null)
                {
                    // Here an unset scene reference gets a new GameObject, a new component on its
                    // own object, or a live component of that game type already in the scene.
                    // Unity's loading leaves an unassigned reference null.
                    if (typeof(Object).IsAssignableFrom(ft)) v = blank?.Invoke(ft, f.Name);
                    else if (ft == typeof(string)) v = "";
                    else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                    else if (Plain(ft) && depth < 7) v = Activator.CreateInstance(ft, true);
                    if (v == null) continue;
                    if (!ft.IsValueType && Plain(ft)) Fill(v, depth + 1, blank);
                    f.SetValue(target, v);
                }
                else if (Plain(ft) && depth < 7)
                {
                    Fill(v, depth + 1, blank);
                    if (ft.IsValueType) f.SetValue(target, v);
                }
            }
        }

        // ---- data files written as JsonUtility writes them ----
        internal static void Read(object target, JsonElement json)
        {
            foreach (var f in Of(target.GetType(), true))
                if (json.TryGetProperty(f.Name, out var e))
                    try { f.SetValue(target, Convert(e, f.FieldType, f.GetValue(target))); }
                    catch (Exception ex) { Debug.LogError("Data field " + target.GetType().Name + "." + f.Name + ": " + ex.Message); }
            Fill(target, 0, null);
        }

        static object Convert(JsonElement e, Type t, object old)
        {
            if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return e.GetString();
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.Number ? e.GetInt32() != 0 : e.GetBoolean();
            // JsonUtility writes enums as numbers. This stub also accepts an enum written as its
            // name.
            if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : Enum.ToObject(t, e.GetInt64());
            if (t.IsPrimitive || t == typeof(decimal)) return System.Convert.ChangeType(e.GetDouble(), t);
            if (typeof(Object).IsAssignableFrom(t)) return old;
            if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = new List<object>();
                foreach (var x in e.EnumerateArray()) items.Add(Convert(x, et, null));
                if (t.IsArray)
                {
                    var a = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                    return a;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (var x in items) list.Add(x);
                return list;
            }
            if (e.ValueKind != JsonValueKind.Object) return old;
            object o = Activator.CreateInstance(t, true);
            Read(o, e);
            return o;
        }
    }
}
