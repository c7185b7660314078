// Stand-in for UnityEngine.Transform (Unity engine): the hierarchy with local and world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_lp;
        internal Quaternion m_lr = Quaternion.identity;
        internal Vector3 m_ls = Vector3.one;
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();

        protected internal Transform() { }

        public bool hasChanged { get; set; } = true;

        internal static Quaternion Norm(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (n < 1e-12f || float.IsNaN(n)) return Quaternion.identity;
            if (Math.Abs(n - 1f) < 1e-6f) return q;
            float s = 1f / (float)Math.Sqrt(n);
            return new Quaternion(q.x * s, q.y * s, q.z * s, q.w * s);
        }
        static float Div(float a, float b) => b == 0f ? 0f : a / b;
        internal static Vector3 DivScale(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));
        static Quaternion AxisAngle(float angle, Vector3 axis) => axis.sqrMagnitude < 1e-20f ? Quaternion.identity : Quaternion.AngleAxis(angle, axis.normalized);

        public Vector3 localPosition { get => m_lp; set { m_lp = value; hasChanged = true; } }
        public Quaternion localRotation { get => m_lr; set { m_lr = Norm(value); hasChanged = true; } }
        public Vector3 localScale { get => m_ls; set { m_ls = value; hasChanged = true; } }
        public Vector3 localEulerAngles { get => m_lr.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => (object)m_parent == null ? m_lp : m_parent.TransformPoint(m_lp);
            set => localPosition = (object)m_parent == null ? value : m_parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get { var q = m_lr; for (var p = m_parent; (object)p != null; p = p.m_parent) q = p.m_lr * q; return q; }
            set => localRotation = (object)m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * Norm(value);
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale
        {
            get { var s = m_ls; for (var p = m_parent; (object)p != null; p = p.m_parent) s = Vector3.Scale(p.m_ls, s); return s; }
        }

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

        public Matrix4x4 localToWorldMatrix
        {
            get { var m = Matrix4x4.TRS(m_lp, m_lr, m_ls); return (object)m_parent == null ? m : m_parent.localToWorldMatrix * m; }
        }
        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        public Vector3 TransformPoint(Vector3 position)
        {
            for (var t = this; (object)t != null; t = t.m_parent) position = t.m_lp + t.m_lr * Vector3.Scale(t.m_ls, position);
            return position;
        }
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
        public Vector3 InverseTransformPoint(Vector3 position)
        {
            if ((object)m_parent != null) position = m_parent.InverseTransformPoint(position);
            return DivScale(Quaternion.Inverse(m_lr) * (position - m_lp), m_ls);
        }
        public Vector3 InverseTransformPoint(float x, float y, float z) => InverseTransformPoint(new Vector3(x, y, z));
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
        public Vector3 TransformDirection(float x, float y, float z) => TransformDirection(new Vector3(x, y, z));
        public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;
        public Vector3 InverseTransformDirection(float x, float y, float z) => InverseTransformDirection(new Vector3(x, y, z));
        public Vector3 TransformVector(Vector3 vector)
        {
            for (var t = this; (object)t != null; t = t.m_parent) vector = t.m_lr * Vector3.Scale(t.m_ls, vector);
            return vector;
        }
        public Vector3 TransformVector(float x, float y, float z) => TransformVector(new Vector3(x, y, z));
        public Vector3 InverseTransformVector(Vector3 vector)
        {
            if ((object)m_parent != null) vector = m_parent.InverseTransformVector(vector);
            return DivScale(Quaternion.Inverse(m_lr) * vector, m_ls);
        }
        public Vector3 InverseTransformVector(float x, float y, float z) => InverseTransformVector(new Vector3(x, y, z));

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation) { this.position = position; this.rotation = rotation; }
        public void SetLocalPositionAndRotation(Vector3 localPosition, Quaternion localRotation) { this.localPosition = localPosition; this.localRotation = localRotation; }
        public void GetPositionAndRotation(out Vector3 position, out Quaternion rotation) { position = this.position; rotation = this.rotation; }

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);
        public void Translate(Vector3 translation, Space relativeTo) => position += relativeTo == Space.World ? translation : TransformDirection(translation);
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);
        public void Translate(float x, float y, float z, Space relativeTo) => Translate(new Vector3(x, y, z), relativeTo);
        public void Translate(Vector3 translation, Transform relativeTo) => position += (object)relativeTo != null ? relativeTo.TransformDirection(translation) : translation;
        public void Translate(float x, float y, float z, Transform relativeTo) => Translate(new Vector3(x, y, z), relativeTo);

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = m_lr * q;
            else rotation = q * rotation;
        }
        public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) => Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            var worldAxis = relativeTo == Space.Self ? TransformDirection(axis) : axis;
            rotation = AxisAngle(angle, worldAxis) * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = AxisAngle(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var d = worldPosition - position;
            if (d.sqrMagnitude > 1e-20f) rotation = Quaternion.LookRotation(d, worldUp);
        }

        public Transform parent { get => m_parent; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform parent, bool worldPositionStays) => Engine.SetParent(this, parent, worldPositionStays);

        public Transform root { get { var t = this; while ((object)t.m_parent != null) t = t.m_parent; return t; } }
        public int childCount => m_children.Count;
        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_children.Count) throw new UnityException("Transform child out of bounds");
            return m_children[index];
        }
        /// <summary>
        /// A root transform always reports 0 in this stub, unlike Unity, where a root has its own
        /// index among its scene's root objects.
        /// </summary>
        public int GetSiblingIndex() => (object)m_parent == null ? 0 : m_parent.m_children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            // Does nothing on a root transform in this stub, unlike Unity, which reorders root
            // objects within their scene.
            if ((object)m_parent == null) return;
            var l = m_parent.m_children;
            l.Remove(this);
            l.Insert(Math.Max(0, Math.Min(index, l.Count)), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void DetachChildren() { while (m_children.Count > 0) m_children[m_children.Count - 1].SetParent(null, true); }
        public bool IsChildOf(Transform parent)
        {
            for (var t = this; (object)t != null; t = t.m_parent) if ((object)t == parent) return true;
            return false;
        }

        public Transform Find(string n)
        {
            if (n == null) throw new ArgumentNullException(nameof(n));
            var cur = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in cur.m_children) if (c.m_go.m_name == part) { next = c; break; }
                if ((object)next == null) return null;
                cur = next;
            }
            return cur;
        }
        public Transform FindChild(string n) => Find(n);

        public IEnumerator GetEnumerator() => new Enumerator(this);
        sealed class Enumerator : IEnumerator
        {
            readonly Transform outer; int index = -1;
            public Enumerator(Transform outer) { this.outer = outer; }
            public object Current => outer.GetChild(index);
            public bool MoveNext() => ++index < outer.childCount;
            public void Reset() => index = -1;
        }
    }
}
