/*
 * Resizes a RectTransform to an exact size by moving both offsets, whatever its anchors, while the
 * pivot point stays where it is. The width and height setters keep the other dimension unchanged.
 */
using UnityEngine;

namespace VelraVel.Common.Runtime.ExtensionMethods
{
    public static class RectTransformExtension
    {
        public static void SetSize(this RectTransform rectTransform, Vector2 newSize)
        {
            Vector2 oldSize = rectTransform.rect.size;
            Vector2 deltaSize = newSize - oldSize;
            // The size change is split by the pivot. With pivot x 0.5 and 100 more width,
            // offsetMin.x moves 50 left and offsetMax.x moves 50 right.
            rectTransform.offsetMin = rectTransform.offsetMin - new Vector2(deltaSize.x * rectTransform.pivot.x, deltaSize.y * rectTransform.pivot.y);
            rectTransform.offsetMax = rectTransform.offsetMax + new Vector2(deltaSize.x * (1f - rectTransform.pivot.x), deltaSize.y * (1f - rectTransform.pivot.y));
        }

        public static void SetWidth(this RectTransform rectTransform, float newSize)
        {
            rectTransform.SetSize(new Vector2(newSize, rectTransform.rect.size.y));
        }

        public static void SetHeight(this RectTransform rectTransform, float newSize)
        {
            rectTransform.SetSize(new Vector2(rectTransform.rect.size.x, newSize));
        }
    }
}
