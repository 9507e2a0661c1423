// Stand-in for Unity's Transform and RectTransform: hierarchy, Find, sibling order, positions (world = parent + local), rotation, scale.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentRaw;
        internal readonly List<Transform> children = new List<Transform>();
        [SerializeField] Vector3 m_LocalPosition;
        [SerializeField] Vector3 m_LocalEuler;
        [SerializeField] Vector3 m_LocalScale = Vector3.one;

        internal Transform() { }

        public Transform parent { get => parentRaw; set => SetParent(value, true); }

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, parentRaw)) return;
            Vector3 pos = position, euler = worldEuler;
            bool was = go.activeInHierarchy;
            if (parentRaw is null) EngineLoop.roots.Remove(go); else parentRaw.children.Remove(this);
            parentRaw = null;
            if (parent is null) { if (!go.isAsset) EngineLoop.roots.Add(go); }
            else Link(parent);
            if (worldPositionStays) { position = pos; eulerAngles = euler; }
            EngineLoop.Changed(go, was);
        }

        internal void Link(Transform parent)
        {
            parentRaw = parent;
            parent.children.Add(this);
        }

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }

        public Vector3 position
        {
            // World position adds only the parent's position, ignoring its rotation and scale, and
            // world angles are summed per axis. Unity applies the parent's full rotation and
            // scale.
            get => parentRaw is null ? m_LocalPosition : parentRaw.position + m_LocalPosition;
            set => m_LocalPosition = parentRaw is null ? value : value - parentRaw.position;
        }

        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }

        Vector3 worldEuler => parentRaw is null ? m_LocalEuler : parentRaw.worldEuler + m_LocalEuler;
        public Vector3 eulerAngles
        {
            get => Quaternion.Euler(worldEuler).eulerAngles;
            set => m_LocalEuler = parentRaw is null ? value : value - parentRaw.worldEuler;
        }
        public Quaternion localRotation { get => Quaternion.Euler(m_LocalEuler); set => m_LocalEuler = value.eulerAngles; }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                var next = (Transform)null;
                foreach (var c in t.children) if (c.go.name == part) { next = c; break; }
                if (next is null) return null;
                t = next;
            }
            return t;
        }

        public void SetAsLastSibling()
        {
            if (parentRaw is null) { if (EngineLoop.roots.Remove(go)) EngineLoop.roots.Add(go); }
            else { parentRaw.children.Remove(this); parentRaw.children.Add(this); }
        }
    }

    public sealed class RectTransform : Transform
    {
        [SerializeField] Vector2 m_SizeDelta;

        internal RectTransform() { }

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
    }
}
