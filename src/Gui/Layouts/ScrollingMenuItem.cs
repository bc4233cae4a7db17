/*
 * Wraps a menu entry's RectTransform so a scrolling menu layout can read and move it. It passes a
 * selection progress value to the item's effects. Only selectable items react: their canvas group
 * becomes interactable at full progress, and each effect in the serialized list gets the same
 * value.
 */
using UnityEngine;

namespace VelraVel.Common.Runtime.Gui.Layouts
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollingMenuItem : MonoBehaviour
    {
        [SerializeField] private bool _isSelectable;
        [SerializeField] private RectTransform _rectTransform;
        [SerializeField] private CanvasGroup _canvasGroup;
        [SerializeField] private BaseScrollingMenuEffect[] _effects;

        public bool IsSelectable
        {
            get => _isSelectable;
        }

        public Vector3 Position
        {
            get => _rectTransform.position;
            set => _rectTransform.position = value;
        }

        public Vector2 AnchoredPosition
        {
            get => _rectTransform.anchoredPosition;
            set => _rectTransform.anchoredPosition = value;
        }

        public Rect Rect
        {
            get => _rectTransform.rect;
        }

        public RectTransform RectTransform
        {
            get => _rectTransform;
        }

        public virtual void SetSelectionProgress(float progress)
        {
            if (!_isSelectable)
            {
                return;
            }

            // Interaction turns on only at a progress of 1 or more, so partly selected items still
            // show their effects but cannot be clicked.
            _canvasGroup.interactable = progress >= 1;
            if (_effects == null)
            {
                return;
            }

            foreach (var effect in _effects)
            {
                effect.ApplyEffect(progress);
            }
        }
    }
}
