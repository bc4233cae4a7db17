/*
 * Abstract component that turns a menu item's selection progress into a visual change.
 */
using UnityEngine;

namespace VelraVel.Common.Runtime.Gui.Layouts
{
    public abstract class BaseScrollingMenuEffect : MonoBehaviour
    {
        public abstract void ApplyEffect(float selectionProgress);
    }
}
