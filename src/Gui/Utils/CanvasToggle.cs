/*
 * Shows or hides a panel. It sets an animator's Show parameter or, with no animator, sets the
 * canvas group's alpha, interactability and raycast blocking. IsShowing changes only when the
 * coroutine ends, which with an animator is after the animation state's length in real time.
 */
using System.Collections;
using UnityEngine;

namespace VelraVel.Common.Runtime.Gui.Utils
{
    [RequireComponent(typeof(CanvasGroup))]
    public class CanvasToggle : MonoBehaviour
    {
        [SerializeField] private bool _isShowing;
        [SerializeField] private CanvasGroup _canvasGroup;
        [SerializeField] private Animator _animator;

        public bool IsShowing
        {
            get => _isShowing;
        }

        private IEnumerator Toggle(bool show)
        {
            if (_animator != null)
            {
                _animator.SetBool("Show", show);
                // One frame lets the animator take up the new parameter before the state length is
                // read.
                yield return new WaitForEndOfFrame();
                var length = _animator.GetCurrentAnimatorStateInfo(0).length;
                yield return new WaitForSecondsRealtime(length);
            }
            else
            {
                _canvasGroup.alpha = show ? 1 : 0;
                _canvasGroup.interactable = show;
                _canvasGroup.blocksRaycasts = show;
            }

            _isShowing = show;
        }

        public void Toggle()
        {
            StartCoroutine(Toggle(!_isShowing));
        }
    }
}
