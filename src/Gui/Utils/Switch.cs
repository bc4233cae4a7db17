/*
 * A two-state UI control on top of Selectable: a left click or a submit flips isOn, and each real
 * change stores the value, fades onGraphic in and offGraphic out (or the reverse), then raises
 * onValueChanged with the new value. On enable and at start the graphics snap to the stored value
 * without fading.
 */
using UnityEngine.Events;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using UnityEngine.EventSystems;

namespace VelraVel.Common.Runtime.Gui.Utils
{
    public class Switch : Selectable, IPointerClickHandler,  ISubmitHandler, ICanvasElement {

        public Graphic onGraphic;
        public Graphic offGraphic;

        // SwitchEvent that is invoked when the value is changed.
        [Serializable]
        public class SwitchEvent : UnityEvent<bool> {}
        
        public enum SwitchTransition
        {
            None,
            Fade
        }

        [SerializeField]
        private bool m_IsOn;

        public SwitchTransition switchTransition = SwitchTransition.Fade;



        // Ability to add callback for when the Switch value is changed.
        public SwitchEvent onValueChanged = new SwitchEvent();

        protected Switch()
        {}

        /// <summary>
        /// The ICanvasElement callbacks do nothing here.
        /// </summary>
        public virtual void Rebuild(CanvasUpdate executing)
        {}

        public virtual void LayoutComplete()
        {}

        public virtual void GraphicUpdateComplete()
        {}

        protected override void OnEnable() {
            base.OnEnable();
            PlayEffect(true);
        }

        protected override void OnDisable() {
            base.OnDisable();
        }

        #region Switch Impl
        protected override void OnDidApplyAnimationProperties() {
            // Check if isOn has been changed by the animation.
            // Unfortunately there is no way to check if we don't have a graphic.
            if (onGraphic != null) {
                // An animation can change the state only through onGraphic's alpha: any alpha not
                // approximately zero reads as on, so 0.5 gives true and 0 gives false.
                bool oldValue = !Mathf.Approximately(onGraphic.canvasRenderer.GetColor().a, 0);
                if (m_IsOn != oldValue) {
                    m_IsOn = oldValue;
                    Set(!oldValue);
                }
            }

            base.OnDidApplyAnimationProperties();
        }

        public bool isOn {
            get {
                return m_IsOn;
            }

            set {
                Set(value);

            }
        }

        void Set(bool value) {
            Set(value, true);
        }

        void Set(bool value, bool sendCallback) {
            // Assigning the current value returns here, so a repeated assignment runs neither the
            // fade nor onValueChanged.
            if (m_IsOn == value)
                return;

            // if on, set graphic to on 
            m_IsOn = value;
            // None passes instant, which gives a 0 second fade; Fade gives a 0.1 second fade.
            PlayEffect(switchTransition == SwitchTransition.None);
            if (sendCallback) {
                onValueChanged.Invoke(m_IsOn);
            }
        }

        void PlayEffect(bool instant) {
            // The two graphics always get opposite alphas, and the third CrossFadeAlpha argument
            // makes the fade ignore Time.timeScale.
            if (onGraphic != null)
                onGraphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, instant ? 0f : 0.1f, true);
			if (offGraphic != null)
                offGraphic.CrossFadeAlpha(m_IsOn ? 0f : 1f, instant ? 0f : 0.1f, true);
        }

        protected override void Start() {
            PlayEffect(true);
        }

        private void InternalToggle()
        {
            // A disabled or non-interactable switch ignores clicks and submits.
            if (!IsActive() || !IsInteractable())
                return;

            // Going through the setter means a real change also raises onValueChanged.
            isOn = !isOn;
        }

        // Trigger all registered callbacks.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Only the left mouse button toggles; right and middle clicks are ignored.
            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            InternalToggle();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            InternalToggle();
        }

        Transform ICanvasElement.transform
		{
			get { return transform; }
		}

		bool ICanvasElement.IsDestroyed()
		{
			return IsDestroyed();
        }
        #endregion
    }
}
