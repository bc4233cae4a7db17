/*
 * Base component for UI screens that show and hide through an Animator or, without one, by
 * switching a CanvasGroup. Show and Hide start a coroutine only when the screen is not already in
 * the wanted state and not mid-transition. The coroutine raises the begin event, passes the call
 * to every child screen, plays the "Show" or "Hide" state or toggles the canvas, then raises the
 * finish event. IsActive and IsTransitioning are the shared state that keeps transitions from
 * overlapping.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace VelraVel.Common.Runtime.Gui
{
    /// <summary>
    /// Serializable so the four transition events can be wired in the Inspector; each event passes
    /// the screen that raised it.
    /// </summary>
    [System.Serializable]
    public class NavigationEventHandler : UnityEvent<BaseScreen> { }

    [RequireComponent(typeof(CanvasGroup))]
    public abstract class BaseScreen : MonoBehaviour
    {
        public bool IsActive { get; protected set; }
        public bool IsTransitioning { get; protected set; }
        public virtual bool IsPersistent { get { return false; } }

        /// <summary>
        /// When set, enabling the component shows the screen at once and bypasses the Animator.
        /// </summary>
        [SerializeField] bool _setActive;

        [SerializeField] NavigationEventHandler _onBeginTransitionIn;
        [SerializeField] NavigationEventHandler _onFinishTransitionIn;
        [SerializeField] NavigationEventHandler _onBeginTransitionOut;
        [SerializeField] NavigationEventHandler _onFinishTransitionOut;

        public NavigationEventHandler OnBeginTransitionIn { get { return _onBeginTransitionIn; } }
        public NavigationEventHandler OnFinishTransitionIn { get { return _onFinishTransitionIn; } }
        public NavigationEventHandler OnBeginTransitionOut { get { return _onBeginTransitionOut; } }
        public NavigationEventHandler OnFinishTransitionOut { get { return _onFinishTransitionOut; } }

        [SerializeField] protected Animator _animator;
        [SerializeField] protected CanvasGroup _canvasGroup;
        [SerializeField] protected GameObject _firstSelected;
        /// <summary>
        /// Shown and hidden together with this screen. Each element is called without a null check.
        /// </summary>
        [SerializeField] protected BaseScreen[] _childScreens;

        public void Show()
        {
            ShowWithOptions(false, true);
        }

        /// <summary>
        /// Ignored while the screen is already active or mid-transition, so repeated calls do not
        /// stack coroutines. With ignoreTimeScale the wait uses real time, so the animation still
        /// finishes when timeScale is 0.
        /// </summary>
        public void ShowWithOptions(bool bypassAnimator, bool ignoreTimeScale = true)
        {
            if (IsActive || IsTransitioning)
                return;

            StartCoroutine(ShowCoroutine(bypassAnimator, ignoreTimeScale));
        }

        IEnumerator ShowCoroutine(bool bypassAnimator = false, bool ignoreTimeScale = true)
        {
            // An override that returns false stops the show here, before any child or the canvas
            // is touched.
            if (!BeginTransitionIn())
                yield break;

            foreach (var childScreen in _childScreens)
                childScreen.Show();

            // On this path the Animator is disabled and the CanvasGroup is switched at once.
            // DoShowCoroutine re-enables the Animator on the next animated show.
            if (bypassAnimator || _animator == null)
            {
                if (_animator != null)
                    _animator.enabled = false;

                ToggleCanvas(true);

                FinishTransitionIn();
                yield break;
            }

            // FinishTransitionIn runs only after the animation has ended, so IsActive stays false
            // while it plays.
            yield return StartCoroutine(DoShowCoroutine(ignoreTimeScale));

            FinishTransitionIn();
        }

        public void Hide()
        {
            HideWithOptions(false, true);
        }

        public void HideWithOptions(bool bypassAnimator, bool ignoreTimeScale = true)
        {
            if (!IsActive || IsTransitioning)
                return;

            StartCoroutine(HideCoroutine(bypassAnimator, ignoreTimeScale));
        }

        IEnumerator HideCoroutine(bool bypassAnimator = false, bool ignoreTimeScale = true)
        {
            // Hiding has no cancel point: IsActive drops to false at once, before the animation.
            BeginTransitionOut();

            foreach (var childScreen in _childScreens)
                childScreen.Hide();

            if (bypassAnimator || _animator == null)
            {
                if (_animator != null)
                    _animator.enabled = false;

                ToggleCanvas(false);

                FinishTransitionOut();
                yield break;
            }

            yield return StartCoroutine(DoHideCoroutine(ignoreTimeScale));

            FinishTransitionOut();
        }

        protected virtual void OnEnable()
        {
            // With the Animator bypassed, the coroutine reaches its end without yielding, so the
            // screen is already active when this call returns.
            if (_setActive)
                ShowWithOptions(true);
        }

        /// <summary>
        /// Deactivation stops a running transition's coroutine, so the transition no longer blocks
        /// later Show and Hide calls.
        /// </summary>
        protected virtual void OnDisable()
        {
            // IsActive is left as it was. That value is false whether a show or a hide was cut
            // short.
            IsTransitioning = false;
        }

        protected virtual IEnumerator DoShowCoroutine(bool ignoreTimeScale = true)
        {
            yield return new WaitForEndOfFrame();

            if(!_animator.enabled)
                _animator.enabled = true;

            _animator.Play("Show");

            // This second wait lets the Animator enter the new state, so the length read below
            // belongs to "Show" and not to the previous state.
            yield return new WaitForEndOfFrame();

            // Only layer 0 is read, so the animation has to sit on the base layer.
            var animationLength = _animator.GetCurrentAnimatorStateInfo(0).length;
            if (ignoreTimeScale)
                yield return new WaitForSecondsRealtime(animationLength);
            else
                yield return new WaitForSeconds(animationLength);
        }

        protected virtual IEnumerator DoHideCoroutine(bool ignoreTimeScale = true)
        {
            yield return new WaitForEndOfFrame();

            if (!_animator.enabled)
                _animator.enabled = true;

            _animator.Play("Hide");

            yield return new WaitForEndOfFrame();

            var animationLength = _animator.GetCurrentAnimatorStateInfo(0).length;
            if (ignoreTimeScale)
                yield return new WaitForSecondsRealtime(animationLength);
            else
                yield return new WaitForSeconds(animationLength);
        }

        /// <summary>
        /// The base version always allows the show.
        /// </summary>
        protected virtual bool BeginTransitionIn()
        {
            IsTransitioning = true;
            _onBeginTransitionIn.Invoke(this);
            return true;
        }

        protected virtual void FinishTransitionIn()
        {
            IsActive = true;
            IsTransitioning = false;
            _onFinishTransitionIn.Invoke(this);

            // Gives keyboard and gamepad focus to _firstSelected. An EventSystem must exist
            // whenever a first selection is set.
            if (_firstSelected != null)
                EventSystem.current.SetSelectedGameObject(_firstSelected);
        }

        protected virtual void BeginTransitionOut()
        {
            IsActive = false;
            IsTransitioning = true;
            _onBeginTransitionOut.Invoke(this);
        }

        protected virtual void FinishTransitionOut()
        {
            IsTransitioning = false;
            _onFinishTransitionOut.Invoke(this);
        }

        private void ToggleCanvas(bool show)
        {
            if (_canvasGroup == null)
                return;

            // Alpha, interactable and raycast blocking change together, so a hidden screen is
            // invisible and also lets clicks pass through.
            _canvasGroup.alpha = show ? 1.0f : 0.0f;
            _canvasGroup.interactable = show;
            _canvasGroup.blocksRaycasts = show;
        }

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor. It fills empty
        /// references from the same GameObject.
        /// </summary>
        private void Reset()
        {
            InitializeSerializedFields();
        }

        private void InitializeSerializedFields()
        {
            if (_canvasGroup == null)
                _canvasGroup = GetComponent<CanvasGroup>();

            if (_animator == null)
                _animator = GetComponent<Animator>();
        }
    }
}
