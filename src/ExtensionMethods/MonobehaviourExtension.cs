/*
 * Lets a MonoBehaviour schedule, repeat or cancel Unity's Invoke calls from a method group instead
 * of a string. Each wrapper passes on only the delegate's method name.
 */
using System;
using UnityEngine;

namespace VelraVel.Common.Runtime.ExtensionMethods
{
    public static class MonobehaviourExtension
    {
        public static void Invoke(this MonoBehaviour monoBehaviour, Action methodToInvoke, float delayInSeconds)
        {
            // Unity looks the name up on this MonoBehaviour, so the action's own target object
            // plays no part.
            monoBehaviour.Invoke(methodToInvoke.Method.Name, delayInSeconds);
        }

        public static void InvokeRepeating(this MonoBehaviour monoBehaviour, Action methodToInvoke, float delayInSeconds, float intervalInSeconds)
        {
            monoBehaviour.InvokeRepeating(methodToInvoke.Method.Name, delayInSeconds, intervalInSeconds);
        }

        public static void CancelInvoke(this MonoBehaviour monoBehaviour, Action methodToCancelInvoke)
        {
            monoBehaviour.CancelInvoke(methodToCancelInvoke.Method.Name);
        }
    }
}
