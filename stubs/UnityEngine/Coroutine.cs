// Stand-in for Unity: coroutines and the yield instructions the frame step understands.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// Runs nested in a coroutine: asked once a frame whether to keep waiting.
    /// </summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;

        public virtual void Reset()
        {
        }
    }

    /// <summary>
    /// Waits in unscaled time, counted from the first frame it is asked.
    /// </summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float _seconds;
        private float _until = -1f;

        public WaitForSecondsRealtime(float time)
        {
            _seconds = time;
        }

        public override bool keepWaiting
        {
            get
            {
                if (_until < 0f)
                    _until = Time.realtimeSinceStartup + _seconds;

                return Time.realtimeSinceStartup < _until;
            }
        }

        public override void Reset()
        {
            _until = -1f;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait
        {
            Running,
            Frame,
            ScaledTime,
            EndOfFrame,
            Coroutine,
            Done
        }

        internal readonly MonoBehaviour _owner;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private readonly List<Coroutine> _waiters = new List<Coroutine>();
        internal Wait _wait;
        internal float _until;
        internal int _frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _stack.Push(routine);
        }

        /// <summary>
        /// Runs until the next yield that waits, or to the end.
        /// </summary>
        internal void Advance()
        {
            _wait = Wait.Running;
            while (true)
            {
                var top = _stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                    Finish();
                    return;
                }

                if (_wait == Wait.Done)
                    return;

                if (!more)
                {
                    _stack.Pop();
                    if (_stack.Count == 0)
                    {
                        Finish();
                        return;
                    }

                    continue;
                }

                _frame = Engine.Frame;
                switch (top.Current)
                {
                    case WaitForSeconds waitForSeconds:
                        _wait = Wait.ScaledTime;
                        _until = Time.time + waitForSeconds._seconds;
                        return;
                    case WaitForEndOfFrame _:
                        _wait = Wait.EndOfFrame;
                        return;
                    case Coroutine other:
                        if (other._wait == Wait.Done)
                            continue;

                        _wait = Wait.Coroutine;
                        other._waiters.Add(this);
                        return;
                    case IEnumerator nested:
                        _stack.Push(nested);
                        continue;
                    default:
                        _wait = Wait.Frame;
                        return;
                }
            }
        }

        internal void Stop()
        {
            _wait = Wait.Done;
            Engine.Coroutines.Remove(this);
        }

        private void Finish()
        {
            Stop();
            foreach (var waiter in _waiters)
            {
                if (waiter._wait == Wait.Coroutine)
                    waiter.Advance();
            }
        }
    }
}
