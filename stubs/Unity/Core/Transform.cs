// Stand-in of Unity's Transform and RectTransform: a plain hierarchy where position = parent position + localPosition
// (no rotation or scale applied); a RectTransform's anchoredPosition is its localPosition x/y and its rect is
// sizeDelta centred on it.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [System.NonSerialized] private Transform m_Parent;
        [System.NonSerialized] internal List<Transform> children = new List<Transform>();
        private Vector3 m_LocalPosition;
        private Vector3 m_LocalScale = Vector3.one;
        private Vector3 m_LocalEulerAngles;
        private Quaternion m_Rotation = Quaternion.identity;

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Vector3 localEulerAngles { get { return m_LocalEulerAngles; } set { m_LocalEulerAngles = value; } }
        public Quaternion rotation { get { return m_Rotation; } set { m_Rotation = value; } }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.position + m_LocalPosition; }
            set { m_LocalPosition = m_Parent == null ? value : value - m_Parent.position; }
        }

        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }

        public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        // Moving under an active or inactive parent enables or disables the object's scripts as in Unity.
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, m_Parent))
                return;
            GameObject go = gameObject;
            bool was = go.activeInHierarchy;
            Vector3 world = position;
            if (m_Parent != null)
                m_Parent.children.Remove(this);
            else if (!go.limbo)
                Runtime.roots.Remove(go);
            m_Parent = parent;
            if (parent != null)
                parent.children.Add(this);
            else if (!go.limbo)
                Runtime.roots.Add(go);
            if (worldPositionStays)
                position = world;
            bool now = go.activeInHierarchy;
            if (now && !was)
                Runtime.Activate(go);
            else if (was && !now)
                Runtime.Deactivate(go);
        }

        // The children at the time of the call.
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        // Takes the place of 'old' (AddComponent<RectTransform> on an object with a plain Transform).
        internal void CopyFrom(Transform old)
        {
            m_Parent = old.m_Parent;
            children = old.children;
            foreach (Transform child in children)
                child.m_Parent = this;
            if (m_Parent != null)
                m_Parent.children[m_Parent.children.IndexOf(old)] = this;
            m_LocalPosition = old.m_LocalPosition;
            m_LocalScale = old.m_LocalScale;
            m_LocalEulerAngles = old.m_LocalEulerAngles;
            m_Rotation = old.m_Rotation;
            old.destroyed = true;
        }

        internal void Detach()
        {
            if (m_Parent != null)
                m_Parent.children.Remove(this);
            m_Parent = null;
        }

        // In limbo: links without side effects (used while building and cloning).
        internal void Attach(Transform parent)
        {
            m_Parent = parent;
            parent.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);

        public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect { get { return new Rect(-m_SizeDelta.x / 2f, -m_SizeDelta.y / 2f, m_SizeDelta.x, m_SizeDelta.y); } }

        // Its rectangle in world (= screen) coordinates.
        internal Rect WorldRect()
        {
            Vector3 p = position;
            return new Rect(p.x - m_SizeDelta.x / 2f, p.y - m_SizeDelta.y / 2f, m_SizeDelta.x, m_SizeDelta.y);
        }
    }
}
