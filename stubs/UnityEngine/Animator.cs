// Stand-in for Unity: an Animator that keeps parameters and the state last played. State lengths
// come from the host, as an animator controller would give them.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(float length)
        {
            this.length = length;
        }

        public float length { get; }
    }

    public class Animator : Behaviour
    {
        internal readonly Dictionary<string, float> _stateLengths = new Dictionary<string, float>();
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private string _currentState;

        public void Play(string stateName) => _currentState = stateName;

        public void SetBool(string name, bool value) => _bools[name] = value;

        public bool GetBool(string name) => _bools.TryGetValue(name, out var value) && value;

        /// <summary>
        /// The length of the state last played; 0 when none.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(_currentState != null && _stateLengths.TryGetValue(_currentState, out var length) ? length : 0f);
        }
    }
}
