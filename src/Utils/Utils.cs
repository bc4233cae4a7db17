/*
 * Provides integer wrap-around helpers and two custom coroutine yield instructions that can run a
 * callback once their wait ends.
 */
using System;
using System.Collections;
using UnityEngine;

namespace VelraVel.Common.Runtime.Utils
{
    public static class Utils
    {
        /// <summary>
        /// Wraps value into the inclusive range min to max. Example with min 1 and max 3: range is
        /// 3, so 5 becomes 1 + (4 % 3) = 2. For -1, the value is first shifted up by 3 × ((1 + 1) /
        /// 3 + 1) = 3 to 2, and 1 + (1 % 3) = 2.
        /// </summary>
        public static int WrapValueInRange(int value, int min, int max) 
        {
            if (min > max)
            {
                Debug.LogFormat("Min is greater than max. Value will be returned unchanged.");
                return value;
            }
            if (min == max)
            {
                Debug.LogFormat("Min is equal to max.");
                // A one-value range always yields that value.
                return max;
            }
            
            if ((min <= value) && (value <= max))
            {
                return value;
            }
            
            int range = max - min + 1;
            if (value < min) {
                // C# % keeps the sign of the dividend, so the value is first shifted up by whole
                // ranges to at least min, keeping the result non-negative.
                value += range * ((min - value) / range + 1);
            }

            return min + (value - min) % range;
        }

        /// <summary>
        /// Returns the positive equivalent for the index count.
        /// For example, index = 6, rangeSize = 4 -> 2
        /// If the index is already within the range, e.g. index = 2, rangeSize = 4, the value will be returned unchanged.
        /// </summary>
        public static int WrapIndex(int index, int rangeSize)
        {
            if (rangeSize == 0)
            {
                Debug.LogFormat("The range size is 0.");
                // This returns 0, which is not a valid index into an empty range.
                return rangeSize;
            }
            if (rangeSize == 1)
            {
                Debug.LogFormat("The range size is 1.");
                return 0;
            }
            
            if ((0 <= index) && (index < rangeSize))
            {
                return index;
            }
            // Adding rangeSize corrects the negative result of %. For example, index -1 with
            // rangeSize 4 gives (-1 + 4) % 4 = 3.
            return (index % rangeSize + rangeSize) % rangeSize;
        }
    }

    public class WaitForSecondsUnscaledTimeWithCallback : IEnumerator
    {
        private readonly float _timeToWait;
        private readonly Action _callback;

        public WaitForSecondsUnscaledTimeWithCallback(float timeToWait, Action callback = null)
        {
            // The duration becomes an absolute real-time deadline at construction, so the wait
            // starts when the object is created, not when it is first yielded. Unscaled time means
            // Time.timeScale does not affect it.
            _timeToWait = Time.realtimeSinceStartup + timeToWait;
            _callback = callback;
        }
                
        public bool MoveNext()
        {
            if (Time.realtimeSinceStartup < _timeToWait)
            {
                return true;
            }

            // The callback runs once the deadline has passed, on the MoveNext call that ends the
            // wait.
            _callback?.Invoke();
            return false;
        }

        public void Reset()
        {
            throw new NotSupportedException();
        }

        public object Current => null;
    }

    public class WaitWhileWithCallback : IEnumerator
    {
        private readonly Action _callback;
        private readonly Func<bool> _waitFunction;

        public WaitWhileWithCallback(Func<bool> waitFunction, Action callback = null)
        {
            _waitFunction = waitFunction;
            _callback = callback;
        }
                
        public bool MoveNext()
        {
            // The predicate is re-evaluated on each MoveNext call, once per frame when yielded
            // from a coroutine. The wait continues while it returns true.
            if (_waitFunction.Invoke())
            {
                return true;
            }

            // The callback runs on the first call where the predicate is false, which is also the
            // call that ends the wait.
            _callback?.Invoke();
            return false;
        }

        public void Reset()
        {
            throw new NotSupportedException();
        }

        public object Current => null;
    }
}
