// Stand-in for Unity: a RectTransform with Unity's anchor, pivot, sizeDelta and offset formulas.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Edge
        {
            Left = 0,
            Right = 1,
            Top = 2,
            Bottom = 3
        }

        [SerializeField] private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_AnchoredPosition;
        [SerializeField] private Vector2 m_SizeDelta = new Vector2(100f, 100f);
        [SerializeField] private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        internal Vector2 _lastSize = new Vector2(100f, 100f);

        public Vector2 anchorMin
        {
            get => m_AnchorMin;
            set
            {
                m_AnchorMin = value;
                CheckSize();
            }
        }

        public Vector2 anchorMax
        {
            get => m_AnchorMax;
            set
            {
                m_AnchorMax = value;
                CheckSize();
            }
        }

        public Vector2 sizeDelta
        {
            get => m_SizeDelta;
            set
            {
                m_SizeDelta = value;
                CheckSize();
            }
        }

        public Vector2 anchoredPosition
        {
            get => m_AnchoredPosition;
            set => m_AnchoredPosition = value;
        }

        /// <summary>
        /// Setting the pivot keeps anchoredPosition.
        /// </summary>
        public Vector2 pivot
        {
            get => m_Pivot;
            set => m_Pivot = value;
        }

        private RectTransform ParentRect => _parent as RectTransform;

        /// <summary>
        /// Parent size x (anchorMax - anchorMin) + sizeDelta; sizeDelta alone with no RectTransform
        /// parent.
        /// </summary>
        private Vector2 Size
        {
            get
            {
                var parentSize = ParentRect == null ? Vector2.zero : ParentRect.rect.size;
                return Vector2.Scale(parentSize, m_AnchorMax - m_AnchorMin) + m_SizeDelta;
            }
        }

        public Rect rect
        {
            get
            {
                var size = Size;
                return new Rect(-Vector2.Scale(m_Pivot, size), size);
            }
        }

        public Vector2 offsetMin
        {
            get => m_AnchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot);
            set
            {
                var offset = value - offsetMin;
                m_AnchoredPosition += Vector2.Scale(offset, Vector2.one - m_Pivot);
                sizeDelta = m_SizeDelta - offset;
            }
        }

        public Vector2 offsetMax
        {
            get => m_AnchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot);
            set
            {
                var offset = value - offsetMax;
                m_AnchoredPosition += Vector2.Scale(offset, m_Pivot);
                sizeDelta = m_SizeDelta + offset;
            }
        }

        /// <summary>
        /// Anchors the axis of that edge to it and places the rect inset from it with the given
        /// size.
        /// </summary>
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            var axis = edge == Edge.Top || edge == Edge.Bottom ? 1 : 0;
            var end = edge == Edge.Top || edge == Edge.Right;
            var anchor = end ? 1f : 0f;
            m_AnchorMin[axis] = anchor;
            m_AnchorMax[axis] = anchor;
            m_AnchoredPosition[axis] = end ? -inset - size * (1f - m_Pivot[axis]) : inset + size * m_Pivot[axis];
            m_SizeDelta[axis] = size;
            CheckSize();
        }

        /// <summary>
        /// Where the anchor reference point lies in the parent's local space.
        /// </summary>
        private Vector2 AnchorReference
        {
            get
            {
                if (ParentRect == null)
                    return Vector2.zero;

                var parentRect = ParentRect.rect;
                return parentRect.min + Vector2.Scale(parentRect.size, m_AnchorMin + Vector2.Scale(m_AnchorMax - m_AnchorMin, m_Pivot));
            }
        }

        internal override Vector3 GetLocalPosition()
        {
            var local = AnchorReference + m_AnchoredPosition;
            return new Vector3(local.x, local.y, m_LocalPosition.z);
        }

        internal override void SetLocalPosition(Vector3 value)
        {
            m_AnchoredPosition = (Vector2)value - AnchorReference;
            m_LocalPosition.z = value.z;
        }

        /// <summary>
        /// Sends OnRectTransformDimensionsChange here and below when the size changed.
        /// </summary>
        internal void CheckSize()
        {
            if (rect.size != _lastSize)
                Engine.DimensionsChanged(this);
        }
    }
}
