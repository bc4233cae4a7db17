/*
 * Detaches an object from its parent at start while keeping its world position, then moves it
 * every frame to track the former parent's position.
 */
using UnityEngine;

namespace VelraVel.Common.Runtime.Gui.Utils
{
    public class UnparentAndFollow : MonoBehaviour
    {
        private Vector3 _offset;
        private Transform _parent;

        private void Start()
        {
            _parent = transform.parent;
            // The offset is parent minus child, so Update's parent minus offset restores the
            // starting gap; the parent's rotation and scale are not followed.
            _offset = _parent.position - transform.position;
            
            var rectTransform = GetComponent<RectTransform>();
            if(rectTransform != null)
            {
                rectTransform.SetParent(null, true);
            }
            else
            {
                transform.parent = null;
            }
        }

        private void Update()
        {
            transform.position = _parent.position - _offset;
        }
    }
}
