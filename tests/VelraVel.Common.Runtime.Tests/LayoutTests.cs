using System.Collections.Generic;
using UnityEngine;
using VelraVel.Common.Runtime.ExtensionMethods;
using VelraVel.Common.Runtime.Gui.Data;
using VelraVel.Common.Runtime.Gui.Layouts;
using Xunit;

namespace VelraVel.Common.Runtime.Tests
{
    public class LayoutTests : World
    {
        [Fact]
        public void J7_RectResizing_MovesEdgesAroundThePivot()
        {
            var parent = (RectTransform)Make("Parent", null, typeof(RectTransform)).transform;
            parent.sizeDelta = new Vector2(200, 200);
            var rect = (RectTransform)Make("Rect", parent, typeof(RectTransform)).transform;

            rect.SetWidth(140);
            Assert.Equal(new Vector2(140, 100), rect.rect.size);
            Assert.Equal(-70f, rect.offsetMin.x);
            Assert.Equal(70f, rect.offsetMax.x);

            rect.pivot = Vector2.zero;
            rect.SetHeight(160);
            Assert.Equal(0f, rect.offsetMin.y);
            Assert.Equal(160f, rect.offsetMax.y);

            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.SetSize(new Vector2(300, 250));
            Assert.Equal(new Vector2(300, 250), rect.rect.size);
        }

        [Fact]
        public void J19_ExtendableLayout_PlacesChildrenAndResizesTheRect()
        {
            var group = Make("Group", null, typeof(ExtendableVerticalOrHorizontalLayoutGroup));
            var layout = group.GetComponent<ExtendableVerticalOrHorizontalLayoutGroup>();
            Host.SetField(layout, "_layoutAxis", LayoutAxis.Vertical);
            Host.SetField(layout, "_layoutDirection", LayoutDirection.Negative);
            layout.padding = new RectOffset(0, 0, 10, 20);
            var children = new List<RectTransform>();
            foreach (var anchor in new[] { 1f, 0.5f, 1f })
            {
                var child = (RectTransform)Make("Child", group.transform, typeof(RectTransform)).transform;
                child.anchorMin = child.anchorMax = new Vector2(0.5f, anchor);
                child.sizeDelta = new Vector2(100, 50);
                children.Add(child);
            }

            Make("Hidden", group.transform, typeof(RectTransform)).SetActive(false);
            group.SetActive(true);
            Host.Step(3, 0.02f);

            Assert.Equal(new[] { 10f, -40f, -90f }, children.ConvertAll(child => child.anchoredPosition.y));
            // 10 - 150 - 20 = -160: the rect grows from 100 to 160 through its bottom edge.
            var rect = (RectTransform)group.transform;
            Assert.Equal(160f, rect.rect.height, 3);
            Assert.Equal(50f, rect.offsetMax.y, 3);
            Assert.Equal(1f, children[0].anchorMin.y);
            Assert.Equal(1f - 0.5f * 100f / 160f, children[1].anchorMin.y, 3);
        }

        [Fact]
        public void J27_LayoutListener_RaisesSizeAndChildEvents()
        {
            var listenerObject = Make("Listener", null, typeof(RectTransform), typeof(LayoutListener));
            var listener = listenerObject.GetComponent<LayoutListener>();
            listenerObject.SetActive(true);
            Host.Step();
            var sized = new List<RectTransform>();
            var changed = new List<RectTransform>();
            listener.OnDimensionsChanged.AddListener(sized.Add);
            listener.OnChildHierarchyChanged.AddListener(changed.Add);

            var rect = (RectTransform)listenerObject.transform;
            rect.sizeDelta = new Vector2(300, 100);
            rect.anchoredPosition = new Vector2(5, 5);
            Make("Child", rect, typeof(RectTransform));

            Assert.Equal(new[] { rect }, sized);
            Assert.Equal(new[] { rect }, changed);
        }
    }
}
