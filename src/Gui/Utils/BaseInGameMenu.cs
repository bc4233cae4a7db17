/*
 * Base for a panel that shows and hides by flipping its canvas group's alpha, interactability and
 * raycast blocking. It can also hide itself when the player presses outside a list of rectangles.
 * Showing starts a coroutine that turns on the outside check only at the end of the frame, so the
 * press that opened the panel is not taken as an outside press; hiding turns the check off at
 * once. Update watches a touch that began this frame and the left mouse button.
 */
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using UnityEngine.UI;
using Math = System.Math;

namespace VelraVel.Common.Runtime.Gui.Utils
{
    [RequireComponent(typeof(CanvasGroup))]
    public abstract class BaseInGameMenu : Selectable
    {
        [SerializeField] protected bool _hideWhenInputOutside;
        [SerializeField] protected CanvasGroup _canvasGroup;
        [SerializeField] protected RectTransform[] _checkListRectTransforms;

        /// <summary>
        /// True only while the panel is shown and the frame in which it was opened has ended.
        /// </summary>
        private bool _checkForInput;

        /// <summary>
        /// Needs both interactable and an alpha above 0; Toggle flips them together.
        /// </summary>
        public bool IsShowing => _canvasGroup.interactable && _canvasGroup.alpha > 0;

        [SuppressMessage("ReSharper", "Unity.PerformanceCriticalCodeInvocation")]
        private void Update()
        {
            if (!IsActive() || !_checkForInput || !_hideWhenInputOutside)
            {
                return;
            }

            // Touch is checked first and returns after toggling, so the same frame's mouse check
            // cannot toggle the panel back. Only a touch that begins this frame counts, as a press.
            if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
            {
                if (!IsValid(Input.GetTouch(0).position))
                {
                    Toggle();
                    return;
                }
            }

            if (Input.GetMouseButtonDown(0) && !IsValid(Input.mousePosition))
            {
                Toggle();
            }
        }

        /// <summary>
        /// A point inside any listed rect counts as inside. An empty list makes every press count
        /// as outside.
        /// </summary>
        private bool IsValid(Vector2 screenPosition)
        {
            foreach (var rectTransform in _checkListRectTransforms)
            {
                if (RectTransformUtility.RectangleContainsScreenPoint(rectTransform, screenPosition))
                {
                    return true;
                }
            }

            return false;
        }

        private IEnumerator ActivateInput()
        {
            yield return new WaitForEndOfFrame();
            _checkForInput = true;
        }

        public virtual void Toggle()
        {
            if (_canvasGroup.interactable)
            {
                _checkForInput = false;
            }
            else
            {
                StartCoroutine(ActivateInput());
            }

            // An alpha within 0.01 of 1 becomes 0 and any other value becomes 1, so a half-faded
            // panel becomes fully visible.
            _canvasGroup.alpha = Math.Abs(_canvasGroup.alpha - 1f) < 0.01f
                ? 0
                : 1;
            _canvasGroup.interactable = !_canvasGroup.interactable;
            _canvasGroup.blocksRaycasts = !_canvasGroup.blocksRaycasts;
        }
    }
}
