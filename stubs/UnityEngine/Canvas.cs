// Stand-in for Unity: canvases and canvas groups. Screen space is world space here, as on an
// overlay canvas.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [SerializeField] private RenderMode m_RenderMode;
        [SerializeField] private int m_TargetDisplay;
        [SerializeField] private int m_RenderOrder;
        [SerializeField] private float m_ScaleFactor = 1f;

        public RenderMode renderMode
        {
            get => m_RenderMode;
            set => m_RenderMode = value;
        }

        public int targetDisplay
        {
            get => m_TargetDisplay;
            set => m_TargetDisplay = value;
        }

        /// <summary>
        /// Read only, as in Unity; the host sets m_RenderOrder.
        /// </summary>
        public int renderOrder => m_RenderOrder;

        /// <summary>
        /// The canvas's transform scale follows it.
        /// </summary>
        public float scaleFactor
        {
            get => m_ScaleFactor;
            set
            {
                m_ScaleFactor = value;
                transform.localScale = new Vector3(value, value, value);
            }
        }

        /// <summary>
        /// The outermost canvas above a component, as the one that draws it.
        /// </summary>
        internal static float RootScaleFactor(Component component)
        {
            var canvases = component.GetComponentsInParent<Canvas>();
            return canvases.Length == 0 ? 1f : canvases[canvases.Length - 1].scaleFactor;
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private bool m_BlocksRaycasts = true;

        public float alpha
        {
            get => m_Alpha;
            set => m_Alpha = Mathf.Clamp01(value);
        }

        public bool interactable
        {
            get => m_Interactable;
            set => m_Interactable = value;
        }

        public bool blocksRaycasts
        {
            get => m_BlocksRaycasts;
            set => m_BlocksRaycasts = value;
        }
    }

    public sealed class CanvasRenderer : Component
    {
        [SerializeField] private Color m_Color = Color.white;

        public Color GetColor() => m_Color;
        public float GetAlpha() => m_Color.a;
        public void SetAlpha(float alpha) => m_Color.a = alpha;
    }

    /// <summary>
    /// Screen points and world rects: position, rect and lossy scale.
    /// </summary>
    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            var local = ToLocal(rect, screenPoint);
            var bounds = rect.rect;
            return local.x >= bounds.min.x && local.x <= bounds.max.x && local.y >= bounds.min.y && local.y <= bounds.max.y;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = ToLocal(rect, screenPoint);
            return true;
        }

        private static Vector2 ToLocal(RectTransform rect, Vector2 screenPoint)
        {
            var scale = rect.lossyScale;
            var offset = screenPoint - (Vector2)rect.position;
            return new Vector2(scale.x == 0f ? 0f : offset.x / scale.x, scale.y == 0f ? 0f : offset.y / scale.y);
        }
    }
}

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize,
            ScaleWithScreenSize,
            ConstantPhysicalSize
        }

        public enum ScreenMatchMode
        {
            MatchWidthOrHeight = 0,
            Expand = 1,
            Shrink = 2
        }

        public ScaleMode uiScaleMode { get; set; }
        public ScreenMatchMode screenMatchMode { get; set; }
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
        public float matchWidthOrHeight { get; set; }
        public float referencePixelsPerUnit { get; set; } = 100f;
    }

    public class GraphicRaycaster : UIBehaviour
    {
        public enum BlockingObjects
        {
            None = 0,
            TwoD = 1,
            ThreeD = 2,
            All = 3
        }

        public bool ignoreReversedGraphics { get; set; } = true;
        public BlockingObjects blockingObjects { get; set; }
    }
}
