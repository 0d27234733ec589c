// Stand-in for UnityEngine.Transform and RectTransform (Unity engine): parent/children, local and world position, rotation, scale.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        Transform par;
        List<Transform> kids = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        internal Transform() { }

        public Transform parent { get => par; set => SetParent(value); }
        public Transform root { get { var t = this; while (t.par != null) t = t.par; return t; } }
        public int childCount => kids.Count;
        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
        /// throws its own out-of-bounds exception.
        /// </summary>
        public Transform GetChild(int index) => kids[index];
        internal List<Transform> Children() => new List<Transform>(kids);

        public Transform FindChild(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                t = t.kids.Find(k => k.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var m = Matrix4x4.TRS(localPosition, localRotation, localScale);
                return par == null ? m : par.localToWorldMatrix * m;
            }
        }
        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        public Vector3 position
        {
            get => par == null ? localPosition : par.localToWorldMatrix.MultiplyPoint(localPosition);
            set => localPosition = par == null ? value : par.worldToLocalMatrix.MultiplyPoint(value);
        }
        public Quaternion rotation
        {
            get => par == null ? localRotation : par.rotation * localRotation;
            set => localRotation = par == null ? value : Quaternion.Inverse(par.rotation) * value;
        }
        internal Vector3 lossyScale => par == null ? localScale : Vector3.Scale(par.lossyScale, localScale);

        public void Translate(Vector3 translation) => position += rotation * translation;
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == par) return;
            for (var t = p; t != null; t = t.par) if (t == this) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            par?.kids.Remove(this);
            par = p;
            p?.kids.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (p != null && !p.gameObject.inScene && gameObject.inScene) Engine.Unscene(gameObject);
            Engine.ActiveChanged(gameObject, was);
        }
        static float Div(float a, float b) => b == 0f ? a : a / b;

        internal void Detach() { par?.kids.Remove(this); par = null; }

        internal void MoveTo(Transform t)
        {
            t.localPosition = localPosition; t.localRotation = localRotation; t.localScale = localScale;
            t.par = par;
            if (par != null) par.kids[par.kids.IndexOf(this)] = t;
            t.kids = kids;
            foreach (var k in kids) k.par = t;
            kids = new List<Transform>();
            par = null;
            destroyed = true;
        }
    }

    public class RectTransform : Transform
    {
        internal RectTransform() { }
    }
}
