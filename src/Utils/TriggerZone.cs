/*
 * Turns the trigger collider on this GameObject into serialized events. Reset and OnValidate find
 * the Collider and force it into trigger mode. Unity's enter, stay and exit callbacks forward this
 * zone and the other collider to the matching handlers. ResetCollider and DisableCollider toggle
 * the collider and raise the state event only when its enabled state actually changes.
 */
using VelraVel.Common.Runtime.Attributes;
using VelraVel.Common.Runtime.Events;
using UnityEngine;

namespace VelraVel.Common.Runtime.Utils
{
    [DisallowMultipleComponent]
    [DisallowMultipleComponentOfType(typeof(Collider))]
    public class TriggerZone : MonoBehaviour
    {
        [SerializeField]
        [Required(Message = "A trigger zone requires a collider component.")]
        private Collider _collider;

        [SerializeField]
        private TriggerEventHandler _onTriggerEnter;
        [SerializeField]
        private TriggerEventHandler _onTriggerStay;
        [SerializeField]
        private TriggerEventHandler _onTriggerExit;
        [SerializeField]
        private TriggerColliderStateEventHandler _onTriggerColliderStateChanged;

        public Collider Collider => _collider;
        public TriggerEventHandler OnTriggerEntered => _onTriggerEnter;
        public TriggerEventHandler OnTriggerStayed => _onTriggerStay;
        public TriggerEventHandler OnTriggerExited => _onTriggerExit;
        public TriggerColliderStateEventHandler OnTriggerColliderStateChanged => _onTriggerColliderStateChanged;
        
        /// <summary>
        /// Runs when the component is added or reset in the editor. Reusing OnValidate configures
        /// the collider right away.
        /// </summary>
        protected virtual void Reset()
        {
            OnValidate();
        }

        protected virtual void OnValidate()
        {
            // A collider assigned in the Inspector is kept; a lookup happens only when the field
            // is empty.
            if (_collider == null)
            {
                _collider = GetComponent<Collider>();
            }

            if (_collider != null)
            {
                if (!_collider.isTrigger)
                {
                    // Trigger callbacks below only fire for trigger colliders, so a solid collider
                    // is switched over.
                    _collider.isTrigger = true;
                }
            }
        }

        protected virtual void OnTriggerEnter(Collider otherCollider)
        {
            _onTriggerEnter.Invoke(this, otherCollider);
        }

        protected virtual void OnTriggerStay(Collider otherCollider)
        {
            _onTriggerStay.Invoke(this, otherCollider);
        }

        protected virtual void OnTriggerExit(Collider otherCollider)
        {
            _onTriggerExit.Invoke(this, otherCollider);
        }

        public void ResetCollider()
        {
            // Returning early when the collider is missing or already on means the state event
            // fires only on a real off-to-on change.
            if (_collider == null || _collider.enabled)
            {
                return;
            }

            _collider.enabled = true;
            _onTriggerColliderStateChanged.Invoke(this, true);
        }

        public void DisableCollider()
        {
            // As with ResetCollider, the event fires only when the collider actually goes from
            // enabled to disabled.
            if (_collider == null || !_collider.enabled)
            {
                return;
            }

            _collider.enabled = false;
            _onTriggerColliderStateChanged.Invoke(this, false);
        }
    }
}
