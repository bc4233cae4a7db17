// Stand-in for Unity: the Transform hierarchy. World position = parent's position + parent's lossy
// scale x localPosition; rotation is kept as a value with no rotation maths.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        [SerializeField] internal Vector3 m_LocalPosition;
        [SerializeField] internal Vector3 m_LocalScale = Vector3.one;
        [SerializeField] internal Quaternion m_Rotation = Quaternion.identity;

        public Vector3 localPosition
        {
            get => GetLocalPosition();
            set => SetLocalPosition(value);
        }

        internal virtual Vector3 GetLocalPosition() => m_LocalPosition;

        internal virtual void SetLocalPosition(Vector3 value) => m_LocalPosition = value;

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition);
            set => localPosition = _parent == null ? value : Divide(value - _parent.position, _parent.lossyScale);
        }

        public Vector3 localScale
        {
            get => m_LocalScale;
            set => m_LocalScale = value;
        }

        public Vector3 lossyScale => _parent == null ? m_LocalScale : Vector3.Scale(_parent.lossyScale, m_LocalScale);

        public Quaternion rotation
        {
            get => m_Rotation;
            set => m_Rotation = value;
        }

        public Transform parent
        {
            get => _parent;
            set => SetParent(value, true);
        }

        public Transform root => _parent == null ? this : _parent.root;

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, _parent))
                return;

            var worldPosition = position;
            var worldScale = lossyScale;
            var oldParent = _parent;
            if (oldParent != null)
                oldParent._children.Remove(this);
            else
                Engine.Roots.Remove(gameObject);

            _parent = parent;
            if (parent != null)
                parent._children.Add(this);
            else
                Engine.Roots.Add(gameObject);

            if (worldPositionStays)
            {
                m_LocalScale = parent == null ? worldScale : Divide(worldScale, parent.lossyScale);
                position = worldPosition;
            }

            Engine.ChildrenChanged(oldParent);
            Engine.ChildrenChanged(parent);
            Engine.SyncActive(gameObject);
            (this as RectTransform)?.CheckSize();
        }

        /// <summary>
        /// Finds a descendant by a path of names such as "a/b".
        /// </summary>
        public Transform FindChild(string path)
        {
            var current = this;
            foreach (var childName in path.Split('/'))
            {
                current = current._children.Find(child => child.name == childName);
                if (current == null)
                    return null;
            }

            return current;
        }

        public void SetAsLastSibling()
        {
            // A root returns without moving here, unlike Unity, where root objects also have a
            // sibling order in their scene and this call moves them last.
            if (_parent == null)
                return;

            _parent._children.Remove(this);
            _parent._children.Add(this);
        }

        private static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }
    }
}
