/*
 * Turns a pointer press or drag inside the handle's parent rect into a 2D value, clamped per axis
 * and to a length of 1. It moves the handle to match and raises a Vector2 event. OnEnable caches
 * the handle's parent and derives a radius from its size; pointer positions are converted into
 * that parent's local space and divided by the radius. Dragging needs an active, interactable
 * joystick and the left button, and starts with no drag threshold. A separate Toggle shows or
 * hides the joystick through a canvas group.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace VelraVel.Common.Runtime.Gui.Utils
{
    [RequireComponent(typeof(RectTransform))]
    public class Joystick : Selectable, IDragHandler, IInitializePotentialDragHandler, ICanvasElement
    {
        [SerializeField] private Vector2 _minValue = -Vector2.one;
        [SerializeField] private Vector2 _maxValue = Vector2.one;
        [SerializeField] private RectTransform _handleRectTransform;
        [SerializeField] private Vector2 _currentValue;
        [SerializeField] private JoystickEvent _onValueChanged = new JoystickEvent();
        [SerializeField] private CanvasGroup _canvasGroup;

        /// <summary>
        /// The local offset, in units, that equals a value of 1; it is set from the container's
        /// size.
        /// </summary>
        private float _radius;
        private RectTransform _handleContainerRectTransform;

        private Joystick()
        {
        }

        public Vector2 CurrentValue
        {
            get => _currentValue;
            set
            {
                // The length is clamped to 1, so (1, 1) becomes about (0.707, 0.707). Listeners
                // fire on every set, even when the value is unchanged.
                _currentValue = Vector2.ClampMagnitude(value, 1f);
                UpdateVisuals();
                _onValueChanged.Invoke(_currentValue);
            }
        }

        public JoystickEvent OnValueChanged => _onValueChanged;

        private void UpdateVisuals()
        {
            // A value of (0.5, 0) with a radius of 80 puts the handle 40 units right of its
            // parent's origin.
            _handleRectTransform.localPosition = CurrentValue * _radius;
        }

        private void UpdateCachedReferences()
        {
            if (_canvasGroup == null)
            {
                _canvasGroup = GetComponent<CanvasGroup>() ?? gameObject.AddComponent<CanvasGroup>();
            }

            // Left null when the handle or its parent is missing; drags are then ignored and no
            // radius is computed.
            _handleContainerRectTransform = _handleRectTransform != null && _handleRectTransform.parent != null
                ? _handleRectTransform.parent.GetComponent<RectTransform>()
                : null;
        }

        private bool CanDrag(PointerEventData eventData)
        {
            return IsActive() && IsInteractable() && eventData.button == PointerEventData.InputButton.Left;
        }

        private void UpdateDrag(PointerEventData eventData, Camera cam)
        {
            if (_handleContainerRectTransform == null)
            {
                return;
            }

            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(_handleContainerRectTransform,
                    eventData.position,
                    cam, out var position))
            {
                return;
            }

            // Each axis is clamped to its range before the length clamp; a point at (100, 0) with
            // a radius of 80 gives 1.25, clamped to 1.
            var x = Mathf.Clamp(position.x / _radius, _minValue.x, _maxValue.x);
            var y = Mathf.Clamp(position.y / _radius, _minValue.y, _maxValue.y);
            CurrentValue = new Vector2(x, y);
            UpdateVisuals();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateCachedReferences();
            // Runs the dimension handler so the radius exists before the first drag.
            OnRectTransformDimensionsChange();
        }

        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();
            if (!IsActive() || _handleContainerRectTransform == null)
            {
                return;
            }

            // The radius is half the container's smaller side, recomputed on enable and when
            // dimensions change while the joystick is active.
            _radius = Mathf.Abs(Mathf.Min(_handleContainerRectTransform.rect.size.x,
                                  _handleContainerRectTransform.rect.size.y)
                              / 2f);
        }

        public void LayoutComplete()
        {
        }

        public void GraphicUpdateComplete()
        {
        }

        public void Rebuild(CanvasUpdate executing)
        {
        }

        #region IDragHandler implementation

        public void OnDrag(PointerEventData eventData)
        {
            if (!CanDrag(eventData))
            {
                return;
            }

            UpdateDrag(eventData, eventData.pressEventCamera);
        }

        #endregion

        #region IInitializePotentialDragHandler implementation

        public void OnInitializePotentialDrag(PointerEventData eventData)
        {
            // With no threshold, the handle follows from the first pointer movement.
            eventData.useDragThreshold = false;
        }

        #endregion

        #region Selectable implementation

        /// <summary>
        /// A press alone moves the handle to the pointer. Presses that fail the drag check skip the
        /// base Selectable handling too.
        /// </summary>
        public override void OnPointerDown(PointerEventData eventData)
        {
            if (!CanDrag(eventData))
            {
                return;
            }

            base.OnPointerDown(eventData);

            UpdateDrag(eventData, eventData.pressEventCamera);
        }

        #endregion

        /// <summary>
        /// Hiding also stops raycasts, so the hidden joystick gets no presses.
        /// </summary>
        public void Toggle(bool show)
        {
            _canvasGroup.alpha = show ? 1 : 0;
            _canvasGroup.interactable = show;
            _canvasGroup.blocksRaycasts = show;
        }

        Transform ICanvasElement.transform => base.transform;

        bool ICanvasElement.IsDestroyed()
        {
            return base.IsDestroyed();
        }

        [System.Serializable]
        public class JoystickEvent : UnityEvent<Vector2>
        {
        }
    }
}
