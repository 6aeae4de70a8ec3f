// Stand-in for the Unity engine: Transform and RectTransform (hierarchy, local and world pose).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 m_Pos = Vector3.zero, m_Scale = Vector3.one;
        Quaternion m_Rot = Quaternion.identity;

        protected Transform() { }

        public Vector3 localPosition { get { return m_Pos; } set { m_Pos = value; } }
        public Quaternion localRotation { get { return m_Rot; } set { m_Rot = value; } }
        public Vector3 localScale { get { return m_Scale; } set { m_Scale = value; } }
        public Vector3 localEulerAngles { get { return m_Rot.eulerAngles; } set { m_Rot = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return parentField == null ? m_Pos : parentField.TransformPoint(m_Pos); }
            set { m_Pos = parentField == null ? value : parentField.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentField == null ? m_Rot : parentField.rotation * m_Rot; }
            set { m_Rot = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        /// <summary>
        /// Multiplies local scales down the parent chain component by component, where Unity's
        /// value also reflects rotated parents with non-uniform scale.
        /// </summary>
        public Vector3 lossyScale { get { return parentField == null ? m_Scale : Vector3.Scale(parentField.lossyScale, m_Scale); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 r = m_Rot * Vector3.Scale(m_Scale, p) + m_Pos;
            return parentField == null ? r : parentField.TransformPoint(r);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentField != null) p = parentField.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(m_Rot) * (p - m_Pos), m_Scale);
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        static Vector3 Div(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }

        public Transform parent { get { return parentField; } set { SetParent(value, true); } }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this || (p != null && p.IsChildOf(this))) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool wasActive = go.activeInHierarchy;
            if (parentField != null) parentField.children.Remove(this);
            parentField = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                m_Scale = p == null ? scale : Div(scale, p.lossyScale);
            }
            if (wasActive != go.activeInHierarchy) Engine.RefreshTree(this);
        }
        public Transform root { get { Transform t = this; while (t.parentField != null) t = t.parentField; return t; } }
        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t.parentField) if (t == p) return true;
            return false;
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        // Path of child names separated by '/', inactive children included.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, worldUp);
        }

        // Hands parent, children and local pose over to a replacing transform (Transform -> RectTransform).
        internal void ReplaceWith(Transform n)
        {
            n.m_Pos = m_Pos; n.m_Rot = m_Rot; n.m_Scale = m_Scale;
            n.parentField = parentField;
            if (parentField != null) parentField.children[parentField.children.IndexOf(this)] = n;
            n.children.AddRange(children);
            foreach (Transform c in children) c.parentField = n;
            children.Clear();
            parentField = null;
            destroyed = true;
        }
        internal void SetLocal(Transform from) { m_Pos = from.m_Pos; m_Rot = from.m_Rot; m_Scale = from.m_Scale; }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// Plain stored values. Unlike Unity, setting them moves nothing: there are no anchors,
        /// pivot or rect, and anchoredPosition is not tied to localPosition.
        /// </summary>
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }
    }
}
