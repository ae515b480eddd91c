// Stand-in for Unity's Transform and RectTransform: a parent/child tree with local position,
// rotation and scale, and world values worked out through the parents.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        [SerializeField] Vector3 m_LocalPosition;
        [SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] Vector3 m_LocalScale = Vector3.one;
        internal Transform myParent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return myParent == null ? m_LocalPosition : myParent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = myParent == null ? value : myParent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return myParent == null ? m_LocalRotation : myParent.rotation * m_LocalRotation; }
            set { m_LocalRotation = myParent == null ? value : Quaternion.Inverse(myParent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return myParent == null ? m_LocalScale : Vector3.Scale(myParent.lossyScale, m_LocalScale); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Transform parent { get { return myParent; } set { SetParent(value); } }
        public Transform root { get { return myParent == null ? this : myParent.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public Transform Find(string n) { return FindChild(this, n); }
        static Transform FindChild(Transform t, string path)
        {
            foreach (string part in path.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == myParent) return;
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            bool was = gameObject.activeInHierarchy;
            if (myParent != null) myParent.children.Remove(this); else Engine.RemoveRoot(gameObject);
            myParent = p;
            if (p != null) p.children.Add(this); else Engine.AddRoot(gameObject);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Engine.OnActiveChanged(gameObject, was);
        }
        static float Div(float a, float b) { return b == 0f ? a : a / b; }

        /// <summary>
        /// Every root gives 0 and SetSiblingIndex ignores roots, unlike Unity, which orders root
        /// objects within their scene.
        /// </summary>
        public int GetSiblingIndex() { return myParent == null ? 0 : myParent.children.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            if (myParent == null) return;
            myParent.children.Remove(this);
            myParent.children.Insert(Mathf.Clamp(index, 0, myParent.children.Count), this);
        }
        public void SetAsLastSibling() { if (myParent != null) SetSiblingIndex(myParent.children.Count); }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return myParent == null ? local : myParent.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = myParent == null ? p : myParent.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(m_LocalRotation) * (q - m_LocalPosition);
            return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
        public void Translate(Vector3 translation, Space relativeTo)
        {
            position = position + (relativeTo == Space.Self ? TransformDirection(translation) : translation);
        }
        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) m_LocalRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Transform target) { LookAt(target.position); }
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.magnitude > 1e-5f) rotation = Quaternion.LookRotation(d);
        }
    }

    public sealed class RectTransform : Transform
    {
        [SerializeField] Vector2 m_SizeDelta = new Vector2(100, 100);

        /// <summary>
        /// Reads and writes localPosition directly and ignores anchors and pivot, unlike Unity,
        /// where the anchored position is measured from the anchor reference point.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
    }
}
