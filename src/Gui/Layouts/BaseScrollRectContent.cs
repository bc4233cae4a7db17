using UnityEngine;
using UnityEngine.UI;

namespace VelraVel.Common.Runtime.Gui.Layouts
{
    /// <summary>
    /// Content of a ContentDrivenScrollRect: the scroll rect hands content positions and the end of
    /// a drag to it.
    /// </summary>
    public abstract class BaseScrollRectContent : MonoBehaviour, ILayoutGroup
    {
        [SerializeField] protected RectTransform _rectTransform;

        /// <summary>
        /// The vector index of the axis the content moves along.
        /// </summary>
        public abstract int LayoutAxis { get; }

        public abstract void UpdateAnchorPosition(float position);

        public abstract void UpdateAfterDrag();

        public virtual void SetLayoutHorizontal()
        {
        }

        public virtual void SetLayoutVertical()
        {
        }
    }
}
