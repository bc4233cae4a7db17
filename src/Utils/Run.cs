using System;
using System.Collections;
using VelraVel.Common.Runtime.Attributes;
using UnityEngine;

namespace VelraVel.Common.Runtime.Utils
{
    /// <summary>
    /// Runs waits for code that has no MonoBehaviour of its own, on a runner that survives scene
    /// loads.
    /// </summary>
    [Singleton(SingletonAttribute.Type.CreateOnNewGameObject, false, HideFlags.None, false, false, "", false)]
    public class Run : SingletonMonoBehaviour<Run>
    {
        /// <summary>
        /// Waits on the given enumerator, then calls back.
        /// </summary>
        public static void Coroutine(IEnumerator wait, Action callback)
        {
            Instance.StartCoroutine(WaitThenCall(wait, callback));
        }

        private static IEnumerator WaitThenCall(IEnumerator wait, Action callback)
        {
            yield return wait;
            callback();
        }
    }
}
