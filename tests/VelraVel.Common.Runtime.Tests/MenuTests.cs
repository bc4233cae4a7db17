using System;
using System.Linq;
using UnityEngine;
using VelraVel.Common.Runtime.Gui.Layouts;
using Xunit;

namespace VelraVel.Common.Runtime.Tests
{
    public class MenuTests : World
    {
        private ScrollingMenuLayout _layout;
        private ContentDrivenScrollRect _scrollRect;
        private ScrollingMenuItem[] _items;

        /// <summary>
        /// A canvas with a scroll rect, a selection area at the origin and four 120 x 80 items.
        /// </summary>
        private void BuildMenu(Type layoutType)
        {
            var canvas = Make("Canvas", null, typeof(Canvas));
            var view = Make("View", canvas.transform, typeof(RectTransform), typeof(ContentDrivenScrollRect));
            var viewport = Make("Viewport", view.transform, typeof(RectTransform));
            var content = Make("Content", viewport.transform, typeof(RectTransform));
            _scrollRect = view.GetComponent<ContentDrivenScrollRect>();
            _scrollRect.content = (RectTransform)content.transform;
            _scrollRect.viewport = (RectTransform)viewport.transform;
            _items = Enumerable.Range(0, 4).Select(i =>
            {
                var item = Make("Item " + i, content.transform, typeof(CanvasGroup), typeof(ScrollingMenuItem), typeof(ScrollingMenuScaleEffect));
                ((RectTransform)item.transform).sizeDelta = new Vector2(120, 80);
                var effect = item.GetComponent<ScrollingMenuScaleEffect>();
                Host.SetField(effect, "_backgroundScale", 0.5f);
                Host.SetField(effect, "_foregroundScale", 1.5f);
                var menuItem = item.GetComponent<ScrollingMenuItem>();
                Host.SetField(menuItem, "_isSelectable", true);
                Host.SetField(menuItem, "_rectTransform", item.transform);
                Host.SetField(menuItem, "_canvasGroup", item.GetComponent<CanvasGroup>());
                Host.SetField(menuItem, "_effects", new BaseScrollingMenuEffect[] { effect });
                return menuItem;
            }).ToArray();
            _layout = (ScrollingMenuLayout)content.AddComponent(layoutType);
            Host.SetField(_layout, "_scrollRect", _scrollRect);
            Host.SetField(_layout, "_selectionArea", Make("Selection", canvas.transform, typeof(RectTransform)).transform);
            Host.SetField(_layout, "_items", _items);
            canvas.SetActive(true);
            Host.Step();
        }

        private float Along(ScrollingMenuItem item) => item.Position[_layout.LayoutAxis];

        [Theory]
        [InlineData(typeof(ScrollingMenuLayoutHorizontal), 120f)]
        [InlineData(typeof(ScrollingMenuLayoutVertical), 80f)]
        public void J18_ScrollingMenu_LaysOutSelectsAndSnaps(Type layoutType, float itemLength)
        {
            BuildMenu(layoutType);
            var across = 1 - _layout.LayoutAxis;
            for (var i = 1; i < _items.Length; i++)
            {
                Assert.Equal(itemLength, Along(_items[i]) - Along(_items[i - 1]), 3);
                Assert.Equal(_items[0].Position[across], _items[i].Position[across], 3);
                Assert.Equal(new Vector2(120, 80), _items[i].Rect.size);
            }

            _layout.SelectItem(2);
            Host.Step();
            Assert.Equal(0f, Along(_items[2]), 3);
            Assert.True(_items[2].GetComponent<CanvasGroup>().interactable);
            Assert.Equal(1.5f, _items[2].transform.localScale.x, 3);
            Assert.False(_items[0].GetComponent<CanvasGroup>().interactable);
            Assert.InRange(_items[1].transform.localScale.x, 0.5f, 1.49f);

            _layout.SelectItemAnimated(0);
            Host.Step(200, 0.02f);
            Assert.InRange(Along(_items[0]), -1f, 1f);
            Assert.Equal(Vector2.zero, _scrollRect.velocity);
        }

        [Fact]
        public void J18_ScrollingMenu_SnapsTheNearestItemAfterADrag()
        {
            BuildMenu(typeof(ScrollingMenuLayoutHorizontal));
            _scrollRect.OnBeginDrag(Pointer());
            Assert.True(_scrollRect.IsDragging);
            for (var frame = 0; frame < 5; frame++)
            {
                _scrollRect.OnDrag(Pointer(delta: new Vector2(-60, 0)));
                Host.Step(0.02f);
            }

            // While dragging, progress follows but nothing pulls the content.
            var draggedTo = _layout.Content.anchoredPosition.x;
            _scrollRect.OnEndDrag(Pointer());
            Assert.False(_scrollRect.IsDragging);
            Host.Step(300, 0.02f);

            var nearest = _items.OrderBy(item => Mathf.Abs(Along(item))).First();
            Assert.InRange(Along(nearest), -1f, 1f);
            Assert.True(nearest.GetComponent<CanvasGroup>().interactable);
            Assert.NotEqual(draggedTo, _layout.Content.anchoredPosition.x);
        }

        [Fact]
        public void J18_ScrollingMenu_IgnoresOutOfRangeSelections()
        {
            BuildMenu(typeof(ScrollingMenuLayoutHorizontal));
            var before = _layout.Content.anchoredPosition;
            _layout.SelectItem(-1, false);
            _layout.SelectItem(_items.Length, true);
            Host.Step(50, 0.02f);
            Assert.Equal(before, _layout.Content.anchoredPosition);
        }
    }
}
