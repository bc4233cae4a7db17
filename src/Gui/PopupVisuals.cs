/*
 * Controls one popup. It shows or hides through an Animator bool or, when there is no Animator, by
 * switching its CanvasGroup, and it exposes its title, message and three buttons through chainable
 * setters. PopupManager reads IsShowing to decide whether to reuse an instance. _hideCount counts
 * hides, so a timed Show hides the popup only if no other Hide came first.
 */
using VelraVel.Common.Runtime.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace VelraVel.Common.Runtime.Gui
{
    [RequireComponent(typeof(CanvasGroup))]
    public class PopupVisuals : MonoBehaviour
    {
        /// <summary>
        /// Set at the start of Show and Hide, before any animation ends.
        /// </summary>
        public bool IsShowing { get; private set; }

        [SerializeField] TextField _titleText;
        [SerializeField] TextField _messageText;
        [SerializeField] Button _acceptButton;
        [SerializeField] Button _rejectButton;
        [SerializeField] Button _backgroundButton;
        [SerializeField] CanvasGroup _canvasGroup;
        /// <summary>
        /// Name of the Animator bool parameter: true plays showing, false plays hiding.
        /// </summary>
        [SerializeField] string _showAnimatorBool;
        [SerializeField] Animator _animator;

        /// <summary>
        /// Raised by every Hide; a delayed hide compares it with the value taken when the hide was
        /// scheduled.
        /// </summary>
        int _hideCount;

        public TextField TitleText { get { return _titleText; } }
        public TextField MessageText { get { return _messageText; } }
        /// <summary>
        /// Looks up a child named "Text" on every access, so the button needs one.
        /// </summary>
        public TextField AcceptButtonText { get { return TextField.GetTextFieldComponent(_acceptButton.transform.FindChild("Text").gameObject); } }
        public TextField RejectButtonText { get { return TextField.GetTextFieldComponent(_rejectButton.transform.FindChild("Text").gameObject); } }
        public Button AcceptButton { get { return _acceptButton; } }
        public Button RejectButton { get { return _rejectButton; } }
        public Button BackgroundButton { get { return _backgroundButton; } }

        private void Reset()
        {
            OnValidate();
        }

        /// <summary>
        /// Fills empty references from this GameObject and from fixed child paths under the popup.
        /// An assigned reference is never overwritten, and a missing path leaves its field empty.
        /// </summary>
        private void OnValidate()
        {
            if (_animator == null)
                _animator = GetComponent<Animator>();

            if (_canvasGroup == null)
                _canvasGroup = GetComponent<CanvasGroup>();

            if (_titleText == null)
            {
                var titleTransform = transform.FindChild("Container/Header/Title");

                if (titleTransform != null)
                    _titleText = TextField.GetTextFieldComponent(titleTransform.gameObject);
            }

            if (_messageText == null)
            {
                var messageTransform = transform.FindChild("Container/Body/Message");

                if (messageTransform != null)
                    _messageText = TextField.GetTextFieldComponent(messageTransform.gameObject);
            }

            if (_acceptButton == null)
            {
                var acceptTransform = transform.FindChild("Container/Accept Button");

                if (acceptTransform != null)
                    _acceptButton = acceptTransform.GetComponent<Button>();
            }

            if (_rejectButton == null)
            {
                var rejectTransform = transform.FindChild("Container/Reject Button");

                if (rejectTransform != null)
                    _rejectButton = rejectTransform.GetComponent<Button>();
            }

            if (_backgroundButton == null)
            {
                var backgroundTransform = transform.FindChild("Background Reject Button");

                if (backgroundTransform != null)
                    _backgroundButton = backgroundTransform.GetComponent<Button>();
            }
        }

        /// <summary>
        /// Either the Animator or the CanvasGroup drives visibility. When there is an Animator, the
        /// CanvasGroup is left untouched.
        /// </summary>
        public void Show()
        {
            IsShowing = true;

            if (_animator != null)
            {
                _animator.SetBool(_showAnimatorBool, true);
            }
            else
            {
                _canvasGroup.alpha = 1.0f;
                _canvasGroup.interactable = true;
                _canvasGroup.blocksRaycasts = true;
            }
        }

        /// <summary>
        /// Shows now and hides after delay seconds of real time, unaffected by Time.timeScale,
        /// unless it was hidden in between.
        /// </summary>
        public void Show(float delay)
        {
            Show();
            // E.g. Show(3) captures count 4. If Hide runs at second 1, the count becomes 5, so at
            // second 3 the timer does nothing and a popup shown again in between stays visible.
            var hideCount = _hideCount;
            Run.Coroutine(new WaitForSecondsRealtime(delay), () =>
            {
                if (hideCount == _hideCount)
                    Hide();
            });
        }

        public void Hide()
        {
            // The count goes up first, so any pending delayed hide from Show(float) is cancelled.
            _hideCount++;
            IsShowing = false;

            if (_animator != null)
            {
                _animator.SetBool(_showAnimatorBool, false);
            }
            else
            {
                _canvasGroup.alpha = 0.0f;
                _canvasGroup.interactable = false;
                _canvasGroup.blocksRaycasts = false;
            }
        }
        
        public PopupVisuals SetTitle(string title)
        {
            TitleText.text = title;
            return this;
        }

        public PopupVisuals SetMessage(string message)
        {
            MessageText.text = message;
            return this;
        }

        public PopupVisuals SetAcceptButtonText(string text)
        {
            AcceptButtonText.text = text;
            return this;
        }

        public PopupVisuals SetRejectButtonText(string text)
        {
            RejectButtonText.text = text;
            return this;
        }

        public PopupVisuals SetAcceptButtonCallback(UnityAction callback)
        {
            if (callback == null)
                return this;

            // Adds to the existing listeners instead of replacing them. PopupManager removes them
            // when it reuses the instance.
            AcceptButton.onClick.AddListener(callback);
            return this;
        }

        public PopupVisuals SetRejectButtonCallback(UnityAction callback)
        {
            if (callback == null)
                return this;

            RejectButton.onClick.AddListener(callback);
            return this;
        }

        public PopupVisuals SetBackgroundButtonCallback(UnityAction callback)
        {
            // A null callback leaves the listeners untouched and still returns this for chaining.
            if (callback == null)
                return this;

            BackgroundButton.onClick.AddListener(callback);
            return this;
        }
    }
}
