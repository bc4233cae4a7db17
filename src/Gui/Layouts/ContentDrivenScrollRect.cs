using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

namespace VelraVel.Common.Runtime.Gui.Layouts
{
    /// <summary>
    /// ScrollRect whose content positions go through the BaseScrollRectContent on its content,
    /// along that content's LayoutAxis.
    /// </summary>
    public class ContentDrivenScrollRect : ScrollRect
    {
        public bool IsDragging { get; private set; }

        private BaseScrollRectContent ScrollRectContent => content.GetComponent<BaseScrollRectContent>();

        public override void OnBeginDrag(PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);
            IsDragging = true;
        }

        /// <summary>
        /// The content picks where to settle once the drag ends.
        /// </summary>
        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);
            IsDragging = false;
            ScrollRectContent.UpdateAfterDrag();
        }

        protected override void SetContentAnchoredPosition(Vector2 position)
        {
            var scrollRectContent = ScrollRectContent;
            scrollRectContent.UpdateAnchorPosition(position[scrollRectContent.LayoutAxis]);
        }
    }
}
