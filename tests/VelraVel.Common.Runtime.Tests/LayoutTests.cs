/*
 * Checks the RectTransform size helpers and two layout components against numbers worked out by
 * hand. LayOut builds an extendable layout group with fixed child lengths and anchors plus one
 * inactive child, activates it and steps three frames. The tests then read the child positions,
 * the group's new rect and the edge it kept. The listener test records which events a resize, a
 * move and a new child raise.
 */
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

            // The rect keeps its height of 100 and has a centred pivot, so widening it to 140
            // moves both edges by 70 around the pivot.
            rect.SetWidth(140);
            Assert.Equal(new Vector2(140, 100), rect.rect.size);
            Assert.Equal(-70f, rect.offsetMin.x);
            Assert.Equal(70f, rect.offsetMax.x);

            // With the pivot at zero the bottom edge stays in place and only the top moves.
            rect.pivot = Vector2.zero;
            rect.SetHeight(160);
            Assert.Equal(0f, rect.offsetMin.y);
            Assert.Equal(160f, rect.offsetMax.y);

            // With anchors stretched over the 200 × 200 parent, the rect size is the parent's span
            // plus sizeDelta. SetSize therefore has to take the parent into account to reach 300 ×
            // 250.
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.SetSize(new Vector2(300, 250));
            Assert.Equal(new Vector2(300, 250), rect.rect.size);
        }

        /// <summary>
        /// Lays out children of the given lengths along the axis, each anchored and pivoted at its
        /// anchor, in a group that starts 100 x 100.
        /// </summary>
        private static List<RectTransform> LayOut(LayoutAxis axis, LayoutDirection direction, RectOffset padding,
            float[] lengths, float[] anchors, out RectTransform rect)
        {
            var group = Make("Group", null, typeof(ExtendableVerticalOrHorizontalLayoutGroup));
            var layout = group.GetComponent<ExtendableVerticalOrHorizontalLayoutGroup>();
            // Axis and direction are private serialized fields, so they are set by name.
            Host.SetField(layout, "_layoutAxis", axis);
            Host.SetField(layout, "_layoutDirection", direction);
            layout.padding = padding;
            var children = new List<RectTransform>();
            for (var i = 0; i < lengths.Length; i++)
            {
                var child = (RectTransform)Make("Child", group.transform, typeof(RectTransform)).transform;
                var anchor = new Vector2(0.5f, 0.5f);
                // Indexing by (int)axis puts the given anchor and length on x for Horizontal and
                // on y for Vertical; the other axis stays centred at 100.
                anchor[(int)axis] = anchors[i];
                child.anchorMin = child.anchorMax = child.pivot = anchor;
                var size = new Vector2(100, 100);
                size[(int)axis] = lengths[i];
                child.sizeDelta = size;
                children.Add(child);
            }

            // The expected positions and sizes leave out this inactive child, so the layout must
            // skip it.
            Make("Hidden", group.transform, typeof(RectTransform)).SetActive(false);
            group.SetActive(true);
            Host.Step(3, 0.02f);
            rect = (RectTransform)group.transform;
            return children;
        }

        [Fact]
        public void J19_ExtendableLayout_PlacesChildrenAndResizesTheRect()
        {
            // The defaults: horizontal, positive. 10 + 60 + 90 + 45 + 5 = 210 wide, keeping the left edge.
            var children = LayOut(LayoutAxis.Horizontal, LayoutDirection.Positive, new RectOffset(10, 5, 0, 0),
                new[] { 60f, 90f, 45f }, new[] { 0f, 1f, 0f }, out var rect);
            // Each child starts where the previous one ended, after the left padding: 10, 10 + 60
            // = 70, and 70 + 90 = 160.
            Assert.Equal(new[] { 10f, 70f, 160f }, children.ConvertAll(child => child.anchoredPosition.x));
            Assert.Equal(210f, rect.rect.width, 3);
            // The group began 100 wide about its centre, and its left edge stays at -50 while the
            // right edge grows.
            Assert.Equal(-50f, rect.offsetMin.x, 3);
            // Each child stays where it was placed: the one anchored right keeps its 100 + 70.
            Assert.Equal(new[] { 10f, 170f, 160f }, children.ConvertAll(child => child.localPosition.x - rect.rect.x));
        }

        [Fact]
        public void J19_ExtendableLayout_NegativeDirection_KeepsTheTopEdge()
        {
            var children = LayOut(LayoutAxis.Vertical, LayoutDirection.Negative, new RectOffset(0, 0, 10, 20),
                new[] { 50f, 50f, 50f }, new[] { 1f, 0.5f, 1f }, out var rect);

            Assert.Equal(new[] { -10f, -60f, -110f }, children.ConvertAll(child => child.anchoredPosition.y));
            // -10 - 150 - 20 = -180: the rect grows from 100 to 180 through its bottom edge.
            Assert.Equal(180f, rect.rect.height, 3);
            // The top edge stays 50 above the centre, where it was at the starting height of 100.
            Assert.Equal(50f, rect.offsetMax.y, 3);
            Assert.Equal(1f, children[0].anchorMin.y);
            // The middle child's anchor was 50 below the top at height 100. Kept at that distance
            // in a rect 180 tall, it becomes 1 - 50 / 180 ≈ 0.722.
            Assert.Equal(1f - 0.5f * 100f / 180f, children[1].anchorMin.y, 3);
        }

        [Fact]
        public void J27_LayoutListener_RaisesSizeAndChildEvents()
        {
            var listenerObject = Make("Listener", null, typeof(RectTransform), typeof(LayoutListener));
            var listener = listenerObject.GetComponent<LayoutListener>();
            listenerObject.SetActive(true);
            // This first step comes before the listeners are added, so only the changes below are
            // recorded.
            Host.Step();
            var sized = new List<RectTransform>();
            var changed = new List<RectTransform>();
            listener.OnDimensionsChanged.AddListener(sized.Add);
            listener.OnChildHierarchyChanged.AddListener(changed.Add);

            var rect = (RectTransform)listenerObject.transform;
            rect.sizeDelta = new Vector2(300, 100);
            rect.anchoredPosition = new Vector2(5, 5);
            Make("Child", rect, typeof(RectTransform));

            // Resizing raises one dimension event, moving the anchored position raises none, and
            // adding a child raises one hierarchy event. Each event passes the listener's own
            // rect.
            Assert.Equal(new[] { rect }, sized);
            Assert.Equal(new[] { rect }, changed);
        }
    }
}
