/*
 * Drives a scrolling menu on a canvas scaled by 2 through immediate and animated selection, a
 * drag, a drag released while time is paused, and selections out of range. BuildMenu assembles the
 * canvas, scroll rect, viewport, content, four items with a scale effect and a selection area. It
 * sets private fields through Host.SetField before activating everything and stepping once. Along
 * measures an item's world offset from the selection centre along the layout axis, so a snapped
 * item reads near 0 and spacings come out doubled by the canvas scale. The theories repeat each
 * check for both axes and both directions.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using VelraVel.Common.Runtime.Gui.Data;
using VelraVel.Common.Runtime.Gui.Layouts;
using Xunit;

namespace VelraVel.Common.Runtime.Tests
{
    public class MenuTests : World
    {
        private static readonly float[] Lengths = { 120f, 60f, 90f, 120f };
        private ScrollingMenuLayout _layout;
        private ContentDrivenScrollRect _scrollRect;
        private ScrollingMenuItem[] _items;
        private Transform _selection;

        /// <summary>
        /// A canvas at scale 2 with a scroll rect, a selection area 30 below or left of its centre
        /// and four items of the given lengths along the axis, 50 across it.
        /// </summary>
        private void BuildMenu(Type layoutType, LayoutDirection direction = LayoutDirection.Positive)
        {
            var canvas = Make("Canvas", null, typeof(Canvas));
            canvas.GetComponent<Canvas>().scaleFactor = 2f;
            var view = Make("View", canvas.transform, typeof(RectTransform), typeof(ContentDrivenScrollRect));
            var viewport = Make("Viewport", view.transform, typeof(RectTransform));
            var content = Make("Content", viewport.transform, typeof(RectTransform));
            // Index 0 is x for the horizontal layout and 1 is y otherwise; the same index places
            // each item's length and the selection's offset.
            var axis = layoutType == typeof(ScrollingMenuLayoutHorizontal) ? 0 : 1;
            _scrollRect = view.GetComponent<ContentDrivenScrollRect>();
            _scrollRect.content = (RectTransform)content.transform;
            _scrollRect.viewport = (RectTransform)viewport.transform;
            _items = Enumerable.Range(0, 4).Select(i =>
            {
                var item = Make("Item " + i, content.transform, typeof(CanvasGroup), typeof(ScrollingMenuItem), typeof(ScrollingMenuScaleEffect));
                var size = new Vector2(50, 50);
                size[axis] = Lengths[i];
                ((RectTransform)item.transform).sizeDelta = size;
                var effect = item.GetComponent<ScrollingMenuScaleEffect>();
                // The background scale of 0.5 and foreground scale of 1.5 are the values the
                // selection test expects for items far away and for the selected item.
                Host.SetField(effect, "_backgroundScale", 0.5f);
                Host.SetField(effect, "_foregroundScale", 1.5f);
                var menuItem = item.GetComponent<ScrollingMenuItem>();
                Host.SetField(menuItem, "_isSelectable", true);
                Host.SetField(menuItem, "_rectTransform", item.transform);
                Host.SetField(menuItem, "_canvasGroup", item.GetComponent<CanvasGroup>());
                Host.SetField(menuItem, "_effects", new BaseScrollingMenuEffect[] { effect });
                return menuItem;
            }).ToArray();
            // The layout is added to Content by type, so the same builder serves both layout
            // subclasses.
            _layout = (ScrollingMenuLayout)content.AddComponent(layoutType);
            Host.SetField(_layout, "_layoutDirection", direction);
            Host.SetField(_layout, "_scrollRect", _scrollRect);
            var selection = (RectTransform)Make("Selection", canvas.transform, typeof(RectTransform)).transform;
            var selectionPosition = Vector2.zero;
            selectionPosition[axis] = -30f;
            selection.anchoredPosition = selectionPosition;
            _selection = selection;
            Host.SetField(_layout, "_selectionArea", selection);
            Host.SetField(_layout, "_items", _items);
            // Activation comes last, after every private field is set, and one step follows before
            // any test reads positions.
            canvas.SetActive(true);
            Host.Step();
        }

        /// <summary>
        /// World distance along the axis from the selection area's centre to the item's pivot.
        /// </summary>
        private float Along(ScrollingMenuItem item) => item.Position[_layout.LayoutAxis] - _selection.position[_layout.LayoutAxis];

        public static TheoryData<Type, LayoutDirection> Menus => new TheoryData<Type, LayoutDirection>
        {
            { typeof(ScrollingMenuLayoutHorizontal), LayoutDirection.Positive },
            { typeof(ScrollingMenuLayoutHorizontal), LayoutDirection.Negative },
            { typeof(ScrollingMenuLayoutVertical), LayoutDirection.Positive },
            { typeof(ScrollingMenuLayoutVertical), LayoutDirection.Negative },
        };

        [Theory]
        [MemberData(nameof(Menus))]
        public void J18_ScrollingMenu_LaysOutSelectsAndSnaps(Type layoutType, LayoutDirection direction)
        {
            BuildMenu(layoutType, direction);
            var axis = _layout.LayoutAxis;
            // Item 0 starts centred on the selection area, which is 30 off the canvas centre.
            Assert.Equal(0f, Along(_items[0]), 3);
            var content = _layout.Content.rect;
            Assert.True(content.size[axis] > 0f);
            // Neighbouring centres are half of each length apart in canvas units, doubled by the
            // scale: items 0 and 1 are (120 + 60) / 2 × 2 = 180 apart. The check uses
            // (int)direction as the sign.
            for (var i = 0; i < _items.Length; i++)
            {
                // End to end at canvas scale 2, each item keeping its size, all within the content.
                if (i > 0)
                    Assert.Equal((Lengths[i - 1] + Lengths[i]) * (int)direction, Along(_items[i]) - Along(_items[i - 1]), 3);
                Assert.Equal(_items[0].Position[1 - axis], _items[i].Position[1 - axis], 3);
                Assert.Equal(Lengths[i], _items[i].Rect.size[axis]);
                Assert.Equal(50f, _items[i].Rect.size[1 - axis]);
                Assert.InRange(_items[i].transform.localPosition[axis], content.min[axis], content.max[axis]);
            }

            // Selecting without animation should centre item 2 after a single step.
            _layout.SelectItem(2);
            Host.Step();
            Assert.Equal(0f, Along(_items[2]), 3);
            Assert.True(_items[2].GetComponent<CanvasGroup>().interactable);
            // The selected item gets the full foreground scale and is interactable, while item 0
            // is not. Item 1, next to it, is scaled between background and foreground.
            Assert.Equal(1.5f, _items[2].transform.localScale.x, 3);
            Assert.False(_items[0].GetComponent<CanvasGroup>().interactable);
            Assert.InRange(_items[1].transform.localScale.x, 0.5f, 1.49f);

            _layout.SelectItemAnimated(0);
            // Two hundred steps of 0.02 s give the animation 4 s to settle within one unit of the
            // selection and to clear the velocity.
            Host.Step(200, 0.02f);
            Assert.InRange(Along(_items[0]), -1f, 1f);
            Assert.Equal(Vector2.zero, _scrollRect.velocity);
        }

        [Theory]
        [MemberData(nameof(Menus))]
        public void J18_ScrollingMenu_SnapsTheNearestItemAfterADrag(Type layoutType, LayoutDirection direction)
        {
            BuildMenu(layoutType, direction);
            // While dragging, progress follows but nothing pulls the content.
            var draggedTo = Drag(direction);
            // Ending the drag must clear IsDragging. The 300 steps at 1/60 s that follow give 5 s
            // for the snap.
            _scrollRect.OnEndDrag(Pointer());
            Assert.False(_scrollRect.IsDragging);
            Host.Step(300, 1f / 60f);

            // The nearest item is not item 0, so the drag carried the content past it. The snap
            // then aligns that item, makes it interactable and moves the content away from where
            // the drag left it.
            var nearest = _items.OrderBy(item => Mathf.Abs(Along(item))).First();
            Assert.NotEqual(_items[0], nearest);
            Assert.InRange(Along(nearest), -1f, 1f);
            Assert.Equal(Vector2.zero, _scrollRect.velocity);
            Assert.True(nearest.GetComponent<CanvasGroup>().interactable);
            Assert.NotEqual(draggedTo, _layout.Content.anchoredPosition);
        }

        [Fact]
        public async Task J18_ScrollingMenu_SnapsAfterADragWhilePaused()
        {
            BuildMenu(typeof(ScrollingMenuLayoutHorizontal));
            Time.timeScale = 0f;
            Drag(LayoutDirection.Positive);
            // The stop is predicted in unscaled time; paused time would never slow the replay.
            await Task.Run(() => _scrollRect.OnEndDrag(Pointer())).WaitAsync(TimeSpan.FromSeconds(5));
            Host.Step(300, 1f / 60f);
            var nearest = _items.OrderBy(item => Mathf.Abs(Along(item))).First();
            Assert.NotEqual(_items[0], nearest);
            Assert.InRange(Along(nearest), -1f, 1f);
        }

        private Vector2 Drag(LayoutDirection direction)
        {
            _scrollRect.OnBeginDrag(Pointer());
            Assert.True(_scrollRect.IsDragging);
            var delta = Vector2.zero;
            // The pointer moves 20 units a frame against the layout direction for five frames. The
            // content position reached is returned so a test can check that the snap moved it.
            delta[_layout.LayoutAxis] = -20f * (int)direction;
            for (var frame = 0; frame < 5; frame++)
            {
                _scrollRect.OnDrag(Pointer(delta: delta));
                Host.Step(1f / 60f);
            }

            return _layout.Content.anchoredPosition;
        }

        [Fact]
        public void J18_ScrollingMenu_IgnoresOutOfRangeSelections()
        {
            BuildMenu(typeof(ScrollingMenuLayoutHorizontal));
            var before = _layout.Content.anchoredPosition;
            // An index below zero and one past the last item, immediate or animated, must leave
            // the content where it was through 50 steps.
            _layout.SelectItem(-1, false);
            _layout.SelectItem(_items.Length, true);
            Host.Step(50, 0.02f);
            Assert.Equal(before, _layout.Content.anchoredPosition);
        }
    }
}
