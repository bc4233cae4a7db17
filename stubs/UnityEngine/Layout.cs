// Stand-in for Unity: layout interfaces and LayoutGroup. The frame step's layout pass runs each
// dirty, enabled ILayoutController.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    [Flags]
    public enum DrivenTransformProperties
    {
        None = 0,
        AnchoredPositionX = 2,
        AnchoredPositionY = 4
    }

    /// <summary>
    /// Records which properties a layout drives; only the editor reads it.
    /// </summary>
    public struct DrivenRectTransformTracker
    {
        public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties)
        {
        }
    }

    [Serializable]
    public class RectOffset
    {
        [SerializeField] private int m_Left;
        [SerializeField] private int m_Right;
        [SerializeField] private int m_Top;
        [SerializeField] private int m_Bottom;

        public RectOffset()
        {
        }

        public RectOffset(int left, int right, int top, int bottom)
        {
            m_Left = left;
            m_Right = right;
            m_Top = top;
            m_Bottom = bottom;
        }

        public int left => m_Left;
        public int right => m_Right;
        public int top => m_Top;
        public int bottom => m_Bottom;
    }
}

namespace UnityEngine.UI
{
    public enum CanvasUpdate
    {
        Prelayout = 0,
        Layout = 1,
        PostLayout = 2,
        PreRender = 3,
        LatePreRender = 4,
        MaxUpdateValue = 5
    }

    public interface ICanvasElement
    {
        Transform transform { get; }
        void Rebuild(CanvasUpdate executing);
        void LayoutComplete();
        void GraphicUpdateComplete();
        bool IsDestroyed();
    }

    public interface ILayoutElement
    {
        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
    }

    public interface ILayoutController
    {
        void SetLayoutHorizontal();
        void SetLayoutVertical();
    }

    public interface ILayoutGroup : ILayoutController
    {
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [NonSerialized] private readonly List<RectTransform> m_RectChildren = new List<RectTransform>();
        protected DrivenRectTransformTracker m_Tracker;

        public RectOffset padding
        {
            get => m_Padding;
            set => m_Padding = value;
        }

        protected RectTransform rectTransform => (RectTransform)transform;

        /// <summary>
        /// The active child RectTransforms, gathered by CalculateLayoutInputHorizontal.
        /// </summary>
        protected List<RectTransform> rectChildren => m_RectChildren;

        public virtual void CalculateLayoutInputHorizontal()
        {
            m_RectChildren.Clear();
            foreach (var child in rectTransform._children)
            {
                if (child is RectTransform rectChild && child.gameObject.activeInHierarchy)
                    m_RectChildren.Add(rectChild);
            }
        }

        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private bool m_Inertia = true;
        [SerializeField] private float m_DecelerationRate = 0.135f;

        private Vector2 m_Velocity;
        private Vector2 m_PrevPosition;
        private bool m_Dragging;

        public RectTransform content
        {
            get => m_Content;
            set => m_Content = value;
        }

        public RectTransform viewport
        {
            get => m_Viewport;
            set => m_Viewport = value;
        }

        public float decelerationRate => m_DecelerationRate;

        public Vector2 velocity
        {
            get => m_Velocity;
            set => m_Velocity = value;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive())
                return;

            m_Velocity = Vector2.zero;
            m_PrevPosition = m_Content.anchoredPosition;
            m_Dragging = true;
        }

        /// <summary>
        /// Moves the content by the pointer's delta over the canvas scale.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || !IsActive())
                return;

            SetContentAnchoredPosition(m_Content.anchoredPosition + eventData.delta / Canvas.RootScaleFactor(this));
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            m_Dragging = false;
        }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            m_Content.anchoredPosition = position;
        }

        /// <summary>
        /// While dragging, velocity is the content's movement over the frame time; after it, the
        /// velocity decays and keeps moving the content.
        /// </summary>
        protected virtual void LateUpdate()
        {
            var deltaTime = Time.unscaledDeltaTime;
            if (m_Content == null || deltaTime <= 0f)
                return;

            if (m_Dragging && m_Inertia)
            {
                m_Velocity = (m_Content.anchoredPosition - m_PrevPosition) / deltaTime;
            }
            else if (!m_Dragging && m_Velocity != Vector2.zero)
            {
                var position = m_Content.anchoredPosition;
                for (var axis = 0; axis < 2; axis++)
                {
                    m_Velocity[axis] = m_Inertia ? m_Velocity[axis] * Mathf.Pow(m_DecelerationRate, deltaTime) : 0f;
                    if (Mathf.Abs(m_Velocity[axis]) < 1f)
                        m_Velocity[axis] = 0f;

                    position[axis] += m_Velocity[axis] * deltaTime;
                }

                SetContentAnchoredPosition(position);
            }

            m_PrevPosition = m_Content.anchoredPosition;
        }
    }
}
