/*
 * Scrolls a list of menu items inside a content-driven scroll rect and snaps the selectable item
 * nearest a fixed selection area onto its centre. Start resolves references, stacks the items
 * along the subclass's axis and grows the content to fit them, then may jump to a start item.
 * While the scroll rect moves, a snap is pending or a refresh is forced, Update sets each
 * selectable item's progress from its distance to the selection area. After a drag,
 * UpdateAfterDrag predicts where inertia would stop and queues the nearest item, which Update then
 * eases into place with SmoothDamp.
 */
using VelraVel.Common.Runtime.Gui.Data;
using UnityEngine;

namespace VelraVel.Common.Runtime.Gui.Layouts
{
    public abstract class ScrollingMenuLayout : BaseScrollRectContent
    {
        [SerializeField] protected LayoutDirection _layoutDirection = LayoutDirection.Positive;
        [SerializeField] protected float _snappingSpeed = 2f;
        [SerializeField] protected float _smoothTime = 0.75f;
        /// <summary>
        /// This is the distance past the selection area's half size over which progress falls from
        /// 1 to 0. With 400, an item 200 beyond that edge gets 0.5.
        /// </summary>
        [SerializeField] protected float _scrollingMenuEffectThreshold = 400f;
        /// <summary>
        /// Only indices above 0 cause an initial jump; 0 keeps the position set by the layout pass.
        /// </summary>
        [SerializeField] protected int _startItemIndex;
        [SerializeField] protected ContentDrivenScrollRect _scrollRect;
        [SerializeField] protected RectTransform _selectionArea;
        [SerializeField, HideInInspector] protected RectTransform _rootCanvas;
        [HideInInspector, SerializeField] protected RectTransform _viewport;
        /// <summary>
        /// Items are stacked in array order, and after a drag the earlier of two equally near items
        /// wins.
        /// </summary>
        [SerializeField] protected ScrollingMenuItem[] _items;

        /// <summary>
        /// Lets the next Update refresh progress even while nothing moves; it is set in Start and
        /// by an instant selection.
        /// </summary>
        private bool _forceUpdate;
        /// <summary>
        /// Cached once in Start; world distances are divided by it to get content anchored units.
        /// </summary>
        private float _canvasScaleFactor;
        private float _selectionAreaDistance;
        /// <summary>
        /// World position of the selection area's centre on the layout axis, read once in Start.
        /// </summary>
        private float _selectionAreaPosition;
        private DrivenRectTransformTracker _tracker;
        /// <summary>
        /// Item queued for an animated snap; while it is set, Update keeps running until the item
        /// is within 1 unit.
        /// </summary>
        private ScrollingMenuItem _nextSelectedItem;

        public RectTransform Content
        {
            get => _rectTransform;
        }

        public ScrollingMenuItem[] Items
        {
            get => _items;
        }

        protected void Start()
        {
            _forceUpdate = true;

            InitialiseSerializedFields();
            if (_selectionArea == null)
            {
                Debug.LogError("No selection are defined for " + this.gameObject.name + ".");
                return;
            }

            // Centring the pivot makes the cached position the centre of the area.
            _selectionArea.pivot = new Vector2(0.5f, 0.5f);
            if (_items.Length == 0)
            {
                return;
            }

            InitialiseNonSerializedFields();
            AdjustMenuItemPositions(true);
            // Jumps at once to the start item; the forced update then sets progress on the first
            // frame.
            if (_startItemIndex > 0)
            {
                SelectItem(_startItemIndex, false);
            }
        }

        private void Update()
        {
            if (_items.Length == 0 || _selectionArea == null || _scrollRect == null)
            {
                return;
            }

            if (_scrollRect.velocity == Vector2.zero && !_forceUpdate && _nextSelectedItem == null)
            {
                return;
            }

            _forceUpdate = false;
            var nextSelectedDistance = 0f;
            foreach (var item in _items)
            {
                if (!item.IsSelectable)
                {
                    continue;
                }

                var positionInLayout = _selectionAreaPosition - item.Position[LayoutAxis];
                if (item == _nextSelectedItem)
                {
                    // This stays 0 if the queued item is not selectable, so the snap below ends at
                    // once without moving.
                    nextSelectedDistance = positionInLayout;
                }

                // For example, with a half size of 50 and a threshold of 400, an item 250 away
                // gets 1 - 200 / 400 = 0.5.
                if (Mathf.Abs(positionInLayout) <= _selectionAreaDistance)
                {
                    item.SetSelectionProgress(1f);
                }
                else
                {
                    var effectProgress =
                        1f - Mathf.Clamp01((Mathf.Abs(positionInLayout) - _selectionAreaDistance) /
                                           _scrollingMenuEffectThreshold);
                    item.SetSelectionProgress(effectProgress);
                }
            }

            if (_nextSelectedItem == null || _scrollRect.IsDragging)
            {
                return;
            }

            // A distance of 120 at a scale factor of 2 moves the content by 60 anchored units.
            var target = _rectTransform.anchoredPosition[LayoutAxis] + nextSelectedDistance / _canvasScaleFactor;
            // Within 1 unit the snap counts as finished: the pending item is cleared, the scroll
            // rect stops and the content is set exactly on target.
            if (Mathf.Abs(nextSelectedDistance) > 1)
            {
                // The scroll rect's velocity serves as SmoothDamp's running velocity and is
                // written back, so the next frame continues from the same speed.
                var velocity = _scrollRect.velocity[LayoutAxis];
                // Unscaled time keeps the snap going when the time scale is 0, and a larger
                // snapping speed takes bigger steps.
                target = Mathf.SmoothDamp(_rectTransform.anchoredPosition[LayoutAxis], target, ref velocity,
                    _smoothTime, Mathf.Infinity, Time.unscaledDeltaTime * _snappingSpeed);
                _scrollRect.velocity = LayoutAxis == 0 ? new Vector2(velocity, _scrollRect.velocity.y) : new Vector2(_scrollRect.velocity.x, velocity);
            }
            else
            {
                _nextSelectedItem = null;
                _scrollRect.velocity = Vector2.zero;
            }

            UpdateAnchorPosition(target);
        }


        /// <summary>
        /// These two overloads index the array directly, so a bad index throws; the (int, bool)
        /// overload ignores it instead.
        /// </summary>
        public void SelectItem(int itemIndex)
        {
            SelectItem(_items[itemIndex], false);
        }

        public void SelectItemAnimated(int itemIndex)
        {
            SelectItem(_items[itemIndex], true);
        }

        public void SelectItem(int itemIndex, bool animated)
        {
            if (_items == null || itemIndex < 0)
            {
                return;
            }

            if (_items.Length <= itemIndex)
            {
                return;
            }

            SelectItem(_items[itemIndex], animated);
        }

        /// <summary>
        /// An animated selection only queues the item for Update. An instant selection moves the
        /// content now and forces a progress refresh.
        /// </summary>
        public void SelectItem(ScrollingMenuItem item, bool animated)
        {
            if (item == null)
            {
                return;
            }

            if (animated)
            {
                _nextSelectedItem = item;
                return;
            }

            var targetAnchoredPosition = GetContentAnchoredPositionForItem(item);
            UpdateAnchorPosition(targetAnchoredPosition);
            _forceUpdate = true;
        }

        public override void UpdateAnchorPosition(float position)
        {
            var anchoredPosition = _rectTransform.anchoredPosition;
            anchoredPosition[LayoutAxis] = position;
            _rectTransform.anchoredPosition = anchoredPosition;
        }

        /// <summary>
        /// Replays the scroll rect's deceleration at the current unscaled frame time, the time the
        /// scroll rect itself decelerates by, until speed drops to 1 or below, to predict where
        /// inertia would stop. It then queues the selectable item closest to that point.
        /// </summary>
        public override void UpdateAfterDrag()
        {
            var deltaTime = Time.unscaledDeltaTime;
            // Turns the per-second rate into a per-frame decay; 0.135 at 0.016 s gives about
            // 0.968.
            var decelarationRate = Mathf.Pow(_scrollRect.decelerationRate, deltaTime);
            var velocity = _scrollRect.velocity[LayoutAxis];
            var simulatedAddition = 0f;
            while (Mathf.Abs(velocity) > 1)
            {
                velocity *= decelarationRate;
                simulatedAddition += velocity * deltaTime;
            }

            var projectedSelectionValue = float.PositiveInfinity;
            var projectedClosestDistance = float.PositiveInfinity;
            // The content's predicted travel, scaled to world units, is applied to the selection
            // point in reverse, so items are compared where they would come to rest.
            var projectedSelectionAreaPosition = _selectionAreaPosition - simulatedAddition * _canvasScaleFactor;
            foreach (var item in _items)
            {
                if (!item.IsSelectable)
                {
                    continue;
                }

                var itemDistance = Mathf.Abs(projectedSelectionAreaPosition - item.Position[LayoutAxis]);
                // The strict comparison keeps the earlier item on a tie. With no selectable items,
                // the queued item is left as it was.
                if (itemDistance >= projectedClosestDistance)
                {
                    continue;
                }

                projectedClosestDistance = itemDistance;
                _nextSelectedItem = item;
            }
        }

        protected void SetEditorLayout()
        {
        }

        /// <summary>
        /// An items array that is already assigned, even an empty one, is kept. Only a null one is
        /// filled from this object and its active children.
        /// </summary>
        private void InitialiseSerializedFields()
        {
            if (_rectTransform == null)
            {
                _rectTransform = GetComponent<RectTransform>();
            }

            if (_scrollRect == null)
            {
                _scrollRect = GetComponent<ContentDrivenScrollRect>();
            }

            if (_viewport == null && _scrollRect != null)
            {
                _viewport = _scrollRect.viewport;
            }

            if (_viewport != null && _rectTransform.parent != _viewport)
            {
                Debug.LogError("Content needs to be a child of viewport");
            }

            if (_items != null)
            {
                return;
            }

            _items = GetComponentsInChildren<ScrollingMenuItem>();
        }

        private void InitialiseNonSerializedFields()
        {
            // Requires a Canvas on the hierarchy's root object.
            var rootCanvas = _rectTransform.root.GetComponent<Canvas>();
            _canvasScaleFactor = rootCanvas.scaleFactor;
            _selectionAreaPosition = _selectionArea.position[LayoutAxis];
            // A size of 100 at a scale factor of 2 gives 100 units on either side of the centre.
            _selectionAreaDistance = Mathf.Abs(_selectionArea.rect.size[LayoutAxis] * 0.5f * _canvasScaleFactor);
        }

        /// <summary>
        /// The content stretches over its parent with a centred pivot and zero offsets, so item
        /// placement starts from a known rect.
        /// </summary>
        private void ResetContentRect()
        {
            _rectTransform.anchorMin = Vector2.zero;
            _rectTransform.anchorMax = Vector2.one;
            _rectTransform.sizeDelta = Vector2.zero;
            _rectTransform.anchoredPosition = Vector2.zero;
            _rectTransform.localScale = Vector3.one;
            _rectTransform.pivot = new Vector2(0.5f, 0.5f);
        }

        private void AdjustMenuItemPositions(bool adjustContentSize = false)
        {
            if (_items == null || _items.Length == 0)
            {
                return;
            }

            ResetContentRect();
            var oldInsets = new float[_items.Length];
            var oldSizes = new float[_items.Length];
            // This is the selection area's anchored coordinate plus half the content size. With
            // the area at 0 in a 600-unit content it is 300, measured from the content's min edge.
            var currentAnchoredPosition = _selectionArea.anchoredPosition[LayoutAxis] -
                                          _rectTransform.anchoredPosition[LayoutAxis]
                                          + _rectTransform.rect.size[LayoutAxis] * 0.5f;
            for (var i = 0; i < _items.Length; i++)
            {
                var item = _items[i];
                var itemSize = item.Rect.size[LayoutAxis];
                // Offset of the pivot from the item's edge on the side it starts from. For
                // example, a size of 100 with pivot 0.5 in the negative direction gives -50.
                var itemPivotOffset = itemSize *
                                      (item.RectTransform.pivot[LayoutAxis] -
                                       (_layoutDirection == LayoutDirection.Negative ? 1f : 0f));
                // Cancels the position of the item's anchor centre inside the content; anchors at
                // 0.5 in a 600-unit content give -300.
                var itemAnchorMinOffset = -_rectTransform.rect.size[LayoutAxis]
                    * (item.RectTransform.anchorMin[LayoutAxis] +
                       (item.RectTransform.anchorMax[LayoutAxis] - item.RectTransform.anchorMin[LayoutAxis]) / 2f);
                // The pivot offset is removed once for the first item, so it starts from its edge,
                // and once after the last, leaving the first-to-last pivot distance from the start.
                if (i == 0)
                {
                    currentAnchoredPosition -= itemPivotOffset;
                }

                var anchoredPosition = item.AnchoredPosition;
                anchoredPosition[LayoutAxis] = currentAnchoredPosition + itemPivotOffset + itemAnchorMinOffset;
                item.AnchoredPosition = anchoredPosition;

                currentAnchoredPosition += itemSize * (int) _layoutDirection;

                if (adjustContentSize)
                {
                    oldSizes[i] = itemSize;
                    // Records each item's inset from the content edge that stays in place (the
                    // max edge in the negative direction) before the content is resized, so the
                    // item can be put back in the same place afterwards.
                    oldInsets[i] = (_layoutDirection == LayoutDirection.Negative ? _rectTransform.rect.size[LayoutAxis] : 0f)
                                   + (_rectTransform.rect.size[LayoutAxis] * item.RectTransform.anchorMin[LayoutAxis]
                                   + item.AnchoredPosition[LayoutAxis]
                                   - itemPivotOffset) * (int) _layoutDirection;
                }

                if (i != _items.Length - 1)
                {
                    continue;
                }

                currentAnchoredPosition -= itemPivotOffset;
            }

            if (!adjustContentSize)
            {
                return;
            }

            // Continuing the example, three centred 100-unit items in the Positive direction leave
            // 500. This step adds 300 to reach 800, and subtracting the 600 size below gives 200,
            // the distance from the first pivot to the last.
            currentAnchoredPosition += -_rectTransform.anchoredPosition[LayoutAxis]
                                       - _selectionArea.anchoredPosition[LayoutAxis] +
                                       _rectTransform.rect.size[LayoutAxis] * 0.5f;


            // The positive direction extends the content through its max edge; the negative
            // direction extends it through its min edge.
            if (_layoutDirection == LayoutDirection.Positive)
            {
                var offsetMax = Vector2.zero;
                offsetMax[LayoutAxis] = currentAnchoredPosition - _rectTransform.rect.size[LayoutAxis];
                _rectTransform.offsetMax = offsetMax;
            }
            else
            {
                var offsetMin = Vector2.zero;
                offsetMin[LayoutAxis] = currentAnchoredPosition - _rectTransform.rect.size[LayoutAxis];
                _rectTransform.offsetMin = offsetMin;
            }

            // The content edge that kept its place during the resize.
            var keptEdge = _layoutDirection == LayoutDirection.Positive
                ? (LayoutAxis == 0 ? RectTransform.Edge.Left : RectTransform.Edge.Bottom)
                : (LayoutAxis == 0 ? RectTransform.Edge.Right : RectTransform.Edge.Top);
            for (var i = 0; i < _items.Length; i++)
            {
                var item = _items[i];
                // This also anchors each item to that edge, restoring its recorded inset and size.
                item.RectTransform.SetInsetAndSizeFromParentEdge(keptEdge, oldInsets[i],
                    oldSizes[i]);
            }
        }

        /// <summary>
        /// Uses the same conversion as the snap target in Update, for an instant jump.
        /// </summary>
        private float GetContentAnchoredPositionForItem(ScrollingMenuItem item)
        {
            var distanceToSelectionArea = _selectionAreaPosition - item.Position[LayoutAxis];
            return _rectTransform.anchoredPosition[LayoutAxis] + distanceToSelectionArea / _canvasScaleFactor;
        }
    }
}
