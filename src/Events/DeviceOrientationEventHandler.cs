using System;
using UnityEngine;
using UnityEngine.Events;

namespace VelraVel.Common.Runtime.Events
{
    [Serializable]
    public class DeviceOrientationEventHandler : UnityEvent<DeviceOrientation> { }
}
