/*
 * Polls the device orientation and raises OnDeviceOrientationChanged whenever it differs from the
 * last reading. Initialise records the starting orientation and starts a coroutine that loops
 * until IsDisposed is true. Between checks it waits PollingRate seconds of unscaled real time, or
 * until the end of the frame when the rate is zero.
 */
using System;
using System.Collections;
using VelraVel.Common.Runtime.Attributes;
using VelraVel.Common.Runtime.Events;
using UnityEngine;

namespace VelraVel.Common.Runtime.Utils
{
    [Singleton(
        SingletonAttribute.Type.CreateOnNewGameObject, 
        false, 
        HideFlags.None,
        true,
        false,
        "",
        false)]
    public class UnitySystemEvent : FISingletonMonoBehaviour<UnitySystemEvent>
    {
        [Tooltip("Polling rate in seconds. [0, infinity]")]
        public float PollingRate = 0.5f;
        
        private DeviceOrientation _previousDeviceOrientation;
    
        public DeviceOrientationEventHandler OnDeviceOrientationChanged = new DeviceOrientationEventHandler();
    
        private void OnValidate()
        {
            // Runs only in the editor and clamps negative rates to 0.
            PollingRate = Mathf.Clamp(PollingRate, 0, float.PositiveInfinity);
        }

        protected override void Initialise()
        {
            // Storing the current value first keeps the initial orientation from being reported as
            // a change.
            _previousDeviceOrientation = Input.deviceOrientation;
            StartCoroutine(CheckDeviceOrientation());
        }

        private IEnumerator CheckDeviceOrientation()
        {
            while (!IsDisposed)
            {
                DeviceOrientation currentDeviceOrientation = Input.deviceOrientation;
                if (currentDeviceOrientation != _previousDeviceOrientation)
                {
                    _previousDeviceOrientation = currentDeviceOrientation;
                    OnDeviceOrientationChanged.Invoke(currentDeviceOrientation);
                }

                // The negative check covers values set at runtime, where OnValidate does not run.
                // For example, 0 polls every frame, while 0.5 polls twice per real second
                // regardless of Time.timeScale.
                if (PollingRate < 0 || Math.Abs(PollingRate) <= float.Epsilon)
                {
                    yield return new WaitForEndOfFrame();
                }
                else
                {
                    yield return new WaitForSecondsUnscaledTimeWithCallback(PollingRate);
                }
            }
        }
    }
}
