using System;
using VelraVel.Common.Runtime.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace VelraVel.Common.Runtime.Events
{
    /// <summary>
    /// Passes the zone and the other collider.
    /// </summary>
    [Serializable]
    public class TriggerEventHandler : UnityEvent<TriggerZone, Collider> { }
}
