/*
 * Scales its object between a background size and a foreground size as selection progress goes
 * from 0 to 1, keeping any mirroring sign on x and y. For example, sizes 0.5 and 1.5 at progress
 * 0.5 give 1.
 */
using UnityEngine;

namespace VelraVel.Common.Runtime.Gui.Layouts
{
    public class ScrollingMenuScaleEffect : BaseScrollingMenuEffect
    {
        [Range(0.1f, 1f)] [SerializeField] private float _backgroundScale;
        [Range(1f, 2f)] [SerializeField] private float _foregroundScale;

        public override void ApplyEffect(float selectionProgress)
        {
            var signX = Mathf.Sign(transform.localScale.x);
            var signY = Mathf.Sign(transform.localScale.y);
            var scale = Mathf.Lerp(_backgroundScale, _foregroundScale, selectionProgress);
            transform.localScale = new Vector3(signX * scale, signY * scale, 1);
        }
    }
}
