using System;
using VelraVel.Common.Runtime.Utils;
using UnityEngine.Events;

namespace VelraVel.Common.Runtime.Events
{
    /// <summary>
    /// Passes the zone and whether its collider is now enabled.
    /// </summary>
    [Serializable]
    public class TriggerColliderStateEventHandler : UnityEvent<TriggerZone, bool> { }
}
