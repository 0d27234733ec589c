// Stand-in for UnityEngine.Object (Unity engine): name, Destroy, Instantiate, Find, and "a destroyed object equals null".
using System;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objName;

        public Object() { }

        /// <summary>
        /// A destroyed object still gives its name here; Unity throws when the name of a destroyed
        /// object is read.
        /// </summary>
        public virtual string name { get => objName ?? ""; set => objName = value; }

        internal Object CloneRaw() => (Object)MemberwiseClone();

        public override string ToString() => name + " (" + GetType().Name + ")";

        static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u ? ReferenceEquals(this, u) : o == null && !Alive(this);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj) => Engine.Destroy(obj, false);
        public static void DestroyImmediate(Object obj) => Engine.Destroy(obj, true);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Unity applies DontDestroyOnLoad only to root objects and warns otherwise; this stub
            // marks the root of whatever object it is given.
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (var o in Engine.Find(type)) return o;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T c = (T)Engine.Clone(original, null, true);
            Transform t = (c as GameObject)?.transform ?? (c as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            Engine.Wake(c);
            return c;
        }
    }
}
