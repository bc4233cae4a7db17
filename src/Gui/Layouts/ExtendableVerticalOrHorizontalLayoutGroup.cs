using VelraVel.Common.Runtime.Gui.Data;
using UnityEngine;
using UnityEngine.UI;

namespace VelraVel.Common.Runtime.Gui.Layouts
{
    /// <summary>
    /// Places children one after another along one axis, driving only each child's anchored
    /// position on that axis, then shrinks this rect and remaps the child anchors to match.
    /// </summary>
    public class ExtendableVerticalOrHorizontalLayoutGroup : LayoutGroup
    {
        [SerializeField] private LayoutAxis _layoutAxis;
        [SerializeField] private LayoutDirection _layoutDirection = LayoutDirection.Positive;

        /// <summary>
        /// Left empty, so this group reports no preferred size of its own.
        /// </summary>
        public override void CalculateLayoutInputVertical()
        {
        }

        public override void SetLayoutHorizontal()
        {
            if (_layoutAxis == LayoutAxis.Horizontal)
            {
                SetLayout(_layoutAxis);
            }
        }


        public override void SetLayoutVertical()
        {
            if (_layoutAxis == LayoutAxis.Vertical)
            {
                SetLayout(_layoutAxis);
            }
        }


        private void SetLayout(LayoutAxis axis)
        {
            if (rectChildren.Count == 0)
            {
                return;
            }

            // The running offset starts at the leading padding and moves by each child's size,
            // multiplied by the int value of _layoutDirection.
            float axisSize = (axis == LayoutAxis.Vertical ? padding.top : padding.left) * (int) _layoutDirection;
            var axisTransformProperty = axis == LayoutAxis.Vertical
                ? DrivenTransformProperties.AnchoredPositionY
                : DrivenTransformProperties.AnchoredPositionX;
            foreach (var rectTransform in rectChildren)
            {
                if (rectTransform == null)
                {
                    continue;
                }

                // Registering with the tracker marks this axis position as driven by the layout,
                // so the inspector does not edit it.
                m_Tracker.Add(this, rectTransform, axisTransformProperty);
                var anchoredPosition = rectTransform.anchoredPosition;
                anchoredPosition[(int) axis] = axisSize;
                rectTransform.anchoredPosition = anchoredPosition;
                axisSize += rectTransform.rect.size[(int) axis] * (int) _layoutDirection;
            }

            axisSize += (axis == LayoutAxis.Vertical ? padding.bottom : padding.right) * (int) _layoutDirection;
            // Ratio of this rect's size to the accumulated extent. For example, a size of 100 and
            // an accumulated -400 (or 400 in the Positive direction) give 0.25.
            var scaleFactor = rectTransform.rect.size[(int) axis] / (axisSize * (int) _layoutDirection);

            // The rect keeps the edge the children start from: its min edge in the Positive
            // direction, its max edge in the Negative one.
            if (_layoutDirection == LayoutDirection.Positive)
            {
                var offsetMax = rectTransform.offsetMax;
                offsetMax[(int) axis] = rectTransform.offsetMax[(int) axis] - rectTransform.rect.size[(int) axis] + axisSize;
                rectTransform.offsetMax = offsetMax;
            }
            else
            {
                var offsetMin = rectTransform.offsetMin;
                offsetMin[(int) axis] = rectTransform.offsetMin[(int) axis] + rectTransform.rect.size[(int) axis] + axisSize;
                rectTransform.offsetMin = offsetMin;
            }

            // The anchor at the kept edge stays where it is.
            var keptAnchor = _layoutDirection == LayoutDirection.Positive ? 0f : 1f;

            foreach (var rectTransform in rectChildren)
            {
                if (rectTransform == null)
                {
                    continue;
                }

                var anchorMin = rectTransform.anchorMin;
                // Anchors are remapped as k - (k - a) * scaleFactor, so an anchor of k stays at k.
                // With k = 1 and a factor of 0.25, an anchor of 0 becomes 0.75 and 0.5 becomes 0.875.
                anchorMin[(int) axis] = keptAnchor - (keptAnchor - rectTransform.anchorMin[(int) axis]) * scaleFactor;
                rectTransform.anchorMin = anchorMin;

                var anchorMax = rectTransform.anchorMax;
                anchorMax[(int) axis] = keptAnchor - (keptAnchor - rectTransform.anchorMax[(int) axis]) * scaleFactor;
                rectTransform.anchorMax = anchorMax;
            }
        }
    }
}
